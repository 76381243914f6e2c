/*
 * Stand-in for Netapi32's NetMessageBufferSend, which sends a network pop-up through the Windows
 * Messenger service, which can't be had here.
 * It records each message it is given as one line, "msgname<TAB>text" in UTF-8, appended to
 * Netapi32.log in the current folder, and reports success (NERR_Success).
 * Built by make into bin/libNetapi32.so, the name Mono tries for "Netapi32".
 */
#include <stdio.h>
#include "utf16.h"

/* Writes a UTF-16 string (the caller marshals CharSet.Unicode) as UTF-8. */
static void write_utf16(FILE *log, const uint16_t *s)
{
    char *text = to_utf8(s);
    if (text)
        fputs(text, log);
    free(text);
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
