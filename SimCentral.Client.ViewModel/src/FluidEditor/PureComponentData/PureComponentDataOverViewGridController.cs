using Ixvoto.Utilities;
using Ixvoto.Utilities.Utilities;
using Ixvoto.Utilities.View.Syncfusion;
using Infragistics.Windows.Editors;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.ViewModel.FluidEditor.Cells;
using SimCentral.Client.ViewModel.Grid;
using SimCentral.Client.ViewModel.Helpers;
using FluidTypeDependentValueHelper = SimCentral.Client.DataServices.DataModel.FluidTypeThermoDataHelper;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;

namespace SimCentral.Client.ViewModel.FluidEditor.PureComponentData
{
	/// <summary>
	/// Create Overview Grid for Pure Component Data
	/// </summary>
	public class PureComponentDataOverViewGridController: BaseGridController,IPureComponentDataOverViewGridController
	{
		private readonly IPureComponentDataTabViewModel pureComponentDataTabViewModel;
		private string overriddenComponentName;
		private readonly IDictionary<long, string> fluidComponentInfoCache = new Dictionary<long, string>();
		/// <summary>
		/// Cell text equal to this string, or to IntMask, is shown as a lock with the tooltip
		/// "protected". The same text with a leading minus sign is shown as an empty cell. The
		/// comparison is ordinal, so the string is built once with the invariant culture.
		/// </summary>
		private static readonly string DoubleMask = 1.5e+35.ToString(CultureInfo.InvariantCulture);
		private static readonly string IntMask = 2111111111.ToString(CultureInfo.InvariantCulture);
		/// <summary>
		/// This is the column of the component-name header. The Temperature Dependent tab adds a
		/// plot checkbox column at 0, which pushes this to 2. Otherwise the layout is icon at 0 and
		/// name at 1. Property columns start one past this index.
		/// </summary>
		private int componentNameColumnIndex = 1;

		/// <summary>
		/// Constructor for PureComponentDataOverViewGridController
		/// </summary>
		/// <param name="dataGrid">Grid</param>
		/// <param name="resources">Resourcedictionary</param>
		/// <param name="tabViewModel">PureComponentTabViewModel</param>
		public PureComponentDataOverViewGridController(System.Windows.Controls.Grid dataGrid, IDictionary resources, IPureComponentDataTabViewModel tabViewModel) : base(dataGrid, resources)
		{
			dataGrid.ThrowIfNullArgument("dataGrid");
			resources.ThrowIfNullArgument("resources");
			tabViewModel.ThrowIfNullArgument("tabViewModel");

			pureComponentDataTabViewModel = tabViewModel;

			PopulateFluidComponentDetailCache();

			// The tab name is matched exactly and with ordinal comparison. Any other header keeps
			// the layout without a checkbox column.
			if (pureComponentDataTabViewModel.TabHeaderName.Equals("Temperature Dependent", StringComparison.Ordinal))
			{
				componentNameColumnIndex = 2;
			}
		}

		/// <summary>
		/// Adding a Fluid Component material
		/// </summary>
		/// <param name="fluidComponent">IFluidComponent</param>
		public void AddFluidComponent(IFluidComponent fluidComponent)
		{
			fluidComponent.ThrowIfNullArgument("fluidComponent");

			RearrangeGridForAddedRow(fluidComponent);
		}

		/// <summary>
		/// Remove Fluid Component from fluid cache
		/// </summary>
		/// <param name="fluidComponent">IFluidComponent</param>
		public void RemoveFluidComponentFromCache(IFluidComponent fluidComponent)
		{
			fluidComponent.ThrowIfNullArgument("fluidComponent");

			if (fluidComponentInfoCache.ContainsKey(fluidComponent.ObjectId))
			{
				fluidComponentInfoCache.Remove(fluidComponent.ObjectId);
			}
		}

		/// <summary>
		/// Get Fluid name from fluidComponentInfoCache
		/// </summary>
		/// <param name="fluidComponent">IFluidComponent</param>
		/// <returns>FluidName</returns>
		public string GetFluidNameFromCache(IFluidComponent fluidComponent)
		{
			fluidComponent.ThrowIfNullArgument("fluidComponent");

			String fluidName;
			// A component not in the cache falls back to its current Name.
			return fluidComponentInfoCache.TryGetValue(fluidComponent.ObjectId, out fluidName) ? fluidName : fluidComponent.Name;
		}

		/// <summary>
		/// Set fluid name into fluidComponentInfoCache
		/// </summary>
		/// <param name="fluidComponent">IFluidComponent</param>
		public void SetFluidNameIntoCache(IFluidComponent fluidComponent)
		{
			fluidComponent.ThrowIfNullArgument("fluidComponent");

			if (!fluidComponentInfoCache.ContainsKey(fluidComponent.ObjectId))
			{
				fluidComponentInfoCache.Add(fluidComponent.ObjectId, fluidComponent.Name);
			}
			else
			{
				string previousFluidName;
				fluidComponentInfoCache.TryGetValue(fluidComponent.ObjectId, out previousFluidName);
				// A name that differs only in letter case is treated as unchanged and is not
				// written back.
				if (!fluidComponent.Name.Equals(previousFluidName, StringComparison.OrdinalIgnoreCase))
				{
					fluidComponentInfoCache[fluidComponent.ObjectId] = fluidComponent.Name;
				}
			}
		}

