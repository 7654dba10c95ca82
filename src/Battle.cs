using UnityEngine;

/// <summary>
/// The battle. Core sets the encounter members below, calls init once its fade has ended, sync every
/// frame until it returns 0, then dest. init picks the monsters and lays out mbox for
/// Effect.grap_init; sync takes the party's commands, resolves each round by the rules below and
/// shows every action through Effect (mbox + tag, attack_start, then attack until it returns 1).
///
/// The rules (nothing else in src has them):
/// - Initiative: when the hero and the monster face the same way at contact, the one behind strikes
///   first. The party touching a monster from behind (start_battle 1) without dashing gets a free
///   first round (the monsters do not act in it); a monster walking into the hero's back
///   (start_battle 0) gets one (the party gives no commands in it).
/// - Turn order: every standing member with a command and every live monster acts once a round,
///   the higher agility (MEMBER_agility_now, 101) first, members before monsters on a tie.
/// - Hit: a roll of Sys.getRandLimit(100) below the weapon's (or the monster action's) hit %.
/// - Damage: attack − defence, at least 1 (damage()). A member's attack is the weapon's power plus
///   the member's level in that weapon kind (MEMBER_sword + kind); a monster's is its action's
///   power. A member's defence is the armour and shields as Core.AddedEvents.cs adds them; a monster's is in
///   monster_data.
/// - HP and LP: HP reaching 0 downs a member and costs one LP; a member with HP 0 or LP 0 is down.
///   After a won or fled battle every member with LP left is back at full HP.
/// - End: no live monster wins (battle count + 1, each standing member's HP max up by
///   hp_exp_table[rank] through Work.checkBCRank); no standing member loses (back to the title
///   through Core's reset); "Run" leaves unless the special battle forbids it.
///
/// The tables (made by tools/data_battle.py):
/// - weapon_data: per weapon item code (0..95) 4 bytes {kind 0..7, power, hit %, effect anim}.
/// - monster_data: per monster type 5 bytes {hp lo, hp hi, defence, agility, mon_act record}.
/// - mon_act: per record 4 actions of 3 bytes {effect anim, power, hit %}; a monster picks one at
///   random each turn and a random standing member as its target.
/// - main_mon_order / sub_mon_order: per monster group 8 LE16 monster types, one per battle-count
///   rank. A normal battle has the group's main monster plus (event_num >> 4) sub monsters.
/// - formation_data: per formation 16 bytes {count, count × LE16 monster type}.
/// - sp_battle: per special battle (event_num) 6 bytes {formation, event_flag lo, event_flag hi,
///   boss_act, bgm, flags (bit 0 = no running away)}.
/// - mon_arrange_data: per monster count n (1..10) 10 × {x, y} in 8-pixel units.
/// - chara_arrange_data: 5 × {x, y} in 8-pixel units, one per party slot.
/// - hp_exp_table: per rank the HP max a won battle adds.
/// </summary>
public class Battle
{
	// Set by the field or the script before init.
	public int event_kind;
	public int event_num;
	public int hor_number;
	public int hor_palette;
	public int mon_range;
	public int battle_back;
	public int dir_member;
	public int dir_monster;
	public int dash_flag;
	public int start_battle;

	// Set here, read by Effect.
	public int[] mbox = new int[128];
	public int tag;
	public int event_flag;
	public int boss_act;
	public int monster_now;

	const int WEAPON_LEN = 4;
	const int MONSTER_LEN = 5;
	const int ACT_LEN = 12;
	const int FORMATION_LEN = 16;
	const int SP_BATTLE_LEN = 6;

	// Without a weapon (slot 255) a member hits with bare hands: wrestling, power 1, never missing.
	const int BARE_POWER = 1;
	const int BARE_KIND = 7;

	const int BGM_BATTLE = 13;
	const int BGM_WIN = 15;
	const int BGM_LOSE = 4;

	const int KEY_UP = 131072;
	const int KEY_DOWN = 524288;
	const int KEY_LEFT = 65536;
	const int KEY_RIGHT = 262144;
	const int KEY_OK = 1048577;
	const int KEY_CANCEL = 4194304;

	const int P_START = 0;
	const int P_COMMAND = 1;
	const int P_TARGET = 2;
	const int P_ACTION = 3;
	const int P_ANIME = 4;
	const int P_STATUS = 5;
	const int P_ESCAPE = 6;
	const int P_WIN = 7;
	const int P_HOLD = 8;
	const int P_END = 9;

