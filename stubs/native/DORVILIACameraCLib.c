/*
 * Stand-in for the camera SDK's native library DORVILIACameraCLib.dll, simulating a device that
 * isn't here: one cooled monochrome camera with an internal filter wheel, a shutter and a guide port.
 * Only the exports QSIDLLWrapper (021 DORVILIA/QSIDLLWrapper.cs) calls are present, with the
 * signatures of 021 DORVILIA/QSIPInvoke.cs. Every call returns 0 on success, a positive code otherwise.
 * C# bool parameters arrive as 4-byte ints, enums as ints.
 *
 * The simulated camera: sensor 1392x1040, 6.45 um pixels, binning up to 4x4. An exposure freezes the
 * binning and subframe (StartX/StartY/NumX/NumY in binned pixels), becomes ready when its time has
 * passed on the wall clock, and reads out NumX*NumY pixels of level
 *     bias + rate * seconds * binX * binY   (rate: light or dark frame)
 * plus a small pattern fixed to the sensor position, clamped to 65535. The CCD temperature moves
 * exponentially toward the set point (cooler on) or the ambient temperature (cooler off).
 * Built by .ci/run into libDORVILIACameraCLib.so, the name Mono loads for that DllImport.
 */
#include <math.h>
#include <pthread.h>
#include <stdint.h>
#include <string.h>
#include <time.h>

#define OK 0
#define ERR_INVALID_HANDLE 1
#define ERR_NOT_CONNECTED 2
#define ERR_INVALID_VALUE 3
#define ERR_NO_CAMERA 4
#define ERR_BUSY 5
#define ERR_NOT_READY 6
#define ERR_BUFFER 7

#define MAX_HANDLES 32
#define SERIAL_LENGTH 16 /* DORVILIA_LENGTH_SERIAL_NUMBER, terminator included */

#define SENSOR_W 1392
#define SENSOR_H 1040
#define PIXEL_UM 6.45
#define MAX_BIN 4
#define BIAS 1000.0
#define LIGHT_RATE 1000.0 /* ADU per second per unbinned pixel */
#define DARK_RATE 5.0
#define AMBIENT 20.0
#define MAX_DELTA 45.0 /* deepest cooling below ambient */
#define FILTERS 5
#define FILTER_STEP_SECONDS 0.4
#define MAX_MASK 64

static const char *camera_serial = "SIM00001";
static const char *camera_model = "Simulated CCD";
static const char *camera_description = "Simulated 1392x1040 cooled CCD camera (stand-in)";

enum { STATE_IDLE = 0, STATE_EXPOSING = 2 };

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;

struct handle_state {
    int used;
    int connected;
    char serial[SERIAL_LENGTH];
    void *callback;
};
static struct handle_state handles[MAX_HANDLES];

static struct {
    int connections;
    int bin_x, bin_y, start_x, start_y, num_x, num_y;
    /* exposure */
    int exposing, image_ready, light;
    double exp_start, exp_seconds;
    int f_bin_x, f_bin_y, f_start_x, f_start_y, f_num_x, f_num_y;
    /* cooling */
    int cooler_on, fast_cooling, warming_up;
    double setpoint, ccd_temp, temp_time;
    /* filter wheel */
    int fw_pos, fw_target, fw_moving;
    double fw_arrival;
    /* options */
    int shutter_open, led, sound, fan, gain_mode, shutter_priority, anti_bloom, flush, readout;
    int mask_pixels, dew_heater;
    uint16_t gain, offset;
    int mask_count, mask_x[MAX_MASK], mask_y[MAX_MASK];
} cam = {
    .setpoint = 0.0, .ccd_temp = AMBIENT, .fan = 2, .flush = 2, .gain = 100, .offset = 240,
    .led = 1, .sound = 1,
};

static double now_seconds(void)
{
    struct timespec ts;
    clock_gettime(CLOCK_MONOTONIC, &ts);
    return ts.tv_sec + ts.tv_nsec / 1e9;
}

