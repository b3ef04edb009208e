/* Stand-in, not part of the product: the three functions of Windows' user32 that the login uses.
 * This machine has no other windows to find, so FindWindow finds none and the others do nothing. */
#include <stddef.h>

void *FindWindow(const void *lpClassName, const void *lpWindowName) { return NULL; }
int ShowWindowAsync(void *hWnd, int nCmdShow) { return 0; }
int SetForegroundWindow(void *hWnd) { return 0; }
