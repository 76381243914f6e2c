namespace WindowsEventsBrowser.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resources() {
        }
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("WindowsEventsBrowser.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
        
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static string BackupDatabase {
            get {
                return ResourceManager.GetString("BackupDatabase", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap bullet {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("bullet", resourceCulture)));
            }
        }

        internal static string Category {
            get {
                return ResourceManager.GetString("Category", resourceCulture);
            }
        }

        internal static string ClearingEvents {
            get {
                return ResourceManager.GetString("ClearingEvents", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap Close {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Close", resourceCulture)));
            }
        }

        internal static System.Drawing.Bitmap Color {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Color", resourceCulture)));
            }
        }

        internal static System.Drawing.Bitmap column {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("column", resourceCulture)));
            }
        }

        internal static string Computer {
            get {
                return ResourceManager.GetString("Computer", resourceCulture);
            }
        }

        internal static string ConfirmClearAllEvents {
            get {
                return ResourceManager.GetString("ConfirmClearAllEvents", resourceCulture);
            }
        }

        internal static string Contains {
            get {
                return ResourceManager.GetString("Contains", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap Copy {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Copy", resourceCulture)));
            }
        }

        internal static string databaseNotConfigured {
            get {
                return ResourceManager.GetString("databaseNotConfigured", resourceCulture);
            }
        }

        internal static string Date {
            get {
                return ResourceManager.GetString("Date", resourceCulture);
            }
        }

        internal static string dbConnectionInactive {
            get {
                return ResourceManager.GetString("dbConnectionInactive", resourceCulture);
            }
        }

        internal static string DeleteConfirmation {
            get {
                return ResourceManager.GetString("DeleteConfirmation", resourceCulture);
            }
        }

        internal static string DeleteFilterConfirmation {
            get {
                return ResourceManager.GetString("DeleteFilterConfirmation", resourceCulture);
            }
        }

        internal static string DeletingEvents {
            get {
                return ResourceManager.GetString("DeletingEvents", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap Down {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Down", resourceCulture)));
            }
        }

        internal static string Equal {
            get {
                return ResourceManager.GetString("Equal", resourceCulture);
            }
        }

        internal static string EventId {
            get {
                return ResourceManager.GetString("EventId", resourceCulture);
            }
        }

        internal static string EventOriginDetails {
            get {
                return ResourceManager.GetString("EventOriginDetails", resourceCulture);
            }
        }

        internal static string events {
            get {
                return ResourceManager.GetString("events", resourceCulture);
            }
        }

        internal static string ExportEventsListTo {
            get {
                return ResourceManager.GetString("ExportEventsListTo", resourceCulture);
            }
        }

        internal static string FindResults {
            get {
                return ResourceManager.GetString("FindResults", resourceCulture);
            }
        }

        internal static string GreaterThan {
            get {
                return ResourceManager.GetString("GreaterThan", resourceCulture);
            }
        }

        internal static string InternalEventId {
            get {
                return ResourceManager.GetString("InternalEventId", resourceCulture);
            }
        }

        internal static string InWorkHours {
            get {
                return ResourceManager.GetString("InWorkHours", resourceCulture);
            }
        }

        internal static string LessThan {
            get {
                return ResourceManager.GetString("LessThan", resourceCulture);
            }
        }

        internal static string Like {
            get {
                return ResourceManager.GetString("Like", resourceCulture);
            }
        }

        internal static string ManyEventsSelectd {
            get {
                return ResourceManager.GetString("ManyEventsSelectd", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap MonitorPanel4 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("MonitorPanel4", resourceCulture)));
            }
        }

        internal static string MoreInformationAboutEvent {
            get {
                return ResourceManager.GetString("MoreInformationAboutEvent", resourceCulture);
            }
        }

        internal static string NameMustBeUnique {
            get {
                return ResourceManager.GetString("NameMustBeUnique", resourceCulture);
            }
        }

        internal static string NoEventSelected {
            get {
                return ResourceManager.GetString("NoEventSelected", resourceCulture);
            }
        }

        internal static string NotEqual {
            get {
                return ResourceManager.GetString("NotEqual", resourceCulture);
            }
        }

        internal static string RuleName {
            get {
                return ResourceManager.GetString("RuleName", resourceCulture);
            }
        }

        internal static string Source {
            get {
                return ResourceManager.GetString("Source", resourceCulture);
            }
        }

        internal static string SwitchToBackupDatabase {
            get {
                return ResourceManager.GetString("SwitchToBackupDatabase", resourceCulture);
            }
        }

        internal static string SwitchToMainDatabase {
            get {
                return ResourceManager.GetString("SwitchToMainDatabase", resourceCulture);
            }
        }

        internal static string Time {
            get {
                return ResourceManager.GetString("Time", resourceCulture);
            }
        }

        internal static string Type {
            get {
                return ResourceManager.GetString("Type", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap Up {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Up", resourceCulture)));
            }
        }

        internal static string Username {
            get {
                return ResourceManager.GetString("Username", resourceCulture);
            }
        }
    }
}
