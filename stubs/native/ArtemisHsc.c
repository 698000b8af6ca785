/*
 * Stand-in for the camera SDK's native ArtemisHsc.dll. The camera is a device that isn't here, so
 * this simulates one: device 0 is a 1392x1040 mono camera with a built-in 5-slot filter wheel, and
 * external filter wheel 0 is a 7-slot wheel. It has only the exports that the programs reach through
 * 021's ArtemisDLLWrapper (declared in 021_IxsalinCore/src/ArtemisDLL/ArtemisHscNative.cs), in those forms:
 * - functions on a handle return 0 (ArtemisError.OK) or an ArtemisError code;
 * - the Has/Can/Device queries return a one-byte bool;
 * - text is written into the caller's buffer, at most 40 bytes with the terminating zero;
 * - temperatures and cooling set points are in 1/100 degree C.
 * An exposure is ready once its time has passed on the wall clock. Its frame is the subframe
 * divided by the binning, and each pixel is BIAS + RATE * seconds (at most 65535) plus a small
 * fixed pattern. Cooling moves the sensor temperature toward the set point; a wheel reports that
 * it is moving for WHEEL_MOVE_SECONDS, then the slot asked for. One mutex guards all state.
 * Built by .ci/run into libArtemisHsc.so, the name Mono loads for DllImport("ArtemisHsc.dll").
 */
#include <math.h>
#include <pthread.h>
#include <stdbool.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>

/* ArtemisError */
#define OK 0
#define INVALID_PARAMETERS 1
#define NOT_CONNECTED 2
#define NOT_IMPLEMENTED 3
#define OPERATION_FAILED 5

/* ArtemisCameraState and ArtemisCameraConnectionState */
#define STATE_IDLE 0
#define STATE_EXPOSING 2
#define CONNECTION_CONNECTED 2
#define CONNECTION_UNKNOWN 5

#define API_VERSION 734
#define SENSOR_W 1392
#define SENSOR_H 1040
#define PIXEL_MICRONS 6.45f
#define MAX_BIN 4
#define BIAS 1000.0
#define RATE 10000.0 /* ADU per second of exposure */
#define TEXT_MAX 40

/* properties cameraflags: FIFO, external trigger, preview, subsample, shutter, guide port, filter wheel */
#define CAMERA_FLAGS (1 | 2 | 4 | 8 | 16 | 32 | 1024)
/* ArtemisCoolerFlags */
#define COOLER_HAS_COOLING 1
#define COOLER_CONTROLLABLE 2
#define COOLER_SET_POINT_COOLING 16
#define COOLER_WARMING 32
#define COOLER_ON 64
#define COOLER_SET_POINT_CONTROL 128
#define AMBIENT 2000.0       /* 20 C */
#define COOLING_RANGE 5000.0 /* full power holds 50 C below ambient */
#define COOLING_SECONDS 3.0  /* time constant of the temperature */
#define MAX_LEVEL 255

#define WHEEL_SLOTS 5
#define EFW_SLOTS 7
#define EFW_TYPE 2 /* ArtemisExternalFilterWheelType.EFW2 */
#define WHEEL_MOVE_SECONDS 0.3

#define EEPROM_SIZE 1024
#define INFINITY_EEP_SIZE 4000
#define MAX_COLUMNS 1024

struct properties {
    int protocol;
    int n_pixels_x;
    int n_pixels_y;
    float pixel_microns_x;
    float pixel_microns_y;
    int ccd_flags;
    int camera_flags;
    char description[40];
    char manufacturer[40];
};

struct wheel {
    int position;
    int target;
    double move_end;
};

struct camera {
    bool initialised;
    bool connected;
    int binx, biny;
    int subx, suby, subw, subh;
    bool exposing;
    double start, duration;
    bool ready;
    unsigned short *image;
    int image_x, image_y, image_w, image_h, image_binx, image_biny;
    float last_duration;
    char last_start[32];
    bool cooler_on, warming, power_mode;
    int set_point, power;
    double temperature, temperature_time;
    bool dark_mode, preview, auto_black, amplifier, amplifier_switched, high_priority, triggered;
    int precharge, processing;
    int gain[2], offset[2];
    bool fix_columns;
    int n_columns, columns[MAX_COLUMNS];
    unsigned char eeprom[EEPROM_SIZE];
    unsigned char infinity_eep[INFINITY_EEP_SIZE];
    bool shutter_open;
    float pid[3];
    int window_heater;
    int guide_port;
    double guide_end;
    struct wheel wheel;
    unsigned int wheel_acceleration, wheel_speed;
    unsigned short wheel_acceleration_count;
    void *fast_callback_ex;
};