		/// <summary>
		/// Passes the selected components for plot to the grid view model
		/// </summary>
		/// <param name="selectedComponents">Selected components</param>
		public void GetSelectedComponentsForPlot(string selectedComponents)
		{
			GridViewModel.SelectedComponentsForPlot = selectedComponents;
		}

		/// <summary>
		/// Populate Grid with Column and Row headers and Validate and populate cell values with co-ordinates
		/// </summary>
		public void PopulateOverviewGrid()
		{
			// The cache is filled before the clear below. The call goes to base.ClearChildren
			// rather than the override, so the cache is not emptied here.
			PopulateFluidComponentDetailCache();

			// Always start with a clean slate
			base.ClearChildren();

			// Reset cell selections
			GridViewModel.SelectedValueCell = null;
			GridViewModel.HighlightedHeaderViewModels.Clear();
			GridViewModel.ResetHeaderSelection();

			// Add column headers first, then add parameters 
			AddColumnHeaders(pureComponentDataTabViewModel.GridHeaderParameters);
			// Rows follow SequenceId. Row 0 holds the headers, so the first component lands in
			// grid row 1 and uses parameter index 0 (row minus 1).
			foreach (var fluidComponent in pureComponentDataTabViewModel.ComponentDefinitions.OrderBy(a=>a.SequenceId))
			{
				var nextGridRow = CreateNewRow();
				AddParameters(nextGridRow, fluidComponent.Name, nextGridRow - 1);
			}

			GridViewModel.SelectedPropertyNumber = pureComponentDataTabViewModel.SelectedProperty.Property;

		}

		/// <summary>
		/// Refresh Overview Grid on Fluid Component Collection Order Change
		/// </summary>
		public void RefreshOverviewGridOnFluidComponentCollectionOrderChange()
		{
			// Populate overview grid
			PopulateOverviewGrid();
		}

		/// <summary>
		/// Subscribe events for cells
		/// </summary>
		/// <param name="cellView">CellView</param>
		private void SubscribeEvents(CellView cellView)
		{
			cellView.GotFocus += CellViewGotFocus;
			cellView.DataContext.As<CellViewModel>().CellValueUpdated += CellViewModelCellValueUpdated;
		}

		/// <summary>
		/// Subscribe events for CheckBoxCell
		/// </summary>
		/// <param name="checkBoxCellView">CheckBoxCellView</param>
		private void SubscribeEventsForCheckBoxCell(CheckBoxCellView checkBoxCellView)
		{
			checkBoxCellView.DataContext.As<CheckEditorCellViewModel>().CellValueUpdated += CheckEditorCellViewModelCellValueUpdated;
		}

		/// <summary>
		/// Event handler for ComboCellViewGotFocus
		/// </summary>
		/// <param name="sender">Source of event</param>
		/// <param name="e">Arguments to routed event handler</param>
		private void ComboBoxCellViewGotFocus(object sender, RoutedEventArgs e)
		{
			var comboEditorCellViewModel = ((ComboEditorCellView)sender).DataContext.As<ComboEditorCellViewModel>();
			GridViewModel.SelectedValueCell = comboEditorCellViewModel;
			HighlightCurrentSelections(comboEditorCellViewModel);
		}

		/// <summary>
		/// Subscribe events for ComboBox Cell
		/// </summary>
		/// <param name="comboEditorCellView">ComboEditorCellView</param>
		private void SubscribeEventsForComboBoxBoxCell(ComboEditorCellView comboEditorCellView)
		{
			comboEditorCellView.GotFocus += ComboBoxCellViewGotFocus;
			comboEditorCellView.DataContext.As<ComboEditorCellViewModel>().CellValueUpdated += ComboEditorCellViewModelSelectedValueUpdated;
		}

		/// <summary>
		/// CellViewGotFocus event handler
		/// </summary>
		/// <param name="sender">Source of event</param>
		/// <param name="e">Arguments to routed event handler</param>
		private void CellViewGotFocus(object sender, RoutedEventArgs e)
		{
			var cellViewModel = ((CellView)sender).DataContext.As<CellViewModel>();
			GridViewModel.SelectedValueCell = cellViewModel;
			HighlightCurrentSelections(cellViewModel);
		}

