/* A window of the user32 stand-in: a Unix datagram socket named by the window's title in $LIVE_WINDOWS. */
#include <signal.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>
#include <sys/socket.h>
#include <sys/stat.h>
#include <sys/un.h>

static struct sockaddr_un window_address;

static void close_window(int signal_number)
{
    unlink(window_address.sun_path);
    _exit(0);
}

static int bind_window(const char *title)
{
    const char *folder = getenv("LIVE_WINDOWS");
    int fd = socket(AF_UNIX, SOCK_DGRAM, 0);
    if (!folder || !*folder) folder = "/tmp/live-windows";
    mkdir(folder, 0777);
    window_address.sun_family = AF_UNIX;
    snprintf(window_address.sun_path, sizeof window_address.sun_path, "%s/%s", folder, title);
    unlink(window_address.sun_path);
    if (fd < 0 || bind(fd, (struct sockaddr *)&window_address, sizeof window_address) < 0) {
        perror(window_address.sun_path);
        exit(1);
    }
    signal(SIGTERM, close_window);
    signal(SIGINT, close_window);
    setvbuf(stdout, NULL, _IOLBF, 0);
    return fd;
}
