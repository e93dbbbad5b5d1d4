/*
 * Stand-in for the Windows User32 library, built to libUser32.so for running under Mono.
 * This machine has no Windows desktop and so no windows: FindWindow finds none,
 * GetForegroundWindow answers none, and SendMessage has no window to deliver to.
 */
#include <stdint.h>

void *GetForegroundWindow(void)
{
    return 0;
}

void *FindWindow(const void *lpszClassName, const void *lpszWindowName)
{
    return 0;
}

intptr_t SendMessage(void *hWnd, int msg, intptr_t wParam, intptr_t lParam)
{
    return 0;
}
