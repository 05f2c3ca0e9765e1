using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Input;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Errors;
using Ixvoto.Utilities.NotificationObjects;
using Ixvoto.Utilities.ViewModel;
using SimCentral.Client.DataServices;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.Helpers;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.Shared.Helpers;
using SimCentral.Client.Shared.Interfaces;
using SimCentral.Client.Shared.Utilities;
using SimCentral.Client.ViewModel.Base;
using CommonConstants = SimCentral.Client.DataServices.Helpers.CommonConstants;

namespace SimCentral.Client.ViewModel.Variables
{
    /// <summary>
    /// The View model for the VariableElement class
    /// </summary>
    [SuppressMessage("SonarDesign", "S110: Too many base types", Justification = Constants.SuppressionJustification)]
    public class VariableElementViewModel : VariableAndParameterBase, IGridDataItem
    {
        /// <summary>
        /// The sequence of the variable for sorting purposes.
        /// </summary>
        private readonly int sequenceId;

        /// <summary>
        /// The monitoring service used to subscribe the data points.
        /// </summary>
        private readonly IMonitoringService monitoringService;

        /// <summary>
        /// The last received spec set information.
        /// </summary>
        private string lastSpecSetInfo;

        /// <summary>
        /// Initializes static members of the <see cref="VariableElementViewModel"/> class.
        /// </summary>
        static VariableElementViewModel()
        {
            // Built once per type by reflection over the DependsOn attributes. The change handlers
            // look up these tables to relay model property names to the view-model properties and
            // methods that depend on them.
            PropertiesMapping = NotificationObjectMapper.GetPropertiesMapping<VariableElementViewModel>();
            MethodsMapping = NotificationObjectMapper.GetMethodsMapping<VariableElementViewModel>();
        }

        /// <summary>
        /// Dependent property has to use overriden implementaion for notifying value.
        /// Unit property info directly from variable model
        /// </summary>
        private readonly ObservableCollection<string> units = [];

        /// <summary>
        /// Changed the allow unit to changable
        /// </summary>
        private bool allowUomEdit = true;

