/* The answer Live computes from a key handed out by the beat detector or by ScreenControl. */
static int answer(int key)
{
    int byte2 = key / 0x1000000, byte3 = (key - 0x1000000 * byte2) / 0x10000;
    int byte4 = (key - (0x1000000 * byte2 + 0x10000 * byte3)) / 0x100;
    int byte1 = key - (0x1000000 * byte2 + 0x10000 * byte3 + 0x100 * byte4);
    return (byte3 | byte4) + 0x100 * (byte4 | byte1) + 0x10000 * (byte2 & byte3) + 0x1000000 * (byte2 & byte4);
}