	int phase;
	int wait;
	int lost;
	int first;
	int round;
	int rank;
	int no_escape;
	int cmd_member;
	int cmd_cursor;
	int target_cursor;
	int[] command = new int[5];
	int[] order = new int[15];
	int order_cou;
	int order_pos;

	public void init()
	{
		int[] types = new int[10];
		int n = 0;
		int i;
		int bgm_no = BGM_BATTLE;

		Sys.memset(mbox, 0, mbox.Length);
		event_flag = 0;
		boss_act = 0;
		no_escape = 0;
		rank = get_rank(Work.getBattleCount());
		if (event_kind != 0)
		{
			int p = event_num * SP_BATTLE_LEN;
			event_flag = (Data.sp_battle[p + 1] & 255) | (Data.sp_battle[p + 2] & 255) << 8;
			boss_act = Data.sp_battle[p + 3] & 255;
			bgm_no = Data.sp_battle[p + 4] & 255;
			no_escape = Data.sp_battle[p + 5] & 1;
			p = (Data.sp_battle[p] & 255) * FORMATION_LEN;
			n = Data.formation_data[p] & 255;
			for (i = 0; i < n; i++)
			{
				types[i] = Sys.getWord(Data.formation_data, p + 1 + i * 2);
			}
		}
		else
		{
			int group = (mon_range >> 8) & 127;
			int main = Sys.getWord(Data.main_mon_order, (group * 8 + rank) * 2);
			int sub = Sys.getWord(Data.sub_mon_order, (group * 8 + rank) * 2);
			// The debug menus pack the sub monster count into event_num the same way, and give the
			// main and sub monster themselves.
			if (RSDebug.battle_dbg_flg || DebugMenu.m_test_battle)
			{
				main = RSDebug.battle_dbg_mainId;
				sub = RSDebug.battle_dbg_subid % 64;
				RSDebug.battle_dbg_flg = false;
				DebugMenu.m_test_battle = false;
			}
			types[n++] = main;
			for (i = 0; i < (event_num >> 4) && n < types.Length; i++)
			{
				types[n++] = sub;
			}
		}

		// Monsters: Work.monsterdata rows in the MEMBER_ layout, and mbox[1 + 5i ..] for grap_init.
		monster_now = n;
		mbox[0] = n;
		for (i = 0; i < n; i++)
		{
			int[] w = Work.monsterdata[i];
			int m = types[i] * MONSTER_LEN;
			Sys.memset(w, 0, w.Length);
			w[Work.MEMBER_number] = types[i];
			w[Work.MEMBER_hp] = Sys.getWord(Data.monster_data, m);
			w[Work.MEMBER_hp_max] = w[Work.MEMBER_hp];
			w[Work.MEMBER_agility_now] = Data.monster_data[m + 3] & 255;
			mbox[1 + i * 5 + 1] = types[i];
			mbox[1 + i * 5 + 3] = Data.mon_arrange_data[(n - 1) * 20 + i * 2] & 255;
			mbox[1 + i * 5 + 4] = Data.mon_arrange_data[(n - 1) * 20 + i * 2 + 1] & 255;
		}

		// Party: palette (the member number), object, status (16 keeps a member with no LP off the
		// field) and place.
		mbox[96] = Work.partydata[Work.PARTY_party_number];
		for (i = 0; i < mbox[96]; i++)
		{
			int[] w = Work.memberdata[i];
			mbox[96 + i * 5 + 1] = w[Work.MEMBER_number] & 32767;
			mbox[96 + i * 5 + 2] = w[Work.MEMBER_obj_number];
			mbox[96 + i * 5 + 3] = (w[Work.MEMBER_lp] == 0) ? 16 : 0;
			mbox[96 + i * 5 + 4] = Data.chara_arrange_data[i * 2] & 255;
			mbox[96 + i * 5 + 5] = Data.chara_arrange_data[i * 2 + 1] & 255;
		}

		first = 0;
		if (dir_member == dir_monster)
		{
			if (start_battle == 0)
			{
				first = 2;
			}
			else if (dash_flag == 0)
			{
				first = 1;
			}
		}
		round = 0;
		lost = 0;
		tag = 10;
		Main.effect.grap_init();
		Sound.setBgm(bgm_no);
		Sys.setFade(-350);
		phase = P_START;
	}

