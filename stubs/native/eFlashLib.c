/* Stand-in for eFlashLib.dll, the drive's boot-flash library that 007's CIM stage calls (Firmware.cs).
 * Built on Linux as eFlashLib.dll.so; it reads the image file in 1 KiB blocks and reports progress
 * and messages through the callbacks, but sends nothing to the device. */
#include <stdio.h>

typedef void (*ProgressCallback)(int percent);
typedef void (*MessageCallback)(const char *msg);

/* Returns 0 when the whole file was read, -1 when it can't be opened. */
int eFlash(const char *strMacAddr, const char *strIpAddr, const char *strFileName,
           ProgressCallback progressCallback, MessageCallback messageCallback)
{
    char line[512];
    unsigned char block[1024];
    long size, done = 0;
    size_t n;
    FILE *file = fopen(strFileName, "rb");
    if (file == NULL)
    {
        snprintf(line, sizeof line, "eFlash: cannot open %s", strFileName);
        messageCallback(line);
        return -1;
    }
    fseek(file, 0, SEEK_END);
    size = ftell(file);
    rewind(file);
    snprintf(line, sizeof line, "eFlash: %ld bytes of %s to %s (%s)", size, strFileName, strIpAddr,
             strMacAddr ? strMacAddr : "no MAC");
    messageCallback(line);
    while ((n = fread(block, 1, sizeof block, file)) > 0)
    {
        done += (long)n;
        progressCallback((int)(done * 100 / size));
    }
    fclose(file);
    messageCallback("eFlash: done");
    return 0;
}
