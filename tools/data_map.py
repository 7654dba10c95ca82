"""Map data: the shipped field maps, their tables, packed layers and HD map files.

All integers are little-endian.

Map resource entries (Sys.file[199].getJarfile(name), top-level files of data/):
  maptbl   u16 n, n x u32 offset (indexed by map number; 0 = no map), then the entries.
           An entry (Map.Tbl.set) is a run of u16 words in this order:
             id, type, chip, subname, specialpal, battleinfo[2], ads[5],
             objcnt, objtbl[8 * objcnt], exitevent, eventcnt, eventtbl[eventcnt],
             boxcnt, boxcell, boxno, boxtbl[2 * boxcnt], blackout[2],
             bg1chgcnt, bg1chgtbl[2 * bg1chgcnt], bg2chgcnt, bg2chgtbl[2 * bg2chgcnt],
             animecnt, animetbl[2 * animecnt]
           (meanings as Core reads them: Core.MapEntry.cs jump_here_on_2, Core.MapJump.cs, Core.Messages.cs).
           An objtbl record is 8 words: header (which of the next fields it sets: 0x20 flag,
           0x10 x/y, 0x08 obj, 0x04 event + the show-by-flag check, 0x02 type/move, 0x01 keep
           as the default), flag | range << 8 (shown while low4 + 1 > flag value >= high4),
           x | direction << 6, y, obj, event (type | param << 8), type (bits 6-7: 0 talk,
           1 touch), move (bits 0-5 move pattern, 6-7 speed).
  scrtbl   u16 per map number and layer: scrtbl[no * 2 + bg] = scrpack entry of that layer.
  scrpack  u16 n, n x u32 offset, then per entry: u8 in_tenkai, u8 out_tenkai, the packed tile
           stream, the packed hv stream (Core.System.cs map_tenkai). A stream unpacks to 64 x 64 cells
           (Map.map_tenkai_sub): a byte is one cell, except that in_tenkai or out_tenkai is
           followed by a count n (1..255) and gives n cells of that code.
           Tile cells: the legacy chip number (byte +3 of a Core map cell). hv cells: bits 2-4 go
           to the tile word's top bits, bit 0 marks an event cell, bit 1 the dark area.
  map_attribute  per chip set (maptbl.chip) 192 chips x 4 bytes: the three attribute bytes of
           the chip (as ATCO below) and one unused; Map.dataSet gives the set to Core, whose
           set_map_attributeXX writes them into the HD map where a chip changes (chests, doors).

HD map files (BgMap, chunk files: 4 ASCII id, u32 size, data):
  map/<name>.bg   MHDR 12 x int32 (width, height, chip_w, chip_h, tex_w, tex_h, ntex, nlayer,
                  nchip, color_tex_num, color_tex_size, mask_num); MLAY 5 x int32 (nchip, x, y,
                  w, h) then xsize x ysize int16 chips (-1 = none); MLAN one cstr per layer.
  map/<name>_0.jpg colour page, map/<name>_00.png alpha page (GIF content): blank placeholders.
  map/<name>.atr  ATHD int16 ofs_x, ofs_y; ATEV n x (int16 x, int16 y, int32 event word);
                  ATCO 64 x 64 x 3 attribute bytes (byte 0 = 0xC0: wall).
  etc/floor_list.bin FLOR int32 n, n x (int16 org_id, tbox_type, btl_id, btl_id_boss, name_id,
                  cstr data_name, cstr disp_name); FBTL int32 n, n x (int16 id, cstr data_name).
  etc/jump_data.bin JUMP 1024 x (u16 map word: number | direction << 12, u16 x | y << 8).
  common/t_box_red_1_{cl,op}.bg: the chest (floor tbox_type 0), one chip each.
  map/btl_plain.bg: the battle stage of every map (floor btl_id 1).
  map/wld_01 .. wld_18.bg: the world maps (Core.WorldMap.cs, the Simple viewer's WorldMap rows): blank,
                  one chip.
  NNN.gif: field character sheets (Sys.file[NNN], slot Data.sd_tbl[obj * 2]) of the hero and
                  the map's people: 104 x 52 dots, a 16-colour global table (ImageEfx patches it).

What Resources.Load reads (Assets/Resources; FILES paths under RES, which mkdata writes there):
  Prefabs/FldDrawer.prefab  FldObject.LoadEx's drawer: the engine stand-in's prefab form, one
                  component type a line (FLdDrawer).
  fld/wld_waku_open.map.bytes, fld/wld_waku_close.map.bytes  the world map's frame fields
                  (FldObject.LoadEx, a chunk file as above): an FMAP of no objects (int32 nobj,
                  mobj, flag, 2 unused, merge_flg), then the 0 id; no .fld model.

Shipped maps:
  12 "start": room x 24..38, y 24..34; the hero starts at (31, 30) (jump 0x3FF); exit (31, 35)
     -> jump 1; the sealed gate (39, 30); the people, the chest (35, 26) and the monster
     (35, 32) below.
  13 "second": room x 26..36, y 26..32; arrival (31, 26) (jump 1); exit (31, 25) -> jump 2,
     which returns to (31, 34) on map 12; a foe at (31, 31) (Battle's special battle 2).
  0 "debug": room x 16..30, y 48..60, nothing on it: where the debug start (Sys.LOGO_SKIP, Main.cs:
     map 0 at (23, 56)) and RSDebug's map jump to a map with no jump entry (jump 0) put the hero.
"""
import struct

