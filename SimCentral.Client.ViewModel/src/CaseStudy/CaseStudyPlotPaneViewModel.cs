/*
 * Keeps a plot pane's list of variable view models in step with the columns of a case study's
 * aggregate data, and works out which of them go on the left Y axis and which on the bottom X
 * axis. The list is synced once at construction. It is synced again whenever a RunState change
 * arrives through the method mapping. Each sync strips unit suffixes from the column names, adds
 * view models for names that are not yet held, and unsubscribes and drops names that are no longer
 * present. Changes from the case study and from every held variable go through the same mapping
 * tables, so the derived axis properties are raised again. Dispose detaches from the case study.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Ixvoto.Utilities;
using Ixvoto.Utilities.ViewModel;
using Ixvoto.Utilities.NotificationObjects;
using System.Reflection;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using System.Data;
using System;
using SimCentral.Client.IDataAndIBrowse.Wrapper;
using System.ComponentModel;
using SimCentral.Client.DataServices.DataModel;

namespace SimCentral.Client.ViewModel.CaseStudy
{
    public class CaseStudyPlotPaneViewModel : IxvotoViewModelBase, IDisposable
    {
        /// <summary>
        /// The first entry is the fallback that AxisScalingMode returns when the case study has no
        /// mode set.
        /// </summary>
        private static readonly IReadOnlyList<string> scalingModes = new List<string>() { "Linear", "Logarithmic" };

        /// <summary>
        /// These tables are built once per type and shared by every instance; each incoming
        /// PropertyChanged name is looked up in both of them.
        /// </summary>
        private static readonly Dictionary<string, List<string>> PropertiesMapping = NotificationObjectMapper.GetPropertiesMapping<CaseStudyPlotPaneViewModel>();
        private static readonly Dictionary<string, List<MethodInfo>> MethodsMapping = NotificationObjectMapper.GetMethodsMapping<CaseStudyPlotPaneViewModel>();

        private readonly IMonitoringService monitoringService;

        /// <summary>
        /// Each item held here is subscribed to VariableParameterPropertyChanged, and it must be
        /// unsubscribed when it is removed.
        /// </summary>
        public ObservableRangeCollection<VarParamViewModel> VariableParameters { get; } = new ObservableRangeCollection<VarParamViewModel>();

        public CaseStudyPlotPaneViewModel(ICaseStudy caseStudy, IMonitoringService monitoringService)
        {
            CaseStudy = caseStudy;
            this.monitoringService = monitoringService;
            CaseStudy.PropertyChanged += CaseStudyPropertyChanged;
            ToggleViewModeCommand = new DelegateCommand(ViewModeChange);
            // The initial sync fills the pane right away, so the pane does not have to wait for
            // the first RunState change.
            SetupVariablesAndParameters();
        }

        private void CaseStudyPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            MappedPropertyChanged(PropertiesMapping, e);
            MappedMethodInvoke(MethodsMapping, e);
        }

        [DependsOn("RunState")]
        public void SetupVariablesAndParameters()
        {
            // On a parameter error the current list is left exactly as it was, not cleared.
            if (CaseStudy.RunState == CaseStudyRunState.DynamicSimParamError)
            {
                return;
            }
            else
            {
                // Both outputs are deferred queries over VariableParameters, so they are evaluated
                // only when used. Removal runs after the additions, but every name that was added
                // is in the aggregate set, so none of those names is removed again.
                FilterTheVariablesToBeAddedOrRemoved(out IEnumerable<string> missingVariables, out IEnumerable<string> variablesToBeRemoved);
                AddMissingVariables(missingVariables);
                RemoveInValidVariables(variablesToBeRemoved);
            }
        }

        private void FilterTheVariablesToBeAddedOrRemoved(out IEnumerable<string> missingVariables, out IEnumerable<string> variablesToBeRemoved)
        {
            // Only the first row is read, and its first two cells are skipped. An empty table
            // yields no names, so every held variable is removed. A cell such as "T1(C)" becomes
            // "T1". Except uses plain string equality, so here names that differ only in case
            // count as different.
            IEnumerable<string> availableVariablesFromCaseStudyAggregate = CaseStudy.CaseStudyAggregateData.Rows.Count == 0 ? new List<string>() :
                CaseStudy.CaseStudyAggregateData.Rows[0].Cells.Skip(2).Select((Cell a) => StringUtilities.Contains(a.Value, '(') ? RemoveUnitsFromVariableName(a.Value) : a.Value);

            IEnumerable<string> variablesInPlotPane = VariableParameters.Select(a => a.Name);

            missingVariables = availableVariablesFromCaseStudyAggregate.Except(variablesInPlotPane);
            variablesToBeRemoved = variablesInPlotPane.Except(availableVariablesFromCaseStudyAggregate);
        }

        private string RemoveUnitsFromVariableName(string variableWithUom)
        {
            // This is reached only when '(' is present, so the index is never negative. Everything
            // from the first '(' onward is cut off.
            int indexOfOpenParen = variableWithUom.IndexOf('(');
            return variableWithUom.Remove(indexOfOpenParen);
        }

        private void AddMissingVariables(IEnumerable<string> missingVariables)
        {
            // Each missing name is matched case-insensitively against VariablePrimaryKey, and the
            // first match wins. A name with no matching case study parameter is skipped quietly.
            IEnumerable<ICaseStudyVarParamData> newVariables = missingVariables
                .Select(missingVar => new { missingVar, variableParameter = CaseStudy.VariableParameters
                .FirstOrDefault(p => p.VariablePrimaryKey.Equals(missingVar, StringComparison.OrdinalIgnoreCase)) })
                .Where(a => a.variableParameter != null)
                .Select(a => a.variableParameter);

            VariableParameters.AddRange(newVariables.Select((ICaseStudyVarParamData a) => CreateVariableParameter(a)));
        }

        private VarParamViewModel CreateVariableParameter(ICaseStudyVarParamData varParamData)
        {
            VarParamViewModel obj = new VarParamViewModel(varParamData, monitoringService);
            // The subscription lets changes such as CanBePlotted or AxisType on a single variable
            // refresh the axis properties of the pane.
            obj.PropertyChanged += VariableParameterPropertyChanged;
            return obj;
        }

        private void VariableParameterPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            MappedPropertyChanged(PropertiesMapping, e);
            MappedMethodInvoke(MethodsMapping, e);
        }

        private void RemoveInValidVariables(IEnumerable<string> variablesToBeRemoved)
        {
            // Names are matched case-insensitively against the held items, and only the first item
            // with that name is picked.
            IEnumerable<VarParamViewModel> variablesToRemove = variablesToBeRemoved
                .Select(missingVar => new { missingVar, variableParameter = VariableParameters.FirstOrDefault(p => p.Name.Equals(missingVar, StringComparison.OrdinalIgnoreCase)) })
                .Where(a => a.variableParameter != null)
                .Select(a => a.variableParameter);

            // Each item that leaves the list is unsubscribed, so it no longer raises changes into
            // this view model.
            VariableParameters.RemoveRange(variablesToRemove.DoForEach(a => { a.PropertyChanged -= VariableParameterPropertyChanged; }).ToList());
        }

        public ICaseStudy CaseStudy
        {
            get;
            private set;
        }

        public ICommand ToggleViewModeCommand { get; }

        private void ViewModeChange(object obj)
        {
            // Going through the property setter raises IsViewMode for bindings.
            IsViewMode = !isViewMode;
        }

        private bool isViewMode = false;

        public bool IsViewMode
        {
            get
            {
                return isViewMode;
            }
            set
            {
                SetProperty(ref isViewMode, value);
            }
        }

        /// <summary>
        /// Each get builds a new list: the variables that can be plotted and whose AxisType is
        /// "Left", in list order.
        /// </summary>
        [DependsOn("CanBePlotted", "AxisType")]
        public IList<VarParamViewModel> LeftYAxisVariableParameters
        {
            get
            {
                return GetValidAxisVariables();
            }
        }

        [DependsOn("CanBePlotted", "AxisType")]
        public VarParamViewModel SelectedXAxisVariable
        {
            get
            {
                return GetSelectedXAxisVariable();
            }
        }

        /// <summary>
        /// This is true only when there is at least one left-axis variable and also a bottom-axis
        /// variable.
        /// </summary>
        [DependsOn("CanBePlotted", "AxisType")]
        public bool CanShowAxesOnChart
        {
            get
            {
                return LeftYAxisVariableParameters.Count > 0 && SelectedXAxisVariable != null;
            }
        }

        public string Legend
        {
            get
            {
                return "Outer Center Right";
            }
        }

        public IReadOnlyList<string> AxisScalingModes
        {
            get
            {
                return scalingModes;
            }
        }

        [DependsOn("AxisScalingMode")]
        public string AxisScalingMode
        {
            get
            {
                return CaseStudy.AxisScalingMode ?? AxisScalingModes[0];
            }
            set
            {
                // The value is written back through Update only when it differs. The getter then
                // reflects whatever the case study holds once it raises AxisScalingMode.
                if (CaseStudy.AxisScalingMode != value)
                {
                    CaseStudy.Update("AxisScalingMode", value);
                }
            }
        }

        [DependsOn("ChartTitle")]
        public string ChartTitle
        {
            get
            {
                // When the case study has no title of its own, its Name is shown.
                return CaseStudy.ChartTitle ?? CaseStudy.Name;
            }
            set
            {
                if (CaseStudy.ChartTitle != value)
                {
                    CaseStudy.Update("ChartTitle", value);
                }
            }
        }

        private IList<VarParamViewModel> GetValidAxisVariables()
        {
            return VariableParameters.Where((VarParamViewModel a) => a.CanBePlotted && "Left".Equals(a.AxisType, StringComparison.OrdinalIgnoreCase)).ToList();
        }

        private VarParamViewModel GetSelectedXAxisVariable()
        {
            // Only the first bottom-axis variable in list order is used; any later ones are
            // ignored.
            return VariableParameters.FirstOrDefault((VarParamViewModel a) => a != null && a.CanBePlotted && "Bottom".Equals(a.AxisType, StringComparison.OrdinalIgnoreCase));
        }

        public void Dispose()
        {
            // This releases the case study's reference to this instance before the base cleanup
            // runs.
            CaseStudy.PropertyChanged -= CaseStudyPropertyChanged;
            CleanUp();
        }
    }
}