		/// <summary>
		/// CellViewModelCellValueUpdated event handler
		/// </summary>
		/// <param name="sender">Source of event</param>
		/// <param name="e">Arguments to routed event handler</param>
		private void CellViewModelCellValueUpdated(object sender, EventArgs e)
		{
			// Edits arrive while CanSendServerRequest is false, for example when the grid is
			// rebuilt, and are dropped without touching the model.
			if (!pureComponentDataTabViewModel.CanSendServerRequest)
			{
				return;
			}
			pureComponentDataTabViewModel.FluidType.ClearPureComponentData();
			var notificationObject = (CellViewModel)sender;
			// The component is read from the row's name header, not from the edited cell.
			overriddenComponentName = ((ValueEditor)GetHeaderCellViewForSelectedRowAndColumn(notificationObject.Row, componentNameColumnIndex)).Value.ToString();
			// Maps a grid column to its attribute in the first aggregated entry that has
			// properties. For example, on the Temperature Dependent tab column 5 gives 5 - 2 - 1 =
			// 2. First throws if no entry has properties.
			var propertyName = pureComponentDataTabViewModel.FluidType.AggregatedData.First(a => a.PropertyList.Count > 0).CompDataTableFormat
				[notificationObject.Column - componentNameColumnIndex - 1].Attribute;

			// The refresh mode is set before the model is updated so that the later redraw only
			// rebuilds the overridden rows.
			GridRefreshHelper.GetPureComponentDataState(pureComponentDataTabViewModel.FluidType).IsRefreshGrid
				= GridRefresh.FluidComponentOverridden;

			var tdependentString = "ConstantProperty";
			var selectedComponentsForPlot = string.Empty;
			if (pureComponentDataTabViewModel.TabHeaderName.Equals("Temperature Dependent", StringComparison.Ordinal))
			{
				tdependentString = "TemperatureDependentProperty";
				// The "Include All Components" marker is sent as a separate flag and is kept out
				// of the comma-joined name list. On the constant tab the list stays empty.
				selectedComponentsForPlot = string.Join(",", pureComponentDataTabViewModel.SelectedComponentsForPlot.Where(a => !a.Equals("Include All Components", StringComparison.Ordinal)));
			}

			var isIncludeChecked = pureComponentDataTabViewModel.SelectedComponentsForPlot.Contains("Include All Components");
			// FullName, CASNo and Formula are matched ignoring case and go to the summary update
			// as raw text. Any other value that parses as a double becomes an override, and
			// anything else, including empty text, clears the override.
			if (SummaryParameterName.Contains(propertyName, StringComparer.OrdinalIgnoreCase))
			{
				FluidTypeDependentValueHelper.UpdateConstantSummaryData(pureComponentDataTabViewModel.FluidType, tdependentString,
						pureComponentDataTabViewModel.SelectedProperty.Property, overriddenComponentName, propertyName, notificationObject.Value);
			}
			else if (double.TryParse(notificationObject.Value, out var index))
			{
				FluidTypeDependentValueHelper.UpdateTempDependentOverride(pureComponentDataTabViewModel.FluidType, tdependentString,
					pureComponentDataTabViewModel.SelectedProperty.Property, overriddenComponentName, propertyName, index, selectedComponentsForPlot, isIncludeChecked);
			}
			else
			{
				FluidTypeDependentValueHelper.ClearTempDependentOverride(pureComponentDataTabViewModel.FluidType,
					pureComponentDataTabViewModel.SelectedProperty.Property, overriddenComponentName, propertyName, selectedComponentsForPlot, isIncludeChecked);
			}
		}

		/// <summary>
		/// CheckEditorCellViewModelCellValueUpdated event handler
		/// </summary>
		/// <param name="sender">Source of event</param>
		/// <param name="e">Arguments to routed event handler</param>
		private void CheckEditorCellViewModelCellValueUpdated(object sender, EventArgs e)
		{
			if (!pureComponentDataTabViewModel.CanSendServerRequest)
			{
				return;
			}
			pureComponentDataTabViewModel.FluidType.ClearPureComponentData();
			var notificationCheckEditorCellViewModel = (CheckEditorCellViewModel)sender;
			// Column 2 is hard coded because plot checkboxes exist only on the Temperature
			// Dependent layout, where the name sits in column 2.
			var selectedComponent = ((ValueEditor)GetHeaderCellViewForSelectedRowAndColumn(notificationCheckEditorCellViewModel.Row, 2)).Value.ToString();
			// Plot selection changes force a full refresh, unlike value overrides, which only
			// redraw the overridden rows.
			GridRefreshHelper.GetPureComponentDataState(pureComponentDataTabViewModel.FluidType).IsRefreshGrid = GridRefresh.FullRefresh;

			var selectedComponentsForPlot = pureComponentDataTabViewModel.SelectedComponentsForPlot;
			var isIncludedAll = false;
			var selectedComponentsForPlotString = string.Empty;

			// Row 0 is the global "include all" checkbox in the header row.
			if (notificationCheckEditorCellViewModel.Row == 0)
			{
				if (notificationCheckEditorCellViewModel.IsChecked)
				{
					foreach (var fluidComponent in pureComponentDataTabViewModel.ComponentDefinitions.OrderBy(a => a.SequenceId))
					{
						if (!selectedComponentsForPlot.Contains(fluidComponent.Name))
						{
							selectedComponentsForPlot.Add(fluidComponent.Name);
						}
					}
					// The list is joined before the marker is added, so the marker never appears
					// in the string sent to the model.
					selectedComponentsForPlotString = string.Join(",", selectedComponentsForPlot);
					isIncludedAll = true;
					selectedComponentsForPlot.Add("Include All Components");
				}
				else
				{
					selectedComponentsForPlot.Clear();
				}
			}
			else
			{
				// This merges the names of every row whose checkbox in column 0 is checked into the
				// set, in row order. The set is then joined into the string as it stands.
				CacheExistingComponents(selectedComponentsForPlot);
				selectedComponentsForPlotString = string.Join(",", selectedComponentsForPlot);
			}

			// This is the single path for unchecking. It drops this row's component and the all
			// marker together, so the global checkbox never stays checked after one component is
			// deselected. For the global row, the set has already been cleared.
			if (!notificationCheckEditorCellViewModel.IsChecked)
			{
				selectedComponentsForPlot.Remove(selectedComponent);
				selectedComponentsForPlot.Remove("Include All Components");
				selectedComponentsForPlotString = string.Join(",", selectedComponentsForPlot);
			}

			GridViewModel.SelectedComponentsForPlot = selectedComponentsForPlotString;
			var tdependentString = pureComponentDataTabViewModel.TabHeaderName.Equals("Temperature Dependent", StringComparison.Ordinal) ? "TemperatureDependentProperty" : "ConstantProperty";
			FluidTypeDependentValueHelper.UpdateTempDependentOverridePlot(pureComponentDataTabViewModel.FluidType, tdependentString,
				pureComponentDataTabViewModel.SelectedProperty.Property, selectedComponentsForPlotString, isIncludedAll);
		}

