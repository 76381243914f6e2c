/*
 * Serializable holder of one processor Guid, which stays Guid.Empty until the setter runs.
 */
namespace LogicProcessorDP
{
    using System; 

    [Serializable]
    public class CreateLogicProcessorResults
    {
        private Guid m_processorId; 

        public Guid ProcessorId
        {
            get { return m_processorId; }
            set { m_processorId = value; }
        }
    }
}