struct efw {
    bool connected;
    struct wheel wheel;
};

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static struct camera camera;
static struct efw efw;
static bool allow_blank_cameras;

static double now(void)
{
    struct timespec t;
    clock_gettime(CLOCK_MONOTONIC, &t);
    return t.tv_sec + t.tv_nsec * 1e-9;
}

static void text(char *buffer, const char *value)
{
    size_t n = strlen(value);
    if (!buffer)
        return;
    if (n >= TEXT_MAX)
        n = TEXT_MAX - 1;
    memcpy(buffer, value, n);
    buffer[n] = 0;
}

/* The camera of a handle, or NULL when it isn't the connected camera. Call with the lock held. */
static struct camera *cam(void *handle)
{
    return handle == &camera && camera.connected ? &camera : NULL;
}

static struct efw *wheel_of(void *handle)
{
    return handle == &efw && efw.connected ? &efw : NULL;
}

static void initialise(struct camera *c)
{
    if (c->initialised)
        return;
    c->initialised = true;
    c->binx = c->biny = 1;
    c->subw = SENSOR_W;
    c->subh = SENSOR_H;
    c->last_duration = -1;
    strcpy(c->last_start, "1900-01-01 00:00:00.000");
    c->temperature = AMBIENT;
    c->temperature_time = now();
    c->gain[0] = c->gain[1] = 100;
    c->offset[0] = c->offset[1] = 10;
    c->pid[0] = 3.0f;
    c->wheel_acceleration = 1000;
    c->wheel_speed = 500;
    c->wheel_acceleration_count = 100;
    memset(c->eeprom, 0xff, sizeof c->eeprom);
    memset(c->infinity_eep, 0xff, sizeof c->infinity_eep);
}

/* Reads the frame out: its size follows the binning and subframe, its level the exposure time. */
static void read_out(struct camera *c)
{
    int w = c->subw / c->binx, h = c->subh / c->biny;
    unsigned short *image = realloc(c->image, (size_t)(w > 0 ? w : 1) * (h > 0 ? h : 1) * sizeof *image);
    double level = BIAS + RATE * c->duration;
    if (!image)
        return;
    c->image = image;
    for (int iy = 0; iy < h; iy++) {
        for (int ix = 0; ix < w; ix++) {
            int sx = c->subx + ix * c->binx, sy = c->suby + iy * c->biny;
            double value = level + (sx * 7 + sy * 13) % 32;
            image[iy * w + ix] = (unsigned short)(value > 65535 ? 65535 : value);
        }
    }
    c->image_x = c->subx;
    c->image_y = c->suby;
    c->image_w = w;
    c->image_h = h;
    c->image_binx = c->binx;
    c->image_biny = c->biny;
    c->exposing = false;
    c->ready = true;
}

static void update_exposure(struct camera *c)
{
    if (c->exposing && now() >= c->start + c->duration)
        read_out(c);
}

static int cooling_level(struct camera *c)
{
    if (!c->cooler_on)
        return 0;
    if (c->power_mode)
        return c->power;
    double level = (AMBIENT - c->temperature) * MAX_LEVEL / COOLING_RANGE;
    return level < 0 ? 0 : level > MAX_LEVEL ? MAX_LEVEL : (int)level;
}

static void update_cooling(struct camera *c)
{
    double t = now(), target = AMBIENT;
    if (c->cooler_on)
        target = c->power_mode ? AMBIENT - c->power * COOLING_RANGE / MAX_LEVEL : c->set_point;
    if (target < AMBIENT - COOLING_RANGE)
        target = AMBIENT - COOLING_RANGE;
    c->temperature += (target - c->temperature) * (1 - exp(-(t - c->temperature_time) / COOLING_SECONDS));
    c->temperature_time = t;
    if (c->warming && fabs(c->temperature - AMBIENT) < 50)
        c->warming = false;
}

static void update_wheel(struct wheel *w)
{
    if (w->position != w->target && now() >= w->move_end)
        w->position = w->target;
}

