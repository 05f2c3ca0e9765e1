using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Input;
using Ixvoto.Utilities;
using Ixvoto.Utilities.ViewModel;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Helpers;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Runtime;
using SimCentral.Client.ViewModel.Base;
using SimCentral.Client.ViewModel.Services;
using SimCentral.Client.ViewModel.Helpers;
using SimCentral.Client.ViewModel.Parameters;
using SimCentral.Client.Shared.Helpers;
using SimCentral.Client.Shared.Interfaces;
using static SimCentral.Client.DataServices.Helpers.CommonConstants;
namespace SimCentral.Client.ViewModel.ElevatedReference
{
    /// <summary>
    /// ElevatedReferenceViewModel
    /// </summary>
    public class ElevatedReferenceViewModel : ParameterTypeBase, IGridDataItem
    {
        private readonly IReferenceObject referenceObject;
        /// <summary>
        /// These four maps are built once per type from this class's DependsOn and CalculatedUsing
        /// attributes. They translate a model property name into the view-model properties to raise
        /// and the methods to invoke.
        /// </summary>
        private static readonly Dictionary<string, List<string>> PropertiesMapping = Ixvoto.Utilities.NotificationObjects.NotificationObjectMapper.GetPropertiesMapping<ElevatedReferenceViewModel>();
        private static readonly Dictionary<string, List<MethodInfo>> MethodsMapping = Ixvoto.Utilities.NotificationObjects.NotificationObjectMapper.GetMethodsMapping<ElevatedReferenceViewModel>();
        public static readonly Dictionary<string, List<string>> CalculatedPropertiesMapping = Ixvoto.Utilities.NotificationObjects.NotificationObjectMapper.GetCalculatedPropertiesMapping<ElevatedReferenceViewModel>();
        public static readonly Dictionary<string, List<MethodInfo>> CalculatedMethodsMapping = Ixvoto.Utilities.NotificationObjects.NotificationObjectMapper.GetCalculatedMethodsMapping<ElevatedReferenceViewModel>();
        private bool canShowFixed;
        private string specificationTooltip;

        /// <summary>
        /// ElevatedReferenceViewModel Ctr
        /// </summary>
        /// <param name="elevatedReference"></param>
        /// <param name="clientDataModel"></param>
        public ElevatedReferenceViewModel(IElevatedReference elevatedReference, IClientDataModel clientDataModel) : base(clientDataModel)
        {
            // referenceObject is cached from the elevated reference here, and all reference-object
            // handlers below are attached to this cached instance.
            ElevatedReference = elevatedReference;
            referenceObject = elevatedReference.ReferenceObject;
            GroupSequenceId = 3;
            ElementSequenceId = 0;
            AcceptCurrentValueCommand = new DelegateCommand(AcceptCurrentValue);
            // Direct model handlers are attached before the simulation-mode handlers, so every
            // mapped model change is forwarded from the start.
            InitializePropertyChanged();
            // This also sets canShowFixed from the current mode, which must happen before the
            // tooltip is built.
            SubscribeChangeEvents();
            // The tooltip is built once here, because the mapped refresh only runs when one of its
            // DependsOn properties changes later.
            UpdateSpecificationTooltip();
        }

        /// <summary>
        /// Accepts the current value
        /// </summary>
        public ICommand AcceptCurrentValueCommand { get; private set; }

        #region Badge Tool Tip
        /// <summary>
        /// Invariant badge tooltip
        /// </summary>
        public string RangeBadgeToolTip
        {
            get
            {
                // A model-supplied badge tooltip takes priority over the generic range message.
                if (!string.IsNullOrEmpty(BadgeTooltip))
                {
                    return BadgeTooltip;
                }
                else
                {
                    return StringResources.RangeBadgeToolTipMessage;
                }
            }
        }

        /// <summary>
        /// Gives the default badge tooltip
        /// </summary>

        public static string DefaultBadgeToolTip { get { return StringResources.DefaultBadgeToolTipMessage; } }

        /// <summary>
        /// Gives the set by user badge tooltip
        /// </summary>
        public static string SetByUserBadgeToolTip { get { return StringResources.SetByUserToolTip; } }

        /// <summary>
        /// Gives the solved badge tooltip
        /// </summary>
        public static string SolvedBadgeToolTip { get { return StringResources.SolvedBadgeToolTipMessage; } }