WALL = 0xC0

TILE_FLOOR, TILE_WALL = 0, 1  # legacy chips; also the layers' in_tenkai / out_tenkai
CHEST_CELL = 8                # maptbl boxcell: chip of a closed chest (+1 when open)


def u16s(*v):
	return struct.pack("<%dH" % len(v), *v)


def chunk(cid, data):
	return cid.encode() + struct.pack("<I", len(data)) + data


def cstr(s):
	return s.encode() + b"\0"


# Blank placeholder pages: a 1x1 grey baseline JPEG and a 1x1 GIF (BgMap reads the .png pages
# through Image, which takes GIF or BMP).
JPEG = (b"\xff\xd8"
	+ b"\xff\xdb" + struct.pack(">H", 67) + b"\0" + b"\1" * 64
	+ b"\xff\xc0" + struct.pack(">HBHHB", 11, 8, 1, 1, 1) + b"\1\x11\0"
	+ b"\xff\xc4" + struct.pack(">H", 20) + b"\x00" + b"\1" + b"\0" * 15 + b"\0"
	+ b"\xff\xc4" + struct.pack(">H", 20) + b"\x10" + b"\1" + b"\0" * 15 + b"\0"
	+ b"\xff\xda" + struct.pack(">HB", 8, 1) + b"\1\0" + b"\0\x3f\0"
	+ b"\x3f"  # DC code 0 (difference 0), AC code 0 (end of block), padded with ones
	+ b"\xff\xd9")
def gif(w, h, colours):
	"""A GIF89a of w x h pixels of colour 0 with a global table of colours (a power of 2) grey
	entries. The LZW codes are all single pixels, with a clear code every 12 so that the code size
	stays at min + 1 bits."""
	bits = max(2, (colours - 1).bit_length())
	clear, size = 1 << bits, bits + 1
	codes = []
	for i in range(w * h):
		if i % 12 == 0:
			codes.append(clear)
		codes.append(0)
	codes.append(clear + 1)
	acc = n = 0
	data = bytearray()
	for c in codes:
		acc |= c << n
		n += size
		while n >= 8:
			data.append(acc & 255)
			acc >>= 8
			n -= 8
	if n:
		data.append(acc)
	blocks = b"".join(bytes((len(data[i:i + 255]),)) + bytes(data[i:i + 255]) for i in range(0, len(data), 255))
	return (b"GIF89a" + struct.pack("<HHBBB", w, h, 0x80 | (colours.bit_length() - 2), 0, 0)
		+ bytes((128,) * 3 * colours)
		+ b"\x2c" + struct.pack("<HHHHB", 0, 0, w, h, 0) + bytes((bits,)) + blocks + b"\0\x3b")


GIF = gif(1, 1, 2)


def bg_file(width, height, chips):
	"""One layer "bg1" of 36-pixel chips on one colour page and one alpha page."""
	xs, ys = (width + 35) // 36, (height + 35) // 36
	page = xs * 36
	hdr = struct.pack("<12i", width, height, 36, 36, 36, 36, 1, 1, 1, 1, page, 0)
	lay = struct.pack("<5i", 1, 0, 0, width, height) + struct.pack("<%dh" % (xs * ys), *chips)
	return chunk("MHDR", hdr) + chunk("MLAY", lay) + chunk("MLAN", cstr("bg1"))


def pages(path):
	return {path + "_0.jpg": JPEG, path + "_00.png": GIF}