static int move_wheel(struct wheel *w, int target, int slots)
{
    if (target < 0 || target >= slots)
        return INVALID_PARAMETERS;
    update_wheel(w);
    if (target != w->position)
        w->move_end = now() + WHEEL_MOVE_SECONDS;
    w->target = target;
    return OK;
}

/* ---------------------------------------------------------------- versions and devices */

int ArtemisAPIVersion(void) { return API_VERSION; }
int ArtemisDLLVersion(void) { return API_VERSION; }
int ArtemisRefreshDevices(void) { return 1; }
bool ArtemisDevicePresent(int device) { return device == 0; }
bool ArtemisDeviceIsCamera(int device) { return device == 0; }
bool ArtemisDeviceHasFilterWheel(int device) { return device == 0; }

bool ArtemisDeviceName(int device, char *name)
{
    if (device != 0)
        return false;
    text(name, "Infinity");
    return true;
}

bool ArtemisDeviceSerial(int device, char *serial)
{
    if (device != 0)
        return false;
    text(serial, "1001");
    return true;
}

bool ArtemisDeviceGetVIDPID(int device, int *vid, int *pid)
{
    if (device != 0)
        return false;
    *vid = 8423;
    *pid = 57151;
    return true;
}

void ArtemisSetAllowBlankCameras(bool allow)
{
    pthread_mutex_lock(&lock);
    allow_blank_cameras = allow;
    pthread_mutex_unlock(&lock);
}

/* ---------------------------------------------------------------- connection */

/* Device -1 is the first camera present. */
void *ArtemisConnect(int device)
{
    if (device != 0 && device != -1)
        return NULL;
    pthread_mutex_lock(&lock);
    initialise(&camera);
    camera.connected = true;
    pthread_mutex_unlock(&lock);
    return &camera;
}

void *ArtemisQuickConnect(int device) { return ArtemisConnect(device); }

int ArtemisConnectionState(void *handle)
{
    pthread_mutex_lock(&lock);
    int state = cam(handle) ? CONNECTION_CONNECTED : CONNECTION_UNKNOWN;
    pthread_mutex_unlock(&lock);
    return state;
}

bool ArtemisIsConnected(void *handle)
{
    pthread_mutex_lock(&lock);
    bool connected = cam(handle) != NULL;
    pthread_mutex_unlock(&lock);
    return connected;
}

bool ArtemisDisconnect(void *handle)
{
    pthread_mutex_lock(&lock);
    struct camera *c = cam(handle);
    if (c) {
        c->connected = false;
        c->exposing = false;
    }
    pthread_mutex_unlock(&lock);
    return c != NULL;
}

bool ArtemisDisconnectAll(void)
{
    pthread_mutex_lock(&lock);
    camera.connected = false;
    camera.exposing = false;
    efw.connected = false;
    pthread_mutex_unlock(&lock);
    return true;
}

int ArtemisReconnect(void *handle)
{
    if (handle != &camera)
        return INVALID_PARAMETERS;
    pthread_mutex_lock(&lock);
    initialise(&camera);
    camera.connected = true;
    pthread_mutex_unlock(&lock);
    return OK;
}

/* Runs body on the connected camera c under the lock, or returns NOT_CONNECTED. */
#define WITH_CAMERA(handle, body)                \
    do {                                         \
        int result_ = OK;                        \
        pthread_mutex_lock(&lock);               \
        struct camera *c = cam(handle);          \
        if (!c)                                  \
            result_ = NOT_CONNECTED;             \
        else {                                   \
            body                                 \
        }                                        \
        pthread_mutex_unlock(&lock);             \
        return result_;                          \
    } while (0)

/* A bool query that is false when the camera isn't connected. */
#define CAMERA_QUERY(handle, expression)         \
    do {                                         \
        pthread_mutex_lock(&lock);               \
        struct camera *c = cam(handle);          \
        bool value_ = c && (expression);         \
        pthread_mutex_unlock(&lock);             \
        return value_;                           \
    } while (0)

/* ---------------------------------------------------------------- camera details */

