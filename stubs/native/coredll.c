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

/* SHGetFileInfo: the shell's icon of a file (the one thing its caller asks for), from its name alone.
   The type is the desktop's: the extension is looked up in /etc/mime.types and the icon is the
   icon theme's for that MIME type (16 pixels with SHGFI_SMALLICON, else 32), or a plain page
   when the theme has none. Under Mono an HICON is a libgdiplus bitmap (Icon.FromHandle clones
   it), so the icon is handed out as one. CharSet.Auto strings are UTF-8 here. */
typedef struct { void *hIcon; int32_t iIcon; uint32_t dwAttributes; char szDisplayName[256]; char szTypeName[256]; } SHFILEINFO;

#include <stdio.h>
#include <string.h>

static int MimeOfExtension(const char *ext, char *mime, size_t size)
{
    FILE *f = fopen("/etc/mime.types", "r");
    char line[1024];
    int found = 0;
    if (!f || !*ext) { if (f) fclose(f); return 0; }
    while (!found && fgets(line, sizeof line, f)) {
        char *save = 0, *type = strtok_r(line, " \t\r\n", &save), *e;
        if (!type || *type == '#') continue;
        while (!found && (e = strtok_r(0, " \t\r\n", &save)))
            if (strcasecmp(e, ext) == 0) { snprintf(mime, size, "%s", type); found = 1; }
    }
    fclose(f);
    return found;
}

static void *LoadThemeIcon(void *gdip, const char *name, int px)
{
    static const char *themes[] = { "Adwaita", "hicolor" };
    int (*fromFile)(const uint16_t *, void **) = (int (*)(const uint16_t *, void **))dlsym(gdip, "GdipCreateBitmapFromFile");
    char path[512];
    uint16_t wide[512];
    if (!fromFile) return 0;
    for (int t = 0; t < 2; t++) {
        snprintf(path, sizeof path, "/usr/share/icons/%s/%dx%d/mimetypes/%s.png", themes[t], px, px, name);
        FILE *f = fopen(path, "r");
        if (!f) continue;
        fclose(f);
        int i = 0;
        for (; path[i] && i < 511; i++) wide[i] = (unsigned char)path[i];
        wide[i] = 0;
        void *bitmap = 0;
        if (fromFile(wide, &bitmap) == 0) return bitmap;
    }
    return 0;
}

static void *PlainPage(void *gdip, int px)
{
    int (*fromScan0)(int, int, int, int, void *, void **) = (int (*)(int, int, int, int, void *, void **))dlsym(gdip, "GdipCreateBitmapFromScan0");
    uint32_t pixels[32 * 32];
    void *bitmap = 0;
    if (!fromScan0) return 0;
    for (int y = 0; y < px; y++)
        for (int x = 0; x < px; x++) {
            int inside = x >= px / 8 && x < px - px / 8 && y >= px / 16 && y < px - px / 16;
            int edge = inside && (x == px / 8 || x == px - px / 8 - 1 || y == px / 16 || y == px - px / 16 - 1);
            pixels[y * px + x] = !inside ? 0 : edge ? 0xFF606060u : 0xFFFFFFFFu;
        }
    /* PixelFormat32bppARGB = 0x26200A; the bitmap copies nothing, so it is cloned before return. */
    if (fromScan0(px, px, px * 4, 0x26200A, pixels, &bitmap) != 0) return 0;
    int (*clone)(void *, void **) = (int (*)(void *, void **))dlsym(gdip, "GdipCloneImage");
    int (*dispose)(void *) = (int (*)(void *))dlsym(gdip, "GdipDisposeImage");
    void *copy = 0;
    if (clone && clone(bitmap, &copy) != 0) copy = 0;
    if (dispose) dispose(bitmap);
    return copy;
}

void *SHGetFileInfo(const char *path, uint32_t attributes, SHFILEINFO *info, uint32_t size, uint32_t flags)
{
    (void)attributes;
    if (!path || !info || size < sizeof(SHFILEINFO)) return 0;
    const char *name = strrchr(path, '\\');
    const char *slash = strrchr(path, '/');
    if (!name || (slash && slash > name)) name = slash;
    name = name ? name + 1 : path;
    const char *dot = strrchr(name, '.');
    const char *ext = dot ? dot + 1 : "";
    char mime[256] = "";
    int known = MimeOfExtension(ext, mime, sizeof mime);

    if (flags & 0x100) {
        void *gdip = dlopen("libgdiplus.so.0", RTLD_LAZY | RTLD_NOLOAD);
        if (!gdip) gdip = dlopen("libgdiplus.so", RTLD_LAZY | RTLD_NOLOAD);
        if (!gdip) return 0;
        int px = (flags & 0x1) ? 16 : 32;
        void *icon = 0;
        if (known) {
            char icon_name[256], generic[256];
            snprintf(icon_name, sizeof icon_name, "%s", mime);
            for (char *c = icon_name; *c; c++) if (*c == '/') *c = '-';
            icon = LoadThemeIcon(gdip, icon_name, px);
            if (!icon) {
                snprintf(generic, sizeof generic, "%.*s-x-generic", (int)strcspn(mime, "/"), mime);
                icon = LoadThemeIcon(gdip, generic, px);
            }
        }
        if (!icon) icon = PlainPage(gdip, px);
        if (!icon) return 0;
        info->hIcon = icon;
        info->iIcon = 0;
    }
    return (void *)1;
}

/* DestroyIcon: frees an icon handle that SHGetFileInfo handed out, here a libgdiplus bitmap. */
int DestroyIcon(void *icon)
{
    void *gdip = dlopen("libgdiplus.so.0", RTLD_LAZY | RTLD_NOLOAD);
    if (!gdip) gdip = dlopen("libgdiplus.so", RTLD_LAZY | RTLD_NOLOAD);
    int (*dispose)(void *) = gdip ? (int (*)(void *))dlsym(gdip, "GdipDisposeImage") : 0;
    return icon && dispose && dispose(icon) == 0;
}
