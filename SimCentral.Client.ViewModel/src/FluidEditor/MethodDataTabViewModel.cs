using Ixvoto.Utilities;
using static Ixvoto.Utilities.Constants;
using Ixvoto.Utilities.ThermoData;
using Ixvoto.Utilities.Utilities;
using Ixvoto.Utilities.ViewModel;
using SimCentral.Client.DataServices.DataMarshaling;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.DataModel.Abstract;
using SimCentral.Client.DataServices.Helpers;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.ViewModel.FluidEditor.BinaryInteractionParameter;
using SimCentral.Client.ViewModel.FluidEditor.Interfaces;
using SimCentral.Client.ViewModel.FluidEditor.MethodDataOverview;
using SimCentral.Client.ViewModel.Grid;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Controls;

namespace SimCentral.Client.ViewModel.FluidEditor
{
   /// <summary>
   /// This class is ViewModel of MethodDataTab which represents the Active Method and displays the BIP grid and Overview Grid for them.
   /// It creates and sends Server Request on init or Selection Change in Properties, it modifies its data source on Notification from Server through its BIP and Overview controller, 
   /// and UI is notified after pushing the changes in data source.
   /// </summary>
   public class MethodDataTabViewModel : IxvotoViewModelBase, IMethodDataTabViewModel
   {
      #region Data Members

      private IMethodDataOverviewGridController overviewController;

      /// <summary>
      /// Store the data source that comes in tuple component from server, each value will correspond to an IconType.
      /// </summary>
      private BinaryInteractionOverview[,] methodOverviewData;

      /// <summary>
      /// Holds all the data that is shown in the grid.
      /// </summary>
      public IDictionary<string, FluidTypeBipParameterData> BipData { get; private set; }

      /// <summary>
      /// Column headers for the grid.
      /// </summary>
      public IList<PropertyColumnData> BipHeaders { get; private set; }

      private bool canShowPropertyList = true;

      /// <summary>
      /// Use this in case some other binding uses it too, and you do not want set value to interfere with each writes.
      /// </summary>
      public bool CanShowPropertyList
      {
         get
         {
            return canShowPropertyList;
         }
         set
         {
            SetProperty(ref canShowPropertyList, value, nameof(CanShowPropertyList));
         }
      }

      private IReadOnlyList<IPropertyDefinition> properties;
      /// <summary>
      /// Bound with Properties Dropdown in UI.
      /// </summary>
      public IReadOnlyList<IPropertyDefinition> Properties
      {
         get
         {
            return properties;
         }
         set
         {
            SetProperty(ref properties, value, "Properties");
         }
      }

      private IPropertyDefinition selectedProperty;
      /// <summary>
      /// Keep notified with property changes in dropdown and trigger request if selected property is not null.
      /// </summary>
      public IPropertyDefinition SelectedProperty
      {
         get
         {
            return selectedProperty;
         }
         set
         {
            // A request is sent only when the value really changes, is not null, and requests are
            // allowed. Selections made during a refresh send nothing, because CanSendServerRequest
            // is false then.
            if (SetProperty(ref selectedProperty, value, "SelectedProperty") && value != null && CanSendServerRequest)
            {
               SendRequestForPropertySelectionChanged();
            }
         }
      }

      private IBipDataGridController bipGridController;
      private const string NrtlSectionName = "NRTL";
      private const string PsrkSectionName = "PSRK";
      private const string SrkSectionName = "SRK";
      private const string PrSectionName = "PR";
      private const string HenrySectionName = "Henry";
      private const string UniquacSectionName = "UNIQUAC";
      private const string WilsonSectionName = "Wilson";
      private const string SrkmSectionName = "SRKM";
      private const string PrmSectionName = "PRM";
      private const string SrkhSectionName = "SRKH";
      private const string VLQMRSectionName = "VLQMR";
      private const string VISCQMRSectionName = "VISCQMR";
      #endregion