int ArtemisAmplifier(void *h, bool isOn) { WITH_CAMERA(h, c->amplifier = isOn;); }
int ArtemisSetAmplifierSwitched(void *h, bool isOn) { WITH_CAMERA(h, c->amplifier_switched = isOn;); }
int ArtemisHighPriority(void *h, bool isOn) { WITH_CAMERA(h, c->high_priority = isOn;); }
int ArtemisCameraSerial(void *h, int *flags, int *serial) { WITH_CAMERA(h, *flags = 0; *serial = 1001;); }
int ArtemisCameraSerialEx(void *h, char *serial) { WITH_CAMERA(h, text(serial, "1001");); }

int ArtemisProperties(void *h, struct properties *p)
{
    WITH_CAMERA(h,
        memset(p, 0, sizeof *p);
        p->protocol = 1;
        p->n_pixels_x = SENSOR_W;
        p->n_pixels_y = SENSOR_H;
        p->pixel_microns_x = PIXEL_MICRONS;
        p->pixel_microns_y = PIXEL_MICRONS;
        p->ccd_flags = 0;
        p->camera_flags = CAMERA_FLAGS;
        strcpy(p->description, "Infinity");
        strcpy(p->manufacturer, "Ixsalin");
    );
}

/* colour type 1 is ArtemisColourType.ARTEMIS_COLOUR_NONE (mono) */
int ArtemisColourProperties(void *h, int *type, int *normalX, int *normalY, int *previewX, int *previewY)
{
    WITH_CAMERA(h, *type = 1; *normalX = *normalY = *previewX = *previewY = 0;);
}

int ArtemisCameraFamily(void *h) { (void)h; return 0; }
int ArtemisSensorName(void *h) { (void)h; return 0; }

/* ---------------------------------------------------------------- options, column repair, EEPROM */

bool ArtemisHasCameraSpecificOption(void *h, unsigned short id) { (void)id; CAMERA_QUERY(h, false); }

int ArtemisCameraSpecificOptionGetData(void *h, unsigned short id, unsigned char *data, int length, int *actual)
{
    (void)id; (void)data; (void)length;
    *actual = 0;
    WITH_CAMERA(h, result_ = NOT_IMPLEMENTED;);
}

int ArtemisCameraSpecificOptionSetData(void *h, unsigned short id, const unsigned char *data, int length)
{
    (void)id; (void)data; (void)length;
    WITH_CAMERA(h, result_ = NOT_IMPLEMENTED;);
}

int ArtemisGetColumnRepairColumns(void *h, int *columns, int max, int *n)
{
    *n = 0;
    WITH_CAMERA(h,
        *n = c->n_columns < max ? c->n_columns : max;
        memcpy(columns, c->columns, *n * sizeof *columns);
    );
}

int ArtemisSetColumnRepairColumns(void *h, int n, const int *columns)
{
    WITH_CAMERA(h,
        if (n < 0 || n > MAX_COLUMNS)
            result_ = INVALID_PARAMETERS;
        else {
            c->n_columns = n;
            memcpy(c->columns, columns, n * sizeof *columns);
        }
    );
}

int ArtemisClearColumnRepairColumns(void *h) { WITH_CAMERA(h, c->n_columns = 0;); }
int ArtemisSetColumnRepairFixColumns(void *h, bool fix) { WITH_CAMERA(h, c->fix_columns = fix;); }
int ArtemisGetColumnRepairFixColumns(void *h, int *fix) { *fix = 0; WITH_CAMERA(h, *fix = c->fix_columns;); }
int ArtemisGetColumnRepairCanFixColumns(void *h, int *canFix) { *canFix = 0; WITH_CAMERA(h, *canFix = 1;); }

bool ArtemisCanInteractWithEEPROM(void *h) { CAMERA_QUERY(h, true); }

int ArtemisWriteToEEPROM(void *h, int address, int length, const unsigned char *data)
{
    WITH_CAMERA(h,
        if (address < 0 || length < 0 || address + length > EEPROM_SIZE)
            result_ = INVALID_PARAMETERS;
        else
            memcpy(c->eeprom + address, data, length);
    );
}

int ArtemisReadFromEEPROM(void *h, int address, int length, unsigned char *data)
{
    WITH_CAMERA(h,
        if (address < 0 || length < 0 || address + length > EEPROM_SIZE)
            result_ = INVALID_PARAMETERS;
        else
            memcpy(data, c->eeprom + address, length);
    );
}

