/*
 * Turns a library palette item carried in a drag-and-drop data object into the data a diagram
 * needs for a preview node or a dropped node. Lookups start from a data format, either the
 * caller's or the first one the data object lists. They read the DragObject stored under it and
 * cast its DragItem to a LibraryPaletteItem, whose Tag holds the domain object (a
 * GraphicalContainer or an IModel). For a drop, the point is merged with the item's rendered size
 * into a dictionary of named doubles. For Viewbox content, scaled preview and full sizes replace
 * that size. The class is exported through MEF as one shared instance behind
 * IDiagramNodeUtilities.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Utilities;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Helpers;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.Shared.Controls;
using SimCentral.Client.Shared.Interfaces;
using SimCentral.Client.Utilities;
using Syncfusion.UI.Xaml.Diagram;
using Syncfusion.Windows.Diagram;

namespace SimCentral.Client.Shared.Utilities
{
    [System.ComponentModel.Composition.Export(typeof(IDiagramNodeUtilities))]
    [System.ComponentModel.Composition.PartCreationPolicy(System.ComponentModel.Composition.CreationPolicy.Shared)]
    public class DiagramNodeUtilities : IDiagramNodeUtilities
    {
        /// <summary>
        /// Throws when the item or its Tag is null instead of returning false, so only a non-null
        /// Tag whose type is T or derives from it gives true.
        /// </summary>
        public bool IsOfType<T>(LibraryPaletteItem libraryPaletteItem) where T : GraphicalContainer
        {
            libraryPaletteItem.ThrowIfNullArgument("libraryPaletteItem");
            libraryPaletteItem.Tag.ThrowIfNullArgument("tag");

            return libraryPaletteItem.Tag is T;
        }

        /// <summary>
        /// Looks up the item under the caller's format rather than the first listed one, and throws
        /// if nothing is stored there. FullName is null when the Tag is not a GraphicalContainer.
        /// Strings always starts empty.
        /// </summary>
        public GraphicalContainerInfo GetDropNodeInfoForPaletteItem(IDataObject eventArgs, Point point, string dragItemFormat)
        {
            LibraryPaletteItem libraryPaletteItem = GetPaletteDragItem(eventArgs, dragItemFormat);

            libraryPaletteItem.ThrowIfNullArgument("libraryPaletteItem");

            // ItemType fills Type and also decides, inside GetObjectType, whether FullName comes
            // from OriginalKey or FullName.
            var result = new GraphicalContainerInfo
            {
                GraphicalDoubles = CreateGraphicalDoubles(libraryPaletteItem, point),
                Strings = new Dictionary<string, string>(),
                Type = libraryPaletteItem.ItemType,
                FullName = GetObjectType(libraryPaletteItem, libraryPaletteItem.ItemType),
                Name = libraryPaletteItem.Name
            };

            return result;
        }

        public Dictionary<string, double> GetDropNodeInfoForReferenceItem(Point point)
        {
            return CreateGraphicalDoubles(point);
        }

        /// <summary>
        /// Gives a preview node only when the Tag is an IModel with non-empty CanvasIcons; the XAML
        /// must have a Viewbox root, because any other root makes the cast below throw.
        /// </summary>
        public NodeViewModel GetTemplateNodeViewModel(IDataObject dataObject)
        {
            var libraryPaletteItem = GetDragItem(dataObject);
            if (libraryPaletteItem == null) { return null; }

            // models supply their own graphics for the preview node
            IModel model = libraryPaletteItem.Tag as IModel;
            if (model != null && !string.IsNullOrEmpty(model.CanvasIcons))
            {
                // attempt to display abstracted object as rendered widget
                var viewBoxNode = XamlReader.Parse(model.CanvasIcons);
                if (viewBoxNode != null)
                {
                    var viewBoxContainer = (Viewbox)viewBoxNode;
                    // Fill stretches the icon to the 50 by 50 node box, so non-square icons are
                    // drawn out of proportion.
                    viewBoxContainer.Stretch = Stretch.Fill;
                    return new NodeViewModel()
                    {
                        Content = viewBoxContainer,
                        ID = "ShadowNode",
                        UnitWidth = 50,
                        UnitHeight = 50
                    };
                }
            }

            // Items that are not models, or models without icons, get no preview node.
            return null;
        }

        public string GetItemType(IDataObject dataObject)
        {
            var libraryPaletteItem = GetDragItem(dataObject);
            if (libraryPaletteItem == null) { return null; }
            return libraryPaletteItem.ItemType;
        }

        public string GetItemName(IDataObject dataObject)
        {
            var libraryPaletteItem = GetDragItem(dataObject);
            if (libraryPaletteItem == null) { return null; }
            return libraryPaletteItem.ItemName;
        }

        /// <summary>
        /// Relies on the first format the data object lists; an empty format list makes the
        /// indexing throw, while a value that is not a DragObject under that format gives null.
        /// </summary>
        public LibraryPaletteItem GetDragItem(IDataObject eventArgs)
        {
            string dragItemFormat = GetDragItemFormat(eventArgs);
            dragItemFormat.ThrowIfNullArgument("dragItemFormat");
            return GetPaletteDragItem(eventArgs, dragItemFormat);
        }


        /// <summary>
        /// Returns a short type name only when ItemType is "Model" and "Model" is a key of
        /// NodeUtilities.LibraryItemTypeToServerActions. For example, a FullName of "A.B.Pump"
        /// splits on dots and gives "Pump"; a name without dots comes back whole.
        /// </summary>
        public string GetDragItemName(IDataObject dragItemData, string dragItemFormat)
        {
            dragItemData.ThrowIfNullArgument("dragItemData");
            var libraryPaletteItem = GetPaletteDragItem(dragItemData, dragItemFormat);

            if (NodeUtilities.LibraryItemTypeToServerActions.ContainsKey(libraryPaletteItem.ItemType) &&
                libraryPaletteItem.ItemType == "Model")
            {
                var fullModelType = GetObjectType(libraryPaletteItem, libraryPaletteItem.ItemType);
                fullModelType.ThrowIfNullArgument("fullModelType");
                var splitted = fullModelType.Split(new char[] { '.' });
                return splitted[splitted.Length - 1];
            }
            return null;
        }

        public string GetDragItemFormat(IDataObject eventArgs)
        {
            eventArgs.ThrowIfNullArgument("eventArgs");
            return eventArgs.GetFormats()[0];
        }

        /// <summary>
        /// A null Tag or a Tag that is not an IModel also gives null here.
        /// </summary>
        public IModel GetDragItemSourceModel(IDataObject dataObject)
        {
            var libraryPaletteItem = GetDragItem(dataObject);
            if (libraryPaletteItem == null || libraryPaletteItem.ItemType != "Model") { return null; }
            return libraryPaletteItem.Tag as IModel;
        }

        /// <summary>
        /// A missing or non-DragObject value gives null, but a DragItem of another type makes the
        /// hard cast throw.
        /// </summary>
        private static LibraryPaletteItem GetPaletteDragItem(IDataObject eventArgs, string dragItemFormat)
        {
            DragObject dragObject = eventArgs.GetData(dragItemFormat) as DragObject;
            if (dragObject == null) { return null; }
            return (LibraryPaletteItem)dragObject.DragItem;
        }

        /// <summary>
        /// Gives null for a non-null Tag that is not a GraphicalContainer, and throws through
        /// IsOfType when the Tag is null.
        /// </summary>
        private string GetObjectType(LibraryPaletteItem paletteItem, string itemType)
        {
            if (!IsOfType<GraphicalContainer>(paletteItem)) { return null; }

            var graphicalContainer = (GraphicalContainer)paletteItem.Tag;

            // Fluid and curve types are identified by OriginalKey. Every other type uses FullName.
            if (itemType == "FluidType" ||
                itemType == "CurveType")
            {
                return graphicalContainer.PrimaryKeyInfo.OriginalKey;
            }

            return graphicalContainer.PrimaryKeyInfo.FullName;
        }

        #region Node creation helpers

            /// <summary>
            /// Height and Width start as the palette item's rendered ActualHeight and ActualWidth,
            /// which stay 0 if it was never laid out. GetGraphicDoublesForViewBox then overwrites
            /// them for Viewbox content. Setting IsHitTestVisible changes the palette item itself,
            /// not a copy.
            /// </summary>
            private static Dictionary<string, double> CreateGraphicalDoubles(ContentControl paletteItem, Point point)
            {
                // return early if paletteItem is null.
                if (paletteItem == null) { return null; }

                paletteItem.IsHitTestVisible = true;

                var graphicsDictionary = CreateGraphicalDoubles(point);
                graphicsDictionary["Height"] = paletteItem.ActualHeight;
                graphicsDictionary["Width"] = paletteItem.ActualWidth;

                GetGraphicDoublesForViewBox(paletteItem, graphicsDictionary);

                return graphicsDictionary;
            }

            /// <summary>
            /// Base entries shared by palette and reference drops. Z and Rotation always start at
            /// 0.
            /// </summary>
            private static Dictionary<string, double> CreateGraphicalDoubles(Point point)
            {
                return new Dictionary<string, double>
                {
                    {"X", point.X},
                    {"Y", point.Y},
                    {"Z", 0d},
                    {"Rotation", 0d}
                };
            }

            /// <summary>
            /// Only Viewbox content changes the dictionary. Height and Width become the child's
            /// size fitted to 50 by 50, and InitialHeight and InitialWidth the size fitted to 100
            /// by 100. Stretch is set on the palette item's own Viewbox.
            /// </summary>
            private static void GetGraphicDoublesForViewBox(ContentControl paletteItem,
                                                      IDictionary<String, double> graphicDoubles)
            {
                paletteItem.ThrowIfNullArgument("paletteItem");

                var viewBox = paletteItem.Content as Viewbox;
                if (viewBox == null)
                {
                    return;
                }
                    
                viewBox.Stretch = Stretch.Uniform;
                // get the entire size  of the canvas and insert it into the graphicalDoubles
                Size canvasSize = CalculateActualSize(viewBox, 100, 100);

                // calculate the default size
                Size previewSize = CalculateActualSize(viewBox, 50, 50);

                graphicDoubles["Height"] = previewSize.Height;
                graphicDoubles["Width"] = previewSize.Width;
                
                graphicDoubles["InitialHeight"] = canvasSize.Height;
                graphicDoubles["InitialWidth"] = canvasSize.Width;
            }

            /// <summary>
            /// Scales the child's declared Width and Height, not its measured size. A child that is
            /// not a FrameworkElement gives a 0 by 0 size.
            /// </summary>
            private static Size CalculateActualSize(Decorator viewBox, double maxNodeWidth = 50, double maxNodeHeight = 50)
            {
                Size actualSize = new Size();
                var content = viewBox.Child as FrameworkElement;
                if (content != null)
                {
                    Tuple<double, double> scaledValues = NodeUtilities.CalculateActualSize(content.Width, content.Height,
                                                                             maxNodeWidth, maxNodeHeight);
                    actualSize.Width = scaledValues.Item1;
                    actualSize.Height = scaledValues.Item2;
                }
                return actualSize;
            }

        #endregion

    }
}
