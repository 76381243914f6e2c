/*
 * Session request naming a table and its filter lines; unlike DeleteData, it is not marked
 * Serializable.
 */
using static selmcrmi.FiltersSettings;
namespace DBEngineDataProtocols
{
	/// <summary>
	/// Summary description for GetCount.
	/// </summary>
	public class GetCount:SessionBasedData
	{
    private string m_tableName;
    public string TableName
    {
      get
      { return m_tableName; }
      set
      { m_tableName = value; }
    }

    private FilterLineCollection m_lines;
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
		
    /// <summary>
    /// The constructor leaves Lines null, so callers must assign a collection before anything reads
    /// it.
    /// </summary>
    public GetCount ()
		{
		}
	}
}
