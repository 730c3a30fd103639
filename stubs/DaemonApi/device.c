/* Stand-in for the keyboard driver daemon's DaemonApi.dll (not the real library): the DeviceApi_*
   functions of DeviceUI's Device_SDK over an in-memory keyboard per device path. Each keyboard has
   its profiles (each a PROFILE_TYPE image plus the Fn advanced layer's rapid-trigger table), the
   current profile, firmware version and custom data. Macros (0x98) and DKS/hold-tap/toggle
   records (0xDA) sit in the profile's 10 and 20 slots, the key's parameter naming the slot. A
   profile file is the profile's bytes. The callback given to DeviceApi_OpenDevice gets the
   device's reports (profile switch, lighting, SOCD state) from a thread of their own. */
#include <pthread.h>
#include <stdlib.h>
#include <string.h>
#include "daemon.h"

#define KEYS 80
#define MACROS 10
#define MAGNETS 20
#define MAX_PROFILES 16
#define FN_MACRO 0x98
#define FN_MAGNET 0xDA

#pragma pack(push, 1)
typedef struct { uint8_t index, param; } KEY_FUNCTION;
typedef struct { uint8_t on, effect, brightness, speed, color_index, rgb[7][3]; } LIGHT;
typedef struct { uint8_t flag, make_pos, trigger, break_dist, make_dist, break_pos; uint16_t dead_zone; } RAPID_TRIGGER;
typedef struct { uint8_t index; RAPID_TRIGGER data; } RAPID_TRIGGER_RECORD;
typedef struct { uint8_t mode, data[20]; } MAGNET;
typedef struct {  /* Device_SDK.PROFILE_TYPE */
    KEY_FUNCTION keys[2][KEYS];
    LIGHT light;
    RAPID_TRIGGER rt[KEYS];
    uint8_t socd_switch, socd_state;
    MACRO_DATA_EX macros[MACROS];
    MAGNET magnets[MAGNETS];
} PROFILE_TYPE;
typedef struct {
    PROFILE_TYPE image;
    RAPID_TRIGGER rt_fn[KEYS];
} PROFILE_DATA;
#pragma pack(pop)
_Static_assert(sizeof(PROFILE_TYPE) == 25718, "PROFILE_TYPE is 25718 bytes");

typedef void (*report_fn)(const wchar16 *path, uint32_t code, const uint8_t *data, uint32_t size);

typedef struct { wchar16 name[32]; PROFILE_DATA data; } profile;

typedef struct device_kb {
    profile profiles[MAX_PROFILES];
    int count, current;
    uint8_t tachyon, focus;
    report_fn report;
    const wchar16 *path;
} device_kb;

/* Each key's own code on the normal and the Fn layer (DeviceUI's layouts); 0 sends nothing. */
static const uint8_t own_code[2][KEYS] = {
    {27, 112, 113, 114, 115, 116, 117, 118, 119, 120, 121,
     192, 49, 50, 51, 52, 53, 54, 55, 56, 57, 48, 189, 187, 8, 36,
     9, 81, 87, 69, 82, 84, 89, 85, 73, 79, 80, 219, 221, 33,
     20, 65, 83, 68, 70, 71, 72, 74, 75, 76, 186, 222, 220, 13, 34,
     160, 226, 90, 88, 67, 86, 66, 78, 77, 188, 190, 191, 161, 38, 46,
     162, 91, 164, 32, 165, 245, 163, 37, 40, 39},
    {0, 204, 205, 232, 170, 233, 185, 177, 179, 176, 184,
     [55] = 240, [68] = 202, [75] = 245, [77] = 206, [78] = 208, [79] = 207},
};
static const uint8_t default_rgb[7][3] = {
    {255, 0, 0}, {255, 127, 0}, {255, 255, 0}, {0, 255, 0}, {0, 255, 255}, {0, 0, 255}, {139, 0, 255}};
