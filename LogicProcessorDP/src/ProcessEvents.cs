/*
 * Serializable holder pairing a processor Guid with a raw data pointer.
 */
namespace LogicProcessorDP
{
    using System; 

    [Serializable]
    public class ProcessEvents
    {
        /// <summary>
        /// Holds only an address, which is meaningful only inside the process that set it.
        /// </summary>
        private IntPtr m_data; 
        private Guid m_processorId; 

        public Guid ProcessorId
        {
            get { return m_processorId; }
            set { m_processorId = value; }
        }

        public IntPtr Data
        {
            get { return m_data; }
            set { m_data = value; }
        }
    }
}
