using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.LibraryManagement.Shared;
using SimCentral.Server.Shared;

namespace SimCentral.Server.LibraryManagement.Engineering
{
    /// <summary>
    /// Finds the library type (an assay type, a cut set type) that an object names in its
    /// instance value, "Library.Type", from the library of the object.
    /// </summary>
    public abstract class TypeProvider : ITypeProvider
    {
        private readonly ISimObject parent;

        protected TypeProvider(ISimObject parent)
        {
            this.parent = parent;
        }

        public string InstanceValue { get; set; }

        public bool IsEmptyInstanceValue() => string.IsNullOrEmpty(InstanceValue);

        /// <summary>
        /// A value that does not name a library and a type.
        /// </summary>
        protected bool IsInValidInstanceValue => InstanceValue.Split(NameKey.PrimaryKeyDelimiterChar).Length != 2;

        /// <summary>
        /// The type the instance value names, or the given object when none is found.
        /// </summary>
        protected ISimObject GetObjectType(ISimObject simObject)
        {
            return SimObjectHelperMethods.FindLibrarySimObjectTypeFromRelativePath<ISimObject>(parent, InstanceValue) ?? simObject;
        }
    }
}