static const wchar16 onboard[] = {0x677F, 0x8F7D, 0x914D, 0x7F6E, 0}; /* 板载配置 */
static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;

static void restore_keys(PROFILE_DATA *d)
{
    for (int layer = 0; layer < 2; layer++)
        for (int k = 0; k < KEYS; k++)
            d->image.keys[layer][k] = (KEY_FUNCTION){own_code[layer][k], 0};
    memset(d->image.macros, 0, sizeof d->image.macros);
    memset(d->image.magnets, 0, sizeof d->image.magnets);
}

static void restore_light(PROFILE_DATA *d)
{
    d->image.light = (LIGHT){1, 0, 4, 2, 0};
    memcpy(d->image.light.rgb, default_rgb, sizeof default_rgb);
}

/* Rapid trigger off, actuation at 1.2 mm and distances of 0.4 mm (raw = mm x 20). */
static void restore_rapid_trigger(PROFILE_DATA *d)
{
    RAPID_TRIGGER rt = {0, 24, 8, 8, 8, 24, 0};
    for (int k = 0; k < KEYS; k++)
        d->image.rt[k] = d->rt_fn[k] = rt;
    d->image.socd_switch = d->image.socd_state = 0;
}

static void set_name(profile *p, const wchar16 *name)
{
    int n = 0;
    while (name[n] && n < 31)
        n++;
    memset(p->name, 0, sizeof p->name);
    memcpy(p->name, name, n * sizeof(wchar16));
}

static void new_profile(device_kb *kb, const wchar16 *name)
{
    profile *p = &kb->profiles[kb->count++];
    set_name(p, name);
    restore_keys(&p->data);
    restore_light(&p->data);
    restore_rapid_trigger(&p->data);
}

static device_kb *keyboard(const wchar16 *path)
{
    daemon_store *s = daemon_store_get(path);
    if (!s->kb) {
        device_kb *kb = calloc(1, sizeof *kb);
        static const wchar16 names[4][10] = {u"Profile 1", u"Profile 2", u"Profile 3", u"Profile 4"};
        new_profile(kb, onboard);
        for (int i = 0; i < 4; i++)
            new_profile(kb, names[i]);
        kb->path = s->path;
        s->kb = kb;
    }
    return s->kb;
}

static int find_profile(device_kb *kb, const wchar16 *name)
{
    for (int i = 0; name && i < kb->count; i++)
        if (daemon_wcsncmp(kb->profiles[i].name, name, 32) == 0)
            return i;
    return -1;
}

static PROFILE_DATA *current(device_kb *kb)
{
    return &kb->profiles[kb->current].data;
}

typedef struct { report_fn report; wchar16 *path; uint8_t data[8]; } report_job;

static void *report_thread(void *arg)
{
    report_job *job = arg;
    job->report(job->path, job->data[1], job->data, sizeof job->data);
    free(job->path);
    free(job);
    return NULL;
}

/* A device report: byte 1 the command, byte 2 the sub-command, then values. */
static void report(device_kb *kb, uint8_t command, uint8_t sub, uint8_t value)
{
    if (!kb->report)
        return;
    report_job *job = calloc(1, sizeof *job);
    int n = 0;
    while (kb->path && kb->path[n])
        n++;
    job->report = kb->report;
    job->path = calloc(n + 1, sizeof(wchar16));
    if (n)
        memcpy(job->path, kb->path, n * sizeof(wchar16));
    job->data[1] = command;
    job->data[2] = sub;
    job->data[3] = value;
    pthread_t thread;
    if (pthread_create(&thread, NULL, report_thread, job) == 0)
        pthread_detach(thread);
}

BOOL DeviceApi_OpenDevice(const wchar16 *path, report_fn proc)
{
    pthread_mutex_lock(&lock);
    keyboard(path)->report = proc;
    pthread_mutex_unlock(&lock);
    return 1;
}

