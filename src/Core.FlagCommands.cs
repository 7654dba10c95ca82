/*
 * Runs the individual commands of a byte-coded script that is read from mestbl[mess_type] at the
 * shared static cursor Core.mess_adrs. Each handler steps the cursor over its own operand bytes
 * and masks most of them with 255 to get values from 0 to 255. It then does one of three things:
 * calls increment_adrs, loads a jump target into work_a[0] and calls message_r, or saves its place
 * on message_stok and points the reader at a generated text buffer. Commands share the koukan_work
 * scratch array, where wider values are kept little-endian, and the party and member tables in
 * Work. Conditional commands are followed by two-byte targets, and the condition adds 2 (or 4) to
 * the cursor to choose a later target.
 */
using System;

public partial class Core
{
	public void look_chiiki_only()
	{
		// Reads two operand bytes into world_jump_pos and look_wait. This handler does not call
		// increment_adrs, so the cursor is left on the second operand when select_chiikimap_look
		// runs.
		Core.mess_adrs++;
		this.world_jump_pos = this.mestbl[this.mess_type][Core.mess_adrs] & 255;
		Core.mess_adrs++;
		this.look_wait = this.mestbl[this.mess_type][Core.mess_adrs] & 255;
		this.select_chiikimap_look();
	}

	public void flag_add_atai_to_work()
	{
		Core.mess_adrs++;
		// The first operand is a flag number. Its current value plus the second operand is written
		// to the work slot named by the third operand. For example, flag value 3 plus 255 gives
		// 258, which is stored as bytes 2 and 1.
		int value = this.get_flag_atai(this.mestbl[this.mess_type][Core.mess_adrs] & 255);
		Core.mess_adrs++;
		value += this.mestbl[this.mess_type][Core.mess_adrs] & 255;
		Core.mess_adrs++;
		int work_no = this.mestbl[this.mess_type][Core.mess_adrs];
		// Results are stored little-endian in two work bytes; work_no + 1 is also written.
		this.koukan_work[work_no] = (value & 255);
		this.koukan_work[work_no + 1] = value / 256;
		this.increment_adrs();
	}

	public void btl_counter_add()
	{
		Core.mess_adrs++;
		int num = this.mestbl[this.mess_type][Core.mess_adrs] & 255;
		// The operand names a work slot, and the count to add is taken from that slot rather than
		// from the script.
		num = this.koukan_work[num];
		num = Work.checkBCRank(num);
		num += Work.partydata[Work.PARTY_battle_count];
		// The counter saturates at 65535 instead of wrapping. The count is first passed through
		// Work.checkBCRank.
		if (num > 65535)
		{
			num = 65535;
		}
		Work.partydata[Work.PARTY_battle_count] = num;
		this.increment_adrs();
	}

	public void party_time_add()
	{
		Core.mess_adrs++;
		int num = this.mestbl[this.mess_type][Core.mess_adrs] & 255;
		num = this.koukan_work[num];
		num += Work.partydata[Work.PARTY_calender];
		// The added value comes from a work slot. The total is capped at 9999, so 9990 plus 20
		// stores 9999.
		if (num > 9999)
		{
			num = 9999;
		}
		Work.partydata[Work.PARTY_calender] = num;
		this.increment_adrs();
	}

	public void dire_set()
	{
		Core.mess_adrs++;
		// The operand byte is stored without the 255 mask that the other handlers apply.
		this.directions = this.mestbl[this.mess_type][Core.mess_adrs];
		this.increment_adrs();
	}

	public void inc_flag_0to7()
	{
		Core.mess_adrs++;
		int num = this.mestbl[this.mess_type][Core.mess_adrs] & 255;
		// The flag number is read indirectly from the work slot named by the operand.
		num = this.koukan_work[num];
		int value = this.get_flag_atai(num);
		value++;
		// The value counts 0 to 7 and then wraps, so 7 becomes 0.
		if (value >= 8)
		{
			value = 0;
		}
		// set_flag_atai writes to the flag number held in work_a[0]. As in every caller here,
		// work_a[0] is loaded just before the call.
		this.work_a[0] = num;
		this.set_flag_atai(value);
		this.increment_adrs();
	}

	public void flag_work_add()
	{
		Core.mess_adrs++;
		int flag = this.mestbl[this.mess_type][Core.mess_adrs] & 255;
		Core.mess_adrs++;
		int value = this.mestbl[this.mess_type][Core.mess_adrs] & 255;
		// The flag table is indexed from PARTY_flag_tbl. The sum saturates at 255, so an entry of
		// 250 plus 10 stores 255.
		value += Work.partydata[Work.PARTY_flag_tbl + flag];
		if (value > 255)
		{
			value = 255;
		}
		Work.partydata[Work.PARTY_flag_tbl + flag] = value;
		this.increment_adrs();
	}

	public void flag_work_store()
	{
		Core.mess_adrs++;
		int flag = this.mestbl[this.mess_type][Core.mess_adrs] & 255;
		Core.mess_adrs++;
		int value = this.mestbl[this.mess_type][Core.mess_adrs] & 255;
		// Overwrites the flag table entry with the operand. It does not go through set_flag_atai.
		Work.partydata[Work.PARTY_flag_tbl + flag] = value;
		this.increment_adrs();
	}

	public void flag_atai_to_work()
	{
		Core.mess_adrs++;
		int value = this.get_flag_atai(this.mestbl[this.mess_type][Core.mess_adrs] & 255);
		Core.mess_adrs++;
		// Copies a flag's current value, as returned by get_flag_atai, into the work slot named by
		// the second operand.
		this.koukan_work[this.mestbl[this.mess_type][Core.mess_adrs] & 255] = value;
		this.increment_adrs();
	}

