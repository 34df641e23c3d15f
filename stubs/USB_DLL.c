/* Stand-in for the device vendor's native USB helper library (Lib\USB_DLL.dll).
   It reads the product names of the attached USB devices from /sys/bus/usb/devices/NAME/product. */
#include <glob.h>
#include <stdio.h>
#include <string.h>

int IsVRFound(void)
{
    glob_t g;
    char line[256];
    size_t i;
    int bFound = 0;
    if (glob("/sys/bus/usb/devices/*/product", 0, NULL, &g) != 0)
        return 0;
    for (i = 0; i < g.gl_pathc && !bFound; i++) {
        FILE *f = fopen(g.gl_pathv[i], "r");
        if (f && fgets(line, sizeof line, f))
            bFound = strstr(line, "VR") != NULL;
        if (f)
            fclose(f);
    }
    globfree(&g);
    return bFound;
}