BOOL DeviceApi_CloseDevice(const wchar16 *path)
{
    pthread_mutex_lock(&lock);
    keyboard(path)->report = NULL;
    pthread_mutex_unlock(&lock);
    return 1;
}

BOOL DeviceApi_GetFirmwareVersion(const wchar16 *path, uint16_t *version)
{
    *version = 0x0123;
    return 1;
}

/* Type 1 the key functions, 2 the lighting, 3 the rapid trigger of the current profile. */
BOOL DeviceApi_RestoreFactory(const wchar16 *path, uint8_t type)
{
    if (type < 1 || type > 3)
        return 0;
    pthread_mutex_lock(&lock);
    PROFILE_DATA *d = current(keyboard(path));
    if (type == 1)
        restore_keys(d);
    else if (type == 2)
        restore_light(d);
    else
        restore_rapid_trigger(d);
    pthread_mutex_unlock(&lock);
    return 1;
}

/* The free slot for a key's macro or magnet record, or the one the key holds already. */
static int slot_for(PROFILE_TYPE *p, uint8_t layer, uint8_t key, uint8_t function, int slots)
{
    if (p->keys[layer][key].index == function)
        return p->keys[layer][key].param;
    for (int slot = 0; slot < slots; slot++) {
        int used = 0;
        for (int l = 0; l < 2; l++)
            for (int k = 0; k < KEYS; k++)
                used |= p->keys[l][k].index == function && p->keys[l][k].param == slot;
        if (!used)
            return slot;
    }
    return -1;
}

static BOOL set_function(const wchar16 *path, uint8_t layer, uint8_t key, uint8_t function,
                         const uint8_t *data, int size, int slots, int record_size)
{
    if (layer > 1 || key >= KEYS || (slots && (!data || size != record_size)))
        return 0;
    pthread_mutex_lock(&lock);
    PROFILE_TYPE *p = &current(keyboard(path))->image;
    int slot = slots ? slot_for(p, layer, key, function, slots) : 0;
    if (slot >= 0) {
        if (function == FN_MACRO)
            memcpy(&p->macros[slot], data, record_size);
        else if (function == FN_MAGNET)
            memcpy(&p->magnets[slot], data, record_size);
        p->keys[layer][key] = (KEY_FUNCTION){function, slot};
    }
    pthread_mutex_unlock(&lock);
    return slot >= 0;
}

/* 0x98 takes a macro (MACRO_DATA_EX); any other function is the key code or function code. */
BOOL DeviceApi_SetKeyFunction(const wchar16 *path, uint8_t layer, uint8_t key, uint8_t function,
                              const uint8_t *data, int size)
{
    if (function == FN_MAGNET)
        return 0;
    return set_function(path, layer, key, function, data, size,
                        function == FN_MACRO ? MACROS : 0, sizeof(MACRO_DATA_EX));
}

/* 0xDA with a 21-byte DKS, hold-tap or toggle record. */
BOOL DeviceApi_SetKeyDKSFunction(const wchar16 *path, uint8_t layer, uint8_t key, uint8_t function,
                                 const uint8_t *data, int size)
{
    if (function != FN_MAGNET)
        return 0;
    return set_function(path, layer, key, function, data, size, MAGNETS, sizeof(MAGNET));
}

/* The key's function into function[0]; its macro or magnet record, if it has one, into data. */
static BOOL get_function(const wchar16 *path, uint8_t layer, uint8_t key, uint8_t *function,
                         uint8_t *data, int *size, uint8_t wanted)
{
    if (layer > 1 || key >= KEYS)
        return 0;
    pthread_mutex_lock(&lock);
    PROFILE_TYPE *p = &current(keyboard(path))->image;
    KEY_FUNCTION f = p->keys[layer][key];
    function[0] = f.index;
    *size = 0;
    if (f.index == wanted && wanted == FN_MACRO) {
        memcpy(data, &p->macros[f.param], sizeof(MACRO_DATA_EX));
        *size = sizeof(MACRO_DATA_EX);
    } else if (f.index == wanted && wanted == FN_MAGNET) {
        memcpy(data, &p->magnets[f.param], sizeof(MAGNET));
        *size = sizeof(MAGNET);
    }
    pthread_mutex_unlock(&lock);
    return *size > 0 || wanted != FN_MAGNET;
}

