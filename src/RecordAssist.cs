/*
 * Turns game events into record bits, written through Main.core.set_record_flag as a row and a bit
 * and often gated on bits or flag values read back first. FlagCheck receives each message number,
 * stores it in mess_no and may set scriptFlg to the SCRIPT_FLG value that scriptFlgTable pairs
 * with that message. SelectFlagCheck judges the player's choice by mess_no, while BattleFlagCheck
 * and PartyFlagCheck consume scriptFlg, so FlagCheck for a message must run before them.
 * FlagCheckRecoradData, MapChangeFlagCheck and ItemFlagCheck each react to one kind of event and
 * keep no state of their own. All state is static, and RecordAssistReset returns it to its start
 * values.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// Every member is static, so the class holds one shared state for the whole run; anything that
/// starts over, such as a new game, has to call RecordAssistReset or the previous message, choice
/// and fight state carries across.
/// </summary>
public class RecordAssist {
	/// <summary>
	/// The numeric values act as row offsets. Weapons take 0 to 7, armour 8 to 17 and monsters 18
	/// onward. PartyFlagCheck adds 64 to a value for one counter family, and adds 80 after
	/// subtracting 8 for the other, so inserting or reordering members moves every later row.
	/// </summary>
	public enum SCRIPT_FLG {
		WEAPON_SWORD,
		WEAPON_LSWORD,
		WEAPON_AX,
		WEAPON_CLUB,
		WEAPON_SPEAR,
		WEAPON_LAX,
		WEAPON_STILETTO,
		WEAPON_BOW,

		ARMOUR_HELMET,
		ARMOUR_HAT,
		ARMOUR_FULL,
		ARMOUR_HEAVY,
		ARMOUR_LIGHT,
		ARMOUR_GLOVE,
		ARMOUR_LEG,
		ARMOUR_CLOTHES,
		ARMOUR_LSHIELD,
		ARMOUR_SSHIELD,

		MONSTER_WATCHMEN,
		MONSTER_KZINSSIE_S,
		MONSTER_DEEPONE,
		MONSTER_GELATIN,
		MONSTER_FIGHTER,
		MONSTER_VAIGER,
		MONSTER_GATE,
		MONSTER_MINE,
		MONSTER_SAI_SOLDIER,
		MONSTER_DUNEWORM,
		MONSTER_SAIFLEET_M,
		MONSTER_VIKING,
		MONSTER_ENRIQUE_R,
		MONSTER_ENRIQUE_U,
		MONSTER_GYARON_K,
		MONSTER_MESSINA,
		MONSTER_EAST_M,
		MONSTER_EAST_A,
		MONSTER_SOUTH_M,
		MONSTER_SOUTH_A,
		MONSTER_DANTAGU_N,
		MONSTER_SHIP_M,
		MONSTER_BOKHOHN_S,
		MONSTER_TERE_TOW_1,
		MONSTER_TERE_TOW_2,
		MONSTER_TERE_TOW_3,
		MONSTER_NOEL_M,
		MONSTER_SEA_BOSS,
		MONSTER_QUEEN,
		MONSTER_ROCBOUQUET_S,
		MONSTER_GUARDIAN_R,
		MONSTER_GUARDIAN_Z,
		MONSTER_TEMPLE,
		MONSTER_CHONTO,
		MONSTER_CHONTO_A,
		MONSTER_HAKURO,
		MONSTER_WAGNAS_J,
		MONSTER_REAL_QUEEN,
		MONSTER_ROCK,
		MONSTER_MAGE,
		MONSTER_MAGE_U,
		MONSTER_GYARON_B,
		MONSTER_SUBIER_H,
		MONSTER_SUBIER_K,
		MONSTER_LAST_HERO,
		MONSTER_CRUSHING_MEMORY,
		MONSTER_EVIL_MEMORY,
		MONSTER_RUINED_MEMORY,
		MONSTER_SINFUL_MEMORY,
		MONSTER_DREAD_QUEEN,
		MONSTER_VICTOR,
		FLG_MAX
	};

	/// <summary>
	/// Flat list of pairs: an even index holds a message number and the next index holds the
	/// SCRIPT_FLG value that message selects. Several messages may share one value. FlagCheck's
	/// default branch scans it from the start and takes the first match, so a message listed twice
	/// would only ever use its first pair.
	/// </summary>
	private static int[] scriptFlgTable = {	2876,(int)SCRIPT_FLG.WEAPON_SWORD,	2877,(int)SCRIPT_FLG.WEAPON_LSWORD,	2878,(int)SCRIPT_FLG.WEAPON_AX,		2879,(int)SCRIPT_FLG.WEAPON_CLUB,	2880,(int)SCRIPT_FLG.WEAPON_SPEAR,	2883,(int)SCRIPT_FLG.WEAPON_LAX,		2881,(int)SCRIPT_FLG.WEAPON_STILETTO,2882,(int)SCRIPT_FLG.WEAPON_BOW,
											2885,(int)SCRIPT_FLG.ARMOUR_HELMET,	2886,(int)SCRIPT_FLG.ARMOUR_HAT,		2887,(int)SCRIPT_FLG.ARMOUR_FULL,	2888,(int)SCRIPT_FLG.ARMOUR_HEAVY,	2889,(int)SCRIPT_FLG.ARMOUR_LIGHT,	2890,(int)SCRIPT_FLG.ARMOUR_GLOVE,	2891,(int)SCRIPT_FLG.ARMOUR_LEG,		2892,(int)SCRIPT_FLG.ARMOUR_CLOTHES,	2893,(int)SCRIPT_FLG.ARMOUR_LSHIELD,	2894,(int)SCRIPT_FLG.ARMOUR_SSHIELD, 
											1030,(int)SCRIPT_FLG.MONSTER_WATCHMEN,	1583,(int)SCRIPT_FLG.MONSTER_KZINSSIE_S,		1041,(int)SCRIPT_FLG.MONSTER_DEEPONE,	1049,(int)SCRIPT_FLG.MONSTER_GELATIN,	1902,(int)SCRIPT_FLG.MONSTER_FIGHTER,	1045,(int)SCRIPT_FLG.MONSTER_VAIGER,
											1911,(int)SCRIPT_FLG.MONSTER_GATE,		1052,(int)SCRIPT_FLG.MONSTER_MINE,	3059,(int)SCRIPT_FLG.MONSTER_SAI_SOLDIER,	1089,(int)SCRIPT_FLG.MONSTER_DUNEWORM,	1092,(int)SCRIPT_FLG.MONSTER_SAIFLEET_M,	1771,(int)SCRIPT_FLG.MONSTER_VIKING,	1776,(int)SCRIPT_FLG.MONSTER_ENRIQUE_R,	1773,(int)SCRIPT_FLG.MONSTER_ENRIQUE_U,	1066,(int)SCRIPT_FLG.MONSTER_GYARON_K,
											1076,(int)SCRIPT_FLG.MONSTER_MESSINA,	1054,(int)SCRIPT_FLG.MONSTER_EAST_M,		1055,(int)SCRIPT_FLG.MONSTER_EAST_A,	1057,(int)SCRIPT_FLG.MONSTER_SOUTH_M,		1058,(int)SCRIPT_FLG.MONSTER_SOUTH_A,	1917,(int)SCRIPT_FLG.MONSTER_DANTAGU_N,	1361,(int)SCRIPT_FLG.MONSTER_SHIP_M,	1109,(int)SCRIPT_FLG.MONSTER_BOKHOHN_S,	1301,(int)SCRIPT_FLG.MONSTER_TERE_TOW_1,	1302,(int)SCRIPT_FLG.MONSTER_TERE_TOW_2,	1303,(int)SCRIPT_FLG.MONSTER_TERE_TOW_3,
											1411,(int)SCRIPT_FLG.MONSTER_NOEL_M, 1224,(int)SCRIPT_FLG.MONSTER_NOEL_M,1831,(int)SCRIPT_FLG.MONSTER_NOEL_M,1832,(int)SCRIPT_FLG.MONSTER_NOEL_M, 1256,(int)SCRIPT_FLG.MONSTER_SEA_BOSS,	1114,(int)SCRIPT_FLG.MONSTER_QUEEN,		1144,(int)SCRIPT_FLG.MONSTER_ROCBOUQUET_S,	1838,(int)SCRIPT_FLG.MONSTER_ROCBOUQUET_S,		1841,(int)SCRIPT_FLG.MONSTER_GUARDIAN_R,	1137,(int)SCRIPT_FLG.MONSTER_GUARDIAN_Z,	1141,(int)SCRIPT_FLG.MONSTER_TEMPLE,
											1349,(int)SCRIPT_FLG.MONSTER_CHONTO,	1805,(int)SCRIPT_FLG.MONSTER_CHONTO_A,		1149,(int)SCRIPT_FLG.MONSTER_HAKURO,	1819,(int)SCRIPT_FLG.MONSTER_WAGNAS_J,	1257,(int)SCRIPT_FLG.MONSTER_REAL_QUEEN,	1621,(int)SCRIPT_FLG.MONSTER_ROCK,	1652,(int)SCRIPT_FLG.MONSTER_MAGE,		1655,(int)SCRIPT_FLG.MONSTER_MAGE_U,	1082,(int)SCRIPT_FLG.MONSTER_GYARON_B,
											1154,(int)SCRIPT_FLG.MONSTER_SUBIER_H,	1764,(int)SCRIPT_FLG.MONSTER_SUBIER_K,	1472,(int)SCRIPT_FLG.MONSTER_LAST_HERO,	1473,(int)SCRIPT_FLG.MONSTER_LAST_HERO,	1474,(int)SCRIPT_FLG.MONSTER_LAST_HERO,	1475,(int)SCRIPT_FLG.MONSTER_LAST_HERO,	1476,(int)SCRIPT_FLG.MONSTER_LAST_HERO,		1477,(int)SCRIPT_FLG.MONSTER_LAST_HERO,	1478,(int)SCRIPT_FLG.MONSTER_LAST_HERO,	3130,(int)SCRIPT_FLG.MONSTER_CRUSHING_MEMORY,
											3131,(int)SCRIPT_FLG.MONSTER_EVIL_MEMORY,	3132,(int)SCRIPT_FLG.MONSTER_RUINED_MEMORY,	3133,(int)SCRIPT_FLG.MONSTER_SINFUL_MEMORY,	3200,(int)SCRIPT_FLG.MONSTER_DREAD_QUEEN,	3076,(int)SCRIPT_FLG.MONSTER_VICTOR,
											};
	/// <summary>
	/// SCRIPT_FLG value chosen by the latest matching message, or -1 when none is pending.
	/// BattleFlagCheck clears it on a lost fight, and PartyFlagCheck clears it after writing a
	/// counter bit; a won fight leaves it set.
	/// </summary>
	private static int scriptFlg = -1;

	/// <summary>
	/// Message number that the previous SelectFlagCheck call ran under, paired with selectCount.
	/// That lets a handler tell the first choice on a message apart from later ones.
	/// </summary>
	private static int prevMessNoSelect = -1;
	private static int selectCount = 0;

	/// <summary>
	/// SCRIPT_FLG value of the last won fight that BattleFlagCheck saw; when a different one
	/// arrives, battleCount is reset to zero.
	/// </summary>
	private static int battlePrev = -1;
	private static int battleCount = 0;

	/// <summary>
	/// Returns true for message numbers that FlagCheck must skip: five closed ranges plus a fixed
	/// list of single numbers. Only FlagCheck consults it. FlagCheckRecoradData does not, so its
	/// case for 1844, a number on this list, still runs.
	/// </summary>
	private static bool NeglectCheck(int mess){
	if( (mess>=2084 && mess<=2144) ||
		(mess>=1992 && mess<=2023) ||
		(mess>=2146 && mess<=2815) ||
		(mess>=2817 && mess<=2835) ||
		(mess>=3008 && mess<=3057) ||
		mess == 2036 ||
		mess == 2039 ||
		mess == 2040 ||
		mess == 2041 ||
		mess == 2043 ||
		mess == 802 || 
		mess == 805 ||
		mess == 806 ||
		mess == 807 ||
		mess == 2061 ||
		mess == 2064 ||
		mess == 3232 ||
		mess == 3233 ||
		mess == 740 ||
		mess == 948 ||
		mess == 1139	||
		mess == 1585	||
		mess == 1844	||
		mess == 1868	||
		mess == 1872	||
		mess == 2074	||
		mess == 2906	||
		mess == 2911)return true;
	return false;
}

//------------------------------------------------------------------------------
//	初期化
//------------------------------------------------------------------------------
public static void RecordAssistReset() {
	// Sets both "nothing pending" markers back to -1 and both counters to zero, including the
	// public mess_no. After this, SelectFlagCheck ignores choices and BattleFlagCheck ignores
	// fights until FlagCheck records a new message.
	scriptFlg = -1;
	prevMessNoSelect = -1;
	selectCount = 0;
	mess_no = -1;
	battlePrev = -1;
	battleCount = 0;
}

//------------------------------------------------------------------------------
//	指定メッセージでの分岐処理
//------------------------------------------------------------------------------
public static void FlagCheck(int mess){
	// Skipped messages return here before mess_no is assigned. A later SelectFlagCheck therefore
	// still sees the last message that was not skipped, and scriptFlg keeps whatever value it had.
	if (NeglectCheck (mess))
		return;
	switch ( mess ) {
		case 3075:
			Main.core.set_record_flag (23, 4, true);
			break;
		// Exactly one of the two bits is set. Row 18 bit 6 is set when IsItemMax finds all 32
		// inventory pairs filled, and bit 7 otherwise.
		case 105:
			//武器防具の上限を獲得したか
			if (IsItemMax ()) {
				Main.core.set_record_flag (18, 6, true);
			} else {
				Main.core.set_record_flag (18, 7, true);
			}
			break;
		case 841:
			Main.core.set_record_flag (25, 4, false);
			Main.core.set_record_flag (20, 2, true);
			break;
		case 686:
			Main.core.set_record_flag (3, 5, true);
			break;
		case 671:
			Main.core.set_record_flag (3, 6, false);
			break;
		case 2065:
			Main.core.set_record_flag (26, 1, true);
			break;
		// Sets row 39 bit 2, and clears row 38 bit 1 only when it is currently set, so a bit that
		// is already clear is never written.
		case 1683:
			Main.core.set_record_flag (39, 2, true);
			if (Main.core.get_record_flag (38, 1)) {
				Main.core.set_record_flag (38, 1, false);
			}
			break;
		// Row 37 bits 1 and 2 come from SelectFlagCheck for message 1675, which sets one or the
		// other for any choice. So once that choice has been made, this message always leads to
		// row 41 bit 1 rather than row 40 bit 8.
		case 1695:
			if ( Main.core.get_record_flag (37, 1) || Main.core.get_record_flag (37, 2) ) {
				Main.core.set_record_flag (41, 1, true);
			} else {
				Main.core.set_record_flag (40, 8, true);
			}
			break;
		case 821:
		case 823:
			Main.core.set_record_flag (29, 5, true);
			break;
		case 1767:
			Main.core.set_record_flag (32, 1, true);
			Main.core.set_record_flag (32, 3, false);
			break;
		case 1768:
			Main.core.set_record_flag (32, 2, true);
			Main.core.set_record_flag (32, 3, false);
			break;
		case 1888:
			Main.core.set_record_flag (43, 7, true);
			break;
		case 1897:
			Main.core.set_record_flag (20, 7, true);
			Main.core.set_record_flag (20, 6, false);
			break;
		case 827:
			 Main.core.set_record_flag (32, 6, true);
			break;
		case 828:
			Main.core.set_record_flag (32, 7, true);
			break;
		case 819:
			Main.core.set_record_flag (36, 4, true);
			break;
		case 1198:
			Main.core.set_record_flag (45, 4, true);
			break;
		case 1822:
			Main.core.set_record_flag (46, 4, true);
			break;
		// Besides the bit changes, this case picks MONSTER_NOEL_M directly instead of through the
		// table scan. The next won fight is then scored by the NOEL_M branch of BattleFlagCheck.
		case 1832:
			Main.core.set_record_flag (47, 6, false);
			Main.core.set_record_flag (48, 6, true);
			Main.core.set_record_flag (48, 7, true);
			scriptFlg = (int)SCRIPT_FLG.MONSTER_NOEL_M;
			break;
		case 1746:
			Main.core.set_record_flag (34, 8, true);
			break;
		case 1758:
			Main.core.set_record_flag (35, 4, true);
			break;
		case 1838:
			Main.core.set_record_flag (56, 6, false);
			Main.core.set_record_flag (56, 7, true);
			scriptFlg = (int)SCRIPT_FLG.MONSTER_ROCBOUQUET_S;
			break;
		case 1812:
			if( Main.core.get_record_flag(59,3) ){
				Main.core.set_record_flag (59, 4, true);
			}
			break;
		case 1148:
			Main.core.set_record_flag (59, 6, true);
			Main.core.set_record_flag (59, 7, true);
			break;
		case 1815:
			Main.core.set_record_flag (59, 7, false);
			Main.core.set_record_flag (59, 8, true);
			break;
		case 1808:
			Main.core.set_record_flag (61, 4, true);
			break;
		case 1861:
			Main.core.set_record_flag (50, 8, true);
			break;
		case 1892:
			Main.core.set_record_flag (20, 8, true);
			break;
		case 1893:
			Main.core.set_record_flag (20, 5, true);
			break;
		case 1937:
		case 1940:
			Main.core.set_record_flag (4, 4, true);
			break;
		// Game flag 35 must lie between 1 and 7 inclusive; zero or anything above 7 leaves row 61
		// bit 1 alone. A choice on the same message is handled separately by SelectFlagCheck,
		// which sets row 61 bit 3.
		case 1991:
			int goal = Main.core.get_flag_atai(35);
			if( goal>0 && goal<=7 )Main.core.set_record_flag (61, 1, true);
			break;
		// All seven messages set the same bit and the same scriptFlg. On a won fight,
		// BattleFlagCheck's LAST_HERO branch then sets row 62 bit 8.
		case 1472:
		case 1473:
		case 1474:
		case 1475:
		case 1476:
		case 1477:
		case 1478:
			Main.core.set_record_flag (62, 7, true);
			scriptFlg = (int)SCRIPT_FLG.MONSTER_LAST_HERO;
			break;
		

		default:
			// Walks the pairs two at a time. For example, message 1030 sits at index 36, after 8
			// weapon and 10 armour pairs, so scriptFlg becomes the value at index 37,
			// MONSTER_WATCHMEN, which is 18. If no pair matches, scriptFlg keeps its earlier
			// value.
			for (int idx = 0, n = scriptFlgTable.Length; idx < n; idx += 2) {
				if (scriptFlgTable [idx] == mess) {
					scriptFlg = scriptFlgTable [idx + 1];
					break;
				}
			}
			break;

	}
	// Every message that is not skipped lands here, including ones with no case and no table
	// match. SelectFlagCheck relies on this value to know which message a choice belongs to.
	mess_no = mess;
}

/// <summary>
/// A second per-message hook with its own switch. It runs no NeglectCheck and never touches mess_no
/// or scriptFlg, so it can be called for any message number without disturbing the state FlagCheck
/// keeps.
/// </summary>
public static void FlagCheckRecoradData(int mess){
	switch ( mess ) {
		case 812:
			// Three conditions must all hold: game flag 186 must be from 4 to 7, and the low nine
			// bits of party data word 0 must equal 201. For example, a word of 713 qualifies,
			// since 713 & 511 = 201.
			if( Main.core.get_flag_atai(186)>=4 && Main.core.get_flag_atai(186)<=7 && (Work.partydata[0]&511)==201 ){
				Main.core.set_record_flag (28, 5, true);
			}
			break;
		case 1258:
		case 1259:
			// IsQueenFlag(7, 4) checks row 22 bits 1, 2, 3, 5 and 6. If any of them is set, bit 4
			// is cleared, so bit 4 only survives when it is the only bit set among 1 to 6.
			if( IsQueenFlag(7, 4) ){
				Main.core.set_record_flag (22, 4, false);
			}
			break;
		case 1359:
			// Here the test is reversed: bit 6 of row 22 is set only when none of bits 1 to 5 is
			// set.
			if( !IsQueenFlag(7, 6) ){
				Main.core.set_record_flag (22, 6, true);
			}
			break;
		case 1252:
			if( IsQueenFlag(7, 0) ){
				Main.core.set_record_flag (22, 7, false);
			}
			break;

		case 1051:
			//帝国最速記録
			if( Main.core.get_record_flag(24, 2) ){
				Main.core.set_record_flag (24, 3, true);
			}
			else{
				Main.core.set_record_flag (24, 6, true);
			}
			break;
		
		//永遠の洞窟／探索に成功
		case 227:
			if( ( Main.core.get_record_flag(37, 7))|| (Main.core.get_record_flag(41, 4)) ){
				Main.core.set_record_flag (36, 7, false);
			}
			break;
		//霧の森を突破／探索に成功
		case 580:
			if( ( Main.core.get_record_flag(37, 7))|| (Main.core.get_record_flag(41, 4)) ){
				Main.core.set_record_flag (36, 8, false);
			}
			break;
		//発掘に成功
		case 1723:
			if(!Main.core.get_record_flag(40, 3)){
				Main.core.set_record_flag (39, 8, true);
			}
			break;
		//送還に失敗
		case 1730:
			if(Main.core.get_record_flag(42, 5)){
				Main.core.set_record_flag (40, 7, false);
			}
			break;
		//はじめに戻る
		case 256:
			// EmperorJob returns the leader's raw job value plus one, so this compares against a
			// raw value of 23.
			if( EmperorJob() != 24 ){
				Main.core.set_record_flag (42, 6, true);
			}
			break;

		//バック１（フラグを倒した）
		case 1072:
			if( Main.core.get_record_flag(32, 4) ){
				Main.core.set_record_flag (33, 3, false);
			} else {
				Main.core.set_record_flag (33, 2, false);
			}
			break;
		//戦闘開始
		case 1830:
			if (Main.core.get_record_flag(46, 3)) {
				Main.core.set_record_flag (48, 2, false);//耐久
				Main.core.set_record_flag (48, 1, true);//-値
			} else {
				Main.core.set_record_flag (47, 1, false);
				Main.core.set_record_flag (46, 8, true);
			}
			break;

		//友情
		case 1225:
			// Clears two of three bits, rows 47/3, 48/4 and 48/5, and keeps the third. Row 48 bit
			// 3 is tested first, then row 47 bit 2; the remaining pair is cleared only when
			// neither is set.
			if (Main.core.get_record_flag(48, 3)) {
				Main.core.set_record_flag (47, 3, false);//連射
				Main.core.set_record_flag (48, 4, false);//常時５倍
			} else if (Main.core.get_record_flag(47, 2)) {
				Main.core.set_record_flag (48, 4, false);//常時５倍
				Main.core.set_record_flag (48, 5, false);//音速
			} else {
				Main.core.set_record_flag (47, 3, false);//連射
				Main.core.set_record_flag (48, 5, false);//音速
			}
			break;
		//女王最速記録
		case 415:
			if (Main.core.get_record_flag(55, 1) ){
				Main.core.set_record_flag (55, 8, true);//改1
			} else {
				Main.core.set_record_flag (55, 7, true);//改1
			}
			break;
		//損害なし
		case 1387:		
			if (Main.core.get_record_flag(56, 2)) {
				Main.core.set_record_flag (57, 2, false);//無損害
			} else {
				Main.core.set_record_flag (56, 3, false);//無損害レクイエム
			}
			break;

		//損害レクイエム使った
		case 1210:
			// Same keep-one pattern as message 1225, applied to rows 56/4, 57/3 and 57/6. Row 56
			// bit 3 decides first, then row 57 bit 2, and otherwise 57/6 is the one kept.
			if (Main.core.get_record_flag(56, 3)) {
				Main.core.set_record_flag (57, 3, false);//ノーダメ
				Main.core.set_record_flag (57, 6, false);//こうかくさん
			} else if (Main.core.get_record_flag(57, 2)) {
				Main.core.set_record_flag (56, 4, false);//あとがき
				Main.core.set_record_flag (57, 6, false);//こうかくさん
			} else {
				Main.core.set_record_flag (56, 4, false);//あとがき
				Main.core.set_record_flag (57, 3, false);//ノーダメ
			}
			break;

		case 1835:
			if (Main.core.get_record_flag(57, 5) ){
				Main.core.set_record_flag (56, 1, false);//チーター
				Main.core.set_record_flag (57, 8, true);//改１
			}
			break;

		//戦闘開始
		case 1144:
			if (!Main.core.get_record_flag(56, 4) ){
				Main.core.set_record_flag (56, 5, false);//鈍化
			}
			if (!Main.core.get_record_flag(58, 1)) {
				Main.core.set_record_flag (58, 2, false);//逆鱗
			}
			break;

		//戦闘開始
		case 1844:
			// FlagCheck skips 1844 through NeglectCheck, so this is the only handler in this file
			// that reacts to that message.
			if (!Main.core.get_record_flag(57, 3) ){
				Main.core.set_record_flag (57, 4, false);//届かぬ
			}
			break;

		//戦闘開始
		case 776:
			if (!Main.core.get_record_flag(58, 8)) {
				Main.core.set_record_flag (58, 5, false);//根性
			}
			break;

		//戦闘開始
		case 1401:
			if (!Main.core.get_record_flag(50, 1)) {
				Main.core.set_record_flag (50, 3, false);//断固
			}
			// Game flag 167 must be 1 or 9, and item 242 must be absent from both the inventory
			// and every member's equipment, as ItemCheck searches them, before row 51 bit 1 is
			// set.
			int currentstage = Main.core.get_flag_atai(167);
			if( currentstage==1 || currentstage==9 ){
				if (!ItemCheck (242)) {
					//生体武器を持ってない時
					Main.core.set_record_flag (51, 1, true);//はえい
				}

			}

			break;
		//戦闘開始
		case 329:
			if (!Main.core.get_record_flag(58, 8)) {
				Main.core.set_record_flag (51, 5, false);//速氷
			}
			break;
		//戦闘開始
		case 1763:
			if (!Main.core.get_record_flag(58, 8)) {
				Main.core.set_record_flag (35, 5, false);//根性
			}
			break;
		//地獄に堕ちる
		case 1747:
			if (!Main.core.get_record_flag(34, 6) ){
				Main.core.set_record_flag (35, 3, false);//根性
				Main.core.set_record_flag (35, 7, true);//根性
			}
			break;
		//戦闘開始
		case 816:
			if (Main.core.get_flag_atai(165) == 15) {
				Main.core.set_record_flag (36, 3, false);//魔人
			}
			break;
	

		
		default:
			break;
	}
}


//------------------------------------------------------------------------------
//	メンバー属性フラグチェック
//	callback from Script::set_flg();
//------------------------------------------------------------------------------
public static void PartyFlagCheck(int flg, int pos){
	// Both values are logged in hexadecimal. The switch then acts on pos, the slot written, and
	// flg, the value written. Several branches share the same counter idea: find the lowest clear
	// bit from 1 to 8 in a row and set it, so each qualifying event adds one to that row.
	Debug.Log("フラグ:" + Convert.ToString(flg, 16) + " 位置:" + Convert.ToString(pos, 16) );
	// Called before the switch, so it runs even when a branch below returns early. Note that it
	// takes pos first and flg second, the reverse of this method's parameters.
	TrophyCheckGameFlag(pos,flg);


	switch ( pos ) {
		case 115: 
			
			// Only acts when scriptFlg is set. The early return leaves the whole method, so with
			// no pending scriptFlg the flg == 8 test below is never reached either.
			if( flg == 4 ){
				if( scriptFlg<0 )return;
				const int FLG_OFFSET=0;
				int flg_no = scriptFlg-FLG_OFFSET;
				int m;
				// Scans bits 1 to 8 of row 64 + scriptFlg and stops at the first clear one. For
				// example, with scriptFlg WEAPON_AX (2) and bits 1 and 2 of row 66 already set, m
				// stops at 3 and bit 3 is set. If all eight are set, m becomes 15 and nothing is
				// written.
				for( m=1; m<=9; m++ ){
					if(m==9){
						m=15;
						break;
					}
					if( !Main.core.get_record_flag(64+flg_no, m) )break;
				}
				if( m<15 ){
					Main.core.set_record_flag(64+flg_no,m,true);
				}

				// Consumes the pending value, so a second write of the same flag adds no second
				// count unless FlagCheck picks a value again.
				scriptFlg = -1;
			}
			if( flg == 8 ){//結晶断片
				if( scriptFlg<0 )return;
				// Subtracting 8 makes ARMOUR_HELMET, the first armour value, land on row 80. For
				// example, ARMOUR_HAT (9) counts in row 81.
				const int FLG_OFFSET=8; //あとのシナリオ(80)
				int flg_no = scriptFlg-FLG_OFFSET;
				int m;
				for( m=1; m<=9; m++ ){
					if(m==9){
						m=15;
						break;
					}
					if( !Main.core.get_record_flag(80+flg_no, m) )break;
				}
				if( m<15 ){
					Main.core.set_record_flag(80+flg_no,m,true);
				}

				scriptFlg = -1;
			}
			break;
		case 128: //蛮勇のトビラ
			if( flg == 13 ){
				Main.core.set_record_flag(19, 1, true);
			}
			break;
		case 129: //知恵鎧のトビラ
			if(flg==11 ){
				Main.core.set_record_flag(2, 2, true);
			}
			break;

		//発掘品受け取り
		case 171:
			if(flg==8){
				Main.core.set_record_flag(42, 8, true);
			}
			break;
		//学びの扉
		case 173:
			if(flg==15){
				Main.core.set_record_flag(54, 1, true);
				Main.core.set_record_flag(54, 2, true);
			}
			break;

		//探索バトル終了
		case 192:
		case 193:
		case 194:
		case 195:
		case 196:
		case 197:
		case 198:
		case 201:
			// Odd values return without counting; only even values move a counter forward.
			if(flg%2!=0 ){
				return;
			} else {
				// Maps the eight positions onto rows 64 to 71 with no gaps: 192 to 196 give 64 to
				// 68, 201 is forced to 69, and 197 and 198 skip one row to reach 70 and 71.
				int flg_no = 64+(pos-192);
				if( pos>=197 )flg_no++;
				if( pos==201 )flg_no=69;
				Debug.Log("a"+Convert.ToString(flg_no,16));
				int m;
				for( m=1;m<=9;m++ ){
					if( m==9 ){
						m=15;
						break;
					}
					if( !Main.core.get_record_flag(flg_no, m) )break;
				}
				if( m<15 ){
					Main.core.set_record_flag(flg_no,m,true);
				}
			}

			break;

		//疾風のトビラ戦闘
		case 208:/*ジーク研究所*/
		case 209:/*嵐の監視兵*/
		case 211:/*砂蟲*/
		case 212:/*鋼鉄船*/
		case 214:/*砂漠の番人*/
		case 215:/*バルバロイ*/
		case 217: 
		case 218:
		case 219:
			if(flg%2!=0 ){
				return;
			} else {
				// The row is 80 plus the index of pos in this list. 210 appears in the list but
				// has no case label, so it only holds a place: 209 gives row 81, 211 gives row 83,
				// and 219 gives row 89. If pos were absent, n2 would end at 10.
				int[] monTbl={208,209,210,211,212,214,215,217,218,219};
				int n2;
				for( n2=0; n2<monTbl.Length; n2++ ){
					if( monTbl[n2]==pos )break;
				}
				int flg_no=80+n2;

				int m;
				for( m=1;m<=9;m++ ){
					if( m==9 ){
						m=15;
						break;
					}
					if( !Main.core.get_record_flag(flg_no, m) )break;
				}
				if( m<15 ){
					Main.core.set_record_flag(flg_no,m,true);
				}

				//疾風のトビラ敵討伐
				for( int loop=0; loop<3; loop++ ){
					bool flg2 = false;
					if( Main.core.get_record_flag(83, loop*2) ){
						flg2 = true;
					}
					if( loop==0 )flg2=true;


					// Example for loop = 1: bit 4 must be set in rows 80, 85 and 86, which means
					// at least four counts each, and bit 2 in row 83, which means at least two
					// counts. Only then is row 82 bit 2 set.
					if( Main.core.get_record_flag(80, (loop+1)*2) &&
						Main.core.get_record_flag(85, (loop+1)*2) &&
						Main.core.get_record_flag(86, (loop+1)*2) &&
						flg2
					){
						Main.core.set_record_flag(82,loop+1,true);
					}
				}
			}
			break;

		default:
			break;

	}
}