	public void work_to_flag()
	{
		Core.mess_adrs++;
		int num = this.mestbl[this.mess_type][Core.mess_adrs] & 255;
		num = this.koukan_work[num];
		// Flag values are limited to 0 to 15 here, so a work value of 40 is stored as 15.
		if (num > 15)
		{
			num = 15;
		}
		Core.mess_adrs++;
		this.work_a[0] = this.mestbl[this.mess_type][Core.mess_adrs] & 255;
		this.set_flag_atai(num);
		this.increment_adrs();
	}

	public void flag_work_store_koukan()
	{
		Core.mess_adrs++;
		int flag = this.mestbl[this.mess_type][Core.mess_adrs] & 255;
		Core.mess_adrs++;
		int work_no = this.mestbl[this.mess_type][Core.mess_adrs] & 255;
		this.koukan_work[work_no] = Work.partydata[Work.PARTY_flag_tbl + flag];
		// Entry 55 also packs two values from get_new_flag_atai into the result. Value 5 goes in
		// the low nibble and value 6 is shifted into the high nibble. With entry 0, value 3 and
		// value 2, the result is 3 + 32 = 35.
		if (flag == 55)
		{
			this.koukan_work[work_no] += this.get_new_flag_atai(5);
			this.koukan_work[work_no] += this.get_new_flag_atai(6) << 4;
		}
		this.increment_adrs();
	}

	public void flag_work_sep()
	{
		Core.mess_adrs++;
		int num = this.mestbl[this.mess_type][Core.mess_adrs] & 255;
		Core.mess_adrs++;
		int value = this.mestbl[this.mess_type][Core.mess_adrs] & 255;
		// If the flag table entry is at least the operand, the cursor skips the first two-byte
		// target and uses the second. Otherwise the first target is used.
		if (Work.partydata[Work.PARTY_flag_tbl + num] >= value)
		{
			Core.mess_adrs++;
			Core.mess_adrs++;
		}
		Core.mess_adrs++;
		num = this.mestbl[this.mess_type][Core.mess_adrs] & 255;
		// This tail is shared by every branch command. A target high byte of 12 or more means no
		// jump, and the cursor is left on that byte. A high byte below 12 combines with the next
		// byte into high*256+low, which message_r receives in work_a[0].
		if (num >= 12)
		{
			return;
		}
		this.work_a[0] = num * 256 + (this.mestbl[this.mess_type][Core.mess_adrs + 1] & 255);
		this.message_r();
	}

	public void add_budget()
	{
		Core.mess_adrs++;
		int work_no = this.mestbl[this.mess_type][Core.mess_adrs] & 255;
		// Two work bytes are read little-endian. For example, slots holding 16 and 39 give 16 +
		// 39*256 = 10000.
		int num2 = this.koukan_work[work_no];
		num2 += this.koukan_work[work_no + 1] * 256;
		Debug.Log("add_budget " + num2);
		// The budget is capped at 16777215, the largest 24-bit value.
		num2 = (int)((long)Work.partydata[Work.PARTY_budget] + num2);
		if (num2 > 16777215)
		{
			num2 = 16777215;
		}
		Work.partydata[Work.PARTY_budget] = num2;
		this.increment_adrs();
	}

	public void sub_budget()
	{
		Core.mess_adrs++;
		int work_no = this.mestbl[this.mess_type][Core.mess_adrs] & 255;
		// Three work bytes are read little-endian here, where add_budget reads two. The budget
		// never goes below 0.
		int num2 = this.koukan_work[work_no];
		num2 += this.koukan_work[work_no + 1] * 256;
		num2 += this.koukan_work[work_no + 2] * 256 * 256;
		Debug.Log("sub_budget " + num2);
		num2 = Work.partydata[Work.PARTY_budget] - num2;
		if (num2 < 0)
		{
			num2 = 0;
		}
		Work.partydata[Work.PARTY_budget] = num2;
		this.increment_adrs();
	}

	public void budget_sep()
	{
		Core.mess_adrs++;
		int num = this.mestbl[this.mess_type][Core.mess_adrs] & 255;
		int num2 = this.koukan_work[num];
		num2 += this.koukan_work[num + 1] * 256;
		// The budget is compared in units of 256. With a budget of 5000 (19 after dividing) and a
		// work value of 20, the first target is used. A work value of 19 or less skips to the
		// second target.
		num = Work.partydata[Work.PARTY_budget] / 256;
		if (num >= num2)
		{
			Core.mess_adrs++;
			Core.mess_adrs++;
		}
		Core.mess_adrs++;
		num = this.mestbl[this.mess_type][Core.mess_adrs] & 255;
		if (num >= 12)
		{
			return;
		}
		this.work_a[0] = num * 256 + (this.mestbl[this.mess_type][Core.mess_adrs + 1] & 255);
		this.message_r();
	}

	public void work_gezan()
	{
		Core.mess_adrs++;
		int num = this.mestbl[this.mess_type][Core.mess_adrs] & 255;
		Core.mess_adrs++;
		int num2 = this.mestbl[this.mess_type][Core.mess_adrs] & 255;
		// Subtraction is floored at 0, and the result fills one work slot only.
		int result = this.koukan_work[num] - this.koukan_work[num2];
		if (result < 0)
		{
			result = 0;
		}
		Core.mess_adrs++;
		num = this.mestbl[this.mess_type][Core.mess_adrs] & 255;
		this.koukan_work[num] = result;
		this.increment_adrs();
	}

	public void work_kasan()
	{
		Core.mess_adrs++;
		int num = this.mestbl[this.mess_type][Core.mess_adrs] & 255;
		Core.mess_adrs++;
		int num2 = this.mestbl[this.mess_type][Core.mess_adrs] & 255;
		// The sum is split into a low byte at the destination slot and a high byte at
		// destination+1. The destination slot may be one of the sources.
		int result = this.koukan_work[num] + this.koukan_work[num2];
		Core.mess_adrs++;
		num = this.mestbl[this.mess_type][Core.mess_adrs] & 255;
		this.koukan_work[num] = (result & 255);
		this.koukan_work[num + 1] = result / 256;
		this.increment_adrs();
	}

