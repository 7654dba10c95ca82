/*
 * Drives the program's per-frame loop. start() builds one Disp and runs its setup, update() calls
 * Disp.run once per call, and resume() restarts sound. The static fields hold the subsystem
 * objects created during setup, plus proc and proc2, a two-level state code that run() switches
 * on. Setup leaves proc at 1, which waits for any pending connection request. Then proc 0 loads
 * stored data in stages, and proc 2 runs the core game each frame. run() also averages
 * frame-timing drift into Sys.sync_absorber and, in debug mode, draws a timing overlay.
 */
using System;
using UnityEngine;

public class Main
{
	/// <summary>
	/// Values for proc, although run() switches on the literal numbers rather than these names.
	/// </summary>
	public const int PROC_INIT = 0;

	public const int PROC_AUTH = 1;

	public const int PROC_GAME = 2;

	public const int PROC_ERROR = 3;

	public const int PROC_DEBUG = 4;

	public static Main main;

	public static Main.Disp disp;

	/// <summary>
	/// Top-level state read by Disp.run. A change made during a frame sets Disp.init for the next
	/// frame.
	/// </summary>
	public static int proc;

	/// <summary>
	/// Sub-step inside proc 0. first() resets it to 0.
	/// </summary>
	public static int proc2;

	public static Sys sys;

	public static Core core;

	public static Battle battle;

	public static Effect effect;

	public static Menu menu;

	public static Data data;

	public static Map map;

	public static RSConnect connect;

	public static int infocnt = 0;

	/// <summary>
	/// In debug mode, checkKey(1, 2) flips this flag, which turns on the overlay and, on platform
	/// 0, a white band under the 240-pixel area.
	/// </summary>
	public static bool timedisp = false;

	private static Window window;

	public static bool flip_open = true;

	public void start()
	{
		Main.main = this;
		// update() goes through Main.disp, so start() must run before the first update().
		Main.disp = new Main.Disp();
		Main.disp.first();
	}

	public void update()
	{
		Main.disp.run();
	}

	public void resume()
	{
		Sound.resume();
	}

	public class Disp
	{
		public DGraphics g;

		/// <summary>
		/// Per-frame time as run() uses it: capped at 500 for Sys.synctime and at 200 for the drift
		/// sum.
		/// </summary>
		public long stime;

		public long time;

		public long t;

		public long ftime;

		public long ptime;

		public int frame;

		public int fps;

		public bool end = false;

		/// <summary>
		/// True on the first run() after setup and after any frame that changed proc, so the new
		/// state's init calls and Util.GC run once.
		/// </summary>
		public bool init = true;

		public int oldproc;

		public int retproc;

		public int key;

		public long frametime;

		/// <summary>
		/// Result of connect.update() for this frame. Values 1 and -1 end a wait, and 2 holds back
		/// proc 2.
		/// </summary>
		public int connectState;

		/// <summary>
		/// Set when first() issues request(7), and cleared by run() once the connection reports 1
		/// or -1. proc 1 waits on it.
		/// </summary>
		public bool connectWait = false;

		public int connectLastResult;

		/// <summary>
		/// Stamp taken when proc 0 leaves stage 1; stage 3 fades out 3000 ms later.
		/// </summary>
		public long logotime;

		/// <summary>
		/// Flag 172's value from the last overlay draw, used to colour the band red when it
		/// changes.
		/// </summary>
		public int aclog;

		/// <summary>
		/// Fixed logical size. For example, (256 - 240) / 2 gives the 8-pixel vertical origin used
		/// at the end of the overlay.
		/// </summary>
		public int getWidth()
		{
			return 256;
		}

		public int getHeight()
		{
			return 256;
		}

		public void setSoftLabel(int key, string s)
		{
			// Key 1 sets m_soft1, key 2 sets m_soft2, and any other key is ignored.
			if (key != 1)
			{
				if (key == 2)
				{
					Sys.m_soft2 = s;
				}
			}
			else
			{
				Sys.m_soft1 = s;
			}
		}

