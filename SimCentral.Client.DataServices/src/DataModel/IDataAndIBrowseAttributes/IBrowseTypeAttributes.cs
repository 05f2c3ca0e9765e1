/*
 * Declares a metadata contract that names the related type, and a generic handler that adds,
 * updates or removes a parent's child objects from a parsed entity. TParent is contravariant and
 * must be a reference type.
 */
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.EntityModel;

namespace SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes
{
    public interface IBrowseTypeAttributesMetataData
    {
        string RelatedType { get; }
    }

    public interface IBrowseTypeAttributes<in TParent>
        where TParent : class
    {
        void AddObject(TParent parent, EntityParser entityParser);

        void UpdateObject(TParent parent, EntityParser entityParser);

        void RemoveObject(TParent parent, EntityParser entityParser);
    }
}
