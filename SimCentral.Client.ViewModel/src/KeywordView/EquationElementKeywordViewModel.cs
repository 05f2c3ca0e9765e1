/*
 * Shows the variables of one equation element as rows in a keyword grid. Initialize takes the
 * selected element and builds its display name. It subscribes to property changes of the element's
 * owning equation, registers a handler on the simulation's keyword-view collection, and asks the
 * monitoring service to set up a monitor for the element. Each Add or Remove on that collection
 * becomes a change to Variables: scalar or element-less variables become VariableViewModel rows,
 * and other variables are expanded into VariableElementViewModel rows matched against the
 * element's VariableNames. CleanUp detaches the owner handler and empties the grid.
 */
#region Using Directives

using Ixvoto.Utilities.Utilities;
using Ixvoto.Utilities.ViewModel;

using Newtonsoft.Json.Linq;

using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.DataModel.Abstract;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.Shared.Interfaces;
using SimCentral.Client.ViewModel.Base;
using SimCentral.Client.ViewModel.Interfaces;
using SimCentral.Client.ViewModel.Variables;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

#endregion

namespace SimCentral.Client.ViewModel.KeywordView
{
	public class EquationElementKeywordViewModel : KeywordViewModelBase
	{
		private IEquationElement currentEquationElement;

		private readonly IClientDataModel clientDataModel;

		private readonly IMonitoringService monitoringService;

		/// <summary>
		/// Backing list for Variables; its entries are VariableViewModel or
		/// VariableElementViewModel instances, and both add paths skip an entry whose
		/// OriginalPrimaryKey is already present for that type.
		/// </summary>
		private readonly ObservableCollection<IGridDataItem> variableViewModels =
			new ObservableCollection<IGridDataItem>();

		public EquationElementKeywordViewModel(
			IClientDataModel clientDataModel,
			IMonitoringService monitoringService)
		{
			clientDataModel.ThrowIfNullArgument(nameof(clientDataModel));
			this.clientDataModel = clientDataModel;

			this.monitoringService = monitoringService;
		}

		/// <summary>
		/// Returns a snapshot list, so callers can iterate while the grid changes; each entry must
		/// implement IPreferenceProcessor or the cast throws.
		/// </summary>
		protected internal override IReadOnlyCollection<IPreferenceProcessor> GetCollection()
		{
			return this.variableViewModels.Cast<IPreferenceProcessor>().ToList();
		}

		public ObservableCollection<IGridDataItem> Variables => this.variableViewModels;

		public string Name { get; set; }

		public IEquationElement CurrentEquationElement => currentEquationElement;

		public object SelectedItem { get; set; }

		/// <summary>
		/// The list holds only the current element, so this yields that element, or null before
		/// Initialize or after CleanUp.
		/// </summary>
		public IEquationElement GetCurrentSimObject => this.KeywordViewModelCurrentSimObjects.FirstOrDefault(e => e != null);

		/// <summary>
		/// Builds a new one-entry list on every read; the entry is null when no element is current.
		/// </summary>
		public List<IEquationElement> KeywordViewModelCurrentSimObjects => new List<IEquationElement> { currentEquationElement };

		/// <summary>
		/// False when no element is current; otherwise the owning equation decides.
		/// </summary>
		public bool ReadOnlyObjectName => this.currentEquationElement != null && this.currentEquationElement.Owner.GuiReadOnlyObjectName;

		public IModel EquationElementParent { get; set; }

		protected internal override void Initialize(object simObject)
		{
			if (simObject is IEquationElement equationElement)
			{
				currentEquationElement = equationElement;
				// For an owner named "Eq1" and an element named "E2", Name becomes "Eq1[E2]".
				this.Name = string.Format(CultureInfo.InvariantCulture, "{0}[{1}]", this.currentEquationElement.Owner.Name, this.currentEquationElement.Name);
				this.currentEquationElement.Owner.PropertyChanged += EquationElementPropertyChanged;
				// The shared collection is cleared of handlers before this view model's handler is
				// added, so the handler added below is the one registered by this step.
				equationElement.Owner.Sim.ContainerMonitoring.KeywordViewSimObjectCollection
					.ClearAllCollectionChangedHandlers();
				equationElement.Owner.Sim.ContainerMonitoring.KeywordViewSimObjectCollection
					.AddCollectionChangedHandlers(KeywordViewSimObjectCollectionCollectionChanged);

				this.monitoringService.SetupEquationElementKeywordMonitor(equationElement);
			}
		}

		private void KeywordViewSimObjectCollectionCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// After CleanUp there is no current element, so changes are no longer applied.
			if (this.currentEquationElement == null)
			{
				return;
			}
			switch (e.Action)
			{
				case NotifyCollectionChangedAction.Add:
					// Items that are not Variable are skipped, and actions other than Add and
					// Remove, such as Reset or Replace, leave the grid unchanged.
					this.AddVariable(e.NewItems.OfType<Variable>());
					break;
				case NotifyCollectionChangedAction.Remove:
					this.RemoveVariable(e.OldItems.OfType<Variable>());
					break;
			}
		}

		private void AddVariable(IEnumerable<Variable> variables)
		{
			foreach (var variable in variables)
			{
				// A scalar variable, or one with no elements, is shown as a single row; any other
				// variable is shown as one row per matching element.
				if (variable.IsScalar || variable.VariableElements.Count <= 0)
				{
					this.AddVariableViewModel(variable);
				}
				else
				{
					this.AddVariableElementViewModels(variable);
				}
			}
		}