	public void work_josan()
	{
		Core.mess_adrs++;
		int num = this.mestbl[this.mess_type][Core.mess_adrs] & 255;
		Core.mess_adrs++;
		int num2 = this.mestbl[this.mess_type][Core.mess_adrs] & 255;
		// The product is split the same way. For example, 20*30 = 600 is stored as 88 and 2.
		int result = this.koukan_work[num] * this.koukan_work[num2];
		Core.mess_adrs++;
		num = this.mestbl[this.mess_type][Core.mess_adrs] & 255;
		this.koukan_work[num] = (result & 255);
		this.koukan_work[num + 1] = result / 256;
		this.increment_adrs();
	}

	public void sub_party_money()
	{
		// This command has no operand byte. The price always comes from work slots 0 and 1, and
		// money is floored at 0.
		int money = Work.partydata[Work.PARTY_party_money];
		money -= this.koukan_work[0];
		money -= this.koukan_work[1] * 256;
		if (money < 0)
		{
			money = 0;
		}
		Work.partydata[Work.PARTY_party_money] = money;
		this.increment_adrs();
	}

	public void okane_tarirukana()
	{
		// There is no operand byte before the targets. If money minus the price in work slots 0
		// and 1 is negative, the cursor skips to the second target. Enough money uses the first.
		int num = Work.partydata[Work.PARTY_party_money];
		num -= this.koukan_work[0];
		num -= this.koukan_work[1] * 256;
		if (num < 0)
		{
			Core.mess_adrs++;
			Core.mess_adrs++;
		}
		Core.mess_adrs++;
		num = this.mestbl[this.mess_type][Core.mess_adrs] & 255;
		if (num >= 12)
		{
			return;
		}
		this.work_a[0] = num * 256 + (this.mestbl[this.mess_type][Core.mess_adrs + 1] & 255);
		this.message_r();
	}

	public void get_okane_sep()
	{
		Core.mess_adrs++;
		// Jumps unconditionally to the first target, unless its high byte is 12 or more.
		int num = this.mestbl[this.mess_type][Core.mess_adrs] & 255;
		if (num >= 12)
		{
			return;
		}
		this.work_a[0] = num * 256 + (this.mestbl[this.mess_type][Core.mess_adrs + 1] & 255);
		this.message_r();
	}

	public void search_item()
	{
		Core.mess_adrs++;
		this.work_a[0] = this.mestbl[this.mess_type][Core.mess_adrs] & 255;
		int num = 0;
		// The bag has 32 two-entry slots: the item id at even offsets and the count after it.
		for (int i = 0; i < 32; i++)
		{
			if (Work.partydata[Work.PARTY_party_item + i * 2] == this.work_a[0])
			{
				num = 1;
				break;
			}
		}
		if (num == 0)
		{
			// If the item is not in the bag, entries 77 to 84 of each current member's memberdata
			// are searched as well.
			for (int i = 0; i < Work.partydata[Work.PARTY_party_number]; i++)
			{
				for (int j = 0; j < 8; j++)
				{
					if (Work.memberdata[i][77 + j] == this.work_a[0])
					{
						num = 1;
						break;
					}
				}
			}
		}
		// If the item is found anywhere, the first target is used. If it is not found, the second
		// is used.
		if (num == 0)
		{
			Core.mess_adrs += 2;
		}
		Core.mess_adrs++;
		num = this.mestbl[this.mess_type][Core.mess_adrs] & 255;
		if (num >= 12)
		{
			return;
		}
		this.work_a[0] = num * 256 + (this.mestbl[this.mess_type][Core.mess_adrs + 1] & 255);
		this.message_r();
	}

	public void putoff_item()
	{
		Core.mess_adrs++;
		this.work_a[0] = this.mestbl[this.mess_type][Core.mess_adrs] & 255;
		// When a slot holds the id, every later slot is moved down one slot, which closes the gap.
		// The scan then continues from the next index.
		for (int i = 0; i < 32; i++)
		{
			if (Work.partydata[Work.PARTY_party_item + i * 2] == this.work_a[0])
			{
				for (int j = i; j < 31; j++)
				{
					Work.partydata[Work.PARTY_party_item + j * 2] = Work.partydata[Work.PARTY_party_item + j * 2 + 2];
					Work.partydata[Work.PARTY_party_item + j * 2 + 1] = Work.partydata[Work.PARTY_party_item + j * 2 + 3];
				}
				Work.partydata[95] = 255;
				Work.partydata[96] = 0;
			}
		}
		this.increment_adrs();
	}

	public void work_inc()
	{ 
		Core.mess_adrs++;
		int work_no = this.mestbl[this.mess_type][Core.mess_adrs] & 255;
		// The increment stops at 255 instead of wrapping.
		int value = this.koukan_work[work_no] + 1;
		if (value > 255)
		{
			value = 255;
		}
		this.koukan_work[work_no] = value;
		this.increment_adrs();
	}

	//ワーク比較　同じor違い
	public void work_cmp_equ()
	{
		Core.mess_adrs++;
		int num = this.mestbl[this.mess_type][Core.mess_adrs] & 255;
		Core.mess_adrs++;
		int num2 = this.mestbl[this.mess_type][Core.mess_adrs] & 255;
		// Equal work slots use the first target. Different values use the second.
		if (this.koukan_work[num] != this.koukan_work[num2])
		{
			Core.mess_adrs++;
			Core.mess_adrs++;
		}
		Core.mess_adrs++;
		num = this.mestbl[this.mess_type][Core.mess_adrs] & 255;
		if (num >= 12)
		{
			return;
		}
		this.work_a[0] = num * 256 + (this.mestbl[this.mess_type][Core.mess_adrs + 1] & 255);
		this.message_r();
	}

