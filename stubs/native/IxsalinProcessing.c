/*
 * Stand-in for the native image-processing library IxsalinProcessing.dll that 015's Processing class
 * calls. It has the same five exports and does the work on the 16-bit mono pixel buffers it is given
 * (width * height pixels, row by row). Windows are windowSize x windowSize (an even size is taken as
 * the next odd one) and read past the image edges as the nearest edge pixel.
 *   IxsalinDarkSubtraction  processed = processed + offset - dark, clamped to 0..65535, in place
 *   IxsalinRemoveHotPixels  a pixel more than a threshold above the median of its 8 neighbours becomes
 *                           that median; threshold = k * max(1.4826 * MAD of the neighbours,
 *                           sqrt(median)), k = 3, 5, 8 for HotPixelSensitivity HIGH, MEDIUM, LOW
 *   IxsalinMedianFilter     processed = window median where the pixel is more than numSD window
 *                           standard deviations from it (numSD 0: a plain median filter)
 *   IxsalinVarianceFilter   processed = window variance, clamped to 65535
 *   IxsalinGaussianFilter   processed = gaussian blur, sigma = 0.3 * ((windowSize - 1) / 2 - 1) + 0.8
 * Each returns 0, or 1 for bad arguments (nothing is written then).
 * Built by .ci/run into libIxsalinProcessing.so, the name Mono loads for that DllImport.
 */
#include <math.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

#define MAX_WINDOW 255

enum { HPS_HIGH = 0, HPS_MEDIUM = 1, HPS_LOW = 2 };

static int clampi(int v, int lo, int hi)
{
    return v < lo ? lo : v > hi ? hi : v;
}

static uint16_t to_pixel(double v)
{
    v = floor(v + 0.5);
    return (uint16_t)(v < 0.0 ? 0.0 : v > 65535.0 ? 65535.0 : v);
}

static int radius_of(uint32_t windowSize)
{
    if (windowSize < 1 || windowSize > MAX_WINDOW)
        return -1;
    return (int)windowSize / 2;
}

/* The k-th smallest of n values (Wirth's selection; reorders them so that v[k + 1 ..] >= v[k]). */
static uint16_t kth(uint16_t *v, int n, int k)
{
    int lo = 0, hi = n - 1;
    while (lo < hi) {
        uint16_t x = v[k];
        int i = lo, j = hi;
        do {
            while (v[i] < x) i++;
            while (x < v[j]) j--;
            if (i <= j) {
                uint16_t t = v[i];
                v[i++] = v[j];
                v[j--] = t;
            }
        } while (i <= j);
        if (j < k) lo = i;
        if (k < i) hi = j;
    }
    return v[k];
}

/* Median of n values (reorders them); the mean of the middle two for an even n. */
static uint16_t median(uint16_t *v, int n)
{
    if (n % 2)
        return kth(v, n, n / 2);
    uint16_t a = kth(v, n, n / 2 - 1), b = v[n / 2];
    for (int i = n / 2 + 1; i < n; i++)
        if (v[i] < b)
            b = v[i];
    return (uint16_t)((a + b + 1) / 2);
}

/* Copies the window around (x, y) into out; returns its size. */
static int window(const uint16_t *pixels, int w, int h, int x, int y, int r, uint16_t *out)
{
    int n = 0;
    for (int dy = -r; dy <= r; dy++) {
        const uint16_t *row = pixels + (size_t)clampi(y + dy, 0, h - 1) * w;
        for (int dx = -r; dx <= r; dx++)
            out[n++] = row[clampi(x + dx, 0, w - 1)];
    }
    return n;
}

static void mean_sd(const uint16_t *v, int n, double *mean, double *var)
{
    double s = 0.0, s2 = 0.0;
    for (int i = 0; i < n; i++) {
        s += v[i];
        s2 += (double)v[i] * v[i];
    }
    *mean = s / n;
    *var = s2 / n - *mean * *mean;
    if (*var < 0.0)
        *var = 0.0;
}

int IxsalinDarkSubtraction(uint16_t *processed, uint16_t *dark, uint32_t width, uint32_t height, uint32_t offset)
{
    if (!processed || !dark || width == 0 || height == 0)
        return 1;
    size_t n = (size_t)width * height;
    for (size_t i = 0; i < n; i++) {
        int64_t v = (int64_t)processed[i] + offset - dark[i];
        processed[i] = (uint16_t)(v < 0 ? 0 : v > 65535 ? 65535 : v);
    }
    return 0;
}