/* Brings the time-driven state (exposure, temperature, filter wheel) up to now. */
static void advance(void)
{
    double now = now_seconds();
    if (cam.exposing && now - cam.exp_start >= cam.exp_seconds) {
        cam.exposing = 0;
        cam.image_ready = 1;
    }
    if (cam.fw_moving && now >= cam.fw_arrival) {
        cam.fw_moving = 0;
        cam.fw_pos = cam.fw_target;
    }
    if (cam.temp_time == 0.0)
        cam.temp_time = now;
    double dt = now - cam.temp_time;
    cam.temp_time = now;
    double target = AMBIENT, tau = 30.0;
    if (cam.cooler_on && !cam.warming_up) {
        target = cam.setpoint > AMBIENT - MAX_DELTA ? cam.setpoint : AMBIENT - MAX_DELTA;
        tau = cam.fast_cooling ? 8.0 : 20.0;
    }
    cam.ccd_temp = target + (cam.ccd_temp - target) * exp(-dt / tau);
    if (cam.warming_up && cam.ccd_temp >= AMBIENT - 0.5) {
        cam.warming_up = 0;
        cam.cooler_on = 0;
    }
}

static struct handle_state *find(uint32_t handle)
{
    if (handle < 1 || handle > MAX_HANDLES || !handles[handle - 1].used)
        return NULL;
    return &handles[handle - 1];
}

/* Locks and checks the handle is connected; on success the caller must unlock. */
static int begin(uint32_t handle)
{
    pthread_mutex_lock(&lock);
    struct handle_state *h = find(handle);
    int r = !h ? ERR_INVALID_HANDLE : !h->connected ? ERR_NOT_CONNECTED : OK;
    if (r != OK)
        pthread_mutex_unlock(&lock);
    else
        advance();
    return r;
}

static int end(int r)
{
    pthread_mutex_unlock(&lock);
    return r;
}

static void copy_string(char *buffer, int length, const char *s)
{
    if (!buffer || length <= 0)
        return;
    strncpy(buffer, s, length - 1);
    buffer[length - 1] = '\0';
}

/* Getters and setters of one int of the camera state. */
#define GET_INT(name, field) \
    int DORVILIA_##name(uint32_t handle, int32_t *value) \
    { \
        int r = begin(handle); \
        if (r != OK) return r; \
        *value = (field); \
        return end(OK); \
    }
#define SET_INT(name, field, lo, hi) \
    int DORVILIA_##name(uint32_t handle, int32_t value) \
    { \
        int r = begin(handle); \
        if (r != OK) return r; \
        if (value < (lo) || value > (hi)) return end(ERR_INVALID_VALUE); \
        (field) = value; \
        return end(OK); \
    }

/* ---- handles, enumeration, connection ---- */

int DORVILIA_CreateHandle(uint32_t *handle)
{
    pthread_mutex_lock(&lock);
    for (int i = 0; i < MAX_HANDLES; i++) {
        if (!handles[i].used) {
            memset(&handles[i], 0, sizeof handles[i]);
            handles[i].used = 1;
            *handle = (uint32_t)(i + 1);
            return end(OK);
        }
    }
    *handle = 0;
    return end(ERR_INVALID_HANDLE);
}

static void disconnect(struct handle_state *h)
{
    if (h->connected) {
        h->connected = 0;
        cam.connections--;
    }
}

int DORVILIA_ReleaseHandle(uint32_t handle)
{
    pthread_mutex_lock(&lock);
    struct handle_state *h = find(handle);
    if (!h)
        return end(ERR_INVALID_HANDLE);
    disconnect(h);
    h->used = 0;
    return end(OK);
}

void DORVILIA_Shutdown(void)
{
    pthread_mutex_lock(&lock);
    for (int i = 0; i < MAX_HANDLES; i++) {
        disconnect(&handles[i]);
        handles[i].used = 0;
    }
    cam.exposing = 0;
    pthread_mutex_unlock(&lock);
}

int DORVILIA_AvailableCameraCount(uint32_t handle, int32_t *count)
{
    pthread_mutex_lock(&lock);
    if (!find(handle))
        return end(ERR_INVALID_HANDLE);
    *count = 1;
    return end(OK);
}

/* list: listLength pointers to the caller's buffers of SERIAL_LENGTH bytes, filled with the serials
 * ("" past the cameras found). */
