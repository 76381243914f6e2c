/*
 * Serializable holder of a list of per-computer entry counts.
 */
namespace LogicProcessorDP
{
    using System; 
    using System.Collections.Generic; 

    [Serializable]
    public class ProcessEventsResults
    {
        private List<ComputerEventsCount> m_computersInfo; 

        public ProcessEventsResults()
        {
             // Starts empty so ComputersInfo is non-null after construction, though the setter can
             // still replace it with null.
             m_computersInfo = new List<ComputerEventsCount>(); 
        } 

        public List<ComputerEventsCount> ComputersInfo
        {
            get { return m_computersInfo; }
            set { m_computersInfo = value; }
        }
    }
}
