/* Stand-in for the TimeLine program, which plays .tml timelines of sound, video and light scenes.
 * It binds the window $LIVE_WINDOWS/TimeLine and prints "play NAME" (dwData 0x36) or "stop NAME" (0x39).
 * Given arguments, it sends Live's window one message and exits: TimeLine DWDATA [TEXT]. */
#include "window.h"

int main(int argc, char **argv)
{
    char packet[4 + 4096];
    int fd, command;
    ssize_t size;
    if (argc > 1) return send_to_live(argc, argv);
    fd = bind_window("TimeLine");
    while ((size = recv(fd, packet, sizeof packet - 1, 0)) >= 4) {
        packet[size] = 0;
        memcpy(&command, packet, 4);
        printf("%s %s\n", command == 0x36 ? "play" : command == 0x39 ? "stop" : "command", packet + 4);
    }
    return 0;
}