        /// <summary>
        /// A variable's required badge tooltip.
        /// </summary>
        [Ixvoto.Utilities.NotificationObjects.DependsOn(nameof(InvariantType))]
        public string RequiredBadgeToolTip
        {
            get
            {
                string tooltip;
                // Every branch appends the shift-click hint, because AcceptCurrentValue only acts
                // when Shift is held.
                switch (referenceObject.InvariantType)
                {
                    case InvariantType.Invariant:
                        tooltip = StringResources.RequiredBadgeToolTipForInvariant + Environment.NewLine +
                            StringResources.ShiftClickToConfirm;
                        break;
                    case InvariantType.Revertible:
                        tooltip = StringResources.RequiredBadgeToolTipForRevertible + Environment.NewLine +
                            StringResources.ShiftClickToConfirm;
                        break;
                    default:
                        tooltip = StringResources.RequiredBadgeToolTip + Environment.NewLine +
                            StringResources.ShiftClickToConfirm;
                        break;
                }
                return tooltip;
            }
        }

        #endregion

        #region Groupable Implementation
        /// <summary>
        /// GroupSequenceID
        /// </summary>
        [Ixvoto.Utilities.NotificationObjects.DependsOn(nameof(IGroupable.ModelGroupSequenceId))]
        public override int ModelGroupSequenceId
        {
            get { return ElevatedReference.ModelGroupSequenceId; }
        }

        /// <summary>
        /// GroupDescription
        /// </summary>
        [Ixvoto.Utilities.NotificationObjects.DependsOn(nameof(IGroupable.ModelGroupDescription))]
        public override string ModelGroupDescription
        {
            get { return ElevatedReference.ModelGroupDescription; }
        }

        /// <summary>
        /// Group is expanded by default
        /// </summary>
        [Ixvoto.Utilities.NotificationObjects.DependsOn(nameof(IGroupable.GroupIsExpandedByDefault))]
        public override bool GroupIsExpandedByDefault
        {
            get
            {
                // The group is forced open whenever the row shows an error or change-state badge,
                // so the row cannot stay hidden inside a collapsed group.
                return ElevatedReference.GroupIsExpandedByDefault || BadgeColor == BadgeColor.Error || BadgeColor == BadgeColor.ChangeState;
            }
        }

        /// <summary>
        /// Group
        /// </summary>
        [Ixvoto.Utilities.NotificationObjects.DependsOn(nameof(IGroupable.Group))]
        public override string Group
        {
            get { return ElevatedReference.Group; }
        }

        /// <summary>
        /// Group
        /// </summary>
        protected override IGroup GroupObject
        {
            get { return null; }
        }
        #endregion

        #region GenericGridItem Implementation

        /// <summary>
        /// GroupSeqId
        /// </summary>
        public int GroupSequenceId { get; set; }

        /// <summary>
        /// ElevatedReference
        /// </summary>
        public IElevatedReference ElevatedReference { get; }

        /// <summary>
        /// SolvedStatus
        /// </summary>
        [Ixvoto.Utilities.NotificationObjects.DependsOn(nameof(IDataReference.SolvedStatus), nameof(IDataReference.ServerFixed))]
        public string SolvedStatus
        {
            get
            {
                // The result is a state name such as "Solved" or "Stale" that the view binds to.
                // It falls back to "NotSolved" for any reason not listed below.
                var stateClass = "NotSolved";
                // A fixed value, or one whose status is NotApplicable, counts as solved even if
                // the status is also stale or orphan. That is why this test comes first.
                if (ElevatedReference.SolvedStatus == SolvedStatusReason.NotApplicable || ElevatedReference.ServerFixed)
                {
                    stateClass = "Solved";
                }
                else if (ElevatedReference.SolvedStatus == SolvedStatusReason.Stale)
                {
                    stateClass = "Stale";
                }
                else if (ElevatedReference.SolvedStatus == SolvedStatusReason.Orphan)
                {
                    stateClass = "Orphan";
                }
                return stateClass;
            }
        }

        /// <summary>
        /// Is Specified Overridden
        /// </summary>
        [Ixvoto.Utilities.NotificationObjects.DependsOn(nameof(IReferenceObject.IsSpecifiedOverridden))]
        public bool IsSpecifiedOverridden
        {
            get { return referenceObject.IsSpecifiedOverridden; }
        }

        /// <summary>
        /// Whether current Elevated Reference is error or not
        /// </summary>
        [Ixvoto.Utilities.NotificationObjects.DependsOn(nameof(IDataReference.IsError))]
        public bool IsError
        {
            get { return ElevatedReference.IsError; }
        }

        /// <summary>
        /// Whether the current reference is a Flowsheet Variable
        /// </summary>
        [Ixvoto.Utilities.NotificationObjects.DependsOn(nameof(IReferenceObject.IsFlowsheetVariable))]
        public bool IsFlowsheetVariable
        {
            get { return referenceObject.IsFlowsheetVariable; }
        }

        /// <summary>
        /// Indicates whether the current Elevated Reference is orphan or not
        /// </summary>
        [Ixvoto.Utilities.NotificationObjects.DependsOn(nameof(IElevatedReference.IsOrphan))]
        public bool IsOrphan
        {
            get { return ElevatedReference.IsOrphan; }
        }

