/*
 * Looks up localized strings by name through one ResourceManager, which is built on first use and
 * reused after that.
 */
namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Properties
{
    /// <summary>
    /// The localizable strings of the IData and IBrowse services (Resources.resx).
    /// </summary>
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    // The base name must match the embedded resource's name in this assembly. If
                    // it does not, lookups throw MissingManifestResourceException.
                    resourceMan = new global::System.Resources.ResourceManager("SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Properties.Resources", typeof(Resources).Assembly);
                }

                return resourceMan;
            }
        }

        internal static string InvalidRequest
        {
            // Uses the current UI culture and returns null if no string of that name exists.
            get { return ResourceManager.GetString("InvalidRequest"); }
        }
    }
}
