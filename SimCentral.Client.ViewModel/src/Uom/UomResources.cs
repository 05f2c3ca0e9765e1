/*
 * Reads the units-of-measure texts by name from the embedded resources, in Culture.
 */
namespace SimCentral.Client.ViewModel.Uom
{
    using System.Globalization;
    using System.Resources;

    /// <summary>The texts of the units-of-measure ribbon group (Uom/UomResources.resx).</summary>
    public static class UomResources
    {
        private static ResourceManager resourceManager;

        /// <summary>
        /// Created on first use and reused after that.
        /// </summary>
        public static ResourceManager ResourceManager => resourceManager ??= new ResourceManager("SimCentral.Client.ViewModel.Uom.UomResources", typeof(UomResources).Assembly);

        /// <summary>
        /// While this is null, ResourceManager looks up texts in the current UI culture.
        /// </summary>
        public static CultureInfo Culture { get; set; }

        /// <summary>
        /// GetString returns null for a name the resources do not contain.
        /// </summary>
        public static string NoSlate => ResourceManager.GetString("NoSlate", Culture);

        public static string RibbonUOMDropDownToolTip => ResourceManager.GetString("RibbonUOMDropDownToolTip", Culture);

        public static string RibbonSetDefaultToolTip => ResourceManager.GetString("RibbonSetDefaultToolTip", Culture);

        public static string SetDefaultSlate => ResourceManager.GetString("SetDefaultSlate", Culture);

        public static string SetDefaultSlateCaption => ResourceManager.GetString("SetDefaultSlateCaption", Culture);
    }
}
