/* Stand-in for the keyboard driver daemon's DaemonApi.dll (not the real library):
   shared declarations of its in-memory per-device-path store. */
#ifndef DAEMON_H
#define DAEMON_H
#endif