        /// <summary>
        /// Specification Lock
        /// </summary>
        [Ixvoto.Utilities.NotificationObjects.DependsOn(nameof(IReferenceObject.SpecificationLockInCurrentMode))]
        public SpecificationLockOptions SpecificationLockInCurrentMode
        {
            get { return referenceObject.SpecificationLockInCurrentMode; }
        }

        /// <summary>
        /// IsArrayVariableElement
        /// </summary>
        public static bool IsArrayVariableElement
        {
            get { return false; }
        }

        /// <summary>
        /// Indicates whether the current array index is locked or not as last one in the Array
        /// </summary>
        [Ixvoto.Utilities.NotificationObjects.DependsOn(nameof(IReferenceObject.IsSpecificationLockedAsLastOneInArray))]
        public bool IsSpecificationLockedAsLastOneInArray
        {
            get { return referenceObject.IsSpecificationLockedAsLastOneInArray; }
        }

        /// <summary>
        /// IsScalar
        /// </summary>
        [Ixvoto.Utilities.NotificationObjects.DependsOn(nameof(IReferenceObject.IsScalar))]
        public bool IsScalar
        {
            get { return referenceObject.IsScalar; }
        }

        /// <summary>
        /// Indicates whether the current variable is a required variable.
        /// </summary>
        [Ixvoto.Utilities.NotificationObjects.DependsOn(nameof(IElevatedReference.VariableEngType))]
        [Ixvoto.Utilities.NotificationObjects.CalculatedUsing(nameof(CanShowFixed))]
        public bool IsSpecifiedRequired
        {
            get
            {
                // This is false whenever the Fixed column is hidden, so the required badge never
                // shows for a fixed value the user cannot see.
                return CanShowFixed && ElevatedReference.VariableEngType == EngineeringType.Fixed;
            }
        }

        /// <summary>
        /// Indicates whether the variable is a connector variable.
        /// </summary>
        [Ixvoto.Utilities.NotificationObjects.DependsOn(nameof(IReferenceObject.IsConnectorVariable))]
        public bool IsConnectorVariable
        {
            get { return referenceObject.IsConnectorVariable; }
        }

        /// <summary>
        /// Indicates whether the fixed should be visible
        /// </summary>
        public bool CanShowFixed
        {
            // Connector variables never show Fixed, whatever the simulation mode computed.
            get { return canShowFixed && !IsConnectorVariable; }
            set
            {
                // The change is raised only when the stored flag actually changes, so repeated
                // mode notifications do not cause extra refreshes.
                if (canShowFixed != value)
                {
                    canShowFixed = value;
                    OnPropertyChanged(nameof(CanShowFixed));
                }
            }
        }

        /// <summary>
        /// A bool property to indicate whether the Variable is fixed for its solution or not.
        /// </summary>
        [Ixvoto.Utilities.NotificationObjects.DependsOn(nameof(IDataReference.ServerFixed))]
        public bool Fixed
        {
            get
            {
                return ElevatedReference.ServerFixed;
            }
            set
            {
                // Only a real change is sent to the model. The getter keeps showing ServerFixed
                // until the model reports the new value back through ServerFixed.
                if (ElevatedReference.ServerFixed != value)
                {
                    var attributes = new Dictionary<string, bool> { { nameof(Fixed), value } };
                    ElevatedReference.UpdateReferenceObject(null, null, attributes);
                }
            }
        }

        /// <summary>
        /// Sets the Specification tooltip.
        /// </summary>
        public string SpecificationTooltip
        {
            get
            {
                return specificationTooltip;
            }
            set
            {
                specificationTooltip = value;
                OnPropertyChanged(nameof(SpecificationTooltip));
                // BadgeTooltip is raised as well, because bindings that show the specification
                // state read it alongside this tooltip.
                OnPropertyChanged(nameof(BadgeTooltip));
            }
        }

        /// <summary>
        /// Indicates that the parameter or variable is global tracking or not.
        /// </summary>
        [Ixvoto.Utilities.NotificationObjects.DependsOn(nameof(IReferenceObject.IsTrackingGlobal))]
        public bool IsTrackingGlobal
        {
            get
            {
                return referenceObject.IsTrackingGlobal;
            }
        }

        /// <summary>
        /// Indicates that the parameter or variable is global tracking and all tracking references are not off or not.
        /// </summary>
        [Ixvoto.Utilities.NotificationObjects.DependsOn(nameof(IReferenceObject.IsTrackingGlobal), nameof(IReferenceObject.IsTrackingGlobalOff))]
        public bool IsTrackingGlobalOn
        {
            get
            {
                return referenceObject.IsTrackingGlobal && !referenceObject.IsTrackingGlobalOff;
            }
        }

