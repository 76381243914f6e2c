using System;

namespace CalvaTro.Exceptions
{
    /// <summary>
    /// Thrown by FormApplication.Run when the framework configuration can't be loaded.
    /// </summary>
    public class FailedToInitializeException : Exception
    {
        public FailedToInitializeException(string message)
            : base(message)
        {
        }
    }
}
