/*
 * Wraps one element of an array variable for the simulation manager, exposing its value, limits,
 * units, flags and badge tooltips mostly by reading through to the element and to its owning
 * variable. The constructor builds a bracketed display name, subscribes to PropertyChanged on both
 * the element and its owner, and creates the edit and read-only commands. When either model raises
 * a change, MappedPropertyChanged and MappedMethodInvoke relay it using mappings computed once for
 * the type in the static constructor. Values cross between display and internal units through the
 * owner's UomConverter, and writes go back through owner methods keyed by component name for
 * component lists or by a 1-based position otherwise. RemoveHandlers detaches the subscriptions
 * made by SubscribeEvents.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Input;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Errors;
using Ixvoto.Utilities.NotificationObjects;
using Ixvoto.Utilities.ViewModel;
using SimCentral.Client.DataServices;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Helpers;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.Shared.Utilities;
using SimCentral.Client.ViewModel.Base;

namespace SimCentral.Client.ViewModel.SimManager
{
    #region VariableElementViewModel

    public class VariableElementViewModel : VariableAndParameterBase, ISimulationManagerSelectedItem
    {
        private readonly IClientDataModel clientDataModel;

        private bool isItemSelected;

        private bool isEditingMode;

        private readonly ObservableCollection<string> units = new ObservableCollection<string>();

        /// <summary>
        /// Static, so one mapping is shared by every instance; it is filled once, before any
        /// instance exists, and passed to MappedPropertyChanged whenever the element or owner
        /// reports a change.
        /// </summary>
        private static Dictionary<string, List<string>> PropertiesMapping { get; set; }

        /// <summary>
        /// Companion map used by MappedMethodInvoke in both change handlers; like the property map,
        /// it is built once for the type.
        /// </summary>
        private static Dictionary<string, List<MethodInfo>> MethodsMapping { get; set; }

        static VariableElementViewModel()
        {
            PropertiesMapping = NotificationObjectMapper.GetPropertiesMapping<VariableElementViewModel>();
            MethodsMapping = NotificationObjectMapper.GetMethodsMapping<VariableElementViewModel>();
        }

        /// <summary>
        /// Passes null to the base and sets nothing else, so VariableElementModel, clientDataModel
        /// and both commands stay unset and no model events are subscribed.
        /// </summary>
        public VariableElementViewModel()
            : base(null)
        {
        }

        public VariableElementViewModel(VariableElement varElement, IClientDataModel clientDataModel)
            : base(clientDataModel)
        {
            VariableElementModel = varElement;

            // For a component list the element name goes in the brackets, so owner "T" with
            // element "H2O" gives "T[H2O]"; otherwise the zero-based Index is shown 1-based, so
            // Index 0 gives "T[1]".
            Name = VariableElementModel.Owner.IsCompList
                      ? varElement.Owner.Name + "[" + varElement.Name + "]"
                      : varElement.Owner.Name + "[" + (varElement.Index + 1) + "]";
            this.clientDataModel = clientDataModel;
            // Must run after VariableElementModel is assigned, because SubscribeEvents reads it
            // and its Owner to attach the handlers.
            SubscribeEvents();
            EditModeCommand = new DelegateCommand(SetEditMode);
            ReadOnlyModeCommand = new DelegateCommand(SetReadOnlyMode);
        }

        public DelegateCommand EditModeCommand { get; private set; }

        public ICommand ReadOnlyModeCommand { get; private set; }

        public string Name { get; set; }

        [DependsOn("Index")]
        public int Index => VariableElementModel.Index;
        public bool IsItemSelected
        {
            get => isItemSelected;
            set
            {
                isItemSelected = value;
                OnPropertyChanged("IsItemSelected");
            }
        }

        /// <summary>
        /// Reads only the cached units collection, which is filled when the Units getter runs
        /// ApplyUnits, so this stays false until Units has been read at least once with a matching
        /// variable type.
        /// </summary>
        [DependsOn("ServerVarType", "DefaultUnit")]
        public bool CanShowUnits => units.Count > 0;

        [DependsOn("ServerVarType", "DefaultUnit")]
        public override ObservableCollection<string> Units
        {
            get
            {
                // The list is rebuilt from clientDataModel on every read, so the same collection
                // instance is cleared and refilled rather than replaced.
                ApplyUnits();
                return units;
            }
        }

        [DependsOn("ServerDisplayUnits")]
        public override string DisplayUnits
        {
            // The getter reports the server's display units, while the setter writes the GUI
            // display units, so a set value is not read back here directly.
            get => VariableElementModel.Owner.ServerDisplayUnits;
            set
            {
                // Taken together the condition writes the value unless it is empty, the current
                // GUI units are empty, or the value equals the current GUI units (ignoring case)
                // and the user already chose them; a different unit is always written when both
                // strings are non-empty.
                if (!string.IsNullOrEmpty(value) && !string.IsNullOrEmpty(VariableElementModel.Owner.GuiDisplayUnits)
                    && ((string.Equals(VariableElementModel.Owner.GuiDisplayUnits, value, StringComparison.OrdinalIgnoreCase) && !VariableElementModel.Owner.IsUomSetByUser)
                        || !string.Equals(VariableElementModel.Owner.GuiDisplayUnits, value, StringComparison.OrdinalIgnoreCase)))
                {
                    VariableElementModel.Owner.GuiDisplayUnits = value;
                }
            }
        }

        [DependsOn("Description")]
        public string Description => VariableElementModel.Owner.Description;

        [DependsOn("IsChangeRequired")]
        public bool Required => VariableElementModel.Owner.IsChangeRequired;

        [DependsOn("ServerVarType")]
        public string VarType => VariableElementModel.Owner.ServerVarType;

        [DependsOn("DefaultValue")]
        public double DefaultValue => VariableElementModel.Owner.DefaultValue;

        public override int SequenceId => VariableElementModel.Owner.SequenceId;

        [DependsOn("GuiDisplayUnits", "InternalUnit", "GuiVarType", "MinValue")]
        public double MinValue
        {
            // The getter passes GUI units before internal units, the opposite order from the
            // conversion in the Value setter, so reading and writing convert in opposite
            // directions; the setter passes the value on to GuiSetMinValue as given.
            get => VariableElementModel.Owner.UomConverter().Convert(
                VariableElementModel.Owner.GuiDisplayUnits,
                VariableElementModel.Owner.InternalUnit,
                VariableElementModel.Owner.GuiVarType,
                VariableElementModel.Owner.MinValue);
            set => VariableElementModel.Owner.GuiSetMinValue(value);
        }

        [DependsOn("GuiDisplayUnits", "InternalUnit", "GuiVarType", "MaxValue")]
        public double MaxValue
        {
            get => VariableElementModel.Owner.UomConverter().Convert(
                VariableElementModel.Owner.GuiDisplayUnits,
                VariableElementModel.Owner.InternalUnit,
                VariableElementModel.Owner.GuiVarType,
                VariableElementModel.Owner.MaxValue);
            set => VariableElementModel.Owner.GuiSetMaxValue(value);
        }

        [DependsOn("IsSetByUser")]
        public bool IsSetByUser
        {
            get => VariableElementModel.IsSetByUser;
            set => VariableElementModel.IsSetByUser = value;
        }

        [DependsOn("GuiDisplayUnits", "InternalUnit", "GuiVarType", "GuiValue")]
        public string Value
        {
            // With no GUI display units but a known internal unit, the raw GuiValue is formatted
            // with the invariant culture and no conversion; in every other case the value goes
            // through UomConverter and CommonUtilities.ConvertType.
            get => string.IsNullOrEmpty(VariableElementModel.Owner.GuiDisplayUnits) && !string.IsNullOrEmpty(VariableElementModel.Owner.InternalUnit)
                       ? VariableElementModel.GuiValue.ToString(CultureInfo.InvariantCulture)
                       : CommonUtilities.ConvertType<string>(VariableElementModel.Owner.UomConverter().Convert(
                           VariableElementModel.Owner.GuiDisplayUnits,
                           VariableElementModel.Owner.InternalUnit,
                           VariableElementModel.Owner.GuiVarType,
                           VariableElementModel.GuiValue));
            set
            {
                // Connector variables ignore edits entirely; the assignment is dropped without
                // error.
                if (VariableElementModel.Owner.IsConnectorVariable)
                {
                    return;
                }

                // A blank or whitespace entry resets this single element to its default through
                // the main flowsheet, using this element's bracketed PrimaryKey as the identifier.
                if (string.IsNullOrWhiteSpace(value))
                {
                    VariableElementModel.Sim.MainFlowsheet.ResetValuesToDefaultForVarAndParams(new[] { PrimaryKey });
                    return;
                }

                value = CommonUtilities.ConvertType<string>(VariableElementModel.Owner.UomConverter().Convert(
                    VariableElementModel.Owner.InternalUnit,
                    VariableElementModel.Owner.GuiDisplayUnits,
                    VariableElementModel.Owner.GuiVarType,
                    Convert.ToDouble(value, CultureInfo.InvariantCulture)));

                // Component-list owners address the element by its name, other owners by Index +
                // 1, matching the 1-based numbering used in Name and PrimaryKey.
                if (VariableElementModel.Owner.IsCompList)
                {
                    VariableElementModel.Owner.VariableElementGuiSetValue(
                        Convert.ToDouble(value, CultureInfo.InvariantCulture),
                        VariableElementModel.Name,
                        true);
                }
                else
                {
                    VariableElementModel.Owner.VariableElementGuiSetValue(Convert.ToDouble(value, CultureInfo.InvariantCulture), Index + 1, true);
                }
            }
        }

        [DependsOn("BadgeColor")]
        public BadgeColor BadgeColor => VariableElementModel.BadgeColor;

        [DependsOn("ErrorList", "BadgeColor")]
        public string BadgeTooltip
        {
            get
            {
                var errorList = VariableElementModel.ErrorList;
                var errorType = errorList?.CalculatePrecedenceError();
                // A null ErrorList makes errorType null, which does not equal Tracking and so
                // falls through to the colour-based tooltip; only a Tracking precedence error uses
                // the error's own tooltip text.
                return errorType == ModelErrorType.Tracking
                           ? errorList.GetErrorInfoAndToolTip(errorType.Value).Tooltip
                           : TooltipHelper.BadgeToolTip(VariableElementModel.BadgeColor);
            }
        }

        [DependsOn("ErrorList", "BadgeColor")]
        public string RangeBadgeToolTip => !string.IsNullOrEmpty(BadgeTooltip) ? BadgeTooltip : StringResources.RangeBadgeToolTipMessage;

        [DependsOn("IsConnectorVariable")]
        public bool IsConnectorVariable => VariableElementModel.Owner.IsConnectorVariable;

        [DependsOn("IsInvariant")]
        public string RequiredBadgeToolTip => VariableElementModel.Owner.IsInvariant
                                                  ? StringResources.RequiredBadgeToolTipForInvariant
                                                  : StringResources.RequiredBadgeToolTip;

        [DependsOn("Fixed")]
        public bool Fixed
        {
            get => VariableElementModel.Fixed;
            set
            {
                // Uses the same routing as the Value setter: component name for component lists,
                // 1-based position for other arrays.
                if (VariableElementModel.Owner.IsCompList)
                {
                    VariableElementModel.Owner.VariableElementSetFixed(value, VariableElementModel.Name);
                }
                else
                {
                    VariableElementModel.Owner.VariableElementSetFixed(value, Index + 1);
                }
            }
        }

        [DependsOn("CanShowFixed")]
        public bool CanShowFixed => VariableElementModel.CanShowFixed;

        [DependsOn("IsVarTypeStateDerivative")]
        public bool IsVarTypeStateDerivative => VariableElementModel.IsVarTypeStateDerivative;

        public VariableElement VariableElementModel { get; }

        [DependsOn("ServerFixFreeToolTip")]
        public string ServerFixFreeToolTip => VariableElementModel.ServerFixFreeToolTip;

        [DependsOn("ServerError")]
        public bool IsError => VariableElementModel.ServerError;

        [DependsOn("ErrorList")]
        public override ModelErrorType ErrorType
        {
            get
            {
                // Takes the type of the first entry in ErrorList; an empty list gives None.
                var currentErrorType = ModelErrorType.None;
                if (VariableElementModel.ErrorList.Count > 0)
                {
                    currentErrorType = VariableElementModel.ErrorList[0].ErrorType;
                }

                return currentErrorType;
            }
        }

        [DependsOn("SecondPrecedenceErrorInfo")]
        public IErrorInfo<ModelErrorType> SecondPrecedenceErrorInfo => VariableElementModel.SecondPrecedenceErrorInfo;

        [DependsOn("IsCompList", "PrimaryKey", "Name")]
        public string PrimaryKey => VariableElementModel.Owner.IsCompList
                                        ? string.Format(
                                            CultureInfo.InvariantCulture,
                                            "{0}[{1}]",
                                            VariableElementModel.Owner.PrimaryKey,
                                            VariableElementModel.Name)
                                        : string.Format(
                                            CultureInfo.InvariantCulture,
                                            "{0}[{1}]",
                                            VariableElementModel.Owner.PrimaryKey,
                                            VariableElementModel.Index + 1);

        [DependsOn("IsCompList", "PrimaryKeyInfo", "Name")]
        public string OriginalPrimaryKey => VariableElementModel.Owner.IsCompList
                                                ? string.Format(
                                                    CultureInfo.InvariantCulture,
                                                    "{0}[{1}]",
                                                    VariableElementModel.Owner.PrimaryKeyInfo.OriginalKey,
                                                    VariableElementModel.Name)
                                                : string.Format(
                                                    CultureInfo.InvariantCulture,
                                                    "{0}[{1}]",
                                                    VariableElementModel.Owner.PrimaryKeyInfo.OriginalKey,
                                                    VariableElementModel.Index + 1);

        public bool IsEditingMode
        {
            get => isEditingMode;
            set
            {
                isEditingMode = value;
                OnPropertyChanged("IsEditingMode");
            }
        }

        [DependsOn("Fixed", "SolvedStatus")]
        public string SolvedStatus => !VariableElementModel.Fixed
                                      && VariableElementModel.SolvedStatus != CommonConstants.SolvedStatusReason.Solved
                                          ? (VariableElementModel.SolvedStatus == CommonConstants.SolvedStatusReason.Assembly
                                             || VariableElementModel.SolvedStatus == CommonConstants.SolvedStatusReason.Unsolved
                                                 ? "Stale"
                                                 : "NotSolved")
                                          : "Solved";

        [DependsOn("IsOrphan")]
        public bool IsOrphan => VariableElementModel.IsOrphan;

        [DependsOn("IsSpecifiedOverridden")]
        public bool IsSpecifiedOverridden => VariableElementModel.IsSpecifiedOverridden;

        [DependsOn("SpecificationLockInCurrentMode")]
        public CommonConstants.SpecificationLockOptions SpecificationLockInCurrentMode => VariableElementModel.Owner.SpecificationLockInCurrentMode;

        [DependsOn("IsSpecificationLockedAsLastOneInArray")]
        public bool IsSpecificationLockedAsLastOneInArray => VariableElementModel.IsSpecificationLockedAsLastOneInArray;

        [DependsOn("IsTrackingDefault")]
        public bool IsTrackingDefault => VariableElementModel.IsTrackingDefault;

        [DependsOn("IsValueOutOfRange")]
        public bool IsValueOutOfRange => VariableElementModel.IsValueOutOfRange;

        [DependsOn("IsValueConfirmationRequired")]
        public bool IsValueConfirmationRequired => VariableElementModel.IsValueConfirmationRequired;

        [DependsOn("IsFlowsheetVariable")]
        public bool IsFlowsheetVariable => VariableElementModel.Owner.IsFlowsheetVariable;

        /// <summary>
        /// Recomputed on every read from the element's error, fixed, override and orphan flags plus
        /// the owner's specification source and lock for the current mode.
        /// </summary>
        public string SpecificationTooltip => TooltipHelper.GetSpecificationTooltip(
            VariableElementModel.ServerError,
            Fixed,
            IsSpecifiedOverridden,
            false,
            IsOrphan,
            VariableElementModel.Owner.SpecificationFromTypeInCurrentMode,
            VariableElementModel.Owner.SpecificationLockInCurrentMode);

        /// <summary>
        /// Each read calls GetSpecSetInfo again and wraps the returned task in a new
        /// NotifyTaskCompletion, so repeated reads start repeated lookups.
        /// </summary>
        public NotifyTaskCompletion<string> SpecSetInfo => new NotifyTaskCompletion<string>(
            TooltipHelper.GetSpecSetInfo(VariableElementModel.Sim.MainFlowsheet, IsSpecifiedOverridden, VariableElementModel.SpecSet));

        /// <summary>
        /// Element rows are always leaves in the selection tree.
        /// </summary>
        public bool HasChildren => false;

        public void SetReadOnlyMode(object parameter)
        {
            IsEditingMode = false;
        }

        /// <summary>
        /// The null checks let this run on an instance made by the parameterless constructor, where
        /// no handlers were attached.
        /// </summary>
        public override void RemoveHandlers()
        {
            if (VariableElementModel != null)
            {
                if (VariableElementModel.Owner != null)
                {
                    VariableElementModel.Owner.PropertyChanged -= VariablePropertyChanged;
                }

                VariableElementModel.PropertyChanged -= VariableElementPropertyChanged;
            }

            base.RemoveHandlers();
        }

        private void VariablePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A missing owner clears the name and stops, skipping the mapped relay below.
            if (VariableElementModel.Owner == null)
            {
                Name = null;
                OnPropertyChanged("Name");
                return;
            }

            if (string.Equals(e.PropertyName, "Name", StringComparison.OrdinalIgnoreCase))
            {
                // On a rename, non-component arrays use the same 1-based suffix as the constructor.
                Name = VariableElementModel.VariableElementName;

                OnPropertyChanged("Name");
            }
            else if (string.Equals(e.PropertyName, "CompList", StringComparison.OrdinalIgnoreCase))
            {
                Name = VariableElementModel.Owner.Name + "[" + VariableElementModel.Name + "]";
                OnPropertyChanged("Name");
            }

            // Runs for every owner change, including Name and CompList, after any name update, so
            // dependent properties are still re-raised.
            MappedPropertyChanged(PropertiesMapping, e);
            MappedMethodInvoke(MethodsMapping, e);
        }

        /// <summary>
        /// Sets IsEditingMode to true when the owning variable is editable.
        /// </summary>
        /// <param name="parameter">parameter of type object</param>
        public void SetEditMode(object parameter)
        {
            // No else branch: a non-editable owner leaves the current mode untouched rather than
            // forcing read-only.
            if (VariableElementModel.Owner.Editable)
            {
                IsEditingMode = true;
            }
        }

        private void ApplyUnits()
        {
            // Matches the variable type case-insensitively; if several types match, only the first
            // one's units are used.
            var variableTypes = clientDataModel.AllVariableTypes.Where(variableType => string.Equals(variableType.VarType, VarType, StringComparison.OrdinalIgnoreCase))
                                               .ToArray();

            // When nothing matches, the collection keeps whatever it held from an earlier call
            // instead of being cleared.
            if (variableTypes.Any())
            {
                units.Clear();
                foreach (var unit in variableTypes[0].Units)
                {
                    units.Add(unit);
                }

                // A default unit adds an extra first entry, so units [a, b] with default display
                // name d become ["Default (d)", a, b].
                if (VariableElementModel.Owner.DefaultUnit != null)
                 {
                     units.Insert(0, string.Format(CultureInfo.InvariantCulture, "Default ({0})", BaseUomConverter.GetUOMDisplayName(VarType, VariableElementModel.Owner.DefaultUnit)));
                 }
            }
        }

        /// <summary>
        /// Attaches one handler to the owner and one to the element; RemoveHandlers detaches the
        /// same pair, so the two methods must stay in step.
        /// </summary>
        private void SubscribeEvents()
        {
            if (VariableElementModel != null)
            {
                VariableElementModel.Owner.PropertyChanged += VariablePropertyChanged;
                VariableElementModel.PropertyChanged += VariableElementPropertyChanged;
            }
        }

        /// <summary>
        /// Element-level changes skip the name handling done for owner changes and go straight to
        /// the mapped relay.
        /// </summary>
        private void VariableElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            MappedPropertyChanged(PropertiesMapping, e);
            MappedMethodInvoke(MethodsMapping, e);
        }

        /// <summary>
        /// Returns the wrapped VariableElement, which is null for an instance made by the
        /// parameterless constructor.
        /// </summary>
        public object GetBindedObject()
        {
            return VariableElementModel;
        }
    }

    #endregion VariableElementViewModel
}