	public void get_item_sep()
	{
		Core.mess_adrs++;
		int num = this.mestbl[this.mess_type][Core.mess_adrs] & 255;
		this.work_a[0] = this.koukan_work[num];
		// RecordAssist.ItemFlagCheck is called before the add is attempted, whatever the add's
		// outcome.
		RecordAssist.ItemFlagCheck(this.work_a[0]);
		int result = this.get_item_add(this.work_a[0]);
		// There are three targets. The first is used when the item was added, the second when the
		// bag is full and the third when 99 are already held.
		if (result == 0)
		{
			Core.mess_adrs += 2;
		}
		else if (result == 2)
		{
			Core.mess_adrs += 4;
		}
		Core.mess_adrs++;
		num = this.mestbl[this.mess_type][Core.mess_adrs] & 255;
		if (num >= 12)
		{
			return;
		}
		this.work_a[0] = num * 256 + (this.mestbl[this.mess_type][Core.mess_adrs + 1] & 255);
		this.message_r();
	}

	// Adds one of item id to the bag (Menu's shop and storage too): 1 added, 0 the bag is full,
	// 2 99 are held already.
	public int get_item_add(int id)
	{
		int result = 0;
		int i;
		// The scan stops at the first empty slot (count 0) or at the first slot with this id. If
		// none of the 32 slots qualifies, result stays 0.
		for (i = 0; i < 32; i++)
		{
			if (Work.partydata[Work.PARTY_party_item + i * 2 + 1] == 0)
			{
				result = 1;
				break;
			}
			if (Work.partydata[Work.PARTY_party_item + i * 2] == id)
			{
				if (Work.partydata[Work.PARTY_party_item + i * 2 + 1] >= 99)
				{
					result = 2;
				}
				else
				{
					result = 1;
				}
				break;
			}
		}
		if (result == 1)
		{
			// Writing the id also claims an empty slot. For an id held 5 times the count becomes
			// 6, and for an empty slot it becomes 1.
			Work.partydata[Work.PARTY_party_item + i * 2] = id;
			Work.partydata[Work.PARTY_party_item + i * 2 + 1]++;
		}
		return result;
	}

	public void jump_of_sepa()
	{
		// select_now equal to 255 is treated as the last choice, select_count - 1. Choice n reads
		// its target from the pair at cursor + 2n + 1. For example, choice 2 uses the bytes at +5
		// and +6.
		int num = this.select_now;
		if (num == 255)
		{
			num = this.select_count - 1;
		}
		Core.mess_adrs += num * 2;
		Core.mess_adrs++;
		num = this.mestbl[this.mess_type][Core.mess_adrs] & 255;
		if (num >= 12)
		{
			return;
		}
		this.work_a[0] = num * 256 + (this.mestbl[this.mess_type][Core.mess_adrs + 1] & 255);
		this.message_r();
	}

	public void call_of_sepa()
	{
		int choice = this.select_now;
		if (choice == 255)
		{
			choice = this.select_count - 1;
		}
		int adrs = Core.mess_adrs + choice * 2 + 1;
		// The chosen pair is stored in ivent_no, and ivent_sw is set to 1 instead of jumping.
		this.ivent_no[0] = this.mestbl[this.mess_type][adrs] & 255;
		this.ivent_no[1] = this.mestbl[this.mess_type][adrs + 1] & 255;
		this.ivent_sw = 1;
		// Skips the whole table of select_count pairs plus one byte. For example, 3 choices
		// advance the cursor by 7.
		Core.mess_adrs += this.select_count * 2 + 1;
	}

	public void jump_sa()
	{
		Core.mess_adrs++;
		// Jumps unconditionally without the 12 check, so any target high byte is passed on.
		this.work_a[0] = (this.mestbl[this.mess_type][Core.mess_adrs] & 255) * 256 + (this.mestbl[this.mess_type][Core.mess_adrs + 1] & 255);
		this.message_r();
	}

	public void chara_no_sep()
	{
		Core.mess_adrs++;
		int num = (this.mestbl[this.mess_type][Core.mess_adrs] & 255) * 256;
		Core.mess_adrs++;
		// The operand is a 16-bit big-endian number compared with memberdata[0][0]. A match uses
		// the first target.
		num += this.mestbl[this.mess_type][Core.mess_adrs] & 255;
		if (num != Work.memberdata[0][0])
		{
			Core.mess_adrs++;
			Core.mess_adrs++;
		}
		Core.mess_adrs++;
		num = this.mestbl[this.mess_type][Core.mess_adrs] & 255;
		if (num >= 12)
		{
			return;
		}
		this.work_a[0] = num * 256 + (this.mestbl[this.mess_type][Core.mess_adrs + 1] & 255);
		this.message_r();
	}

	public void chara_pat_sep()
	{
		Core.mess_adrs++;
		int num = this.mestbl[this.mess_type][Core.mess_adrs] & 255;
		Core.mess_adrs++;
		// The work slots hold a 16-bit little-endian value. Values from 61440 to 62975 read
		// memberdata_get at the offset from 61440, so 61445 reads entry 5. Values of 62976 and
		// above read partydata_get at the offset from 62976.
		num = this.koukan_work[num + 1] * 256 + this.koukan_work[num];
		int value;
		if (num >= 61440 && num < 62976)
		{
			value = this.memberdata_get(num - 61440);
		}
		else if (num >= 62976)
		{
			value = this.partydata_get(num - 62976);
		}
		else
		{
			Debug.Log("chara_pat_sep !!!!!!!! " + Convert.ToString((long)(8257536 + num), 16));
			value = -1;
		}
		// An unmapped value, or a value that differs from the compare byte after the operand, uses
		// the second target.
		if (value < 0)
		{
			Core.mess_adrs++;
			Core.mess_adrs++;
		}
		else if (value != (this.mestbl[this.mess_type][Core.mess_adrs] & 255))
		{
			Core.mess_adrs++;
			Core.mess_adrs++;
		}
		Core.mess_adrs++;
		num = this.mestbl[this.mess_type][Core.mess_adrs] & 255;
		if (num >= 12)
		{
			return;
		}
		this.work_a[0] = num * 256 + (this.mestbl[this.mess_type][Core.mess_adrs + 1] & 255);
		this.message_r();
	}