//------------------------------------------------------------------------------
//	マップ、階層移動フラグチェック
//------------------------------------------------------------------------------
public static void MapChangeFlagCheck(int mapId, int floorId){
	// Called with the map and floor being entered. Each branch compares game flags, or the second
	// flag set read by get_new_flag_atai, against fixed values and sets record bits. Maps and
	// floors not listed do nothing.
	switch ( mapId ) {
	case 1: //スレイトン
		switch ( floorId ) {
			case 0://スレイトン
				//アクロバット
				if( Main.core.get_flag_atai(132) == 15 ){
					Main.core.set_record_flag(3, 1, true);
				}
				//ハンター
				if( Main.core.get_flag_atai(134) == 15 ){
					Main.core.set_record_flag(3, 3, true);
				}
				//アサシン
				if( Main.core.get_flag_atai(135) == 15 ){
					Main.core.set_record_flag(4, 2, true);
				}
				//フルーツピオネ
				if( Main.core.get_new_flag_atai(1) == 3 ){
					Main.core.set_record_flag(4, 6, true);
				}
				//ソウ際会場パズル
				if( Main.core.get_new_flag_atai(1) == 6 ){
					Main.core.set_record_flag(4, 8, true);
				}
				//イオナインキング
				if( Main.core.get_new_flag_atai(1) == 9 ){
					Main.core.set_record_flag(5, 2, true);
				}
				break;
			case 2://運河
				// Game flag 190 in 4 to 7 qualifies. IsQueenFlag(4, 3) then looks only at row 22
				// bits 1 and 2, so bit 3 is set unless one of those is already present.
				if( Main.core.get_flag_atai(190)>=4 && Main.core.get_flag_atai(190)<=7 ){//やるな／ダークブランシェ
					if( !IsQueenFlag(4, 3) ){
						Main.core.set_record_flag (22, 3, true);
					}
				}
				break;
			case 5://刑務所
				if( Main.core.get_new_flag_atai(2) == 15 ){
					Main.core.set_record_flag(5, 3, true);
				}
				break;

			case 8://会場
				if( Main.core.get_record_flag(3, 6) && Main.core.get_flag_atai(141) == 2 ){
					Main.core.set_record_flag(3, 7, true);
				}
				break;

			case 19://チンク兵型ゴーレム
				if( Main.core.get_flag_atai(130) == 13 && Main.core.get_record_flag(19, 1) ){
					Main.core.set_record_flag(19, 2, true);
				}
				break;
			case 20://泉の精霊
				// Same rule as the floors below: flag 190 in 8 to 13, and row 22 bits 1 to 4 all
				// clear, as IsQueenFlag(6, 5) checks, before bit 5 is set.
				if( Main.core.get_flag_atai(190)>=8 && Main.core.get_flag_atai(190)<=13 ){//しかし／ダークブランシェ
					if( !IsQueenFlag(6, 5) ){
						Main.core.set_record_flag (22, 5, true);
					}
				}
				break;
			// These floors share floor 20's check; 397 is not among them.
			case 395://流れる夜に花
			case 396:
			case 398:
			case 399:
			case 400:
				if( Main.core.get_flag_atai(190)>=8 && Main.core.get_flag_atai(190)<=13 ){//しかし／ダークブランシェ
					if( !IsQueenFlag(6, 5) ){
						Main.core.set_record_flag (22, 5, true);
					}
				}
				break;
			case 24://テーレトゥール
				// Row 43 bit 8 needs bit 7 of row 43, which FlagCheck sets for message 1888, and
				// needs row 44 bit 1 to be clear.
				if( !Main.core.get_record_flag(44, 1) ){
					if( Main.core.get_record_flag(43, 7) ){
						Main.core.set_record_flag (43, 8, true);
					}
				}
				break;
			// Sets row 22 bit 1 with no exclusivity check. That bit is among those IsQueenFlag
			// tests, so once it is set, the later row 22 bits guarded by IsQueenFlag can no longer
			// be set.
			case 485:/*やるな*/
				if( Main.core.get_flag_atai(190) == 1 ){
					Main.core.set_record_flag (22, 1, true);
				}
				break;

			case 484: /*はやがち*/
				if( Main.core.get_flag_atai(190) == 2 || Main.core.get_flag_atai(190) == 3 ){
					if( !IsQueenFlag(2, 0) ){
						Main.core.set_record_flag (22, 2, true);
					}
				}
				break;
		}
		break;
		
	case 21://リュカイアー
		//アローンリュカイアー
		if( floorId==52 && Main.core.get_flag_atai(120)==14 ){
			Main.core.set_record_flag(26, 3, true);
		}
		break;

	case 24://めざめの塔
		//土砂降りパズル
		if( floorId==85 && Main.core.get_flag_atai(163)==10){
			Main.core.set_record_flag (30, 8, true);
		}
		break;
	case 29:
		if( floorId==184 && Main.core.get_flag_atai(113)==7 ){
			Main.core.set_record_flag(34,4,true);
		}
		break;
	case 33:
		if( floorId==89 ){
			//ベリュブリ探求完了
			if( Main.core.get_flag_atai(145)==7 && Main.core.get_flag_atai(147)==7 && Main.core.get_record_flag(39, 4) ){
				Main.core.set_record_flag (39, 5, true);
			}
			//ハーピーの賭け

			int quizNo = Main.core.get_flag_atai(148);
			//ハーピーの賭け勝利時
			if( quizNo==10 ){
				Main.core.set_record_flag (39, 1, false);
			}
			if( quizNo==12 ){
				if( !Main.core.get_record_flag(40, 7) ){
					Main.core.set_record_flag (39, 1, true);
				}
			}
		}
		
		break;
	


	default:
		break;
	}
	
}

