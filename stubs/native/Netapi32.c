/*
 * Stand-in for Netapi32's NetMessageBufferSend, which sends a network pop-up through the Windows
 * Messenger service, which can't be had here.
 * It records each message it is given as one line, "msgname<TAB>text" in UTF-8, appended to
 * Netapi32.log in the current folder, and reports success (NERR_Success).
 * Built by make into bin/libNetapi32.so, the name Mono tries for "Netapi32".
 */
#include <stdint.h>
#include <stdio.h>

/* Writes a UTF-16 string (the caller marshals CharSet.Unicode) as UTF-8. */
static void write_utf16(FILE *log, const uint16_t *s)
{
    for (; s && *s; s++)
    {
        uint32_t c = *s;
        if (c >= 0xD800 && c < 0xDC00 && s[1] >= 0xDC00 && s[1] < 0xE000)
            c = 0x10000 + ((c - 0xD800) << 10) + (*++s - 0xDC00);
        if (c < 0x80)
            fputc((int)c, log);
        else if (c < 0x800)
            fprintf(log, "%c%c", 0xC0 | (c >> 6), 0x80 | (c & 0x3F));
        else if (c < 0x10000)
            fprintf(log, "%c%c%c", 0xE0 | (c >> 12), 0x80 | ((c >> 6) & 0x3F), 0x80 | (c & 0x3F));
        else
            fprintf(log, "%c%c%c%c", 0xF0 | (c >> 18), 0x80 | ((c >> 12) & 0x3F), 0x80 | ((c >> 6) & 0x3F), 0x80 | (c & 0x3F));
    }
}

int NetMessageBufferSend(const uint16_t *servername, const uint16_t *msgname, const uint16_t *fromname,
                         const uint16_t *buf, int buflen)
{
    FILE *log = fopen("Netapi32.log", "a");
    (void)servername;
    (void)fromname;
    (void)buflen;
    if (log == NULL)
        return 2102; /* NERR_NetNotStarted */
    write_utf16(log, msgname);
    fputc('\t', log);
    write_utf16(log, buf);
    fputc('\n', log);
    fclose(log);
    return 0;
}