		/// <summary>
		/// ComboEditorCellViewModelSelectedValueUpdated event handler
		/// </summary>
		/// <param name="sender">Source of event</param>
		/// <param name="e">Arguments to routed event handler</param>
		private void ComboEditorCellViewModelSelectedValueUpdated(object sender, EventArgs e)
		{
			if (!pureComponentDataTabViewModel.CanSendServerRequest)
			{
				return;
			}
			pureComponentDataTabViewModel.FluidType.ClearPureComponentData();
			var comboEditorCellViewModel = (ComboEditorCellViewModel)sender;
			overriddenComponentName = ((ValueEditor)GetHeaderCellViewForSelectedRowAndColumn(comboEditorCellViewModel.Row, componentNameColumnIndex)).Value.ToString();
			var propertyToOverride = pureComponentDataTabViewModel.FluidType.AggregatedData.First(a => a.PropertyList.Count > 0).CompDataTableFormat
					[comboEditorCellViewModel.Column - componentNameColumnIndex - 1].Attribute;

			GridRefreshHelper.GetPureComponentDataState(pureComponentDataTabViewModel.FluidType).IsRefreshGrid
				= GridRefresh.FluidComponentOverridden;

			var tdependentString = "ConstantProperty";
			var selectedComponentsForPlot = string.Empty;
			if (pureComponentDataTabViewModel.TabHeaderName.Equals("Temperature Dependent", StringComparison.Ordinal))
			{
				tdependentString = "TemperatureDependentProperty";
				selectedComponentsForPlot = string.Join(",", pureComponentDataTabViewModel.SelectedComponentsForPlot.Where(a => !a.Equals("Include All Components", StringComparison.Ordinal)));
			}

			var isIncludeChecked = pureComponentDataTabViewModel.SelectedComponentsForPlot.Contains("Include All Components");
			// A whole number selects a correlation. Any other non-empty text is taken as a log
			// form. Empty text clears the override.
			if (int.TryParse(comboEditorCellViewModel.SelectedValue, out var index))
			{
				FluidTypeDependentValueHelper.UpdateTempDependentOverrideCorrelation(pureComponentDataTabViewModel.FluidType, tdependentString,
					pureComponentDataTabViewModel.SelectedProperty.Property, overriddenComponentName, propertyToOverride, index, selectedComponentsForPlot, isIncludeChecked);
			}
			else if(!string.IsNullOrEmpty(comboEditorCellViewModel.SelectedValue))
			{
				string logTypeValue = comboEditorCellViewModel.SelectedValue;
				FluidTypeDependentValueHelper.UpdateTempDependentOverrideLogType(pureComponentDataTabViewModel.FluidType, tdependentString,
					pureComponentDataTabViewModel.SelectedProperty.Property, overriddenComponentName, propertyToOverride, logTypeValue, selectedComponentsForPlot, isIncludeChecked);
			}
			else
				FluidTypeDependentValueHelper.ClearTempDependentOverride(pureComponentDataTabViewModel.FluidType,
					pureComponentDataTabViewModel.SelectedProperty.Property, overriddenComponentName, propertyToOverride, selectedComponentsForPlot, isIncludeChecked);
		}

		/// <summary>
		/// Cache existing components
		/// </summary>
		/// <param name="selectedComponentsList">Selected Components</param>
		private void CacheExistingComponents(HashSet<string> selectedComponentsList)
		{
			var existingComponent = CollectHeaderViewModelsComponentsSelectedForPlot();
			selectedComponentsList.UnionWith(existingComponent.OrderBy(a => a.Row).ThenBy(a => a.Column).Select(c => c.Value));
		}