def pack_stream(cells, fin, fout):
	out = bytearray()
	i = 0
	while i < len(cells):
		v = cells[i]
		if v in (fin, fout):
			n = 1
			while i + n < len(cells) and cells[i + n] == v and n < 255:
				n += 1
			out += bytes((v, n))
			i += n
		else:
			out.append(v)
			i += 1
	return bytes(out)


def pack_layer(tiles, hv, fin=TILE_FLOOR, fout=TILE_WALL):
	return bytes((fin, fout)) + pack_stream(tiles, fin, fout) + pack_stream(hv, fin, fout)


def person(x, y, direction, obj, event, kind, flag, rng, move=0):
	"""An objtbl record that sets every field (move pattern 0: Events' "stand still")."""
	return [0x3E, flag | rng << 8, x | direction << 6, y, obj, event, kind << 6, move]


def jump_event(no):
	"""Event word of a map jump (Core.Events.cs its_sub_map_jump_ivent: types 16..21)."""
	return (16 + (no >> 8)) | (no & 255) << 8


PERSON, MONSTER = 32, 33     # object numbers (sheets data/032.gif, 033.gif)
TALK, TOUCH = 0, 1
ALWAYS = (0, 0x0F)           # shown for every value of flag 0

MAPS = [
	dict(no=12, name="start", disp="Start", name_id=1, room=(24, 24, 38, 34),
		# map events: the exit (a jump) and the sealed gate in the right wall (Events' 0x4800)
		events=[((31, 35), jump_event(1)), ((39, 30), 0x4800)],
		people=[
			# (x, y, direction, object, event word, talk/touch, flag, range); the event words
			# are Events' message scripts (tools/data_event.py)
			(27, 27, 0, PERSON, 0x0100, TALK) + ALWAYS,   # elder
			(35, 32, 0, MONSTER, 0x0A00, TOUCH, 250, 0),  # monster: gone once flag 250 is set
			(28, 32, 3, PERSON, 0x4400, TALK) + ALWAYS,   # fighter
			(25, 24, 0, PERSON, 0x5000, TALK) + ALWAYS,   # shopkeeper
			(27, 24, 0, PERSON, 0x5100, TALK) + ALWAYS,   # storekeeper
			(29, 24, 0, PERSON, 0x5200, TALK) + ALWAYS,   # dojo master
			(33, 24, 0, PERSON, 0x5300, TALK) + ALWAYS,   # priest
			(37, 24, 0, PERSON, 0x5400, TALK) + ALWAYS,   # sage
		],
		chests=[(35, 26)], boxno=0),
	dict(no=13, name="second", disp="Second", name_id=3, room=(26, 26, 36, 32),
		events=[((31, 25), jump_event(2))], chests=[], boxno=0,
		people=[(31, 31, 1, MONSTER, 0x0B00, TOUCH) + ALWAYS]),	# the foe, facing the arrival
	dict(no=0, name="debug", disp="Debug", name_id=0, room=(16, 48, 30, 60),
		events=[], people=[], chests=[], boxno=0),
]

# jump number: (map number, direction 0 down / 1 up / 2 left / 3 right, x, y)
JUMPS = {
	0: (0, 1, 23, 56),       # the debug start's cell; RSDebug's fallback
	0x3FF: (12, 0, 31, 30),  # new game (Core.MainLoop.cs first_routine)
	0x3FE: (13, 0, 31, 29),  # the sealed gate, when paid (Events)
	1: (13, 0, 31, 26),      # start map exit
	2: (12, 1, 31, 34),      # second map exit
}

# field character sheets (slot Data.sd_tbl[obj * 2] = obj for these): the hero (Menu's obj 0)
# and the map's people, 4 x 2 cells of 26 dots, 16 colours (ImageEfx patches the palette)
SHEETS = (0, PERSON, MONSTER)

BATTLE_STAGE = "btl_plain"
RES = "../../Resources/"	# FILES paths are under data/: this prefix reaches Assets/Resources


