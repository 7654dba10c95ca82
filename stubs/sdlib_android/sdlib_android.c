/*
 * Stands in for the native sound library sdlib_android (SdLib over sound banks) that SdLibAPI.cs
 * reaches through [DllImport("sdlib_android")]. It makes no sound: it keeps the banks and sounds
 * the game creates (ids, playing, loop flag, time played) and answers every call from that state.
 * Only the entry points the game calls are here.
 *
 * A bank is the placeholder layout that tools/mksound.py writes (little-endian):
 *   0  char[4]  "SDSB"
 *   4  uint32   length of its one sound in milliseconds (silence)
 *   8  uint32   loop flag (1: the sound plays until stopped)
 * Any other data is taken as one sound of length 0, which ends as soon as it starts.
 */
#include <stdio.h>
#include <stdint.h>
#include <string.h>
#include <time.h>

#define MAX_BANK 256
#define MAX_SOUND 256

typedef struct {
	int id;           /* 0: free slot */
	uint32_t length;  /* ms */
	int loop;
} Bank;

typedef struct {
	int id;           /* 0: free slot */
	int bank;
	uint32_t length;
	int loop;
	int playing;
	double played;    /* ms played so far */
	double stop_at;   /* fade-out end (ms on the clock), 0: none */
	double last;      /* clock at the last update */
} Sound;

static int created;
static int suspended;
static int next_bank_id = 1;
static int next_sound_id = 1;
static Bank banks[MAX_BANK];
static Sound sounds[MAX_SOUND];

static double now_ms(void)
{
	struct timespec ts;
	clock_gettime(CLOCK_MONOTONIC, &ts);
	return ts.tv_sec * 1000.0 + ts.tv_nsec / 1000000.0;
}

/* Moves a sound's time on and frees it when it has ended. */
static void advance(Sound *s)
{
	double t = now_ms();
	if (s->playing && !suspended)
		s->played += t - s->last;
	s->last = t;
	if ((!s->loop && s->playing && s->played >= s->length) || (s->stop_at > 0 && t >= s->stop_at))
		s->id = 0;
}

static Sound *find_sound(int id)
{
	if (id <= 0) return NULL;
	for (int i = 0; i < MAX_SOUND; i++) {
		if (sounds[i].id == id) {
			advance(&sounds[i]);
			return sounds[i].id == id ? &sounds[i] : NULL;
		}
	}
	return NULL;
}

static Bank *find_bank(int id)
{
	if (id <= 0) return NULL;
	for (int i = 0; i < MAX_BANK; i++)
		if (banks[i].id == id) return &banks[i];
	return NULL;
}

static int add_bank(const unsigned char *head)
{
	if (!created) return 0;
	for (int i = 0; i < MAX_BANK; i++) {
		if (banks[i].id == 0) {
			banks[i].length = 0;
			banks[i].loop = 0;
			if (head != NULL && memcmp(head, "SDSB", 4) == 0) {
				banks[i].length = head[4] | head[5] << 8 | head[6] << 16 | (uint32_t)head[7] << 24;
				banks[i].loop = (head[8] | head[9] | head[10] | head[11]) != 0;
			}
			banks[i].id = next_bank_id++;
			return banks[i].id;
		}
	}
	return 0;
}

static int add_bank_from_file(const char *path)
{
	unsigned char head[12] = {0};
	FILE *f = fopen(path, "rb");
	if (f == NULL) return 0;
	size_t n = fread(head, 1, sizeof head, f);
	fclose(f);
	return add_bank(n == sizeof head ? head : NULL);
}

/* The banks and sounds start empty, and Release empties them again. */
int SdSoundSystem_Create(const char *config)
{
	(void)config;
	created = 1;
	return 0;
}

void SdSoundSystem_Release(void)
{
	memset(banks, 0, sizeof banks);
	memset(sounds, 0, sizeof sounds);
	suspended = 0;
	created = 0;
}

/* Suspend stops the clock of every sound; Resume starts it again. */
static int set_suspended(int on)
{
	for (int i = 0; i < MAX_SOUND; i++)
		if (sounds[i].id) advance(&sounds[i]);
	suspended = on;
	return 0;
}

int SdSoundSystem_Suspend(void)
{
	return set_suspended(1);
}

int SdSoundSystem_Resume(void)
{
	return set_suspended(0);
}

int SdSoundSystem_AddData(void *akb)
{
	if (akb == NULL) return 0;
	return add_bank((const unsigned char *)akb);
}

int SdSoundSystem_AddStreamDataFromPath(const char *akbpath)
{
	return akbpath == NULL ? 0 : add_bank_from_file(akbpath);
}

/* Removing a bank ends the sounds made from it. */
int SdSoundSystem_RemoveData(int bankID)
{
	Bank *b = find_bank(bankID);
	if (b == NULL) return -1;
	for (int i = 0; i < MAX_SOUND; i++)
		if (sounds[i].id && sounds[i].bank == bankID) sounds[i].id = 0;
	b->id = 0;
	return 0;
}

int SdSoundSystem_CreateSound(int bankID, int soundIndex)
{
	Bank *b = find_bank(bankID);
	if (b == NULL || soundIndex != 0) return 0;
	for (int i = 0; i < MAX_SOUND; i++) {
		if (sounds[i].id != 0)
			advance(&sounds[i]);
		if (sounds[i].id == 0) {
			Sound *s = &sounds[i];
			memset(s, 0, sizeof *s);
			s->bank = bankID;
			s->length = b->length;
			s->loop = b->loop;
			s->last = now_ms();
			s->id = next_sound_id++;
			return s->id;
		}
	}
	return 0;
}

int SdSoundSystem_SoundCtrl_Start(int soundID, int transTimeMSec)
{
	(void)transTimeMSec;
	Sound *s = find_sound(soundID);
	if (s == NULL) return -1;
	s->playing = 1;
	advance(s);
	return 0;
}

/* A stop with a fade time leaves the sound until the fade ends. */
void SdSoundSystem_SoundCtrl_Stop(int soundID, int transTimeMSec)
{
	Sound *s = find_sound(soundID);
	if (s == NULL) return;
	if (transTimeMSec > 0)
		s->stop_at = now_ms() + transTimeMSec;
	else
		s->id = 0;
}

int SdSoundSystem_SoundCtrl_IsExist(int soundID)
{
	return find_sound(soundID) != NULL;
}

/* Nothing is heard, so volume and pitch are not kept. */
void SdSoundSystem_SoundCtrl_SetVolume(int soundID, float volume, int transTimeMSec)
{
}

void SdSoundSystem_SoundCtrl_SetPitch(int soundID, float pitch, int transTimeMSec)
{
}

int SdSoundSystem_SetAssetManagerFromJava(void *assetMgr)
{
	return 0;
}
