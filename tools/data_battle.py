"""Battle data: the rule tables Battle.cs reads, Effect's files and the monster art placeholders.

table.bin blocks (layouts as Battle.cs documents them; multi-byte values little endian):
  weapon_data        per weapon item code 0..95: {kind 0..7, power, hit %, effect anim}
  armor_data         per armour code 96..191: 12 bytes, byte 10 fatigue bits, byte 11 defence (Core.AddedEvents.cs)
  shield_data        per shield code 192..255: 3 bytes, byte 2 & 7 defence (Core.AddedEvents.cs)
  monster_data       per monster type 0..332: {hp u16, defence, agility, mon_act record}
  mon_act            per record 4 actions × {effect anim, power, hit %}
  mon_size           per monster type: {width, height} in 8-pixel units (Effect.mon_data_trn)
  main_mon_order     per monster group 8 u16 monster types, one per battle-count rank
  sub_mon_order      the same for the sub monsters
  formation_data     per formation 16 bytes: {count, count × u16 monster type}
  mon_arrange_data   per monster count n = 1..10: 10 × {x, y} in 8-pixel units
  chara_arrange_data 5 × {x, y} in 8-pixel units, one per party slot
  hp_exp_table       per rank 0..7 the HP max a won battle adds
Files under data/:
  sp_battle.bin      per special battle (event_num) {formation, event_flag u16, boss_act, bgm, flags}
  spmes.bin          special battle messages: none
  battle.bin         byte 0 skipped, then 230 × {u32 length, bytes}; chunk 1 = 333 monster records
                     {resource id, part count 0}; every other chunk empty (Effect.store)
  jcar.bin bg3.bin efe_prs.bin efe_cel.bin efe_col.bin   empty (Effect reads zeros)
  efe_anm.bin        560 effect entries, each a u16 pointer to one 0 byte: a script of no process,
                     so every effect ends at once
  monster/m001.ssb m002.ssb (types 0, 1) and m266.ssb (Monster.Load's fallback), effect/hosei.ssb:
                     SSObject chunks with no vertex, texture or material and one empty frame
  etc/kage.png, etc/dot_mask0..4.png   1×1 transparent PNG
  168.gif            Sys.file[168], the damage number font whose palette Effect.dam_roll sets: a
                     1×1 GIF with a 16-colour global table

The content: monster type 0 (the main monster: 30 HP) and type 1 (the sub monster: 12 HP), group 1
(and group 0, which the start map has) = type 0 + type 1 at every rank; special battle 1 = formation 1 = two of type 1;
special battle 2 = formation 2 = one type 2, the second map's foe, which a new party loses to (it takes 1 HP a
blow and deals 40).
"""
import struct, zlib

from data_map import chunk, gif, u16s

MONSTER_TYPES = 333


# Every weapon code is the one shipped sword: kind 0 (sword), power 14, hit 100 %, effect 0.
weapon_data = bytes([0, 14, 100, 0]) * 96
armor_data = bytes(96 * 12)
shield_data = bytes(64 * 3)

# {hp, defence, agility, mon_act record}; types past 2 repeat type 1 (only the debug menus pick them).
MAIN = u16s(30) + bytes([2, 3, 0])
SUB = u16s(12) + bytes([1, 2, 1])
FOE = u16s(99) + bytes([60, 9, 2])
monster_data = MAIN + SUB + FOE + SUB * (MONSTER_TYPES - 3)
# Record 0 (main monster): four blows of power 4, hit 75 %; record 1 (sub): power 3, hit 60 %;
# record 2 (the foe): power 40, always hitting.
mon_act = bytes([0, 4, 75]) * 4 + bytes([1, 3, 60]) * 4 + bytes([2, 40, 100]) * 4
mon_size = bytes([4, 4]) * MONSTER_TYPES