BOOL DeviceApi_GetKeyFunction(const wchar16 *path, uint8_t layer, uint8_t key, uint8_t *function,
                              uint8_t *data, int *size)
{
    return get_function(path, layer, key, function, data, size, FN_MACRO);
}

BOOL DeviceApi_GetKeyDKSFunction(const wchar16 *path, uint8_t layer, uint8_t key, uint8_t *function,
                                 uint8_t *data, int *size)
{
    return get_function(path, layer, key, function, data, size, FN_MAGNET);
}

/* The lighting of the current profile (26 bytes). A change is reported field by field. */
BOOL DeviceApi_SetPrefinedLight(const wchar16 *path, const uint8_t *light, uint8_t size)
{
    if (size != sizeof(LIGHT))
        return 0;
    pthread_mutex_lock(&lock);
    device_kb *kb = keyboard(path);
    LIGHT old = current(kb)->image.light, *now = &current(kb)->image.light;
    memcpy(now, light, sizeof *now);
    if (now->effect != old.effect)
        report(kb, 0x94, 0, now->effect);
    if (now->color_index != old.color_index)
        report(kb, 0x95, 0, now->color_index);
    if (now->brightness != old.brightness)
        report(kb, 0x96, 0, now->brightness);
    if (now->speed != old.speed)
        report(kb, 0x97, 0, now->speed);
    if (now->on != old.on)
        report(kb, 0x9B, 0, now->on);
    pthread_mutex_unlock(&lock);
    return 1;
}

BOOL DeviceApi_GetPrefinedLight(const wchar16 *path, uint8_t *light, uint8_t size)
{
    if (size != sizeof(LIGHT))
        return 0;
    pthread_mutex_lock(&lock);
    memcpy(light, &current(keyboard(path))->image.light, sizeof(LIGHT));
    pthread_mutex_unlock(&lock);
    return 1;
}

int DeviceApi_GetProfileCount(const wchar16 *path)
{
    pthread_mutex_lock(&lock);
    int count = keyboard(path)->count;
    pthread_mutex_unlock(&lock);
    return count;
}

/* Copies a name into a caller buffer of length characters, cut to fit. */
static void copy_name(wchar16 *out, const wchar16 *name, int length)
{
    int n = 0;
    for (; n < length - 1 && name[n]; n++)
        out[n] = name[n];
    if (length > 0)
        out[n] = 0;
}

BOOL DeviceApi_GetProfileName(const wchar16 *path, int index, wchar16 *name, uint8_t length)
{
    pthread_mutex_lock(&lock);
    device_kb *kb = keyboard(path);
    BOOL ok = index >= 0 && index < kb->count;
    copy_name(name, ok ? kb->profiles[index].name : u"", length);
    pthread_mutex_unlock(&lock);
    return ok;
}

/* A new name must be new and not empty; the onboard profile keeps its name. */
BOOL DeviceApi_SetProfileName(const wchar16 *path, const wchar16 *old_name, const wchar16 *new_name)
{
    pthread_mutex_lock(&lock);
    device_kb *kb = keyboard(path);
    int i = find_profile(kb, old_name);
    BOOL ok = i > 0 && new_name && new_name[0] && find_profile(kb, new_name) < 0;
    if (ok)
        set_name(&kb->profiles[i], new_name);
    pthread_mutex_unlock(&lock);
    return ok;
}

