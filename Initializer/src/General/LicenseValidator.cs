/*
 * Reads license details for a key by passing the key to a native library function, which fills a
 * fixed-layout structure that read-only properties then expose one field at a time. The
 * constructor does the whole check, so the properties hold final values as soon as an instance
 * exists.
 */
using System;
using System.Runtime.InteropServices;

namespace General
{
	class LicenseValidator
	{
		/// <summary>
		/// Field order and one-byte packing define the unmanaged layout that the native function
		/// writes into, so adding, removing or reordering fields shifts where each value lands.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		private struct ExData
		{
			public bool IsValid;
			public bool IsExpired;
			public bool IsEvaluation;
			public bool IsUnlimited;
			public int EvaluationDays;
			public int ComputersAllowed;
			public int DaysPassed;
			public bool HasConnector;
			public bool HasW3CLogs;
			public bool HasSyslog;
            public bool HasReportPack;
		};

		ExData exData;

		[DllImport("plmodlop.dll", EntryPoint = "ProcessDataEx")]
		private static extern int ProcessDataEx([MarshalAs(UnmanagedType.LPStr)] string p_strSerial, ref ExData exData);

        [DllImport(@"plmodlop.dll")]
		public static extern int Initialize([MarshalAs(UnmanagedType.LPStr)] string p_strSerial);

        [DllImport(@"plmodlop.dll")]
		public static extern void Uninitialize(Int32 p_handle);

		public LicenseValidator(string key)
		{
			ValidateLicense(key);
		}

		private void InitializeResult()
		{
			// The defaults describe an unusable license: not valid, expired, evaluation, counts of
			// -1 and every feature off.
			exData = new ExData();
			exData.IsValid = false;
			exData.IsExpired = true;
			exData.IsEvaluation = true;
			exData.IsUnlimited = false;
			exData.EvaluationDays = -1;
			exData.ComputersAllowed = -1;
			exData.DaysPassed = -1;
			exData.HasConnector = false;
			exData.HasW3CLogs = false;
			exData.HasSyslog = false;
            exData.HasReportPack = false;
		}

		private void ValidateLicense(string key)
		{
			InitializeResult();

			// If the native call throws, the exception is discarded and the properties report the
			// defaults set just above.
			try
			{
				ProcessDataEx(key, ref exData);
			}
			catch
			{
			}
		}

        #region Properties
        public int EvaluationDays { get { return exData.EvaluationDays; } }
		public bool IsExpired { get { return exData.IsExpired; } }
		public bool IsValid { get { return exData.IsValid; } }
		public bool IsEvaluation { get { return exData.IsEvaluation; } }
		public bool IsUnlimited { get { return exData.IsUnlimited; } }
		public int ComputersAllowed { get { return exData.ComputersAllowed; } }
		public int DaysPassed { get { return exData.DaysPassed; } }
		public bool HasConnector { get { return exData.HasConnector; } }
		public bool HasW3CLogs { get { return exData.HasW3CLogs; } }
		public bool HasSyslog { get { return exData.HasSyslog; } }
		public bool HasReportPack { get { return exData.HasReportPack; } }
		#endregion
	}
}
