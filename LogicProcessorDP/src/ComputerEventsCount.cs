/*
 * Serializable holder pairing a computer name with an entry count, both read and written through
 * plain properties with no validation.
 */
namespace LogicProcessorDP
{
    using System; 

    [Serializable]
    public class ComputerEventsCount
    {
        /// <summary>
        /// Defaults to zero until set.
        /// </summary>
        private int m_entriesNo; 
        private string m_computerName; 

        public string ComputerName
        {
            get { return m_computerName; }
            set { m_computerName = value; }
        }

        public int EntriesNo
        {
            get { return m_entriesNo; }
            set { m_entriesNo = value; }
        }
    }
}
