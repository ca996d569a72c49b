/* Stand-in for the sound card's beat detector (bpm.dll). BPM_GetRandomKey hands out a key and
 * BPM_SetRandomKey checks the answer Live computes from it; only after the right answer does
 * BPM_Start_Detection start a thread that beats at $LIVE_BPM (default 120): on each beat it calls
 * the beat callback with 1..4 and the spectrum callback with 12 BPM_sStat. BPM_Stop_Detection stops it. */
#include <pthread.h>
#include <stdlib.h>
#include <math.h>
#include <time.h>
#include <unistd.h>
#include "key.h"

typedef struct {
    unsigned int maxsample;
    unsigned short beat, bpm;
    unsigned int lastbeattime, samplesum, samplecount;
    unsigned short intervalledeclenchement;
    unsigned int bpmsum, bpmcount, sample, nbsamplesincelastbeat;
} BPM_sStat;

typedef void (*beat_callback)(char beat, short bpm, void *user);
typedef void (*spectrum_callback)(void *spectral_datas, BPM_sStat *stat, void *user);

static int key, key_is_right;
static volatile int running;
static pthread_t thread;
static beat_callback on_beat;
static spectrum_callback on_spectrum;
static void *user;

int BPM_GetRandomKey(void)
{
    srand((unsigned)time(NULL) ^ (unsigned)getpid());
    key = rand() & 0x7fffffff;
    key_is_right = 0;
    return key;
}

void BPM_SetRandomKey(int key2)
{
    key_is_right = key != 0 && key2 == answer(key);
}

static void *detect(void *argument)
{
    const char *text = getenv("LIVE_BPM");
    int bpm = text ? atoi(text) : 120, i;
    char beat = 0;
    BPM_sStat stat[12] = { { 0 } };
    if (bpm <= 0) bpm = 120;
    while (running) {
        struct timespec delay = { (60000 / bpm) / 1000, ((60000 / bpm) % 1000) * 1000000L };
        nanosleep(&delay, NULL);
        if (!running) break;
        beat = beat % 4 + 1;
        for (i = 0; i < 12; i++) {
            stat[i].sample = (unsigned)(300 + 250 * sin(beat + i));
            stat[i].maxsample = stat[i].sample + 50;
            stat[i].beat = beat == 1;
            stat[i].bpm = (unsigned short)bpm;
        }
        on_beat(beat, (short)bpm, user);
        on_spectrum(stat, stat, user);
    }
    return NULL;
}

void BPM_Start_Detection(beat_callback beat, spectrum_callback spectrum, void *form)
{
    if (!key_is_right || running) return;
    on_beat = beat;
    on_spectrum = spectrum;
    user = form;
    running = 1;
    pthread_create(&thread, NULL, detect, NULL);
}

void BPM_Stop_Detection(void)
{
    if (!running) return;
    running = 0;
    if (!pthread_equal(thread, pthread_self())) pthread_join(thread, NULL);
}
