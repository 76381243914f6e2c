/*
 * Reads license status for a key from a native library and exposes it as read-only properties. The
 * constructor fills a private struct with restrictive defaults, then passes it by reference to
 * ProcessDataEx, which may overwrite any field. Exceptions from that call are swallowed, so if the
 * library or entry point can't be loaded, the properties report the defaults. Initialize and
 * Uninitialize are public imports that this class does not call itself.
 */
using System.Runtime.InteropServices;

namespace General
{
    internal class LicenseValidator
    {
        private ExData exData;

        /// <summary>
        /// Because of ref, the struct is marshaled in and out, so ExData's field order and types
        /// must match what the native function expects.
        /// </summary>
        [DllImport("plmodlop.dll", EntryPoint = "ProcessDataEx")]
        private static extern int ProcessDataEx([MarshalAs(UnmanagedType.LPStr)] string p_strSerial, ref ExData exData);

        [DllImport("plmodlop.dll", EntryPoint = "Initialize")]
        public static extern int Initialize([MarshalAs(UnmanagedType.LPStr)] string p_strSerial);

        [DllImport("plmodlop.dll", EntryPoint = "Uninitialize")]
        public static extern void Uninitialize(int p_handle);

        public LicenseValidator(string key)
        {
            ValidateLicense(key);
        }

        private void InitializeResult()
        {
            // Fields start as invalid, expired, evaluation and not unlimited, with every add-on
            // off, so a call that writes nothing grants nothing.
            exData = new ExData();
            exData.IsValid = false;
            exData.IsExpired = true;
            exData.IsEvaluation = true;
            exData.IsUnlimited = false;
            // -1 marks the numeric fields as not set by the library.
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
            // Must run before the native call so the struct holds the defaults it may overwrite.
            InitializeResult();
            try
            {
                ProcessDataEx(key, ref exData);
            }
            catch
            {
            }
        }

        public int EvaluationDays
        {
            get { return exData.EvaluationDays; }
        }

        public bool IsExpired
        {
            get { return exData.IsExpired; }
        }

        public bool IsValid
        {
            get { return exData.IsValid; }
        }

        public bool IsEvaluation
        {
            get { return exData.IsEvaluation; }
        }

        public bool IsUnlimited
        {
            get { return exData.IsUnlimited; }
        }

        public int ComputersAllowed
        {
            get { return exData.ComputersAllowed; }
        }

        public int DaysPassed
        {
            get { return exData.DaysPassed; }
        }

        public bool HasConnector
        {
            get { return exData.HasConnector; }
        }

        public bool HasW3CLogs
        {
            get { return exData.HasW3CLogs; }
        }

        public bool HasSyslog
        {
            get { return exData.HasSyslog; }
        }

        public bool HasReportPack
        {
            get { return exData.HasReportPack; }
        }

        /// <summary>
        /// C# structs use sequential layout by default, and each bool here marshals as a 4-byte
        /// Win32 BOOL, so reordering or retyping fields changes the native layout.
        /// </summary>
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
        }
    }
}