int ArtemisInfinityReadEEP(void *h, unsigned char *data, int length)
{
    WITH_CAMERA(h,
        if (length < 0 || length > INFINITY_EEP_SIZE)
            result_ = INVALID_PARAMETERS;
        else
            memcpy(data, c->infinity_eep, length);
    );
}

int ArtemisInfinityWriteEEP(void *h, const unsigned char *data, int length)
{
    WITH_CAMERA(h,
        if (length < 0 || length > INFINITY_EEP_SIZE)
            result_ = INVALID_PARAMETERS;
        else
            memcpy(c->infinity_eep, data, length);
    );
}

/* ---------------------------------------------------------------- exposure */

int ArtemisStartExposure(void *h, float seconds)
{
    WITH_CAMERA(h,
        if (!(seconds >= 0) || c->exposing)
            result_ = seconds >= 0 ? OPERATION_FAILED : INVALID_PARAMETERS;
        else {
            struct timespec t;
            struct tm utc;
            clock_gettime(CLOCK_REALTIME, &t);
            gmtime_r(&t.tv_sec, &utc);
            strftime(c->last_start, sizeof c->last_start, "%Y-%m-%d %H:%M:%S", &utc);
            snprintf(c->last_start + strlen(c->last_start), 5, ".%03d", (int)(t.tv_nsec / 1000000));
            c->ready = false;
            c->exposing = true;
            c->start = now();
            c->duration = seconds;
            c->last_duration = seconds;
        }
    );
}

int ArtemisStartExposureMS(void *h, int ms) { return ArtemisStartExposure(h, ms / 1000.0f); }
int ArtemisAbortExposure(void *h) { WITH_CAMERA(h, c->exposing = false;); }

/* Ends the exposure now and reads it out. */
int ArtemisStopExposure(void *h)
{
    WITH_CAMERA(h,
        if (c->exposing) {
            c->duration = now() - c->start;
            c->last_duration = (float)c->duration;
            read_out(c);
        }
    );
}

bool ArtemisImageReadyNET(void *h) { CAMERA_QUERY(h, (update_exposure(c), c->ready)); }
bool ArtemisImageFailed(void *h) { (void)h; return false; }

int ArtemisCameraState(void *h)
{
    pthread_mutex_lock(&lock);
    struct camera *c = cam(h);
    int state = STATE_IDLE;
    if (c) {
        update_exposure(c);
        state = c->exposing ? STATE_EXPOSING : STATE_IDLE;
    }
    pthread_mutex_unlock(&lock);
    return state;
}

float ArtemisExposureTimeRemaining(void *h)
{
    pthread_mutex_lock(&lock);
    struct camera *c = cam(h);
    double remaining = 0;
    if (c && c->exposing)
        remaining = c->start + c->duration - now();
    pthread_mutex_unlock(&lock);
    return remaining > 0 ? (float)remaining : 0;
}

int ArtemisDownloadPercent(void *h)
{
    pthread_mutex_lock(&lock);
    struct camera *c = cam(h);
    int percent = 0;
    if (c) {
        update_exposure(c);
        percent = c->ready ? 100 : 0;
    }
    pthread_mutex_unlock(&lock);
    return percent;
}

int ArtemisGetImageData(void *h, int *x, int *y, int *w, int *ht, int *binx, int *biny)
{
    *x = *y = *w = *ht = 0;
    *binx = *biny = 1;
    WITH_CAMERA(h,
        update_exposure(c);
        if (!c->image)
            result_ = OPERATION_FAILED;
        else {
            *x = c->image_x;
            *y = c->image_y;
            *w = c->image_w;
            *ht = c->image_h;
            *binx = c->image_binx;
            *biny = c->image_biny;
        }
    );
}

void *ArtemisImageBuffer(void *h)
{
    pthread_mutex_lock(&lock);
    struct camera *c = cam(h);
    void *image = NULL;
    if (c) {
        update_exposure(c);
        image = c->image;
    }
    pthread_mutex_unlock(&lock);
    return image;
}

float ArtemisLastExposureDuration(void *h)
{
    pthread_mutex_lock(&lock);
    struct camera *c = cam(h);
    float duration = c ? c->last_duration : -1;
    pthread_mutex_unlock(&lock);
    return duration;
}

