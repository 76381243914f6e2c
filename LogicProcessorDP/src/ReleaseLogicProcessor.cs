/*
 * Serializable holder of a single processor Guid, left as Guid.Empty until assigned.
 */
namespace LogicProcessorDP
{
    using System; 

    [Serializable]
    public class ReleaseLogicProcessor
    {
        private Guid m_processorId; 

        public Guid ProcessorId
        {
            get { return m_processorId; }
            set { m_processorId = value; }
        }
    }
}
