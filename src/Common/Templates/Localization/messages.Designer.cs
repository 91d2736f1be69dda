/*
 * Reads the shared templates' message resources (messages.resx, embedded as
 * AddinExpress.AddIns.Templates.Localization.messages.resources), one property a string.
 */
namespace AddinExpress.AddIns.Templates.Localization {
    
    
    internal class messages {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal messages() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("AddinExpress.AddIns.Templates.Localization.messages", typeof(messages).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this class.
        /// </summary>
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to {0} {1} does not support this version of Microsoft Excel..
        /// </summary>
        internal static string NotSupportVersionFormat {
            get {
                return ResourceManager.GetString("NotSupportVersionFormat", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The structure of this workbook is protected, so its sheets cannot be changed. Unprotect the workbook and try again..
        /// </summary>
        internal static string ProtectedWorkbook {
            get {
                return ResourceManager.GetString("ProtectedWorkbook", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The selection is not a range of cells. Select cells and try again..
        /// </summary>
        internal static string WarningSelectionIsNotRange {
            get {
                return ResourceManager.GetString("WarningSelectionIsNotRange", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Excel is controlled by another program at the moment. Wait until it has finished, then try again.
        /// </summary>
        internal static string ExcelIsNotUserControl {
            get {
                return ResourceManager.GetString("ExcelIsNotUserControl", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The workbook is marked as final, so it cannot be changed. Remove the final mark and try again.
        /// </summary>
        internal static string FinalWorkbook {
            get {
                return ResourceManager.GetString("FinalWorkbook", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Open or activate a workbook first.
        /// </summary>
        internal static string NoActiveWorkbook {
            get {
                return ResourceManager.GetString("NoActiveWorkbook", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The worksheet is protected. Unprotect it and try again.
        /// </summary>
        internal static string ProtectedWorksheet {
            get {
                return ResourceManager.GetString("ProtectedWorksheet", resourceCulture);
            }
        }
    }
}
