using System;
using System.Reflection;
using selmcrmi;
using SelmProcessor;

namespace Service.Tests
{
    internal static class ServiceHost
    {
        /// <summary>
        /// The scheduler as OnStart makes it past the licence check, its timers stopped; without the
        /// service object (and its monitor server), which it needs only to stop.
        /// </summary>
        internal static ScanOrderManager StartBehindLicence(ServiceProvider sp)
        {
            ScanOrderManager manager = new ScanOrderManager(null, sp);
            manager.timer.Enabled = false;
            manager.maintenenceTimer.Enabled = false;

            // What CheckLicense keeps for a valid key that allows ten computers, W3C logs and syslog.
            Type type = typeof(SelmProc).Assembly.GetType("General.LicenseValidator");
            object validator = Activator.CreateInstance(type, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { "" }, null);
            FieldInfo exField = type.GetField("exData", BindingFlags.Instance | BindingFlags.NonPublic);
            object exData = exField.GetValue(validator);
            exData.GetType().GetField("IsValid").SetValue(exData, true);
            exData.GetType().GetField("IsExpired").SetValue(exData, false);
            exData.GetType().GetField("ComputersAllowed").SetValue(exData, 10);
            exData.GetType().GetField("HasW3CLogs").SetValue(exData, true);
            exData.GetType().GetField("HasSyslog").SetValue(exData, true);
            exField.SetValue(validator, exData);
            typeof(ScanOrderManager).GetField("licenseValidator", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(manager, validator);
            typeof(ScanOrderManager).GetField("currentLicKey", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(manager, new Licensing().LicenseKey);
            return manager;
        }
    }
}
