namespace SimCentral.Client.Shared.Interfaces
{
    public interface IGridDataItem
    {
    }
}
