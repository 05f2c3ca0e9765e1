/*
 * Builds copy and paste requests for a grid of fluid data and sends them through the client data
 * access layer. Copy turns the selected header cells into a unit-of-work message, awaits the
 * server's copy result, and writes its CSV entry to the clipboard on the UI thread. Paste works
 * out a comma-joined component list and a column or variable name from the selection or the
 * clicked header cell. It then marks the fluid's grid state for refresh and sends the clipboard
 * text in a paste unit of work. Both message builders read the same grid view model: its grid type
 * decides which integer keys are added, and its row headers supply the full component list.
 */
namespace SimCentral.Client.ViewModel.Grid
{
#region Namespaces
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Ixvoto.Utilities;
using Ixvoto.Utilities.DependencyContainer;
using Ixvoto.Utilities.NotificationObjects;
using Ixvoto.Utilities.Utilities;
using Ixvoto.Utilities.ViewModel;
using NextGenServices.Proxy.ISimSessionService;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.DataMarshaling;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IUIServices;
using SimCentral.Client.ViewModel.FluidEditor;
using SimCentral.Client.ViewModel.FluidEditor.PureComponentData;
using UnitOfWorkMsg = NextGenServices.Contract.ISimSessionService.Messages.UnitOfWorkMsg;
using ItemMsg = NextGenServices.Contract.ISimSessionService.Messages.ItemMsg;
#endregion

    public class GridActionViewModel : NotificationObjectMapper, IGridActionViewModel, IDisposable
        {
            #region Constructors

            public GridActionViewModel(IGridViewModel gridViewModel)
            {
                gridViewModel.ThrowIfNullArgument("gridViewModel");
                this.gridViewModel = gridViewModel;              
                // Each time a command is queried, CanCopy and CanPaste read the grid's current
                // SelectedItems and SelectedValueCell. GridCellViewModel.CanPaste queries the
                // paste command with a null parameter, which CanPaste ignores.
                this.CopyCommand   = new DelegateCommand(this.Copy, this.CanCopy);
                this.PasteCommand  = new DelegateCommand<ICellViewModel>(this.Paste, this.CanPaste);
            }

            #endregion

            #region Properties

            public ICommand CopyCommand { get; }

            public string CopyTooltip => StringResources.CellCopyTooltip;

            public string CopyHeader => StringResources.CellCopyHeader;

            public ICommand PasteCommand { get; }

            public string PasteTooltip => "Paste the content";

            public string PasteHeader => "Paste";

            #endregion

            #region Private Methods

            /// <summary>
            /// The request is built synchronously from the current selection. The continuation is
            /// scheduled on the captured synchronization context, so the error message and
            /// Clipboard.SetText run on the calling thread. FromCurrentSynchronizationContext
            /// throws if Copy is called from a thread without a context.
            /// </summary>
            private void Copy()
            {
                var coppyRecordsMsg = this.CreateCopyRecordsUnitOfWorkMsg(this.gridViewModel.DataModel);

                var task = GridActionViewModel.CopyRecords(coppyRecordsMsg);
                
                // If CopyRecords faults, the error is shown to the user. If it returns null (no
                // client data model), no clipboard text is written.
                task.ContinueWith(_ =>
                    {
                        if (task.IsFaulted)
                        {
                            // GetBaseException unwraps the AggregateException, so the user sees
                            // the innermost error message rather than the wrapper's text.
                            ServiceProvider.Instance.GetService<IDisplayMessageService>().DisplayMessage(task.Exception.GetBaseException().Message);
                            return;
                        }

                        if (task.Result != null)
                        {
                            GridActionViewModel.SetClipboardData(task.Result);
                        }
                    },
                    TaskScheduler.FromCurrentSynchronizationContext());
            }

