namespace SimCentral.Client.View.Resources {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class StringResources {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal StringResources() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("SimCentral.Client.View.Resources.StringResources", typeof(StringResources).Assembly);
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        public static string ContentModelWindowHeader {
            get {
                return ResourceManager.GetString("ContentModelWindowHeader", resourceCulture);
            }
        }

        public static string CopyAll {
            get {
                return ResourceManager.GetString("CopyAll", resourceCulture);
            }
        }

        public static string CopyAllTooltip {
            get {
                return ResourceManager.GetString("CopyAllTooltip", resourceCulture);
            }
        }

        public static string CopyValues {
            get {
                return ResourceManager.GetString("CopyValues", resourceCulture);
            }
        }

        public static string CopyValuesTooltip {
            get {
                return ResourceManager.GetString("CopyValuesTooltip", resourceCulture);
            }
        }

        public static string Paste {
            get {
                return ResourceManager.GetString("Paste", resourceCulture);
            }
        }

        public static string PasteTooltip {
            get {
                return ResourceManager.GetString("PasteTooltip", resourceCulture);
            }
        }

        public static string ResetValuesToDefaultHeader {
            get {
                return ResourceManager.GetString("ResetValuesToDefaultHeader", resourceCulture);
            }
        }

        public static string ResetValuesToDefaultTooltip {
            get {
                return ResourceManager.GetString("ResetValuesToDefaultTooltip", resourceCulture);
            }
        }

        public static string ScenarioEditorHeader {
            get {
                return ResourceManager.GetString("ScenarioEditorHeader", resourceCulture);
            }
        }
    }
}