      /// <summary>
      /// Holds the formula for the various Activity Model parameters.
      /// </summary>
      public IDictionary<string, List<string>> EquationFormulas { get; } = new Dictionary<string, List<string>>
      {
         { NrtlSectionName, new List<string>{StringResources.NRTLFormula1, StringResources.NRTLFormula2, StringResources.NRTLFormula3} },
         { SrkhSectionName, new List<string>{StringResources.SRKHFormula1, StringResources.SRKHFormula2, StringResources.SRKHFormula3} },
         { PsrkSectionName, new List<string>{StringResources.NRTLFormula1, StringResources.NRTLFormula2, StringResources.NRTLFormula3} },
         { SrkSectionName, new List<string>{StringResources.SRKFormula } },
         { PrSectionName , new List<string>{StringResources.SRKFormula } },
         { HenrySectionName , new List<string>{StringResources.HenryFormula } },
         { UniquacSectionName , new List<string>{StringResources.UNIQUACFormula1, StringResources.UNIQUACFormula2, StringResources.UNIQUACFormula3,
            StringResources.UNIQUACFormula4, StringResources.UNIQUACFormula5, StringResources.UNIQUACFormula6 } },
         { WilsonSectionName , new List<string>{ StringResources.WilsonFormula1, StringResources.WilsonFormula2, StringResources.WilsonFormula3, StringResources.WilsonFormula4 } },
         { SrkmSectionName , new List<string> { StringResources.SRKMPRMFormula } },
         { PrmSectionName , new List<string> { StringResources.SRKMPRMFormula } },
         {VLQMRSectionName, new List<string> { StringResources.VLQMRFormula1, StringResources.VLQMRFormula2 }},
         {VISCQMRSectionName, new List<string> { StringResources.VISCQMRFormula1, StringResources.VISCQMRFormula2 }}
      };

      /// <summary>
      /// Use this property to avoid choosing properties to server when they are reset.
      /// </summary>
      public bool CanSendServerRequest { get; private set; } = true;

      /// <summary>
      /// Constructor to init VM needs reference to Fluid Model and Tab Header Name.
      /// </summary>
      public MethodDataTabViewModel(string tabHeaderName, SimObjectCollection<IFluidComponent> componentDefinitions)
      {
         // Both arguments are required. A null tab name or component collection is rejected here,
         // before any grid is built.
         tabHeaderName.ThrowIfNullArgument(nameof(tabHeaderName), string.Empty);
         componentDefinitions.ThrowIfNullArgument(nameof(componentDefinitions), string.Empty);

         TabHeaderName = tabHeaderName;
         ComponentDefinitions = componentDefinitions;
      }

      /// <summary>
      /// Name of the Active Tab which holds the Method Data.
      /// </summary>
      public string TabHeaderName { get; }

      /// <summary>
      /// Needed to read Method Data and set server request.
      /// </summary>
      public IFluidType FluidType { get; set; }

      /// <summary>
      /// Holds Component Definitions from where Method Data Overview Grid and Bip Grid will get data source.
      /// </summary>
      public SimObjectCollection<IFluidComponent> ComponentDefinitions { get; private set; }

      #region Overview Grid Methods
      /// <summary>
      /// This method pass on row and column headers to controller so that it populates overview grid along with model.
      /// </summary>
      public void PopulateOverviewGrid(System.Windows.Controls.Grid sender, System.Windows.ResourceDictionary resources)
      {
         // The controller is created again on each call. Only this latest controller keeps a
         // cell-click subscription that CleanUp removes.
         overviewController = OverviewGridControllerFactory.CreateOverviewGridController(sender, this, resources, TabHeaderName);
         overviewController.OverviewGridCellClicked += MethodOverviewGridCellClicked;
         overviewController.PopulateOverviewGrid();
      }

      /// <summary>
      /// When a cell is clicked, model passes on the index of particular Fluid Component Pairs and ancestor 
      /// order ids of the clicked cell. Binary Parameter Details can add the event handlers and act accordingly.
      /// </summary>
      /// <param name="sender">Event sender.</param>
      /// <param name="e">Event data.</param>
      private void MethodOverviewGridCellClicked(object sender, MethodDataOverviewGridCellEventArgs e)
      {
         // Clicks that arrive before the BIP grid has been created are ignored.
         bipGridController?.AddBinaryParameterDetails(e, TabHeaderName);
      }

      public BinaryInteractionOverview[,] GetMethodOverviewData()
      {
         return methodOverviewData;
      }

      /// <summary>
      /// Stores the new overview grid data and component definitions.
      /// </summary>
      public void UpdateOverviewGridData(BinaryInteractionOverview[,] overviewData, SimObjectCollection<IFluidComponent> componentDefinitions)
      {
         // The component definitions are replaced together with the overview data, so the index
         // cache in GetOverviewDataSource matches the layout of the array.
         ComponentDefinitions = componentDefinitions;
         methodOverviewData = overviewData;
      }
      #endregion

      #region Bip Grid Methods
      public void UpdateBipGridData(IList<PropertyColumnData> headers, IDictionary<string, FluidTypeBipParameterData> binaryInteractionParameterData)
      {
         // The order matters. Data and headers are stored first, then the property list is
         // rebuilt, then the alpha grid is refreshed, because both refreshes read BipData and
         // BipHeaders.
         BipData = binaryInteractionParameterData;
         BipHeaders = headers;
         UpdatePropertyList();
         UpdateAlphaData();
      }

