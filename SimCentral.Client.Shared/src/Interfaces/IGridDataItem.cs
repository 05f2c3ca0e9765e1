/*
 * A grid item with a name, a full name and clean-up.
 */
namespace SimCentral.Client.Shared.Interfaces
{
    public interface IGridDataItem
    {

        void CleanUp();

        string Name { get; }

        string FullName { get; }
    }
}
