using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Resources;

namespace Computers.Properties
{
    [DebuggerNonUserCode]
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    internal class Resources
    {
        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;

        internal Resources()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (ReferenceEquals(resourceMan, null))
                {
                    ResourceManager temp = new ResourceManager("Computers.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string ArchiveAll
        {
            get { return ResourceManager.GetString("ArchiveAll", resourceCulture); }
        }

        internal static string AuditAccountLogonEvents
        {
            get { return ResourceManager.GetString("AuditAccountLogonEvents", resourceCulture); }
        }

        internal static string AuditAccountManagement
        {
            get { return ResourceManager.GetString("AuditAccountManagement", resourceCulture); }
        }

        internal static string AuditDirectoryAccess
        {
            get { return ResourceManager.GetString("AuditDirectoryAccess", resourceCulture); }
        }

        internal static string AuditLogonEvents
        {
            get { return ResourceManager.GetString("AuditLogonEvents", resourceCulture); }
        }

        internal static string AuditObjectAccess
        {
            get { return ResourceManager.GetString("AuditObjectAccess", resourceCulture); }
        }

        internal static string AuditPolicyChange
        {
            get { return ResourceManager.GetString("AuditPolicyChange", resourceCulture); }
        }

        internal static string AuditPrivilegeUse
        {
            get { return ResourceManager.GetString("AuditPrivilegeUse", resourceCulture); }
        }

        internal static string AuditProcessTracking
        {
            get { return ResourceManager.GetString("AuditProcessTracking", resourceCulture); }
        }

        internal static string AuditSystemEvents
        {
            get { return ResourceManager.GetString("AuditSystemEvents", resourceCulture); }
        }

        internal static string ComputersAlreadyMonitored
        {
            get { return ResourceManager.GetString("ComputersAlreadyMonitored", resourceCulture); }
        }

        internal static string ComputersCount
        {
            get { return ResourceManager.GetString("ComputersCount", resourceCulture); }
        }

        internal static string ComputersGroups
        {
            get { return ResourceManager.GetString("ComputersGroups", resourceCulture); }
        }

        internal static string ComputersListEmpty
        {
            get { return ResourceManager.GetString("ComputersListEmpty", resourceCulture); }
        }

        internal static string DeleteComputersQuestion
        {
            get { return ResourceManager.GetString("DeleteComputersQuestion", resourceCulture); }
        }

        internal static string DeleteGroupQuestion
        {
            get { return ResourceManager.GetString("DeleteGroupQuestion", resourceCulture); }
        }

        internal static string Disabled
        {
            get { return ResourceManager.GetString("Disabled", resourceCulture); }
        }

        internal static string DummyPassword
        {
            get { return ResourceManager.GetString("DummyPassword", resourceCulture); }
        }

        internal static string Enabled
        {
            get { return ResourceManager.GetString("Enabled", resourceCulture); }
        }

        internal static string GroupAlreadyExist
        {
            get { return ResourceManager.GetString("GroupAlreadyExist", resourceCulture); }
        }

        internal static string GroupTitle
        {
            get { return ResourceManager.GetString("GroupTitle", resourceCulture); }
        }

        internal static Bitmap icoComputers
        {
            get
            {
                object obj = ResourceManager.GetObject("icoComputers", resourceCulture);
                return (Bitmap)obj;
            }
        }

        internal static Bitmap icoEvent
        {
            get
            {
                object obj = ResourceManager.GetObject("icoEvent", resourceCulture);
                return (Bitmap)obj;
            }
        }

        internal static Bitmap icoFolder
        {
            get
            {
                object obj = ResourceManager.GetObject("icoFolder", resourceCulture);
                return (Bitmap)obj;
            }
        }

        internal static Bitmap ieframe_36866
        {
            get
            {
                object obj = ResourceManager.GetObject("ieframe_36866", resourceCulture);
                return (Bitmap)obj;
            }
        }

        internal static string InheritedFromParentGroup
        {
            get { return ResourceManager.GetString("InheritedFromParentGroup", resourceCulture); }
        }

        internal static string InvalidGroupName
        {
            get { return ResourceManager.GetString("InvalidGroupName", resourceCulture); }
        }

        internal static string InvalidScanInterval
        {
            get { return ResourceManager.GetString("InvalidScanInterval", resourceCulture); }
        }

        internal static string InvalidUserName
        {
            get { return ResourceManager.GetString("InvalidUserName", resourceCulture); }
        }

        internal static string LicenseLimit
        {
            get { return ResourceManager.GetString("LicenseLimit", resourceCulture); }
        }

        internal static string LogsProcessing
        {
            get { return ResourceManager.GetString("LogsProcessing", resourceCulture); }
        }

        internal static Bitmap MOON16
        {
            get
            {
                object obj = ResourceManager.GetObject("MOON16", resourceCulture);
                return (Bitmap)obj;
            }
        }

        internal static string NewGroup
        {
            get { return ResourceManager.GetString("NewGroup", resourceCulture); }
        }

        internal static string PleaseWait
        {
            get { return ResourceManager.GetString("PleaseWait", resourceCulture); }
        }

        internal static Bitmap schedule32
        {
            get
            {
                object obj = ResourceManager.GetObject("schedule32", resourceCulture);
                return (Bitmap)obj;
            }
        }

        internal static string SelectComputers
        {
            get { return ResourceManager.GetString("SelectComputers", resourceCulture); }
        }

        internal static string SelectProfiles
        {
            get { return ResourceManager.GetString("SelectProfiles", resourceCulture); }
        }

        internal static string SpecifiedForComputer
        {
            get { return ResourceManager.GetString("SpecifiedForComputer", resourceCulture); }
        }

        internal static Bitmap SUN16
        {
            get
            {
                object obj = ResourceManager.GetObject("SUN16", resourceCulture);
                return (Bitmap)obj;
            }
        }

        internal static Bitmap syslog32
        {
            get
            {
                object obj = ResourceManager.GetObject("syslog32", resourceCulture);
                return (Bitmap)obj;
            }
        }

        internal static Bitmap users32
        {
            get
            {
                object obj = ResourceManager.GetObject("users32", resourceCulture);
                return (Bitmap)obj;
            }
        }
    }
}
