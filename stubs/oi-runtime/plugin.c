/*
 * Stand-in for the vendor's runtime plug-in libraries (drvlan-udp, prtslc, debinfoelf-dwarf,
 * appcodecsc-scf). The stand-in runtime (oi-runtime.c) does the driver and protocol work itself;
 * these libraries only have to exist and load. Built once per plug-in with PLUGIN_ID set.
 */
#ifndef PLUGIN_ID
#define PLUGIN_ID "plugin"
#endif

__attribute__((visibility("default"))) const char *OIPluginId(void) { return PLUGIN_ID; }
