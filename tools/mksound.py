#!/usr/bin/env python3
"""Makes the blank placeholder sound banks under Assets/Resources/Sound (what CSound and
SoundManager load with Resources.Load("Sound/BGM/<name>") and ("Sound/Battle_se/<name>")), and the
one bank the scene SoundPluginTest loads from Assets/Resources by the name its Start gives.

Run from the project's root: python3 tools/mksound.py
The file names are read from CSoundData.BGMFileName / SEFileName in src/SdLibAPI.cs, by the
numbers Sound.setBgm / Sound.setSe are given. Each bank is written as <name>.bytes (a TextAsset).

Bank layout (little-endian), read only by the native stand-in stubs/sdlib_android:
  0  char[4]  "SDSB"
  4  uint32   length of its one sound in milliseconds (it is silence)
  8  uint32   loop flag (1: plays until stopped)
"""
import os, re, struct

ROOT = os.path.dirname(os.path.dirname(os.path.abspath(__file__)))
OUT = os.path.join(ROOT, "Assets", "Resources")

# BGM numbers the shipped content plays: 16 title (Core.MainLoop.cs), 3 field map, 13 battle,
# 15 victory, 4 defeat.
BGM = [3, 4, 13, 15, 16]
# Effect numbers: 1 battle effect, 14 a missed attack (Effect.Commands.cs), 39 a battle's start,
# 166 running away (Effect.Players.cs escape), 0x2D menu (Core.Commands.cs), 212 cursor (SpriteStudioCursor.cs),
# 213 confirm (Menu.cs).
SE = [1, 14, 39, 0x2D, 166, 212, 213]
# The test scene test_sound plays BGM 21, 26 and 33 and three effects by their own names.
BGM += [21, 26, 33]
TEST_SE = ["027_hirameki.akb", "212_cursor.akb", "213_kettei.akb"]

BGM_MS, SE_MS = 60000, 500


def names(src, array):
	body = re.search(array + r"\s*=\s*new string\[\]\s*\{(.*?)\};", src, re.S).group(1)
	body = re.sub(r"//[^\n]*", "", body)
	return re.findall(r'"([^"]*)"', body)


def bank(ms, loop):
	return b"SDSB" + struct.pack("<II", ms, loop)


def main():
	src = open(os.path.join(ROOT, "src", "SdLibAPI.cs"), encoding="utf-8").read()
	files = {}
	bgm = names(src, "BGMFileName")
	for n in BGM:
		files["Sound/BGM/" + bgm[n]] = bank(BGM_MS, 1)
	se = names(src, "SEFileName")
	for n in SE:
		files["Sound/Battle_se/" + se[n]] = bank(SE_MS, 0)
	for name in TEST_SE:
		files["Sound/Battle_se/" + name] = bank(SE_MS, 0)
	# SoundPluginTest plays its bank's first sound once, to its end.
	plugin = open(os.path.join(ROOT, "src", "SoundPluginTest.cs"), encoding="utf-8").read()
	files[re.search(r'RegisterBank\s*\("([^"]*)"', plugin).group(1)] = bank(SE_MS, 0)
	for name, data in sorted(files.items()):
		p = os.path.join(OUT, name + ".bytes")
		os.makedirs(os.path.dirname(p), exist_ok=True)
		with open(p, "wb") as f:
			f.write(data)
		print(p)


if __name__ == "__main__":
	main()
