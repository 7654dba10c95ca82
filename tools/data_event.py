"""Events: the field script and what the event engine reads beside it.

FILES
  script_en.bin        Core.mestbl[0] (Core.init, falloc). Layout below.
  move_data_tbl.bin    Core.move_data_tbl (Core.init). People's movement scripts.
  etc/story_record.bin RecordData.Init (ChunkFile). The story record entries.
  menu/sspj/okuri.ssb  the message window's page cursor: a blank placeholder.
BLOCKS
  tbox_event           table.bin: chest number -> event (Core.search_ivent).
  new_contens blocks   the add-on places' tables; empty, the add-ons stay locked (Sys.pcf = 0).

script_en.bin (Core.message_r, Core.Messages.cs)
  offset 0: one 4-byte row per message number N = 0 .. ROWS-1: bytes 0-2 = LE start address of
  message N in this file, byte 3 = 0. Message N runs from its start to the start of row N+1, so
  an unused number is an empty message (it ends at once). A person, cell or chest runs message N
  with the event (ivent_no) N>>8, N&255 (types 0-12 go to its_message_ivent), so ROWS covers
  13*256 numbers. A jump target is 2 bytes N>>8, N&255 and must be below 0xC00.
  Message bytes (Core.Messages.cs message_lop2):
    0x00-0x1F t n      run event t/n now (field events: 0-12 message N=t*256+n, nested like a
                       call; 13 appnew_ivent n; 16-21 map jump (t-16)*256+n; 24/25 battle n; 27
                       item n; 31 special n ...). The message goes on after it.
    0x24-0x4F          commands, the ones used here are named below with their operands.
    0x50-0xFF          one glyph: index into Window.fonttbl (read from src/Window.cs here).
  After a branch command's target (IF_FLAG, GET_ITEM's last target) the next byte must be 12 or
  more, or it is read as one more target.

move_data_tbl.bin (Core.get_move_data, Core.PeopleMove.cs curse_move)
  256 LE words: pattern p's script address + 0x2D06 (the table's base in the original memory),
  then the scripts: pairs (count, command), 255 = back to the start. Every pattern here points at
  STAND = [1, 52 move_not_mode, 255]: the person stays where the map puts him.

etc/story_record.bin (RecordData.Init): chunks [4-byte id][u32 LE size][data], ended by id 0.
  HTBL: int32 n, n x {u16 hint_id, u8 record index, u8 (record bit << 4), u16 text_id}, by hint_id.
  STBL: int32 n, n x {u16 message number, u16 hint_id}, by message number.
  RecordData.FlagCheck runs for the message an event starts (message_start), at its first glyph;
  so a noted answer is a message the choice calls (CALL_SEL), not one it jumps to.
"""
import os, re, struct

from data_debug import parts_ssb
from data_map import chunk

ROOT = os.path.dirname(os.path.dirname(os.path.abspath(__file__)))

# ---- ids shared with the other areas (tools/data_menu.py, data_battle.py, data_map.py) ----
CHEST_ITEM = 224      # Menu: the Potion (koukan_work[16] -> item_menu sheet id+1)
SHOP_NO = 0           # Menu: shop number for menu 17 (menu_io[0])
FIGHT_BATTLE = 1      # Battle: special battle 1 (event 25), the fighter's battle
FOE_BATTLE = 2        # Battle: special battle 2, the second map's foe
JUMP_ADDON = 0x3FE    # Map: jump to the add-on place (taken only when paid)
F_ELDER = 16          # flag: elder's answer, 1 yes 2 no
F_FIGHTER = 17        # flag: fighter beaten
F_ARRIVED = 73        # flag the engine checks after every battle (Core.MainLoop.cs battle end)

# ---- glyphs: Window.fonttbl as the code has it ----
def _fonttbl():
	src = open(os.path.join(ROOT, "src", "Window.cs"), encoding="utf-8").read()
	raw = re.search(r'public static string fonttbl = "((?:[^"\\]|\\.)*)";', src).group(1)
	out, i = [], 0
	while i < len(raw):
		if raw[i] == "\\":
			if raw[i + 1] == "u":
				out.append(chr(int(raw[i + 2:i + 6], 16)))
				i += 6
				continue
			out.append(raw[i + 1])
			i += 2
			continue
		out.append(raw[i])
		i += 1
	return "".join(out)

