/*
 * Describes helpers for drag and drop onto a Syncfusion diagram. They read the drag format, name,
 * item type, palette item, source model and template node view model from an IDataObject, test a
 * palette item's container type, and build drop data at a point. That data is a
 * GraphicalContainerInfo for a palette item or a string-to-double dictionary for a reference item.
 */
using System.Collections.Generic;
using System.Windows;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Helpers;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.Shared.Controls;
using Syncfusion.UI.Xaml.Diagram;

namespace SimCentral.Client.Shared.Interfaces
{
    public interface IDiagramNodeUtilities
    {
        bool IsOfType<T>(LibraryPaletteItem libraryPaletteItem) where T : GraphicalContainer;
        GraphicalContainerInfo GetDropNodeInfoForPaletteItem(IDataObject eventArgs, Point point, string dragItemFormat);
        string GetDragItemName(IDataObject dragItemData, string dragItemFormat);
        string GetDragItemFormat(IDataObject eventArgs);
        IModel GetDragItemSourceModel(IDataObject dataObject);
        Dictionary<string, double> GetDropNodeInfoForReferenceItem(Point point);
        LibraryPaletteItem GetDragItem(IDataObject eventArgs);
        NodeViewModel GetTemplateNodeViewModel(IDataObject dataObject);
        string GetItemType(IDataObject dataObject);
        string GetItemName(IDataObject dataObject);
    }
}
