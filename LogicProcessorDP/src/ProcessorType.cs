namespace LogicProcessorDP
{
    /// <summary>
    /// Explicit values keep serialized numbers stable if members are reordered.
    /// </summary>
    public enum ProcessorType
    {
        Windows = 0,
        Syslog = 1,
        W3celff = 2,

        // Names the callers use for the same processors
        SyslogProcessor = Syslog,
        PATTERN_PROCESSOR = W3celff,
        ptW3C = W3celff
    }
}