	//フラグの数値によって分岐する
	public void flag_sepa(bool rev)
	{
		Core.mess_adrs++;
		// The second operand packs an inclusive range, with the low bound in the high nibble and
		// the high bound in the low nibble. For example, 0x35 tests 3 to 5.
		int num = this.get_flag_atai(this.mestbl[this.mess_type][Core.mess_adrs] & 255);
		Core.mess_adrs++;
		int num2 = this.mestbl[this.mess_type][Core.mess_adrs] & 255;
		int num3 = (num2 & 15) + 1;
		num2 /= 16;
		Core.mess_adrs++;
		// Without rev, a flag value inside the range uses the first target. With rev, it uses the
		// second. The cursor already sits on the target here because it was advanced before the
		// test.
		if (rev)
		{
			if (num >= num2 && num < num3)
			{
				Core.mess_adrs++;
				Core.mess_adrs++;
			}
		}
		else if (num < num2 || num >= num3)
		{
			Core.mess_adrs++;
			Core.mess_adrs++;
		}
		num = this.mestbl[this.mess_type][Core.mess_adrs] & 255;
		if (num >= 12)
		{
			return;
		}
		this.work_a[0] = num * 256 + (this.mestbl[this.mess_type][Core.mess_adrs + 1] & 255);
		this.message_r();
	}


	//フラグによって分岐するよ
	public void flag_sepa2(bool rev)
	{
		Core.mess_adrs++;
		int num = this.get_flag_atai(this.mestbl[this.mess_type][Core.mess_adrs] & 255);
		Core.mess_adrs++;
		int num2 = this.mestbl[this.mess_type][Core.mess_adrs] & 255;
		int num3 = num2;
		// The low nibble of the operand is a bit mask, and bit 7 chooses the sense of the test.
		// Without rev, flag value 5 with operand 0x84 has a masked bit set and bit 7 set, so the
		// second target is used. With rev, the first target is used.
		num2 &= 15;
		if (rev)
		{
			bool flag = false;
			if ((num & num2) != 0)
			{
				if ((num3 & 128) != 0)
				{
					flag = true;
				}
			}
			else if ((num3 & 128) == 0)
			{
				flag = true;
			}
			if (!flag)
			{
				Core.mess_adrs++;
				Core.mess_adrs++;
			}
		}
		else if ((num & num2) != 0)
		{
			if ((num3 & 128) != 0)
			{
				Core.mess_adrs++;
				Core.mess_adrs++;
			}
		}
		else if ((num3 & 128) == 0)
		{
			Core.mess_adrs++;
			Core.mess_adrs++;
		}
		Core.mess_adrs++;
		num = this.mestbl[this.mess_type][Core.mess_adrs] & 255;
		if (num >= 12)
		{
			return;
		}
		this.work_a[0] = num * 256 + (this.mestbl[this.mess_type][Core.mess_adrs + 1] & 255);
		this.message_r();
	}

	public void set_flag_or_and()
	{
		Core.mess_adrs++;
		this.work_a[0] = this.mestbl[this.mess_type][Core.mess_adrs] & 255;
		int value = this.get_flag_atai(this.work_a[0]);
		Core.mess_adrs++;
		int operand = this.mestbl[this.mess_type][Core.mess_adrs] & 255;
		// Bit 7 of the operand chooses OR, and otherwise AND, with its low nibble. For example, 6
		// with 0x81 gives 7, and 6 with 0x03 gives 2.
		if ((operand & 128) != 0)
		{
			value |= (operand & 15);
		}
		else
		{
			value &= (operand & 15);
		}
		this.set_flag_atai(value);
		this.increment_adrs();
	}

	public void takara_flag_reset()
	{
		Core.mess_adrs++;
		// The single operand is passed to reset_takara_flag (set_takara_flag in the next command).
		this.reset_takara_flag(this.mestbl[this.mess_type][Core.mess_adrs] & 255);
		this.increment_adrs();
	}

	public void takara_flag_set()
	{
		Core.mess_adrs++;
		this.set_takara_flag(this.mestbl[this.mess_type][Core.mess_adrs] & 255);
		this.increment_adrs();
	}

	public void set_flag()
	{
		Core.mess_adrs++;
		this.work_a[0] = this.mestbl[this.mess_type][Core.mess_adrs] & 255;
		Core.mess_adrs++;
		// The second operand is written as the flag's new value without clamping.
		this.set_flag_atai(this.mestbl[this.mess_type][Core.mess_adrs] & 255);
		this.increment_adrs();
	}

	public void set_flag_inc()
	{
		Core.mess_adrs++;
		this.work_a[0] = this.mestbl[this.mess_type][Core.mess_adrs] & 255;
		int value = this.get_flag_atai(this.work_a[0]);
		// The value stops at 15 going up (set_flag_inc) and at 0 going down (set_flag_dec). At a
		// limit nothing is written.
		if (value < 15)
		{
			value++;
			this.set_flag_atai(value);
		}
		this.increment_adrs();
	}

	public void set_flag_dec()
	{
		Core.mess_adrs++;
		this.work_a[0] = this.mestbl[this.mess_type][Core.mess_adrs] & 255;
		int value = this.get_flag_atai(this.work_a[0]);
		if (value > 0)
		{
			value--;
			this.set_flag_atai(value);
		}
		this.increment_adrs();
	}

