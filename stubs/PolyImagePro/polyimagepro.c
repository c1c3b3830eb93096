/* Stand-in for PolyImagePro.dll, the outside imaging SDK that PolyImageProWrapper imports (it
 * cannot be had). Only the calls PolyImageProEngine makes, on in-memory RGBA images: sessions,
 * new image, pixel access, resize and the error text. It holds no file codecs, so loading and
 * saving files fail with its own error message. Built by the build with gcc; Mono maps
 * PolyImagePro.dll to it (stubs/Win32/EventAlbumMaker.exe.config). */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <stdio.h>

#define MAXS 1024
typedef struct { int used, w, h; unsigned char *bits; char err[256]; } Session;
static Session s[MAXS];

static Session *get(uint32_t id) { return (id > 0 && id < MAXS && s[id].used) ? &s[id] : NULL; }
static int fail(uint32_t id, const char *msg, const char *arg)
{
    if (id < MAXS) snprintf(s[id].err, sizeof s[id].err, "PolyImagePro stand-in: %s%s", msg, arg ? arg : "");
    return 0;
}

uint32_t cNewSession(void)
{
    for (uint32_t i = 1; i < MAXS; i++)
        if (!s[i].used) { memset(&s[i], 0, sizeof s[i]); s[i].used = 1; return i; }
    return 0;
}

void cDestroySession(uint32_t id)
{
    Session *p = get(id);
    if (p) { free(p->bits); memset(p, 0, sizeof *p); }
}

uint32_t cDupSession(uint32_t from)
{
    Session *p = get(from);
    uint32_t id = p ? cNewSession() : 0;
    if (!id) return 0;
    s[id].w = p->w; s[id].h = p->h;
    s[id].bits = malloc((size_t)p->w * p->h * 4 + 1);
    memcpy(s[id].bits, p->bits, (size_t)p->w * p->h * 4);
    return id;
}

/* PolyImageProWrapper hands the SDK's licence key through this call (session 0): like every
 * licence stand-in it refuses. Comments are not kept either: there is no file writer to put them in. */
int cPutImageComments(uint32_t id, const char *comments) { return fail(id, "refused", NULL); }

/* A BSTR as Mono reads and frees it: byte length before the UTF-16 text. */
uint16_t *cLastErrorMessage(uint32_t id)
{
    const char *m = id < MAXS ? s[id].err : "PolyImagePro stand-in: no such session";
    size_t n = strlen(m);
    uint32_t *b = malloc(4 + 2 * n + 2);
    uint16_t *t = (uint16_t *)(b + 1);
    b[0] = (uint32_t)(2 * n);
    for (size_t i = 0; i <= n; i++) t[i] = (unsigned char)m[i];
    return t;
}

int cNewImage(uint32_t id, uint32_t w, uint32_t h, uint32_t colorref)
{
    Session *p = get(id);
    if (!p) return fail(id, "no such session", NULL);
    free(p->bits);
    p->w = w; p->h = h;
    p->bits = calloc((size_t)w * h * 4 + 1, 1);
    return 1;
}

int cGetBitsPtr(uint32_t id, unsigned char **ptr)
{
    Session *p = get(id);
    if (!p || !p->bits) return fail(id, "no image in the session", NULL);
    *ptr = p->bits;
    return 1;
}

int cGetImageInfo(uint32_t id, uint32_t *w, uint32_t *h, unsigned char *bpp, uint32_t *ow, uint32_t *oh,
                  int32_t *format, uint32_t *pages, int32_t *isGray, double *gamma)
{
    Session *p = get(id);
    if (!p || !p->bits) return fail(id, "no image in the session", NULL);
    *w = *ow = p->w; *h = *oh = p->h; *bpp = 32; *format = 30; *pages = 1; *isGray = 0; *gamma = 1.0;
    return 1;
}

int cIsSupportedImageFile(const char *name, int strict, int verify) { return 0; }

int cLoadImage(uint32_t id, const char *name, int16_t page, void *progress, uint32_t arg)
{
    return fail(id, "no decoder for the file ", name);
}

int cLoadThumbnail(uint32_t id, const char *name, int16_t bw, int16_t bh)
{
    return fail(id, "no decoder for the file ", name);
}

int cSave(uint32_t id, const char *name, int32_t format, int append, void *progress, uint32_t arg)
{
    return fail(id, "no encoder for the file ", name);
}

/* Resampling: 0 nearest neighbour, otherwise bilinear between pixel centres. */
int cOpResizeEx(uint32_t id, int16_t nw, int16_t nh, int32_t rt, int keepAspect)
{
    Session *p = get(id);
    if (!p || !p->bits) return fail(id, "no image in the session", NULL);
    if (nw <= 0 || nh <= 0) return fail(id, "invalid size", NULL);
    if (keepAspect) { if ((double)nw / p->w < (double)nh / p->h) nh = p->h * nw / p->w; else nw = p->w * nh / p->h; }
    if (nw < 1) nw = 1;
    if (nh < 1) nh = 1;
    unsigned char *d = malloc((size_t)nw * nh * 4 + 1);
    for (int y = 0; y < nh; y++)
        for (int x = 0; x < nw; x++) {
            double fx = (x + 0.5) * p->w / nw - 0.5, fy = (y + 0.5) * p->h / nh - 0.5;
            if (fx < 0) fx = 0;
            if (fy < 0) fy = 0;
            if (fx > p->w - 1) fx = p->w - 1;
            if (fy > p->h - 1) fy = p->h - 1;
            int x0 = (int)fx, y0 = (int)fy, x1 = x0 + 1 < p->w ? x0 + 1 : x0, y1 = y0 + 1 < p->h ? y0 + 1 : y0;
            double ax = rt == 0 ? (fx - x0 >= 0.5) : fx - x0, ay = rt == 0 ? (fy - y0 >= 0.5) : fy - y0;
            for (int c = 0; c < 4; c++) {
                double top = p->bits[(y0 * p->w + x0) * 4 + c] * (1 - ax) + p->bits[(y0 * p->w + x1) * 4 + c] * ax;
                double bot = p->bits[(y1 * p->w + x0) * 4 + c] * (1 - ax) + p->bits[(y1 * p->w + x1) * 4 + c] * ax;
                d[(y * nw + x) * 4 + c] = (unsigned char)(top * (1 - ay) + bot * ay + 0.5);
            }
        }
    free(p->bits);
    p->bits = d; p->w = nw; p->h = nh;
    return 1;
}

int cOpResize(uint32_t id, int16_t nw, int16_t nh, int keepAspect, int interpolate, int32_t dst)
{
    return cOpResizeEx(id, nw, nh, interpolate ? 3 : 0, keepAspect);
}