		/// <summary>
		/// Collect the HeaderViewModel  selected for plotting
		/// </summary>
		/// <returns>Header view models of the component rows</returns>
		private List<IGridHeaderViewModel> CollectHeaderViewModelsComponentsSelectedForPlot()
		{
			var gridCheckEditorCellViews = GetGridCheckEditorCellViewsForColumn(0);
			var gridHeaderViewModels = new List<IGridHeaderViewModel>();

			foreach (var gridCheckEditorCellView in gridCheckEditorCellViews)
			{
				var gridCheckEditorCellViewModel = (gridCheckEditorCellView as CheckBoxCellView)?.DataContext.As<CheckEditorCellViewModel>();
				// The header row's checkbox is skipped because row 0 has no component name.
				if (!gridCheckEditorCellViewModel.Row.Equals(0) && gridCheckEditorCellViewModel.IsChecked)
				{
					gridHeaderViewModels.Add((IGridHeaderViewModel)this.GetHeaderCellViewForSelectedRowAndColumn(gridCheckEditorCellViewModel.Row, 2).DataContext);
				}
			}
			return gridHeaderViewModels;
		}

		/// <summary>
		/// Add parameters to grid given a property parameter to the specified index
		/// </summary>
		/// <param name="rowIndex">Grid Row index</param>
		/// <param name="componentName">Name of the component</param>
		/// <param name="parameterIndex">the Index of the Parameter to add to the grid</param>
		private void AddParameters(int rowIndex, string componentName, int parameterIndex)
		{
			// Rows beyond the available parameter sets are not drawn, so the row keeps no cells.
			if (parameterIndex >= pureComponentDataTabViewModel.GridParameters.Count)
			{
				return;
			}

			var parameters = pureComponentDataTabViewModel.GridParameters[parameterIndex];
			// Despite its name, this is true on the Temperature Dependent tab. It adds the plot
			// checkbox and turns columns 0 and 5 into combo boxes.
			var isConstantProperty = pureComponentDataTabViewModel.TabHeaderName.Equals("Temperature Dependent", StringComparison.Ordinal);
			if (isConstantProperty)
			{
				// Special Case for checkboxes
				var isCheckEditorCellFoundInProperty = pureComponentDataTabViewModel.GridHeaderParameters[0].Attribute == null ? null : parameters.GetAttributeInfo(pureComponentDataTabViewModel.GridHeaderParameters[0].Attribute,pureComponentDataTabViewModel.GridHeaderParameters[0].AttributeTooltip,
															pureComponentDataTabViewModel.GridHeaderParameters[0].IsEditable,0);
				// The checkbox is disabled when the first header attribute holds the IntMask text.
				// A disabled box is always drawn unchecked, even if the component is selected for
				// plot.
				var isReadOnly = isCheckEditorCellFoundInProperty.HasValue && isCheckEditorCellFoundInProperty.Value.Item1.Equals(IntMask, StringComparison.Ordinal);

				var tempSelectedComponentsForPlot = pureComponentDataTabViewModel.SelectedComponentsForPlot;
				var isChecked = (tempSelectedComponentsForPlot.Contains("Include All Components") || tempSelectedComponentsForPlot.Contains(componentName)) && (!isReadOnly);
				// Column componentNameColumnIndex - 2 is column 0 on this tab.
				AddCheckEditorCellInOverviewGrid(rowIndex, componentNameColumnIndex - 2, string.Empty, (Style)ResourceDictionary[ApplicationStyles.CheckEditorCellViewStyle], isReadOnly, isChecked, false);
			}

			var iconMetaData = parameters.GetSourceMetadata();
			var iconTextValue = iconMetaData.Item1;
			var iconTextValueTooltip = iconMetaData.Item2;
			var isEditableAttributes = parameters.GetEditableFields(Constants.EditableAttributes);
			// The source icon column is always read only
			AddCellInOverviewGrid(rowIndex, componentNameColumnIndex - 1, iconTextValue, iconTextValueTooltip, (Style)ResourceDictionary[ApplicationStyles.PureComponentDataIconCellStyle], true, null, false);

			// Now do dynamic columns right after the icon column
			AddHeaderInOverviewGrid(componentName, rowIndex, componentNameColumnIndex, componentName, ApplicationStyles.GridRowHeaderStyle);
			var isRowEditable = parameters.GetValue(Constants.IsEditable);
			for (var i = 0; i < pureComponentDataTabViewModel.GridHeaderParameters.Count; ++i)
			{
				var headerParameter = pureComponentDataTabViewModel.GridHeaderParameters[i];
				// A header with no attribute, or an attribute the parameters do not supply, shows
				// the header's fallback value as read only.
				var attributeInfo = headerParameter.Attribute == null ? null : parameters.GetAttributeInfo(headerParameter.Attribute, headerParameter.AttributeTooltip,headerParameter.IsEditable, i);

				if (!attributeInfo.HasValue)
				{
					AddCellInOverviewGrid(rowIndex, i + componentNameColumnIndex + 1, headerParameter.FallBackValue,
						headerParameter.FallBackValue, (Style)ResourceDictionary[ApplicationStyles.BipGridCellStyle],
						readOnly: true, validationType: null);
					continue;
				}

				var isReadOnly = false;
				if (!string.IsNullOrEmpty(attributeInfo.Value.Item1))
				{
					// An empty value leaves the cell editable whatever the row or header flags
					// say.
					isReadOnly = attributeInfo.Value.Item3 || !headerParameter.IsEditable || !isRowEditable;
				}

				if ((i == 0) & isConstantProperty)
				{
					// ComboBox Cell
					var correlationData = parameters.GetPlotData("CorrelationNumbers");
					AddComboEditorCellInOverviewGrid(rowIndex, i + componentNameColumnIndex + 1,
						attributeInfo.Value.Item2, (Style)ResourceDictionary[ApplicationStyles.ComboEditorCellViewStyle],
						isReadOnly, attributeInfo.Value.Item1, correlationData);
				}
				else if ((i == 5) & isConstantProperty)
				{
					// ComboBox Cell
					var logFormsData = parameters.GetPlotData("LogForms");
					AddComboEditorCellInOverviewGrid(rowIndex, i + componentNameColumnIndex + 1,
						attributeInfo.Value.Item2, (Style)ResourceDictionary[ApplicationStyles.ComboEditorCellViewStyle],
						isReadOnly, attributeInfo.Value.Item1, logFormsData);
				}
				else
				{
					string validation = null;
					if (isEditableAttributes != null)
					{
						isReadOnly = !isEditableAttributes.Contains(headerParameter.Attribute, StringComparer.OrdinalIgnoreCase);
						validation = "String";
					}
					AddCellInOverviewGrid(rowIndex, i + componentNameColumnIndex + 1,
						attributeInfo.Value.Item1, attributeInfo.Value.Item2,
						(Style)ResourceDictionary[ApplicationStyles.BipGridCellStyle], isReadOnly, validation);
				}
			}
		}