FONT = _fonttbl()

# ---- commands (message_lop2 / sp_effect_code); operands after the name ----
NL = 0x24          # kaigyo: next glyph starts a new line
SEL_CLEAR = 0x25   # flash_select: forget the previous choices
CHOICE = 0x26      # select_pos: the glyphs after it (to the next command) are one choice
SELECT = 0x27      # select_sa: wait for the player to pick a choice (select_now)
CLOSE = 0x2A       # close_wind: close the current window
WAIT = 0x2B        # wait_30 n: wait n+1 frames
PAUSE = 0x2C       # pause_sa: wait for the confirm key
END = 0x2E         # message_end_code: end (a called message returns to its caller)
JUMP_SEL = 0x2F    # jump_of_sepa [target per choice]: go to the chosen message
CALL_SEL = 0x30    # call_of_sepa [message per choice]: run the chosen message, then go on
JUMP = 0x32        # jump_sa target
IF_FLAG = 0x33     # flag_sepa flag, lo<<4|hi, target: go to target when lo <= flag <= hi
SET_FLAG = 0x36    # set_flag flag value
ITEM_NAME = 0x3A   # put_item_name w: name of item koukan_work[w]
WORK1 = 0x40       # atai_to_work1 w value: koukan_work[w] = value
GET_ITEM = 0x42    # get_item_sep w, target ok, target bag full, target 99 held: add item
END_ALL = 0x43     # all_message_end_code: end every nested message
SP = 0x4F          # sp_effect_code sub [operands]
SP_RESET = 0x0B    # routine_reset: back to the title
SP_FADE_IN = 0x0C  # fade_in_on_message: fade the field in (a battle leaves it black, fade_now 1)
SP_SUCCESSION = 0x18  # koutei_select: choose heirs (Data.emp_kind_0/_tbl) -> menu 2, 27 if none
SP_DOJO = 0x27     # doujou_waza: menu 14
SP_SET_CHEST = 0x2E   # set_taka_f: the chest just opened stays open
SP_CLOSE_CHEST = 0x30  # put_close_takara: shut the chest just opened again
SP_SHOP = 0x31     # shop_rout shop: menu 17
SP_STORAGE = 0x41  # souko_call: menu 5
SP_ENDING = (0x58, 0x59, 0x5A, 0x5B)  # ending_01/02/03_reki/04_stuff: menus 29, 30, 31, 32

# ---- field events (ivent_no[0], ivent_no[1]) ----
EV_CHECK_CONTENTS = (13, 240)   # appnew_ivent NEWIVENT_CHECK_CONTENTS: skip 2 bytes if unpaid
EV_ONCE_ON = (31, 195)          # ivent_once_on: events may start again after a battle
EV_END_DEMO = (31, 219)         # end_demo_ivent: the opening demo is over


def ev(t, n):
	return bytes([t, n])


def call(n):
	"""Run message n (nested) through its_message_ivent."""
	assert n < 13 * 256
	return ev(n >> 8, n & 255)


def target(n):
	assert n < 0xC00
	return bytes([n >> 8, n & 255])


def jump_map(j):
	return ev(16 + (j >> 8), j & 255)


def text(s):
	"""Glyphs; a newline in s is NL."""
	out = bytearray()
	for ch in s:
		if ch == "\n":
			out.append(NL)
			continue
		i = FONT.find(ch)
		assert 80 <= i < 256, "no one-byte glyph for %r" % ch
		out.append(i)
	return bytes(out)


def cmd(*b):
	return bytes(b)


def yes_no(op, yes, no):
	return cmd(SEL_CLEAR, CHOICE) + text("Yes\n") + cmd(CHOICE) + text("No") + cmd(SELECT, op) + target(yes) + target(no)


def if_flag(flag, lo, hi, to):
	return cmd(IF_FLAG, flag, lo << 4 | hi) + target(to)


