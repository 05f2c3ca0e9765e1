using Ixvoto.Utilities;
using Ixvoto.Utilities.Errors;
using NextGenServices.Proxy.ISimSessionService;
using System;
using System.Globalization;
using System.Text;
using SimCentral.Client.DataServices.DataMarshaling;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.Helpers;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IDataAndIBrowse.Wrapper;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.EntityModel;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Runtime;

namespace SimCentral.Client.DataServices.DataModel
{
    /// <summary>
    /// An array element of a parameter, for example Owner[3]. It holds the value shown in the GUI,
    /// its display unit, its badge state and its error state, and it is filled from server entities
    /// through the Marshaler.
    /// </summary>
    public class ParameterElement : SimObjectElement, IParameterElement, IDataPointsEntity
    {
        // First precendence errors are in the IErrorInfo structure (which is currently pushed lower into
        // the object by the simulation engine itself).
        readonly IErrorInfoCollection errorList = new ErrorInfoCollection();

        // Second precendence errors are displayed as a badge, and depend on the first precedence error
        // Which is the highest precedence currently.
        // Default to NoErrorInfo, not null, because every badge calculation routine will check this
        // value before the structure has been correctly populated.
        IErrorInfo<ModelErrorType> secondPrecedenceErrorInfo = ErrorInfoCollection.NoErrorInfo;

        public IParameter Owner { get; private set; }

        object val;

        bool error;
        BadgeColor badgeColor;
        bool isSetByUser;
        bool isParameterReadOnly;
        string guiDisplayUnits;

        /// <summary>
        /// The base gets a null name. The display unit starts from the owner's, so later unit
        /// changes convert from that unit.
        /// </summary>
        public ParameterElement(IParameter owner, int index) : base(owner, null)
        {
            Owner = owner;
            Index = index;
            guiDisplayUnits = Owner.DisplayUnits;
        }

        public ParameterElement(IParameter owner, int index, string name) : this(owner, index)
        {
            Name = name;
        }

        public bool IsParameterEnumerationType
        {
            get => Owner.IsParameterEnumerationType;
            set
            {
                Owner.IsParameterEnumerationType = value;
                OnPropertyChanged(nameof(IsParameterEnumerationType));
            }
        }

        public string ServerParameterEnumValues
        {
            get => Owner.ServerParameterEnumValues;
            set
            {
                Owner.ServerParameterEnumValues = value;
                OnPropertyChanged(nameof(ServerParameterEnumValues));
            }
        }

        #region IElement Specific For Parameter
        public string ParameterElementName
        {
            get
            {
                // Component lists are keyed by element name. Other lists use a 1-based position,
                // so Index 0 gives "Owner[1]".
                return Owner.IsCompList
                    ? string.Format(CultureInfo.CurrentCulture, "{0}{1}{2}{3}", Owner.Name, "[", Name, "]")
                    : string.Format(CultureInfo.CurrentCulture, "{0}{1}{2}{3}", Owner.Name, "[", (Index + 1), "]");
            }
        }

        public string PrimaryKey
        {
            get
            {
                return Owner.IsCompList
                    ? string.Format(CultureInfo.CurrentCulture, "{0}{1}{2}{3}", Owner.PrimaryKey, "[", Name, "]")
                    : string.Format(CultureInfo.CurrentCulture, "{0}{1}{2}{3}", Owner.PrimaryKey, "[", (Index + 1), "]");
            }
        }

        // Support for ParameterValueInquiryAssist
        public IModelElement AssociatedModelElement => Owner;
        #endregion

        /// <summary>
        /// Call this function for the initial settings of set when user clicks the read action.
        /// </summary>
        /// <param name="value">Internal value</param>
        public void SetInternalValue(object value)
        {
            //Check if Param Value is number
            var convertToString = value.ConvertType<string>();
            // The value is converted only when it reads as text and both units are known.
            // Otherwise it is stored unchanged, with no conversion.
            if (!string.IsNullOrEmpty(convertToString) &&
                !string.IsNullOrEmpty(Owner.InternalUnit) &&
                !string.IsNullOrEmpty(Owner.DisplayUnits))
            {
                // The value is converted from the owner's internal unit to its display unit. It is
                // then stored as invariant-culture text, so the decimal separator does not depend
                // on the user's locale.
                GuiValue = Owner.UomConverter().Convert(Owner.DisplayUnits, Owner.InternalUnit, Owner.ServerParameterType, convertToString.ConvertType<double>()).ToString(CultureInfo.InvariantCulture).ConvertType<string>();
            }
            else
            {
                GuiValue = value;
            }
        }

        /// <summary>
        /// This is what is usually displayed on the Gui.  Usually this is actually being displayed with a converter.
        /// </summary>
        public object GuiValue
        {
            get => val;
            set
            {
                // Value and DefaultValue are raised together with GuiValue, so bindings to those
                // names refresh when the element value changes.
                if (SetProperty(ref val, value))
                {
                    OnPropertyChanged("Value");
                    OnPropertyChanged("DefaultValue");
                }
            }
        }

        /// <summary>
        /// This is what is usually displayed on the Gui.
        /// </summary>
        public string GuiDisplayUnits
        {
            get => guiDisplayUnits;
            set
            {
                if (guiDisplayUnits != value)
                {
                    // The current value is converted from the old unit to the new one before the
                    // field changes. The field still holds the old unit at this point, so the
                    // assignment below must come after the conversion. With no value, no internal
                    // unit or no previous unit, only the unit changes.
                    if (val != null && !string.IsNullOrEmpty(Owner.InternalUnit) && !string.IsNullOrEmpty(guiDisplayUnits))
                    {
                        GuiValue = Owner.UomConverter().Convert(value, guiDisplayUnits, Owner.ServerParameterType, val.ConvertType<double>()).ToString(CultureInfo.InvariantCulture);
                    }

                    guiDisplayUnits = value;

                }
            }
        }

