/* Stand-in for ScreenControl, the video player Live drives over UDP on 127.0.0.1, port from its
 * first argument (default 7436). It answers GRK with GRK|key, checks the SRK|key2 Live computes
 * and answers SRK only when it is right; once it is, it answers LOAD|name with LOADED|name and
 * prints SLI, PLAY and OFF. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>
#include <unistd.h>
#include "key.h"
#include <arpa/inet.h>
#include <sys/socket.h>

int main(int argc, char **argv)
{
    struct sockaddr_in address = { 0 }, peer;
    socklen_t peer_size;
    char packet[2048], reply[2100];
    int fd = socket(AF_INET, SOCK_DGRAM, 0), key = 0, key_is_right = 0;
    ssize_t size;
    address.sin_family = AF_INET;
    address.sin_port = htons(argc > 1 ? atoi(argv[1]) : 7436);
    address.sin_addr.s_addr = htonl(INADDR_LOOPBACK);
    if (bind(fd, (struct sockaddr *)&address, sizeof address) < 0) {
        perror("ScreenControl");
        return 1;
    }
    setvbuf(stdout, NULL, _IOLBF, 0);
    srand((unsigned)time(NULL) ^ (unsigned)getpid());
    for (;;) {
        peer_size = sizeof peer;
        if ((size = recvfrom(fd, packet, sizeof packet - 1, 0, (struct sockaddr *)&peer, &peer_size)) < 0) break;
        packet[size] = 0;
        reply[0] = 0;
        if (!strcmp(packet, "GRK")) {
            key = rand() & 0x7fffffff;
            key_is_right = 0;
            sprintf(reply, "GRK|%d", key);
        } else if (!strncmp(packet, "SRK|", 4)) {
            key_is_right = key != 0 && atoi(packet + 4) == answer(key);
            printf("SRK %s\n", key_is_right ? "accepted" : "refused");
            if (key_is_right) strcpy(reply, "SRK");
        } else if (!key_is_right) {
            printf("refused %s\n", packet);
        } else if (!strncmp(packet, "LOAD|", 5)) {
            sprintf(reply, "LOADED|%s", packet + 5);
        } else {
            printf("%s\n", packet);
        }
        if (reply[0]) sendto(fd, reply, strlen(reply), 0, (struct sockaddr *)&peer, peer_size);
    }
    return 0;
}