	public void put_npc_name()
	{
		Core.mess_adrs++;
		int num = this.mestbl[this.mess_type][Core.mess_adrs] & 255;
		num = this.koukan_work[num] + this.koukan_work[num + 1] * 256;
		// The name number comes from two work bytes with bit 15 cleared.
		num &= 32767;
		// Each message_stok level holds five entries. Entry 0 is the resume position just past the
		// operand, entry 3 is the old end address and entry 2 is the old mess_type. Resetting
		// mess_adrs and end_mess_adrs afterwards makes the reader walk the new buffer from 0.
		this.message_stok[this.message_level * 5] = Core.mess_adrs + 1;
		this.message_stok[this.message_level * 5 + 3] = this.end_mess_adrs;
		this.message_stok[this.message_level * 5 + 2] = this.mess_type;
		this.message_level++;
		string menuMsg = MsgDataManager.GetMenuMsg(0, num + 1);
		Core.mess_adrs = 0;
		this.end_mess_adrs = 0;
		for (int i = 0; i < menuMsg.Length; i++)
		{
			// Each character becomes its index in Window.fonttbl. Index 80 ends the name, and
			// end_mess_adrs counts the characters kept.
			int glyph = Window.fonttbl.IndexOf(menuMsg.Substring(i, 1));
			if (glyph == 80)
			{
				break;
			}
			this.HumanName[i] = glyph;
			this.end_mess_adrs++;
		}
		this.mess_type = 1;
	}

	public void put_human_name()
	{
		Core.mess_adrs++;
		int num = this.mestbl[this.mess_type][Core.mess_adrs] & 255;
		int num2 = Work.memberdata[0][0] & 511;
		// A 0 operand, when the leader's memberdata[0][0] masked to 9 bits is 256 or 257, takes up
		// to 8 glyphs from PARTY_last_emper_na. Those glyphs go into name_work and are read with
		// mess_type 2.
		if (num == 0 && (num2 == 256 || num2 == 257))
		{
			num2 = (num = 0);
			while (num < 8)
			{
				int num3 = Work.partydata[Work.PARTY_last_emper_na + num];
				if (num3 == 80)
				{
					break;
				}
				// Glyph values above 256 take two bytes in name_work, high byte first.
				if (num3 > 256)
				{
					this.name_work[num2++] = (byte)(num3 / 256);
				}
				this.name_work[num2++] = (byte)(num3 & 255);
				num++;
			}
			this.message_stok[this.message_level * 5] = Core.mess_adrs + 1;
			this.message_stok[this.message_level * 5 + 3] = this.end_mess_adrs;
			this.message_stok[this.message_level * 5 + 2] = this.mess_type;
			this.message_level++;
			Core.mess_adrs = 0;
			this.end_mess_adrs = num2;
			this.mess_type = 2;
			return;
		}
		this.message_stok[this.message_level * 5] = Core.mess_adrs + 1;
		this.message_stok[this.message_level * 5 + 3] = this.end_mess_adrs;
		this.message_stok[this.message_level * 5 + 2] = this.mess_type;
		this.message_level++;
		// Otherwise the operand is a member index, and the name number comes from that member's
		// memberdata[num][0] masked to 9 bits.
		num = Work.memberdata[num][0] & 511;
		string menuMsg = MsgDataManager.GetMenuMsg(0, num + 1);
		Core.mess_adrs = 0;
		this.end_mess_adrs = 0;
		for (num = 0; num < menuMsg.Length; num++)
		{
			int num4 = Window.fonttbl.IndexOf(menuMsg.Substring(num, 1));
			if (num4 == 80)
			{
				break;
			}
			this.HumanName[num] = num4;
			this.end_mess_adrs++;
		}
		this.mess_type = 1;
	}

	public void get_takara_okane()
	{
		// Adds get_gold to party money.
		Work.partydata[Work.PARTY_party_money] += this.get_gold;
		this.increment_adrs();
	}

	//宝箱のお金ゲット時
	public void put_takara_okane()
	{
		// All five glyphs from ten_to_work are written, including leading blanks, so the amount
		// keeps a fixed width. Each glyph takes one or two bytes.
		this.work_b[0] = this.get_gold;
		this.ten_to_work();
		int num;
		int len = num = 0;
		while (num < 5)
		{
			int glyph = this.hanyou_work[num];
			if (glyph > 256)
			{
				this.name_work[len++] = (byte)(glyph / 256);
			}
			this.name_work[len++] = (byte)(glyph & 255);
			num++;
		}
		this.message_stok[this.message_level * 5] = Core.mess_adrs + 1;
		this.message_stok[this.message_level * 5 + 3] = this.end_mess_adrs;
		this.message_stok[this.message_level * 5 + 2] = this.mess_type;
		this.message_level++;
		Core.mess_adrs = 0;
		this.end_mess_adrs = len;
		this.mess_type = 2;
	}

	//ワザの名前を表示させるためのやつ
	public void waza_name_put()
	{
		Core.mess_adrs++;
		int num = this.mestbl[this.mess_type][Core.mess_adrs] & 255;
		num = this.koukan_work[num];
		this.message_stok[this.message_level * 5] = Core.mess_adrs + 1;
		this.message_stok[this.message_level * 5 + 3] = this.end_mess_adrs;
		this.message_stok[this.message_level * 5 + 2] = this.mess_type;
		this.message_level++;
		// Names come from menu message group 13 here, and from group 6 in put_item_name.
		string menuMsg = MsgDataManager.GetMenuMsg(13, num + 1);
		Core.mess_adrs = 0;
		this.end_mess_adrs = 0;
		int len = 0;
		num = 0;
		while (num < menuMsg.Length)
		{
			int glyph = Window.fonttbl.IndexOf(menuMsg.Substring(num, 1));
			if (glyph == 80)
			{
				break;
			}
			this.HumanName[len] = glyph;
			// A font index of 256 or more is stored as two HumanName entries: (index >> 8) + 31,
			// then the low byte. For example, 300 becomes 32 and 44.
			if (glyph >> 8 >= 1)
			{
				this.HumanName[len] = (glyph >> 8) + 31;
				this.HumanName[++len] = (glyph & 255);
			}
			len++;
			this.end_mess_adrs = len;
			num++;
		}
		this.mess_type = 1;
	}

