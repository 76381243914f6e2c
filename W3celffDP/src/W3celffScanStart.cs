using System;

namespace W3celffDP
{
	/// <summary>
	/// Asks the W3C collector to scan the log folders of one computer under one job id.
	/// </summary>
	[Serializable]
	public class W3celffScanStart
	{
		public string ComputerName;
		public string JobId;
		/// <summary>A scan of the same computer still running is stopped first.</summary>
		public bool StopScanIfRunning;
		public int ChunkSize;

		public W3celffScanStart()
		{
		}
	}
}
