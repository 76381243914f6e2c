namespace LogBrowsersUtils.Properties {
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
                    resourceMan = new global::System.Resources.ResourceManager("LogBrowsersUtils.Properties.Resources", typeof(Resources).Assembly);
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

        /// <summary>
        ///   Looks up a localized string similar to And.
        /// </summary>
        internal static string And {
            get {
                return ResourceManager.GetString("And", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to And Not.
        /// </summary>
        internal static string AndNot {
            get {
                return ResourceManager.GetString("AndNot", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Cancelling....
        /// </summary>
        internal static string Canceling {
            get {
                return ResourceManager.GetString("Canceling", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Contains.
        /// </summary>
        internal static string Contains {
            get {
                return ResourceManager.GetString("Contains", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Equal.
        /// </summary>
        internal static string Equal {
            get {
                return ResourceManager.GetString("Equal", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Field.
        /// </summary>
        internal static string Field {
            get {
                return ResourceManager.GetString("Field", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Add at least one condition to the filter..
        /// </summary>
        internal static string FilterLinesRequired {
            get {
                return ResourceManager.GetString("FilterLinesRequired", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to A filter of this name already exists here. Please choose a different name..
        /// </summary>
        internal static string FilterNameExists {
            get {
                return ResourceManager.GetString("FilterNameExists", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Please enter a name for the filter..
        /// </summary>
        internal static string FilterNameRequired {
            get {
                return ResourceManager.GetString("FilterNameRequired", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Greater Than.
        /// </summary>
        internal static string GreaterThan {
            get {
                return ResourceManager.GetString("GreaterThan", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap information32 {
            get {
                object obj = ResourceManager.GetObject("information32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Last 30 Days.
        /// </summary>
        internal static string Last30Days {
            get {
                return ResourceManager.GetString("Last30Days", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Last Month.
        /// </summary>
        internal static string LastMonth {
            get {
                return ResourceManager.GetString("LastMonth", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Less Than.
        /// </summary>
        internal static string LessThan {
            get {
                return ResourceManager.GetString("LessThan", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Like.
        /// </summary>
        internal static string Like {
            get {
                return ResourceManager.GetString("Like", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to N/A.
        /// </summary>
        internal static string NA {
            get {
                return ResourceManager.GetString("NA", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Occurred.
        /// </summary>
        internal static string Occured {
            get {
                return ResourceManager.GetString("Occured", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Or.
        /// </summary>
        internal static string Or {
            get {
                return ResourceManager.GetString("Or", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Or Not.
        /// </summary>
        internal static string OrNot {
            get {
                return ResourceManager.GetString("OrNot", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Removing the backed up events from the main database....
        /// </summary>
        internal static string RemoveEvents {
            get {
                return ResourceManager.GetString("RemoveEvents", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to This Month.
        /// </summary>
        internal static string ThisMonth {
            get {
                return ResourceManager.GetString("ThisMonth", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Today.
        /// </summary>
        internal static string Today {
            get {
                return ResourceManager.GetString("Today", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Yesterday.
        /// </summary>
        internal static string Yesterday {
            get {
                return ResourceManager.GetString("Yesterday", resourceCulture);
            }
        }
    }
}
