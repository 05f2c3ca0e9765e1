/*
 * Gives cached access to the assembly's embedded string table through one lazily created
 * ResourceManager.
 */
namespace SimCentral.Client.IConfig.NuGet.ASB.SOAP.Common.Properties
{
    /// <summary>
    /// The localizable strings of the ASB SOAP layer (Resources.resx).
    /// </summary>
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                // The first read creates the manager and later reads reuse it. The check takes no
                // lock.
                if (resourceMan == null)
                {
                    resourceMan = new global::System.Resources.ResourceManager("SimCentral.Client.IConfig.NuGet.ASB.SOAP.Common.Properties.Resources", typeof(Resources).Assembly);
                }

                return resourceMan;
            }
        }

        internal static string InvalidResponse
        {
            // GetString looks the name up for the current UI culture and returns null if no
            // culture searched holds it.
            get { return ResourceManager.GetString("InvalidResponse"); }
        }
    }
}
