/* Stand-in for control_board, the program that drives the DMX interface and the 3D view.
 * It binds the window $LIVE_WINDOWS/control_board and prints one line per command Live sends
 * (dmx on/off, 3d open/show/off) and, for each DMX frame (dwData 1: 20 name bytes then 1024
 * channels) that differs from the last, the non-zero channels as channel=level.
 * Given arguments, it sends Live's window one message and exits: control_board.exe DWDATA [TEXT], or for
 * the DMX input (0x20) control_board.exe 0x20 CHANNEL=LEVEL... (a 512-byte frame, other channels 0). */
#include "window.h"

#define NAME_LENGTH 20
#define CHANNELS 1024

int main(int argc, char **argv)
{
    unsigned char packet[4 + NAME_LENGTH + CHANNELS], last[CHANNELS] = { 0 };
    int fd, command, i;
    ssize_t size;
    if (argc > 1) return send_to_live(argc, argv);
    fd = bind_window("control_board");
    while ((size = recv(fd, packet, sizeof packet, 0)) >= 4) {
        memcpy(&command, packet, 4);
        switch (command) {
        case 6: printf("dmx on\n"); break;
        case 7: printf("dmx off\n"); break;
        case 21: printf("3d open\n"); break;
        case 8: printf("3d show\n"); break;
        case 9: printf("3d off\n"); break;
        case 1:
            if (size < 4 + NAME_LENGTH + CHANNELS || !memcmp(last, packet + 4 + NAME_LENGTH, CHANNELS)) break;
            memcpy(last, packet + 4 + NAME_LENGTH, CHANNELS);
            printf("frame");
            for (i = 0; i < CHANNELS; i++)
                if (last[i]) printf(" %d=%d", i + 1, last[i]);
            printf("\n");
            break;
        default: printf("command %d\n", command); break;
        }
    }
    return 0;
}