        /// <summary>
        /// Indicates that the parameter or variable get its value based on global tracking or not.
        /// </summary>
        [Ixvoto.Utilities.NotificationObjects.DependsOn(nameof(IDataReference.ReferencesType))]
        [Ixvoto.Utilities.NotificationObjects.CalculatedUsing(nameof(BadgeTooltip), nameof(IsTrackingGlobalOn))]
        public string TrackingGlobalBadgeTooltip
        {
            get
            {
                // When global tracking is off, or has been turned off for all references, the
                // ordinary badge tooltip is shown instead.
                if (!IsTrackingGlobalOn)
                {
                    return BadgeTooltip;
                }
                else
                {
                    // The comparison is exact and case-sensitive. Any ReferencesType other than
                    // "Variable" gets the parameter wording.
                    return ElevatedReference.ReferencesType.Equals("Variable", StringComparison.Ordinal) ? StringResources.TrackingGlobalVarBadgeTooltip : StringResources.TrackingGlobalParamBadgeTooltip;
                }

            }
        }
        /// <summary>
        /// Updates the Specification tooltip.
        /// </summary>
        [Ixvoto.Utilities.NotificationObjects.DependsOn(
            nameof(IDataReference.SolvedStatus),
            nameof(IDataReference.ServerFixed),
            nameof(IElevatedReference.IsOrphan),
            nameof(IDataReference.IsError),
            nameof(IReferenceObject.IsSpecifiedOverridden),
            nameof(IReferenceObject.SpecificationLockInCurrentMode),
            nameof(IReferenceObject.SpecificationFromTypeInCurrentMode))]
        public void UpdateSpecificationTooltip()
        {
            // The constructor also calls this method, so it returns quietly when no reference
            // object is available.
            if (referenceObject != null)
            {
                SpecificationTooltip = TooltipHelper.GetSpecificationTooltip(ElevatedReference.IsError, ElevatedReference.ServerFixed,
                    referenceObject.IsSpecifiedOverridden, false, IsOrphan, referenceObject.SpecificationFromTypeInCurrentMode,
                    referenceObject.SpecificationLockInCurrentMode);
            }
        }

        /// <summary>
        /// Gets the name of the Variable.
        /// </summary>
        [Ixvoto.Utilities.NotificationObjects.DependsOn(nameof(IElevatedReference.ReferencedObjectPrimaryKey))]
        public string Name
        {
            get { return new PrimaryKey(this.ElevatedReference.ReferencedObjectPrimaryKey).GetPrimaryKeySuffix(1); }
        }

        /// <summary>
        /// Gets the model name of the Variable.
        /// </summary>
        [Ixvoto.Utilities.NotificationObjects.DependsOn(nameof(IElevatedReference.ReferencedObjectPrimaryKey))]
        public string ModelName
        {
            get { return new PrimaryKey(this.ElevatedReference.ReferencedObjectPrimaryKey).FirstName; }
        }

        /// <summary>
        /// Gets the Primary key of the Elevated Reference.
        /// </summary>
        [Ixvoto.Utilities.NotificationObjects.DependsOn(nameof(IElevatedReference.ReferencedObjectPrimaryKey))]
        public string ReferencedObjectPrimaryKey
        {
            get { return ElevatedReference.ReferencedObjectPrimaryKey; }
        }

