/*
 * Stand-in for EvtExtractor.dll, the product's native reader of the Windows event logs of the
 * scanned computers, which can't be had here (and no other computer's event log can be read).
 * It accepts each scan the collector (WinNTCollector WinCollectorEngine) starts, records what it was asked,
 * and reports that there is nothing new to collect: the last event number stays the one it was
 * given, with 0 events read and 0 ignored. It frees what it hands out.
 * - SetExtractorState keeps the folder it is given (the debug folder); InitScanMachine appends
 *   its parameters there to EvtExtractor.log, one line a scan, the lines of the parameters
 *   joined by tabs, the credentials line written as "*".
 * - A log already under scan on that computer is refused with ERR_FAILURE.
 * - Strings are taken as UTF-16 (CharSet.Unicode) and handed out as UTF-8, which Mono's
 *   Marshal.PtrToStringAuto reads on Linux.
 * Built by make into bin/libEvtExtractor.so, the name Mono tries for "EvtExtractor.dll".
 */
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include "utf16.h"

/* The codes of the collector's ErrorCode enum (WinNTCollector ErrorCode.cs). */
#define ERR_SUCCESS      0u
#define ERR_NOTHING_TODO 2u
#define ERR_FAILURE      0xFFFFFFFFu

/* Lines of the scan parameters (WinCollectorEngine.ScanMachine). */
#define LINE_MACHINE     0
#define LINE_LOG         1
#define LINE_LAST_EVENT  6
#define LINE_CREDENTIALS 7

struct scan
{
    uint32_t key;
    char *machine;
    char *log;
    char *lastEvent;
    int reported;
    struct scan *next;
};

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static struct scan *scans;
static uint32_t lastKey;
static char *folder;

/* Line number `index` of a '\n'-separated text, as a new string ("" when there are fewer lines). */
static char *line_of(const char *text, int index)
{
    const char *end;
    char *out;
    while (index-- > 0 && text)
    {
        text = strchr(text, '\n');
        if (text)
            text++;
    }
    if (text == NULL)
        text = "";
    end = strchr(text, '\n');
    if (end == NULL)
        end = text + strlen(text);
    out = malloc(end - text + 1);
    memcpy(out, text, end - text);
    out[end - text] = 0;
    return out;
}

static void record(const char *params)
{
    char *path;
    FILE *log;
    int line = 0;
    if (folder == NULL || *folder == 0)
        return;
    path = malloc(strlen(folder) + sizeof "/EvtExtractor.log");
    sprintf(path, "%s/EvtExtractor.log", folder);
    log = fopen(path, "a");
    free(path);
    if (log == NULL)
        return;
    for (; *params; params++)
    {
        if (*params == '\n')
        {
            if (++line == LINE_CREDENTIALS)
                fputs("\t*", log);
            else
                fputc('\t', log);
        }
        else if (line != LINE_CREDENTIALS)
            fputc(*params, log);
    }
    fputc('\n', log);
    fclose(log);
}

static void free_scan(struct scan *s)
{
    free(s->machine);
    free(s->log);
    free(s->lastEvent);
    free(s);
}

/* Resource strings the extractor wants: none. */
int GetStringValues(char **valueName, const uint16_t *value)
{
    (void)valueName;
    (void)value;
    return 0;
}

int SetExtractorState(const uint16_t *debugFolder, int debugEnabled, int memoryLimit)
{
    (void)debugEnabled;
    (void)memoryLimit;
    pthread_mutex_lock(&lock);
    free(folder);
    folder = to_utf8(debugFolder);
    pthread_mutex_unlock(&lock);
    return ERR_SUCCESS;
}

void LMLocalFree(void *pointer)
{
    free(pointer);
}

uint32_t InitScanMachine(const uint16_t *initParams)
{
    char *params = to_utf8(initParams);
    struct scan *s;
    uint32_t key = ERR_FAILURE;
    if (params == NULL)
        return ERR_FAILURE;
    s = calloc(1, sizeof *s);
    s->machine = line_of(params, LINE_MACHINE);
    s->log = line_of(params, LINE_LOG);
    s->lastEvent = line_of(params, LINE_LAST_EVENT);

    pthread_mutex_lock(&lock);
    for (struct scan *o = scans; o; o = o->next)
        if (strcasecmp(o->machine, s->machine) == 0 && strcasecmp(o->log, s->log) == 0)
            goto done;
    record(params);
    if (++lastKey == ERR_FAILURE)
        lastKey = 1;
    s->key = key = lastKey;
    s->next = scans;
    scans = s;
    s = NULL;
done:
    pthread_mutex_unlock(&lock);
    if (s)
        free_scan(s);
    free(params);
    return key;
}

/*
 * One batch of a scan: no events (NULL) with the result "lastEvent\ntotal\nignored" the first
 * time, then ERR_NOTHING_TODO.
 */
void *GetScannedEvents(uint32_t scanKey, uint32_t eventsCount, char **result)
{
    void *events = (void *)(uintptr_t)ERR_NOTHING_TODO;
    (void)eventsCount;
    pthread_mutex_lock(&lock);
    for (struct scan *s = scans; s; s = s->next)
    {
        if (s->key == scanKey && !s->reported)
        {
            s->reported = 1;
            *result = malloc(strlen(s->lastEvent) + sizeof "\n0\n0");
            sprintf(*result, "%s\n0\n0", s->lastEvent);
            events = NULL;
        }
    }
    pthread_mutex_unlock(&lock);
    return events;
}

/* Ends every scan of the computer named on the first line of the text it is given. */
void UnInitScanMachine(const uint16_t *initParams)
{
    char *text = to_utf8(initParams);
    char *machine = line_of(text ? text : "", LINE_MACHINE);
    pthread_mutex_lock(&lock);
    for (struct scan **p = &scans; *p;)
    {
        struct scan *s = *p;
        if (strcasecmp(s->machine, machine) == 0)
        {
            *p = s->next;
            free_scan(s);
        }
        else
            p = &s->next;
    }
    pthread_mutex_unlock(&lock);
    free(machine);
    free(text);
}