//------------------------------------------------------------------------------
//	アイテム取得フラグ
//------------------------------------------------------------------------------
public static void ItemFlagCheck(int itemId){
	// Called with the id of an item just obtained. Ids without a case are ignored.
	switch ( itemId ) {
		case 191://ベルム茶
			Main.core.set_record_flag (23, 5, true);
			break;
		case 237://さいけん
			Main.core.set_record_flag (33, 8, true);
			break;
		case 243://グレートソード
			Main.core.set_record_flag (35, 2, true);
			break;
		
		//伝説の賢者
		case 250:
		case 251:
		case 252:
		case 253:
		case 254:
			if( itemId == 250 ){//ムウゴット
				Main.core.set_record_flag(21, 4, true);
			} else if( itemId == 251 ){//くろかがみ
				Main.core.set_record_flag(29, 4, true);
			} else if( itemId == 252 ){//クリスタルの杯
				Main.core.set_record_flag(36, 6, true);
			} else if( itemId == 253 ){//スフィンクスのもこもこ
				Main.core.set_record_flag(51, 6, true);
			} else {//ケルディック珊瑚
				Main.core.set_record_flag(53, 8, true);
			}
			// Each of the five ids sets its own bit first, so this test passes on whichever of the
			// five arrives last, in any order. It is repeated on every later pickup too, where it
			// just sets the same bit again.
			if( Main.core.get_record_flag(21, 4) && 
				Main.core.get_record_flag(29, 4) && 
				Main.core.get_record_flag(36, 6) && 
				Main.core.get_record_flag(51, 6) && 
				Main.core.get_record_flag(53, 8) 
			){
				Main.core.set_record_flag (62, 1, true);
			}
			break;
			
		default:
			break;
	}
}

