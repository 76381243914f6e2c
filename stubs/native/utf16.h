/*
 * Shared by the stand-ins of this folder (no stand-in itself): their callers marshal strings as
 * UTF-16 (CharSet.Unicode); the stand-ins record and hand out UTF-8.
 */
#include <stdint.h>
#include <stdlib.h>

/* A UTF-16 string as a new UTF-8 string; NULL gives NULL. */
static char *to_utf8(const uint16_t *s)
{
    size_t n = 0, i = 0;
    char *out;
    if (s == NULL)
        return NULL;
    while (s[n])
        n++;
    out = malloc(n * 3 + 1);
    for (; *s; s++)
    {
        uint32_t c = *s;
        if (c >= 0xD800 && c < 0xDC00 && s[1] >= 0xDC00 && s[1] < 0xE000)
            c = 0x10000 + ((c - 0xD800) << 10) + (*++s - 0xDC00);
        if (c < 0x80)
            out[i++] = (char)c;
        else if (c < 0x800)
        {
            out[i++] = (char)(0xC0 | (c >> 6));
            out[i++] = (char)(0x80 | (c & 0x3F));
        }
        else if (c < 0x10000)
        {
            out[i++] = (char)(0xE0 | (c >> 12));
            out[i++] = (char)(0x80 | ((c >> 6) & 0x3F));
            out[i++] = (char)(0x80 | (c & 0x3F));
        }
        else
        {
            out[i++] = (char)(0xF0 | (c >> 18));
            out[i++] = (char)(0x80 | ((c >> 12) & 0x3F));
            out[i++] = (char)(0x80 | ((c >> 6) & 0x3F));
            out[i++] = (char)(0x80 | (c & 0x3F));
        }
    }
    out[i] = 0;
    return out;
}
