/* Stand-in for the Windows user32 window messages Live sends (FindWindow, SendMessage with WM_COPYDATA).
 * A window is a Unix datagram socket named by its title in the folder $LIVE_WINDOWS (default
 * /tmp/live-windows): FindWindow returns a non-zero handle while a program has that socket bound;
 * SendMessage sends the int32 dwData and then the cbData bytes of the COPYDATASTRUCT. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>
#include <sys/socket.h>
#include <sys/un.h>

#define WM_COPYDATA 0x004A
#define MAX_WINDOWS 64

typedef struct { int dwData; int cbData; void *lpData; } COPYDATASTRUCT;

static char titles[MAX_WINDOWS][108];
static int nb_titles;

static void window_address(const char *title, struct sockaddr_un *address)
{
    const char *folder = getenv("LIVE_WINDOWS");
    memset(address, 0, sizeof *address);
    address->sun_family = AF_UNIX;
    snprintf(address->sun_path, sizeof address->sun_path, "%s/%s", folder && *folder ? folder : "/tmp/live-windows", title);
}

static int open_window(const char *title)
{
    struct sockaddr_un address;
    int fd = socket(AF_UNIX, SOCK_DGRAM, 0);
    window_address(title, &address);
    if (fd >= 0 && connect(fd, (struct sockaddr *)&address, sizeof address) == 0) return fd;
    if (fd >= 0) close(fd);
    return -1;
}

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
    char *packet;
    int fd, sent;
    if (message != WM_COPYDATA || handle < 1 || handle > nb_titles || !data || data->cbData < 0) return 0;
    if ((fd = open_window(titles[handle - 1])) < 0) return 0;
    packet = malloc(sizeof(int) + data->cbData);
    memcpy(packet, &data->dwData, sizeof(int));
    if (data->cbData) memcpy(packet + sizeof(int), data->lpData, data->cbData);
    sent = send(fd, packet, sizeof(int) + data->cbData, 0);
    free(packet);
    close(fd);
    return sent > 0;
}
