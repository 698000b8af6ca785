/*
 * Stand-in for the native camera-service core ArtemisHscService.Core.dll, which is a device-side
 * server that is not available here. It only keeps the two exports' contract that 001's service
 * relies on: StartArtemisHSCService blocks the calling thread until StopArtemisHSCService is called.
 * Built by .ci/run into libArtemisHscService.Core.so, the name Mono loads for that DllImport.
 */
#include <pthread.h>

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static pthread_cond_t stopped_changed = PTHREAD_COND_INITIALIZER;
static int stop_requested = 0;

void StartArtemisHSCService(int isService)
{
    (void)isService;
    pthread_mutex_lock(&lock);
    while (!stop_requested)
        pthread_cond_wait(&stopped_changed, &lock);
    stop_requested = 0;
    pthread_mutex_unlock(&lock);
}

void StopArtemisHSCService(void)
{
    pthread_mutex_lock(&lock);
    stop_requested = 1;
    pthread_cond_broadcast(&stopped_changed);
    pthread_mutex_unlock(&lock);
}