# ---- messages ----
M_ELDER, M_ELDER_YES, M_ELDER_NO, M_ELDER_AGAIN = 0x001, 0x002, 0x003, 0x004
M_FIGHTER, M_FIGHT, M_FIGHTER_DONE, M_FIGHT_NO = 0x044, 0x045, 0x046, 0x047
M_GATE, M_GATE_OPEN = 0x048, 0x049
M_SHOP, M_STORAGE, M_DOJO, M_PRIEST, M_SAGE = 0x050, 0x051, 0x052, 0x053, 0x054
M_CROWN, M_CROWN_NO, M_ENDING, M_ENDING_NO = 0x056, 0x057, 0x058, 0x059
M_MONSTER, M_FOE = 0x00A, 0x00B
M_OPENING, M_CHEST, M_DEMO, M_ARRIVAL, M_PAUSE = 0x800, 0x801, 0x804, 0x805, 0x809
M_CHEST_OK, M_CHEST_FULL = 0x806, 0x807

MESSAGES = {
	# new game: the hero stands on the start map (jump 0x3FF), the field's tune starts (event 29,
	# change music, to tune 3) and he is told where he is
	M_OPENING: ev(29, 3) + cmd(SET_FLAG, F_ARRIVED, 1, WAIT, 30)
		+ text("You have come to a\nquiet village at the\nedge of the Empire.\nTalk to its people."),
	# the opening demo (menu 18's start): it plays by itself, as confirm interrupts it (opening_sa)
	M_DEMO: text("Long ago, emperors\nguarded this land.") + cmd(WAIT, 90, CLOSE) + ev(*EV_END_DEMO) + cmd(END),
	M_ARRIVAL: cmd(SET_FLAG, F_ARRIVED, 1),	# Core runs it after a battle while flag 73 is 0
	M_PAUSE: b"",	# the pause key runs event 8/9 (Core.System.cs debug_message_put): nothing to say
	# chest: event 27 put the item id in koukan_work[16]
	M_CHEST: text("You found ") + cmd(ITEM_NAME, 16) + text("!") + cmd(GET_ITEM, 16)
		+ target(M_CHEST_OK) + target(M_CHEST_FULL) + target(M_CHEST_FULL),
	M_CHEST_OK: cmd(SP, SP_SET_CHEST, END),
	M_CHEST_FULL: cmd(NL) + text("You cannot carry more.") + cmd(SP, SP_CLOSE_CHEST, END),
	# the elder: a yes/no choice, the answer sets F_ELDER and is noted in the story record
	M_ELDER: if_flag(F_ELDER, 1, 1, M_ELDER_AGAIN) + text("Elder: Welcome, friend.\nWill you help us?\n")
		+ yes_no(CALL_SEL, M_ELDER_YES, M_ELDER_NO) + cmd(END),
	M_ELDER_YES: cmd(CLOSE, SET_FLAG, F_ELDER, 1) + text("Thank you! The people\nhere will aid you."),
	M_ELDER_NO: cmd(CLOSE, SET_FLAG, F_ELDER, 2) + text("I see. Come back if\nyou change your mind."),
	M_ELDER_AGAIN: text("Elder: Thank you for\nyour help, friend."),
	# the fighter: a battle (event 25), then F_FIGHTER. A battle ends on a black screen with
	# fade_now set (Core.MainLoop.cs), so the script lets events run again and fades the field in.
	M_FIGHTER: if_flag(F_FIGHTER, 1, 1, M_FIGHTER_DONE) + text("Fighter: Care to test\nyour blade on me?\n")
		+ yes_no(JUMP_SEL, M_FIGHT, M_FIGHT_NO),
	# Battle reads the facing for scripted battles as the field left it: 0x5C dash_flag_clear sets it
	# so that the battle starts as an ordinary one.
	M_FIGHT: cmd(CLOSE) + text("Then have at you!") + cmd(PAUSE, CLOSE, SP, 0x5C) + ev(25, FIGHT_BATTLE) + ev(*EV_ONCE_ON)
		+ cmd(SP, SP_FADE_IN, SET_FLAG, F_FIGHTER, 1) + text("Fighter: Well fought!"),
	M_FIGHTER_DONE: text("Fighter: You fight\nwell, friend."),
	M_FIGHT_NO: cmd(CLOSE) + text("Fighter: Maybe later."),
	# the start map's monster (touch, event 0x0A00): normal battle 0x10 (Battle: main + one sub),
	# then event 31/247 iv_clear_one_people (koukan_work[0] = 0: the person touched) takes it off the
	# map at once, and flag 250 keeps it off from the next visit on (Map's objtbl)
	M_MONSTER: ev(24, 0x10) + ev(*EV_ONCE_ON) + cmd(SP, SP_FADE_IN, SET_FLAG, 250, 1, WORK1, 0, 0)
		+ ev(31, 247) + cmd(END),
	# the second map's foe (touch, event 0x0B00): special battle FOE_BATTLE; a won or fled battle
	# goes on here, a lost one ends at the title
	M_FOE: ev(25, FOE_BATTLE) + ev(*EV_ONCE_ON) + cmd(SP, SP_FADE_IN, END),
	# the sealed gate: Sys.pcf bit 0x20 (koukan_work[0] = 0) opens it; unpaid the call is skipped
	M_GATE: cmd(WORK1, 0, 0) + ev(*EV_CHECK_CONTENTS) + call(M_GATE_OPEN) + text("The old gate is sealed.\nIt will not open."),
	M_GATE_OPEN: jump_map(JUMP_ADDON) + cmd(END_ALL),
	# the people who open menus
	M_SHOP: text("Shopkeeper: Welcome!\nTake a look.") + cmd(PAUSE, SP, SP_SHOP, SHOP_NO) + text("Come again!"),
	M_STORAGE: text("Keeper: I will mind\nyour things.") + cmd(PAUSE, SP, SP_STORAGE) + text("Take care."),
	M_DOJO: text("Master: Train with me.") + cmd(PAUSE, SP, SP_DOJO) + text("Train hard."),
	M_PRIEST: text("Priest: Shall the crown\npass to an heir?\n") + yes_no(JUMP_SEL, M_CROWN, M_CROWN_NO),
	M_CROWN: cmd(CLOSE, SP, SP_SUCCESSION) + text("Long live the Emperor!"),
	M_CROWN_NO: cmd(CLOSE) + text("Priest: As you wish."),
	M_SAGE: text("Sage: Would you see how\nthe tale ends?\n") + yes_no(JUMP_SEL, M_ENDING, M_ENDING_NO),
	M_ENDING: cmd(CLOSE) + b"".join(cmd(SP, e) for e in SP_ENDING) + cmd(SP, SP_RESET),
	M_ENDING_NO: cmd(CLOSE) + text("Sage: Another time."),
}

