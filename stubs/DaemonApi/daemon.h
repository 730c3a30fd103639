/* Stand-in for the keyboard driver daemon's DaemonApi.dll (not the real library):
   shared declarations of its in-memory per-device-path store. */
#ifndef DAEMON_H
#define DAEMON_H
#include <stddef.h>
#include <stdint.h>

typedef int BOOL;          /* what the callers' bool reads: 4 bytes, nonzero is true */
typedef uint16_t wchar16;  /* the callers' strings are UTF-16 (LPWStr) */

#pragma pack(push, 1)
typedef struct {
    uint16_t wYear, wMonth, wDayOfWeek, wDay, wHour, wMinute, wSecond, wMilliseconds;
} SYSTEMTIME;

typedef struct {
    uint8_t cbVkCode;
    uint16_t wSpanTime_State;
} MACRO_KEY_DATA;

/* One macro, as MacroUI.MacroAPI.MACRO_DATA_EX and Device_SDK.MACRO_DATA_EX2 lay it out. */
typedef struct {
    uint32_t dwVersion;
    wchar16 szMacroID[64];
    uint8_t szDesc[520];
    uint8_t szAuthor[128];
    SYSTEMTIME stCreate;
    uint8_t cbReserve[64];
    uint16_t wSize;
    char chName[32];       /* UTF-8 */
    uint8_t cbFlag;
    MACRO_KEY_DATA KeyTable[512];
} MACRO_DATA_EX;
#pragma pack(pop)
_Static_assert(sizeof(MACRO_DATA_EX) == 2431, "MACRO_DATA_EX is 2431 bytes");

/* The store of one device path; a null or empty path is the default store. */
typedef struct daemon_store {
    wchar16 *path;
    MACRO_DATA_EX *macros;
    int macro_count;
    struct device_kb *kb;  /* device.c: the keyboard behind this path */
    struct daemon_store *next;
} daemon_store;

daemon_store *daemon_store_get(const wchar16 *path);
int daemon_wcsncmp(const wchar16 *a, const wchar16 *b, int n);
/* One record of size bytes written to, or read back whole from, the file of a UTF-16 name. */
BOOL daemon_write_file(const wchar16 *file, const void *data, size_t size);
BOOL daemon_read_file(const wchar16 *file, void *data, size_t size);
#endif
