namespace RALVOVIA.Times.Engine.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("RALVOVIA.Times.Engine.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to View enclosure.
        /// </summary>
        internal static string EnclosureActivateTitle {
            get {
                return ResourceManager.GetString("EnclosureActivateTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Could not start associated application..
        /// </summary>
        internal static string EnclosureStartProblem {
            get {
                return ResourceManager.GetString("EnclosureStartProblem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Your 30 day evaluation period is over..
        /// </summary>
        internal static string LicenseProblemEvaluationPeriodExpired {
            get {
                return ResourceManager.GetString("LicenseProblemEvaluationPeriodExpired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Could not verify your RALVOVIA RssWatcher license.
        ///
        ///The license file must be located in the &apos;Program Files\RALVOVIA RssWatcher 5.0&apos; folder on your device.
        ///
        ///If you have a valid license, please try to re-deploy it to the correct location..
        /// </summary>
        internal static string LicenseProblemNoGuid {
            get {
                return ResourceManager.GetString("LicenseProblemNoGuid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to RALVOVIA RSS Watcher License.
        /// </summary>
        internal static string LicenseProblemTitle {
            get {
                return ResourceManager.GetString("LicenseProblemTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to RALVOVIA RssWatcher requires a valid license to run. The evaluation period is expired.
        ///
        ///Please contact us for purchasing a new license..
        /// </summary>
        internal static string LicenseProblemViolation {
            get {
                return ResourceManager.GetString("LicenseProblemViolation", resourceCulture);
            }
        }
    }
}