int DORVILIA_AvailableCameraList(uint32_t handle, char **list, int32_t listLength)
{
    pthread_mutex_lock(&lock);
    if (!find(handle))
        return end(ERR_INVALID_HANDLE);
    if (!list || listLength < 1)
        return end(ERR_BUFFER);
    for (int i = 0; i < listLength; i++)
        copy_string(list[i], SERIAL_LENGTH, i == 0 ? camera_serial : "");
    return end(OK);
}

int DORVILIA_SetSerialNumber(uint32_t handle, const char *serial, int32_t length)
{
    pthread_mutex_lock(&lock);
    struct handle_state *h = find(handle);
    if (!h)
        return end(ERR_INVALID_HANDLE);
    if (h->connected)
        return end(ERR_BUSY);
    int n = length < SERIAL_LENGTH ? length : SERIAL_LENGTH;
    copy_string(h->serial, n > 0 ? n : 1, serial ? serial : "");
    return end(OK);
}

/* An empty serial selects the first camera. */
int DORVILIA_Connect(uint32_t handle)
{
    pthread_mutex_lock(&lock);
    struct handle_state *h = find(handle);
    if (!h)
        return end(ERR_INVALID_HANDLE);
    if (h->serial[0] != '\0' && strcmp(h->serial, camera_serial) != 0)
        return end(ERR_NO_CAMERA);
    if (h->connected)
        return end(OK);
    h->connected = 1;
    if (cam.connections++ == 0 && !cam.exposing) {
        cam.bin_x = cam.bin_y = 1;
        cam.start_x = cam.start_y = 0;
        cam.num_x = SENSOR_W;
        cam.num_y = SENSOR_H;
    }
    return end(OK);
}

int DORVILIA_Disconnect(uint32_t handle)
{
    pthread_mutex_lock(&lock);
    struct handle_state *h = find(handle);
    if (!h)
        return end(ERR_INVALID_HANDLE);
    disconnect(h);
    return end(OK);
}

int DORVILIA_GetConnectedState(uint32_t handle, int32_t *value)
{
    pthread_mutex_lock(&lock);
    struct handle_state *h = find(handle);
    if (!h)
        return end(ERR_INVALID_HANDLE);
    *value = h->connected;
    return end(OK);
}

int DORVILIA_SetCallback(uint32_t handle, void *callback)
{
    pthread_mutex_lock(&lock);
    struct handle_state *h = find(handle);
    if (!h)
        return end(ERR_INVALID_HANDLE);
    h->callback = callback; /* only the fast-readout stream of other models would call it */
    return end(OK);
}

/* ---- identity and properties ---- */

static int get_string(uint32_t handle, char *buffer, int32_t length, const char *s)
{
    int r = begin(handle);
    if (r != OK)
        return r;
    if (!buffer || length < 1)
        return end(ERR_BUFFER);
    copy_string(buffer, length, s);
    return end(OK);
}

int DORVILIA_GetSerialNumber(uint32_t handle, char *buffer, int32_t length)
{
    return get_string(handle, buffer, length, camera_serial);
}

int DORVILIA_GetModelName(uint32_t handle, char *buffer, int32_t length)
{
    return get_string(handle, buffer, length, camera_model);
}

int DORVILIA_GetDescription(uint32_t handle, char *buffer, int32_t length)
{
    return get_string(handle, buffer, length, camera_description);
}

GET_INT(GetImageSizeX, SENSOR_W)
GET_INT(GetImageSizeY, SENSOR_H)
GET_INT(GetMaxBinX, MAX_BIN)
GET_INT(GetMaxBinY, MAX_BIN)

int DORVILIA_GetPixelSizeX(uint32_t handle, double *value)
{
    int r = begin(handle);
    if (r != OK) return r;
    *value = PIXEL_UM;
    return end(OK);
}

int DORVILIA_GetPixelSizeY(uint32_t handle, double *value)
{
    return DORVILIA_GetPixelSizeX(handle, value);
}

GET_INT(GetHasFilterWheel, 1)
GET_INT(GetHasShutter, 1)
GET_INT(GetCanPulseGuide, 1)
GET_INT(GetCanSetCCDTemperature, 1)
GET_INT(GetCanGetCoolerPower, 1)

/* ---- binning and subframe (binned pixels; checked against the sensor at StartExposure) ---- */

