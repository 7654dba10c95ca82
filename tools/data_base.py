"""Boot files that hold no content of their own yet (read at boot; an empty file reads as nothing).

jump_music.bin: Data.jump_music[256], the tune a page-0 jump plays (Core.MapJump.cs map_jump_set_sub), by
  the jump's low byte: jumps 1 and 2 (the start and second maps' exits) play tune 3, the field's.
pcpal.bin, sdpal.bin: raw into Data.pcpal[13056], sdpal[8736].
ren_anm.bin, map_kakikae_tbl.bin: raw into Data.ren_anm[318], map_kakikae_tbl[1665] (event tables).
etc/regist_files_en.csv: files to keep in memory at boot (Util.file_regist_on_boot); none.
"""
FILES = {
	"jump_music.bin": bytes([0, 3, 3]),
	"pcpal.bin": b"",
	"sdpal.bin": b"",
	"ren_anm.bin": b"",
	"map_kakikae_tbl.bin": b"",
	"etc/regist_files_en.csv": b"",
}
