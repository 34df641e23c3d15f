/* Shared by the stand-ins for the vendor's native libraries: hands a string out as Mono frees an
   out BStr, free(p - 4): the byte length in four bytes, then the UTF-16 characters and a 0. */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

static uint16_t *MakeBStr(const char *s)
{
    uint32_t n = (uint32_t)strlen(s), i;
    uint32_t *p = malloc(4 + 2 * n + 2);
    uint16_t *w = (uint16_t *)(p + 1);
    p[0] = 2 * n;
    for (i = 0; i <= n; i++)
        w[i] = (unsigned char)s[i];
    return w;
}
