/* Stand-in for the keyboard driver daemon's DaemonApi.dll (not the real library): the MacroApi_*
   functions over an in-memory macro store per device path. A macro file is the 2431 bytes of one
   MACRO_DATA_EX. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include "daemon.h"

static daemon_store *stores;

int daemon_wcsncmp(const wchar16 *a, const wchar16 *b, int n)
{
    for (int i = 0; i < n; i++) {
        if (a[i] != b[i])
            return a[i] < b[i] ? -1 : 1;
        if (!a[i])
            break;
    }
    return 0;
}

daemon_store *daemon_store_get(const wchar16 *path)
{
    if (path && !path[0])
        path = NULL;
    for (daemon_store *s = stores; s; s = s->next)
        if (path ? s->path && daemon_wcsncmp(s->path, path, 0x7fffffff) == 0 : !s->path)
            return s;
    daemon_store *s = calloc(1, sizeof *s);
    if (path) {
        int n = 0;
        while (path[n])
            n++;
        s->path = malloc((n + 1) * sizeof(wchar16));
        memcpy(s->path, path, (n + 1) * sizeof(wchar16));
    }
    s->next = stores;
    stores = s;
    return s;
}

/* A UTF-16 file name as UTF-8 in buf (size bytes). */
static void daemon_utf8(const wchar16 *s, char *buf, int size)
{
    int o = 0;
    for (; *s && o < size - 4; s++) {
        uint32_t c = *s;
        if (c >= 0xD800 && c < 0xDC00 && s[1] >= 0xDC00 && s[1] < 0xE000)
            c = 0x10000 + ((c - 0xD800) << 10) + (*++s - 0xDC00);
        if (c < 0x80) {
            buf[o++] = c;
        } else if (c < 0x800) {
            buf[o++] = 0xC0 | c >> 6;
            buf[o++] = 0x80 | (c & 0x3F);
        } else if (c < 0x10000) {
            buf[o++] = 0xE0 | c >> 12;
            buf[o++] = 0x80 | (c >> 6 & 0x3F);
            buf[o++] = 0x80 | (c & 0x3F);
        } else {
            buf[o++] = 0xF0 | c >> 18;
            buf[o++] = 0x80 | (c >> 12 & 0x3F);
            buf[o++] = 0x80 | (c >> 6 & 0x3F);
            buf[o++] = 0x80 | (c & 0x3F);
        }
    }
    buf[o] = 0;
}

static int find(daemon_store *s, const wchar16 *id)
{
    for (int i = 0; i < s->macro_count; i++)
        if (daemon_wcsncmp(s->macros[i].szMacroID, id, 64) == 0)
            return i;
    return -1;
}

static void append(daemon_store *s, const MACRO_DATA_EX *m)
{
    s->macros = realloc(s->macros, (s->macro_count + 1) * sizeof *m);
    s->macros[s->macro_count++] = *m;
}

/* Inserts the macro, or replaces the one with its ID. */
BOOL MacroApi_Add(const wchar16 *path, MACRO_DATA_EX macro)
{
    daemon_store *s = daemon_store_get(path);
    int i = find(s, macro.szMacroID);
    if (i >= 0)
        s->macros[i] = macro;
    else
        append(s, &macro);
    return 1;
}

int MacroApi_GetCount(const wchar16 *path)
{
    return daemon_store_get(path)->macro_count;
}

BOOL MacroApi_Get1(const wchar16 *path, int index, MACRO_DATA_EX *out)
{
    daemon_store *s = daemon_store_get(path);
    if (index < 0 || index >= s->macro_count)
        return 0;
    *out = s->macros[index];
    return 1;
}

BOOL MacroApi_Get2(const wchar16 *path, const wchar16 *id, MACRO_DATA_EX *out)
{
    daemon_store *s = daemon_store_get(path);
    int i = find(s, id);
    if (i < 0)
        return 0;
    *out = s->macros[i];
    return 1;
}

BOOL MacroApi_Delete(const wchar16 *path, const wchar16 *id)
{
    daemon_store *s = daemon_store_get(path);
    int i = find(s, id);
    if (i < 0)
        return 0;
    memmove(&s->macros[i], &s->macros[i + 1], (s->macro_count - i - 1) * sizeof *s->macros);
    s->macro_count--;
    return 1;
}

BOOL daemon_write_file(const wchar16 *file, const void *data, size_t size)
{
    char name[4096];
    daemon_utf8(file, name, sizeof name);
    FILE *f = fopen(name, "wb");
    if (!f)
        return 0;
    BOOL ok = fwrite(data, size, 1, f) == 1;
    return fclose(f) == 0 && ok;
}

BOOL daemon_read_file(const wchar16 *file, void *data, size_t size)
{
    char name[4096];
    daemon_utf8(file, name, sizeof name);
    FILE *f = fopen(name, "rb");
    if (!f)
        return 0;
    BOOL ok = fread(data, size, 1, f) == 1 && fgetc(f) == EOF;
    fclose(f);
    return ok;
}

BOOL MacroApi_Export1(MACRO_DATA_EX macro, const wchar16 *file)
{
    return daemon_write_file(file, &macro, sizeof macro);
}

/* Adds the file's macro to the default store, unless its ID or its name is there already. */
BOOL MacroApi_Import(const wchar16 *file, MACRO_DATA_EX unused)
{
    MACRO_DATA_EX m;
    if (!daemon_read_file(file, &m, sizeof m))
        return 0;
    daemon_store *s = daemon_store_get(NULL);
    if (find(s, m.szMacroID) >= 0)
        return 0;
    for (int i = 0; i < s->macro_count; i++)
        if (strncmp(s->macros[i].chName, m.chName, 32) == 0)
            return 0;
    append(s, &m);
    return 1;
}
