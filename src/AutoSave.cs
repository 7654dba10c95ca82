/*
 * Packs the six member records and the party record into one save slot of Work.autodata, then
 * stores a marker and a 16-bit checksum and writes the buffer to scratchpad 0x02. Two tables list
 * the source addresses and byte lengths of the fields to copy. save refreshes the work data
 * through Main.core.set_work_save, then walks save_adr_table1 once per member over Work.memberdata
 * and walks save_adr_table2 over Work.partydata. Each written byte is added to value1, and that
 * sum becomes the checksum.
 */
using UnityEngine;

public class AutoSave {
	/// <summary>
	/// Entries are triples. The first value is skipped by save, the second is the byte count and
	/// the third is the start address in a member record. A count of 0 ends the table. The counts
	/// add up to 75 bytes per member.
	/// </summary>
	public static int[] save_adr_table1 = new[]{
		2 , 2 , 0x00 ,
		1 , 1 , 0x02 ,
		1 , 1 , 0x03 ,
		1 , 1 , 0x07 ,
		2 , 2 , 0x10 ,
		1 , 1 , 0x12 ,
		1 , 1 , 0x13 ,
		1 , 1 , 0x14 ,
		1 , 1 , 0x15 ,
		1 , 1 , 0x16 ,
		1 , 1 , 0x17 ,
		1 , 1 , 0x18 ,
		1 , 1 , 0x19 ,
		1 , 1 , 0x1a ,
		1 , 1 , 0x1B ,
		1 , 1 , 0x1c ,
		1 , 1 , 0x1d ,
		1 , 1 , 0x1e ,
		1 , 1 , 0x1f ,
		1 , 1 , 0x20 ,
		1 , 1 , 0x21 ,
		1 , 1 , 0x22 ,
		1 , 1 , 0x3c ,
		1 , 8 , 0x3d ,
		1 , 8 , 0x45 ,
		1 , 4 , 0x4d ,
		1 , 4 , 0x51 ,
		2 , 2 , 0x68 ,
		2 , 2 , 0x6a ,
		2 , 2 , 0x6c ,
		2 , 2 , 0x6e ,
		2 , 2 , 0x70 ,
		2 , 2 , 0x72 ,
		2 , 2 , 0x74 ,
		2 , 2 , 0x76 ,
		2 , 2 , 0x78 ,
		2 , 2 , 0x7a ,
		2 , 2 , 0x7c ,
		2 , 2 , 0x7e ,
		1 , 2 , 0x86 ,
		0 , 0 , // 終わり
	};
	/// <summary>
	/// Same layout as save_adr_table1, read from Work.partydata, except that address 0x88 is read
	/// from member 0's record.
	/// </summary>
	public static int[] save_adr_table2 = new[]{
		2 , 2 , 0x00 ,
		2 , 2 , 0x02 ,
		1 , 5 , 0x04 ,
		1 , 5 , 0x09 ,
		1 , 5 , 0x0e ,
		1 , 5 , 0x13 ,
		1 , 1 , 0x88 ,
		1 , 1 , 0x18 ,
		2 , 2 , 0x19 ,
		1 , 1 , 0x1B ,
		1 , 5 , 0x1c ,
		1 , 64 , 0x21 ,
		1 , 128 , 0x61 ,
		1 , 32 , 0xe1 ,
		1 , 32 , 0x101 ,
		1 , 32 , 0x121 ,
		1 , 32 , 0x141 ,
		1 , 32 , 0x161 ,
		1 , 1 , 0x181 ,
		1 , 1 , 0x182 ,
		1 , 1 , 0x183 ,
		1 , 1 , 0x184 ,
		1 , 1 , 0x185 ,
		1 , 1 , 0x186 ,
		1 , 1 , 0x187 ,
		1 , 1 , 0x188 ,
		1 , 1 , 0x189 ,
		1 , 1 , 0x18A ,
		1 , 1 , 0x18B ,
		2 , 2 , 0x18C ,
		2 , 2 , 0x18E ,
		2 , 2 , 0x190 ,
		2 , 2 , 0x192 ,
		2 , 2 , 0x194 ,
		2 , 2 , 0x196 ,
		2 , 2 , 0x198 ,
		2 , 2 , 0x19A ,
		2 , 2 , 0x19C ,
		2 , 2 , 0x19E ,
		2 , 2 , 0x1A0 ,
		3 , 3 , 0x1A2 ,
		1 , 256 , 0x1A5 ,
		1 , 1 , 0x2A5 ,
		1 , 1 , 0x2A6 ,
		1 , 1 , 0x2A7 ,
		1 , 4 , 0x2A8 ,
		2 , 2 , 0x2AC ,
		2 , 2 , 0x2AE ,
		1 , 8 , 0x2B0 ,
		1 , 1 , 0x2B8 ,
		1 , 32 , 0x2B9 ,
		1 , 64 , 0x2D9 ,
		1 , 1 , 0x319 ,
		1 , 768 , 0x31A ,
		1 , 2 , 0x61A ,
		1 , 1 , 0x61E ,
		1 , 128 , 0x61F ,
		1 , 128 , 0x69F ,
		1 , 128 , 0x71F ,
		1 , 128 , 0x79F ,
		1 , 1 , 0x81F ,
		1 , 1 , 0x820 ,
		0 , 0 , // 終わり
	};
	/// <summary>
	/// Selects the slot: its data starts at 1 + save_te1 * 2533, and byte 0 records save_te1.
	/// </summary>
	public static int save_te1 = 0;

