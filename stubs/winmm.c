/* Stand-in for the Windows multimedia timer (winmm timeSetEvent, timeKillEvent):
 * a real periodic timer, a thread that calls the callback every delay ms with the event id it returned. */
#include <pthread.h>
#include <stdlib.h>
#include <time.h>

typedef void (*timer_callback)(int id, int msg, void *user, int dw1, int dw2);

typedef struct timer {
    int id, delay, periodic;
    volatile int killed;
    timer_callback callback;
    void *user;
    pthread_t thread;
    struct timer *next;
} timer_t_;

static timer_t_ *timers;
static int last_id;
static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;

static void *run(void *argument)
{
    timer_t_ *timer = argument;
    struct timespec delay = { timer->delay / 1000, (timer->delay % 1000) * 1000000L };
    do {
        nanosleep(&delay, NULL);
        if (!timer->killed) timer->callback(timer->id, 0, timer->user, 0, 0);
    } while (timer->periodic && !timer->killed);
    return NULL;
}

int timeSetEvent(int delay, int resolution, timer_callback callback, void *user, int type)
{
    timer_t_ *timer = calloc(1, sizeof *timer);
    timer->delay = delay > 0 ? delay : 1;
    timer->periodic = type & 1;
    timer->callback = callback;
    timer->user = user;
    pthread_mutex_lock(&lock);
    timer->id = ++last_id;
    timer->next = timers;
    timers = timer;
    pthread_mutex_unlock(&lock);
    if (pthread_create(&timer->thread, NULL, run, timer)) return 0;
    return timer->id;
}

int timeKillEvent(int id)
{
    timer_t_ *timer;
    pthread_mutex_lock(&lock);
    for (timer = timers; timer && timer->id != id; timer = timer->next);
    pthread_mutex_unlock(&lock);
    if (!timer || timer->killed) return 97; /* MMSYSERR_INVALPARAM */
    timer->killed = 1;
    if (!pthread_equal(timer->thread, pthread_self())) pthread_join(timer->thread, NULL);
    return 0;
}
