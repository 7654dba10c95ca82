"""Menu's data: the new-game party, the people table, a few items and their names and texts.

Every number is little-endian. "Item" is an item code 0..255 (0xFF = none); code ranges follow
Battle's tables: weapons 0..95, armour 96..191, the rest 192..255.

name_en.bin (Data.namestr, at most 11790 bytes; Data.get_nameAdd, Window.draw_name):
  header: 7 categories (Data.NAMESTR_*) x 4 bytes = 24-bit offset of the category's entry 0, 0.
  then fixed-width entries (Data.namestr_size: 10 10 8 8 10 10 10 bytes); entry n of a category
  is at offset + n * width. A name is glyph codes (index into Window.fonttbl, one byte for
  80..255), padded with 80, the code that ends a name.
  Categories and their entry counts here: submap 128, item 256, npc 304 (256 people, 16 special,
  32 added: get_nameAdd folds 288.. down to 272..), monster 256, waza 256, class 56, form 32.
item_mes_en.bin (Data.item_mes): 256 x u16 offset of item n's text, then the texts (UTF-8), each
  ending in a 0 byte. Items with no text point at an empty one.
Blocks of table.bin:
  npc_data (10 bytes per person 0..255): 0 id (bit 7 = woman), 1 strength | dexterity << 4,
    2 force | magic << 4, 3 agility | endurance << 4, 4 LP max, 5 technique aptitude
    (MEMBER_waza_getting), 6 HP max, 7 WP max, 8 JP max, 9 status5.
  snpc_data (43 bytes per special person 256..287): bytes 0..8 as npc_data, 41 status5.
  new_npc_data (10 bytes per added person 288..): as npc_data (none here).
  initial_data (the new game, Menu.roma2_work_init): n, then n x (u16 partydata index, u16 value);
    then m members, each u16 person number (bit 15 = emperor) and 8 items worn
    (MEMBER_weapon0..3, armor0..3).
  standard_item_bit (32 bytes): bit 0x80 >> (code & 7) of byte code / 8 set = the new party
    carries one of that item.
  standard_waza_bit (32 bytes): the techniques known at a new game, copied to partydata[257..]
    (PARTY_waza_flag), technique n = bit 0x80 >> (n & 7) of byte n / 8. A member wears up to 8
    (MEMBER_waza_equip 61..68, 0xFF = none); their names: name_en.bin and the magic_menu sheet (n + 1).
  item_menu_data (256 bytes): MenuIcon.Icon of each item in the menu's item list.
  shop_data (2 bytes per shop, menu 17's menu_io[0]): first row in shop_item, number of rows.
  shop_item: the item codes the shops sell, shop after shop.
  item_value (256 x u16): the price of each item code in a shop.
  emp_kind_0 (32 bytes): the classes of the four heir kinds as class flag numbers (203 + class):
    kind 0 = bytes 0..5, kind 1 = 6..11, kind 2 = 12..21, kind 3 = 22..31 (Core.set_kind_work2..4).
  emp_kind_tbl (288 bytes): the heir kind 0..3 of each person 0..287 (Core.lab200).
  Heirs: person number = class * 8 + colour; the class flag 203 + class holds the next colour
  (Core.lab01_sub); a person's bit in partydata[697 + n / 8] (1 << (n & 7)) = he has reigned.
  Persons 256 and 257 (snpc_data rows 0 and 1) are the chosen emperor and empress (menu 27); their
  name is taken from the npc names of name_en.bin into partydata[688..695].
"""
import struct

from data_event import FONT	# Window.fonttbl as the code has it

HERO = 0          # person number of the hero (class 0, colour 0; name: player_list 1)
SWORD, VEST, POTION = 0, 96, 224

# person: (name, id, strength, dexterity, force, magic, agility, endurance, LP, waza_getting,
#          HP, WP, JP, status5). The heirs of the Fighter line are persons 1..7 (class 0, colour n).
PEOPLE = {HERO: ("Hero", 0x00, 8, 7, 5, 4, 6, 8, 10, 3, 60, 10, 5, 0),
	1: ("Aldo", 0x01, 8, 6, 5, 4, 7, 8, 10, 3, 58, 10, 5, 0),
	2: ("Berta", 0x82, 7, 8, 5, 5, 7, 7, 10, 3, 54, 10, 6, 0),
	3: ("Cato", 0x03, 9, 6, 4, 4, 6, 9, 11, 3, 62, 11, 4, 0),
	4: ("Dara", 0x84, 7, 7, 6, 5, 7, 7, 10, 3, 55, 10, 6, 0),
	5: ("Emil", 0x05, 8, 7, 5, 4, 6, 8, 10, 3, 60, 10, 5, 0),
	6: ("Fenna", 0x86, 7, 8, 5, 5, 8, 6, 10, 3, 52, 10, 6, 0),
	7: ("Gido", 0x07, 9, 7, 4, 4, 6, 9, 11, 3, 63, 11, 4, 0)}
