namespace SELMInterfaces
{
    /// <summary>
    /// Result codes of the event-log extractor (EvtExtractor.dll) and of the collector. 0 is
    /// success; ERR_NOTHING_TODO and ERR_CRITICAL also come back in place of an events pointer, so
    /// they are small values that no pointer takes; ERR_FAILURE is the host's E_FAIL.
    /// </summary>
    public enum ErrorCode : uint
    {
        ERR_SUCCESS = 0,
        ERR_INVALID_PARAM = 1,
        ERR_NOTHING_TODO = 2,
        ERR_CRITICAL = 3,
        ERR_FAILURE = 0xFFFFFFFF
    }
}
