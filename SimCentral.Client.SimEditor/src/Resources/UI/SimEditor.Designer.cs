namespace SimCentral.Client.SimEditor.Resources.UI {
    using System;

    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings (the layout ribbon group's prompt, kept in
    ///   SimEditor.resx).
    /// </summary>
    public class SimEditor {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal SimEditor() {
        }

        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("SimCentral.Client.SimEditor.Resources.UI.SimEditor", typeof(SimEditor).Assembly);
                }
                return resourceMan;
            }
        }

        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Save the current layout and preferences as the default layout?
        /// </summary>
        public static string strMsgPromptChangeDefaultLayout {
            get {
                return ResourceManager.GetString("strMsgPromptChangeDefaultLayout", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Layout
        /// </summary>
        public static string strLayout {
            get {
                return ResourceManager.GetString("strLayout", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Save
        /// </summary>
        public static string strSave {
            get {
                return ResourceManager.GetString("strSave", resourceCulture);
            }
        }
    }
}
