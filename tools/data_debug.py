"""Debug scenes' data: what only the Simple viewer and the test_tk scene read.

Simple (the map/monster/effect viewer):
  effect/effect.csv  the viewer's effect list (Simple.InitEffectList): one row per effect, column 0
                     = the effect's name; the viewer loads effect/<name>.ssb when it is picked.
  effect/<name>.ssb  the listed effects: blank SSObject placeholders (Battle's blank_ssb layout).
  030.gif            the second test sprite Simple.Start loads beside the field sheet 032.gif
                     (Map's): a blank 104 x 52 sheet in Map's field-sheet format.
  The viewer's floors, battle stages and monsters are Map's and Battle's shipped files.

test_tk (the touch test scene), through SpriteStudioManager (menu/sspj/<dir>/<name>_Control loads
menu/sspj/<dir>/<name>.ssb):
  menu/sspj/2_a/wallpaper_01.ssb   one part for each touch area test_tk.Start registers, laid out
                                   on the 960 x 540 screen as PARTS below.
  menu/sspj/character_unity/unitychan_3head.ssb   no parts.

SSObject file (SSObject.Load; chunks of a 4-byte id, u32 size, data; little-endian):
  SDIC  the part names, each 0-terminated (must come before SMTL)
  SVTX  i32 n, n x (f32 x, y, u, v): 4 corners per part, x right and y up from the screen centre,
        top-left first and bottom-right last (SSObject.GetPartsRect)
  STEX  i32 n, n x cstr texture name (menu/sspj/<dir>/<name>.png; a missing file is a blank 2x2)
  SMTL  i32 n, n x (i32 flags, i16 texture 1-based, u8 blend, u8 colour blend, i16 part id,
        i16 name offset in SDIC, f32 rate, u32 colour RGBA): one material per part
  SANM  i32 n, n x (cstr name, i32 offset of its chunks in the file); the animation's chunks sit
        inside SANM: SFRM i32 frames, per frame i32 polys, per poly (i32 quads = 1, i32 material,
        4 x i32 vertex index); then a 0 id ends the walk.
"""
import struct

from data_battle import blank_ssb
from data_map import chunk, cstr, gif

EFFECTS = ["sample"]

# test_tk's touch areas: name -> (x, y, w, h) in screen pixels from the top left
PARTS = {"mtxt_cmd_%d" % (215 + i): (380, 40 + i * 60, 200, 40) for i in range(8)}
PARTS.update({
	"L_btn": (40, 250, 60, 40),
	"R_btn": (860, 250, 60, 40),
	"btn_info": (860, 20, 60, 40),
	"btn_return": (860, 480, 60, 40),
})


def parts_ssb(parts, texture):
	names = list(parts)
	dic, offsets = b"", []
	for n in names:
		offsets.append(len(dic))
		dic += cstr(n)
	vtx = b""
	for n in names:
		x, y, w, h = parts[n]
		for cx, cy in ((x, y), (x + w, y), (x, y + h), (x + w, y + h)):
			vtx += struct.pack("<4f", cx - 480, 270 - cy, 0, 0)
	tex = [texture] if names else []
	mtl = b"".join(struct.pack("<ihBBhhfI", 0, 1, 0, 0, i, offsets[i], 0, 0xFFFFFFFF) for i in range(len(names)))
	head = (chunk("SDIC", dic) + chunk("SVTX", struct.pack("<i", 4 * len(names)) + vtx)
		+ chunk("STEX", struct.pack("<i", len(tex)) + b"".join(cstr(t) for t in tex))
		+ chunk("SMTL", struct.pack("<i", len(names)) + mtl))
	polys = b"".join(struct.pack("<6i", 1, i, 4 * i, 4 * i + 1, 4 * i + 2, 4 * i + 3) for i in range(len(names)))
	anim = chunk("SFRM", struct.pack("<ii", 1, len(names)) + polys) + struct.pack("<I", 0)
	name = cstr("anime_1")
	anim_pos = len(head) + 8 + 4 + len(name) + 4
	return head + chunk("SANM", struct.pack("<i", 1) + name + struct.pack("<i", anim_pos) + anim) + struct.pack("<I", 0)


FILES = {
	"effect/effect.csv": "".join(name + "\n" for name in EFFECTS).encode(),
	"030.gif": gif(104, 52, 16),
	"menu/sspj/2_a/wallpaper_01.ssb": parts_ssb(PARTS, "wallpaper_01"),
	"menu/sspj/character_unity/unitychan_3head.ssb": parts_ssb({}, None),
}
for name in EFFECTS:
	FILES["effect/%s.ssb" % name] = blank_ssb()