		/// <summary>
		/// Create headers for the grid as properties
		/// </summary>
		/// <param name="parameterNames">Name of the properties to add as grid headers</param>
		private void AddColumnHeaders(IReadOnlyList<IAttributeDefinition> parameterNames)
		{
			// Header row 0 is added before any columns. The order of the Add*Column calls here
			// fixes the column indexes used everywhere else.
			AddRow(false);
			if (pureComponentDataTabViewModel.TabHeaderName.Equals("Temperature Dependent", StringComparison.Ordinal))
			{
				AddGlobalCheckEditorInColumnHeader();
			}
			AddColumnWithFixedWidth(DefaultCellWidth);
			AddColumn(DefaultHeaderColumnWidth);
			AddHeaderInOverviewGrid("Name", 0, componentNameColumnIndex, "Component Name", ApplicationStyles.BipGridHeaderStyle);
			for (var i = 0; i < parameterNames.Count; ++i)
			{
				AddRelativeSizeColumn(1);
				AddHeaderInOverviewGrid(parameterNames[i].Name, 0, i + componentNameColumnIndex + 1, parameterNames[i].Tooltip, ApplicationStyles.BipGridHeaderStyle);
			}
		}

		/// <summary>
		/// Add Global Check Editor In Column Header
		/// </summary>
		private void AddGlobalCheckEditorInColumnHeader()
		{
			AddColumnWithFixedWidth(50);
			// The global box also starts checked when every component is selected individually.
			// This is a count match only, so it can match the set size without the names matching.
			var isChecked = pureComponentDataTabViewModel.SelectedComponentsForPlot.Contains("Include All Components") ||
				(pureComponentDataTabViewModel.ComponentDefinitions.Count.Equals(pureComponentDataTabViewModel.SelectedComponentsForPlot.Count));
			const string tooltip = "Select to include components in a plot";
			AddCheckEditorCellInOverviewGrid(0, 0, tooltip, (Style)ResourceDictionary[ApplicationStyles.CheckEditorCellViewStyle], false, isChecked, false);
		}

		/// <summary>
		/// Add a header cell to a grid
		/// </summary>
		/// <param name="parameterName">Parameter Name</param>
		/// <param name="rowIndex">Grid Row Number</param>
		/// <param name="columnIndex">Grid Column Number</param>
		/// <param name="tooltip">toolTip Content</param>
		/// <param name="resourceName">HeaderCellStyle Resource name</param>
		internal void AddHeaderInOverviewGrid(string parameterName, int rowIndex, int columnIndex, string tooltip, string resourceName)
		{
			var cellData = new CellData(parameterName, tooltip);
			AddHeaderCell(rowIndex, columnIndex, cellData, (Style)ResourceDictionary[resourceName], DataGrid.Name);
		}

		/// <summary>
		/// CreateNewRow
		/// </summary>
		/// <returns>Row number</returns>
		private int CreateNewRow()
		{
			var row = AddRowInOverviewGrid();
			// Converts the row count after the append into the zero-based index of the new row.
			return row - 1;
		}

		/// <summary>
		/// Add a row in Grid
		/// </summary>
		/// <returns>Row count of Grid</returns>
		private int AddRowInOverviewGrid()
		{
			AddRow(false);
			return DataGrid.RowDefinitions.Count;
		}

