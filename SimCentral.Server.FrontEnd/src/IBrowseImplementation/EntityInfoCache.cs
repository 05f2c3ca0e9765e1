using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V3.Contracts;

namespace SimCentral.Server.FrontEnd.IBrowseImplementation
{
    /// <summary>
    /// This class stores the last known collection of <see cref="EntityInfo">EntityInfos</see>.
    /// </summary>
    [System.CLSCompliant(false)]
    public class EntityInfoCache
    {
        /// <summary>
        /// One instance per filter, created when the filter is first seen; readonly so callers
        /// always mutate this same collection.
        /// </summary>
        private readonly EntityInfoCollection entities = new EntityInfoCollection();

        /// <summary>
        /// Gets the collection of <see cref="EntityInfo">EntityInfos</see>.  This is owned here and not intended to be new'ed up
        /// </summary>
        public EntityInfoCollection Entities
        {
            get { return entities; }
        }
    }
}
