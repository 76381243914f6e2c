/*
 * Stand-in for plmodlop.dll, the product's native licence library, which can't be had here.
 * It refuses every key: Initialize gives no handle and ProcessDataEx leaves the caller's
 * result untouched, so the callers keep their defaults (invalid, expired, no features).
 * Built by make into bin/libplmodlop.so, the name Mono tries for "plmodlop.dll".
 */

/* The result record the callers pass (General.LicenseValidator.ExData); never written here. */
struct ExData;

int ProcessDataEx(const char *serial, struct ExData *data)
{
    (void)serial;
    (void)data;
    return 0;
}

int Initialize(const char *serial)
{
    (void)serial;
    return 0;
}

void Uninitialize(int handle)
{
    (void)handle;
}