		public void first()
		{
			Work.init();
			Sys.setPlatform();
			Image image = Image.createImage(240, 240);
			this.g = new DGraphics(image, "Display");
			Sys.setDisplay(this.g);
			Sys.setColor(10, 10, 10);
			Sys.fillRect(0, 0, this.getWidth(), this.getHeight());
			Main.sys = new Sys();
			Main.sys.init(this.g);
			Main.core = new Core();
			Main.battle = new Battle();
			Main.effect = new Effect();
			Main.menu = new Menu();
			Main.data = new Data();
			Main.map = new Map();
			Main.connect = new RSConnect();
			this.connectWait = false;
			// request(7) is issued only when the platform is nonzero or SDSUM_SKIP is off, and
			// sdCardFlg is false. Otherwise, in debug mode, membership and pcf are set directly.
			if (Sys.platform != 0 || !Sys.SDSUM_SKIP)
			{
				if (!Main.connect.sdCardFlg)
				{
					Main.connect.request(7);
					this.connectWait = true;
				}
			}
			else if (Sys.DEBUGMODE)
			{
				Debug.Log("デバッグ用に全て購入、会員状態にする。");
				Sys.member = 1;
				Sys.pcf = 255;
			}
			Sound.init();
			Sound.stopAll();
			InputManager.initialize();
			SoundManager.Initialize();
			SpriteStudioManager.Initialize();
			MsgDataManager.ReadFile();
			ApplicationQuit.SystemInit();
			if (Sys.DEBUGMODE)
			{
				this.ftime = Sys.currentTimeMillis();
				this.frame = 0;
				this.fps = 0;
			}
			// Cached for run(), which uses it as the floor for synctime and as the drift target.
			this.frametime = Sys.frametime;
			Sys.sync_absorber[0] = 0;
			Sys.sync_absorber[1] = 0;
			Sys.sync_absorber[2] = 0;
			Sys.sync_absorber[3] = 0;
			// Starting in proc 1 with init true means the first run() treats it as a fresh state
			// entry.
			Main.proc = 1;
			Main.proc2 = 0;
			this.init = true;
			this.initDisplay();
		}

