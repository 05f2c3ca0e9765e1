/*
 * Lazily creates one ResourceManager for this assembly's Resources table and reads two message
 * strings, InvalidRequest and InvalidResponse, by key. Each getter looks its string up again on
 * every call.
 */
namespace SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Properties
{
    /// <summary>
    /// The localizable strings of the ASB consumers (Resources.resx).
    /// </summary>
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                // The manager is built only on first access and is kept in the static field for
                // later calls.
                if (resourceMan == null)
                {
                    resourceMan = new global::System.Resources.ResourceManager("SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Properties.Resources", typeof(Resources).Assembly);
                }

                return resourceMan;
            }
        }

        internal static string InvalidRequest
        {
            get { return ResourceManager.GetString("InvalidRequest"); }
        }

        internal static string InvalidResponse
        {
            get { return ResourceManager.GetString("InvalidResponse"); }
        }
    }
}
