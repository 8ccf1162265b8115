/* Stand-in for the Windows Mobile system library coredll.dll, which exists only on the device:
   the calls the project makes through DllImport, built as libcoredll.so for Mono. */
#include <dlfcn.h>
#include <stdint.h>

/* SipShowIM: shows or hides the soft keyboard. A desktop has none: succeeds, does nothing. */
int SipShowIM(uint32_t flags)
{
    (void)flags;
    return 1;
}

/* GetForegroundWindow: this host has no Windows window manager to ask, so no window is known
   to be in the foreground. */
void *GetForegroundWindow(void)
{
    return 0;
}

typedef struct { int32_t x, y; uint16_t red, green, blue, alpha; } TRIVERTEX;
typedef struct { int32_t upperLeft, lowerRight; } GRADIENT_RECT;
typedef struct { int32_t x, y, width, height; } GpRect;

/* GradientFill: fills each rectangle of the mesh with a two-colour gradient (mode 0 horizontal,
   1 vertical). Under Mono, Graphics.GetHdc hands out libgdiplus's own graphics object, so the
   fill is drawn through libgdiplus, which the process has already loaded; the graphics refuses
   drawing while its DC is out, so the DC is given back for the fill and taken again after it. */
int GradientFill(void *hdc, TRIVERTEX *vertex, int numVertex, GRADIENT_RECT *mesh, int numMesh, int mode)
{
    void *gdip = dlopen("libgdiplus.so.0", RTLD_LAZY | RTLD_NOLOAD);
    if (!gdip) gdip = dlopen("libgdiplus.so", RTLD_LAZY | RTLD_NOLOAD);
    if (!gdip || !hdc || mode < 0 || mode > 1) return 0;
    int (*createBrush)(const GpRect *, uint32_t, uint32_t, int, int, void **) =
        (int (*)(const GpRect *, uint32_t, uint32_t, int, int, void **))dlsym(gdip, "GdipCreateLineBrushFromRectI");
    int (*fill)(void *, void *, int, int, int, int) =
        (int (*)(void *, void *, int, int, int, int))dlsym(gdip, "GdipFillRectangleI");
    int (*deleteBrush)(void *) = (int (*)(void *))dlsym(gdip, "GdipDeleteBrush");
    int (*getDC)(void *, void **) = (int (*)(void *, void **))dlsym(gdip, "GdipGetDC");
    int (*releaseDC)(void *, void *) = (int (*)(void *, void *))dlsym(gdip, "GdipReleaseDC");
    if (!createBrush || !fill || !deleteBrush || !getDC || !releaseDC) return 0;
    for (int i = 0; i < numMesh; i++) {
        if (mesh[i].upperLeft < 0 || mesh[i].upperLeft >= numVertex || mesh[i].lowerRight < 0 || mesh[i].lowerRight >= numVertex)
            return 0;
        TRIVERTEX *a = &vertex[mesh[i].upperLeft], *b = &vertex[mesh[i].lowerRight];
        GpRect r = { a->x, a->y, b->x - a->x, b->y - a->y };
        uint32_t from = 0xFF000000u | (uint32_t)(a->red >> 8) << 16 | (uint32_t)(a->green >> 8) << 8 | (a->blue >> 8);
        uint32_t to = 0xFF000000u | (uint32_t)(b->red >> 8) << 16 | (uint32_t)(b->green >> 8) << 8 | (b->blue >> 8);
        void *brush = 0;
        if (r.width <= 0 || r.height <= 0) continue;
        /* LinearGradientModeHorizontal = 0, Vertical = 1; WrapModeTile = 0. */
        if (createBrush(&r, from, to, mode, 0, &brush) != 0) return 0;
        void *dc = 0;
        releaseDC(hdc, hdc);
        int status = fill(hdc, brush, r.x, r.y, r.width, r.height);
        getDC(hdc, &dc);
        deleteBrush(brush);
        if (status != 0) return 0;
    }
    return 1;
}