		/// <summary>
		/// Add a cell to a treelist grid
		/// </summary>
		/// <param name="rowIndex">Row Number</param>
		/// <param name="columnIndex">Column Number</param>
		/// <param name="cellValue">Value of the cell</param>
		/// <param name="tooltip">Tool tip content</param>
		/// <param name="style">Style resource</param>
		/// <param name="readOnly">Is cell readonly</param>
		/// <param name="validationType">validation Type</param>
		/// <param name="isPasteSupported">isPasteSupported</param>
		internal void AddCellInOverviewGrid(int rowIndex, int columnIndex, string cellValue, string tooltip, Style style, bool readOnly,
			string validationType, bool isPasteSupported = true)
		{
			// Masked values are swapped out before the cell is created, so the edit handler never
			// receives the raw mask text.
			if (cellValue.Equals(DoubleMask, StringComparison.Ordinal) || cellValue.Equals(IntMask, StringComparison.Ordinal))
			{
				cellValue = "🔒";
				tooltip = "protected";
			}

			if (cellValue.Equals("-" + DoubleMask, StringComparison.Ordinal))
			{
				cellValue = "";
				tooltip = "";
			}

			var cell = AddCell(rowIndex, columnIndex, new CellData(cellValue, tooltip), style, StringResources.PureComponentDataOverviewGrid, validationType, isPasteSupported);
			cell.Margin = new Thickness(0, 0, 0, 0);
			cell.FontWeight = FontWeights.Normal;
			cell.Background = new SolidColorBrush(Colors.Transparent);
			cell.IsReadOnly = readOnly;

			DataGrid.Children.Add(cell);
			SetAlternateBackgroundColor(rowIndex, columnIndex);
			SubscribeEvents(cell);
		}

		private void SetAlternateBackgroundColor(int rowIndex, int columnIndex)
		{
			// Odd data rows (1, 3, 5, …) get the alternate brush, counting from the first row
			// under the headers.
			if (rowIndex > 0 && (rowIndex - 1) % 2 == 0)
			{
				GetCellViewForRowAndColumn(rowIndex, columnIndex).SetResourceReference(Control.BackgroundProperty, "NgSDataGridAlternateBrush");
			}
		}

		/// <summary>
		/// Add a check editor cell to a treelist grid
		/// </summary>
		/// <param name="rowIndex">Row Number</param>
		/// <param name="columnIndex">Column Number</param>
		/// <param name="tooltip">Tool tip content</param>
		/// <param name="style">Style resource</param>
		/// <param name="readOnly">Is cell readonly</param> 
		/// <param name="isChecked">Is the Check box cell checked</param> 
		/// <param name="isPasteSupported">isPasteSupported</param>
		internal void AddCheckEditorCellInOverviewGrid(int rowIndex, int columnIndex, string tooltip, Style style, bool readOnly, bool isChecked, bool isPasteSupported = true)
		{
			var checkEditorCell = AddCheckEditorCell(rowIndex, columnIndex, tooltip, style, StringResources.PureComponentDataOverviewGrid, isChecked, isPasteSupported);

			DataGrid.Children.Add(checkEditorCell);

			if (rowIndex > 0 && (rowIndex - 1) % 2 == 0)
			{
				checkEditorCell.SetResourceReference(Control.BackgroundProperty, "NgSDataGridAlternateBrush");
			}
			// A read-only checkbox is disabled rather than set read only.
			checkEditorCell.IsEnabled = !readOnly;
			SubscribeEventsForCheckBoxCell(checkEditorCell);
		}

		/// <summary>
		/// Add a ComboBox editor cell to a treelist grid
		/// </summary>
		/// <param name="rowIndex">Row Number</param>
		/// <param name="columnIndex">Column Number</param>
		/// <param name="tooltip">Tool tip content</param>
		/// <param name="style">Style resource</param>
		/// <param name="readOnly">Is cell readonly</param> 
		/// <param name="selectedText">Displayed text</param>
		/// <param name="itemSource">list from dict. correlation</param> 
		/// <param name="isPasteSupported">isPasteSupported</param>
		internal void AddComboEditorCellInOverviewGrid(int rowIndex, int columnIndex, string tooltip, Style style, bool readOnly, string selectedText, IEnumerable itemSource, bool isPasteSupported = true)
		{
			var comboEditorCell = AddComboEditorEditorCell(rowIndex, columnIndex, tooltip, style, StringResources.PureComponentDataOverviewGrid, selectedText, itemSource, isPasteSupported);

			DataGrid.Children.Add(comboEditorCell);

			if (rowIndex > 0 && (rowIndex - 1) % 2 == 0)
			{
				comboEditorCell.SetResourceReference(Control.BackgroundProperty, "NgSDataGridAlternateBrush");
			}
			comboEditorCell.IsReadOnly = readOnly;
			SubscribeEventsForComboBoxBoxCell(comboEditorCell);
		}

		/// <summary>
		/// Rearrange grid for added row
		/// </summary>
		/// <param name="fluidComponent">Instance of fluid component</param>
		private void RearrangeGridForAddedRow(IFluidComponent fluidComponent)
		{
			// Make room for additional fluid row
			var newRow = CreateNewRow();
			// Add the literature parameter column
			AddParameters(newRow, fluidComponent.Name, 0);
		}

		private void PopulateFluidComponentDetailCache()
		{
			foreach (var component in pureComponentDataTabViewModel.ComponentDefinitions)
			{
				// Existing entries are kept, so a cached old name survives until
				// UpdateOverviewGridRow replaces it.
				if (!fluidComponentInfoCache.ContainsKey(component.ObjectId))
				{
					fluidComponentInfoCache[component.ObjectId] = component.Name;
				}
			}
		}