            /// <summary>
            /// Three cases decide the component names and the variable name. With a selected value
            /// cell, the highlighted headers decide. Otherwise the clicked header cell decides: a
            /// row header (Row &gt; 0) names the components of its row, and a column header (Row 0)
            /// uses row 1's headers plus the cell's own text.
            /// </summary>
            private void Paste(ICellViewModel cellViewModel)
            {
                if (cellViewModel == null)
                {
                    throw new ArgumentNullException(nameof(cellViewModel));
                }

                // The cast throws InvalidCastException for a data model that is not an IFluidType,
                // before any state is changed or any request is sent.
                var dataModel = (IFluidType)this.gridViewModel.DataModel;
                // The refresh flag is set on the fluid's grid state before the request goes out.
                // For grids other than pure-component data, the fluid's method data is also
                // cleared here.
                this.InitializeThermoDataGrids(dataModel);

                // Cleared on every paste, so the list holds at most this paste's header cell. In
                // the value-cell case it stays empty.
                this.gridViewModel.PastingHeaderViewModels.Clear();

                bool isColumnHeaderPaste = false;
                // Highlighted headers below row 0 are row headers, and these become the component
                // list. The row-0 header gives the variable name.
                var colHeaderRange = this.gridViewModel.HighlightedHeaderViewModels.Where(a => a.Row > 0);
                string componentName;
                string variableName;

                if (this.gridViewModel.SelectedValueCell != null)
                {
                    componentName = AppendSimObjectName(colHeaderRange);
                    // Example: highlighted headers (2,0) "B", (1,0) "A" and (0,3) "Temp" give
                    // componentName "A,B" and variableName "Temp".
                    variableName = this.gridViewModel.HighlightedHeaderViewModels.FirstOrDefault(a => a.Row == 0).Value;
                }
                else
                {
                    // Outside the value-cell case, the command parameter is cast to a header view
                    // model; any other cell type throws here.
                    this.gridViewModel.PastingHeaderViewModels.Add((IGridHeaderViewModel)cellViewModel);
                    if (cellViewModel.Row > 0)
                    {
                        var headerViewModels = this.gridViewModel.RowHeaderViewModels.Where(a => a.Row.Equals(cellViewModel.Row)); ;
                        componentName = AppendSimObjectName(headerViewModels);

                        // Column 0 or 1 gives "Component i"; column 2 and up gives "Component j".
                        variableName = cellViewModel.Column > 1 ? "Component j" : "Component i";
                    }
                    else
                    {
                        isColumnHeaderPaste = true;

                        // A column-header paste takes its component list from row 1's headers. It
                        // also sends ColumnHeaderPaste = true in the message.
                        var headerViewModels = this.gridViewModel.RowHeaderViewModels.Where(a => a.Row.Equals(1)); ;
                        componentName = AppendSimObjectName(headerViewModels);
                        variableName = cellViewModel.Value;
                    }
                }

                // This is empty when no row headers matched, for example a selected value cell
                // with only a row-0 header highlighted. Nothing is sent then and the clipboard is
                // not read, though the refresh flags set above stay set.
                if (string.IsNullOrEmpty(componentName))
                {
                    return;
                }

                var pasteRecordsUow = this.CreatePasteUnitOfWorkMsg(this.gridViewModel.DataModel, componentName, variableName, isColumnHeaderPaste);

                // Without a client data model the paste request is not sent and no error is shown.
                if (ServerFactory.ClientDataModel != null)
                {
                    ServerFactory.ClientDataAccess.PasteRecords(pasteRecordsUow);
                }
            }

            /// <summary>
            /// Pure-component grids keep their data and get the FluidComponentOverridden refresh
            /// kind. Every other grid type clears the fluid's method data and requests a full
            /// refresh.
            /// </summary>
            private void InitializeThermoDataGrids(IFluidType fluidType)
            {
                if (this.gridViewModel.GridType.Equals(GridType.PureComponentData))
                {
                    var dataState = GridRefreshHelper.GetPureComponentDataState(fluidType);
                    dataState.IsRefreshGrid = GridRefresh.FluidComponentOverridden;
                }
                else
                {
                    fluidType.ClearMethodData();
                    var dataState = GridRefreshHelper.GetMethodDataState(fluidType);
                    dataState.IsRefreshGrid = GridRefresh.FullRefresh;
                }
            }

