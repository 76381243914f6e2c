/*
 * Request object holding only a step number, not marked Serializable, with no range check on
 * StepNo.
 */
namespace DBEngineDataProtocols
{
  /// <summary>
  /// Summary description for BackupRunStep.
  /// </summary>
  public class BackupRunStep
  {
    private long m_stepNo;
    public long StepNo
    {
      get
      {
        return m_stepNo;
      }
      set
      {
        m_stepNo = value;
      }
    }

    public BackupRunStep()
    {
    }
  }
}