ROWS = 13 * 256 + 1


def script():
	data = bytearray()
	rows = []
	for n in range(ROWS):
		rows.append(ROWS * 4 + len(data))
		data += MESSAGES.get(n, b"")
	assert set(MESSAGES) <= set(range(ROWS - 1))
	out = bytearray()
	for a in rows:
		out += struct.pack("<I", a)[:3] + b"\0"
	return bytes(out + data)


def move_data():
	stand = bytes([1, 52, 255])
	return struct.pack("<256H", *([0x2D06 + 512] * 256)) + stand


# story record: hint id -> (record index, record bit 1-8, text id), and message -> hint
HINTS = {1: (1, 1, 1), 2: (1, 2, 2), 3: (0, 1, 3)}
NOTED = {M_ELDER_YES: 1, M_ELDER_NO: 2, M_OPENING: 3}


def story_record():
	h = struct.pack("<i", len(HINTS)) + b"".join(
		struct.pack("<HBBH", k, r, b << 4, t) for k, (r, b, t) in sorted(HINTS.items()))
	s = struct.pack("<i", len(NOTED)) + b"".join(struct.pack("<HH", m, k) for m, k in sorted(NOTED.items()))
	return chunk("HTBL", h) + chunk("STBL", s) + b"\0\0\0\0"


FILES = {
	"script_en.bin": script(),
	"menu/sspj/okuri.ssb": parts_ssb({}, None),	# the message window's page cursor (Window.drawCursor2): no parts
	"move_data_tbl.bin": move_data(),
	"etc/story_record.bin": story_record(),
}

# chest number (maptbl.boxno + i) -> event type, number; chest 0 gives CHEST_ITEM (event 27)
BLOCKS = {
	"tbox_event": bytes([27, CHEST_ITEM]),
	"avalon_map_data": b"", "avalon_tree_table": b"", "avalon_npc_pos": b"",
	"tsuioku_btl_level": b"", "tsuioku_scr_data": b"", "tsuioku_scr_select": b"",
	"tsuioku_objpos_data": b"", "tsuioku_tbox_common": b"", "tsuioku_tbox_data": b"",
}
