/* Stand-in for the Sceye service, the COM server that drives the Sceye
   document camera. Not the real service: neither Windows COM nor the service
   nor a camera exists here. Built as ole32.dll, which Mono's COM interop loads
   for CoCreateInstance; it serves one running ISceyeServer object that keeps
   the state of one camera and a test frame of its own. */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef int32_t HRESULT;
typedef struct { uint16_t vt, r[3]; union { int32_t i; uint16_t *s; void *p[2]; } u; } VARIANT;
enum { VT_I4 = 3, VT_BSTR = 8, W = 640, H = 480, SERIAL = 100234 };
#define E_INVALIDARG ((HRESULT)0x80070057)
#define E_NOTIMPL ((HRESULT)0x80004001)
#define E_NOINTERFACE ((HRESULT)0x80004002)
#define DISP_E_TYPEMISMATCH ((HRESULT)0x80020005)
#define REGDB_E_CLASSNOTREG ((HRESULT)0x80040154)

static const unsigned char IID_IUnknown[16] = {0,0,0,0, 0,0, 0,0, 0xC0,0,0,0,0,0,0,0x46};
static const unsigned char IID_ISceyeServer[16] = {0xB4,0x75,0x7D,0x88, 0xDF,0xC4, 0x38,0x46,
    0xA0,0x7D,0x10,0x5D,0x6A,0x11,0xE4,0xFF};
static const unsigned char CLSID_SceyeServer[16] = {0x98,0xAE,0x58,0x0E, 0xD0,0x3C, 0xFC,0x4B,
    0x9A,0x72,0x2A,0xA5,0x56,0x2F,0xFE,0x49};

typedef struct { int brightness, zoom, colour, histogram, autolaser, laser, led; } Settings;
static const Settings START = {50, 0, 1, 0, 0, 0, 0};

static struct {
    void **vtbl;
    int pids[64], clients, connected, playing, frozen, frame;
    int calibrations, captures, commands, snapshots;
    Settings s;
    VARIANT command, snapshot;
} S;

static HRESULT notimpl(void) { return E_NOTIMPL; }
static uint32_t AddRefOrRelease(void *self) { return 2; }
static HRESULT QueryInterface(void *self, const void *iid, void **out)
{
    *out = NULL;
    if (memcmp(iid, IID_IUnknown, 16) && memcmp(iid, IID_ISceyeServer, 16)) return E_NOINTERFACE;
    *out = self;
    return 0;
}

static uint16_t *bstr(const char *text)
{
    int n = strlen(text);
    char *p = malloc(4 + 2 * n + 2);
    *(int32_t *)p = 2 * n;
    uint16_t *s = (uint16_t *)(p + 4);
    for (int i = 0; i <= n; i++) s[i] = (unsigned char)text[i];
    return s;
}

static int pixel(int x, int y) { return (x / (1 + y / 32)) % 2 * 255; }
static int bytes(void) { return W * H * (S.s.colour ? 3 : 1); }
static int next_frame(void)
{
    if (!S.playing || !S.connected || S.frozen) return 0;
    S.frame++;
    return 1;
}