        /// <summary>
        /// Element index
        /// </summary>
        public int Index { get; set; }

        #region Badge Related
        public BadgeColor BadgeColor
        {
            get => badgeColor;
            set
            {
                // Raising BadgeColor also refreshes every property derived from the badge, on this
                // element and on the owner. Without this, owner-level badges would go stale.
                if (SetProperty(ref badgeColor, value))
                {
                    OnPropertyChanged("IsValueOutOfRange");
                    OnPropertyChanged("BadgeTooltip");
                    Owner.OnPropertyChanged("IsValueOutOfRange");
                    Owner.OnPropertyChanged("BadgeTooltip");
                    OnPropertyChanged("ErrorType");
                    Owner.OnPropertyChanged("ErrorType");
                    OnPropertyChanged("IsValueConfirmationRequired");
                    OnPropertyChanged("RequiredBadgeColor");
                    OnPropertyChanged("SetByUserBadgeColor");
                    OnPropertyChanged("IsTrackingDefault");
                }
            }
        }

        /// <summary>
        /// Replacing FaultedProperty
        /// </summary>
        public Boolean ServerError
        {
            get
            {
                return (error);
            }
            set
            {
                SetProperty(ref error, value);
            }
        }

        /// <summary>
        /// This is saying hey I am not trusted
        /// </summary>
        public IErrorInfoCollection ErrorList => errorList;


        /// <summary>
        /// This is saying hey I am important
        /// </summary>
        public IErrorInfo<ModelErrorType> SecondPrecedenceErrorInfo
        {
            get { return secondPrecedenceErrorInfo; }
            set
            {
                SetProperty(ref secondPrecedenceErrorInfo, value);
            }
        }

        /// <summary>
        /// Indicates whether parameter is Read-Only I.E. Solution or Results Parameter
        /// </summary>
        [MarshalKey]
        public bool IsParameterReadOnly
        {
            get => isParameterReadOnly;
            set => SetProperty(ref isParameterReadOnly, value);
        }


        /// <summary>
        /// Indicates whether global parameter was set explicitly by the user or is the defaultValue.
        /// </summary>
        [MarshalKey]
        public bool IsSetByUser
        {
            get => isSetByUser;
            set
            {
                SetProperty(ref isSetByUser, value);
                // BadgeColor is raised even when the flag did not change.
                OnPropertyChanged(nameof(BadgeColor)); // Necessary for entity subscription processing.
                Owner.OnPropertyChanged(nameof(BadgeColor)); // Necessary to refresh the element in the solution entity badge
            }
        }

        #endregion

        #region IDataPointsEntity Implementation
        public long ObjectKey
        {
            get;
            set;
        }

        /// <summary>
        /// Subscriptions are matched by element name within the owner.
        /// </summary>
        public override void UnSubscribeIDataPoints()
        {
            Sim.ContainerMonitoring.DataModelAttributes.UnsubscribeDeletedSimObjectItemsByName(Name, Owner);
        }

        public override void SubscribeIDataPoints()
        {
            // The element subscribes to badge colour, error and value for this array item. It then
            // asks the monitor to start watching.
            Sim.ContainerMonitoring.DataModelAttributes.SubscribeObjectValuesForArrays(ObjectKey, Owner, Owner.EngType, Name, IDataKey.BadgeColor, false);
            Sim.ContainerMonitoring.DataModelAttributes.SubscribeObjectValuesForArrays(ObjectKey, Owner, Owner.EngType, Name, IDataKey.Error, false);
            Sim.ContainerMonitoring.DataModelAttributes.SubscribeObjectValuesForArrays(ObjectKey, Owner, Owner.EngType, Name, IDataKey.Value, false);
            Sim.ContainerMonitoring.DataModelAttributes.MonitorObjectValues(0, true);
        }

        private static readonly Marshaler Marshaler = new Marshaler(typeof(ParameterElement));

        #endregion


        /// <summary>
        /// The server takes a component name or a 1-based position, the same key form used in
        /// PrimaryKey.
        /// </summary>
        public void SendValueToServer(string value)
        {
            if (Owner.IsCompList)
            {
                Owner.ParameterElementGuiSetValue(value, Name, true);
            }
            else
            {
                Owner.ParameterElementGuiSetValue(value, Index + 1, true);
            }
        }

        public void AcceptCurrentValue(string value)
        {
            SendValueToServer(value);
        }


        public void UpdateErrors(IErrorInfo<ModelErrorType>[] errors)
        {
            // The second-precedence error is recalculated only when the update changed the list.
            // Otherwise it keeps its previous value.
            if (errorList.ProcessUpdate(errors))
            {
                SecondPrecedenceErrorInfo = errorList.CalculateSecondPrecedenceErrorInfo();
            }
        }


        public override void CleanReferences()
        {
            // The owner reference is dropped only after the owner has no elements left. Until
            // then, sibling elements may still use Owner.
            if (Owner.ParameterElements.Count == 0)
            {
                Owner = null;
            }
            base.CleanReferences();
        }

        public virtual void PreDelete()
        {
            errorList.Clear();
        }

        /// <summary>
        /// The marshaler is built once per type from the [MarshalKey] properties. It copies entity
        /// values onto this instance.
        /// </summary>
        public void ProcessEntity(EntityParser entity)
        {
            Marshaler.UnmarshalIDataProperties(entity, this);
        }

        /// <inheritdoc />
        public int SequenceId => this.Index;
    }
}