# the special persons 256 (emperor) and 257 (empress): the same fields (snpc_data)
SPECIAL = {256: ("Emperor", 0x00, 9, 8, 6, 5, 7, 9, 12, 4, 70, 12, 6, 0),
	257: ("Empress", 0x80, 8, 9, 6, 6, 8, 8, 12, 4, 66, 12, 7, 0)}
CLASSES = {0: "Fighter"}
TECHNIQUES = {0: "Double Cut"}	# technique 0: known at a new game (standard_waza_bit)
# item: (name, icon, text)
ITEMS = {
	SWORD: ("Sword", 0, "A plain sword."),
	VEST: ("Vest", 1, "A plain vest."),
	POTION: ("Potion", 2, "Restores some HP."),
}
# partydata: money, dash mode, slash skill level, the hero has reigned (emp_flag bit of person 0)
NEW_GAME = {25: 100, 678: 1, 385: 1, 697: 1}
NEW_PARTY = [(HERO | 0x8000, [SWORD, 0xFF, 0xFF, 0xFF, VEST, 0xFF, 0xFF, 0xFF])]
STANDARD_ITEMS = [POTION]
SHOPS = [[SWORD, VEST, POTION]]		# shop 0 (the shopkeeper's)
PRICES = {SWORD: 50, VEST: 40, POTION: 10}
EMP_KINDS = [203] * 32	# every heir kind draws from the Fighter class


def glyphs(s, width):
	out = bytes(FONT.index(ch, 81) for ch in s)
	assert len(out) <= width and all(c < 256 for c in out), s
	return out.ljust(width, b"\x50")


def name_en():
	counts = [128, 256, 304, 256, 256, 56, 32]
	widths = [10, 10, 8, 8, 10, 10, 10]
	people = {k: v[0] for k, v in list(PEOPLE.items()) + list(SPECIAL.items())}
	names = [{}, {k: v[0] for k, v in ITEMS.items()}, people, {}, TECHNIQUES, CLASSES, {}]
	head, body = b"", b""
	for cnt, w, table in zip(counts, widths, names):
		head += struct.pack("<I", 28 + len(body))
		body += b"".join(glyphs(table.get(n, ""), w) for n in range(cnt))
	data = head + body
	assert len(data) <= 11790
	return data


def item_mes():
	offs, texts = [], b"\0"
	for n in range(256):
		t = ITEMS[n][2].encode() if n in ITEMS else b""
		offs.append(512 + (len(texts) if t else 0))
		if t:
			texts += t + b"\0"
	return struct.pack("<256H", *offs) + texts


def person(pid, st, dx, fo, mg, ag, en, lp, wg, hp, wp, jp):
	return bytes([pid, st | dx << 4, fo | mg << 4, ag | en << 4, lp, wg, hp, wp, jp])


def npc_data():
	out = bytearray(256 * 10)
	for n, p in PEOPLE.items():
		out[n * 10:n * 10 + 10] = person(*p[1:13]) + bytes([p[13]])
	return bytes(out)


def snpc_data():
	out = bytearray(32 * 43)
	for n, p in SPECIAL.items():
		a = (n - 256) * 43
		out[a:a + 9] = person(*p[1:13])
		out[a + 41] = p[13]
	return bytes(out)


def shops():
	data, items = b"", b""
	for s in SHOPS:
		data += bytes([len(items), len(s)])
		items += bytes(s)
	return data, items


def initial_data():
	out = bytes([len(NEW_GAME)]) + b"".join(struct.pack("<HH", k, v) for k, v in NEW_GAME.items())
	out += bytes([len(NEW_PARTY)])
	for person, worn in NEW_PARTY:
		out += struct.pack("<H", person) + bytes(worn)
	return out


def bits(codes):
	out = bytearray(32)
	for c in codes:
		out[c // 8] |= 0x80 >> (c & 7)
	return bytes(out)


SHOP_DATA, SHOP_ITEM = shops()
BLOCKS = {
	"npc_data": npc_data(),
	"snpc_data": snpc_data(),
	"initial_data": initial_data(),
	"standard_item_bit": bits(STANDARD_ITEMS),
	"standard_waza_bit": bits(TECHNIQUES),
	"item_menu_data": bytes(ITEMS[n][1] if n in ITEMS else 0 for n in range(256)),
	"shop_data": SHOP_DATA,
	"shop_item": SHOP_ITEM,
	"item_value": struct.pack("<256H", *(PRICES.get(n, 0) for n in range(256))),
	"emp_kind_0": bytes(EMP_KINDS),
	"emp_kind_tbl": bytes(288),
}
FILES = {
	"name_en.bin": name_en(),
	"item_mes_en.bin": item_mes(),
}