      /// <summary>
      /// Updates the server request update flag. This must be done before updating the 
      /// bip grid as alpha is tied to bip.
      /// </summary>
      public void UpdateAlphaData()
      {
         // Alpha methods take their data from the BIP grid. CanSendServerRequest is cleared during
         // the refresh, so a SelectedProperty set by the refresh does not start a new server
         // request.
         if (AlphaParameterMethods.MethodList.Contains(TabHeaderName, StringComparer.OrdinalIgnoreCase))
         {
            // This must be reset to true afterwards. If it stays false, later changes in the
            // dropdown never reach the server.
            CanSendServerRequest = false;
            RefreshBipGrid(TabHeaderName);
            CanSendServerRequest = true;
         }
      }

      /// <summary>
      /// Call method to update the list of properties available for selection in Bip dropdown.
      /// In case of object-lab or async FA notifications having Property List, it will fill up the dropdown,
      /// Set the selection if required, trigger filtering by calling request for FluidTypeBipDataJson and 
      /// update the grid with GridRefresh, when notification arrives.
      /// </summary>
      public void UpdatePropertyList()
      {
         // The dropdown is hidden until a non-empty property list arrives. With a null list it
         // stays hidden.
         CanShowPropertyList = false;
         if (FluidType.FluidTypePropertyBipData?.PropertyList != null)
         {
            SetPropertiesAndSelection();
         }
      }

      private void SetPropertiesAndSelection()
      {
         // The selected property id is saved before Properties is replaced, so the same property
         // can be selected again from the new list by its id.
         System.Nullable<int> selectedPropertyName = selectedProperty?.Property;

         Properties = FluidType.FluidTypePropertyBipData.PropertyList;

         // If the server sends an empty list, CanShowPropertyList stays false (UpdatePropertyList
         // set it) and the current selection is left as it is.
         if (Properties.Any())
         {
            CanShowPropertyList = true;
            // Setting SelectedProperty below would otherwise send another FluidTypeBipDataJson
            // request. The data that just arrived would then come back again in a loop.
            CanSendServerRequest = false;

            if (selectedPropertyName != null)
            {
               // This becomes null if the earlier property is not in the new list. The setter then
               // sends nothing because value is null.
               SelectedProperty = Properties.FirstOrDefault(a => a.Property.Equals(selectedPropertyName));
               RefreshBipGrid(TabHeaderName);
            }
            CanSendServerRequest = true;
         }
      }

      #region Refresh Grid For Rules
      /// <summary>
      /// Call only the methods like NRTL, Wilson, etc. having BIP with actions on Fluid Component collection's operation.
      /// </summary>
      public void RefreshOverviewGridOnFluidComponentCollectionChange(NotifyCollectionChangedAction fluidComponentOperation, IFluidComponent fluidComponent)
      {

         switch (fluidComponentOperation)
         {
            // Other collection actions, such as Replace, Move and Reset, leave the overview grid
            // unchanged.
            case NotifyCollectionChangedAction.Add:
               overviewController?.AddNewFluidComponent(fluidComponent);
               break;

            case NotifyCollectionChangedAction.Remove:
               overviewController?.RemoveFluidComponent(fluidComponent);
               break;
         }
      }

      /// <summary>
      /// Refresh overview grid when name of fluid component changes.
      /// </summary>
      public void RefreshOverviewGridOnFluidComponentNameChange()
      {
         // The cells are cleared before repopulating, so renamed components do not leave duplicate
         // cells behind.
         overviewController?.ClearChildren();
         overviewController?.PopulateOverviewGrid();
      }

      /// <summary>
      /// Refresh BIP grid when name of fluid component collection reorders.
      /// </summary>
      public void RefreshBipGridOnFluidComponentsReorder(string methodName)
      {
         // If a property filter is active or the method is an alpha method, the rows depend on
         // server-side data, so the whole grid is rebuilt. Otherwise the controller just reorders
         // the existing rows.
         if (SelectedProperty != null || AlphaParameterMethods.MethodList.Contains(TabHeaderName, StringComparer.OrdinalIgnoreCase))
         {
            RefreshBipGrid(TabHeaderName);
         }
         else
         {
            bipGridController?.RefreshGridOnFluidComponentReorder(methodName);
         }
      }

