/*
 * Checks a license key by handing it to a native library, which fills a marshalled struct of
 * license flags and counts, and exposes each field through a read-only property. The constructor
 * runs the check once, so every property reflects that single call. Before the call, the struct is
 * reset to defaults meaning no usable license. Those defaults are what callers see if the native
 * call throws.
 */
using System;
using System.Runtime.InteropServices;

namespace General
{
    class LicenseValidator
    {
        /// <summary>
        /// Takes the key as an ANSI string and writes its results into the struct passed by
        /// reference.
        /// </summary>
        [DllImport("plmodlop.dll")]
        private static extern Int32 ProcessDataEx([MarshalAs(UnmanagedType.LPStr)] string p_strSerial, ref ExData exData);

        [DllImport("plmodlop.dll")]
        public static extern Int32 Initialize([MarshalAs(UnmanagedType.LPStr)] string p_strSerial);

        [DllImport("plmodlop.dll")]
        public static extern void Uninitialize(Int32 p_handle);

        private ExData exData;

        public LicenseValidator(string key)
        {
            ValidateLicense(key);
        }

        private void InitializeResult()
        {
            // Resets every field so an exception before the native write leaves a not-valid,
            // expired evaluation with -1 for all counts.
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
            // Any exception from the native call, such as the library failing to load, is
            // swallowed and the defaults from InitializeResult stand.
            try
            {
                ProcessDataEx(key, ref exData);
            }
            catch (System.Exception)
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
        /// Field order and types must match the layout the native library writes, because the
        /// struct is marshalled field by field; reordering or adding fields would misplace its
        /// values.
        /// </summary>
        struct ExData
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
