/* Stand-in for DaemonApi.dll: the MacroApi_* functions (filled by the macro editor's issue). */
#include "daemon.h"