/* The current profile's index goes into the index buffer as a DWORD (4 bytes). */
BOOL DeviceApi_GetCurrentProfile(const wchar16 *path, uint8_t *index, wchar16 *name, uint8_t length)
{
    pthread_mutex_lock(&lock);
    device_kb *kb = keyboard(path);
    uint32_t current = (uint32_t)kb->current;
    if (index)
        memcpy(index, &current, sizeof current);
    copy_name(name, kb->profiles[kb->current].name, length);
    pthread_mutex_unlock(&lock);
    return 1;
}

BOOL DeviceApi_SetCurrentProfile(const wchar16 *path, const wchar16 *name)
{
    pthread_mutex_lock(&lock);
    device_kb *kb = keyboard(path);
    int i = find_profile(kb, name);
    if (i >= 0) {
        kb->current = i;
        report(kb, 0x93, 0x01, i + 1);
    }
    pthread_mutex_unlock(&lock);
    return i >= 0;
}

BOOL DeviceApi_GetProfile(const wchar16 *path, const wchar16 *name, uint8_t *data, int size)
{
    pthread_mutex_lock(&lock);
    device_kb *kb = keyboard(path);
    int i = find_profile(kb, name);
    BOOL ok = i >= 0 && size >= (int)sizeof(PROFILE_TYPE);
    if (ok)
        memcpy(data, &kb->profiles[i].data.image, sizeof(PROFILE_TYPE));
    pthread_mutex_unlock(&lock);
    return ok;
}

BOOL DeviceApi_AddProfile(const wchar16 *path, const wchar16 *name)
{
    pthread_mutex_lock(&lock);
    device_kb *kb = keyboard(path);
    BOOL ok = name && name[0] && kb->count < MAX_PROFILES && find_profile(kb, name) < 0;
    if (ok)
        new_profile(kb, name);
    pthread_mutex_unlock(&lock);
    return ok;
}

/* Neither the onboard profile nor the current one can be deleted. */
BOOL DeviceApi_DeleteProfile(const wchar16 *path, const wchar16 *name)
{
    pthread_mutex_lock(&lock);
    device_kb *kb = keyboard(path);
    int i = find_profile(kb, name);
    BOOL ok = i > 0 && i != kb->current;
    if (ok) {
        memmove(&kb->profiles[i], &kb->profiles[i + 1], (kb->count - i - 1) * sizeof(profile));
        kb->count--;
        if (kb->current > i)
            kb->current--;
    }
    pthread_mutex_unlock(&lock);
    return ok;
}

/* The file's settings go to the named profile, which is added if there is none. */
BOOL DeviceApi_ImportProfile(const wchar16 *path, const wchar16 *name, uint8_t name_size, const wchar16 *file)
{
    PROFILE_DATA d;
    if (!daemon_read_file(file, &d, sizeof d) || !name || !name[0])
        return 0;
    pthread_mutex_lock(&lock);
    device_kb *kb = keyboard(path);
    int i = find_profile(kb, name);
    if (i < 0 && kb->count < MAX_PROFILES) {
        i = kb->count;
        new_profile(kb, name);
    }
    if (i >= 0)
        kb->profiles[i].data = d;
    pthread_mutex_unlock(&lock);
    return i >= 0;
}

BOOL DeviceApi_ExportProfile(const wchar16 *path, const wchar16 *name, const wchar16 *file)
{
    PROFILE_DATA d;
    pthread_mutex_lock(&lock);
    device_kb *kb = keyboard(path);
    int i = find_profile(kb, name);
    if (i >= 0)
        d = kb->profiles[i].data;
    pthread_mutex_unlock(&lock);
    return i >= 0 && daemon_write_file(file, &d, sizeof d);
}

/* The source profile's settings overwrite the target's; the target keeps its name. */
BOOL DeviceApi_ApplyToTargetProfile(const wchar16 *path, const wchar16 *target, const wchar16 *source)
{
    pthread_mutex_lock(&lock);
    device_kb *kb = keyboard(path);
    int t = find_profile(kb, target), s = find_profile(kb, source);
    if (t >= 0 && s >= 0) {
        kb->profiles[t].data = kb->profiles[s].data;
        report(kb, 0x93, 0x07, t + 1);
    }
    pthread_mutex_unlock(&lock);
    return t >= 0 && s >= 0;
}

