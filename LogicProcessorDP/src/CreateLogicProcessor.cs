/*
 * Serializable holder of a processor type and a computer name, each stored exactly as assigned.
 */
namespace LogicProcessorDP
{
    using System; 

    [Serializable]
    public class CreateLogicProcessor
    {
        /// <summary>
        /// Aliases share values, so ptW3C and W3celff both store 2.
        /// </summary>
        private ProcessorType m_type;
        private string m_computerName; 
   
        public ProcessorType Type
        {
            get { return m_type; }
            set { m_type = value; }
        }

        public string ComputerName
        {
            get { return m_computerName; }
            set { m_computerName = value; }
        }
    }
}
