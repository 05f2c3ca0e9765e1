/*
 * Resolves the assay type referenced by a parent object's type value. It returns null when the
 * instance value is empty or invalid, or when the resolved object is not an AssayType.
 */
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;

namespace SimCentral.Server.LibraryManagement.Engineering.Assays
{
    public class AssayTypeProvider : TypeProvider, IAssayTypeProvider
    {
        public AssayTypeProvider(ISimObject parent) : base(parent)
        {
        }

        public IAssayType AssayType => GetAssayType();

        private IAssayType GetAssayType()
        {
            if (IsEmptyInstanceValue())
                return null;

            if (IsInValidInstanceValue)
                return null;

            ISimObject type = null;

            // The lookup starts from null, and the "as" cast turns any other type into null.
            type = GetObjectType(type);

            return type as AssayType;
        }
    }
}
