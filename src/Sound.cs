/*
 * Turns numeric BGM and SE requests into SoundManager calls and keeps the bookkeeping in static
 * arrays. setBgm and setSe record the request, mark the matching slot busy for seven sync calls,
 * and look up the file name in CSoundData by the same number. stopBgm, stopSe and stopAll clear
 * these records and stop sound through SoundManager. sync, meant to run once per frame, advances a
 * volume fade and counts the busy markers down. Slot 0 serves BGM and slot 1 serves SE.
 */
using UnityEngine;

public class Sound
{
    public static Sound.Truck[] truck = null;

    public static int[] no = null;

    public static int max = 0;

    public static bool busy = false;

    public static int master_vol = 100;

    public static int fade_vol = 100;

    public static bool fadeflg = false;

    public static int fadecnt = 0;

    public static int fadestep = 0;

    /// <summary>
    /// Index 0 holds a pending BGM number or -1. Index 1 holds the last number passed to setBgm.
    /// Index 2 holds the number storeBgm handed to play when play did not return 0.
    /// </summary>
    public static int[] bgmwork = new int[3];

    /// <summary>
    /// Index 0 holds a pending SE number plus 51, or -1. Index 1 holds that request's priority,
    /// where the smaller value wins.
    /// </summary>
    public static int[] sework = new int[3];

    public static int bgmwait = 0;

    /// <summary>
    /// max becomes the number of trucks built before one lacks an audio object. Truck's constructor
    /// always creates one, so max is 2, and that count is returned.
    /// </summary>
    public static int init()
    {
        int num = 2;
        if (Sound.truck != null)
        {
            for (int i = 0; i < Sound.truck.Length; i++)
            {
                Sound.truck[i] = null;
            }
        }
        Sound.no = null;
        Sound.no = new int[num];
        Sound.truck = null;
        Sound.truck = new Sound.Truck[num];
        int j;
        for (j = 0; j < num; j++)
        {
            Sound.truck[j] = new Sound.Truck(j);
            if (Sound.truck[j].audio == null)
            {
                break;
            }
            Sound.no[j] = -1;
        }
        Sound.max = j;
        Sound.bgmwork[0] = -1;
        Sound.sework[0] = -1;
        Sound.bgmwork[1] = -1;
        Sound.bgmwork[2] = -1;
        Sound.sework[2] = -1;
        Sound.bgmwait = 0;
        Sound.clearFade();
        return j;
    }

    /// <summary>
    /// checkcnt drops by one per call and stops at 0. A value of 7 set by setBgm or setSe therefore
    /// keeps checkBgm or checkSe true for seven calls.
    /// </summary>
    public static void sync()
    {
        Sound.syncFade();
        for (int i = 0; i < Sound.max; i++)
        {
            Sound.truck[i].sync();
            Sound.truck[i].checkcnt--;
            if (Sound.truck[i].checkcnt < 0)
            {
                Sound.truck[i].checkcnt = 0;
            }
        }
    }

    /// <summary>
    /// v is the fade length in the same unit as Sys.frametime and must not be 0. A positive v fades
    /// out from 100000; a negative v fades in from 0. With frametime 50 and v 1000 the step is
    /// 5000: the syncFade here leaves 95000 (volume 95), the twentieth call reaches 0, and the next
    /// one drops below 0 and stops everything.
    /// </summary>
    public static void setFade(int v)
    {
        int frametime = Sys.frametime;
        Sound.fadestep = 100000 * frametime / v;
        Sound.fadecnt = ((v >= 0) ? 100000 : 0);
        Sound.fadeflg = true;
        Sound.syncFade();
    }

    public static void clearFade()
    {
        Sound.fade_vol = 100;
        Sound.fadeflg = false;
        Sound.fadecnt = 0;
        Sound.fadestep = 0;
    }