            private static void SetClipboardData(Dictionary<string, string> copiedData)
            {
                copiedData.ThrowIfNullArgument(nameof(copiedData));
                // Only the "CSV" entry of the server result is used. A result without that key
                // leaves the clipboard unchanged.
                if (copiedData.TryGetValue("CSV", out var data))
                {
                    Clipboard.SetText(data);
                }
            }

            private static async Task<Dictionary<string, string>> CopyRecords(UnitOfWorkMsg unitOfWorkMsg)
            {
                // ConfigureAwait(true) resumes on the captured context. The null returned when
                // there is no client data model is what Copy checks before touching the clipboard.
                var returnValue = ServerFactory.ClientDataModel != null ? await ServerFactory.ClientDataAccess.CopyRecords(unitOfWorkMsg).ConfigureAwait(true) : null;

                return returnValue;
            }

            private bool CanCopy()
            {
                bool isAnySelectedItems = this.gridViewModel.SelectedItems.Any();
                return isAnySelectedItems;
            }

            /// <summary>
            /// The parameter is not read. Paste is enabled by any selected item or by a selected
            /// value cell.
            /// </summary>
            private bool CanPaste(ICellViewModel cellViewModel)
            {
                bool isAnySelectedItems = this.gridViewModel.SelectedItems.Any();

                var canPaste = isAnySelectedItems || this.gridViewModel.SelectedValueCell != null;
                return canPaste;
            }

            internal UnitOfWorkMsg CreatePasteUnitOfWorkMsg(ISimObject simObject, string componentName, string columnName, bool isColumnHeaderPaste)
            {
                var itemMsg = this.CreateItemMsgForCellPaste(simObject, componentName, columnName, isColumnHeaderPaste);

                return simObject.CreateUow(new[] { itemMsg });
            }

            /// <summary>
            /// The clipboard is read when the message is built. The pasted values are therefore
            /// whatever text the clipboard holds at that moment, which may come from outside the
            /// application.
            /// </summary>
            private ItemMsg CreateItemMsgForCellPaste(ISimObject simObject, string componentName, string columnName, bool isColumnHeaderPaste)
            {
                var clipboardText = Clipboard.GetText(TextDataFormat.UnicodeText);

                var itemMsg = UowUtilities.CreateItemMsg(simObject);

                var strings = new Dictionary<string, string>
                                  {
                                      {
                                          "SelectedSimObjectNames", componentName
                                      },
                                      {
                                          "SelectedColumnName", columnName
                                      },
                                      {
                                          "PastedValuesCSV", clipboardText
                                      },
                                      {
                                          "GridType", this.gridViewModel.GridType.ToString()
                                      }
                                  };

                // For pure-component grids, the selected property number is keyed by the tab's
                // group: "TemperatureDependentProperty" for "Temperature Dependent", otherwise
                // "ConstantProperty". eNRTL grids key it as "CorrelationNumber", and other grid
                // types send no Ints.
                if (this.gridViewModel.GridType.Equals(GridType.PureComponentData))
                {
                    var tabState = PureComponentTabContextHelper.GetPureComponentContext((IFluidType)simObject);
                    var pureComponentGroup = tabState.PureComponentGroup;

                    itemMsg.Ints = new Dictionary<string, int>
                                       {
                                           { pureComponentGroup.Equals("Temperature Dependent", StringComparison.Ordinal) ? "TemperatureDependentProperty" : "ConstantProperty", this.gridViewModel.SelectedPropertyNumber }
                                       };

                    // PlotComponents is added only for pure-component grids, and only when a plot
                    // selection string is non-empty.
                    if (!string.IsNullOrEmpty(this.gridViewModel.SelectedComponentsForPlot))
                    {
                        strings.Add("PlotComponents", this.gridViewModel.SelectedComponentsForPlot);
                    }
                }
                else if (this.gridViewModel.GridType.Equals(GridType.eNRTL))
                {
                    itemMsg.Ints = new Dictionary<string, int>
                                       {
                                           { "CorrelationNumber", this.gridViewModel.SelectedPropertyNumber }
                                       };
                }

                // Components lists every row header in row-then-column order, whatever is
                // selected. SelectedSimObjectNames, by contrast, carries only the selection.
                var componentNames = GridActionViewModel.AppendSimObjectName(this.gridViewModel.RowHeaderViewModels);
                strings.Add("Components", componentNames);

                itemMsg.Bools = new Dictionary<string, bool>
                                    {
                                        { "ColumnHeaderPaste", isColumnHeaderPaste }
                                    };

                itemMsg.Strings = strings;

                return itemMsg;
            }

