/// <summary>
/// Declares plain enums for button IDs, font colours, menu sheet kinds, object name kinds and
/// status kinds. Field buttons are numbered 100 to 102 and menu buttons 1000 to 1008, so the two ID
/// ranges never overlap.
/// </summary>
internal enum FIELD_BUTTON_ID
{
	field_menu_button = 100,
	field_world_button,
	field_dash_button
}
internal enum FontColorType
{
	BLACK,
	WHITE,
	GRAY,
	RED,
	BLUE,
	GREEN,
	LIGHT_BLUE
}
internal enum MENU_BUTTON_ID
{
	menu_status_kirikae_right = 1000,
	menu_status_kirikae_left,
	menu_chara_kirikae_right,
	menu_chara_kirikae_left,
	menu_itemlist_kirikae_right,
	menu_itemlist_kirikae_left,
	menu_return,
	menu_close,
	menu_irekae
}
internal enum MenuSheetType
{
	PLAYER,
	PLACE_M,
	PLACE_W,
	AREA,
	CMD,
	NPC,
	ITEM,
	ITEN_TXT,
	FRM,
	FRM_TEXT,
	FRM_CHAR,
	JOB,
	MONSTER,
	MAGIC,
	MAGIC_TXT,
	FLOOR,
	RECORD,
	/// <summary>
	/// MAX is 17, the count of sheet kinds listed above it. NONE is 18.
	/// </summary>
	MAX,
	NONE
}
internal enum ObjectNameType
{
	TEXT_FONT,
	SCENARIO_REFERENCE,
	TEXT_TEXTURE,
	STATUS_FONT,
	STATUS_TEXTURE,
	NONE
}
internal enum StatusType
{
	HP,
	LP,
	CROWN,
	SEX,
	JUTSU,
	WAZA,
	WANRYOKU,
	KIYOU,
	MARYOKU,
	TAIRYOKU,
	KOUGEKI,
	BOUGYO,
	BOUGYO_MAX,
	BOUTOKU,
	ZOKUSEI,
	SYOUHI,
	BUKI,
	TIME,
	YEAR,
	MONEY,
	SOUBISU,
	SYOZI,
	HP_MAX,
	LP_MAX,
	JUTSU_MAX,
	WAZA_MAX,
	PAGE_NOW,
	PAGE_MAX,
	NONE
}