        /// <summary>
        /// Initializes a new instance of the <see cref="VariableElementViewModel"/> class
        /// </summary>
        /// <param name="variableElement">Variable of the parameter</param>
        /// <param name="clientDataModel">Parameter model having variables list and flowsheet info</param>
        /// <param name="monitoringService">Monitoring Service</param>
        public VariableElementViewModel(VariableElement variableElement, IClientDataModel clientDataModel, IMonitoringService monitoringService)
            : base(clientDataModel)
        {
            AssertUtilities.IsNotNull(variableElement);
            this.VariableElement = variableElement;
            this.monitoringService = monitoringService;
            // Comp-list elements are labelled by element name and other arrays by a one-based
            // index. Index 0 shows as "Owner[1]".
            this.Name = this.VariableElement.Owner.IsCompList ? this.VariableElement.Owner.Name + "[" + this.VariableElement.Name + "]" : this.VariableElement.Owner.Name + "[" + (variableElement.Index + 1) + "]";
            this.AcceptCurrentValueCommand = new DelegateCommand(this.AcceptCurrentValue);
            this.monitoringService.GenericSubscribeIDataPoints(variableElement);
            // Subscribing last means the handlers only fire once Name, the command and the
            // monitoring subscription are in place.
            this.SubscribeChangeEvents();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="VariableElementViewModel"/> class
        /// </summary>
        /// <param name="variableElement">Variable of the parameter</param>
        /// <param name="clientDataModel">Parameter model having variables list and flowsheet info</param>
        /// <param name="monitoringService">Monitoring Service</param>
        /// <param name="elementSeqId">The ElementSequnceId for grouped index to build index group.</param>
        public VariableElementViewModel(VariableElement variableElement, IClientDataModel clientDataModel, IMonitoringService monitoringService, int elementSeqId)
            : base(clientDataModel)
        {
            AssertUtilities.IsNotNull(variableElement);
            this.monitoringService = monitoringService;
            this.VariableElement = variableElement;
            this.ElementSequenceId = elementSeqId;
            // Elements built through this overload are always placed in group level 2. Only this
            // overload sets the sequence ids, so the first overload leaves them at zero.
            this.GroupSequenceId = 2;
            this.sequenceId = variableElement.Owner.SequenceId;
            this.Name = this.VariableElement.Owner.IsCompList ? this.VariableElement.Owner.Name + "[" + this.VariableElement.Name + "]" : this.VariableElement.Owner.Name + "[" + (variableElement.Index + 1) + "]";
            this.AcceptCurrentValueCommand = new DelegateCommand(this.AcceptCurrentValue);
            this.monitoringService.GenericSubscribeIDataPoints(variableElement);
            this.SubscribeChangeEvents();
        }

        /// <summary>
        /// Gets or sets the mapping of dependent properties.
        /// </summary>
        private static Dictionary<string, List<string>> PropertiesMapping { get; set; }

        /// <summary>
        /// Gets or sets the mapping of dependent methods.
        /// </summary>
        private static Dictionary<string, List<MethodInfo>> MethodsMapping { get; set; }

        /// <summary>
        /// Gets the accept current value command
        /// </summary>
        public ICommand AcceptCurrentValueCommand { get; private set; }

        /// <summary>
        /// Gets the full model path.
        /// </summary>
        /// <value>
        /// The full model path.
        /// </value>
        [DependsOn(nameof(VariableElement.Owner))]
        public string FullModelPath => this.VariableElement.Owner.GetCompleteModelPath();

        /// <summary>
        /// Gets the model type.
        /// </summary>
        /// <value>
        /// The model type.
        /// </value>
        [DependsOn(nameof(VariableElement.Owner))]
        public string ModelType => this.VariableElement.Owner.GetModelType();

        /// <summary>
        /// Gets or sets name of the variable
        /// </summary>
        public string Name { get; set; } 

        /// <summary>
        /// Gets a value indicating whether this is not editable
        /// </summary>
        [DependsOn(nameof(VariableElement.Owner.Editable))]
        public bool IsReadOnly => !this.VariableElement.Owner.Editable;

        /// <summary>
        /// Gets or sets a value indicating whether this is favorite.
        /// </summary>
        public bool IsFavorite { get; set; }

        /// <summary>
        /// Gets a value indicating whether this instance is owner invariant.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is owner invariant; otherwise, <c>false</c>.
        /// </value>
        [DependsOn(nameof(VariableElement.Owner.IsInvariant))]
        public bool IsOwnerInvariant => this.VariableElement.Owner.IsInvariant;

        /// <summary>
        /// Gets the primary key for the var or param, which is the ModelPath using forward slashes and with [] on the end of the variable name.
        /// </summary>
        /// <value>
        /// The ModelPath.
        /// </value>
        [DependsOn(nameof(VariableElement.Owner.IsCompList), nameof(VariableElement.Name), nameof(VariableElement.Index), nameof(VariableElement.PrimaryKey))]
        public string PrimaryKey
        {
            get
            {
                // The key uses the same one-based index as Name, for example owner key "F1/V" with
                // Index 2 gives "F1/V[3]". Invariant culture keeps the key stable across locales.
                string index = this.VariableElement.Owner.IsCompList ? this.VariableElement.Name : (this.VariableElement.Index + 1).ToString(CultureInfo.InvariantCulture);
                return "{0}[{1}]".FormatWith(this.VariableElement.Owner.PrimaryKey, index);
            }
        }

        /// <summary>
        /// Gets the original ModelPath associated with the variable element.
        /// It doesn't update when the flowsheet name is changed.
        /// </summary>
        /// <value>
        /// The original ModelPath.
        /// </value>
        [DependsOn(nameof(VariableElement.Owner.IsCompList), nameof(VariableElement.Name), nameof(VariableElement.Index), nameof(VariableElement.Owner.PrimaryKeyInfo))]
        public string OriginalPrimaryKey
        {
            get
            {
                // Built from the owner's original key, so this value does not change when the
                // flowsheet is renamed, unlike PrimaryKey.
                string index = this.VariableElement.Owner.IsCompList ? this.VariableElement.Name : (this.VariableElement.Index + 1).ToString(CultureInfo.InvariantCulture);
                return "{0}[{1}]".FormatWith(this.VariableElement.Owner.PrimaryKeyInfo.OriginalKey, index);
            }
        }

        /// <summary>
        /// Gets the some list of units for the variable.
        /// When default unit exist insert that as first item.
        /// Otherwise, return only the original unit info.
        /// </summary>
        [DependsOn(nameof(VariableElement.Owner.DefaultUnit), nameof(VariableElement.Owner.ServerVarType))]
        public override ObservableCollection<string> Units
        {
            get
            {
                // Reading Units mutates the backing collection, and CanShowUnits depends on that.
                // CanShowUnits reflects whatever the last read of Units produced.
                this.ApplyUnits();
                return this.units;
            }
        }

        /// <summary>
        /// Gets a value indicating whether to show unit combo box.
        /// </summary>
        [DependsOn(nameof(VariableElement.Owner.DefaultUnit), nameof(VariableElement.Owner.ServerVarType))]
        public bool CanShowUnits => this.units.Count > 0;

        /// <summary>
        /// Gets a value indicating whether this is fixed or free.
        /// </summary>
        [DependsOn(nameof(VariableElement.CanShowFixed))]
        public bool CanShowFixed => this.VariableElement.CanShowFixed;

        /// <summary>
        /// Gets or sets the display units information of variable if any of the logic requires.
        /// </summary>
        [DependsOn(nameof(VariableElement.Owner.ServerDisplayUnits))]
        public override string DisplayUnits
        {
            get
            {
                return this.VariableElement.Owner.ServerDisplayUnits;
            }

            set
            {
                // An empty value, or an owner with no GUI units yet, leaves the display units
                // untouched.
                if (!string.IsNullOrEmpty(value) && !string.IsNullOrEmpty(this.VariableElement.Owner.GuiDisplayUnits))
                {
                    // This condition skips only the case where the value equals the current GUI
                    // units and the user has already chosen the unit. In every other case the
                    // value is written, so a server value cannot overwrite a matching unit that
                    // the user set.
                    if ((string.Equals(this.VariableElement.Owner.GuiDisplayUnits, value, StringComparison.OrdinalIgnoreCase) && !this.VariableElement.Owner.IsUomSetByUser) || !string.Equals(this.VariableElement.Owner.GuiDisplayUnits, value, StringComparison.OrdinalIgnoreCase))
                    {
                        this.VariableElement.Owner.GuiDisplayUnits = value;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the array index.
        /// </summary>
        [DependsOn(nameof(VariableElement.Index))]
        public int Index => this.VariableElement.Index;

        /// <summary>
        /// Gets the description of the variable.
        /// </summary>
        [DependsOn(nameof(VariableElement.Owner.Description))]
        public string Description
        {
            get
            {
                return this.VariableElement.Owner.Description;
            }

            // The setter is left empty so the binding can be two-way while the owner's description
            // stays unchanged.
            set { }
        }

        /// <summary>
        /// Gets the sequence number of the group.
        /// </summary>
        public int ModelGroupSequenceId => this.VariableElement?.Owner?.GroupObject?.SequenceId ?? int.MaxValue;

        /// <summary>
        /// Gets the description of the group.
        /// </summary>
        public string ModelGroupDescription => this.VariableElement?.Owner?.GroupObject?.Description ?? string.Empty;

        /// <summary>
        /// Gets a value indicating whether the group is expanded by default.
        /// </summary>
        public bool GroupIsExpandedByDefault => this.VariableElement?.Owner?.GroupObject?.IsExpandedByDefault ?? false;

        /// <summary>
        /// Gets a value indicating whether this is change required.
        /// </summary>
        [DependsOn(nameof(VariableElement.Owner.IsChangeRequired))]
        public bool IsChangeRequired => this.VariableElement.Owner.IsChangeRequired;

        /// <summary>
        /// Gets the type of the variable.
        /// </summary>
        [DependsOn(nameof(VariableElement.Owner.ServerVarType))]
        public string VarType => this.VariableElement.Owner.ServerVarType;

        /// <summary>
        /// Gets the DefaultValue to send it to Detail Specification value field when user selects the 'Apply Default' context menu option on right click in grid.
        /// </summary>
        [DependsOn(nameof(VariableElement.Owner.GuiDisplayUnits), nameof(VariableElement.Owner.InternalUnit), nameof(VariableElement.Owner.GuiVarType), nameof(VariableElement.Owner.DefaultValue))]
        public double DefaultValue
        {
            get
            {
                return this.VariableElement.Owner.UomConverter().Convert(this.VariableElement.Owner.GuiDisplayUnits, this.VariableElement.Owner.InternalUnit, this.VariableElement.Owner.GuiVarType, this.VariableElement.Owner.DefaultValue);
            }
        }

        /// <summary>
        /// Gets or sets the min value of the variable.
        /// </summary>
        [DependsOn(nameof(VariableElement.Owner.GuiDisplayUnits), nameof(VariableElement.Owner.InternalUnit), nameof(VariableElement.Owner.GuiVarType), nameof(VariableElement.Owner.MinValue))]
        public double? MinValue
        {
            get
            {
                return this.VariableElement.Owner.UomConverter().Convert(this.VariableElement.Owner.GuiDisplayUnits, this.VariableElement.Owner.InternalUnit, this.VariableElement.Owner.GuiVarType, this.VariableElement.Owner.MinValue);
            }

            set
            {
                if (this.VariableElement.Owner.IsConnectorVariable)
                {
                    return;
                }

                this.VariableElement.Owner.GuiSetMinValue(value);
            }
        }

        /// <summary>
        /// Gets or sets the max value of the variable.
        /// </summary>
        [DependsOn(nameof(VariableElement.Owner.GuiDisplayUnits), nameof(VariableElement.Owner.InternalUnit), nameof(VariableElement.Owner.GuiVarType), nameof(VariableElement.Owner.MaxValue))]
        public double? MaxValue
        {
            get
            {
                return this.VariableElement.Owner.UomConverter().Convert(this.VariableElement.Owner.GuiDisplayUnits, this.VariableElement.Owner.InternalUnit, this.VariableElement.Owner.GuiVarType, this.VariableElement.Owner.MaxValue);
            }

            set
            {
                if (this.VariableElement.Owner.IsConnectorVariable)
                {
                    return;
                }

                this.VariableElement.Owner.GuiSetMaxValue(value);
            }
        }

        /// <summary>
        /// Get or Set value of the variable based on different conversion factors.
        /// </summary>
        [DependsOn(nameof(VariableElement.Owner.GuiDisplayUnits), nameof(VariableElement.Owner.InternalUnit), nameof(VariableElement.Owner.GuiVarType), nameof(VariableElement.Owner.GuiValue))]
        public string Value
        {
            get
            {
                // With no GUI units but a known internal unit, the raw value is shown in invariant
                // format without conversion. Otherwise it is converted from internal to display
                // units.
                return string.IsNullOrEmpty(this.VariableElement.Owner.GuiDisplayUnits) && !string.IsNullOrEmpty(this.VariableElement.Owner.InternalUnit)
                    ? this.VariableElement.GuiValue.ToString(CultureInfo.InvariantCulture)
                    : this.VariableElement.Owner.UomConverter().Convert(this.VariableElement.Owner.GuiDisplayUnits, this.VariableElement.Owner.InternalUnit, this.VariableElement.Owner.GuiVarType, this.VariableElement.GuiValue).ConvertType<string>();
            }

            set
            {
                if (this.VariableElement.Owner.IsConnectorVariable)
                {
                    return;
                }

                // Clearing the text resets this element to its default through the main flowsheet,
                // using FullName, which is the same as PrimaryKey.
                if (string.IsNullOrWhiteSpace(value))
                {
                    this.VariableElement.Sim.MainFlowsheet.ResetValuesToDefaultForVarAndParams(new[] { this.FullName });
                    return;
                }

                if (!new VariableValueValidationRule().Validate(value, null).IsValid)
                {
                    return;
                }

                // The conversion direction here is the reverse of the getter: display units back
                // to internal units before the value is stored.
                value = this.VariableElement.Owner.UomConverter().Convert(this.VariableElement.Owner.InternalUnit, this.VariableElement.Owner.GuiDisplayUnits, this.VariableElement.Owner.GuiVarType, Convert.ToDouble(value, CultureInfo.InvariantCulture)).ConvertType<string>();
                if (this.VariableElement.Owner.IsCompList)
                {
                    // Comp-list elements are addressed by name and other arrays by a one-based
                    // index, the same as in Name and PrimaryKey.
                    this.VariableElement.Owner.VariableElementGuiSetValue(Convert.ToDouble(value, CultureInfo.InvariantCulture), this.VariableElement.Name, true);
                }
                else
                {
                    this.VariableElement.Owner.VariableElementGuiSetValue(Convert.ToDouble(value, CultureInfo.InvariantCulture), this.VariableElement.Index + 1, true);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this variable is SetByUser and updating the findings properties.
        /// </summary>
        [DependsOn(nameof(VariableElement.IsSetByUser))]
        public bool IsSetByUser
        {
            get
            {
                return this.VariableElement.IsSetByUser;
            }

            set
            {
                if (this.VariableElement.Owner.IsConnectorVariable)
                {
                    return;
                }

                // This only acts when the flag actually changes. Setting it to true writes back
                // the current value. Setting it to false writes the default, and in both cases the
                // value is run through the unit conversion first.
                if (this.VariableElement.IsSetByUser != value)
                {
                    string stringValue = (value ? this.VariableElement.Owner.UomConverter().Convert(this.VariableElement.Owner.InternalUnit, this.VariableElement.Owner.GuiDisplayUnits, this.VariableElement.Owner.GuiVarType, Convert.ToDouble(this.Value, CultureInfo.InvariantCulture)).ConvertType<string>() : (this.VariableElement.Owner.UomConverter().Convert(this.VariableElement.Owner.InternalUnit, this.VariableElement.Owner.GuiDisplayUnits, this.VariableElement.Owner.GuiVarType, Convert.ToDouble(this.DefaultValue, CultureInfo.InvariantCulture)).ConvertType<string>()));
                    if (this.VariableElement.Owner.IsCompList)
                    {
                        this.VariableElement.Owner.VariableElementGuiSetValue(Convert.ToDouble(stringValue, CultureInfo.InvariantCulture), this.VariableElement.Name, value);
                    }
                    else
                    {
                        this.VariableElement.Owner.VariableElementGuiSetValue(Convert.ToDouble(stringValue, CultureInfo.InvariantCulture), this.VariableElement.Index + 1, value);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the badge color.
        /// </summary>
        /// <value>
        /// The badge color.
        /// </value>
        [DependsOn(nameof(VariableElement.BadgeColor))]
        public BadgeColor BadgeColor => this.VariableElement.BadgeColor;

        /// <summary>
        /// Gets the fixed free tool tip.
        /// </summary>
        /// <value>
        /// The fixed free tool tip.
        /// </value>
        [DependsOn(nameof(VariableElement.BadgeTooltip))]
        public string BadgeTooltip => this.VariableElement.BadgeTooltip;

        /// <summary>
        /// Gets or sets a value indicating whether this instance is fixed.
        /// </summary>
        /// <value>
        ///   <c>true</c> if fixed; <c>false</c> if free.
        /// </value>
        [DependsOn(nameof(VariableElement.Fixed))]
        public bool Fixed
        {
            get
            {
                return this.VariableElement.Fixed;
            }

            set
            {
                // Addressing follows the same rule as Value: element name for comp lists,
                // otherwise a one-based index.
                if (this.VariableElement.Owner.IsCompList)
                {
                    this.VariableElement.Owner.VariableElementSetFixed(value, this.VariableElement.Name);
                }
                else
                {
                    this.VariableElement.Owner.VariableElementSetFixed(value, this.VariableElement.Index + 1);
                }
            }
        }

        /// <summary>
        /// Gets the SolvedStatus.
        /// </summary>
        /// <value>
        /// The Solved status of the variable.
        /// </value>
        [DependsOn(nameof(VariableElement.Fixed), nameof(VariableElement.SolvedStatus))]
        public string SolvedStatus
        {
            get
            {
                // Fixed elements always count as solved, whatever reason the solver reports.
                if (this.VariableElement.Fixed || this.VariableElement.SolvedStatus == CommonConstants.SolvedStatusReason.None)
                {
                    return "Solved";
                }

                // Only Both and StrongTear count as stale. Every other reason other than None
                // counts as not solved.
                if (this.VariableElement.SolvedStatus == CommonConstants.SolvedStatusReason.Both || this.VariableElement.SolvedStatus == CommonConstants.SolvedStatusReason.StrongTear)
                {
                    return "Stale";
                }
                else
                {
                    return "NotSolved";
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether variable is an orphan.
        /// </summary>
        /// <value>
        ///   <c>true</c> if orphan; otherwise, <c>false</c>.
        /// </value>
        [DependsOn(nameof(VariableElement.IsOrphan))]
        public bool IsOrphan => this.VariableElement.IsOrphan;

        /// <summary>
        /// Gets the model name.
        /// </summary>
        /// <value>
        /// Thre Owner model name.
        /// </value>
        [DependsOn(nameof(Name))]
        public string ModelName
        {
            get
            {
                // This is null when the owner is not an ISimObject or its owner is not an IModel.
                return (this.VariableElement.Owner as ISimObject)?.Owner is IModel model ? model.Name : null;
            }
        }

        /// <summary>
        /// Gets the variable fixfree tool tip.
        /// This is for <see cref="VariableElementViewModel"/>; <see cref="ParameterElementViewModel"/> doesn't get a ServerFixFreeToolTip.
        /// </summary>
        /// <value>
        /// The variable fixfree tool tip.
        /// </value>
        [DependsOn(nameof(VariableElement.ServerFixFreeToolTip))]
        public string ServerFixFreeToolTip => this.VariableElement.ServerFixFreeToolTip;

        /// <summary>
        /// Gets a value indicating whether variable ServerError is true.
        /// </summary>
        /// <value>
        ///   <c>true</c> if ServerError is true; otherwise, <c>false</c>.
        /// </value>
        [DependsOn(nameof(VariableElement.ServerError))]
        public bool IsError => this.VariableElement.ServerError;

        /// <summary>
        /// Gets a value indicating whether variable SolvedStatus Not true.
        /// </summary>
        /// <value>
        /// True or False.
        /// </value>
        [DependsOn(nameof(VariableElement.SolvedStatus))]
        public bool IsNotSolved
        {
            get
            {
                // This differs from SolvedStatus: StrongTear counts as solved here, while
                // SolvedStatus reports it as "Stale".
                if (this.VariableElement.SolvedStatus == CommonConstants.SolvedStatusReason.None || this.VariableElement.SolvedStatus == CommonConstants.SolvedStatusReason.StrongTear)
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this variable can be able to set as fix
        /// </summary>
        [DependsOn(nameof(VariableElement.Fixable))]
        public bool Fixable => this.VariableElement.Fixable;

        /// <summary>
        /// Gets a value indicating whether this variable can be able to set as free
        /// </summary>
        [DependsOn(nameof(VariableElement.Freeable))]
        public bool Freeable => this.VariableElement.Freeable;

        /// <summary>
        /// Gets a value indicating whether this is CompList
        /// </summary>
        [DependsOn(nameof(VariableElement.Owner.IsCompList))]
        public bool IsSpecifiedRequired => this.VariableElement.Owner.IsCompList;

        /// <summary>
        /// Gets a reference to the variable element based on the host provided enumeration.
        /// </summary>
        public VariableElement VariableElement { get; }

        /// <summary>
        /// Gets a reference to the model's element instance
        /// </summary>
        [DependsOn(nameof(VariableElement.Owner))]
        public IModelElement AssociatedModelElement => this.VariableElement.Owner;

        /// <summary>
        /// Gets or sets the SequenceId of the group level.
        /// </summary>
        public int GroupSequenceId { get; set; }

        /// <summary>
        /// Gets a value indicating whether specification value is overridden or not.
        /// </summary>
        [DependsOn(nameof(VariableElement.IsSpecifiedOverridden))]
        public bool IsSpecifiedOverridden => this.VariableElement.IsSpecifiedOverridden;

        /// <summary>
        /// Gets a value indicating whether this variable is locked or not.
        /// </summary>
        [DependsOn(nameof(VariableElement.Owner.SpecificationLockInCurrentMode))]
        public CommonConstants.SpecificationLockOptions SpecificationLockInCurrentMode => this.VariableElement.Owner.SpecificationLockInCurrentMode;

        /// <summary>
        /// Gets a value indicating whether this variable element is IsSpecificationLockedAsLastOneInArray
        /// </summary>
        [DependsOn(nameof(VariableElement.IsSpecificationLockedAsLastOneInArray))]
        public bool IsSpecificationLockedAsLastOneInArray => this.VariableElement.IsSpecificationLockedAsLastOneInArray;

        /// <summary>
        /// Gets a value indicating whether the value is tracking the default.
        /// </summary>
        [DependsOn(nameof(VariableElement.IsTrackingDefault))]
        public bool IsTrackingDefault => this.VariableElement.IsTrackingDefault;

        /// <summary>
        /// Gets a value indicating whether to track global condition or not.
        /// </summary>
        [DependsOn(nameof(VariableElement.IsTrackingGlobal))]
        public bool IsTrackingGlobal => this.VariableElement.IsTrackingGlobal;

        /// <summary>
        /// Gets a value indicating whether this instance is tracking global on or off.
        /// </summary>
        [DependsOn(nameof(VariableElement.Owner.IsTrackingGlobalOff))]
        public bool IsTrackingGlobalOn
        {
            get
            {
                // This is true only when the owner tracks global and tracking is not switched off.
                return this.VariableElement.Owner.IsTrackingGlobal & !this.VariableElement.Owner.IsTrackingGlobalOff;
            }

            set
            {
                bool oldValue = this.IsTrackingGlobalOn;
            }
        }

        /// <summary>
        /// Gets the tracking global badge tooltip.
        /// </summary>
        public string TrackingGlobalBadgeTooltip
        {
            get
            {
                if (this.IsTrackingGlobalOn)
                {
                    return StringResources.TrackingGlobalVarBadgeTooltip;
                }
                else
                {
                    return this.BadgeTooltip;
                }
            }
        }

        /// <summary>
        /// Gets the is tracking global tool tip.
        /// </summary>
        public string IsTrackingGlobalToolTip => this.IsTrackingGlobalOn ? StringResources.IsTrackingGlobalOnElem : StringResources.IsTrackingGlobalOffElem;

        /// <summary>
        /// Gets a value indicating whether value is out of range which is set by the user
        /// </summary>
        [DependsOn(nameof(VariableElement.IsValueOutOfRange))]
        public bool IsValueOutOfRange => this.VariableElement.IsValueOutOfRange;

        /// <summary>
        /// Gets a value indicating whether this instance is value confirmation required.
        /// </summary>
        [DependsOn(nameof(VariableElement.IsValueConfirmationRequired))]
        public bool IsValueConfirmationRequired => this.VariableElement.IsValueConfirmationRequired;

        /// <summary>
        /// Gets a value indicating whether this is variable from main flowsheet
        /// </summary>
        [DependsOn(nameof(VariableElement.Owner.IsFlowsheetVariable))]
        public bool IsFlowsheetVariable => this.VariableElement.Owner.IsFlowsheetVariable;

        /// <summary>
        /// Gets the specification tooltip.
        /// </summary>
        public string SpecificationTooltip
        {
            get
            {
                return TooltipHelper.GetSpecificationTooltip(this.VariableElement.ServerError, this.Fixed, this.IsSpecifiedOverridden, false, this.IsOrphan, this.VariableElement.Owner.SpecificationFromTypeInCurrentMode, this.VariableElement.Owner.SpecificationLockInCurrentMode);
            }
        }

        /// <summary>
        /// Gets the information about the spec set.
        /// </summary>
        public NotifyTaskCompletion<string> SpecSetInfo => this.GetNotifyTaskCompletion();

        /// <summary>
        /// Gets the notify task completion for update when the spec set collection gets updated.
        /// </summary>        
        private NotifyTaskCompletion<string> GetNotifyTaskCompletion()
        {
            // Each read of SpecSetInfo starts a new lookup. When the lookup completes, the result
            // is stored on the UI context through LastSpecSetInfo, which raises its own change
            // notification.
            var taskCompletion = TooltipHelper.GetSpecSetInfo(this.VariableElement.Sim.MainFlowsheet, this.IsSpecifiedOverridden, this.VariableElement.SpecSet);
            // Reading a.Result rethrows if the lookup faulted, so a failed lookup never updates
            // LastSpecSetInfo.
            taskCompletion.ContinueWith(a => { this.LastSpecSetInfo = a.Result; }, TaskScheduler.FromCurrentSynchronizationContext());
            return new NotifyTaskCompletion<string>(taskCompletion);
        }

        /// <summary>
        /// Gets or sets the additional specification info.
        /// </summary>
        public string LastSpecSetInfo
        {
            get
            {
                // The stored spec-set text is appended after the current specification tooltip, so
                // the tooltip part is always recomputed when this is read.
                return this.SpecificationTooltip + this.lastSpecSetInfo;
            }

            set
            {
                this.lastSpecSetInfo = value;
                this.OnPropertyChanged(nameof(this.LastSpecSetInfo));
            }
        }
        
        /// <summary>
        /// Gets the SetByUserInfo ToolTip.
        /// </summary>
        public static string SetByUserBadgeToolTip => StringResources.SetByUserToolTip;

        /// <summary>
        /// Gets the Solved badge tooltip.
        /// </summary>
        public static string SolvedBadgeToolTip => StringResources.SolvedBadgeToolTipMessage;
        
        /// <summary>
        /// Gets or sets a value indicating whether unit can be editable always.
        /// </summary>
        public bool AllowUomEdit
        {
            get
            {
                return this.allowUomEdit;
            }

            set
            {
                this.allowUomEdit = true;
            }
        }

        /// <summary>
        /// Gets the ElementSequenceId used for the grouped index.
        /// </summary>
        public int ElementSequenceId { get; }

        /// <summary>
        /// Gets the sequence of the variable for sorting purposes.
        /// </summary>
        public override int SequenceId => this.sequenceId;
                
        /// <summary>
        /// Gets a value indicating whether [is connector variable].
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is connector variable; otherwise, <c>false</c>.
        /// </value>
        [DependsOn(nameof(VariableElement.Owner.IsConnectorVariable))]
        public bool IsConnectorVariable => this.VariableElement.Owner.IsConnectorVariable;

        /// <summary>
        /// Gets the trend variable name.
        /// </summary>
        /// <value>
        /// The trend variable name.
        /// </value>
        [DependsOn(nameof(Name), nameof(VariableElement.VariableElementName))]
        public string TrendVariableName => string.Format(CultureInfo.InvariantCulture, "{0}.{1}", this.VariableElement.Owner.Name, this.VariableElement.VariableElementName);

        /// <summary>
        /// Gets a value indicating whether this instance is parameter enumeration type.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is parameter enumeration type; otherwise, <c>false</c>.
        /// </value>
        public bool IsParameterEnumerationType { get; private set; }

        /// <summary>
        /// Gets the variable diagnostic type.
        /// </summary>
        /// <value>
        /// The type of the state derivative variable.
        /// </value>
        [DependsOn(nameof(VariableElement.Owner.VarTypeAttribute))]
        public string StateDerivativeVarType => this.VariableElement.Owner.VarTypeAttribute;

        /// <summary>
        /// Gets the variable element error type.
        /// </summary>
        /// <value>
        /// The variable element error type.
        /// </value>
        [DependsOn(nameof(VariableElement.IsValueOutOfRange), nameof(VariableElement.IsValueConfirmationRequired))]
        public override ModelErrorType ErrorType
        {
            get
            {
                ModelErrorType errorType = ModelErrorType.None;
                // Confirmation-required takes precedence over out-of-range when both are set.
                if (this.VariableElement.IsValueConfirmationRequired)
                {
                    errorType = ModelErrorType.RequiredNotSet;
                }
                else if (this.VariableElement.IsValueOutOfRange)
                {
                    errorType = ModelErrorType.OutOfRange;
                }

                return errorType;
            }
        }
        
        /// <summary>
        /// Gets the required badge tool tip.
        /// </summary>
        [DependsOn(nameof(VariableElement.Owner.IsInvariant))]
        public string RequiredBadgeToolTip => (this.VariableElement.Owner.IsInvariant ? StringResources.RequiredBadgeToolTipForInvariant : StringResources.RequiredBadgeToolTip) + Environment.NewLine + StringResources.ShiftClickToConfirm;

        /// <summary>
        /// Gets the range badge tool tip.
        /// </summary>
        [DependsOn(nameof(VariableElement.ErrorList))]
        public string RangeBadgeToolTip
        {
            get
            {
                var errorList = this.VariableElement.ErrorList;
                var precedenceErr = errorList?.CalculatePrecedenceError();
                // A range error from the error list wins first, then the server tooltip, then the
                // generic text.
                if (precedenceErr is ModelErrorType.OutOfRange)
                {
                    return errorList.GetErrorInfoAndToolTip(precedenceErr.Value).Tooltip;
                }

                if (!string.IsNullOrEmpty(this.VariableElement.Owner.ServerVarTooltip))
                {
                    return this.VariableElement.Owner.ServerVarTooltip;
                }

                return StringResources.RangeBadgeToolTip;
            }
        }
        
        /// <summary>
        /// Gets the default badge tool tip.
        /// </summary>
        public static string DefaultBadgeToolTip => StringResources.DefaultBadgeToolTipMessage;

        /// <summary>
        /// Gets or sets a value indicating whether this instance is removed.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is removed; otherwise, <c>false</c>.
        /// </value>
        public bool IsRemoved { get; set; }

        /// <summary>
        /// Gets a value indicating whether this instance is array variable element.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is array variable element; otherwise, <c>false</c>.
        /// </value>
        public static bool IsArrayVariableElement => true;

        /// <summary>
        /// Gets the variable attribute when present.
        /// </summary>
        public string Group => this.VariableElement?.Owner?.Group;

        /// <summary>
        /// Gets the fullName of the variable
        /// </summary>
        public string FullName => this.PrimaryKey;
        
        /// <summary>
        /// Gets a value indicating whether the Variable has Child Elements
        /// </summary>
        public bool HasChildElements => false;

        /// <summary>
        /// Gets the name of the spec set to display in the variable grid's Current Spec Set column.
        /// </summary>
        [DependsOn(nameof(VariableElement.SpecSet), nameof(VariableElement.IsSpecifiedOverridden))]
        public string SpecSetName
        {
            get
            {
                // Empty unless the specification is overridden. Otherwise this reads, for example,
                // "Set 2".
                if (!this.VariableElement.IsSpecifiedOverridden)
                {
                    return string.Empty;
                }

                return string.Format(CultureInfo.CurrentCulture, "Set {0}", this.VariableElement.SpecSet);
            }
        }

        /// <summary>
        /// Called when child properties gets removed to unsubscribe the events in handlers
        /// </summary>
        public override void RemoveHandlers()
        {
            // This undoes the constructor's subscriptions so the model no longer holds this view
            // model through its event handlers.
            this.UnSubscribeChangeEvents();
            this.monitoringService.GenericUnsubscribeIDataPoints(this.VariableElement);
            base.RemoveHandlers();
        }

        /// <summary>
        /// Subscribes the change event associated with the current instance. 
        /// </summary>
        private void SubscribeChangeEvents()
        {
            this.VariableElement.Owner.PropertyChanged += this.VariablePropertyChanged;
            this.VariableElement.PropertyChanged += this.VariableElementPropertyChanged;
        }

        /// <summary>
        /// Unsubscribes the change event associated with the current instance.
        /// </summary>
        private void UnSubscribeChangeEvents()
        {
            this.VariableElement.Owner.PropertyChanged -= this.VariablePropertyChanged;
            this.VariableElement.PropertyChanged -= this.VariableElementPropertyChanged;
        }

        /// <summary>
        /// Event raised upon property change of owner 
        /// </summary>
        private void VariablePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // On an owner rename this rebuilds Name with the same label the constructor builds.
            if (string.Equals(e.PropertyName, nameof(this.Name), StringComparison.OrdinalIgnoreCase))
            {
                this.Name = this.VariableElement.VariableElementName;
            }

            // Owner property names are relayed through the shared mapping tables to the dependent
            // properties and methods.
            this.MappedPropertyChanged(PropertiesMapping, e);
            this.MappedMethodInvoke(MethodsMapping, e);
        }
        
        /// <summary>
        /// Called on VariableElement notification when property changes.
        /// </summary>
        /// <param name="sender">The Sender is the SimObject.</param>
        /// <param name="e">The PropertyChanged EventArgs.</param>
        private void VariableElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Element-level changes use the same tables, because DependsOn names both element and
            // owner properties.
            this.MappedPropertyChanged(PropertiesMapping, e); // calls for VariableElement
            this.MappedMethodInvoke(MethodsMapping, e); // calls for VariableElement
        }

        /// <summary>
        /// Raised when the accept button is clicked. This command applies the
        /// host supplied value in the variable element.
        /// </summary>
        /// <param name="parameter">Object which provides additional information about the command.</param>
        private void AcceptCurrentValue(object parameter)
        {
            // The element accepts its current value only when a Shift key is held, which matches
            // the shift-click hint in RequiredBadgeToolTip.
            if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
            {
                this.VariableElement.AcceptCurrentValue();
            }
        }

        /// <summary>
        /// Change to apply units information with default unit and unit collections.
        /// </summary>
        private void ApplyUnits()
        {
            // Rebuilt on every read of Units, so the list follows the owner's current variable
            // type. When no type matches, the collection keeps whatever it held from the last
            // successful match, which may be nothing.
            var types = this.ClientDataModel.AllVariableTypes.Where(variableType => string.Equals(variableType.VarType, this.VarType, StringComparison.OrdinalIgnoreCase));
            var variableTypes = types as VariableType[] ?? types.ToArray();
            if (variableTypes.Any())
            {
                // Clearing before refilling keeps the list from doubling on each read. The same
                // collection instance is kept, so bindings to it stay valid.
                this.units.Clear();
                foreach (var unit in variableTypes[0].Units)
                {
                    this.units.Add(unit);
                }

                // The default entry goes in at position 0 after the type's units are loaded. If
                // the type has units "kPa" and "bar" and the default resolves to "kPa", the list
                // reads "Default (kPa)", "kPa", "bar".
                if (this.VariableElement.Owner.DefaultUnit != null)
                {
                    var defaultUnit = BaseUomConverter.GetUOMDisplayName(this.VarType, this.VariableElement.Owner.DefaultUnit); 
                    this.units.Insert(0, $"Default ({defaultUnit})");
                }
            }
        }
    }
}