	/// <summary>
	/// One frame of the battle. Returns 0 once it is over (won, fled or lost) and the screen has
	/// faded out.
	/// </summary>
	public int sync()
	{
		int ret = 1;
		switch (phase)
		{
		case P_START:
			if (!Sys.fadeflg)
			{
				start_round();
			}
			break;
		case P_COMMAND:
			command_input();
			break;
		case P_TARGET:
			target_input();
			break;
		case P_ACTION:
			next_action();
			break;
		case P_ANIME:
			// The action and its damage are shown; tag 4 with the same mbox then turns the
			// results into poses and lets the beaten monsters fall.
			if (Main.effect.attack() == 1)
			{
				tag = 4;
				Main.effect.attack_start();
				phase = P_STATUS;
			}
			break;
		case P_STATUS:
			if (Main.effect.attack() == 1)
			{
				after_action();
			}
			break;
		case P_ESCAPE:
			if (Main.effect.attack() == 1)
			{
				end_battle();
			}
			break;
		case P_WIN:
			if (Main.effect.attack() == 1)
			{
				Work.partydata[Work.PARTY_battle_count]++;
				int up = Work.checkBCRank(Data.hp_exp_table[rank] & 255);
				for (int i = 0; i < Work.partydata[Work.PARTY_party_number]; i++)
				{
					if (standing(i))
					{
						Work.memberdata[i][Work.MEMBER_hp_max] += up;
					}
				}
				Sound.setBgm(BGM_WIN);
				wait = 90;
				phase = P_HOLD;
			}
			break;
		case P_HOLD:
			if (--wait <= 0)
			{
				end_battle();
			}
			break;
		case P_END:
			if (!Sys.fadeflg)
			{
				ret = 0;
			}
			break;
		}
		Main.effect.draw();
		Main.effect.status_anime();
		draw_ui();
		return ret;
	}

	public void dest()
	{
		Main.effect.dest();
	}

	/// <summary>
	/// The damage rule: attack minus defence, at least 1.
	/// </summary>
	static int damage(int attack, int defence)
	{
		int d = attack - defence;
		return (d < 1) ? 1 : d;
	}

	/// <summary>
	/// The battle-count band 0..7 of a count (Work.bc_band; band 7 takes the rest).
	/// </summary>
	static int get_rank(int count)
	{
		int r = 0;
		while (r < 7 && count >= Work.bc_band[r + 1])
		{
			r++;
		}
		return r;
	}

	static bool standing(int no)
	{
		return Work.memberdata[no][Work.MEMBER_hp] > 0 && Work.memberdata[no][Work.MEMBER_lp] > 0;
	}

	/// <summary>
	/// A member's defence: armour (item codes 96..191, armor_data byte 11) and shields (192 up,
	/// shield_data byte 2, low 3 bits) added as Core.AddedEvents.cs adds them.
	/// </summary>
	static int member_defence(int no)
	{
		int d = 0;
		for (int i = 0; i < 4; i++)
		{
			int c = Work.memberdata[no][Work.MEMBER_armor0 + i];
			if (c != 255 && c >= 96)
			{
				if (c < 192)
				{
					d += Data.armor_data[(c - 96) * 12 + 11] & 255;
				}
				else
				{
					d += Data.shield_data[(c - 192) * 3 + 2] & 7;
				}
			}
		}
		return d;
	}

	/// <summary>
	/// Member no attacks monster slot with the equipped weapon. Fills the mbox action layout for tag
	/// 1 and returns the damage dealt (0 for a miss). A slot already beaten falls to the first live
	/// monster.
	/// </summary>
	int member_attack(int no, int slot)
	{
		int[] w = Work.memberdata[no];
		int kind = BARE_KIND;
		int power = BARE_POWER;
		int hit = 100;
		int anim = 255;
		if (Work.monsterdata[slot][Work.MEMBER_hp] == 0)
		{
			slot = next_monster(-1, 1);
		}
		if (w[Work.MEMBER_weapon0] != 255)
		{
			int p = w[Work.MEMBER_weapon0] * WEAPON_LEN;
			kind = Data.weapon_data[p] & 7;
			power = Data.weapon_data[p + 1] & 255;
			hit = Data.weapon_data[p + 2] & 255;
			anim = Data.weapon_data[p + 3] & 255;
		}
		int def = Data.monster_data[Work.monsterdata[slot][Work.MEMBER_number] * MONSTER_LEN + 2] & 255;
		return set_action(no, anim, 128 | slot, hit, damage(power + w[Work.MEMBER_sword + kind], def), Work.monsterdata[slot]);
	}