      /// <summary>
      /// Refresh BIP grid when Fluid Component collection's filling or emptying.
      /// </summary>
      public void RefreshBipGridOnFluidComponentsCollectionChange(NotifyCollectionChangedAction fluidComponentOperation, string fluidComponentName, string methodName)
      {
         switch (fluidComponentOperation)
         {
            case NotifyCollectionChangedAction.Add:
               // when a new item is added and data server fills data in grid, remove highlight for the last selected.
               bipGridController?.RemoveHighlightForLastSelectedRow();
               break;

            case NotifyCollectionChangedAction.Remove:
               // when an item is removed from fluid component collection, remove that particular item from grid and re-populate headers. 
               bipGridController?.RefreshGridOnFluidComponentRemoval(methodName, fluidComponentName);
               break;
         }
      }

      /// <summary>
      /// Refresh BIP grid when fluid component's overrides change.
      /// </summary>
      public void RefreshComponentPairBipGridOnFluidComponentOverrideChange(string methodName)
      {
         bipGridController?.RefreshGridOnFluidComponentPropertyChange(methodName);
      }

      /// <summary>
      /// Refresh both overview and BIP grid when fluid component has HSolute pair and need to be removed when no longer part of any other BIP.
      /// </summary>
      public void RefreshBipGridOnHSoluteChange(string methodName, string fluidComponentName)
      {
         // The grid is refreshed before the controller removes the HSolute rows, so the removal
         // works on the current rows.
         RefreshBipGrid(methodName);
         bipGridController?.ActOnHSoluteChange(methodName, fluidComponentName);
      }

      /// <summary>
      /// Refresh Bip Grid on use henry law check
      /// </summary>
      public void RefreshBipGridOnUseHenryLawCheck(string methodName)
      {
         bipGridController?.RemoveInvalidRowsOnUseHenryLawCheck(methodName);
      }

      public void RefreshBipGridOnFluidComponentNameChange(string updatedComponentsName, long objectId, string methodName)
      {
         bipGridController?.RefreshGridOnFluidComponentNameChange(objectId, updatedComponentsName, methodName);
      }

      public void RefreshBipGrid(string methodName)
      {
         // Headers are rebuilt before the rows, so the refreshed rows line up with the current
         // columns.
         bipGridController?.PopulateGridColumnHeaders();
         bipGridController?.RefreshGrid(methodName);
         // eNRTL and alpha methods also need their parameter rows added after the headers and rows
         // are refreshed.
         if (methodName.Equals("eNRTL", StringComparison.OrdinalIgnoreCase) || AlphaParameterMethods.MethodList.Contains(methodName, StringComparer.OrdinalIgnoreCase))
         {
            bipGridController?.AddBinaryParameters();
         }
      }
      #endregion

      #region Grid Creation
      /// <summary>
      /// Populate the BIP Grid for the active method.
      /// </summary>
      public void PopulateBipComponentsGrid(System.Windows.Controls.Grid sender, System.Windows.ResourceDictionary resources)
      {
         // The controller is created only once for each tab. Later calls keep the existing grid
         // and DataContext.
         if (bipGridController != null)
         {
            return;
         }

         // Any tab name not listed here falls back to the NRTL grid layout. The matching is exact
         // and case-sensitive, unlike the checks against AlphaParameterMethods elsewhere.
         var viewType = TabHeaderName switch
         {
            "SRK_Alpha" => GridType.SRK_Alpha,
            "SRKM_Alpha" => GridType.SRKM_Alpha,
            "PR_Alpha" => GridType.PR_Alpha,
            "PRM_Alpha" => GridType.PRM_Alpha,
            "PSRK_Alpha" => GridType.PSRK_Alpha,
            UniquacSectionName => GridType.UNIQUAC,
            HenrySectionName => GridType.Henry,
            WilsonSectionName => GridType.Wilson,
            PsrkSectionName => GridType.PSRK,
            SrkSectionName => GridType.SRK,
            PrSectionName => GridType.PR,
            SrkmSectionName => GridType.SRKM,
            PrmSectionName => GridType.PRM,
            "eNRTL" => GridType.eNRTL,
            "HOCV" => GridType.HOCV,
            SrkhSectionName => GridType.SRKH,
            VLQMRSectionName => GridType.VLQMR,
            VISCQMRSectionName => GridType.VISCQMR,
            _ => GridType.NRTL,
         };

         var viewModel = new GridViewModel(FluidType, viewType);
         sender.DataContext = viewModel;

         bipGridController = new BipDataGridController(sender, this, resources);
         bipGridController.PopulateGridColumnHeaders();
         // Of the grid types, only PSRK_Alpha gets its parameter rows when it is first created.
         // Other methods get theirs through RefreshBipGrid.
         if (viewType == GridType.PSRK_Alpha)
         {
            bipGridController.AddBinaryParameters();
         }
      }
      #endregion

