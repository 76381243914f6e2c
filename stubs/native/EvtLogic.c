/*
 * Stand-in for EvtLogic.dll, the product's native classifier of Windows events, which can't be
 * had here. The collector (WinNTCollector WinCollectorEngine) calls only LMLocalLogicFree, to free the
 * alert texts that EvtExtractor.dll hands out with events; the EvtExtractor stand-in hands out
 * none, and this frees what it is given.
 * Built by make into bin/libEvtLogic.so, the name Mono tries for "EvtLogic.dll".
 */
#include <stdlib.h>

void LMLocalLogicFree(void *pointer)
{
    free(pointer);
}