        /// <summary>
        /// Description
        /// </summary>
        [Ixvoto.Utilities.NotificationObjects.DependsOn(nameof(IReferenceObject.Description))]
        public string Description
        {
            get { return referenceObject.Description; }
            set
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Value
        /// </summary>
        [Ixvoto.Utilities.NotificationObjects.DependsOn(nameof(IDataReference.ServerValue),
            "ObjectId", nameof(IReferenceObject.ServerObjectDisplayUnits),
            nameof(IReferenceObject.ServerObjectInternalUnits))]
        public string Value
        {
            get
            {
                // The value is converted to the current display units on every read. Changing
                // units changes the text shown without changing the stored quantity.
                return GetVariableValue();
            }
            set
            {
                // Update server when the value is not empty and also
                // incase of dimensionless update only when user edit/set value.
                if (IsValidUpdateToServer(value))
                {
                    DataReferenceHelper.UpdateReferenceObjectValue(ElevatedReference, value, DisplayUnits, true);
                }
            }
        }

        /// <summary>
        /// Checks whether the server updation is valid or not
        /// </summary>
        /// <param name="value">The current value</param>
        /// <returns>Whether value update is valid for server or not</returns>
        private bool IsValidUpdateToServer(string value)
        {
            // If the units are not empty or it is not dimensionless then we need to update on server.
            if (!string.IsNullOrEmpty(DisplayUnits) || ElevatedReference.VariableEngType != EngineeringType.String)
            {
                // For values with units or of a non-string engineering type, every edit is sent to
                // the model.
                return true;
            }

            // If it is dimensionless and we have trying to update different value but with source still as default then
            // we need to update the server so as to ensure value and source are correctly set.
            // If it is dimension less and value and unit are same, then we need not update since that will not change anything.
            return Value != null && (Value != value || !referenceObject.IsSetByUser);
        }

        /// <summary>
        /// DisplayUnits
        /// </summary>
        [Ixvoto.Utilities.NotificationObjects.DependsOn(nameof(IReferenceObject.ServerObjectDisplayUnits))]
        public override string DisplayUnits
        {
            get
            {
                return referenceObject.ServerObjectDisplayUnits;
            }
            set
            {
                // Edits go to the model rather than to a local field. The getter changes only
                // after the model raises ServerObjectDisplayUnits.
                SelectedUnitChanged(value);
            }
        }

        /// <summary>
        /// IsReadOnly
        /// </summary>
        public bool IsReadOnly { get { return false; } }

        /// <summary>
        /// AllowUomEdit
        /// </summary>
        public bool AllowUomEdit
        {
            get
            {
                // Fixed-type values always allow unit editing, whatever the reference object says.
                return ElevatedReference.VariableEngType == EngineeringType.Fixed || referenceObject.AllowUomEdit;
            }
        }

        /// <summary>
        /// Default Unit
        /// </summary>
        [Ixvoto.Utilities.NotificationObjects.DependsOn(nameof(IReferenceObject.DefaultUnit))]
        public string DefaultUnit
        {
            get
            {
                return referenceObject.DefaultUnit;
            }
        }

        /// <summary>
        /// Unit Collection associated with the ParameterType
        /// </summary>
        [Ixvoto.Utilities.NotificationObjects.DependsOn(nameof(IReferenceObject.ServerObjectType))]
        public override ObservableCollection<string> Units
        {
            get
            {
                // get all units associated with the variable
                var units = ClientDataModel.GetUnits(referenceObject.ServerObjectType);
                // insert the default unit at position 0 if default unit is specified
                if (null != DefaultUnit)
                {
                    // The first entry is a label such as "Default (m)" rather than a unit name.
                    // SelectedUnitChanged recognises it by the word "Default" and maps it back to
                    // DefaultUnit.
                    units?.Insert(0, string.Format(CultureInfo.InvariantCulture, "Default ({0})",
                        BaseUomConverter.GetUOMDisplayName(referenceObject.ServerObjectType, DefaultUnit)));
                }
                return units;
            }
        }

        /// <summary>
        /// BadgeColor
        /// </summary>
        [Ixvoto.Utilities.NotificationObjects.DependsOn(nameof(IElevatedReference.VariableEngType),
            nameof(IDataReference.BadgeColor), nameof(IDataReference.ServerValue), nameof(IReferenceObject.IsValueConfirmationRequired),
            nameof(IReferenceObject.IsValueOutOfRange), nameof(IReferenceObject.IsTrackingDefault), nameof(IReferenceObject.IsSetByUser))]
        public BadgeColor BadgeColor
        {
            get { return ElevatedReference.BadgeColor; }
        }

        /// <summary>
        /// Gets the Type of an error
        /// </summary>
        [Ixvoto.Utilities.NotificationObjects.DependsOn(nameof(IElevatedReference.ErrorList))]
        public override Ixvoto.Utilities.Errors.ModelErrorType ErrorType
        {
            get
            {
                var modelErrorType = Ixvoto.Utilities.Errors.ModelErrorType.None;
                // Only the first error in the list decides the type. An empty list gives None.
                if (ElevatedReference.ErrorList.Count > 0)
                {
                    modelErrorType = ElevatedReference.ErrorList.ElementAt(0).ErrorType;
                }
                return modelErrorType;
            }
        }

        /// <summary>
        /// Tooltip for the badge - The tooltip for the badge provides more information about the badge's state or
        /// direction for the user will enable what they might want to do.
        /// </summary>
        [Ixvoto.Utilities.NotificationObjects.DependsOn(nameof(IElevatedReference.BadgeTooltip), nameof(IReferenceObject.IsSetByUser),
            nameof(Fixed), nameof(IReferenceObject.IsValueConfirmationRequired), nameof(IReferenceObject.IsChangeRequired),
            nameof(IDataReference.SolvedStatus))]
        public string BadgeTooltip { get { return ElevatedReference.BadgeTooltip; } }

        /// <summary>
        /// isParameterReadOnly
        /// </summary>
        [Ixvoto.Utilities.NotificationObjects.DependsOn(nameof(IElevatedReference.VariableEngType),
            nameof(IReferenceObject.IsParameterReadOnly))]
        public bool IsParameterReadOnly { get { return ElevatedReference.VariableEngType == EngineeringType.String && referenceObject.IsParameterReadOnly; } }

        /// <summary>
        /// isParameterEnumerationType
        /// </summary>
        [Ixvoto.Utilities.NotificationObjects.DependsOn(nameof(IElevatedReference.VariableEngType),
            nameof(IReferenceObject.IsParameterEnumerationType))]
        public bool IsParameterEnumerationType { get { return ElevatedReference.VariableEngType == EngineeringType.String && referenceObject.IsParameterEnumerationType; } }

        /// <summary>
        /// ParameterEnumValues
        /// </summary>
        [Ixvoto.Utilities.NotificationObjects.DependsOn(nameof(IReferenceObject.ServerParameterEnumValues))]
        [Ixvoto.Utilities.NotificationObjects.CalculatedUsing(nameof(IsParameterEnumerationType))]
        public List<string> ParameterEnumValues
        {
            // The enumeration values arrive as one comma-separated string. For example, "Low,High"
            // becomes ["Low", "High"]. No trimming is done, so spaces after commas stay in the
            // items. The result is null when the value is not an enumeration.
            get { return IsParameterEnumerationType ? referenceObject.ServerParameterEnumValues.Split(',').ToList() : null; }
        }

        /// <summary>
        /// isParameterModelType
        /// </summary>
        [Ixvoto.Utilities.NotificationObjects.DependsOn(nameof(IElevatedReference.VariableEngType),
                nameof(IReferenceObject.IsParameterModelType))]
        public bool IsParameterModelType { get { return ElevatedReference.VariableEngType == EngineeringType.String && referenceObject.IsParameterModelType; } }

        /// <summary>
        /// Gets the value of the parameter.
        /// </summary>
        /// <param name="fullName">Model full name</param>
        /// <returns>parameter's value</returns>
        public override string GetParameterValue(out string fullName)
        {
            // The current display value is read as the model name for the lookup.
            string modelName = CommonUtilities.ConvertType<string>(Value);
            return ParameterHelper.GetParameterValue(out fullName, modelName, ElevatedReference.Owner.SimName);
        }

        /// <summary>
        /// Returns Model type
        /// </summary>
        /// <returns>Model type</returns>
        public override string GetFullModelType()
        {
            return referenceObject.OwnerModelType;
        }

        /// <summary>
        /// Gets a value indicating whether this instance is of ParameterFluidType.
        /// </summary>
        [Ixvoto.Utilities.NotificationObjects.DependsOn(
            nameof(IElevatedReference.VariableEngType),
            nameof(IReferenceObject.IsParameterFluidType))]
        public bool IsParameterFluidType
        { get { return ElevatedReference.VariableEngType == EngineeringType.String && referenceObject.IsParameterFluidType; } }

        /// <summary>
        /// Gets a value indicating whether this instance is of ParameterCurveType.
        /// </summary>
        [Ixvoto.Utilities.NotificationObjects.DependsOn(
            nameof(IElevatedReference.VariableEngType),
            nameof(IReferenceObject.IsParameterCurveType))]
        public bool IsParameterCurveType
        { get { return ElevatedReference.VariableEngType == EngineeringType.String && referenceObject.IsParameterCurveType; } }

        /// <summary>
        /// Gets a value indicating whether this instance is of ParameterStringType.
        /// </summary>
        [Ixvoto.Utilities.NotificationObjects.DependsOn(
            nameof(IElevatedReference.VariableEngType),
            nameof(IReferenceObject.IsParameterStringType))]
        public bool IsParameterStringType
        { get { return ElevatedReference.VariableEngType == EngineeringType.String && ElevatedReference.ReferenceObject.IsParameterStringType; } }

        /// <summary>
        /// Value change is required to complete solution.
        /// </summary>
        [Ixvoto.Utilities.NotificationObjects.DependsOn(nameof(IReferenceObject.IsChangeRequired))]
        public bool IsChangeRequired
        {
            get { return referenceObject.IsChangeRequired; }
        }

        /// <summary>
        /// Indicates whether the Elevated Reference is Favourite or not
        /// </summary>
        [Ixvoto.Utilities.NotificationObjects.DependsOn(nameof(IReferenceObject.IsFavorite))]
        public bool IsFavorite
        {
            get { return referenceObject.IsFavorite; }
            set
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        ///AssociatedModelElement
        /// </summary>
        [Ixvoto.Utilities.NotificationObjects.DependsOn(nameof(IElevatedReference.ReferencedObjectPrimaryKey))]
        public IModelElement AssociatedModelElement { get { return ElevatedReference; } }

        /// <summary>
        /// ElementSequenceId - for IGridDataItem
        /// </summary>
        public int ElementSequenceId { get; set; }

        /// <summary>
        /// SequenceId returns the sequence id in which it is defined for IGridDataItem
        /// </summary>
        public override int SequenceId => ElevatedReference.SequenceId;

        /// <summary>
        /// Original Primary key with Case name and the variable
        /// </summary>
        [Ixvoto.Utilities.NotificationObjects.DependsOn(nameof(IElevatedReference.ReferencedObjectPrimaryKey))]
        public string OriginalPrimaryKey
        {
            get
            {
                var caseName = ElevatedReference.Sim.MainFlowsheet.PrimaryKeyInfo.OriginalKey;
                // The result is the case name and the referenced key joined with a dot. For
                // example, case "Case1" and key "M1.T" give "Case1.M1.T".
                return string.Format(CultureInfo.InvariantCulture, "{0}.{1}", caseName, ElevatedReference.ReferencedObjectPrimaryKey);
            }
        }

        /// <summary>
        /// Submodel group the array element belongs to
        /// </summary>
        [Ixvoto.Utilities.NotificationObjects.DependsOn(nameof(IElevatedReference.ArraySubmodelGroupName))]
        public string ArraySubmodelGroupName
        {
            get { return ElevatedReference.ArraySubmodelGroupName; }
        }

        /// <summary>
        /// Gets the entire libraries list
        /// </summary>
        public override ObservableCollection<ILibrary> Libraries { get { return ElevatedReference.Sim.Libraries; } }

        /// <summary>
        /// Executes the SetFluidOrCurveTypeOrModelType Command
        /// </summary>
        /// <param name="value">model type</param>
        public override void ExecuteSetFluidOrCurveTypeOrModelType(object value)
        {
            var validationRule = new ParameterValueValidationRule { ParameterType = referenceObject.ServerObjectType };
            // Invalid values are dropped without any message. Nothing is sent to the model.
            if (validationRule.Validate(value, null).IsValid)
            {
                // An unchanged value is resent only while it is not set by the user, so that
                // selecting it explicitly marks it as user-set.
                if (!ElevatedReference.ServerValue.Equals(value) || !referenceObject.IsSetByUser)
                {
                    DataReferenceHelper.UpdateReferenceObjectValue(ElevatedReference, CommonUtilities.ConvertType<string>(value), null);
                }
            }
        }

        /// <summary>
        /// Accepts the current value.
        /// </summary>
        /// <param name="parameter">The parameters</param>
        private void AcceptCurrentValue(object parameter)
        {
            // The command only acts on a shift-click, matching the "shift click to confirm" text
            // in the required badge tooltip. It resends the current value in its current units to
            // confirm it.
            if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
            {
                DataReferenceHelper.UpdateReferenceObjectValue(ElevatedReference, Value, DisplayUnits, true);
            }
        }


        /// <summary>
        /// Subscribes the change events.
        /// </summary>
        private void SubscribeChangeEvents()
        {
            // The simulation must exist here because the mode and event handlers below depend on
            // it.
            AssertUtilities.IsNotNull(ElevatedReference.Sim);
            // The field is written directly because no view is bound yet, so no change
            // notification is needed.
            canShowFixed = CalculateCanShowFixed(ElevatedReference.Sim.CurrentSimulationMode);
            // These handlers use the weak event manager, so they must be removed through the same
            // manager in UnsubscribeChangeEvents.
            PropertyChangedEventManager.AddHandler(ElevatedReference.Sim, SimulationModePropertyChanged, "CurrentSimulationMode");
            PropertyChangedEventManager.AddHandler(ElevatedReference, ElevatedReferenceChanged, nameof(IDataReference.ServerValue));
        }

        /// <summary>
        /// Initialize Property Changed 
        /// </summary>
        private void InitializePropertyChanged()
        {
            // These are strong subscriptions, so the model keeps this view model alive until
            // UnsubscribeChangeEvents removes them.
            ElevatedReference.PropertyChanged += GenericModelPropertyChanged;
            referenceObject.PropertyChanged += GenericModelPropertyChanged;
            ElevatedReference.Sim.PropertyChanged += SimPropertyChanged;
        }

        /// <summary>
        /// Sim property changed
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">Property changed event objects</param>
        private void SimPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A display-unit change reported by the simulation is forwarded through the reference
            // object, so it reaches GenericModelPropertyChanged and refreshes Value, DisplayUnits
            // and the other mapped properties.
            if (e.PropertyName == nameof(IReferenceObject.ServerObjectDisplayUnits))
            {
                referenceObject.OnPropertyChanged(nameof(IReferenceObject.ServerObjectDisplayUnits));
            }
        }

        /// <summary>
        /// Clean up method.
        /// </summary>
        public override void CleanUp()
        {
            // Handlers are removed before the base cleanup runs, so no model event reaches a
            // half-cleaned instance.
            UnRegisterEvents();
            base.CleanUp();
        }

        /// <summary>
        /// Unregister events.
        /// </summary>
        public void UnRegisterEvents()
        {
            UnsubscribeChangeEvents();
            RemoveHandlers();
        }

        /// <summary>
        /// Unsubscribes the change events.
        /// </summary>
        private void UnsubscribeChangeEvents()
        {
            // Every subscription made in InitializePropertyChanged and SubscribeChangeEvents is
            // undone here, each through the same mechanism that added it.
            ElevatedReference.Sim.PropertyChanged -= SimPropertyChanged;
            referenceObject.PropertyChanged -= GenericModelPropertyChanged;
            ElevatedReference.PropertyChanged -= GenericModelPropertyChanged;
            PropertyChangedEventManager.RemoveHandler(ElevatedReference, ElevatedReferenceChanged, nameof(IDataReference.ServerValue));
            PropertyChangedEventManager.RemoveHandler(ElevatedReference.Sim, SimulationModePropertyChanged, "CurrentSimulationMode");
            // Once events are removed, the command is cleared so that the view can no longer start
            // a confirmation.
            AcceptCurrentValueCommand = null;
        }

        /// <summary>
        /// Generics the model property changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void GenericModelPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            // The single handler serves both the elevated reference and its reference object,
            // because the maps are keyed only by property name.
            MappedPropertyChanged(PropertiesMapping, args);
            MappedMethodInvoke(MethodsMapping, args);
        }