		public void run()
		{
			this.key = Util.GetKeypadState();
			Sound.sync();
			// Example: with frametime 50, an stime of 30 gives synctime 50, 120 gives 120, and 900
			// is clamped to 500.
			if (this.stime > 500L)
			{
				Sys.synctime = 500;
			}
			else if (this.stime > this.frametime)
			{
				Sys.synctime = (int)this.stime;
			}
			else
			{
				Sys.synctime = (int)this.frametime;
			}
			// Slot 2 sums frametime minus stime (stime capped at 200), and slot 3 counts frames.
			// With frametime 50 and stime 30, each frame adds 20.
			Sys.sync_absorber[2] += (int)(this.frametime - ((this.stime <= 200L) ? this.stime : 200L));
			Sys.sync_absorber[3]++;
			// Every 10 frames, the average is added to slot 1, clamped to ±300, and divided back
			// into slot 0. Example: 200/10 adds 20, so slot 0 becomes 2, within the frametime/8
			// cap of 6.
			if (Sys.sync_absorber[3] >= 10)
			{
				Sys.sync_absorber[1] += Sys.sync_absorber[2] / Sys.sync_absorber[3];
				if (Sys.sync_absorber[1] > 300)
				{
					Sys.sync_absorber[1] = 300;
				}
				if (Sys.sync_absorber[1] < -300)
				{
					Sys.sync_absorber[1] = -300;
				}
				Sys.sync_absorber[0] = Sys.sync_absorber[1] / Sys.sync_absorber[3];
				if (Sys.sync_absorber[1] > 0 && (long)Sys.sync_absorber[0] > this.frametime / 8L)
				{
					Sys.sync_absorber[0] = (int)(this.frametime / 8L);
				}
				if (Sys.sync_absorber[1] < 0 && (long)Sys.sync_absorber[0] < -this.frametime / 8L)
				{
					Sys.sync_absorber[0] = (int)(-this.frametime / 8L);
				}
				Sys.sync_absorber[2] = 0;
				Sys.sync_absorber[3] = 0;
			}
			Sys.syncKey(this.key);
			if (Main.timedisp && Sys.platform == 0)
			{
				this.g.setClip(0, 0, 240, 300);
				this.g.setColor(DGraphics.getColorOfRGB(byte.MaxValue, byte.MaxValue, byte.MaxValue));
				this.g.fillRect(0, 240, 240, 60);
			}
			this.g.setClip(0, 0, 240, 240);
			// Captured before connect.update() and the switch, so a proc change made anywhere this
			// frame is detected afterwards.
			this.oldproc = Main.proc;
			this.connectState = Main.connect.update();
			if (this.connectWait && (this.connectState == 1 || this.connectState == -1))
			{
				this.connectWait = false;
				this.connectLastResult = this.connectState;
				// Clears the key slots when a wait ends, so input held during the wait is not
				// acted on.
				Sys.key[0] = 0;
				Sys.key[1] = 0;
				Sys.key[2] = 0;
				Sys.key[3] = 0;
			}
			if (this.init)
			{
				Util.GC();
			}
			switch (Main.proc)
			{
			// Staged startup: stage 0 waits for connectState 1, stage 2 loads data, stage 3 shows
			// the logo, and stage 4 hands over to proc 2.
			case 0:
				if (Main.proc2 == 0)
				{
					if (this.connectState == 1)
					{
						Sys.setSoftLabel(0, -1);
						Sys.setSoftLabel(1, -1);
						Main.proc2++;
						Sys.setColor(10, 10, 10);
						Sys.fillRect(0, 0, 240, 240);
						// The second increment skips stage 1, going straight from 0 to 2.
						Main.proc2++;
					}
				}
				else if (Main.proc2 == 1)
				{
					if (!Sys.fadeflg)
					{
						Sys.setFade(-1000);
						Main.proc2++;
						this.logotime = Sys.currentTimeMillis();
					}
				}
				else if (Main.proc2 == 2)
				{
					if (!Sys.fadeflg)
					{
						// Loads both scratchpad areas into Work before allStoreData, Data.init and
						// map.init use them.
						Sys.readScratchpad(0, 0, Work.savedata, 10133);
						Sys.readScratchpad(2, 0, Work.autodata, 2534);
						Sys.allStoreData();
						Data.init();
						Main.map.init();
						// Seeds party, member and flag data, and its extra proc2 increment jumps
						// from 2 to 4, skipping the timed logo stage.
						if (Sys.LOGO_SKIP)
						{
							Main.menu.roma2_work_init();
							Main.menu.menu_type = 4;
							Main.menu.menu_io[1] = 0;
							Main.menu.menu_io[0] = 259;
							Main.menu._npc_set();
							Main.menu.menu_io[0] = 0;
							Main.menu._npc_set();
							Main.menu.menu_io[0] = 24;
							Main.menu._npc_set();
							Main.menu.menu_io[0] = 48;
							Main.menu._npc_set();
							Main.menu.menu_io[0] = 72;
							Main.menu._npc_set();
							Work.partydata[688] = 81;
							Work.partydata[689] = 82;
							Work.partydata[690] = 83;
							Work.partydata[691] = 80;
							Work.partydata[680] = 4096;
							Work.partydata[682] = 14359;
							Work.partydata[135] = 255;
							Work.partydata[136] = 255;
							Work.memberdata[0][14] = 500;
							Work.memberdata[0][16] = 500;
							Work.memberdata[0][18] = 99;
							Work.memberdata[0][19] = 99;
							Work.memberdata[0][20] = 99;
							Work.memberdata[0][21] = 99;
							Work.memberdata[0][22] = 100;
							Work.memberdata[0][23] = 100;
							Work.memberdata[0][61] = 230;
							Work.memberdata[0][62] = 79;
							Work.memberdata[0][63] = 87;
							Work.memberdata[0][64] = 137;
							Work.memberdata[0][65] = 158;
							Work.memberdata[0][69] = 151;
							Work.memberdata[0][70] = 208;
							Work.memberdata[0][71] = 124;
							Work.memberdata[0][72] = 230;
							Work.memberdata[0][77] = 0;
							Work.memberdata[0][31] = 50;
							Work.partydata[33] = 171;
							// Applies set_flag_atai(15) to each of the values 8 to 38 in
							// work_a[0].
							for (int i = 8; i < 39; i++)
							{
								Main.core.work_a[0] = i;
								Main.core.set_flag_atai(15);
							}
							Main.core.work_a[0] = 8;
							Main.core.set_flag_atai(14);
							Main.proc2++;
						}
						Main.proc2++;
					}
				}
				else if (Main.proc2 == 3)
				{
					// In debug, checkKey(1, 20) starts a 300 fade. Otherwise the fade starts 3000
					// ms after logotime.
					if (Sys.DEBUG && Sys.checkKey(1, 20))
					{
						Sys.setFade(300);
						Main.proc2++;
					}
					if (this.logotime + 3000L <= Sys.currentTimeMillis())
					{
						Sys.setFade(1000);
						Main.proc2++;
					}
				}
				else if (Main.proc2 == 4)
				{
					if (!Sys.fadeflg)
					{
						Sys.clearFade();
						Main.proc = 2;
					}
				}
				break;
			case 1:
				// Once no request(7) is pending, switches to proc 0 and issues request(1), which
				// stage 0 waits on.
				if (!this.connectWait)
				{
					Main.proc = 0;
					Main.connect.checkData();
					Main.connect.request(1);
				}
				break;
			case 2:
				// The whole game step, including input and sprite updates, is skipped on frames
				// where connectState is 2. Core.init runs only on state entry.
				if (this.connectState != 2)
				{
					InputManager.update();
					SpriteStudioManager.UpdateBefore();
					if (this.init)
					{
						Main.core.init();
					}
					Main.core.sync();
					SpriteStudioManager.UpdateAfter();
				}
				break;
			case 3:
				// Error state: checkKey(1, 20) sets end and nothing else.
				if (Sys.checkKey(1, 20))
				{
					this.end = true;
				}
				break;
			case 4:
				if (Sys.DEBUGMODE)
				{
					if (this.init)
					{
						RSDebug.init(this.retproc);
					}
					RSDebug.sync();
				}
				break;
			}
			// init is true only for the frame that follows a change.
			if (Main.proc != this.oldproc)
			{
				this.init = true;
			}
			else
			{
				this.init = false;
			}
			Sys.checkSoftLabel();
			Sound.store();
			Sys.syncMosaic();
			Sys.syncFade();
			Sys.syncVib();
			Main.connect.draw(this.g);
			SoundManager.Update();
			// Wraps at 16 bits, so 65535 + 1 becomes 0.
			Sys.counter = (Sys.counter + 1 & 65535);
			if (Sys.DEBUGMODE)
			{
				RSDebug.update();
				if (Main.timedisp && Sys.platform == 0)
				{
					this.g.setClip(0, 0, 240, 300);
					this.g.setColor(DGraphics.getColorOfRGB(0, 0, 0));
					this.g.drawString(string.Concat(new object[]
					{
						this.fps,
						" ",
						this.stime,
						" ",
						this.ptime
					}), 8, 253);
					// Position shown as gamen value / 16 + 7, wrapped to 0..63. Example: gamen_x
					// 160 gives 17.
					this.g.drawString(Convert.ToString(Main.map.mapno) + " " + Convert.ToString(Main.core.gamen_x / 16 + 7 & 63) + " " + Convert.ToString(Main.core.gamen_y / 16 + 7 & 63), 128, 253);
					this.g.drawString(string.Concat(new object[]
					{
						Convert.ToString(Main.map.maptbl.ads[0]),
						" ",
						Convert.ToString(Main.map.maptbl.ads[1]),
						" ",
						Convert.ToString(Main.map.maptbl.ads[2]),
						" ",
						Convert.ToString(Main.map.maptbl.ads[3]),
						" ",
						Convert.ToString(Main.map.maptbl.ads[4])
					}), 8, 269);
					this.g.drawString(string.Concat(new string[]
					{
						Convert.ToString(Main.core.map_tenkai_data[Main.core.man_map_adrs] & 255),
						" ",
						Convert.ToString(Main.core.map_tenkai_data[Main.core.man_map_adrs + 1] & 255),
						" ",
						Convert.ToString(Main.core.map_tenkai_data[Main.core.man_map_adrs + 3] & 255)
					}), 108, 269);
					this.g.drawString(string.Concat(new object[]
					{
						Convert.ToString(Main.core.map_tenkai_data2[Main.core.man_map_adrs] & 255),
						" ",
						Convert.ToString(Main.core.map_tenkai_data2[Main.core.man_map_adrs + 1] & 255),
						" ",
						Convert.ToString(Main.core.map_tenkai_data2[Main.core.man_map_adrs + 3] & 255),
						" ",
						Main.core.map_loop_flag
					}), 164, 269);
					this.g.drawString(string.Concat(new string[]
					{
						Convert.ToString((int)Work.io[44]),
						" ",
						Convert.ToString((int)Work.io[45]),
						" ",
						Convert.ToString((int)Work.io[48]),
						" ",
						Convert.ToString((int)Work.io[49]),
						" ",
						Convert.ToString((int)Work.io[50])
					}), 8, 285);
				}
				if (Sys.checkKey(1, 2))
				{
					Main.timedisp = !Main.timedisp;
				}
				if (Main.timedisp)
				{
					int num = Main.core.get_flag_atai(172);
					// num2 is 8 for the fixed 256 height. The overlay draws at origin 0, and the
					// origin is moved back down to num2 at the end.
					int num2 = (this.getHeight() - 240) / 2;
					this.g.setColor(DGraphics.getColorOfRGB(byte.MaxValue, byte.MaxValue, byte.MaxValue));
					// The band turns red on any frame where flag 172 differs from the value stored
					// at the last draw.
					if (num != this.aclog)
					{
						this.g.setColor(DGraphics.getColorOfRGB(byte.MaxValue, 0, 0));
					}
					Sys.cur_disp.setOrigin(0, 0);
					Sys.cur_disp.setClip(0, 0, 240, 240);
					this.g.fillRect(0, 0, 240, 32);
					this.g.setColor(DGraphics.getColorOfRGB(0, 0, 0));
					this.g.drawString(string.Concat(new object[]
					{
						this.fps,
						" ",
						this.stime,
						" ",
						this.ptime
					}), 4, 14);
					this.g.drawString("MAP:" + Convert.ToString(Main.map.mapno) + " " + Convert.ToString(Main.core.gamen_x / 16 + 7 & 63) + " " + Convert.ToString(Main.core.gamen_y / 16 + 7 & 63), 120, 14);
					this.g.drawString("FLG65:" + Convert.ToString(Main.core.get_flag_atai(101)), 0, 30);
					this.aclog = num;
					this.g.drawString("FLG AC:" + Convert.ToString(Main.core.get_flag_atai(172)), 50, 30);
					Sys.cur_disp.setOrigin(0, num2);
					Sys.cur_disp.setClip(0, 0, 240, 240);
				}
				this.t = (long)Sys.currentTimeMillis();
				// fps holds the number of frames counted in the last period of more than 1000 ms.
				if (this.t - this.ftime > 1000L)
				{
					this.ftime = this.t;
					this.fps = this.frame;
					this.frame = 0;
				}
				else
				{
					this.frame++;
				}
				// ptime is the wall time between debug frames, measured from the previous t.
				this.ptime = this.t - this.time;
			}
			// t is refreshed only in debug mode, so outside it time keeps the last debug value.
			this.time = this.t;
			this.g.unlock(true);
		}

		public void processEvent(int type, int param)
		{
		}

		public void paint(DGraphics g)
		{
		}

		private void initDisplay()
		{
		}
	}
}