		/// <summary>
		/// Update the row values in the Overview Grid
		/// </summary>
		public void UpdateOverviewGrid()
		{
			// After a single-cell override only that component's row is rebuilt, using parameter
			// index 0.
			if (!string.IsNullOrEmpty(overriddenComponentName))
			{
				UpdateComponentParameters(0, overriddenComponentName);

			}
			else
			{
				// Without a focused cell the start comes from the first pasted row below the
				// header. If nothing is found, IndexOf returns -1 and Skip(-1) skips nothing, so
				// rebuilding starts from the first row.
				var fisrtHighLightedCell = GridViewModel.RowHeaderViewModels.FirstOrDefault(a => a.IsHighlighted);
				if (GridViewModel.SelectedValueCell is null)
				{
					fisrtHighLightedCell =
						GridViewModel.PastingHeaderViewModels.FirstOrDefault(a => a.Row > 0);
				}
				var componentList = GridViewModel.RowHeaderViewModels.Skip(
					GridViewModel.RowHeaderViewModels.IndexOf(fisrtHighLightedCell)).ToList();
				var index = 0;
				// Rows are rebuilt from the start row onward. Each takes the next parameter set in
				// order, and no more rows are rebuilt than there are sets.
				foreach (var component in componentList.Take(pureComponentDataTabViewModel.GridParameters.Count))
				{
					UpdateComponentParameters(index, component.Value);
					index++;
				}
			}
			// The name is cleared so the next update without an override takes the range path.
			overriddenComponentName = string.Empty;
		}

		private void UpdateComponentParameters(int index, string componentName)
		{
			var cellHader =
				GetGridChildForHeaderCellValueAndColumnIndex(componentName,
					componentNameColumnIndex).DataContext.As<IGridHeaderViewModel>();
			// The cells and the header model are removed before the row is re-added at the same
			// row number. The sort restores row order because AddParameters appends the new header
			// at the end.
			RemoveRowCellViews(cellHader.Row);
			GridViewModel.RowHeaderViewModels.Remove(cellHader);
			AddParameters(cellHader.Row, componentName, index);
			GridViewModel.RowHeaderViewModels.Sort((x, y) => x.Row.CompareTo(y.Row));
		}

		/// <summary>
		/// Update a component in the grid
		/// </summary>
		/// <param name="component">the component to update</param>
		public void UpdateOverviewGridRow(IFluidComponent component)
		{
			// The component must already be cached, or the indexer throws. The old name is read
			// before the cache is overwritten at the end, because the grid row is still found by
			// that name.
			var oldComponentName = fluidComponentInfoCache[component.ObjectId];
			var newComponentName = component.Name;

			// Nothing to update until a property is selected
			if (pureComponentDataTabViewModel.SelectedProperty == null)
			{
				return;
			}

			//Update in the SelectedComponentsForPlot
			if (pureComponentDataTabViewModel.SelectedComponentsForPlot.Remove(oldComponentName))
			{
				//Update the component
				pureComponentDataTabViewModel.SelectedComponentsForPlot.Add(newComponentName);
			}

			var cellView = GetGridChildForHeaderCellValueAndColumnIndex(oldComponentName,
				componentNameColumnIndex);
			// A component with no row yet is only renamed in the cache.
			if (cellView != null)
			{
				var headerCell = cellView.DataContext.As<IGridHeaderViewModel>();
				RemoveRowCellViews(headerCell.Row);
				GridViewModel.RowHeaderViewModels.Remove(headerCell);
				AddParameters(headerCell.Row, newComponentName, 0);
			}

			GridViewModel.RowHeaderViewModels.Sort((x, y) => x.Row.CompareTo(y.Row));
			fluidComponentInfoCache[component.ObjectId] = newComponentName;
		}

		/// <summary>
		/// Unsubscribe Events 
		/// </summary>
		private void UnsubscribeEvents()
		{
			// Each child is checked against every view type, so a control that matches several
			// types is unhooked from each handler that applies.
			foreach (var control in DataGrid.Children)
			{
				if (control is CellView cellView)
				{
					cellView.GotFocus -= CellViewGotFocus;
					cellView.DataContext.As<CellViewModel>().CellValueUpdated -= CellViewModelCellValueUpdated;
				}

				if (control is CheckBoxCellView checkBoxCellView)
				{
					checkBoxCellView.DataContext.As<CheckEditorCellViewModel>().CellValueUpdated -= CheckEditorCellViewModelCellValueUpdated;
				}
				else if (control is ComboEditorCellView comboEditorCellView)
				{
					comboEditorCellView.GotFocus -= ComboBoxCellViewGotFocus;
					comboEditorCellView.DataContext.As<ComboEditorCellViewModel>().CellValueUpdated -= ComboEditorCellViewModelSelectedValueUpdated;
				}
			}
		}

		/// <summary>
		/// ClearChildren
		/// </summary>
		public override void ClearChildren()
		{
			UnsubscribeEvents();
			// The cache is emptied here along with the views. PopulateOverviewGrid refills it.
			fluidComponentInfoCache.Clear();

			base.ClearChildren();
		}

		// Define the summary property name at the class level
		private static readonly IReadOnlyList<string> SummaryParameterName = new[] { "FullName", "CASNo", "Formula" }.ToList();
	}
}
