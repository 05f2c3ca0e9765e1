/*
 * Adds PreAdd and CommitAdd operations, each taking a parent, to the generic type handler.
 */
namespace SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes
{
    public interface IBrowseTypeRangeAttributes<in T> : IBrowseTypeAttributes<T>
        where T : class
    {
        void PreAdd(T parent);

        void CommitAdd(T parent);
    }
}