    /// <summary>
    /// fade_vol is fadecnt / 1000, so it stays in 0..100. A fade-in ends clamped at 100000, while a
    /// fade-out ends in stopAll with the volume reset to 100.
    /// </summary>
    public static void syncFade()
    {
        if (!Sound.fadeflg)
        {
            return;
        }
        Sound.fadecnt -= Sound.fadestep;
        if (Sound.fadecnt < 0)
        {
            Sound.fadeflg = false;
            Sound.fadecnt = 0;
            Sound.fade_vol = 100;
            Sound.stopAll();
            return;
        }
        if (Sound.fadecnt > 100000)
        {
            Sound.fadeflg = false;
            Sound.fadecnt = 100000;
        }
        Sound.fade_vol = Sound.fadecnt / 1000;
    }

    /// <summary>
    /// Returns the first slot whose playflg is positive and whose recorded number equals no, or -1
    /// if none matches.
    /// </summary>
    public static int check(int no)
    {
        for (int i = 0; i < Sound.max; i++)
        {
            if (Sound.truck[i].playflg > 0 && Sound.no[i] == no)
            {
                return i;
            }
        }
        return -1;
    }

    public static bool checkBgm()
    {
        return Sound.truck[0].checkcnt > 0 || Sound.bgmwork[0] > 0 || Sound.truck[0].playflg > 0;
    }

    public static bool checkSe()
    {
        return Sound.truck[1].checkcnt > 0 || Sound.sework[0] > 0 || Sound.truck[1].playflg > 0;
    }

    public static void store()
    {
        Sound.storeBgm();
        Sound.storeSe();
    }

    /// <summary>
    /// A positive bgmwait only counts down and skips the call. Otherwise the pending number is
    /// taken and cleared. If play returns 0, the number is put back to be retried on the next call;
    /// any other result stores it in bgmwork[2].
    /// </summary>
    public static void storeBgm()
    {
        if (Sound.bgmwait > 0)
        {
            Sound.bgmwait--;
            return;
        }
        int no = Sound.bgmwork[0];
        Sound.bgmwork[0] = -1;
        if (no < 0)
        {
            return;
        }
        bool lp;
        // Looping applies only to numbers 1..50 and 110 and above, and only when the last
        // requested BGM is not one of the listed numbers. For example, no 16 with bgmwork[1] 16
        // loops, and with bgmwork[1] 2 it does not; 0 and 51..109 never loop.
        if ((no < 51 && no != 0) || no >= 110)
        {
            lp = (Sound.bgmwork[1] != 2 && Sound.bgmwork[1] != 20 && Sound.bgmwork[1] != 28 && Sound.bgmwork[1] != 37 && Sound.bgmwork[1] != 39 && Sound.bgmwork[1] != 41 && Sound.bgmwork[1] != 42 && Sound.bgmwork[1] != 44 && Sound.bgmwork[1] != 45 && Sound.bgmwork[1] != 46 && Sound.bgmwork[1] != 50);
        }
        else
        {
            lp = false;
        }
        if (Sound.play(no, 2, 0, lp) == 0)
        {
            Sound.bgmwork[0] = no;
        }
        else
        {
            Sound.bgmwork[2] = no;
        }
    }

    public static void storeSe()
    {
        int truck_no = 1;
        int no = Sound.sework[0];
        Sound.sework[0] = -1;
        if (no < 0)
        {
            return;
        }
        // A pending SE plays only if the slot is idle or the slot's own pri is at least the
        // request's. On a 0 result it stays pending.
        if (Sound.truck[truck_no].playflg <= 0 || Sound.truck[truck_no].pri >= Sound.sework[1])
        {
            if (Sound.play(no, Sound.sework[1], truck_no, false) == 0)
            {
                Sound.sework[0] = no;
            }
        }
    }

    /// <summary>
    /// 255 stops BGM. Asking for the number that is already active only cancels a running fade and
    /// never restarts the track. Any other number clears the fade and starts through setBgm.
    /// </summary>
    public static void setBgm2(int no)
    {
        if (no == 255)
        {
            Sound.stopBgm();
            return;
        }
        if (Sound.checkBgm() && Sound.bgmwork[1] == no)
        {
            if (Sound.fadeflg)
            {
                Sound.clearFade();
                return;
            }
        }
        else
        {
            Sound.clearFade();
            Sound.setBgm(no);
        }
    }

