namespace Ixvoto.Utilities.ViewModel
{
    using SimCentral.Client.DataServices.Interfaces;

    /// <summary>
    /// An item of a list that the reorder service moves: its place in the list and the object whose
    /// sequence the server keeps (null when the item has none to send).
    /// </summary>
    public interface IReorderServiceCollectionItem
    {
        int SequenceId { get; set; }

        ISequencible SequenceIdObject { get; }
    }
}
