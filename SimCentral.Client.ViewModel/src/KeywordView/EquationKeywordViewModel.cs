/*
 * Shows the variables of an equation, or of the first equation of a model, as rows in a keyword
 * grid. Initialize accepts either an IEquation or a RootEquationsViewModel. It subscribes to the
 * chosen equation's property changes, registers a handler on the simulation's keyword-view
 * collection, and sets up a monitor through the monitoring service. Add and Remove events on that
 * collection are turned into VariableViewModel rows, or into a single VariableElementViewModel row
 * for each variable that has elements. CleanUp empties the grid and unsubscribes from the
 * equation.
 */
#region Using Directives

using Ixvoto.Utilities.Utilities;
using Ixvoto.Utilities.ViewModel;

using SimCentral.Client.DataServices.DataModel.Abstract;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.Shared.Interfaces;
using SimCentral.Client.ViewModel.Base;
using SimCentral.Client.ViewModel.Interfaces;
using SimCentral.Client.ViewModel.SimManager;
using SimCentral.Client.ViewModel.Variables;
using VariableElementViewModel = SimCentral.Client.ViewModel.Variables.VariableElementViewModel;
using VariableViewModel = SimCentral.Client.ViewModel.Variables.VariableViewModel;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using SimCentral.Client.DataServices.DataModel;

#endregion

namespace SimCentral.Client.ViewModel.KeywordView
{
	public class EquationKeywordViewModel : KeywordViewModelBase
	{
		private IEquation currentEquation;

		private readonly IClientDataModel clientDataModel;

		private readonly IMonitoringService monitoringService;

		private readonly ObservableCollection<IGridDataItem> equationViewModels =
			new ObservableCollection<IGridDataItem>();

		public EquationKeywordViewModel(
			IClientDataModel clientDataModel,
			IMonitoringService monitoringService)
		{
			clientDataModel.ThrowIfNullArgument(nameof(clientDataModel));
			this.clientDataModel = clientDataModel;

			this.monitoringService = monitoringService;
		}

		public ObservableCollection<IGridDataItem> Variables => this.equationViewModels;

		protected internal override IReadOnlyCollection<IPreferenceProcessor> GetCollection()
		{
			return this.equationViewModels.Cast<IPreferenceProcessor>().ToList();
		}

		public string Name { get; set; }

		public IEquation CurrentEquation => this.currentEquation;

		public object SelectedItem { get; set; }

		/// <summary>
		/// Yields the current equation, or null before Initialize or after CleanUp.
		/// </summary>
		public ISimObject GetCurrentSimObject => this.KeywordViewModelCurrentSimObjects.FirstOrDefault(e => e != null);

		/// <summary>
		/// Builds a new one-entry list on every read; the entry is null when no equation is
		/// current.
		/// </summary>
		public List<ISimObject> KeywordViewModelCurrentSimObjects => new List<ISimObject> { currentEquation };

		public bool ReadOnlyObjectName => this.currentEquation != null && this.currentEquation.GuiReadOnlyObjectName;

		public IModel EquationParent { get; set; }

		protected internal override void Initialize(object simObject)
		{
			if (simObject is IEquation equation)
			{
				SetEquationIBrowse(equation);
				return;
			}

			// Any other input is ignored and leaves the view empty.
			if (simObject is RootEquationsViewModel)
			{
				SetRootEquationIBrowse(simObject);
			}
		}
		private void SetRootEquationIBrowse(object simObject)
		{
			var model = ((RootEquationsViewModel)simObject).Model;
			// Without a simulation nothing is set up, not even the monitor. With one, the first
			// equation of the model becomes current, but Name is not set on this path. A model
			// with no equations still gets handlers and a monitor.
			if (model.Sim != null)
			{
				SetCollectionChangedHandlers(model);
				if (model.Equations.Count > 0)
				{
					this.currentEquation = model.Equations[0];
					this.currentEquation.PropertyChanged += EquationPropertyChanged;
				}
				this.monitoringService.SetupEquationKeywordMonitor(model);
			}
		}

