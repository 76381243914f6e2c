namespace DBEngineDataProtocols
{
	/// <summary>
	/// Summary description for GetCountReturn.
	/// </summary>
	public class GetCountReturn
	{
    /// <summary>
    /// A long, so counts beyond the int range used elsewhere in paging still fit.
    /// </summary>
    private long m_count;
    public long Count
    {
      get
      { return m_count; }
      set
      { m_count = value; }
    }

    public GetCountReturn ()
		{
		}
	}
}