GET_INT(GetBinX, cam.bin_x)
GET_INT(GetBinY, cam.bin_y)
SET_INT(SetBinX, cam.bin_x, 1, MAX_BIN)
SET_INT(SetBinY, cam.bin_y, 1, MAX_BIN)
GET_INT(GetImageStartX, cam.start_x)
GET_INT(GetImageStartY, cam.start_y)
SET_INT(SetImageStartX, cam.start_x, 0, SENSOR_W - 1)
SET_INT(SetImageStartY, cam.start_y, 0, SENSOR_H - 1)
GET_INT(GetImageNumX, cam.num_x)
GET_INT(GetImageNumY, cam.num_y)
SET_INT(SetImageNumX, cam.num_x, 1, SENSOR_W)
SET_INT(SetImageNumY, cam.num_y, 1, SENSOR_H)

/* ---- exposure ---- */

int DORVILIA_StartExposure(uint32_t handle, double duration, int32_t light)
{
    int r = begin(handle);
    if (r != OK) return r;
    if (cam.exposing)
        return end(ERR_BUSY);
    if (duration < 0.0 || (cam.start_x + cam.num_x) * cam.bin_x > SENSOR_W
        || (cam.start_y + cam.num_y) * cam.bin_y > SENSOR_H)
        return end(ERR_INVALID_VALUE);
    cam.f_bin_x = cam.bin_x;
    cam.f_bin_y = cam.bin_y;
    cam.f_start_x = cam.start_x;
    cam.f_start_y = cam.start_y;
    cam.f_num_x = cam.num_x;
    cam.f_num_y = cam.num_y;
    cam.light = light != 0;
    cam.exp_seconds = duration;
    cam.exp_start = now_seconds();
    cam.image_ready = 0;
    cam.exposing = 1;
    return end(OK);
}

int DORVILIA_AbortExposure(uint32_t handle)
{
    int r = begin(handle);
    if (r != OK) return r;
    cam.exposing = 0;
    cam.image_ready = 0;
    return end(OK);
}

GET_INT(GetImageReady, cam.image_ready)
GET_INT(GetCameraState, cam.exposing ? STATE_EXPOSING : STATE_IDLE)

int DORVILIA_ReadImage(uint32_t handle, uint16_t *buffer, int32_t length)
{
    int r = begin(handle);
    if (r != OK) return r;
    if (!cam.image_ready)
        return end(ERR_NOT_READY);
    int w = cam.f_num_x, h = cam.f_num_y;
    if (!buffer || length < w * h)
        return end(ERR_BUFFER);
    double rate = cam.light ? LIGHT_RATE : DARK_RATE;
    double level = BIAS + rate * cam.exp_seconds * cam.f_bin_x * cam.f_bin_y;
    for (int y = 0; y < h; y++) {
        int sy = (cam.f_start_y + y) * cam.f_bin_y;
        for (int x = 0; x < w; x++) {
            int sx = (cam.f_start_x + x) * cam.f_bin_x;
            double v = level + (sx * 7 + sy * 13) % 16;
            buffer[y * w + x] = (uint16_t)(v > 65535.0 ? 65535.0 : v);
        }
    }
    return end(OK);
}

/* ---- cooling ---- */

int DORVILIA_GetCCDTemperature(uint32_t handle, double *value)
{
    int r = begin(handle);
    if (r != OK) return r;
    *value = cam.ccd_temp;
    return end(OK);
}

int DORVILIA_GetCCDTemperatureSetpoint(uint32_t handle, double *value)
{
    int r = begin(handle);
    if (r != OK) return r;
    *value = cam.setpoint;
    return end(OK);
}

int DORVILIA_SetCCDTemperatureSetpoint(uint32_t handle, double value)
{
    int r = begin(handle);
    if (r != OK) return r;
    if (value < -60.0 || value > 40.0)
        return end(ERR_INVALID_VALUE);
    cam.setpoint = value;
    return end(OK);
}

GET_INT(GetCoolerOn, cam.cooler_on)

int DORVILIA_SetCoolerOn(uint32_t handle, int32_t value)
{
    int r = begin(handle);
    if (r != OK) return r;
    cam.cooler_on = value != 0;
    cam.fast_cooling = 0;
    cam.warming_up = 0;
    return end(OK);
}

