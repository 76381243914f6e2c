namespace LogicProcessorDP
{
    /// <summary>
    /// Explicit values keep serialized numbers stable if members are reordered.
    /// </summary>
    public enum ProcessorType
    {
        Windows = 0,
        Syslog = 1,
        W3celff = 2
    }
}