int ArtemisLastStartTime(void *h, char *time) { WITH_CAMERA(h, text(time, c->last_start);); }
int ArtemisTriggeredExposure(void *h, bool isOn) { WITH_CAMERA(h, c->triggered = isOn;); }
int ArtemisPrechargeMode(void *h, int mode) { WITH_CAMERA(h, c->precharge = mode;); }
int ArtemisSetProcessing(void *h, int processing) { WITH_CAMERA(h, c->processing = processing;); }

int ArtemisGetProcessing(void *h)
{
    pthread_mutex_lock(&lock);
    struct camera *c = cam(h);
    int processing = c ? c->processing : 0;
    pthread_mutex_unlock(&lock);
    return processing;
}

/* ---------------------------------------------------------------- fast mode (not on this camera) */

bool ArtemisHasFastMode(void *h) { CAMERA_QUERY(h, false); }
int ArtemisStartFastExposure(void *h, int ms) { (void)ms; WITH_CAMERA(h, result_ = NOT_IMPLEMENTED;); }
int ArtemisSetFastCallbackEx(void *h, void *callback) { WITH_CAMERA(h, c->fast_callback_ex = callback;); }

/* ---------------------------------------------------------------- frame */

int ArtemisBin(void *h, int x, int y)
{
    WITH_CAMERA(h,
        if (x < 1 || y < 1 || x > MAX_BIN || y > MAX_BIN)
            result_ = INVALID_PARAMETERS;
        else {
            c->binx = x;
            c->biny = y;
        }
    );
}

int ArtemisGetBin(void *h, int *x, int *y) { *x = *y = 1; WITH_CAMERA(h, *x = c->binx; *y = c->biny;); }
int ArtemisGetMaxBin(void *h, int *x, int *y) { *x = *y = 1; WITH_CAMERA(h, *x = *y = MAX_BIN;); }

static bool subframe_fits(int x, int y, int w, int h)
{
    return x >= 0 && y >= 0 && w > 0 && h > 0 && x + w <= SENSOR_W && y + h <= SENSOR_H;
}

int ArtemisSubframe(void *h, int x, int y, int w, int ht)
{
    WITH_CAMERA(h,
        if (!subframe_fits(x, y, w, ht))
            result_ = INVALID_PARAMETERS;
        else {
            c->subx = x;
            c->suby = y;
            c->subw = w;
            c->subh = ht;
        }
    );
}

int ArtemisSetPreview(void *h, bool isOn) { WITH_CAMERA(h, c->preview = isOn;); }
int ArtemisSetDarkMode(void *h, bool isOn) { WITH_CAMERA(h, c->dark_mode = isOn;); }
bool ArtemisGetDarkMode(void *h) { CAMERA_QUERY(h, c->dark_mode); }
int ArtemisAutoAdjustBlackLevel(void *h, bool isOn) { WITH_CAMERA(h, c->auto_black = isOn;); }

/* ---------------------------------------------------------------- built-in filter wheel */

int ArtemisFilterWheelInfo(void *h, int *n, int *moving, int *current, int *target)
{
    *n = *moving = *current = *target = 0;
    WITH_CAMERA(h,
        update_wheel(&c->wheel);
        *n = WHEEL_SLOTS;
        *moving = c->wheel.position != c->wheel.target;
        *current = c->wheel.position;
        *target = c->wheel.target;
    );
}

int ArtemisFilterWheelMove(void *h, int target) { WITH_CAMERA(h, result_ = move_wheel(&c->wheel, target, WHEEL_SLOTS);); }
int ArtemisFilterWheelGetAcceleration(void *h, unsigned int *v) { *v = 0; WITH_CAMERA(h, *v = c->wheel_acceleration;); }
int ArtemisFilterWheelGetAccelerationCount(void *h, unsigned short *v) { *v = 0; WITH_CAMERA(h, *v = c->wheel_acceleration_count;); }
int ArtemisFilterWheelGetSpeed(void *h, unsigned int *v) { *v = 0; WITH_CAMERA(h, *v = c->wheel_speed;); }
int ArtemisFilterWheelSetAcceleration(void *h, unsigned int v) { WITH_CAMERA(h, c->wheel_acceleration = v;); }
int ArtemisFilterWheelSetAccelerationCount(void *h, unsigned short v) { WITH_CAMERA(h, c->wheel_acceleration_count = v;); }
int ArtemisFilterWheelSetSpeed(void *h, unsigned int v) { WITH_CAMERA(h, c->wheel_speed = v;); }

