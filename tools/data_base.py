"""Boot files that hold no content of their own yet (read at boot; an empty file reads as nothing).

jump_music.bin, pcpal.bin, sdpal.bin: raw into Data.jump_music[256], pcpal[13056], sdpal[8736].
ren_anm.bin, map_kakikae_tbl.bin: raw into Data.ren_anm[318], map_kakikae_tbl[1665] (event tables).
etc/regist_files_en.csv: files to keep in memory at boot (Util.file_regist_on_boot); none.
"""
FILES = {
	"jump_music.bin": b"",
	"pcpal.bin": b"",
	"sdpal.bin": b"",
	"ren_anm.bin": b"",
	"map_kakikae_tbl.bin": b"",
	"etc/regist_files_en.csv": b"",
}