//------------------------------------------------------------------------------
//	選択肢フラグチェック
//------------------------------------------------------------------------------
public static void SelectFlagCheck(int select){
	// Choices are ignored until FlagCheck has recorded a message, which also covers the time right
	// after RecordAssistReset.
	if( mess_no<0 )return;
	// selectCount is 0 for the first choice under a message and grows by one for each further
	// choice while mess_no stays the same. Only a change of message resets it.
	if( prevMessNoSelect!=mess_no ){
		prevMessNoSelect=mess_no;
		selectCount=0;
	} else {
		selectCount++;
	}

	switch( mess_no ){
	case 745:
		if( select==0 ){//自分を使うな
			Main.core.set_record_flag (2, 8, true);
		}
		break;
	case 746:
		if( select==0 ){//ハンターを使うな
			Main.core.set_record_flag (3, 2, true);
		}
		break;
	case 747:
		if( select==0 ){//アサシンを使うな
			Main.core.set_record_flag (4, 3, true);
		}
		break;

	case 749:
		if( select==0 ){//知恵鎧を使うな
			Main.core.set_record_flag (4, 1, true);
		}
		break;
	case 3089:
		//鳴く／しばらく続けてペットを鳴かせ続けた後の会話
		if( select==0 ){
			Main.core.set_record_flag (4, 5, true);
		}
		break;
	case 3090:
		//１に戻る／無視したワトス突破
		if( select==0 ){
			if( Main.core.get_record_flag(4, 7) ){
				Main.core.set_record_flag (5, 1, true);
			} else {
				Main.core.set_record_flag (4, 7, true);
			}
		}
		break;
	case 58:
		//真珠を掘る
		if( select==1 ){
			Main.core.set_record_flag (19, 4, true);
		}
		break;
	case 691:
		//二人に聞く
		if( select==1 ){
			Main.core.set_record_flag (19, 6, true);
		}
		break;
	case 1946:
		//奇襲
		if( select==0 ){
			Main.core.set_record_flag (21, 1, true);
		}
		break;
	case 692:
		//水を使う
		if( select==0 ){
			Main.core.set_record_flag (19, 7, true);
		}
		break;
	case 2030:
		//いただきビネズミ
		if( select==0 ){
			if( ItemCheck (249) ){
				Main.core.set_record_flag (21, 2, true);
			}
		}
		break;
	case 1573:
			//激レア娘
		if (select == 1) {
			if (Main.core.get_flag_atai (143) == 1) {
				Main.core.set_record_flag (21, 3, true);
			}
		}
		break;
	case 1157: //ダメ会話
		//はい
		if( select==0 ){
			Main.core.set_record_flag (20, 6, true);
		}
		break;
	case 1894: //残リ応急
		//はい
		if( select==0 ){
			Main.core.set_record_flag (20, 4, true);
		}
		break;
	case 3158: //クリンシ―爆発
		//「はい」
		if (select == 0) {
			Main.core.set_record_flag (64, 5, true);
			Main.core.set_record_flag (64, 6, true);
		}
		break;
	case 3159: //分岐シナリオ
		//「はい」
		if( select==0 ){
			Main.core.set_record_flag (83, 5, true);
			Main.core.set_record_flag (83, 6, true);
		}
		break;
	case 859: //ごらんの火葬施設
		//はい
		if( select==0 ){
			Main.core.set_record_flag (23, 7, true);
		}
		break;
	case 1048: //要救助者
		//はい
		if( select==0 ){
			Main.core.set_record_flag (23, 8, true);
		}
		break;
	case 119: //求婚者
		//いいえ
		if( select==1 ){
			Main.core.set_record_flag (25, 6, false);
		}
		break;
	case 1155: //名前の途緒
		//封印 便利だな
		if( select==0 ){
			Main.core.set_record_flag (27, 3, true);
		}
		break;
	case 1158: //燃やしたい内容
		//封印 便利だな
		if( select==0 ){
			Main.core.set_record_flag (27, 4, true);
		}
		break;
	case 386: //羽の記憶
		//記憶の補足 答えられない
		if( select==0 ){
			Main.core.set_record_flag (27, 7, true);
		}
		break;
	case 809: //森へ行く
		if( select==0 || select==1 ){
			Main.core.set_record_flag (28, 1, true);
		}
		break;

	case 1774: //霧を「使う」か「使わない」か
		//「見えた」
		if( select==1 ){
			Main.core.set_record_flag (29, 8, true);
		}
		//「匂いだ」
		else if( select==2 ){
			Main.core.set_record_flag (96, 1, true);
		}
		break;

	case 1773: //大岩を「使う」か「使わない」か
		//使わない
		if( select==0 ){
			Main.core.set_record_flag (30, 3, true);
		}
		break;

	case 835: //ユバ
		//使わない
		if( select==1 ){
			Main.core.set_record_flag (27, 2, true);
		}
		break;

	case 293://悪魔王の残骸
		// Row 40 bit 5 is set only when the first choice is taken, bits 38/8 and 40/5 are clear,
		// and either row 38 bit 6 or row 40 bit 1 is set. Message 94 below applies the same rule
		// to choice 0.
		if( select==1 && 
			!Main.core.get_record_flag(38, 8) && 
			!Main.core.get_record_flag(40, 5) && 
			!Main.core.get_record_flag(38, 8) ){
			if( Main.core.get_record_flag(38, 6) ){
				Main.core.set_record_flag(40, 5, true);
			} else if( Main.core.get_record_flag(40, 1) ){
				Main.core.set_record_flag(40, 5, true);
			} 
		}
		break;
	case 94://帝の魂
		if( select==0 && 
			!Main.core.get_record_flag(38, 8) && 
			!Main.core.get_record_flag(40, 5) && 
			!Main.core.get_record_flag(38, 8) ){
			if( Main.core.get_record_flag(38, 6) ){
				Main.core.set_record_flag(40, 5, true);
			} else if( Main.core.get_record_flag(40, 1) ){
				Main.core.set_record_flag(40, 5, true);
			} 
		}
		break;
		

	// Every choice sets one of the two bits that FlagCheck tests for message 1695: 0 sets row 37
	// bit 1 and anything else sets bit 2.
	case 1675:
		if( select==0 ){
			Main.core.set_record_flag(37, 1, true);
		} else {
			Main.core.set_record_flag(37, 2, true);
		}
		break;
	//トカゲ肉
	case 1673:
		// Choices 0, 1 and 2 set row 37 bits 3, 4 and 5. Any other index, including one beyond 3,
		// falls through to bit 6.
		if( select==0 ){
			Main.core.set_record_flag(37, 3, true);
		} else if( select==1 ){
			Main.core.set_record_flag(37, 4, true);
		} else if( select==2 ){
			Main.core.set_record_flag(37, 5, true);
		} else {
			Main.core.set_record_flag(37, 6, true);
		}
		break;

		//見破る
	case 1087:
		if( select==0 ){
			Main.core.set_record_flag(38, 2, true);
		} else if( select==1 ){
			Main.core.set_record_flag(38, 3, true);
		} else {
			Main.core.set_record_flag(38, 4, true);
		}
		break;

	case 1727: //「遭難船」を届ける
		if( select==0 ){
			Main.core.set_record_flag(39, 7, true);
		}
		break;
	case 578: //景品宝箱
		if( Main.core.get_flag_atai(149)==15 ){
			if( select==0 ){
				Main.core.set_record_flag(41, 3, true);
			}
		}
		break;
	
	//はじめに戻りますか
	case 256:
		if( select==0 ){
			Main.core.set_record_flag(42, 7, true);
		}
		break;

	
	case 1886: //箱を持ち帰る
		if( select==0 ){
			Main.core.set_record_flag(43, 3, true);
		} else if( select==1 ){
			Main.core.set_record_flag(43, 4, true);
		} else {
			Main.core.set_record_flag(43, 5, true);
		}
		break;
	case 1880:
		if( select==0 ){
			Main.core.set_record_flag(44, 4, true);
		} else {
			Main.core.set_record_flag(44, 3, true);
		}
		break;
	case 1884: //箱を開ける
		if( select==0 ){
			Main.core.set_record_flag(44, 4, true);
		} else {
			Main.core.set_record_flag(44, 3, true);
		}
		break;
	case 1885: //箱の中の手紙を
		if( select==0 ){
			Main.core.set_record_flag(44, 5, true);
		} else {
			Main.core.set_record_flag(44, 6, true);
		}
		break;
	case 1256:
		if( select==1 ){
			Main.core.set_record_flag(44, 8, true);
		}
		break;

	case 1301:
		if( select==0 ){
			Main.core.set_record_flag(46, 2, true);
		}
		break;

	
	case 1411:
		// selectCount tells the first choice on this message apart from later ones. The first
		// choice records only 0, as row 46 bit 6. A later choice records 0 as row 47 bit 1 and
		// anything else as row 46 bit 7. Message 1224 below follows the same pattern.
		if( selectCount==0 ){
			if( select==0 ){
				Main.core.set_record_flag(46, 6, true);
			}
		} else {
			if( select==0 ){
				Main.core.set_record_flag(47, 1, true);
			} else {
				Main.core.set_record_flag(46, 7, true);
			}
		}
		break;
	case 1224:
		if( selectCount==0 ){
			if( select==0 ){
				Main.core.set_record_flag(47, 7, true);
			}
		} else {
			if( select==0 ){
				Main.core.set_record_flag(48, 2, true);
			} else {
				Main.core.set_record_flag(47, 8, true);
			}
		}
		break;
	case 1831:
		// The six bits tested here are the ones set by the earlier choices on 1411 and 1224 and by
		// FlagCheckRecoradData for message 1830. If any is set, this choice goes to row 49 or row
		// 48; otherwise it goes to row 47.
		if( Main.core.get_record_flag(46, 6)
		 || Main.core.get_record_flag(46, 7)
		 || Main.core.get_record_flag(46, 8)
		 || Main.core.get_record_flag(47, 7)
		 || Main.core.get_record_flag(47, 8)
		 || Main.core.get_record_flag(48, 1)
		 ){
			if( select==0 ){
				Main.core.set_record_flag(49, 1, true);
			} else {
				Main.core.set_record_flag(48, 8, true);
			}
		} else {
			if( select==0 ){
				Main.core.set_record_flag(47, 5, true);
			} else {
				Main.core.set_record_flag(47, 4, true);
			}
		}
		break;
	//発光装置
	case 1113:
		if( select==0 ){
			Main.core.set_record_flag(49, 5, true);
		} else {
			Main.core.set_record_flag(49, 6, true);
		}
		break;
	//竜女の腕輪
	case 1611:
		if( select==0 ){
			Main.core.set_record_flag(53, 2, true);
		}
		break;

	//伝説の剣
	case 1624:
		if( select==0 ){
			Main.core.set_record_flag(52, 5, true);
		} else {
			Main.core.set_record_flag(52, 4, true);
		}
		break;
	//涙
	case 1620:
		if( select==0 ){
			Main.core.set_record_flag(52, 6, true);
		}
		break;
	//時の扉
	case 1653:
		if( select==0 ){
			Main.core.set_record_flag(54, 3, true);
		} else {
			Main.core.set_record_flag(54, 5, true);
		}
		break;
	//時の扉
	case 1385:
		if( select==0 ){
			// EmperorSex returns 0, 1 or 2, so any non-zero result, 1 or 2, takes the second bit.
			if( EmperorSex()==0 ){
				Main.core.set_record_flag(55, 3, true);
			} else {
				Main.core.set_record_flag(54, 6, true);
			}
		} else {
			if( EmperorSex()==0 ){
				Main.core.set_record_flag(55, 4, true);
			} else {
				Main.core.set_record_flag(54, 7, true);
			}
		}
		break;
	//時の記憶
	case 1116:
		if( select==0 ){
			Main.core.set_record_flag(55, 6, true);
		}
		break;
	case 1839://漆黒はストーリーなかった
		if( select==1 ){
			Main.core.set_record_flag(56, 1, false);
			Main.core.set_record_flag(56, 6, true);
		}
		break;

	//月がきれい
	case 643:
		// This choice counts only when row 50 bit 1 is already set; otherwise the case leaves
		// before looking at select.
		if (!Main.core.get_record_flag (50, 1)) {
			break;
		}
		if (select == 0) {
			Main.core.set_record_flag (58, 8, true);
		}
		break;

	//鎮魂歌
	case 1991:
		if (select == 0) {
			Main.core.set_record_flag (61, 3, true);
		}
		break;

	//リュートやとぶと
	case 1150:
		// Only index 2 sets bit 5; every other index, 0 or 1 included, sets bit 6.
		if( select==2 ){
			Main.core.set_record_flag (61, 5, true);
		} else {
			Main.core.set_record_flag (61, 6, true);
		}
		break;
	default:
		break;
	}
}

