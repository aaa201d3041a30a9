/* Stand-in for Windows' user32.dll (the PC build's window calls): the three functions that src/
   imports, each doing nothing. Built by Program.csproj into the output as user32.dll.so, the name
   .NET on Linux loads for [DllImport("user32.dll")]. There is no window to find or show. */
#include <stdint.h>

void *GetActiveWindow(void) { return 0; }

int ShowWindow(void *window, int command) { (void)window; (void)command; return 0; }

void *FindWindow(const char *className, const char *windowName) { (void)className; (void)windowName; return 0; }