int IxsalinRemoveHotPixels(uint16_t *processed, int hps, uint32_t width, uint32_t height)
{
    double k = hps == HPS_HIGH ? 3.0 : hps == HPS_MEDIUM ? 5.0 : hps == HPS_LOW ? 8.0 : 0.0;
    if (!processed || width == 0 || height == 0 || k == 0.0)
        return 1;
    int w = (int)width, h = (int)height;
    size_t n = (size_t)w * h;
    uint16_t *original = malloc(n * sizeof *original);
    if (!original)
        return 1;
    memcpy(original, processed, n * sizeof *original);
    uint16_t nb[8], dev[8];
    for (int y = 0; y < h; y++) {
        for (int x = 0; x < w; x++) {
            int c = 0;
            for (int dy = -1; dy <= 1; dy++)
                for (int dx = -1; dx <= 1; dx++)
                    if ((dx || dy) && x + dx >= 0 && x + dx < w && y + dy >= 0 && y + dy < h)
                        nb[c++] = original[(size_t)(y + dy) * w + x + dx];
            if (c == 0)
                continue;
            uint16_t m = median(nb, c);
            for (int i = 0; i < c; i++)
                dev[i] = (uint16_t)abs((int)nb[i] - m);
            double spread = 1.4826 * median(dev, c);
            double noise = sqrt((double)m);
            double threshold = k * (spread > noise ? spread : noise);
            if (threshold < 1.0)
                threshold = 1.0;
            size_t i = (size_t)y * w + x;
            if (original[i] > m + threshold)
                processed[i] = m;
        }
    }
    free(original);
    return 0;
}

int IxsalinMedianFilter(uint16_t *pixels, uint16_t *processed, uint32_t windowSize, uint32_t width, uint32_t height, double numSD)
{
    int r = radius_of(windowSize);
    if (!pixels || !processed || width == 0 || height == 0 || r < 0 || numSD < 0.0)
        return 1;
    int w = (int)width, h = (int)height, size = 2 * r + 1;
    uint16_t *v = malloc((size_t)size * size * sizeof *v);
    if (!v)
        return 1;
    for (int y = 0; y < h; y++) {
        for (int x = 0; x < w; x++) {
            int n = window(pixels, w, h, x, y, r, v);
            double mean, var;
            mean_sd(v, n, &mean, &var);
            uint16_t m = median(v, n);
            uint16_t p = pixels[(size_t)y * w + x];
            processed[(size_t)y * w + x] = fabs((double)p - m) > numSD * sqrt(var) ? m : p;
        }
    }
    free(v);
    return 0;
}

int IxsalinVarianceFilter(uint16_t *pixels, uint16_t *processed, uint32_t windowSize, uint32_t width, uint32_t height)
{
    int r = radius_of(windowSize);
    if (!pixels || !processed || width == 0 || height == 0 || r < 0)
        return 1;
    int w = (int)width, h = (int)height, size = 2 * r + 1;
    uint16_t *v = malloc((size_t)size * size * sizeof *v);
    if (!v)
        return 1;
    for (int y = 0; y < h; y++) {
        for (int x = 0; x < w; x++) {
            double mean, var;
            mean_sd(v, window(pixels, w, h, x, y, r, v), &mean, &var);
            processed[(size_t)y * w + x] = to_pixel(var);
        }
    }
    free(v);
    return 0;
}

int IxsalinGaussianFilter(uint16_t *pixels, uint16_t *processed, uint32_t windowSize, uint32_t width, uint32_t height)
{
    int r = radius_of(windowSize);
    if (!pixels || !processed || width == 0 || height == 0 || r < 0)
        return 1;
    int w = (int)width, h = (int)height;
    double *kernel = malloc((2 * r + 1) * sizeof *kernel);
    double *rows = malloc((size_t)w * h * sizeof *rows);
    if (!kernel || !rows) {
        free(kernel);
        free(rows);
        return 1;
    }
    double sigma = 0.3 * ((2 * r) * 0.5 - 1.0) + 0.8, sum = 0.0;
    for (int i = -r; i <= r; i++)
        sum += kernel[i + r] = exp(-(double)i * i / (2.0 * sigma * sigma));
    for (int i = 0; i <= 2 * r; i++)
        kernel[i] /= sum;
    /* separable: along the rows into a double buffer, then down the columns */
    for (int y = 0; y < h; y++)
        for (int x = 0; x < w; x++) {
            double s = 0.0;
            for (int i = -r; i <= r; i++)
                s += kernel[i + r] * pixels[(size_t)y * w + clampi(x + i, 0, w - 1)];
            rows[(size_t)y * w + x] = s;
        }
    for (int y = 0; y < h; y++)
        for (int x = 0; x < w; x++) {
            double s = 0.0;
            for (int i = -r; i <= r; i++)
                s += kernel[i + r] * rows[(size_t)clampi(y + i, 0, h - 1) * w + x];
            processed[(size_t)y * w + x] = to_pixel(s);
        }
    free(kernel);
    free(rows);
    return 0;
}