	/// <summary>
	/// Monster slot acts from its mon_act record on a random standing member. Fills the mbox action
	/// layout for tag 2 and returns the damage dealt, or -1 when no member is standing.
	/// </summary>
	int monster_attack(int slot)
	{
		int n = 0;
		int i;
		int party = Work.partydata[Work.PARTY_party_number];
		for (i = 0; i < party; i++)
		{
			if (standing(i))
			{
				n++;
			}
		}
		if (n == 0)
		{
			return -1;
		}
		n = Sys.getRandLimit(n);
		for (i = 0; i < party; i++)
		{
			if (standing(i) && n-- == 0)
			{
				break;
			}
		}
		int a = (Data.monster_data[Work.monsterdata[slot][Work.MEMBER_number] * MONSTER_LEN + 4] & 255) * ACT_LEN + Sys.getRandLimit(4) * 3;
		int[] w = Work.memberdata[i];
		int d = set_action(128 | slot, Data.mon_act[a] & 255, i, Data.mon_act[a + 2] & 255, damage(Data.mon_act[a + 1] & 255, member_defence(i)), w);
		if (w[Work.MEMBER_hp] == 0 && d > 0)
		{
			w[Work.MEMBER_lp]--;
		}
		return d;
	}

	/// <summary>
	/// One actor, one target: rolls the hit, takes the damage off the target's HP (tw is its Work
	/// row) and writes the mbox action layout: oppo_type 1 shows the damage, 32 a miss, and
	/// oppo_after 0x8000 marks a target brought down.
	/// </summary>
	int set_action(int actor, int anim, int target, int hit, int dmg, int[] tw)
	{
		mbox[Effect.exec_id] = actor;
		mbox[Effect.exec_status] = 0;
		mbox[Effect.exec_after] = 0;
		mbox[Effect.exec_anim] = anim;
		mbox[Effect.exec_type] = 0;
		mbox[Effect.exec_value] = 0;
		mbox[Effect.exec_number] = 1;
		mbox[Effect.oppo_id] = target;
		mbox[Effect.oppo_pose] = 0;
		mbox[13] = 0;
		mbox[15] = 0;
		mbox[18] = 0;
		if (Sys.getRandLimit(100) < hit)
		{
			tw[Work.MEMBER_hp] -= dmg;
			if (tw[Work.MEMBER_hp] < 0)
			{
				tw[Work.MEMBER_hp] = 0;
			}
			mbox[Effect.oppo_type] = 1;
			mbox[Effect.oppo_value] = dmg;
		}
		else
		{
			dmg = 0;
			mbox[Effect.oppo_type] = 32;
			mbox[Effect.oppo_value] = 0;
		}
		mbox[Effect.oppo_after] = (tw[Work.MEMBER_hp] == 0) ? 32768 : 0;
		return dmg;
	}

	/// <summary>
	/// The next live monster after slot from, going by step (1 or -1) and wrapping; -1 when none
	/// is left.
	/// </summary>
	int next_monster(int from, int step)
	{
		for (int i = 1; i <= monster_now; i++)
		{
			int s = (from + i * step + monster_now * 2) % monster_now;
			if (Work.monsterdata[s][Work.MEMBER_hp] > 0)
			{
				return s;
			}
		}
		return -1;
	}

	void start_round()
	{
		round++;
		for (int i = 0; i < command.Length; i++)
		{
			command[i] = -1;
		}
		cmd_member = -1;
		if (first == 2 && round == 1)
		{
			make_order();
			return;
		}
		next_member();
	}

	void next_member()
	{
		for (cmd_member++; cmd_member < Work.partydata[Work.PARTY_party_number]; cmd_member++)
		{
			if (standing(cmd_member))
			{
				cmd_cursor = 0;
				phase = P_COMMAND;
				return;
			}
		}
		make_order();
	}

	void command_input()
	{
		if (Sys.checkKey2(2, KEY_UP | KEY_DOWN))
		{
			cmd_cursor ^= 1;
		}
		else if (Sys.checkKey2(1, KEY_OK))
		{
			if (cmd_cursor == 0)
			{
				target_cursor = next_monster(-1, 1);
				phase = P_TARGET;
			}
			else if (no_escape == 0)
			{
				// The whole party runs.
				mbox[Effect.exec_id] = 255;
				mbox[Effect.exec_number] = 0;
				tag = 5;
				Main.effect.attack_start();
				phase = P_ESCAPE;
			}
		}
	}

	void target_input()
	{
		if (Sys.checkKey2(2, KEY_LEFT | KEY_UP))
		{
			target_cursor = next_monster(target_cursor, -1);
		}
		else if (Sys.checkKey2(2, KEY_RIGHT | KEY_DOWN))
		{
			target_cursor = next_monster(target_cursor, 1);
		}
		else if (Sys.checkKey2(1, KEY_OK))
		{
			command[cmd_member] = target_cursor;
			next_member();
		}
		else if (Sys.checkKey2(1, KEY_CANCEL))
		{
			phase = P_COMMAND;
		}
	}