	public void put_item_name()
	{
		Core.mess_adrs++;
		int num = this.mestbl[this.mess_type][Core.mess_adrs] & 255;
		num = this.koukan_work[num];
		this.message_stok[this.message_level * 5] = Core.mess_adrs + 1;
		this.message_stok[this.message_level * 5 + 3] = this.end_mess_adrs;
		this.message_stok[this.message_level * 5 + 2] = this.mess_type;
		this.message_level++;
		string menuMsg = MsgDataManager.GetMenuMsg(6, num + 1);
		Core.mess_adrs = 0;
		this.end_mess_adrs = 0;
		int len = 0;
		num = 0;
		while (num < menuMsg.Length)
		{
			int glyph = Window.fonttbl.IndexOf(menuMsg.Substring(num, 1));
			if (glyph == 80)
			{
				break;
			}
			this.HumanName[len] = glyph;
			if (glyph >> 8 >= 1)
			{
				this.HumanName[len] = (glyph >> 8) + 31;
				this.HumanName[++len] = (glyph & 255);
			}
			len++;
			this.end_mess_adrs = len;
			num++;
		}
		this.mess_type = 1;
	}

	public void rewrite_window()
	{
		Core.mess_adrs++;
		this.increment_adrs();
	}

	public void window_open()
	{
		// Bit 7 of the window type byte, three bytes ahead, is checked before the cursor moves. It
		// picks window 0 or 1, and that window is closed first if its w_size_y is nonzero.
		if ((this.mestbl[this.mess_type][Core.mess_adrs + 3] & 128) == 0)
		{
			this.wind_which = 0;
		}
		else
		{
			this.wind_which = 1;
		}
		if (this.w_size_y[this.wind_which] != 0)
		{
			this.close_wind_sub();
		}
		Core.mess_adrs++;
		this.wind_x = this.mestbl[this.mess_type][Core.mess_adrs] & 255;
		Core.mess_adrs++;
		this.wind_y = this.mestbl[this.mess_type][Core.mess_adrs] & 255;
		Core.mess_adrs++;
		// Only the low 7 bits are the type. Each type has a row of 7 entries in type_of_wind, and
		// entries 5 and 6 of the row are added to x and y.
		this.wind_type = this.mestbl[this.mess_type][Core.mess_adrs] & 127;
		this.wind_x += Core.type_of_wind[(this.wind_type & 255) * 7 + 5];
		this.wind_y += Core.type_of_wind[(this.wind_type & 255) * 7 + 6];
		this.set_window();
		this.increment_adrs();
	}

	public void ten_put()
	{
		// The cursor is advanced twice, so the work slot number is read from the second operand
		// byte.
		Core.mess_adrs++;
		Core.mess_adrs++;
		int work_no = this.mestbl[this.mess_type][Core.mess_adrs] & 255;
		this.work_b[0] = this.koukan_work[work_no];
		this.ten_to_work();
		int num2;
		int len = num2 = 0;
		// Only the last three of the five glyphs are written, and leading blanks are kept. For
		// example, 7 gives blank, blank, 7.
		while (num2 < 3)
		{
			int glyph = this.hanyou_work[num2 + 2];
			if (glyph > 256)
			{
				this.name_work[len++] = (byte)(glyph / 256);
			}
			this.name_work[len++] = (byte)(glyph & 255);
			num2++;
		}
		this.message_stok[this.message_level * 5] = Core.mess_adrs + 1;
		this.message_stok[this.message_level * 5 + 3] = this.end_mess_adrs;
		this.message_stok[this.message_level * 5 + 2] = this.mess_type;
		this.message_level++;
		Core.mess_adrs = 0;
		this.end_mess_adrs = len;
		this.mess_type = 2;
	}

	public void put_10_hidari()
	{
		Core.mess_adrs++;
		// Unlike ten_put, the work slot number is the first operand byte.
		int work_no = this.mestbl[this.mess_type][Core.mess_adrs] & 255;
		this.work_b[0] = this.koukan_work[work_no];
		this.ten_to_work();
		int num2;
		int len = num2 = 0;
		while (num2 < 3)
		{
			int glyph = this.hanyou_work[num2 + 2];
			// Unlike ten_put, blank glyph 173 is skipped here, shortening the text rather than
			// keeping width.
			if (glyph != 173)
			{
				if (glyph > 256)
				{
					this.name_work[len++] = (byte)(glyph / 256);
				}
				this.name_work[len++] = (byte)(glyph & 255);
			}
			num2++;
		}
		this.message_stok[this.message_level * 5] = Core.mess_adrs + 1;
		this.message_stok[this.message_level * 5 + 3] = this.end_mess_adrs;
		this.message_stok[this.message_level * 5 + 2] = this.mess_type;
		this.message_level++;
		Core.mess_adrs = 0;
		this.end_mess_adrs = len;
		this.mess_type = 2;
	}

	public void ten_put2()
	{
		Core.mess_adrs++;
		Core.mess_adrs++;
		int work_no = this.mestbl[this.mess_type][Core.mess_adrs] & 255;
		// A 16-bit value is read little-endian and shown with leading blanks dropped.
		this.work_b[0] = this.koukan_work[work_no] + this.koukan_work[work_no + 1] * 256;
		this.ten_to_work();
		int sep_left = 1;
		int len;
		int i = len = 0;
		while (i < 5)
		{
			// When position 2 is reached, a separator is written once if digits precede it, and i
			// is stepped back so digit 2 is still emitted. For example, 12345 gives 12,345, and
			// 345 gives 345 with no separator because len is 0.
			if (sep_left == 1 && i == 2)
			{
				if (len > 0 && this.name_work[len - 1] != 173)
				{
					this.name_work[len++] = 139;
				}
				i--;
				sep_left--;
			}
			else
			{
				int glyph = this.hanyou_work[i];
				if (glyph != 173)
				{
					if (glyph > 256)
					{
						this.name_work[len++] = (byte)(glyph / 256);
					}
					this.name_work[len++] = (byte)(glyph & 255);
				}
			}
			i++;
		}
		this.message_stok[this.message_level * 5] = Core.mess_adrs + 1;
		this.message_stok[this.message_level * 5 + 3] = this.end_mess_adrs;
		this.message_stok[this.message_level * 5 + 2] = this.mess_type;
		this.message_level++;
		Core.mess_adrs = 0;
		this.end_mess_adrs = len;
		this.mess_type = 2;
	}