		private void AddVariableViewModel(Variable variable)
		{
			var result = true;
			// Only variables whose owner name contains '[' are filtered against the element's
			// VariableNames; all others are added without that check.
			if (DoesVariableBelongToSubmodelOrMultiportElement(variable))
			{
				result = this.CanAddVariableViewmodelForEquationElement(variable);
			}

			if (result)
			{
				var viewModel = new VariableViewModel(variable, this.clientDataModel, this.monitoringService, false);
				// Skips the new view model if a VariableViewModel with the same OriginalPrimaryKey
				// is already in the grid.
				if (!this.variableViewModels.Any(s => s is VariableViewModel && ((VariableViewModel)s).OriginalPrimaryKey == viewModel.OriginalPrimaryKey))
				{
					this.variableViewModels.Add(viewModel);
				}
			}
		}

		private bool CanAddVariableViewmodelForEquationElement(Variable variable)
		{
			var result = false;
			if (this.currentEquationElement != null && this.currentEquationElement.VariableNames != null)
			{
				foreach (var value in this.currentEquationElement.VariableNames.Values<string>())
				{
					// The qualified name is the owner name, a dot and the variable name; for owner
					// "A[1]" and variable "x", "a[1].X" in VariableNames matches because case is
					// ignored.
					if (string.Equals(variable.Owner.Name + "." + variable.Name, value, StringComparison.OrdinalIgnoreCase))
					{
						result = true;
						break;
					}
				}
			}

			return result;
		}

		private static bool DoesVariableBelongToSubmodelOrMultiportElement(Variable variable)
		{
			return variable.Owner.Name.Contains("[");
		}

		private void AddVariableElementViewModels(Variable variable)
		{
			// currentEquationElement is non-null here, because the collection handler returns
			// early once CleanUp has cleared it.
			var variableNames = this.currentEquationElement.VariableNames;
			if (variableNames != null)
			{
				foreach (var value in variableNames.Values<string>())
				{
					foreach (var variableElement in variable.VariableElements)
					{
						var variableName = variableElement.VariableElementName;
						// The number of dot-separated segments sets how many owner levels are
						// prefixed. For "M.S.x", the three parts start from the owner "S", and the
						// loop adds the next owner up, "M", giving "M.S." plus the element name. A
						// value without a dot is compared with the bare element name. The owner
						// chain must be at least as deep as the extra segments.
						var result = value.Split('.');
						if (result.Length > 1)
						{
							var simObject = variable.Owner;
							var simObjectName = simObject.Name;
							for (var i = 2; i < result.Length; i++)
							{
								simObject = simObject.Owner;
								simObjectName = simObject.Name + "." + simObjectName;
							}
							variableName = simObjectName + "." + variableName;
						}
						// Each matching element is added once, with the check below guarding
						// against an element already shown from an earlier name or event.
						if (string.Equals(variableName, value, StringComparison.OrdinalIgnoreCase))
						{
							var viewModel = new VariableElementViewModel(variableElement, this.clientDataModel, this.monitoringService);
							if (!this.IsVariableElementExists(viewModel))
							{
								this.variableViewModels.Add(viewModel);
							}
						}
					}
				}
			}
		}

		private bool IsVariableElementExists(VariableElementViewModel viewModel)
		{
			return this.variableViewModels.Any(s => s is VariableElementViewModel && ((VariableElementViewModel)s).OriginalPrimaryKey == viewModel.OriginalPrimaryKey);
		}

		private void RemoveVariable(IEnumerable<Variable> variables)
		{
			foreach (var variable in variables)
			{
				if (variable.IsScalar || variable.VariableElements.Count <= 0)
				{
					this.RemoveVariableViewModel(variable);
				}
				else
				{
					this.RemoveVariableElementViewModel(variable);
				}
			}
		}

		private void RemoveVariableViewModel(Variable variable)
		{
			// Only the first VariableViewModel whose Variable has the same PrimaryKey is removed.
			var variableviewmodel = this.variableViewModels.FirstOrDefault(s => s is VariableViewModel && ((VariableViewModel)s).Variable.PrimaryKey == variable.PrimaryKey);
			if (variableviewmodel != null)
			{
				this.variableViewModels.Remove(variableviewmodel);
			}
		}
		
		private void RemoveVariableElementViewModel(Variable variable)
		{
			// The matches are collected with ToList first, because removing from an
			// ObservableCollection while enumerating it throws.
			var variableElementviewmodels = this.variableViewModels.OfType<VariableElementViewModel>().Where(s =>
				variable.VariableElements.Any(v => s.VariableElement.PrimaryKey == v.PrimaryKey)).ToList();
			foreach (var variableElementviewmodel in variableElementviewmodels)
			{
				this.variableViewModels.Remove(variableElementviewmodel);
			}
		}

		private void EquationElementPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// The handler is attached to the owning equation, so a rename of the equation rebuilds
			// the "Owner[Element]" name.
			if (sender is IEquation && string.Equals(e.PropertyName, "Name", StringComparison.Ordinal))
			{
				this.Name = string.Format(CultureInfo.InvariantCulture, "{0}[{1}]", this.currentEquationElement.Owner.Name, this.currentEquationElement.Name);
			}

			// Every owner property change is re-raised on this view model under the same property
			// name.
			OnPropertyChanged(e);
		}
		
		public override void CleanUp()
		{
			// The body runs only while an element is current, so calling CleanUp twice is a no-op;
			// the collection handler stays registered, which is why that handler checks for a null
			// element.
			if (this.currentEquationElement != null)
			{
				base.CleanUp();
				this.currentEquationElement.Owner.PropertyChanged -= this.EquationElementPropertyChanged;
				this.currentEquationElement = null;
				this.variableViewModels.Clear();
				this.SelectedItem = null;
			}
		}
	}
}