# Groups 0 and 1 (0 is what a map without battle info gives).
main_mon_order = u16s(0) * 16
sub_mon_order = u16s(1) * 16
# Formation 0: one main monster; formation 1: two sub monsters; formation 2: the foe.
formation_data = b"".join((bytes([len(f)]) + u16s(*f)).ljust(16, b"\0") for f in ([0], [1, 1], [2]))

GRID = [(3, 6), (8, 6), (13, 6), (3, 11), (8, 11), (13, 11), (3, 16), (8, 16), (13, 16), (8, 1)]
ARRANGE = {1: [(8, 11)], 2: [(4, 11), (11, 11)], 3: [(8, 6), (4, 14), (12, 14)]}
mon_arrange_data = b""
for n in range(1, 11):
	pos = ARRANGE.get(n, GRID[:n])
	mon_arrange_data += b"".join(bytes(p) for p in pos).ljust(20, b"\0")
chara_arrange_data = b"".join(bytes(p) for p in [(22, 8), (25, 11), (22, 14), (25, 17), (22, 20)])
hp_exp_table = bytes([1] * 8)

# Special battle 0 is unused; n = formation n, no event flags, battle music 13, running allowed.
sp_battle = b"".join(bytes([n, 0, 0, 0, 13, 0]) for n in range(3))

battle_bin = b"\0"
for i in range(230):
	records = bytes([0, 0]) * MONSTER_TYPES if i == 1 else b""
	battle_bin += struct.pack("<I", len(records)) + records

EFFECTS = 560
efe_anm = u16s(EFFECTS * 2) * EFFECTS + b"\0"

# One animation "wait" whose chunks (one frame of no poly, then the 0 id that ends the walk) sit
# inside the SANM chunk, so the outer walk skips them.
def blank_ssb():
	head = chunk("SVTX", struct.pack("<i", 0)) + chunk("STEX", struct.pack("<i", 0)) + chunk("SMTL", struct.pack("<i", 0))
	name = b"wait\0"
	anim_pos = len(head) + 8 + 4 + len(name) + 4
	anim = chunk("SFRM", struct.pack("<ii", 1, 0)) + struct.pack("<I", 0)
	sanm = chunk("SANM", struct.pack("<i", 1) + name + struct.pack("<i", anim_pos) + anim)
	return head + sanm + struct.pack("<I", 0)


def blank_png():
	def part(kind, data):
		return struct.pack(">I", len(data)) + kind + data + struct.pack(">I", zlib.crc32(kind + data))
	return (b"\x89PNG\r\n\x1a\n" + part(b"IHDR", struct.pack(">IIBBBBB", 1, 1, 8, 6, 0, 0, 0))
		+ part(b"IDAT", zlib.compress(b"\0\0\0\0\0")) + part(b"IEND", b""))


BLOCKS = {
	"weapon_data": weapon_data,
	"armor_data": armor_data,
	"shield_data": shield_data,
	"monster_data": monster_data,
	"mon_act": mon_act,
	"mon_size": mon_size,
	"main_mon_order": main_mon_order,
	"sub_mon_order": sub_mon_order,
	"formation_data": formation_data,
	"mon_arrange_data": mon_arrange_data,
	"chara_arrange_data": chara_arrange_data,
	"hp_exp_table": hp_exp_table,
}

FILES = {
	"sp_battle.bin": sp_battle,
	"spmes.bin": b"",
	"battle.bin": battle_bin,
	"jcar.bin": b"",
	"bg3.bin": b"",
	"efe_anm.bin": efe_anm,
	"efe_prs.bin": b"",
	"efe_cel.bin": b"",
	"efe_col.bin": b"",
	"monster/m001.ssb": blank_ssb(),
	"monster/m002.ssb": blank_ssb(),
	"monster/m266.ssb": blank_ssb(),
	"effect/hosei.ssb": blank_ssb(),
	"etc/kage.png": blank_png(),
	"168.gif": gif(1, 1, 16),
}
for i in range(5):
	FILES["etc/dot_mask%d.png" % i] = blank_png()