/* ---------------------------------------------------------------- external filter wheel */

bool ArtemisEFWIsPresent(int device) { return device == 0; }

void *ArtemisEFWConnect(int device)
{
    if (device != 0)
        return NULL;
    pthread_mutex_lock(&lock);
    efw.connected = true;
    pthread_mutex_unlock(&lock);
    return &efw;
}

/* Runs body on the connected wheel w under the lock, or returns NOT_CONNECTED. */
#define WITH_EFW(handle, body)                   \
    do {                                         \
        int result_ = OK;                        \
        pthread_mutex_lock(&lock);               \
        struct efw *w = wheel_of(handle);        \
        if (!w)                                  \
            result_ = NOT_CONNECTED;             \
        else {                                   \
            body                                 \
        }                                        \
        pthread_mutex_unlock(&lock);             \
        return result_;                          \
    } while (0)

int ArtemisEFWDisconnect(void *h) { WITH_EFW(h, w->connected = false;); }
int ArtemisEFWGetDetails(void *h, int *type, char *serial) { *type = 0; WITH_EFW(h, *type = EFW_TYPE; text(serial, "EFW0001");); }
int ArtemisEFWSetPosition(void *h, int position) { WITH_EFW(h, result_ = move_wheel(&w->wheel, position, EFW_SLOTS);); }

int ArtemisEFWNmrPosition(void *h)
{
    pthread_mutex_lock(&lock);
    int n = wheel_of(h) ? EFW_SLOTS : 0;
    pthread_mutex_unlock(&lock);
    return n;
}

int ArtemisEFWGetPosition(void *h, int *position, int *moving)
{
    *position = *moving = 0;
    WITH_EFW(h,
        update_wheel(&w->wheel);
        *position = w->wheel.position;
        *moving = w->wheel.position != w->wheel.target;
    );
}

/* ---------------------------------------------------------------- firmware, gain, guiding */

bool ArtemisCanUploadFirmware(void *h) { CAMERA_QUERY(h, false); }
int ArtemisUploadFirmware(void *h, const char *fileName) { (void)fileName; WITH_CAMERA(h, result_ = NOT_IMPLEMENTED;); }

bool ArtemisHasGain(void *h) { CAMERA_QUERY(h, true); }

int ArtemisGetGain(void *h, bool preview, int *gain, int *offset)
{
    *gain = *offset = 0;
    WITH_CAMERA(h, *gain = c->gain[preview ? 1 : 0]; *offset = c->offset[preview ? 1 : 0];);
}

int ArtemisSetGain(void *h, bool preview, int gain, int offset)
{
    WITH_CAMERA(h,
        if (gain < 0 || offset < 0)
            result_ = INVALID_PARAMETERS;
        else {
            c->gain[preview ? 1 : 0] = gain;
            c->offset[preview ? 1 : 0] = offset;
        }
    );
}

/* axis 0..3: north, south, east, west */
int ArtemisGuidePort(void *h, int nibble) { WITH_CAMERA(h, c->guide_port = nibble & 15;); }
int ArtemisGuide(void *h, int axis) { WITH_CAMERA(h, if (axis < 0 || axis > 3) result_ = INVALID_PARAMETERS; else c->guide_end = INFINITY;); }
int ArtemisStopGuiding(void *h) { WITH_CAMERA(h, c->guide_end = 0;); }

int ArtemisPulseGuide(void *h, int axis, int ms)
{
    WITH_CAMERA(h,
        if (axis < 0 || axis > 3 || ms < 0)
            result_ = INVALID_PARAMETERS;
        else
            c->guide_end = now() + ms / 1000.0;
    );
}

/* ---------------------------------------------------------------- overlapped exposure, precharge, shutter, voltage */

bool ArtemisHasOverlappedExposure(void *h, int *hasShort) { *hasShort = 0; CAMERA_QUERY(h, false); }
int ArtemisSetOverlappedNone(void *h) { WITH_CAMERA(h, result_ = NOT_IMPLEMENTED;); }
int ArtemisSetOverlappedMS(void *h, float ms) { (void)ms; WITH_CAMERA(h, result_ = NOT_IMPLEMENTED;); }
int ArtemisSetOverlappedLines(void *h, int lines) { (void)lines; WITH_CAMERA(h, result_ = NOT_IMPLEMENTED;); }
double ArtemisGetOverlappedGap(void *h) { (void)h; return 0; }

