/*
 * Wraps one IVariable as bindable properties for the model editor. Reads come from the variable;
 * writes either set it directly, go through UpdateValueOnServer with a property name, or use its
 * GuiSet methods. The constructor subscribes to the variable's PropertyChanged and creates the
 * four commands through AddVariableTemplateListeners, and CleanUp undoes both, so the two must
 * stay paired. Value, MinValue and MaxValue are text fields that take a number, an empty text or a
 * link name, routed by the SetFluidTypeLink helpers. VariablePropertyChanged re-raises changes to
 * the underlying fields under these text names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Documents;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Helpers;
using SimCentral.Client.DataServices.Interfaces;
using Ixvoto.Utilities.ViewModel;
using SimCentral.Client.ViewModel.Helpers;
using SimCentral.Client.ViewModel.ModelEditor;
using System.Collections.ObjectModel;
using SimCentral.Client.DataServices;
using SimCentral.Client.DataServices.DataModel.Abstract;
using SimCentral.Client.Shared.Helpers;
using System.Threading.Tasks;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;
using System.Globalization;
using System.Text.RegularExpressions;

namespace SimCentral.Client.ViewModel.Base
{
    public class EditorBaseVariableViewModel : ModelEditorBaseViewModel
    {
        /// <summary>
        /// Last text assigned through the ServerVarType setter, used only to decide whether that
        /// setter raises notifications; the ServerVarType getter reads the variable's type instead.
        /// </summary>
        private string vartype;

        public DelegateCommand SetVariableTypeCommand { get; private set; }

        public DelegateCommand SetVariableSpecLockCommandProcess { get; private set; }

        public DelegateCommand SetVariableSpecLockCommandFluidFlow { get; private set; }

        public DelegateCommand SetVariableSpecLockCommandDynamics { get; private set; }

        /// <summary>
        /// Units and Groups return these same list instances, cleared and refilled on each read, so
        /// a caller holding an earlier result sees its contents change.
        /// </summary>
        readonly List<string> units = new List<string>();
        readonly List<string> groups = new List<string>();

        /// <summary>
        /// The base receives variable.Owner, so a null variable fails here before anything is
        /// subscribed.
        /// </summary>
        public EditorBaseVariableViewModel(IVariable variable, IClientDataModel clientDataModel)
            : base(variable.Owner, clientDataModel)
        {
            // A fresh id per view model instance, so two view models over the same variable group
            // separately.
            UniqueId = Guid.NewGuid().ToString();
            Variable = variable;
            VariableTypesMenu = MenuHelper.VariableTypesMenu;
            AddVariableTemplateListeners();

        }

        /// <summary>
        /// A null parameter is ignored; a non-string parameter makes the cast throw.
        /// </summary>
        public void ExecuteSetVariableTypeExecute(object parameter)
        {
            var param = (string) parameter;
            if (param != null)
            {
                Variable.GuiVarType = param;
            }
        }

        /// <summary>
        /// The string is forwarded as is, null included, with no check against the current lock.
        /// </summary>
        public void ExecuteSetVariableSpecLockExecuteProcess(object parameter)
        {
            var param = (string) parameter;
            Variable.UpdateValueOnServer("ProcessSpecificationLocked", param);
        }

        public void ExecuteSetVariableSpecLockExecuteFluidFlow(object parameter)
        {
            var param = (string) parameter;
            Variable.UpdateValueOnServer("FluidFlowSpecificationLocked", param);
        }

        public void ExecuteSetVariableSpecLockExecuteDynamics(object parameter)
        {
            var param = (string) parameter;
            Variable.UpdateValueOnServer("DynamicsSpecificationLocked", param);
        }

        /// <summary>
        /// Every change is re-raised under its own name first, and then the underlying field names
        /// are also mapped to the text properties computed from them.
        /// </summary>
        private void VariablePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            OnPropertyChanged(e);

            switch (e.PropertyName)
            {
                // Value depends on both the link name and the numeric value, so a change to either
                // must refresh it.
                case "FluidTypeLinkVariable":
                case "GuiValue":
                    OnPropertyChanged("Value");
                    break;
                case "FluidTypeLinkVariableMin":
                    OnPropertyChanged("MinValue");
                    break;
                case "FluidTypeLinkVariableMax":
                    OnPropertyChanged("MaxValue");
                    break;
            }
        }

        #region Properties
        public IVariable Variable { get; }

        public override ISimObject RelatedSimObject => Variable;

        /// <summary>
        /// The menu items for the possible types of variables (that can be selected from the menu).
        /// </summary>
        public ObservableCollection<MenuItemViewModel> VariableTypesMenu { get; }

        /// <summary>
        /// The setter doesn't assign the variable, so the getter returns the old flag until the
        /// variable itself changes and its notification arrives through VariablePropertyChanged.
        /// The same holds for IsGlobal, IsInvariant and TotalizedVariable.
        /// </summary>
        public bool IsFavorite
        {
            get => Variable.IsFavorite;
            set
            {
                if (Variable.IsFavorite != value)
                {
                    Variable.UpdateValueOnServer("IsFavorite", value);
                }
            }
        }

        public bool IsGlobal
        {
            get => Variable.IsGlobal;
            set
            {
                if (Variable.IsGlobal != value)
                {
                    Variable.UpdateValueOnServer("IsGlobal", value);
                }
            }
        }

        public bool IsInvariant
        {
            get => Variable.IsInvariant;
            set
            {
                if (Variable.IsInvariant != value)
                {
                    Variable.UpdateValueOnServer("IsInvariant", value);
                }
            }
        }

        /// <summary>
        /// Unlike ServerFluidFlow, this sets the variable and sends to the server on every
        /// assignment, even when the value is unchanged; ServerDynamics does the same.
        /// </summary>
        public bool ServerProcess
        {
            get => Variable.ServerProcess;
            set
            {
                Variable.ServerProcess = value;
                Variable.UpdateValueOnServer("ServerProcess", value);
            }
        }

        public bool ServerFluidFlow
        {
            get => Variable.ServerFluidFlow;
            set
            {
                if (Variable.ServerFluidFlow != value)
                {
                    Variable.ServerFluidFlow = value;
                    Variable.UpdateValueOnServer("ServerFluidFlow", value);
                }
            }
        }

        public bool ServerDynamics
        {
            get => Variable.ServerDynamics;
            set
            {
                Variable.ServerDynamics = value;
                Variable.UpdateValueOnServer("ServerDynamics", value);
            }
        }

        public bool ConnectToTopLevel
        {
            get => Variable.ConnectToTopLevel;
            set
            {
                if (Variable.ConnectToTopLevel != value)
                {
                    Variable.ConnectToTopLevel = value;
                    Variable.UpdateValueOnServer("ConnectToTopLevel", value);
                }
            }
        }

        public bool TotalizedVariable
        {
            get => Variable.TotalizedVariable;
            set
            {
                if (Variable.TotalizedVariable != value)
                {
                    Variable.UpdateValueOnServer("TotalizedVariable", value);
                }
            }
        }


        public CommonConstants.SpecificationLockOptions ProcessSpecificationLocked => Variable.ProcessSpecificationLocked;


        public CommonConstants.SpecificationLockOptions FluidFlowSpecificationLocked => Variable.FluidFlowSpecificationLocked;


        public CommonConstants.SpecificationLockOptions DynamicsSpecificationLocked => Variable.DynamicsSpecificationLocked;

        public IReadOnlyCollection<IVariableType> VariableTypes => ClientDataModel.AllVariableTypes;

        /// <summary>
        /// Gets the display name of the variable's type.
        /// </summary>
        /// <value>The type of variable.</value>
        public string ServerVarType
        {
            // Maps the variable's type code to its display name; returns null when no known type
            // has that code.
            get
            {
                var varType = ClientDataModel.AllVariableTypes.FirstOrDefault(t => t.VarType == Variable.GuiVarType);

                return varType?.DisplayName;
            }

            // Only records the text and raises notifications for both names so bindings re-read;
            // the variable's type is not changed here.
            set
            {
                if (vartype != value)
                {
                    vartype = value;
                    OnPropertyChanged("ServerVarType");
                    OnPropertyChanged("VarType");
                }
            }
        }

        /// <summary>
        /// Updates the units. This is used when the variable has valid unit associated with it and the unit list and current unit need updating.
        /// </summary>
        public List<string> Units
        {
            get
            {
                // Types are matched by display name through VarType. When nothing matches, the
                // list keeps its previous contents, which are empty before the first match.
                var types = ClientDataModel.AllVariableTypes.Where(variableType => variableType.DisplayName == VarType);
                // Materialized once so that Any and First don't enumerate the query twice.
                var vars = types as IVariableType[] ?? types.ToArray();
                if (vars.Any())
                {
                    units.Clear();
                    foreach (var unit in vars.First().Units)
                    {
                        units.Add(unit);
                    }
                }

                return units;
            }
        }

        public bool VarTypeError { get => Variable.VarTypeError;
            set => Variable.VarTypeError = value;
        }

        public string Name
        {
            get => Variable.Name;
            set => Variable.Name = value;
        }

        public string Description
        {
            get => Variable.Description;
            // Sent on every assignment, even when the text is unchanged.
            set => Variable.UpdateValueOnServer("Description", value);
        }

        public string Group
        {
            get => Variable.Group;
            set
            {
                if (value != Variable.Group)
                {
                    Variable.UpdateValueOnServer("Group", value);
                }
            }
        }

        /// <summary>
        /// The getter maps the type code to a display name and the setter maps it back. If a type
        /// had display name "Pressure" and code "P", setting "Pressure" stores "P". A text that no
        /// type uses as a display name is stored unchanged as the code.
        /// </summary>
        public string VarType
        {
            get => ClientDataModel.AllVariableTypes.FirstOrDefault(t => t.VarType == Variable.GuiVarType)?.DisplayName;
            set => Variable.GuiVarType = ClientDataModel.AllVariableTypes.FirstOrDefault(t => t.DisplayName == value)?.VarType ?? value;
        }

        /// <summary>
        /// A non-empty link name takes precedence over the numeric value. Numbers are formatted in
        /// the invariant culture, while the setter parses them in the current culture.
        /// </summary>
        public string Value
        {
            get
            {
                if (!string.IsNullOrEmpty(Variable.FluidTypeLinkVariable))
                {
                    return Variable.FluidTypeLinkVariable;
                }

                return Variable.GuiValue.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }

            set
            {
                // Comparing with the current text skips no-op writes. The returned task isn't
                // awaited, so the setter returns before the update finishes.
                if (Value != value)
                {
                    SetFluidTypeLinkVariable(value);
                }
            }

        }

        public string InternalUnit
        {
            get => Variable.InternalUnit;
            set => Variable.InternalUnit = value;
        }

        public string VarTypeStatusToolTip { get => Variable.VarTypeStatusToolTip;
            set => Variable.VarTypeStatusToolTip = value;
        }
        public string VarTypeAttribute{ get => Variable.VarTypeAttribute;
            set => Variable.VarTypeAttribute = value;
        }
        public double? DefaultValue
        {
            get => Variable.DefaultValue;
            // Null is passed through, so the default can be cleared.
            set => Variable.GuiSetDefaultValue(value);
        }
        
        public string MaxValue
        {
            get
            {
                if (!string.IsNullOrEmpty(Variable.FluidTypeLinkVariableMax))
                {
                    return Variable.FluidTypeLinkVariableMax;
                }

                return Variable.MaxValue.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }

            // Forwarded without comparing to the current text, unlike Value; the same applies to
            // MinValue.
            set => SetFluidTypeLinkVariableMax(value);
        }

        public string MinValue

        {
            get
            {
                if (!string.IsNullOrEmpty(Variable.FluidTypeLinkVariableMin))
                {
                    return Variable.FluidTypeLinkVariableMin;
                }

                return Variable.MinValue.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }

            set => SetFluidTypeLinkVariableMin(value);
        }

        public string ArraySize
        {
            get
            {
                var arrSize = string.Empty;
                // Scalars show an empty text rather than a size.
                if (!Variable.IsScalar)
                {
                    arrSize = Variable.ArraySize.ToString(System.Globalization.CultureInfo.InvariantCulture);
                }

                return arrSize;
            }

            set
            {
                int num = 0;
                // Null or empty text counts as parsed with num left at 0, so clearing the field
                // sets size 0. "3" sets 3, while "-1" and "abc" change nothing.
                var parsed = string.IsNullOrEmpty(value) ? true : int.TryParse(value, out num);
                if (parsed && num >= 0)
                {
                    Variable.GuiSetArraySize(num);
                }
            }
        }

        public List<string> DimensionChoices { get { return GetDimensionChoices(); } }

        public List<string> FluidLinkVariableChoices { get { return GetFluidLinkVariableChoices(); } }

        public string Dimension
        {
            get => Variable.Dimension;
            set
            {
                // A null value throws here, because Equals is called on it.
                if (!value.Equals(Variable.Dimension, StringComparison.Ordinal))
                {
                    Variable.Dimension = value;
                    Variable.UpdateValueOnServer("Dimension", value);
                }
            }
        }

        public bool IsChangeRequired
        {
            get => Variable.IsChangeRequired;
            set
            {
                Variable.IsChangeRequired = value;
                // Sent on every assignment, even when the value is unchanged.
                Variable.UpdateValueOnServer("IsChangeRequired", value);
            }
        }

        public string ConditionName
        {
            // A null condition name is replaced by an empty string on the variable itself, so
            // reading this property has a side effect.
            get => Variable.ConditionName ?? (Variable.ConditionName = string.Empty);

            set
            {
                // Null is ignored, so bindings can't clear the name to null.
                if (Variable.ConditionName != value && value != null)
                {
                    Variable.UpdateValueOnServer("ConditionName", value);

                }
            }
        }

        public List<string> Groups => UpdateGroupCollection();

        private List<string> UpdateGroupCollection()
        {
            groups.Clear();
            // The leading empty entry lets the user pick no group.
            groups.Add(string.Empty);
            groups.AddRange(ModelOwner.Groups.Select(a => a.Name));

            return groups;
        }

        /// <summary>
        /// Used for grouping in the declarative window
        /// </summary>
        public string UniqueId { get; }

        public override ISequencible SequenceIdObject => Variable;

        #endregion Properties

        /// <summary>
        /// After this runs, AddVariableTemplateListeners can rebuild the commands, because it only
        /// creates those that are null.
        /// </summary>
        public override void CleanUp()
        {
            base.CleanUp();

            Variable.PropertyChanged -= VariablePropertyChanged;

            if (SetVariableTypeCommand != null)
            {
                SetVariableTypeCommand.CleanReferences();
                SetVariableTypeCommand = null;
            }

            if (SetVariableSpecLockCommandProcess != null)
            {
                SetVariableSpecLockCommandProcess.CleanReferences();
                SetVariableSpecLockCommandProcess = null;
            }

            if (SetVariableSpecLockCommandFluidFlow != null)
            {
                SetVariableSpecLockCommandFluidFlow.CleanReferences();
                SetVariableSpecLockCommandFluidFlow = null;
            }

            if (SetVariableSpecLockCommandDynamics != null)
            {
                SetVariableSpecLockCommandDynamics.CleanReferences();
                SetVariableSpecLockCommandDynamics = null;
            }
            
        }


        public void AddVariableTemplateListeners()
        {
            // Each call adds another subscription. Calling this twice without CleanUp in between
            // would deliver every change twice, while the commands would not be recreated.
            Variable.PropertyChanged += VariablePropertyChanged;
            SetVariableTypeCommand ??= new DelegateCommand(ExecuteSetVariableTypeExecute);
            SetVariableSpecLockCommandProcess ??= new DelegateCommand(ExecuteSetVariableSpecLockExecuteProcess);
            SetVariableSpecLockCommandFluidFlow ??= new DelegateCommand(ExecuteSetVariableSpecLockExecuteFluidFlow);
            SetVariableSpecLockCommandDynamics ??= new DelegateCommand(ExecuteSetVariableSpecLockExecuteDynamics);
        }

        private List<string> GetDimensionChoices()
        {
            // The leading empty entry allows no dimension. Items are split on commas without
            // trimming, so "a, b" yields " b".
            var dimensionChoices = new List<string>(){ string.Empty };

            if (!string.IsNullOrEmpty(Variable.DimensionChoices))
            {
                dimensionChoices.AddRange(Variable.DimensionChoices.Split(',').ToList());
            }

            return dimensionChoices;
        }

        private List<string> GetFluidLinkVariableChoices()
        {
            // Unlike the dimension choices, no empty entry is added.
            var fluidLinkChoices = new List<string>();

            if (!string.IsNullOrEmpty(Variable.FluidLinkVariableChoices))
            {
                fluidLinkChoices.AddRange(Variable.FluidLinkVariableChoices.Split(',').ToList());
            }

            return fluidLinkChoices;
        }

        /// <summary>
        /// Matches texts made only of dots and word characters (letters, digits, underscore),
        /// including the empty text.
        /// </summary>
        static readonly Regex AllowedAlphaNumericValues =
            new Regex(@"^[.\w]*$", RegexOptions.Compiled);

        /// <summary>
        /// Checks run in order: a number sets the value, an empty text clears it, and anything else
        /// is sent as a link name only if it passes the pattern and starts with a letter. "Flow_1"
        /// is sent; a non-numeric text starting with a digit or containing a space returns false.
        /// Because of short-circuiting, nothing reaches the server in that case.
        /// </summary>
        private async Task<bool> SetFluidTypeLinkVariable(string value)
        {
            if (IsValidDouble(value))
            {
                // The text is parsed in the current culture, the culture IsValidDouble checks it
                // in.
                return await Variable.GuiSetValue(double.Parse(value, CultureInfo.CurrentCulture)).ConfigureAwait(false);
            }

            if (string.IsNullOrEmpty(value))
            {
                return await Variable.GuiSetValue(null).ConfigureAwait(false);
            }

            return AllowedAlphaNumericValues.IsMatch(value) &&
                      char.IsLetter(value, 0) &&
                          await Variable.UpdateValueOnServer("FluidTypeLinkVariable",
                                                       value).ConfigureAwait(false);
        }

        /// <summary>
        /// Uses the same three-way routing as SetFluidTypeLinkVariable. Text that fits no branch is
        /// dropped silently.
        /// </summary>
        private async Task SetFluidTypeLinkVariableMin(string minValue)
        {
            if (IsValidDouble(minValue))
            {
                await Variable.GuiSetMinValue(double.Parse(minValue, CultureInfo.CurrentCulture));
            }
            else if (string.IsNullOrEmpty(minValue))
            {
                await Variable.GuiSetMinValue(null);
            }
            else if (AllowedAlphaNumericValues.IsMatch(minValue) &&
                      char.IsLetter(minValue, 0))
            {
                await Variable.UpdateValueOnServer("FluidTypeLinkVariableMin", minValue);
            }
        }

        private async Task SetFluidTypeLinkVariableMax(string maxValue)
        {
            if (IsValidDouble(maxValue))
            {
                await Variable.GuiSetMaxValue(double.Parse(maxValue, CultureInfo.CurrentCulture)).ConfigureAwait(false);
            }
            else if (string.IsNullOrEmpty(maxValue))
            {
                await Variable.GuiSetMaxValue(null).ConfigureAwait(false);
            }
            else if (AllowedAlphaNumericValues.IsMatch(maxValue) &&
                      char.IsLetter(maxValue, 0))
            {
                await Variable.UpdateValueOnServer("FluidTypeLinkVariableMax", maxValue).ConfigureAwait(false);
            }
        }

        private static bool IsValidDouble(string value)
        {
            // Null and empty are rejected before the validator runs, so callers route them to
            // their clearing branch.
            if (string.IsNullOrEmpty(value))
            {
                return false;
            }

            var doubleValidator = new VariableValueValidationRule();
            return doubleValidator.Validate(value, null).IsValid;
        }
    }
}