static RAPID_TRIGGER *rapid_trigger_table(device_kb *kb, uint8_t layer)
{
    return layer == 0 ? current(kb)->image.rt : layer == 1 ? current(kb)->rt_fn : NULL;
}

/* Fills the 9-byte record whose key index the caller put in byte 0. */
BOOL DeviceApi_GetRapidTriggle(const wchar16 *path, uint8_t *record, int *size, uint8_t layer)
{
    pthread_mutex_lock(&lock);
    RAPID_TRIGGER *table = rapid_trigger_table(keyboard(path), layer);
    BOOL ok = table && record[0] < KEYS;
    if (ok)
        memcpy(record + 1, &table[record[0]], sizeof(RAPID_TRIGGER));
    *size = ok ? sizeof(RAPID_TRIGGER_RECORD) : 0;
    pthread_mutex_unlock(&lock);
    return ok;
}

/* size / 9 records; key index 0xFF is every key. What a record changes follows the flag:
   0 the flag byte, 1 the actuation point (make and break positions), 2 the trigger distance,
   3 the break distance, 4 the make distance, 0xFF all of it. */
BOOL DeviceApi_SetRapidTriggle(const wchar16 *path, const uint8_t *records, int size, uint8_t layer, uint8_t modify)
{
    if (size <= 0 || size % sizeof(RAPID_TRIGGER_RECORD) || (modify > 4 && modify != 0xFF))
        return 0;
    pthread_mutex_lock(&lock);
    RAPID_TRIGGER *table = rapid_trigger_table(keyboard(path), layer);
    for (int r = 0; table && r < size / (int)sizeof(RAPID_TRIGGER_RECORD); r++) {
        RAPID_TRIGGER_RECORD rec;
        memcpy(&rec, records + r * sizeof rec, sizeof rec);
        for (int k = 0; k < KEYS; k++) {
            if (rec.index != 0xFF && rec.index != k)
                continue;
            RAPID_TRIGGER *t = &table[k];
            if (modify == 0xFF)
                *t = rec.data;
            else if (modify == 0)
                t->flag = rec.data.flag;
            else if (modify == 1)
                t->make_pos = rec.data.make_pos, t->break_pos = rec.data.break_pos;
            else if (modify == 2)
                t->trigger = rec.data.trigger;
            else if (modify == 3)
                t->break_dist = rec.data.break_dist;
            else
                t->make_dist = rec.data.make_dist;
        }
    }
    pthread_mutex_unlock(&lock);
    return table != NULL;
}

/* The device engages SOCD when it is switched on, and reports its state. */
BOOL DeviceApi_SetSOCDData(const wchar16 *path, uint8_t on, uint8_t state)
{
    pthread_mutex_lock(&lock);
    device_kb *kb = keyboard(path);
    current(kb)->image.socd_switch = on ? 1 : 0;
    current(kb)->image.socd_state = on ? 1 : 0;
    report(kb, 0x9C, 0, current(kb)->image.socd_state);
    pthread_mutex_unlock(&lock);
    return 1;
}

BOOL DeviceApi_GetCustomData(const wchar16 *path, uint8_t *tachyon, uint8_t *focus)
{
    pthread_mutex_lock(&lock);
    device_kb *kb = keyboard(path);
    *tachyon = kb->tachyon;
    *focus = kb->focus;
    pthread_mutex_unlock(&lock);
    return 1;
}

BOOL DeviceApi_SetCustomData(const wchar16 *path, uint8_t tachyon, uint8_t focus)
{
    pthread_mutex_lock(&lock);
    device_kb *kb = keyboard(path);
    kb->tachyon = tachyon;
    kb->focus = focus;
    pthread_mutex_unlock(&lock);
    return 1;
}