//------------------------------------------------------------------------------
//	戦闘終了フラグチェック
//------------------------------------------------------------------------------
public static void BattleFlagCheck(bool isWin){
	// Called once when a fight ends. Nothing happens unless FlagCheck has left a value in
	// scriptFlg. A loss drops that value and resets battleCount. A win sets at most one row and
	// bit chosen from scriptFlg, plus a few side bits in some branches.
	if( scriptFlg<0 )return;
	if( !isWin ){
		battleCount = 0;
		scriptFlg = -1;
		return;
	}
	// battlePrev follows the monster value of consecutive wins, so a win against a different one
	// starts battleCount again from zero.
	if( battlePrev!=scriptFlg ){
		battleCount = 0;
		battlePrev = scriptFlg;
	}

	// -1 means no bit chosen. Branches that leave it at -1, such as DUNEWORM or SAIFLEET_M when
	// their condition fails, or values with no case, write nothing in the final step.
	int flg15 = -1;
	int bit15 = -1;
	switch( scriptFlg ){
		case (int)SCRIPT_FLG.MONSTER_KZINSSIE_S:
			flg15 = 2;
			bit15 = 4;
			break;
		case (int)SCRIPT_FLG.MONSTER_REAL_QUEEN:
			flg15 = 22;
			bit15 = 8;
			break;
		case (int)SCRIPT_FLG.MONSTER_DEEPONE:
			flg15 = 19;
			bit15 = 8;
			break;
		case (int)SCRIPT_FLG.MONSTER_GELATIN:
			// Row 23 bit 8 comes from choice 0 on message 1048. It moves the win from row 24 bit 4
			// to bit 1.
			if( Main.core.get_record_flag(23, 8) ){
				flg15 = 24;
				bit15 = 1;
			} else {
				flg15 = 24;
				bit15 = 4;
			}
			break;
		case (int)SCRIPT_FLG.MONSTER_FIGHTER:
			Main.core.set_record_flag(25, 1, false);
			flg15 = 24;
			bit15 = 8;
			break;
		case (int)SCRIPT_FLG.MONSTER_VAIGER:
			flg15 = 25;
			bit15 = 8;
			break;
		case (int)SCRIPT_FLG.MONSTER_GATE:
			flg15 = 25;
			bit15 = 3;
			break;
		case (int)SCRIPT_FLG.MONSTER_MINE:
			flg15 = 26;
			bit15 = 5;
			break;
		case (int)SCRIPT_FLG.MONSTER_SAI_SOLDIER:
			flg15 = 39;
			bit15 = 3;
			break;


		case (int)SCRIPT_FLG.MONSTER_DUNEWORM:
			// Tested in order: row 38 bit 6 if 38/5 is set, else row 40 bit 1 if 39/8 or 40/4 is
			// set, else row 41 bit 6 if 41/5 is set. If none holds, no bit is chosen.
			if( Main.core.get_record_flag(38, 5) ){//魔人王
				flg15 = 38;
				bit15 = 6;
			} else if( Main.core.get_record_flag(39, 8) || Main.core.get_record_flag(40,4) ){//王魂須30
				flg15 = 40;
				bit15 = 1;
			} else if( Main.core.get_record_flag(41, 5) ){//囚人虫
				flg15 = 41;
				bit15 = 6;
			}
			break;

		case (int)SCRIPT_FLG.MONSTER_SAIFLEET_M:
			if( Main.core.get_record_flag(42, 4) ){//炎翼兵
				flg15 = 42;
				bit15 = 5;
			}
			break;
		case (int)SCRIPT_FLG.MONSTER_VIKING:
			flg15 = 30;
			bit15 = 1;
			break;
		case (int)SCRIPT_FLG.MONSTER_ENRIQUE_R:
			flg15 = 29;
			bit15 = 7;
			break;
		case (int)SCRIPT_FLG.MONSTER_ENRIQUE_U:
			flg15 = 30;
			bit15 = 4;
			break;
		case (int)SCRIPT_FLG.MONSTER_GYARON_K:
			flg15 = 33;
			bit15 = 1;
			break;
		case (int)SCRIPT_FLG.MONSTER_MESSINA:
			flg15 = 30;
			bit15 = 6;
			break;
		case (int)SCRIPT_FLG.MONSTER_EAST_M:
		case (int)SCRIPT_FLG.MONSTER_EAST_A:
			flg15 = 27;
			bit15 = 6;
			break;
		case (int)SCRIPT_FLG.MONSTER_SOUTH_M:
		case (int)SCRIPT_FLG.MONSTER_SOUTH_A:
			flg15 = 28;
			bit15 = 2;
			break;

		case (int)SCRIPT_FLG.MONSTER_DANTAGU_N:
			// Takes the first of row 27 bit 6 and row 28 bit 2 that is still clear, and also sets
			// row 29 bit 1. Once both are set, it takes row 28 bit 7 and sets row 29 bit 2
			// instead.
			if( !Main.core.get_record_flag(27, 6) ){//猛火球
				flg15 = 27;
				bit15 = 6;
				Main.core.set_record_flag(29, 1, true);
			} else if( !Main.core.get_record_flag(28, 2) ){//魔剣
				flg15 = 28;
				bit15 = 2;
				Main.core.set_record_flag(29, 1, true);
			} else {
				flg15 = 28;
				bit15 = 7;
				Main.core.set_record_flag(29, 2, true);
			}
			break;
		case (int)SCRIPT_FLG.MONSTER_SHIP_M:
			if( Main.core.get_record_flag(44, 6) ){//断岩竜
				flg15 = 44;
				bit15 = 7;
			}
			break;
		case (int)SCRIPT_FLG.MONSTER_BOKHOHN_S:
			flg15 = 44;
			bit15 = 1;
			break;
		case (int)SCRIPT_FLG.MONSTER_TERE_TOW_1:
			flg15 = 46;
			bit15 = 3;
			break;
		case (int)SCRIPT_FLG.MONSTER_TERE_TOW_2:
			flg15 = 45;
			bit15 = 8;
			break;
		case (int)SCRIPT_FLG.MONSTER_TERE_TOW_3:
			flg15 = 46;
			bit15 = 1;
			break;
		case (int)SCRIPT_FLG.MONSTER_NOEL_M:
			// Three separate ifs, so a later match replaces an earlier one. The priority is row
			// 49/2, then 48/3, then 47/2. If none of the tested bits is set, nothing is chosen.
			if( Main.core.get_record_flag(46, 5) || Main.core.get_record_flag(47, 5) ){//♚
				flg15 = 47;
				bit15 = 2;
			} 
			if( Main.core.get_record_flag(47, 6) || Main.core.get_record_flag(48, 6) ){//神符
				flg15 = 48;
				bit15 = 3;
			} 
			if( Main.core.get_record_flag(49, 1) ){//死の運命
				flg15 = 49;
				bit15 = 2;
			}
			break;

		case (int)SCRIPT_FLG.MONSTER_SEA_BOSS:
			flg15 = 45;
			bit15 = 1;
			break;
		case (int)SCRIPT_FLG.MONSTER_QUEEN:
			flg15 = 50;
			bit15 = 1;
			break;
		case (int)SCRIPT_FLG.MONSTER_GUARDIAN_R:
			if( Main.core.get_record_flag(56, 1) ){//polisher
				flg15 = 56;
				bit15 = 2;
			} else {
				flg15 = 57;
				bit15 = 1;
			}
			break;

		case (int)SCRIPT_FLG.MONSTER_GUARDIAN_Z:
			flg15 = 57;
			bit15 = 5;
			break;
		case (int)SCRIPT_FLG.MONSTER_TEMPLE:
			flg15 = 58;
			bit15 = 1;
			break;
		case (int)SCRIPT_FLG.MONSTER_CHONTO:
			flg15 = 59;
			bit15 = 5;
			break;
		case (int)SCRIPT_FLG.MONSTER_CHONTO_A:
			flg15 = 60;
			bit15 = 1;
			break;
		case (int)SCRIPT_FLG.MONSTER_HAKURO:
			flg15 = 60;
			bit15 = 5;
			if( isWin ){
				Main.core.set_record_flag(60, 6, true);
			}
			break;
		case (int)SCRIPT_FLG.MONSTER_WAGNAS_J:
			flg15 = 61;
			bit15 = 7;
			break;
		case (int)SCRIPT_FLG.MONSTER_ROCK:
			flg15 = 53;
			bit15 = 3;
			break;
		case (int)SCRIPT_FLG.MONSTER_MAGE:
			flg15 = 53;
			bit15 = 6;
			break;
		case (int)SCRIPT_FLG.MONSTER_MAGE_U:
			flg15 = 54;
			bit15 = 4;
			break;
		case (int)SCRIPT_FLG.MONSTER_GYARON_B:
			flg15 = 35;
			bit15 = 8;
			break;
		case ( int)SCRIPT_FLG.MONSTER_SUBIER_H:
			flg15 = 36;
			bit15 = 4;
			break;

		case (int)SCRIPT_FLG.MONSTER_LAST_HERO:
			flg15 = 62;
			bit15 = 8;
			break;
		default:
			break;
	}
	// Only the single row and bit chosen above are written. scriptFlg is left as it is after a
	// win, so PartyFlagCheck can still consume it.
	if( flg15>=0 ){
		Main.core.set_record_flag(flg15, bit15, true);
	}


	TrophyCheckBattle ();
}

