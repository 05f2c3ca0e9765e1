namespace SimCentral.Client.SimEditor.ViewModel.Service.DragDrop
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.Composition;
    using System.Globalization;
    using System.Linq;
    using System.Windows;
    using DataServices.Interfaces;
    using Interfaces;
    using Ixvoto.Utilities;
    using Ixvoto.Utilities.DependencyContainer;
    using Ixvoto.Utilities.Utilities;
    using Shared.Helpers;
    using View;

    /// <summary>
    /// Class to handle the dropping of plots and variables from the Sim Manager
    /// </summary>
    /// <seealso cref="SimCentral.Client.SimEditor.ViewModel.Service.DragDrop.IDragDropHandler" />
    /// <seealso cref="Ixvoto.Utilities.DependencyContainer.ISetContext{SimCentral.Client.SimEditor.ViewModel.Service.DragDrop.IDragDropHandler,
    /// SimCentral.Client.SimEditor.ViewModel.Service.DragDrop.IDragDropManager}" />
    [Export(typeof(IDragDropHandler))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class DropPlotReferenceFromSimManagerHandler : IDragDropHandler, ISetContext<IDragDropHandler, IDragDropManager>
    {
        /// <summary>
        /// The default drag drop manager
        /// </summary>
        private IDragDropManager dragDropManager;

        /// <summary>
        /// Sets the context that will be used when handling anything in the default drag drop manager handlers.
        /// </summary>
        /// <param name="context">The context that will be used.</param>
        /// <returns>The object handling the dependency.
        /// </returns>
        public IDragDropHandler With(IDragDropManager context)
        {
            this.dragDropManager = context;
            return this;
        }

        /// <summary>
        /// Gets a number indicating the order in which things are checked.
        /// </summary>
        public int Order => 400;

        /// <summary>
        /// Defines the drop behavior for specified conditions
        /// </summary>
        /// <param name="itemType">Model or FluidType or CurveType</param>
        /// <param name="dataObject">Object that is dragged</param>
        /// <param name="target">Target of the Object being dragged</param>
        /// <param name="point">Point of where to drop the model</param>
        /// <param name="dragItemFormat">format of the dragged data object</param>
        /// <returns>whether the handler has taken care of the drop or not</returns>
        public bool DoDrop(string itemType, IDataObject dataObject, IEnumerable<INotifyPropertyChanged> target, Point point, string dragItemFormat)
        {
            if (dragItemFormat.Equals("Text", StringComparison.Ordinal))
            {
                var dragItemInfo = dataObject.GetData(dragItemFormat) as string;
                dragItemInfo.ThrowIfNullArgument(nameof(dragItemInfo));

                // The plot check comes before the canvas check, so a drop onto a plot shown on the
                // canvas goes to the plot.
                if (target.OfType<ISimPlotViewModel>().LastOrDefault() is ISimPlotViewModel simTrendViewModel)
                {
                    // for now at least only add variable if it is a trend or profile.  Ignore it if it is a table.
                    if (simTrendViewModel.SimObject.EngType == IDataAndIBrowse.Wrapper.Runtime.EngineeringType.Trend || simTrendViewModel.SimObject.EngType == IDataAndIBrowse.Wrapper.Runtime.EngineeringType.Profile)
                    {
                        this.HandleItemDropIntoPlot(dragItemInfo, simTrendViewModel, point);
                        return true;
                    }
                }

                // On the canvas only plot info is accepted; plain variable text falls through to
                // the variable-reference handler with order 600.
                if (target.Any(a => a is ISimCanvas))
                {
                    var plotInfo = DragDropService.ParsePlotInfo(dragItemInfo);
                    if (plotInfo != null)
                    {
                        this.AddReference(point, plotInfo.Value.plotKey, plotInfo.Value.plotName);
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Handles the PreDrag action
        /// </summary>
        public void PreDrag()
        {
        }

        /// <summary>
        /// Handles drop item into plot.
        /// </summary>
        /// <param name="dragItemInfo">The drag item information.</param>
        /// <param name="simTrendViewModel">The sim trend view model.</param>
        /// <param name="point">The point.</param>
        private void HandleItemDropIntoPlot(string dragItemInfo, ISimPlotViewModel simTrendViewModel, Point point)
        {
            var plotInfo = DragDropService.ParsePlotInfo(dragItemInfo);
            // A plot dropped onto a plot creates a plot reference at the point; otherwise the text
            // is treated as a variable and added to the plot.
            if (plotInfo != null)
            {
                this.AddReference(point, plotInfo.Value.plotKey, plotInfo.Value.plotName);
            }
            else
            {
                var sourceInfo = DragDropService.ParseInfo(dragItemInfo);
                if (sourceInfo != null)
                {
                    simTrendViewModel.AddVariable(sourceInfo.Value.Item1);
                }
            }
        }

        /// <summary>
        /// Adds the reference.
        /// </summary>
        /// <param name="point">The point.</param>
        /// <param name="key">The key.</param>
        /// <param name="name">The name of the plot.</param>
        private void AddReference(System.Windows.Point point, string key, string name)
        {
            // Plots not reachable from this flowsheet are ignored silently, so the drop still
            // reports handled.
            if (!DragDropService.CanBeAccessFromFlowsheet(key, this.dragDropManager.Flowsheet))
            {
                return;
            }

            // The name is looked up among trends first, then profiles; if a trend and a profile
            // share a name, the trend wins.
            IPlot plotToAdd = (IPlot)this.dragDropManager.Flowsheet.Trends.GetSimObject(name) ?? this.dragDropManager.Flowsheet.Profiles.GetSimObject(name);
            AssertUtilities.IsNotNull(plotToAdd);
            this.CreatePlotReference(plotToAdd, point);
        }

        /// <summary>
        /// Copies the variables in the source trend and places them in the trend property.  Creates a reference to the source trend.
        /// </summary>
        /// <param name="plot">The plot to copy from when creating reference.</param>
        /// <param name="point">The point that the new trend will be placed on.</param>
        private void CreatePlotReference(IPlot plot, Point point)
        {
            AssertUtilities.IsNotNull(plot);
            var graphicalDoubles = GetGraphicsDoubles(point);
            var graphicalBooleans = new Dictionary<string, bool>
            {
                { "IsReference", true },
            };
            Dictionary<string, string> graphicalStrings = new Dictionary<string, string>();
            if (this.dragDropManager.GraphicalFlowsheet != null)
            {
                graphicalStrings["OwnerFlowsheetId"] = this.dragDropManager.GraphicalFlowsheet.ObjectId.ToString(CultureInfo.InvariantCulture);
            }

            // "IsReference" marks the new graphical object as a reference to the existing plot,
            // not a copy of it.
            plot.CreateReferenceObject(graphicalDoubles, graphicalStrings, graphicalBooleans);
        }

        /// <summary>
        /// Get the doubles and put them in a list
        /// </summary>
        /// <param name="canvasNode">x and y of the location on the canvas</param>
        /// <returns>
        /// The list of doubles
        /// </returns>
        private static Dictionary<string, double> GetGraphicsDoubles(System.Windows.Point canvasNode)
        {
            Dictionary<string, double> graphicalDoubles = new Dictionary<string, double>()
            {
                    { "X", canvasNode.X },
                    { "Y", canvasNode.Y },
                    { "Z", 0 },
            };
            return graphicalDoubles;
        }

        /// <summary>
        /// Allows to change the drop behavior on DragOver
        /// </summary>
        /// <param name="itemType">Model or FluidType or CurveType</param>
        /// <param name="dragItemData">Object that is dragged</param>
        /// <param name="dragItemFormat">Format of the object that is being dragged</param>
        /// <param name="dragItemSource">source of the object that is dragged</param>
        /// <param name="dragItemTarget">Target of the Object being dragged</param>
        /// <param name="effects">Drag drop effects</param>
        /// <returns>return true if the drop is valid, false otherwise</returns>
        public bool DragOver(string itemType, IDataObject dragItemData, string dragItemFormat, Syncfusion.UI.Xaml.Diagram.INode dragItemSource, IEnumerable<INotifyPropertyChanged> dragItemTarget, ref DragDropEffects effects)
        {
            if (dragItemData != null && dragItemTarget != null && "Text".Equals(dragItemFormat, StringComparison.Ordinal))
            {
                var target = dragItemTarget.LastOrDefault();
                var isPlot = target is ISimPlotViewModel;
                var isCanvas = target is ISimCanvas;
                var source = (string)dragItemData.GetData(DataFormats.StringFormat);

                // Only the last target item counts here, unlike the drop which searches the whole
                // list for a plot.
                if (!isPlot && !isCanvas || string.IsNullOrEmpty(source))
                {
                    return false;
                }

                var sourceInfo = DragDropService.ParseInfo(source);

                // code to add the variable to the plot when the plot is the target
                bool addingToPlot = target is ISimPlotViewModel tm && sourceInfo != null && DragDropService.CanBeAccessFromFlowsheet(sourceInfo.Value.owningModelInfo, this.dragDropManager.Flowsheet) && (sourceInfo.Value.type == "scalar" || tm.CanAddVector);

                // code to allow the plot to be dragged onto the flowsheet
                var plotInfo = DragDropService.ParsePlotInfo(source);
                bool plotToCanvas = plotInfo != null && DragDropService.CanBeAccessFromFlowsheet(plotInfo.Value.plotKey, this.dragDropManager.Flowsheet);

                if (addingToPlot || plotToCanvas)
                {
                    effects = DragDropEffects.Copy | DragDropEffects.Move;
                }
                else
                {
                    effects = DragDropEffects.None;
                }

                // A plot target is always claimed. On the canvas the drag is claimed only for plot
                // info, so variable text reaches the reference handler.
                return isPlot || plotInfo != null;
            }

            return false;
        }
    }
}
