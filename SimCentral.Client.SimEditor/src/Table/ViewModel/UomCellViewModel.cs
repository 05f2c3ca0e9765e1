/*
 * Shows the unit of measure of one table variable/parameter in a fixed grid column. RefreshCell
 * picks the unit: "-" for the "-" data type, the variable type's internal unit when no slate is
 * given, otherwise the slate's unit for that data type. Changes on the variable pass through two
 * per-type mappings, one re-raising dependent properties and one invoking dependent methods, so a
 * DataType change recomputes the unit through the parameterless RefreshCell. The cell re-raises
 * IsHighlighted when the table's header selection changes, and it never reports itself as
 * selected.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using Ixvoto.Utilities.NotificationObjects;
using Ixvoto.Utilities.Utilities;
using Newtonsoft.Json.Linq;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.SimEditor.Table.Interfaces;
using SimCentral.Client.ViewModel.Grid;

namespace SimCentral.Client.SimEditor.Table.ViewModel
{
    public class UomCellViewModel : GridCellViewModel, IUomCellViewModel
    {
        private static readonly Dictionary<string, List<string>> PropertiesMapping =
            Ixvoto.Utilities.NotificationObjects.NotificationObjectMapper.GetPropertiesMapping<UomCellViewModel>();

        /// <summary>
        /// Maps a variable property name to the methods marked with DependsOn for it, so a DataType
        /// change calls the parameterless RefreshCell.
        /// </summary>
        private static readonly Dictionary<string, List<MethodInfo>> MethodsMapping =
            Ixvoto.Utilities.NotificationObjects.NotificationObjectMapper.GetMethodsMapping<UomCellViewModel>();

        private readonly ITableViewModel tableViewModel;
        private ITableVariableParameter variable;
        private IClientDataModel clientDataModel;
        private string unit;
        private const int DefaultCellPosition = 1;

        public UomCellViewModel(ITableViewModel tableViewModel, ITableVariableParameter variable, IClientDataModel clientDataModel, IUomSlate slate)
            : base(tableViewModel, false)
        {
            tableViewModel.ThrowIfNullArgument(nameof(tableViewModel));
            variable.ThrowIfNullArgument(nameof(variable));
            clientDataModel.ThrowIfNullArgument(nameof(clientDataModel));

            this.tableViewModel = tableViewModel;
            this.tableViewModel.PropertyChanged += TableViewModelPropertyChanged;

            this.variable = variable;
            this.variable.PropertyChanged += VariablePropertyChanged;
            this.clientDataModel = clientDataModel;

            // The unit is resolved straight away with the slate the caller passed in, so Unit has
            // a value before any binding reads it.
            RefreshCell(slate);
        }

        private void TableViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("SelectedHeaderModels", StringComparison.Ordinal) ||
                e.PropertyName.Equals("SelectedHeaderVariables", StringComparison.Ordinal))
            {
                OnPropertyChanged(nameof(IsHighlighted));
            }
        }

        private void VariablePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            MappedPropertyChanged(PropertiesMapping, e);
            MappedMethodInvoke(MethodsMapping, e);
        }

        [DependsOn(nameof(DataType))]
        public void RefreshCell()
        {
            RefreshCell(clientDataModel.ActiveSimulation.GetCurrentSlate());
        }

        public void RefreshCell(IUomSlate slate)
        {
            // The "-" data type is checked first and wins even if a slate would map it.
            if (variable.DataType.Equals("-", StringComparison.Ordinal))
            {
                unit = "-";
            }
            else if (slate == null)
            {
                unit = GetInternalUnit(variable.DataType);
            }
            else
            {
                // When the slate has no entry for the data type, TryGetValue sets unit to null,
                // unlike the internal-unit path, which yields an empty string.
                slate.VariableTypes.TryGetValue(variable.DataType, out unit);
            }

            // Unit's setter raises nothing, so the change is announced here by hand.
            OnPropertyChanged(nameof(Unit));
        }
        public string DataType => variable.DataType;

        public string Unit
        {
            get => unit;
            set => unit = value;
        }

        [DependsOn(nameof(ITableVariableParameter.SequenceId))]
        public override int Row => variable.SequenceId;

        public override int Column => DefaultCellPosition;
        public override bool IsSelected // Always false so that it is never highlighted
        {
            get => false;
            // Any write throws, so this property can only be bound one-way.
            set => throw new NotSupportedException();
        }

        private string GetInternalUnit(string variableType)
        {
            // Ordinal, case-sensitive match; the first matching variable type wins, and no match
            // gives an empty string.
            var match = clientDataModel.AllVariableTypes.FirstOrDefault(
                type => type.VarType.Equals(variableType, StringComparison.Ordinal));
            if (match == null)
            {
                return string.Empty;
            }

            return match.InternalUnit;
        }

        [DependsOn(nameof(DataType))]
        public override string AutomationId => Unit;
        [DependsOn(nameof(ITableVariableParameter.SequenceId))]
        public override JObject ItemStatus => JObject.FromObject(new { row = Row, column = Column });

        public override void Dispose()
        {
            base.Dispose();

            // Only the variable reference is guarded; once it is cleared, a second call skips this
            // block.
            if (variable != null)
            {
                variable.PropertyChanged -= VariablePropertyChanged;
                variable = null;
            }

            tableViewModel.PropertyChanged -= TableViewModelPropertyChanged;
            clientDataModel = null;
        }
    }
}