int DORVILIA_SetFastCoolerOn(uint32_t handle, int32_t value)
{
    int r = begin(handle);
    if (r != OK) return r;
    cam.cooler_on = value != 0;
    cam.fast_cooling = value != 0;
    cam.warming_up = 0;
    return end(OK);
}

/* Ramps up to ambient with the cooler still on, then turns it off. */
int DORVILIA_WarmUp(uint32_t handle)
{
    int r = begin(handle);
    if (r != OK) return r;
    if (cam.cooler_on)
        cam.warming_up = 1;
    return end(OK);
}

GET_INT(WarmingUp, cam.warming_up)

int DORVILIA_GetCoolerPower(uint32_t handle, double *value)
{
    int r = begin(handle);
    if (r != OK) return r;
    double power = 0.0;
    if (cam.cooler_on) {
        double target = cam.warming_up ? AMBIENT : cam.setpoint;
        power = 100.0 * (AMBIENT - cam.ccd_temp) / MAX_DELTA + 5.0 * (cam.ccd_temp - target);
        power = power < 0.0 ? 0.0 : power > 100.0 ? 100.0 : power;
    }
    *value = power;
    return end(OK);
}

/* ---- filter wheel (0-based; -1 while moving) ---- */

GET_INT(GetFilterWheelPositionCount, FILTERS)
GET_INT(GetFilterWheelPosition, cam.fw_moving ? -1 : cam.fw_pos)

int DORVILIA_SetFilterWheelPosition(uint32_t handle, int32_t position)
{
    int r = begin(handle);
    if (r != OK) return r;
    if (position < 0 || position >= FILTERS)
        return end(ERR_INVALID_VALUE);
    if (cam.fw_moving)
        cam.fw_pos = cam.fw_target;
    int steps = (position - cam.fw_pos + FILTERS) % FILTERS;
    cam.fw_target = position;
    cam.fw_moving = steps > 0;
    cam.fw_arrival = now_seconds() + steps * FILTER_STEP_SECONDS;
    return end(OK);
}

/* ---- shutter and guiding ---- */

SET_INT(ManualShutterOpen, cam.shutter_open, 0, 1)

int DORVILIA_PulseGuide(uint32_t handle, int32_t direction, int64_t duration)
{
    int r = begin(handle);
    if (r != OK) return r;
    if (direction < 0 || direction > 3 || duration < 0)
        return end(ERR_INVALID_VALUE);
    return end(OK);
}

/* ---- camera options ---- */

GET_INT(GetLEDEnabled, cam.led)
SET_INT(SetLEDEnabled, cam.led, 0, 1)
GET_INT(GetCanSetLEDEnabled, 1)
GET_INT(GetSoundEnabled, cam.sound)
SET_INT(SetSoundEnabled, cam.sound, 0, 1)
GET_INT(GetCanSetSoundEnabled, 1)
GET_INT(GetFanMode, cam.fan)
SET_INT(SetFanMode, cam.fan, 0, 2)
GET_INT(GetCanSetFanMode, 1)
GET_INT(GetShutterPriority, cam.shutter_priority)
SET_INT(SetShutterPriority, cam.shutter_priority, 0, 1)
GET_INT(GetCanSetShutterPriority, 1)
GET_INT(GetAntiBlooming, cam.anti_bloom)
SET_INT(SetAntiBlooming, cam.anti_bloom, 0, 1)
GET_INT(GetCanSetAntiBlooming, 1)
GET_INT(GetPreExposureFlush, cam.flush)
SET_INT(SetPreExposureFlush, cam.flush, 0, 4)
GET_INT(GetCanSetPreExposureFlush, 1)
GET_INT(GetReadoutSpeed, cam.readout)
SET_INT(SetReadoutSpeed, cam.readout, 0, 1)
GET_INT(GetCanSetReadoutSpeed, 1)
GET_INT(GetMaskPixels, cam.mask_pixels)
SET_INT(SetMaskPixels, cam.mask_pixels, 0, 1)
GET_INT(HasDewHeater, 1)
GET_INT(GetDewHeaterOn, cam.dew_heater)
SET_INT(SetDewHeaterOn, cam.dew_heater, 0, 1)
GET_INT(HasCustomGain, 1)
GET_INT(GetHasFX3FPGAFirmwareVersion, 1)
GET_INT(GetGainMode, cam.gain_mode)

