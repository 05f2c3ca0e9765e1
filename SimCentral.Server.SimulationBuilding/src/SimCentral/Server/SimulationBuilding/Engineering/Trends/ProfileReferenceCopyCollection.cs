using SimCentral.Server.SimulationBuilding.Engineering.Trends;

namespace SimCentral.Server.SimulationBuilding.Engineering.Trends
{
    /// <summary>
    /// Class to create a copy of the existing ProfileReference collection.
    /// </summary>
    public class ProfileReferenceCopyCollection : PlotReferenceCopyCollection<Trends.ProfileReference, Profile>
    {
        /// <summary>
        ///  Initializes a new instance of the <see cref="ProfileReferenceCopyCollection" /> class.
        /// </summary>
        public ProfileReferenceCopyCollection()
            : base(new ProfileImportExportMethods())
        {
        }
    }
}