	public void budget_put3()
	{
		// The budget is shown as eight glyphs. Leading blanks are kept, so the width stays fixed.
		this.work_b[0] = Work.partydata[Work.PARTY_budget];
		this.ten_to_work2();
		// sep_left counts the separators still to insert, at display positions 2 and 5 of the eight
		// digits (after the millions and thousands digits). On insertion i is stepped back so the
		// same digit is then emitted.
		int sep_left = 2;
		int len;
		int i = len = 0;
		while (i < 8)
		{
			if ((sep_left == 2 && i == 2) || (sep_left == 1 && i == 5))
			{
				// A separator (139) is written only after a real digit, never after a blank, so
				// 5000 shows no stray comma. Reading name_work[len - 1] at len == 0 cannot occur
				// because two digits are always written first.
				if (this.name_work[len - 1] != 173)
				{
					this.name_work[len++] = 139;
				}
				i--;
				sep_left--;
			}
			else
			{
				int glyph = this.hanyou_work[i];
				if (glyph > 256)
				{
					this.name_work[len++] = (byte)(glyph / 256);
				}
				this.name_work[len++] = (byte)(glyph & 255);
			}
			i++;
		}
		this.message_stok[this.message_level * 5] = Core.mess_adrs + 1;
		this.message_stok[this.message_level * 5 + 3] = this.end_mess_adrs;
		this.message_stok[this.message_level * 5 + 2] = this.mess_type;
		this.message_level++;
		Core.mess_adrs = 0;
		this.end_mess_adrs = len;
		this.mess_type = 2;
	}

	private int ten_to_work2()
	{
		// The original value is kept in ten_put_param, because the digit split overwrites
		// work_b[0] and leaves it holding only the last digit.
		this.ten_put_param = this.work_b[0];
		int num = 0;
		int num2 = 7;
		int[] array = this.hanyou_work;
		int num3 = num;
		num++;
		// Each hanyou_work entry is 8960 plus one decimal digit, starting from the ten-millions
		// digit. A value of 100000000 or more makes the first entry larger than 8960 + 9.
		array[num3] = 8960 + this.work_b[0] / 10000000;
		this.work_b[0] %= 10000000;
		array = this.hanyou_work;
		num3 = num;
		num++;
		array[num3] = 8960 + this.work_b[0] / 1000000;
		this.work_b[0] %= 1000000;
		array = this.hanyou_work;
		num3 = num;
		num++;
		array[num3] = 8960 + this.work_b[0] / 100000;
		this.work_b[0] %= 100000;
		array = this.hanyou_work;
		num3 = num;
		num++;
		array[num3] = 8960 + this.work_b[0] / 10000;
		this.work_b[0] %= 10000;
		array = this.hanyou_work;
		num3 = num;
		num++;
		array[num3] = 8960 + this.work_b[0] / 1000;
		this.work_b[0] %= 1000;
		array = this.hanyou_work;
		num3 = num;
		num++;
		array[num3] = 8960 + this.work_b[0] / 100;
		this.work_b[0] %= 100;
		array = this.hanyou_work;
		num3 = num;
		num++;
		array[num3] = 8960 + this.work_b[0] / 10;
		this.work_b[0] %= 10;
		array = this.hanyou_work;
		num3 = num;
		num++;
		array[num3] = 8960 + this.work_b[0];
		// Leading zero digits among the first seven become blank glyph 173. The scan stops at the
		// first nonzero digit, and the last digit is never blanked, so 0 still shows one digit.
		num = 0;
		while (num < num2)
		{
			if (this.hanyou_work[num] == 8960)
			{
				this.hanyou_work[num] = 173;
			}
			else
			{
				break;
			}
			num++;
		}
		return num2 + 1;
	}

	private int ten_to_work()
	{
		// This is the five-digit form of ten_to_work2 and returns 5. For example, 42 leaves
		// hanyou_work as 173, 173, 173, 8964 and 8962.
		this.ten_put_param = this.work_b[0];
		int num = 0;
		int num2 = 4;
		int[] array = this.hanyou_work;
		int num3 = num;
		num++;
		array[num3] = 8960 + this.work_b[0] / 10000;
		this.work_b[0] %= 10000;
		array = this.hanyou_work;
		num3 = num;
		num++;
		array[num3] = 8960 + this.work_b[0] / 1000;
		this.work_b[0] %= 1000;
		array = this.hanyou_work;
		num3 = num;
		num++;
		array[num3] = 8960 + this.work_b[0] / 100;
		this.work_b[0] %= 100;
		array = this.hanyou_work;
		num3 = num;
		num++;
		array[num3] = 8960 + this.work_b[0] / 10;
		this.work_b[0] %= 10;
		array = this.hanyou_work;
		num3 = num;
		num++;
		array[num3] = 8960 + this.work_b[0];
		num = 0;
		while (num < num2)
		{
			if (this.hanyou_work[num] == 8960)
			{
				this.hanyou_work[num] = 173;
			}
			else
			{
				break;
			}
			num++;
		}
		return num2 + 1;
	}

	public void change_bg3_palset()
	{
		// Only logs and skips one operand byte.
		Debug.Log("change_bg3_palset !!!!!!!!!!!");
		Core.mess_adrs++;
		this.increment_adrs();
	}
}
