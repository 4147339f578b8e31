/* Stand-in for Windows' kernel32.dll, which Mono on Linux doesn't have: the three
   functions that FrmMain.cs imports, built into libkernel32.so by ThresholdUseSIS.csproj
   and reached through the dllmap in App.config. */
#include <stdlib.h>
#include <string.h>

#define GMEM_ZEROINIT 0x0040

void *GlobalAlloc(unsigned int Flags, int Length)
{
    return (Flags & GMEM_ZEROINIT) ? calloc(1, Length) : malloc(Length);
}

void *GlobalFree(void *Handle)
{
    free(Handle);
    return NULL;
}

void RtlMoveMemory(void *Dest, const void *Src, int Length)
{
    memmove(Dest, Src, Length);
}
