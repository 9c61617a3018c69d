/* Stand-in for the Windows API functions the program calls from user32.dll, kernel32.dll and
 * gdi32.dll, for running it under Mono on Linux (Mono finds this library through the dllmap in
 * the .config beside each calling assembly, written by the build). Only the called functions:
 * a scroll position set with SetScrollPos is what GetScrollPos gives back for that window and
 * bar; GetDeviceCaps gives the X display's height for VERTRES and DESKTOPVERTRES; the others do
 * nothing and return what Windows returns on success. */
#include <dlfcn.h>
#include <stdint.h>
#include <stddef.h>

/* user32: scroll positions kept per window and bar (SB_HORZ 0, SB_VERT 1, ...). */
static struct { void *wnd; int bar; int pos; } scroll[256];
static int used;

static int *scroll_slot(void *wnd, int bar, int add)
{
    for (int i = 0; i < used; i++)
        if (scroll[i].wnd == wnd && scroll[i].bar == bar)
            return &scroll[i].pos;
    if (!add)
        return NULL;
    int i = used < 256 ? used++ : (int)(((uintptr_t)wnd + bar) % 256);
    scroll[i].wnd = wnd; scroll[i].bar = bar; scroll[i].pos = 0;
    return &scroll[i].pos;
}

int GetScrollPos(void *wnd, int bar)
{
    int *pos = scroll_slot(wnd, bar, 0);
    return pos ? *pos : 0;
}

/* Returns the previous position, as Windows does. */
int SetScrollPos(void *wnd, int bar, int newPos, int redraw)
{
    int *pos = scroll_slot(wnd, bar, 1), old = *pos;
    *pos = newPos;
    return old;
}

/* WM_SETREDRAW and WM_NCLBUTTONDOWN: 0 once the window has processed the message. */
intptr_t SendMessage(void *wnd, int msg, intptr_t wParam, intptr_t lParam) { return 0; }
int ReleaseCapture(void) { return 1; }
int DestroyCursor(void *cursor) { return 1; }

/* kernel32: returns the previous mode. */
static unsigned int error_mode;
unsigned int SetErrorMode(unsigned int mode) { unsigned int old = error_mode; error_mode = mode; return old; }

/* gdi32: VERTRES (10) and DESKTOPVERTRES (117) are the screen's height; no scaling here. */
int GetDeviceCaps(void *hdc, int index)
{
    if (index != 10 && index != 117)
        return 0;
    void *x11 = dlopen("libX11.so.6", RTLD_LAZY);
    if (!x11)
        return 0;
    void *(*open)(const char *) = (void *(*)(const char *))dlsym(x11, "XOpenDisplay");
    int (*screen)(void *) = (int (*)(void *))dlsym(x11, "XDefaultScreen");
    int (*height)(void *, int) = (int (*)(void *, int))dlsym(x11, "XDisplayHeight");
    int (*close)(void *) = (int (*)(void *))dlsym(x11, "XCloseDisplay");
    void *dpy = open && screen && height && close ? open(NULL) : NULL;
    int h = dpy ? height(dpy, screen(dpy)) : 0;
    if (dpy)
        close(dpy);
    dlclose(x11);
    return h;
}