	/// <summary>
	/// Lists this round's actors (mbox actor ids: member number, or 128 | monster slot) by
	/// agility, members first on a tie.
	/// </summary>
	void make_order()
	{
		int[] agi = new int[order.Length];
		int i;
		order_cou = 0;
		order_pos = 0;
		for (i = 0; i < Work.partydata[Work.PARTY_party_number]; i++)
		{
			if (command[i] >= 0)
			{
				add_order(i, Work.memberdata[i][Work.MEMBER_agility_now], agi);
			}
		}
		if (first != 1 || round != 1)
		{
			for (i = 0; i < monster_now; i++)
			{
				if (Work.monsterdata[i][Work.MEMBER_hp] > 0)
				{
					add_order(128 | i, Work.monsterdata[i][Work.MEMBER_agility_now], agi);
				}
			}
		}
		phase = P_ACTION;
	}

	void add_order(int id, int agility, int[] agi)
	{
		int j = order_cou++;
		while (j > 0 && agi[j - 1] < agility)
		{
			order[j] = order[j - 1];
			agi[j] = agi[j - 1];
			j--;
		}
		order[j] = id;
		agi[j] = agility;
	}

	void next_action()
	{
		while (order_pos < order_cou)
		{
			int id = order[order_pos++];
			if ((id & 128) == 0)
			{
				if (!standing(id))
				{
					continue;
				}
				member_attack(id, command[id]);
				tag = 1;
			}
			else
			{
				if (Work.monsterdata[id & 127][Work.MEMBER_hp] == 0 || monster_attack(id & 127) < 0)
				{
					continue;
				}
				tag = 2;
			}
			Main.effect.attack_start();
			phase = P_ANIME;
			return;
		}
		start_round();
	}

	void after_action()
	{
		if (next_monster(-1, 1) < 0)
		{
			tag = 7;
			Main.effect.attack_start();
			phase = P_WIN;
			return;
		}
		for (int i = 0; i < Work.partydata[Work.PARTY_party_number]; i++)
		{
			if (standing(i))
			{
				phase = P_ACTION;
				return;
			}
		}
		lost = 1;
		Sound.setBgm(BGM_LOSE);
		wait = 120;
		phase = P_HOLD;
	}

	void end_battle()
	{
		if (lost != 0)
		{
			// Core resets to the title once the battle is closed.
			Main.core.reset_flg = 2;
		}
		else
		{
			for (int i = 0; i < Work.partydata[Work.PARTY_party_number]; i++)
			{
				if (Work.memberdata[i][Work.MEMBER_lp] > 0)
				{
					Work.memberdata[i][Work.MEMBER_hp] = Work.memberdata[i][Work.MEMBER_hp_max];
				}
			}
			Sound.setBgm2(Work.partydata[Work.PARTY_music_no]);
		}
		Sys.setFade(350);
		phase = P_END;
	}

	/// <summary>
	/// The command window: the party's HP at the bottom right, the commands at the bottom left and
	/// a mark over the chosen monster.
	/// </summary>
	void draw_ui()
	{
		Color32 white = new Color32(255, 255, 255, 255);
		Color32 yellow = new Color32(255, 255, 0, 255);
		int i;
		for (i = 0; i < Work.partydata[Work.PARTY_party_number]; i++)
		{
			int[] w = Work.memberdata[i];
			bool cur = (phase == P_COMMAND || phase == P_TARGET) && i == cmd_member;
			text("HP " + w[Work.MEMBER_hp] + "/" + w[Work.MEMBER_hp_max], 136, 188 + i * 10, cur ? yellow : white);
		}
		if (phase == P_COMMAND)
		{
			text("Attack", 16, 196, white);
			text("Run", 16, 208, (no_escape == 0) ? white : new Color32(128, 128, 128, 255));
			text(">", 6, 196 + cmd_cursor * 12, yellow);
		}
		else if (phase == P_TARGET && target_cursor >= 0)
		{
			int[] put = Main.effect.mon_put_data;
			int x = put[target_cursor * 8] * 8 + put[target_cursor * 8 + 2] * 4 - 4;
			int y = put[target_cursor * 8 + 1] * 8 - 12;
			text("▼", x, y, yellow);
		}
	}

	static void text(string s, int x, int y, Color32 color)
	{
		GS.DrawString(s, Sys.get_screen_x(x), Sys.get_screen_y(y), 0, color, GS.FontEffect.SHADOW);
	}
}