		private void SetCollectionChangedHandlers(IModel model)
		{
			model.Sim.ContainerMonitoring.KeywordViewSimObjectCollection
				.ClearAllCollectionChangedHandlers();
			model.Sim.ContainerMonitoring.KeywordViewSimObjectCollection
				.AddCollectionChangedHandlers(KeywordViewSimObjectCollectionCollectionChanged);
		}
		private void SetEquationIBrowse(IEquation equation)
		{
			this.currentEquation = equation;
			// When the equation has no simulation, no handlers are attached, but Name is still set
			// and the monitor is still set up.
			if (this.currentEquation.Sim != null)
			{
				this.currentEquation.PropertyChanged += EquationPropertyChanged;
				this.currentEquation.Sim.ContainerMonitoring.KeywordViewSimObjectCollection
					.ClearAllCollectionChangedHandlers();
				equation.Sim.ContainerMonitoring.KeywordViewSimObjectCollection
					.AddCollectionChangedHandlers(KeywordViewSimObjectCollectionCollectionChanged);
			}

			this.Name = this.currentEquation.Name;
			this.monitoringService.SetupEquationKeywordMonitor(equation);
		}

		private void KeywordViewSimObjectCollectionCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			switch (e.Action)
			{
				case NotifyCollectionChangedAction.Add:
					// Items that are not Variable are skipped, and other collection actions leave
					// the grid unchanged.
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
				var variableViewModel = new VariableViewModel(variable, this.clientDataModel, this.monitoringService, false);
				// A variable with elements contributes at most one element row. A single element
				// is always taken. With several, the first element whose Name matches any of the
				// current equation's VariableNames, ignoring case, is taken; for elements "a" and
				// "b" with "B" listed, "b" is shown. With no match, nothing is added.
				if (variableViewModel.VariableElement.Any())
				{
					var variableElementViewModel = variableViewModel.VariableElement.Count == 1
						? variableViewModel.VariableElement[0]
						: variableViewModel.VariableElement.FirstOrDefault(x => this.CurrentEquation?.VariableNames != null && this.CurrentEquation.VariableNames.Any(a => a.Equals(x.Name, StringComparison.OrdinalIgnoreCase)));
					if (variableElementViewModel != null && !this.IsVariableElementViewModelExists(variableElementViewModel))
					{
						this.equationViewModels.Add(variableElementViewModel);
					}
				}
				else
				{
					// A variable without elements is shown as its own row, unless a
					// VariableViewModel with the same OriginalPrimaryKey is already present.
					if (!this.IsVariableViewModelExists(variableViewModel))
					{
						this.equationViewModels.Add(variableViewModel);
					}
				}
			}
		}

		private bool IsVariableViewModelExists(VariableViewModel viewModel)
		{
			return this.equationViewModels.Any(s => s is VariableViewModel && ((VariableViewModel)s).OriginalPrimaryKey == viewModel.OriginalPrimaryKey);
		}

		private bool IsVariableElementViewModelExists(VariableElementViewModel viewModel)
		{
			return this.equationViewModels.Any(s => s is VariableElementViewModel && ((VariableElementViewModel)s).OriginalPrimaryKey == viewModel.OriginalPrimaryKey);
		}

		private void RemoveVariable(IEnumerable<Variable> variables)
		{
			foreach (var variable in variables)
			{
				// Each removed variable takes out the first matching row found, whether that row
				// is the variable itself or one of its elements.
				var variableViewModel = this.GetVariableViewModel(variable);
				if (variableViewModel != null)
				{
					this.equationViewModels.Remove(variableViewModel);
				}
			}
		}

		private IGridDataItem GetVariableViewModel(Variable variable)
		{
			// A row matches if it wraps the variable itself, or if it wraps an element whose owner
			// has the variable's PrimaryKey.
			return this.equationViewModels.FirstOrDefault(s =>
				(s is VariableViewModel && ((VariableViewModel)s).Variable.PrimaryKey == variable.PrimaryKey) ||
				(s is VariableElementViewModel && ((VariableElementViewModel)s).VariableElement.Owner.PrimaryKey == variable.PrimaryKey));
		}

		private void EquationPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// A rename of the equation updates Name; every change, including the rename, is then
			// re-raised on this view model.
			if (sender is IEquation equation && string.Equals(e.PropertyName, "Name", StringComparison.Ordinal))
			{
				this.Name = equation.Name;
			}

			OnPropertyChanged(e);
		}
		
		public override void CleanUp()
		{
			// The grid is cleared even when no equation is current, so this is safe to repeat and
			// also empties rows from a model with no equations.
			this.equationViewModels.Clear();
			base.CleanUp();
			if (this.currentEquation != null)
			{
				this.currentEquation.PropertyChanged -= this.EquationPropertyChanged;
				this.currentEquation = null;
			}
			this.SelectedItem = null;
		}
	}
}