      /// <summary>
      /// Cleanup of IxvotoViewModelBase
      /// </summary>
      public override void CleanUp()
      {
         // The click handler is unsubscribed before the children are cleared, so the controller no
         // longer keeps this view model alive.
         if (overviewController != null)
         {
            overviewController.OverviewGridCellClicked -= MethodOverviewGridCellClicked;
            overviewController.ClearChildren();
         }
         bipGridController?.CleanUp();
         // Base cleanup runs last, after both controllers have released their grid resources.
         base.CleanUp();
      }

      /// <summary>
      /// Get the data for overview grid that needs to be displayed.
      /// </summary>
      public IEnumerable<(string[] Entry, BinaryInteractionOverview OverrideIcon)> GetOverviewDataSource(IEnumerable<string[]> components)
      {
         // Each component name is mapped to its position in SequenceId order. That position is
         // used as the row/column index into methodOverviewData.
         var cacheInfo = new Dictionary<string, int>();

         int j = 0;
         // If two components have the same Name, the later one in sequence order overwrites the
         // earlier index.
         foreach (IFluidComponent component in ComponentDefinitions.OrderBy(i => i.SequenceId))
         {
            cacheInfo[component.Name] = j++;
         }

         // An entry whose first or second name is not a current component makes the dictionary
         // lookup throw KeyNotFoundException. Only the first two elements of each entry are read.
         return components.Select(entry => (entry, FluidTypeMethodDataHelper.GetOverriddenIcon(TabHeaderName, methodOverviewData, cacheInfo[entry[0]], cacheInfo[entry[1]])));
      }

      /// <summary>
      /// Request new cache to the server on first time loading data with IconType indentifying the color of cell but data from cached headers.
      /// </summary>
      private void SendRequestToServer()
      {
         // Cached method data is cleared and a full refresh is marked before the request is sent,
         // so the reply rebuilds the grids from scratch and not from stale data.
         FluidType.ClearMethodData();
         GridRefreshHelper.GetMethodDataState(FluidType).IsRefreshGrid = GridRefresh.FullRefresh;

         // An empty method name asks for the overview data of all methods, not for one tab.
         UowUtilities.RequestChangeViaUnitOfWork(FluidType, "MethodDataSectionMethods", string.Empty);
      }

      /// <summary>
      /// This triggers a request for dll to read the method data from xml and changes the BinaryInteractionParameterInfoData section's key accordingly.
      /// </summary>
      private void SendRequestForPropertySelectionChanged()
      {
         FluidType.ClearMethodData();
         GridRefreshHelper.GetMethodDataState(FluidType).IsRefreshGrid = GridRefresh.FullRefresh;

         UowUtilities.RequestChangeViaUnitOfWork(FluidType, "MethodDataSectionMethods", TabHeaderName);
         // This second request asks for the BIP data filtered by the selected property's
         // correlation number. It assumes SelectedProperty is not null, which the callers check.
         UowUtilities.RequestChangeViaUnitOfWorkBothIntsAndStrings(FluidType, "FluidTypeBipDataJson", TabHeaderName, "CorrelationNumber", SelectedProperty.Property);
      }

      /// <summary>
      /// Logic to fetch the method names from server.
      /// </summary>
      public void RequestMethodDataMethods()
      {
         // BIP Grids
         var currentMethod = GridRefreshHelper.GetMethodDataState(FluidType).ActiveTabHeaderName;
         if (SelectedProperty != null)
         {
            SendRequestForPropertySelectionChanged();
         }
         else if ((FluidType.FluidTypeMethodData == null) ||
            !FluidType.FluidTypeMethodData.ComponentsOverviewData.ContainsKey(currentMethod) ||
            !FluidType.FluidTypeBipData.BinaryParameterInfoData.ContainsKey(currentMethod))
         {
            SendRequestToServer();
         }
      }

      #endregion

      /// <summary>
      /// Toggles between the formulas of Henry.
      /// </summary>
      /// <param name="psatFormulaInsteadOfDefault">true if Vmorigin=PSat.</param>
      public void SetHenryFormulaAsPSat(bool psatFormulaInsteadOfDefault)
      {
         // This replaces only the first Henry formula in place. Since the list is shared through
         // EquationFormulas, the change is raised for the whole dictionary so the bindings read it
         // again.
         EquationFormulas[HenrySectionName][0] = psatFormulaInsteadOfDefault ? StringResources.HenryFormulaPSat : StringResources.HenryFormula;
         OnPropertyChanged(nameof(EquationFormulas));
      }
   }
}