        /// <summary>
        /// Option for the View Model to be triggered about a change in value of another property.
        /// </summary>
        /// <param name="propertyName">The name of the property that is dependent on a list of properties.</param>
        protected override void CalculatedFrom(string propertyName)
        {
            // The calculated maps let one view-model property trigger others. For example, a
            // change to BadgeTooltip also refreshes TrackingGlobalBadgeTooltip.
            base.CalculatedFrom(CalculatedPropertiesMapping, CalculatedMethodsMapping, propertyName);
        }

        /// <summary>
        /// Get the value without type suffix
        /// </summary>
        /// <returns>Value</returns>
        private string GetVariableValue()
        {
            return DataReferenceHelper.GetConvertedValue(ElevatedReference, DisplayUnits);
        }

        /// <summary>
        /// On selection of a new unit from the units collection
        /// </summary>
        /// <param name="newDisplayUnit">New Unit</param>
        private void SelectedUnitChanged(string newDisplayUnit)
        {
            if (DisplayUnits != newDisplayUnit)
            {
                // Any entry containing "Default" means the unit follows the default. The label is
                // replaced by the real DefaultUnit and IsUomSetByUser is sent as false.
                var isUomSetByUser = !newDisplayUnit.Contains("Default");
                if (!isUomSetByUser)
                {
                    newDisplayUnit = referenceObject.DefaultUnit;
                }
                var referenceObjectStrings = new Dictionary<string, string> { { nameof(IReferenceObject.ServerDisplayUnits), newDisplayUnit } };
                var attributes = new Dictionary<string, bool> { { nameof(IReferenceObject.IsUomSetByUser), isUomSetByUser } };
                // The unit and its user-set flag are sent in one update, so the model never holds
                // one without the other.
                ElevatedReference.UpdateReferenceObject(referenceObjectStrings, null, attributes);
            }
        }

