"""Viewer data: what only the Simple scene (the map/monster/effect viewer) reads.

  effect/effect.csv  the viewer's effect list (Simple.InitEffectList): one row per effect, column 0
                     = the effect's name; the viewer loads effect/<name>.ssb when it is picked.
  effect/<name>.ssb  the listed effects: blank SSObject placeholders (Battle's blank_ssb layout).
  030.gif            the second test sprite Simple.Start loads beside the field sheet 032.gif
                     (Map's): a blank 104 x 52 sheet in Map's field-sheet format.
The viewer's floors, battle stages and monsters are Map's and Battle's shipped files.
"""
import os, sys

sys.dont_write_bytecode = True

sys.path.insert(0, os.path.dirname(os.path.abspath(__file__)))
from data_battle import blank_ssb
from data_map import gif

EFFECTS = ["sample"]

FILES = {
	"effect/effect.csv": "".join(name + "\n" for name in EFFECTS).encode(),
	"030.gif": gif(104, 52, 16),
}
for name in EFFECTS:
	FILES["effect/%s.ssb" % name] = blank_ssb()