/* High 0, Low 1, Custom 3, Medium 4 */
int DORVILIA_SetGainMode(uint32_t handle, int32_t value)
{
    int r = begin(handle);
    if (r != OK) return r;
    if (value != 0 && value != 1 && value != 3 && value != 4)
        return end(ERR_INVALID_VALUE);
    cam.gain_mode = value;
    return end(OK);
}

static int get_range(uint32_t handle, uint16_t *min, uint16_t *max, uint16_t lo, uint16_t hi)
{
    int r = begin(handle);
    if (r != OK) return r;
    *min = lo;
    *max = hi;
    return end(OK);
}

int DORVILIA_GetGainRange(uint32_t handle, uint16_t *min, uint16_t *max)
{
    return get_range(handle, min, max, 0, 420);
}

int DORVILIA_GetOffsetRange(uint32_t handle, uint16_t *min, uint16_t *max)
{
    return get_range(handle, min, max, 0, 0xfff);
}

static int get_u16(uint32_t handle, uint16_t *value, const uint16_t *field)
{
    int r = begin(handle);
    if (r != OK) return r;
    *value = *field;
    return end(OK);
}

static int set_u16(uint32_t handle, uint16_t value, uint16_t *field, uint16_t max)
{
    int r = begin(handle);
    if (r != OK) return r;
    if (value > max)
        return end(ERR_INVALID_VALUE);
    *field = value;
    return end(OK);
}

int DORVILIA_GetGain(uint32_t handle, uint16_t *value) { return get_u16(handle, value, &cam.gain); }
int DORVILIA_SetGain(uint32_t handle, uint16_t value) { return set_u16(handle, value, &cam.gain, 420); }
int DORVILIA_GetOffset(uint32_t handle, uint16_t *value) { return get_u16(handle, value, &cam.offset); }
int DORVILIA_SetOffset(uint32_t handle, uint16_t value) { return set_u16(handle, value, &cam.offset, 0xfff); }

static int get_version(uint32_t handle, uint16_t *maj, uint16_t *min, uint16_t *patch, int a, int b, int c)
{
    int r = begin(handle);
    if (r != OK) return r;
    *maj = a;
    *min = b;
    *patch = c;
    return end(OK);
}

int DORVILIA_GetFX3FirmwareVersion(uint32_t handle, uint16_t *maj, uint16_t *min, uint16_t *patch)
{
    return get_version(handle, maj, min, patch, 1, 2, 0);
}

int DORVILIA_GetFPGAFirmwareVersion(uint32_t handle, uint16_t *maj, uint16_t *min, uint16_t *patch)
{
    return get_version(handle, maj, min, patch, 2, 0, 1);
}

/* Masked pixel positions. With null arrays only the count is returned in *length; otherwise
 * *length is the arrays' capacity on entry and the count on return. */
int DORVILIA_GetPixelMask(uint32_t handle, int32_t *xs, int32_t *ys, int32_t *length)
{
    int r = begin(handle);
    if (r != OK) return r;
    if (xs && ys) {
        if (*length < cam.mask_count)
            return end(ERR_BUFFER);
        memcpy(xs, cam.mask_x, cam.mask_count * sizeof *xs);
        memcpy(ys, cam.mask_y, cam.mask_count * sizeof *ys);
    }
    *length = cam.mask_count;
    return end(OK);
}

int DORVILIA_SetPixelMask(uint32_t handle, const int32_t *xs, const int32_t *ys, int32_t length)
{
    int r = begin(handle);
    if (r != OK) return r;
    if (length < 0 || length > MAX_MASK || (length > 0 && (!xs || !ys)))
        return end(ERR_INVALID_VALUE);
    for (int i = 0; i < length; i++)
        if (xs[i] < 0 || xs[i] >= SENSOR_W || ys[i] < 0 || ys[i] >= SENSOR_H)
            return end(ERR_INVALID_VALUE);
    if (length > 0) {
        memcpy(cam.mask_x, xs, length * sizeof *xs);
        memcpy(cam.mask_y, ys, length * sizeof *ys);
    }
    cam.mask_count = length;
    return end(OK);
}
