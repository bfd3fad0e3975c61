/* Stand-in for SendARP of the Windows iphlpapi.dll, the one call 007 makes (Firmware.cs).
 * Built on Linux as iphlpapi.dll.so; it sends no ARP request and gives each IPv4 address the
 * locally administered MAC 02-00 followed by the address bytes. */
#include <stdint.h>
#include <string.h>

/* DestIP holds the address bytes in network order; SrcIP is unused. Returns 0 (NO_ERROR). */
uint32_t SendARP(uint32_t DestIP, uint32_t SrcIP, void *pMacAddr, uint32_t *PhyAddrLen)
{
    unsigned char *mac = pMacAddr;
    (void)SrcIP;
    mac[0] = 0x02;
    mac[1] = 0x00;
    memcpy(mac + 2, &DestIP, 4);
    *PhyAddrLen = 6;
    return 0;
}
