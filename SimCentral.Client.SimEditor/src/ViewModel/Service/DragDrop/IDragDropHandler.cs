using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using Syncfusion.UI.Xaml.Diagram;

namespace SimCentral.Client.SimEditor.ViewModel.Service.DragDrop
{
    /// <summary>
    /// One kind of drop on the canvas (a palette model, a fluid type on a model, a reference from the simulation
    /// manager, ...). <see cref="DragDropManager"/> asks the handlers in ascending <see cref="Order"/> until one
    /// takes the drag or the drop.
    /// </summary>
    public interface IDragDropHandler
    {
        int Order { get; }

        IDragDropHandler With(IDragDropManager context);

        /// <summary>Called before each drag-over round, to clear what the last one marked.</summary>
        void PreDrag();

        bool DragOver(string itemType, IDataObject dragItemData, string dragItemFormat, INode dragItemSource,
            IEnumerable<INotifyPropertyChanged> dragItemTarget, ref DragDropEffects effects);

        bool DoDrop(string itemType, IDataObject dataObject, IEnumerable<INotifyPropertyChanged> target, Point point, string dragItemFormat);
    }
}
