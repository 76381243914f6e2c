/*
 * Serializable session request naming a table and a collection of filter lines, alongside the
 * session id inherited from SessionBasedData.
 */
using System;

using static selmcrmi.FiltersSettings;
namespace DBEngineDataProtocols
{
	/// <summary>
	/// Summary description for DeleteData.
	/// </summary>
	[Serializable]
	public class DeleteData : SessionBasedData
	{
		public DeleteData()
		{
			// Lines starts empty rather than null, while TableName stays null until set.
			m_lines = new FilterLineCollection ();
		}

    string m_strTableName;
    public string TableName
    {
      get
      {
        return m_strTableName;
      }
      set
      {
        m_strTableName = value;
      }
    }

    FilterLineCollection m_lines;
    public FilterLineCollection Lines
		{
			get
			{
				return m_lines;
			}
			set
			{
				m_lines = value;
			}
		}
	}
}
