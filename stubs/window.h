/* A window of the user32 stand-in: a Unix datagram socket named by the window's title in $LIVE_WINDOWS
 * (default /tmp/live-windows). A message to it is one datagram: the int32 dwData, then the data bytes. */
#include <signal.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>
#include <sys/socket.h>
#include <sys/stat.h>
#include <sys/un.h>

static struct sockaddr_un bound_address;

static void window_address(const char *title, struct sockaddr_un *address)
{
    const char *folder = getenv("LIVE_WINDOWS");
    if (!folder || !*folder) folder = "/tmp/live-windows";
    mkdir(folder, 0777);
    memset(address, 0, sizeof *address);
    address->sun_family = AF_UNIX;
    snprintf(address->sun_path, sizeof address->sun_path, "%s/%s", folder, title);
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

static inline int send_window(const char *title, int dwData, const void *data, int size)
{
    char *packet;
    int fd, sent;
    if ((fd = open_window(title)) < 0) return 0;
    packet = malloc(sizeof(int) + size);
    memcpy(packet, &dwData, sizeof(int));
    if (size) memcpy(packet + sizeof(int), data, size);
    sent = send(fd, packet, sizeof(int) + size, 0);
    free(packet);
    close(fd);
    return sent > 0;
}

/* binds the window of that title, in place of a socket left there; -1 when it can't */
static inline int own_window(const char *title)
{
    int fd = socket(AF_UNIX, SOCK_DGRAM, 0);
    window_address(title, &bound_address);
    unlink(bound_address.sun_path);
    if (fd >= 0 && bind(fd, (struct sockaddr *)&bound_address, sizeof bound_address) == 0) return fd;
    if (fd >= 0) close(fd);
    return -1;
}

static void close_window(int signal_number)
{
    unlink(bound_address.sun_path);
    _exit(0);
}

/* the window of a stand-in program, removed when the program is stopped */
static inline int bind_window(const char *title)
{
    int fd = own_window(title);
    if (fd < 0) {
        perror(bound_address.sun_path);
        exit(1);
    }
    signal(SIGTERM, close_window);
    signal(SIGINT, close_window);
    setvbuf(stdout, NULL, _IOLBF, 0);
    return fd;
}

/* a stand-in program given arguments sends Live's window one message: dwData, then the text or frame */
static inline int send_to_live(int argc, char **argv)
{
    unsigned char frame[512] = { 0 };
    int command = (int)strtol(argv[1], NULL, 0), channel, level, i, sent;
    if (command != 0x20)
        sent = send_window("Live", command, argc > 2 ? argv[2] : NULL, argc > 2 ? strlen(argv[2]) + 1 : 0);
    else {
        for (i = 2; i < argc; i++)
            if (sscanf(argv[i], "%d=%d", &channel, &level) == 2 && channel >= 1 && channel <= 512) frame[channel - 1] = level;
        sent = send_window("Live", command, frame, sizeof frame);
    }
    if (!sent) fprintf(stderr, "Live's window is not open\n");
    return !sent;
}