def build():
	files, entries, tbl = {}, [], {}
	flor = b""
	for m in MAPS:
		x0, y0, x1, y1 = m["room"]
		inside = lambda x, y: x0 <= x <= x1 and y0 <= y <= y1
		events = dict(m["events"])
		floor = lambda x, y: inside(x, y) or (x, y) in events
		cells = [(x, y) for y in range(64) for x in range(64)]

		# legacy layers: BG1 walls and floor with the event cells flagged, BG2 empty
		bg1 = [TILE_FLOOR if floor(x, y) else TILE_WALL for x, y in cells]
		hv1 = [1 if (x, y) in events else 0 for x, y in cells]
		tbl[m["no"]] = len(entries)
		entries.append(pack_layer(bg1, hv1))
		entries.append(pack_layer([TILE_FLOOR] * 4096, [0] * 4096))

		# HD map: the floor drawn with chip 0, walls left empty
		files["map/%s.bg" % m["name"]] = bg_file(64 * 36, 64 * 36,
			[0 if floor(x, y) else -1 for x, y in cells])
		files.update(pages("map/" + m["name"]))
		attr = bytearray()
		for x, y in cells:
			attr += bytes((0 if floor(x, y) else WALL, 0, 0))
		for x, y in m["chests"]:
			attr[(y * 64 + x) * 3] = WALL
		atev = b"".join(struct.pack("<hhi", x, y, ev) for (x, y), ev in m["events"])
		files["map/%s.atr" % m["name"]] = (chunk("ATHD", struct.pack("<hh", 0, 0))
			+ chunk("ATEV", atev) + chunk("ATCO", bytes(attr)))
		flor += struct.pack("<5h", m["no"], 0, 1, 1, m["name_id"]) + cstr(m["name"]) + cstr(m["disp"])

		# maptbl entry
		ident = (0x20 if m["people"] else 0) | (0x08 if m["chests"] else 0)
		e = u16s(ident, 0, 0, m["name_id"], 0, 0, 0, 0, 0, 0, 0, 0)
		e += u16s(len(m["people"]), *[w for p in m["people"] for w in person(*p)])
		e += u16s(0xFFFF, len(m["events"]), *[ev for _, ev in m["events"]])
		e += u16s(len(m["chests"]), CHEST_CELL, m["boxno"], *[v for c in m["chests"] for v in c])
		e += u16s(0, 0, 0, 0, 0)
		m["entry"] = e

	count = max(m["no"] for m in MAPS) + 1
	body, offs = b"", [0] * count
	for m in MAPS:
		offs[m["no"]] = 2 + 4 * count + len(body)
		body += m["entry"]
	files["maptbl"] = struct.pack("<H%dI" % count, count, *offs) + body

	atr = bytearray(192 * 4)  # chip set 0
	for chip in (TILE_WALL, CHEST_CELL, CHEST_CELL + 1):
		atr[chip * 4] = WALL
	files["map_attribute"] = bytes(atr)

	files["scrtbl"] = u16s(*[tbl.get(i // 2, 0) + i % 2 for i in range(count * 2)])

	head = 2 + 4 * len(entries)
	offs, pos = [], head
	for e in entries:
		offs.append(pos)
		pos += len(e)
	files["scrpack"] = struct.pack("<H%dI" % len(entries), len(entries), *offs) + b"".join(entries)

	jump = bytearray(4 * 1024)
	for no, (mapno, d, x, y) in JUMPS.items():
		jump[no * 4:no * 4 + 4] = u16s(mapno | d << 12, x | y << 8)
	files["etc/jump_data.bin"] = chunk("JUMP", bytes(jump))

	fbtl = struct.pack("<ih", 1, 1) + cstr(BATTLE_STAGE)
	files["etc/floor_list.bin"] = (chunk("FLOR", struct.pack("<i", len(MAPS)) + flor)
		+ chunk("FBTL", fbtl))

	for box in ("common/t_box_red_1_cl", "common/t_box_red_1_op"):
		files[box + ".bg"] = bg_file(36, 36, [0])
		files.update(pages(box))
	files["map/%s.bg" % BATTLE_STAGE] = bg_file(960, 540, [0] * (27 * 15))
	files.update(pages("map/" + BATTLE_STAGE))
	for n in range(1, 19):
		files["map/wld_%02d.bg" % n] = bg_file(36, 36, [0])
		files.update(pages("map/wld_%02d" % n))
	files[RES + "Prefabs/FldDrawer.prefab"] = b"FLdDrawer\n"
	for frame in ("open", "close"):
		files[RES + "fld/wld_waku_%s.map.bytes" % frame] = chunk("FMAP", bytes(24)) + bytes(4)
	for obj in SHEETS:
		files["%03d.gif" % obj] = gif(104, 52, 16)
	return files


FILES = build()
# object number -> people_chara_tblvct row (Core.MapEntry.cs set_obj_pat_work): 0 for every object
BLOCKS = {"people_chara_tbl": bytes(256)}
