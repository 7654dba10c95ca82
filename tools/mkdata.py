#!/usr/bin/env python3
"""Makes the game's data set under Assets/StreamingAssets/data (the folder ArcFile reads).

Run from the project's root: python3 tools/mkdata.py
Each area module (tools/data_*.py) defines
  BLOCKS: {name: bytes} for blocks of table.bin / new_contens.bin (names as in Data.init),
  FILES:  {path under data/: bytes} for whole files.
A block that no module defines is written empty. The made files are committed beside this maker.
The modules are imported by name (tools/ is this script's folder), so one that takes another's
helpers shares the loaded module.
"""
import glob, importlib, os, struct, sys

sys.dont_write_bytecode = True

ROOT = os.path.dirname(os.path.dirname(os.path.abspath(__file__)))
OUT = os.path.join(ROOT, "Assets", "StreamingAssets", "data")

# table.bin: 78 blocks of [u16 LE length][bytes], in the order Data.init reads them.
TABLE = """weapon_data armor_data shield_data item_menu_data npc_data snpc_data standard_item_bit
standard_waza_bit standard_waza_table waza_data exp_table hp_exp_table npc_waza_table sp_waza_table
waza_level mikiri_level potion_level hi_potion_level sword_level great_sword_level axe_level
club_level spear_level rapier_level bow_level craw_level wrestle_level fire_level water_level
earth_level air_level astral_level abyss_level fire_earth_level fire_air_level water_earth_level
water_air_level astral_fire_level astral_water_level astral_earth_level astral_air_level
abyss_fire_level abyss_water_level abyss_earth_level abyss_air_level waza_anim_tbl jyutsu_anim_tbl
main_mon_order sub_mon_order mon_arrange_data chara_arrange_data menu_formation mon_birth_table
mon_birth_const mon_exp_table aspect formation_data monster_data mon_act jyutsu_flag_data
ura_exp_table bos_act multi_act_prime multi_act_second emperor_id initial_data emp_kind_tbl
emp_kind_0 shop_data shop_item item_value mon_size jump_data people_chara_tbl tbox_event
new_npc_data new_standard_item_bit new_standard_waza_bit""".split()
# new_contens.bin: 9 blocks in the same format.
NEW_CONTENS = """avalon_map_data avalon_tree_table avalon_npc_pos tsuioku_btl_level tsuioku_scr_data
tsuioku_scr_select tsuioku_objpos_data tsuioku_tbox_common tsuioku_tbox_data""".split()


def chain(names, blocks):
	out = b""
	for n in names:
		b = bytes(blocks.get(n, b""))
		out += struct.pack("<H", len(b)) + b
	return out


def main():
	blocks, files = {}, {}
	for path in sorted(glob.glob(os.path.join(ROOT, "tools", "data_*.py"))):
		mod = importlib.import_module(os.path.basename(path)[:-3])
		for src, dst in ((getattr(mod, "BLOCKS", {}), blocks), (getattr(mod, "FILES", {}), files)):
			for k, v in src.items():
				if k in dst:
					sys.exit("%s defined twice (%s)" % (k, path))
				dst[k] = v
	unknown = set(blocks) - set(TABLE) - set(NEW_CONTENS)
	if unknown:
		sys.exit("unknown blocks: %s" % sorted(unknown))
	files["table.bin"] = chain(TABLE, blocks)
	files["new_contens.bin"] = chain(NEW_CONTENS, blocks)
	for name, data in sorted(files.items()):
		p = os.path.join(OUT, name)
		os.makedirs(os.path.dirname(p), exist_ok=True)
		with open(p, "wb") as f:
			f.write(bytes(data))
	print("%d files under %s" % (len(files), OUT))


if __name__ == "__main__":
	main()
