using Ixvoto.Utilities.NotificationObjects;
using SimCentral.Client.DataServices.Helpers;

namespace SimCentral.Client.DataServices.Interfaces
{
    /// <summary>
    /// Root interface for all Grid Classes that display a name
    /// </summary>
    public interface IGridItem : INotificationObject, ISequencible
    {
        /// <summary>
        /// A grid row that shows a name, identified by ObjectId and ordered through ISequencible.
        /// </summary>
        long ObjectId { get; set; }
        string Name { get; set; }
        CommonConstants.TableItemType ItemType { get; }
    }
}