//------------------------------------------------------------------------------
//	アイテム所持チェック
//------------------------------------------------------------------------------
public static bool ItemCheck(int itemId){
	// First checks the 32 inventory slots, whose item ids are at party data offsets 33, 35 and so
	// on up to 95. Then it checks the eight equipment slots, 77 to 84, of each member; the member
	// count is taken from party data word 24. It returns true on the first match.
	for (int idx = 0; idx < 32; idx++) {
		if( Work.partydata[33+idx*2] ==itemId ){
			return true;
		}
	}
	for( int n=0; n<Work.partydata[24]; n++ ){
		for( int idx=0; idx<8; idx++ ){
			if( Work.memberdata[n][77+idx] ==itemId ){
				return true;
			}
		}
	}
	return false;
}

//------------------------------------------------------------------------------
//	主人公性別判定
//------------------------------------------------------------------------------
private static int EmperorSex(){
	// Returns 2 when the leader's value at index 2 is from 28 to 31. Otherwise it returns 0 when
	// bit 128 of index 3 is clear, and 1 when that bit is set. The range test comes first, so it
	// decides regardless of that bit.
	if( Work.memberdata[0][2]>=28 && Work.memberdata[0][2]<32 ){
		return 2;
	} else if( (Work.memberdata[0][3]&128)==0 ){
		return 0;
	}
	return 1;

}