static HRESULT Register(void *self, int pid)
{
    for (int i = 0; i < S.clients; i++) if (S.pids[i] == pid) return 0;
    if (S.clients < 64) S.pids[S.clients++] = pid;
    return 0;
}
static HRESULT Unregister(void *self, int pid)
{
    for (int i = 0; i < S.clients; i++) if (S.pids[i] == pid) S.pids[i--] = S.pids[--S.clients];
    return 0;
}
static HRESULT PerformReset(void *self) { S.s = START; return 0; }
static HRESULT SetBrightness(void *self, int v) { S.s.brightness = v; return 0; }
static HRESULT GetBrightness(void *self, int *v) { *v = S.s.brightness; return 0; }
static HRESULT GetPreviewFrame(void *self, int *id, int *buffer, int *available)
{
    *available = next_frame(), *id = S.frame, *buffer = bytes();
    return 0;
}
static HRESULT GetLiveStreamStatus(void *self, int *v) { *v = S.playing; return 0; }
static HRESULT GetButtonStatus(void *self, int *v) { *v = 0; return 0; }
static HRESULT GetConnectionStatus(void *self, int *v) { *v = S.connected; return 0; }
static HRESULT Pause(void *self) { S.playing = 0; return 0; }
static HRESULT Play(void *self) { S.playing = 1; return 0; }
static HRESULT EnableAutoLaser(void *self, int v) { S.s.autolaser = v; return 0; }
static HRESULT LaserSwitch(void *self, int v) { S.s.laser = v; return 0; }
static HRESULT FreezeSnapshot(void *self) { S.frozen = 1; return 0; }
static HRESULT ReleaseSnapshot(void *self) { S.frozen = 0; return 0; }
static HRESULT GetServiceStatus(void *self, int *clients, int *connection, int *button, int *stream, int *frames, int *bad)
{
    *clients = S.clients, *connection = S.connected, *button = 0;
    *stream = S.playing, *frames = S.frame, *bad = 0;
    return 0;
}
static HRESULT StopService(void *self) { S.clients = 0, S.playing = 0; return 0; }
static HRESULT SetZoomMode(void *self, int v) { S.s.zoom = v; return 0; }
static HRESULT GetServiceKind(void *self, int *v) { *v = 1; return 0; }
static HRESULT ResetCamera(void *self, int style) { S.s = START; return 0; }
static HRESULT StartDriver(void *self) { S.connected = 1; return 0; }
static HRESULT StopDriver(void *self) { S.connected = 0; return 0; }
static HRESULT ShowHistogramm(void *self, int v) { S.s.histogram = v; return 0; }
static HRESULT GetPreviewFrameExt(void *self, int *id, int *buffer, int *available, int *status, int *brightness, int *bstatus)
{
    GetPreviewFrame(self, id, buffer, available);
    *status = S.frozen ? 2 : S.playing, *brightness = S.s.brightness, *bstatus = 0;
    return 0;
}
static HRESULT SetColourMode(void *self, int v) { S.s.colour = v; return 0; }
static HRESULT GetCameraDetails(void *self, uint32_t *product, uint32_t *firmware, uint32_t *serial)
{
    *product = 0x5CE1, *firmware = 0x0102, *serial = SERIAL;
    return 0;
}
static HRESULT QuickCapture(void *self) { S.captures++; return 0; }
static HRESULT GetServiceStatus2(void *self, int *device, int *clients, int *connection, int *button, int *stream, int *frames, int *bad)
{
    *device = 0;
    return GetServiceStatus(self, clients, connection, button, stream, frames, bad);
}
static HRESULT LEDSwitch(void *self, int v) { S.s.led = v; return 0; }
static HRESULT GetLaserStatus(void *self, int *v) { *v = S.s.laser; return 0; }
static HRESULT GetLEDStatus(void *self, int *v) { *v = S.s.led; return 0; }
static HRESULT CalibrateNow(void *self) { S.calibrations++; return 0; }
static HRESULT GetSharpness(void *self, int left, int top, int width, int height, int *across, int *down)
{
    if (left < 0 || top < 0 || width <= 0 || height <= 0 || left + width > W || top + height > H)
        return E_INVALIDARG;
    *across = *down = 0;
    for (int y = top; y < top + height - 1; y++)
        for (int x = left; x < left + width - 1; x++) {
            *across += abs(pixel(x + 1, y) - pixel(x, y));
            *down += abs(pixel(x, y + 1) - pixel(x, y));
        }
    return 0;
}
static HRESULT FreezeSnapshotExt(void *self, int *width, int *height, int *type)
{
    S.frozen = 1, *width = W, *height = H, *type = S.s.colour;
    return 0;
}
static HRESULT GetSerialNumberString(void *self, uint16_t **out)
{
    char text[16];
    sprintf(text, "%d", SERIAL);
    *out = bstr(text);
    return 0;
}
static HRESULT GetCamType(void *self, int *v) { *v = 2; return 0; }
static HRESULT GetSceyeServiceStatus(void *self, VARIANT *out)
{
    char text[512];
    snprintf(text, sizeof text, "clients=%d driver=%d stream=%d frozen=%d frames=%d "
        "brightness=%d zoom=%d colour=%d histogram=%d autolaser=%d laser=%d led=%d "
        "calibrations=%d captures=%d commands=%d snapshots=%d",
        S.clients, S.connected, S.playing, S.frozen, S.frame,
        S.s.brightness, S.s.zoom, S.s.colour, S.s.histogram, S.s.autolaser, S.s.laser, S.s.led,
        S.calibrations, S.captures, S.commands, S.snapshots);
    memset(out, 0, sizeof *out);
    out->vt = VT_BSTR, out->u.s = bstr(text);
    return 0;
}
static VARIANT copy(const VARIANT *v)
{
    VARIANT c = *v;
    if (v->vt == VT_BSTR) {
        int n = 4 + ((int32_t *)v->u.s)[-1] + 2;
        char *p = malloc(n);
        memcpy(p, (char *)v->u.s - 4, n);
        c.u.s = (uint16_t *)(p + 4);
    }
    return c;
}
static HRESULT keep(const VARIANT *in, VARIANT *out, VARIANT *kept, int *count)
{
    if (in->vt != VT_I4 && in->vt != VT_BSTR) return DISP_E_TYPEMISMATCH;
    if (kept->vt == VT_BSTR) free((char *)kept->u.s - 4);
    *kept = copy(in), *out = copy(kept);
    ++*count;
    return 0;
}
static HRESULT SetSceyeServiceCommand(void *self, VARIANT *in, VARIANT *out)
{
    return keep(in, out, &S.command, &S.commands);
}
static HRESULT SetSceyeServiceSnapshot(void *self, VARIANT *in, VARIANT *out)
{
    return keep(in, out, &S.snapshot, &S.snapshots);
}

static void *vtbl[] = {
    QueryInterface, AddRefOrRelease, AddRefOrRelease, notimpl, notimpl, notimpl, notimpl,
    Register, Unregister, PerformReset, SetBrightness, GetBrightness, GetPreviewFrame,
    GetLiveStreamStatus, GetButtonStatus, GetConnectionStatus, Pause, Play, EnableAutoLaser,
    LaserSwitch, FreezeSnapshot, ReleaseSnapshot, GetServiceStatus, StopService, SetZoomMode,
    GetServiceKind, ResetCamera, StartDriver, StopDriver, ShowHistogramm, GetPreviewFrameExt,
    SetColourMode, GetCameraDetails, QuickCapture, GetServiceStatus2, LEDSwitch, GetLaserStatus,
    GetLEDStatus, CalibrateNow, GetSharpness, FreezeSnapshotExt, GetSerialNumberString,
    GetCamType, GetSceyeServiceStatus, SetSceyeServiceCommand, SetSceyeServiceSnapshot,
};

HRESULT CoCreateInstance(const void *clsid, void *outer, uint32_t context, const void *iid, void **out)
{
    *out = NULL;
    if (memcmp(clsid, CLSID_SceyeServer, 16)) return REGDB_E_CLASSNOTREG;
    if (!S.vtbl) S.vtbl = vtbl, S.connected = 1, S.s = START;
    return QueryInterface(&S, iid, out);
}
