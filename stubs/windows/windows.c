/* Stand-in for Windows' user32.dll and powrprof.dll, built as libuser32.so and libpowrprof.so so
 * that Mono finds them for the agent's DllImport. Each call only prints its name and arguments to
 * standard error. */
#include <stdint.h>
#include <stdio.h>

void keybd_event(unsigned char virtual_key, unsigned char scan_code, uint32_t flags, uintptr_t extra_info)
{
    fprintf(stderr, "keybd_event %u %u %u %lu\n", virtual_key, scan_code, flags, (unsigned long)extra_info);
}

int LockWorkStation(void)
{
    fprintf(stderr, "LockWorkStation\n");
    return 1;
}

int PostMessageW(void *window, uint32_t message, intptr_t w_param, intptr_t l_param)
{
    fprintf(stderr, "PostMessage %#lx %#x %#lx %ld\n", (unsigned long)(uintptr_t)window, message, (long)w_param, (long)l_param);
    return 1;
}

int SetSuspendState(int hibernate, int force_critical, int disable_wake_event)
{
    fprintf(stderr, "SetSuspendState %d %d %d\n", hibernate, force_critical, disable_wake_event);
    return 1;
}