	public static int value1;
	public static void save() {
		Main.core.set_work_save();

		int idx1, idx2, per, len, i;
		int c;

		// Starting value of the checksum; each written byte is added to it.
		value1 = 33636;

		idx1 = 1 + save_te1 * 2533;

		for (per = 0; per < 6; per ++) {
			idx2 = 0;
			for (;;) {
				// Skips the first value of the triple.
				idx2 ++;
				len = save_adr_table1[idx2++];
				if (len == 0) break;
				c = 0;
				for (i = 0; i < len; i ++) {
					if (c != 0) {
						if (Work.memberdata[per][save_adr_table1[idx2] + i] != 0)
							Debug.Log("save error !! " + idx1 + " " + per + " " +
							                  (save_adr_table1[idx2] + i));
					}


					// A source value above 255 carries into the following output bytes. For
					// example, 300 in a 2-byte field writes 44, then 1 (300 = 1*256 + 44), and a
					// nonzero source byte met while a carry is pending is logged.
					c = (c + Work.memberdata[per][save_adr_table1[idx2] + i]);
					Work.autodata[idx1++] = (byte) (c & 0xff);
					value1 += (c & 0xff);
					c /= 0x100;
				}
				idx2 ++;
			}
		}

		idx2 = 0;
		for (;;) {
			idx2 ++;
			len = save_adr_table2[idx2++];
			if (len == 0) break;
			c = 0;
			for (i = 0; i < len; i ++) {
				// The 0x88 entry copies one byte with no carry.
				if (save_adr_table2[idx2] == 0x88) {
					Work.autodata[idx1++] = (byte) (Work.memberdata[0][(save_adr_table2[idx2])] & 0xff);
					value1 += (Work.memberdata[0][(save_adr_table2[idx2])] & 0xff);
				} else {
					if (c != 0) {
						if (Work.partydata[(save_adr_table2[idx2] + i)] != 0)
							Debug.Log("save error2 !! " + idx1 + " " + (save_adr_table2[idx2] + i));
					}

					c = c + Work.partydata[(save_adr_table2[idx2] + i)];
					Work.autodata[idx1++] = (byte) (c & 0xff);
					value1 += (c & 0xff);
					c /= 0x100;
				}
			}
			idx2 ++;
		}

		Work.autodata[0] = (byte) save_te1;

		// idx1 is reset to the slot start plus the 450 bytes of member data (6 members × 75); the
		// marker and checksum sit 2080 bytes after that.
		idx1 = 1 + save_te1 * 2533 + 450;

		Work.autodata[idx1 + 2080] = 0x38; // '8'

		// Only the low 16 bits are kept and stored low byte first, so the total wraps around.
		value1 = value1 & 0xffff;

		Work.autodata[idx1 + 2081] = (byte) (value1 & 0xff);
		Work.autodata[idx1 + 2081 + 1] = (byte) (value1 / 0x100);

		Sys.writeScratchpad(0x02, 0x00000000, Work.autodata, 2534);

	}

	public static bool m_IsAutoSave;
	public static int m_Wait = 0;
}
