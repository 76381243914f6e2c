namespace DbEngine
{
	/// <summary>
	/// Result codes of the database plug-in, the host's S_OK and E_FAIL.
	/// </summary>
	public class DBEngineErrors
	{
		public const ulong SUCCESS = Globals.S_OK;
		public const ulong GENERAL_ERROR = Globals.E_FAIL;
	}
}
