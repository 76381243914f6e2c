/*
 * Stand-in for LANDETROCommsWrapper.dll, the product's native library that sends SMS messages
 * through a GSM device or an SMS service, neither of which can be had here.
 * SendSmsMessage records each message it is given as one line, "numbers<TAB>text", appended to
 * LANDETROCommsWrapper.log in the current folder, and reports it sent.
 * Built by make into bin/libLANDETROCommsWrapper.so, the name Mono tries for "LANDETROCommsWrapper.dll".
 */
#include <stdio.h>

/* numbers: ';'-separated; configFilePath: the transport settings file; regKey: the product's key */
int SendSmsMessage(const char *numbers, const char *text, const char *configFilePath, const char *regKey)
{
    FILE *log = fopen("LANDETROCommsWrapper.log", "a");
    (void)configFilePath;
    (void)regKey;
    if (log == NULL)
        return 0;
    fprintf(log, "%s\t%s\n", numbers ? numbers : "", text ? text : "");
    fclose(log);
    return 1;
}
