/* A plain stand-in for the two calls the add-in makes to Windows' window manager (user32.dll),
 * which can't run here. Off Windows, dotnet build compiles it with gcc into libuser32.so beside
 * PicassoAddIn.dll, where Mono loads it for DllImport("user32.dll"). There are no windows here:
 * FindWindow makes a handle from the names asked for, and SendMessage prints what it was given. */
#include <stdint.h>
#include <stdio.h>

intptr_t FindWindow(const char *className, const char *windowName)
{
    uint32_t handle = 0;
    const char *c;

    for (c = className; c != NULL && *c != '\0'; c++)
    {
        handle = handle * 31 + (unsigned char)*c;
    }
    for (c = windowName; c != NULL && *c != '\0'; c++)
    {
        handle = handle * 31 + (unsigned char)*c;
    }
    return (intptr_t)(handle | 1);
}

int SendMessage(intptr_t hWnd, int wMsg, intptr_t wParam, intptr_t lParam)
{
    printf("SendMessage: hWnd 0x%lx, message 0x%x, wParam 0x%lx, lParam 0x%lx\n",
           (unsigned long)hWnd, (unsigned int)wMsg, (unsigned long)wParam, (unsigned long)lParam);
    fflush(stdout);
    return 0;
}