    public static void setBgm(int no)
    {
        Debug.Log(string.Concat(new object[]
        {
            "setBgm ",
            no,
            " ",
            Sys.counter,
            " ",
            Sound.bgmwait
        }));
        if (no < 0)
        {
            Sound.stopBgm();
            return;
        }
        // The number is recorded before the 255 check, so bgmwork[1] can hold 255 after a stop.
        Sound.bgmwork[1] = no;
        if (no == 255)
        {
            Sound.stopBgm();
            return;
        }
        Sound.truck[0].checkcnt = 7;
        Sound.bgmwork[0] = no;
        // no indexes BGMFileName directly, so it must be below that array's length.
        SoundManager.PlayBGM(CSoundData.BGMFileName[no]);
    }

    public static void stopBgm()
    {
        Sound.bgmwait = 0;
        Sound.truck[0].stop();
        Sound.bgmwork[0] = -1;
        SoundManager.StopBGM();
    }

    public static void setSe(int no, int pri)
    {
        // SE 39 also stops BGM when the last requested BGM number is 17 or 30.
        if (no == 39)
        {
            if (Sound.bgmwork[1] == 17 || Sound.bgmwork[1] == 30)
            {
                Sound.stopBgm();
            }
        }
        if (no < 0 || no == 255)
        {
            Sound.stopSe();
            return;
        }
        Debug.Log(string.Concat(new object[]
        {
            "setSe ",
            no,
            "(",
            Data.sound_tbl[no],
            ")"
        }));
        if (no == 255)
        {
            Sound.stopSe();
            return;
        }
        // A new request replaces a pending one only if its pri is not larger; a pending pri 3
        // keeps its place against a new pri 5. SoundManager.PlaySE below is called in either case.
        if (Sound.sework[0] < 0 || Sound.sework[1] >= pri)
        {
            Sound.truck[1].checkcnt = 7;
            Sound.sework[0] = no + 51;
            Sound.sework[1] = pri;
        }
        SoundManager.PlaySE(CSoundData.SEFileName[no]);
    }

    public static void stopSe()
    {
        Debug.Log("stopSe ");
        Sound.truck[1].stop();
        Sound.sework[0] = -1;
        SoundManager.StopSE();
    }

    public static int play(int no, int pri, int truckno, bool flg)
    {
        return 1;
    }

    /// <summary>
    /// syncFade calls this when a fade-out finishes. Pending work is cleared, so nothing queued
    /// restarts after the fade.
    /// </summary>
    public static void stopAll()
    {
        for (int i = 0; i < Sound.max; i++)
        {
            Sound.truck[i].stop();
        }
        Sound.bgmwork[0] = -1;
        Sound.sework[0] = -1;
        Sound.bgmwait = 0;
        SoundManager.StopBGM();
        SoundManager.StopSE();
    }

    public static void resume()
    {
    }

    public class Truck
    {
        public Truck(int no)
        {
            this.truckno = no;
            this.audio = new Sound.Truck.AudioPresenter();
        }

        public bool @set(MediaSound s, bool flg)
        {
            return false;
        }

        public void volume(int v)
        {
        }

        public void priority(int p)
        {
        }

        public bool play(int n, MediaSound s, bool flg, int counter)
        {
            return false;
        }

        public bool play(int n, MediaSound s, bool flg)
        {
            return this.play(n, s, flg, 0);
        }

        public void play0(int counter)
        {
        }

        public void stop()
        {
        }

        public void stop0()
        {
        }

        public void sync()
        {
        }

        public void mediaAction(MediaPresenter source, int type, int param)
        {
        }

        public Sound.Truck.AudioPresenter audio;

        private MediaSound sound;

        public int truckno;

        public int playflg;

        public bool loopflg;

        public int count;

        public int checkcnt;

        public int vol = 100;

        public int pri = 5;

        public int datano = -1;

        public class AudioPresenter
        {
            public AudioPresenter()
            {
            }
        }
    }
}
