using SimCentral.Server.Shared;
using SimCentral.Server.LibraryManagement.Interfaces;

namespace SimCentral.Server.LibraryManagement.Engineering.CutSets
{
    /// <summary>
    /// This object provides a cutSetType type.
    /// </summary>
    public class CutSetTypeProvider : TypeProvider, ICutSetTypeProvider
    {
        public CutSetTypeProvider(ISimObject parent): base(parent)
        {
        }

        /// <summary>
        /// Gets or sets a cut set type.
        /// </summary>
        /// <value>CutSetType.</value>
        public ICutSetType CutSetType
        {
            get => GetCutSetType();
            set => InstanceValue = value?.OriginalFullName;
        }

        /// <summary>
        /// Gets the cutSetType from the instance.
        /// </summary>
        /// <returns>CutSetType.</returns>
        private ICutSetType GetCutSetType()
        {
            // Returns null when the instance value is empty or invalid, before any lookup is
            // tried.
            if(IsEmptyInstanceValue()) return null;
            if (IsInValidInstanceValue) return null;

            ISimObject simObject = null;
            // Get the cut set type from the instance value.
            simObject = GetObjectType(simObject);

            // Returns null if the resolved object is not a CutSetType.
            return simObject as CutSetType;
        }
    }
}