//------------------------------------------------------------------------------
//	主人公職業
//------------------------------------------------------------------------------
private static int EmperorJob(){
	// Raw value at leader index 2 plus one. For example, a stored 23 yields 24, the value
	// FlagCheckRecoradData checks for message 256.
	return Work.memberdata[0][2]+1;
}

//------------------------------------------------------------------------------
//	武器防具上限獲得
//------------------------------------------------------------------------------
private static bool IsItemMax(){
	// Walks the same 32 inventory pairs as ItemCheck, an id at 33 + idx and a second byte right
	// after it. It returns false as soon as a pair has a zero second byte or an id of 0xff, so
	// true means every pair is filled.
	for (int idx = 0; idx < 64; idx+=2) {
		if( Work.partydata[33+idx+1]==0 || Work.partydata[33+idx]==0xff )return false;
	}
	return true;
}

//------------------------------------------------------------------------------
//	やるなビートするため
//------------------------------------------------------------------------------
private static bool IsQueenFlag(int n, int n2=0){
	// Checks row 22 bits 1 to n - 1, leaving out bit n2, and returns true on the first one that is
	// set. For example, (7, 4) checks bits 1, 2, 3, 5 and 6, and (2, 0) checks only bit 1. With n
	// of 1 or less, nothing is checked and it returns false.
	for( int i=1; i<n; i++ ){
		if(n2==i)continue;
		if(n==n2)continue;
		if( Main.core.get_record_flag(22, i) ){
			return true;
		}
	}
	return false;
}


//------------------------------------------------------------------------------
public static void TrophyCheckStartIvent(){
	// Only logs the current mess_no in hexadecimal; it reads and changes no other state.
	// TrophyCheckEndIvent below does the same.
	Debug.Log("TrophyCheckStartIvent:"+Convert.ToString(mess_no,16));
}

//------------------------------------------------------------------------------
public static void TrophyCheckEndIvent(){
	Debug.Log("TrophyCheckEndIvent:"+Convert.ToString(mess_no,16));
}

//------------------------------------------------------------------------------
public static void TrophyCheckGameFlag(int pos, int flg){
}

//------------------------------------------------------------------------------
public static void TrophyCheckBattle(){
	Debug.Log ("TrophyCheckBattle");
}

public static void ClearTorphy()
{
}

/// <summary>
/// Last message number FlagCheck accepted, or -1 when none has been accepted since start or reset.
/// It is public, so outside code can read or overwrite it; SelectFlagCheck depends on it.
/// </summary>
public static int mess_no = -1;
}