            internal UnitOfWorkMsg CreateCopyRecordsUnitOfWorkMsg(ISimObject simObject)
            {
                var itemMsg = this.CreateItemMsgForCopyRecords(simObject);
                return simObject.CreateUow(new[] { itemMsg });
            }

            private ItemMsg CreateItemMsgForCopyRecords(ISimObject simObject)
            {
                var itemMsg = UowUtilities.CreateItemMsg(simObject);

                // Any selected header below row 0 makes this a row copy. A selection made only of
                // row-0 headers sends CopyRows = false.
                var isRowCopy = this.gridViewModel.SelectedItems.Any(a => a.Row > 0);

                var componentNames = GridActionViewModel.AppendSimObjectName(this.gridViewModel.SelectedItems);

                var strings = new Dictionary<string, string>
                                  {
                                      {
                                          "SelectedSimObjectNames", componentNames
                                      },
                                      {
                                          "CopyType", this.gridViewModel.GridType.ToString()
                                      }
                                  };

                if (this.gridViewModel.GridType.Equals(GridType.PureComponentData))
                {
                    var tabState = PureComponentTabContextHelper.GetPureComponentContext((IFluidType)simObject);
                    // These key names differ from the paste builder. Here the
                    // temperature-dependent group uses "CorrelationNumber" and the other group
                    // uses "ConstantPropertyType".
                    var dataFeatureType = tabState.PureComponentGroup.Equals("Temperature Dependent", StringComparison.Ordinal) ? "CorrelationNumber" : "ConstantPropertyType";

                    itemMsg.Ints = new Dictionary<string, int>
                                       {
                                           { dataFeatureType, this.gridViewModel.SelectedPropertyNumber }
                                       };
                }
                else if (this.gridViewModel.GridType.Equals(GridType.eNRTL))
                {
                    itemMsg.Ints = new Dictionary<string, int>
                                       {
                                           { "CorrelationNumber", this.gridViewModel.SelectedPropertyNumber }
                                       };
                }

                var variableNames = GridActionViewModel.AppendSimObjectName(this.gridViewModel.RowHeaderViewModels);

                strings.Add("Components", variableNames);

                itemMsg.Bools = new Dictionary<string, bool>
                                    {
                                        { "CopyRows", isRowCopy }
                                    };

                itemMsg.Strings = strings;

                return itemMsg;
            }

            /// <summary>
            /// Sorting by Row and then Column makes the result independent of enumeration order.
            /// Example: headers (2,0) "B" and (1,0) "A" give "A,B". An empty sequence gives an
            /// empty string, which Paste treats as nothing to paste.
            /// </summary>
            private static string AppendSimObjectName(IEnumerable<IGridHeaderViewModel> headerViewModels)
            {
                return string.Join(",", headerViewModels.OrderBy(a => a.Row).ThenBy(a => a.Column).Select(c => c.Value));
            }

            #endregion

            #region Dispose Methods

            public virtual void Dispose()
            {
            }

            #endregion

            #region Fields

            private readonly IGridViewModel gridViewModel;

            #endregion
        }
}
