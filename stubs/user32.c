/* Stand-in for the Windows user32 window messages, on both sides (FindWindow, SendMessage with WM_COPYDATA).
 * A window is a Unix datagram socket named by its title in the folder $LIVE_WINDOWS (default
 * /tmp/live-windows): FindWindow returns a non-zero handle while a program has that socket bound;
 * SendMessage sends the int32 dwData and then the cbData bytes of the COPYDATASTRUCT.
 * Live's own window: a thread started when the library is loaded binds $LIVE_WINDOWS/Live and posts
 * each datagram to Live's form as WM_COPYDATA, the way Mono's Windows Forms carry a posted message:
 * an X ClientMessage of type _SWF_PostMessageAtom holding the form's handle, the message, wParam and
 * lParam, the address of a COPYDATASTRUCT kept below 4 GB since each value crosses X in 32 bits. */
#include <pthread.h>
#include <sys/mman.h>
#include <X11/Xlib.h>
#include "window.h"

#define WM_COPYDATA 0x004A
#define MAX_WINDOWS 64
#define RING 16
#define SLOT 8192

typedef struct { int dwData; int cbData; void *lpData; } COPYDATASTRUCT;

static char titles[MAX_WINDOWS][108];
static int nb_titles;

void *FindWindow(const char *class_name, const char *title)
{
    int i, fd;
    if (!title || (fd = open_window(title)) < 0) return NULL;
    close(fd);
    for (i = 0; i < nb_titles && strcmp(titles[i], title); i++);
    if (i == nb_titles) {
        if (nb_titles == MAX_WINDOWS) return NULL;
        snprintf(titles[nb_titles++], sizeof titles[0], "%s", title);
    }
    return (void *)(long)(i + 1);
}

int SendMessage(void *window, int message, int wparam, COPYDATASTRUCT *data)
{
    long handle = (long)window;
    if (message != WM_COPYDATA || handle < 1 || handle > nb_titles || !data || data->cbData < 0) return 0;
    return send_window(titles[handle - 1], data->dwData, data->lpData, data->cbData);
}

/* Live's form: the first child of the top-level window named Live whose first child has children */
static Window find_form(Display *display)
{
    Window root, parent, *windows, *children, *grandchildren, form = 0;
    unsigned int nb_windows, nb_children, nb_grandchildren, i;
    char *name;
    if (!XQueryTree(display, DefaultRootWindow(display), &root, &parent, &windows, &nb_windows)) return 0;
    for (i = 0; i < nb_windows && !form; i++) {
        if (!XFetchName(display, windows[i], &name)) continue;
        if (!strcmp(name, "Live") && XQueryTree(display, windows[i], &root, &parent, &children, &nb_children) && children) {
            if (XQueryTree(display, children[0], &root, &parent, &grandchildren, &nb_grandchildren) && grandchildren) {
                form = children[0];
                XFree(grandchildren);
            }
            XFree(children);
        }
        XFree(name);
    }
    if (windows) XFree(windows);
    return form;
}

/* memory below 4 GB for the ring of messages */
static char *low_memory(size_t size)
{
    unsigned long address;
    void *memory;
    for (address = 0x10000000; address + size <= 0x100000000UL; address += 0x10000000) {
        memory = mmap((void *)address, size, PROT_READ | PROT_WRITE, MAP_PRIVATE | MAP_ANONYMOUS | MAP_FIXED_NOREPLACE, -1, 0);
        if (memory != MAP_FAILED) return memory;
    }
    return NULL;
}

static void *live_window(void *unused)
{
    char *ring = low_memory(RING * SLOT);
    int fd = own_window("Live"), next = 0;
    Display *display = XOpenDisplay(NULL);
    Atom post = display ? XInternAtom(display, "_SWF_PostMessageAtom", False) : None;
    XEvent event;
    ssize_t size;
    if (!ring || fd < 0 || !display) return NULL;
    for (;;) {
        char *slot = ring + next * SLOT;
        COPYDATASTRUCT *data = (COPYDATASTRUCT *)slot;
        char *bytes = slot + sizeof *data;
        if ((size = recv(fd, bytes, SLOT - sizeof *data - 1, 0)) < (ssize_t)sizeof(int)) continue;
        memcpy(&data->dwData, bytes, sizeof(int));
        data->cbData = size - sizeof(int);
        data->lpData = bytes + sizeof(int);
        bytes[size] = 0;
        memset(&event, 0, sizeof event);
        event.xclient.type = ClientMessage;
        event.xclient.window = find_form(display);
        event.xclient.message_type = post;
        event.xclient.format = 32;
        event.xclient.data.l[0] = event.xclient.window;
        event.xclient.data.l[1] = WM_COPYDATA;
        event.xclient.data.l[3] = (long)data;
        if (!event.xclient.window) continue;
        XSendEvent(display, event.xclient.window, False, 0, &event);
        XFlush(display);
        next = (next + 1) % RING;
    }
}

__attribute__((constructor)) static void open_live_window(void)
{
    pthread_t thread;
    if (pthread_create(&thread, NULL, live_window, NULL) == 0) pthread_detach(thread);
}
