/*
 * Serializable request carrying a table name, a records-per-step count and a collection of filter
 * lines; the constructor fills in starting values so callers set only what they need.
 */
using System;

using static selmcrmi.FiltersSettings;
namespace DBEngineDataProtocols
{
  /// <summary>
  /// BackupInit is called in order to initialize a database backup
  /// </summary>
  [Serializable]
  public class BackupInit
  {
    public BackupInit()
    {
      // Starts at -1 until a caller sets it; neither the setter nor the constructor checks the
      // range.
      m_numRecorsPerStep = -1;
      // Lines starts as an empty collection rather than null, though the setter can still replace
      // it with null.
      m_lines = new FilterLineCollection ();
    }

    private string m_tableName;
    public string TableName
    {
      get
      {
        return m_tableName;
      }
      set
      {
        m_tableName = value;
      }
    }

    private long m_numRecorsPerStep;
    public long NumRecordsPerStep
    {
      get
      {
        return m_numRecorsPerStep;
      }
      set
      {
        m_numRecorsPerStep = value;
      }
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
  }
}