bool ArtemisHasPrechargeMonitor(void *h) { CAMERA_QUERY(h, false); }
int ArtemisGetPrecharge(void *h, int *voltage) { *voltage = 0; WITH_CAMERA(h, result_ = NOT_IMPLEMENTED;); }

bool ArtemisCanControlShutter(void *h) { CAMERA_QUERY(h, true); }
int ArtemisOpenShutter(void *h) { WITH_CAMERA(h, c->shutter_open = true;); }
int ArtemisCloseShutter(void *h) { WITH_CAMERA(h, c->shutter_open = false;); }
bool ArtemisCanSetShutterSpeed(void *h) { CAMERA_QUERY(h, false); }
int ArtemisSetShutterSpeed(void *h, int speed) { (void)speed; WITH_CAMERA(h, result_ = NOT_IMPLEMENTED;); }

bool ArtemisHasVoltageMonitor(void *h) { CAMERA_QUERY(h, false); }
int ArtemisGetVoltage(void *h, float *voltage) { *voltage = 0; WITH_CAMERA(h, result_ = NOT_IMPLEMENTED;); }

/* ---------------------------------------------------------------- temperature and cooling */

/* Sensor 0 gives the number of sensors; 1 is the sensor, 2 the heat sink. */
int ArtemisTemperatureSensorInfo(void *h, int sensor, int *temperature)
{
    *temperature = 0;
    WITH_CAMERA(h,
        update_cooling(c);
        if (sensor == 0)
            *temperature = 2;
        else if (sensor == 1)
            *temperature = (int)lround(c->temperature);
        else if (sensor == 2)
            *temperature = (int)AMBIENT + 4 * cooling_level(c);
        else
            result_ = INVALID_PARAMETERS;
    );
}

int ArtemisSetCooling(void *h, int setPoint)
{
    WITH_CAMERA(h,
        update_cooling(c);
        c->cooler_on = true;
        c->warming = false;
        c->power_mode = false;
        c->set_point = setPoint;
    );
}

int ArtemisSetFastCooling(void *h, int setPoint) { return ArtemisSetCooling(h, setPoint); }

int ArtemisSetCoolingPower(void *h, int power)
{
    WITH_CAMERA(h,
        if (power < 0 || power > MAX_LEVEL)
            result_ = INVALID_PARAMETERS;
        else {
            update_cooling(c);
            c->cooler_on = power > 0;
            c->warming = false;
            c->power_mode = true;
            c->power = power;
        }
    );
}

int ArtemisCoolerWarmUp(void *h)
{
    WITH_CAMERA(h,
        update_cooling(c);
        c->warming = c->cooler_on || c->warming;
        c->cooler_on = false;
    );
}

int ArtemisCoolingInfo(void *h, int *flags, int *level, int *minLevel, int *maxLevel, int *setPoint)
{
    *flags = *level = *minLevel = *maxLevel = *setPoint = 0;
    WITH_CAMERA(h,
        update_cooling(c);
        *flags = COOLER_HAS_COOLING | COOLER_CONTROLLABLE | COOLER_SET_POINT_COOLING;
        if (c->cooler_on)
            *flags |= COOLER_ON | (c->power_mode ? 0 : COOLER_SET_POINT_CONTROL);
        if (c->warming)
            *flags |= COOLER_WARMING;
        *level = cooling_level(c);
        *maxLevel = MAX_LEVEL;
        *setPoint = c->set_point;
    );
}

int ArtemisSetPID_P(void *h, float v) { WITH_CAMERA(h, c->pid[0] = v;); }
int ArtemisSetPID_I(void *h, float v) { WITH_CAMERA(h, c->pid[1] = v;); }
int ArtemisSetPID_D(void *h, float v) { WITH_CAMERA(h, c->pid[2] = v;); }
int ArtemisGetWindowHeaterPower(void *h, int *power) { *power = 0; WITH_CAMERA(h, *power = c->window_heater;); }

int ArtemisSetWindowHeaterPower(void *h, int power)
{
    WITH_CAMERA(h,
        if (power < 0 || power > 255)
            result_ = INVALID_PARAMETERS;
        else
            c->window_heater = power;
    );
}