        /// <summary>
        /// Simulation model changed
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">Property changed event object</param>
        private void SimulationModePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateCanShowFixed();
            UpdateSpecificationTooltip();
        }

        /// <summary>
        /// Elevated Reference property changed
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">Property changed event object</param>
        private void ElevatedReferenceChanged(object sender, PropertyChangedEventArgs e)
        {
            // A ServerValue change alters the type name that ModelType, FluidType or CurveType
            // shows, so only the property matching this parameter's kind is raised.
            if (IsParameterModelType)
            {
                OnPropertyChanged(nameof(ModelType));
            }
            if (IsParameterFluidType)
            {
                OnPropertyChanged(nameof(FluidType));
            }
            if (IsParameterCurveType)
            {
                OnPropertyChanged(nameof(CurveType));
            }
        }

        /// <summary>
        /// Update CanShowFixed
        /// </summary>
        private void UpdateCanShowFixed()
        {
            // The public setter is used here, unlike in SubscribeChangeEvents, so that a mode
            // change notifies the view.
            CanShowFixed = CalculateCanShowFixed(ElevatedReference.Sim.CurrentSimulationMode);
        }

        /// <summary>
        /// Calculates CanShowFixed
        /// </summary>
        /// <param name="simulationMode"> CurrentSimulationMode </param>
        /// <returns></returns>
        private bool CalculateCanShowFixed(SimulationMode simulationMode)
        {
            // In Dynamic mode, State variables cannot show Fixed. Derivative variables never can,
            // in any mode.
            if (simulationMode == SimulationMode.Dynamic && referenceObject.VarTypeAttribute == "State")
            {
                return false;
            }
            return referenceObject.VarTypeAttribute != "Derivative";
        }

        /// <summary>
        /// Gets the Full Name of the Elevated Reference.
        /// </summary>
        public string FullName => OriginalPrimaryKey;

        /// <summary>
        /// Checks whether the element is array or not.
        /// </summary>
        public bool HasChildElements => !IsScalar;
        #endregion
    }
}
