/*
 * Represents one element of a simulation variable, either a position in an array or a named member
 * of a compound list, and exposes its value, fix/free flags, status and errors to the UI. The
 * element subscribes to its owning variable's PropertyChanged event, and two per-type mappings
 * built once in the static constructor turn each owner change into property notifications and
 * method calls on the element. Server data arrives through ProcessEntity, which copies entity
 * fields onto the properties marked with MarshalKey, and through UpdateErrors, which feeds the
 * error collection. BadgeColor and BadgeTooltip are computed on each read from these flags and
 * errors, so the setters raise their change notifications by hand. SubscribeIDataPoints and
 * UnSubscribeIDataPoints register and drop runtime monitoring for this element, and
 * CleanReferences detaches it from its owner.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Ixvoto.Utilities.Errors;
using Ixvoto.Utilities.NotificationObjects;
using SimCentral.Client.DataServices.DataMarshaling;
using SimCentral.Client.DataServices.Helpers;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.EntityModel;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Runtime;
using static SimCentral.Client.DataServices.Helpers.CommonConstants;

namespace SimCentral.Client.DataServices.DataModel
{
    [DebuggerDisplay("{VariableElementName} VariableData")]
    public class VariableElement : SimObjectElement, IVariableElement
    {
        /// <summary>
        /// Maps a property name to the names of element properties that depend on it;
        /// VariablePropertyChanged looks up owner change events here so that members tagged with
        /// DependsOn, such as VariableElementName, are re-notified.
        /// </summary>
        private static readonly Dictionary<string, List<string>> PropertiesMapping;
        /// <summary>
        /// Maps a property name to the element methods to invoke when the owner raises a change for
        /// that name; it is filled once per type, like PropertiesMapping.
        /// </summary>
        private static readonly Dictionary<string, List<MethodInfo>> MethodsMapping;
        /// <summary>
        /// One marshaler shared by all instances; it works from the MarshalKey attributes on this
        /// type and is used by ProcessEntity.
        /// </summary>
        private static readonly Marshaler Marshaler = new Marshaler(typeof(VariableElement));
        /// <summary>
        /// Each element owns its own collection: UpdateErrors writes to it, BadgeTooltip reads from
        /// it, and PreDelete clears it.
        /// </summary>
        private readonly IErrorInfoCollection errorList = new ErrorInfoCollection();
        private string displayUnits;
        private double val;
        private string tooltip;
        private bool fix;
        private bool fixable;
        private bool freeable;
        private bool isSetByUser;
        private SolvedStatusReason solvedStatus;
        private bool error;
        private bool isSpecifiedOverridden;
        private int specSet;
        private bool isTrackingDefault;
        private bool isValueOutOfRange;
        private bool isValueConfirmationRequired;
        /// <summary>
        /// Starts as NoErrorInfo, so the property holds a value before UpdateErrors first computes
        /// one from the error list.
        /// </summary>
        private IErrorInfo<ModelErrorType> secondPrecedenceErrorInfo = ErrorInfoCollection.NoErrorInfo;

        /// <summary>
        /// Runs once, before the first instance is created, so both mappings are ready before any
        /// constructor subscribes to owner events.
        /// </summary>
        static VariableElement()
        {
            PropertiesMapping = NotificationObjectMapper.GetPropertiesMapping<VariableElement>();
            MethodsMapping = NotificationObjectMapper.GetMethodsMapping<VariableElement>();
        }

        /// <summary>
        /// Passes null as the second base argument. The owner's event now holds a reference to this
        /// element until CleanReferences removes the handler.
        /// </summary>
        public VariableElement(IVariable owner, int index)
            : base(owner, null)
        {
            this.Owner = owner;
            this.Owner.PropertyChanged += this.VariablePropertyChanged;
            this.Index = index;
        }

        /// <summary>
        /// The name matters for compound-list owners, where it replaces the numeric index in names,
        /// keys and value updates.
        /// </summary>
        public VariableElement(IVariable owner, int index, string name) : this(owner, index)
        {
            this.Name = name;
        }

        /// <summary>
        /// Gets the fully qualified name of the variable element including its array index.For e.g. VSSH.W[1]
        /// </summary>
        [DependsOn(nameof(IVariable.IsCompList), nameof(IVariable.Name))]
        public string VariableElementName
        {
            get
            {
                //to avoid array index in case of Compound variable
                if (this.Owner.IsCompList)
                {
                    // For a compound list the element name goes in the brackets: an owner named W
                    // with an element named A gives W[A].
                    return string.Format(CultureInfo.CurrentCulture, "{0}{1}{2}{3}", this.Owner.Name, "[", this.Name, "]");
                }
                // Arrays use a one-based index: Index 0 on owner W gives W[1].
                return string.Format(CultureInfo.CurrentCulture, "{0}{1}{2}{3}", this.Owner.Name, "[", this.Index + 1, "]");
            }
        }

        [DependsOn(nameof(IVariable.IsCompList), nameof(IVariable.Name))]
        public string PrimaryKey
        {
            get
            {
                //to avoid array index in case of Compound variable
                if (this.Owner.IsCompList)
                {
                    // Builds the key the same way as VariableElementName, but from the owner's
                    // PrimaryKey instead of its Name.
                    return string.Format(CultureInfo.CurrentCulture, "{0}{1}{2}{3}", this.Owner.PrimaryKey, "[", this.Name, "]");
                }
                return string.Format(CultureInfo.CurrentCulture, "{0}{1}{2}{3}", this.Owner.PrimaryKey, "[", this.Index + 1, "]");
            }
        }

        /// <summary>
        /// Gets the owner.
        /// </summary>
        public IVariable Owner { get; private set; }

        /// <summary>
        /// Gets associated model element.
        /// </summary>
        public IModelElement AssociatedModelElement => this.Owner;

        /// <summary>
        /// Gets or sets the Variable Element's value as displayed in the variable's grid.
        /// </summary>
        [MarshalKey("Value")]
        public double GuiValue
        {
            get
            {
                return this.val;
            }

            set
            {
                this.SetProperty(ref this.val, value);
            }
        }

        /// <summary>
        /// The checks run in order of precedence: confirmation required (red), out of range
        /// (yellow), tracking default (green), set by user (blue), otherwise transparent. An
        /// element that is both out of range and set by user therefore shows yellow.
        /// </summary>
        public BadgeColor BadgeColor
        {
            get
            {
                if (this.IsValueConfirmationRequired)
                {
                    return BadgeColor.Red;
                }

                if (this.IsValueOutOfRange)
                {
                    return BadgeColor.Yellow;
                }

                if (this.IsTrackingDefault)
                {
                    return BadgeColor.Green;
                }

                return this.IsSetByUser ? BadgeColor.Blue : BadgeColor.Transparent;
            }
        }

        public string BadgeTooltip
        {
            // Errors are checked in fixed order: specification, failed-to-run and no-access errors
            // win first, with their own tooltip text; a simulation error or a red badge then gives
            // the badge's generic tooltip.
            get
            {
                // SP1 Server Error having First preference
                IErrorInfo<ModelErrorType> errorInfo = this.ErrorList.GetErrorInfoAndToolTip(ModelErrorType.SpecificationsError);

                if (errorInfo != null)
                {
                    return errorInfo.Tooltip;
                }

                errorInfo = this.ErrorList.GetErrorInfoAndToolTip(ModelErrorType.FailedToRunError);

                if (errorInfo != null)
                {
                    return errorInfo.Tooltip;
                }

                errorInfo = this.ErrorList.GetErrorInfoAndToolTip(ModelErrorType.NoAccessError);

                if (errorInfo != null)
                {
                    return errorInfo.Tooltip;
                }

                if (this.ErrorList.HasError(ModelErrorType.SimulationError) || this.BadgeColor == BadgeColor.Red)
                {
                    return TooltipHelper.BadgeToolTip(this.BadgeColor);
                }

                // Second Preference
                errorInfo = this.ErrorList.GetErrorInfoAndToolTip(ModelErrorType.PropValReadFailure);
                if (errorInfo != null)
                {
                    return errorInfo.Tooltip;
                }

                // A check-solve error gives an empty tooltip, with no badge text at all.
                if (this.ErrorList.HasError(ModelErrorType.CheckSolveError))
                {
                    return string.Empty;
                }

                return TooltipHelper.BadgeToolTip(this.BadgeColor);
            }
        }

        /// <summary>
        /// Gets or sets the units for the variable element to show on the grid.
        /// </summary>
        public string GuiDisplayUnits
        {
            get
            {
                return this.displayUnits;
            }

            set
            {
                this.SetProperty(ref this.displayUnits, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the variable element value is set by user or not.
        /// </summary>
        [MarshalKey]
        public bool IsSetByUser
        {
            get
            {
                return this.isSetByUser;
            }

            set
            {
                // BadgeColor is computed from this flag, so its change is raised only when
                // SetProperty reports that the value actually changed.
                if (this.SetProperty(ref this.isSetByUser, value))
                {
                    this.OnPropertyChanged(nameof(this.BadgeColor));
                }
            }
        }

        /// <summary>
        /// Gets or sets the solved status of the variable element.
        /// </summary>
        public SolvedStatusReason SolvedStatus
        {
            get
            {
                return this.solvedStatus;
            }

            set
            {
                this.SetProperty(ref this.solvedStatus, value);
            }
        }

        /// <summary>
        /// Gets or sets the index of the variable element in an array.
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the variable element is fixed or not.
        /// </summary>
        [MarshalKey]
        public bool Fixed
        {
            get
            {
                return this.fix;
            }

            set
            {
                // A change to Fixed also notifies IsSpecifiedOverridden and SolvedStatus, so
                // bindings to those re-read their values.
                if (this.SetProperty(ref this.fix, value))
                {
                    this.OnPropertyChanged(nameof(this.IsSpecifiedOverridden));
                    this.OnPropertyChanged(nameof(this.SolvedStatus));
                }
            }
        }

        [MarshalKey]
        public bool Fixable
        {
            get
            {
                return this.fixable;
            }

            set
            {
                this.SetProperty(ref this.fixable, value);
            }
        }

        public string ServerFixFreeToolTip
        {
            get
            {
                return this.tooltip;
            }

            set
            {
                if (this.SetProperty(ref this.tooltip, value))
                {
                    this.OnPropertyChanged(nameof(this.BadgeColor));
                }
            }
        }

        [MarshalKey]
        public bool Freeable
        {
            get
            {
                return this.freeable;
            }

            set
            {
                this.SetProperty(ref this.freeable, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the variable element is erroneous or not.
        /// </summary>
        [MarshalKey("SpecificationError")]
        public bool ServerError
        {
            get
            {
                return this.error;
            }

            set
            {
                if (this.SetProperty(ref this.error, value))
                {
                    this.OnPropertyChanged("IsError");
                }
            }
        }

        /// <summary>
        /// Gets the list.
        /// </summary>
        public IErrorInfoCollection ErrorList => this.errorList;

        /// <summary>
        /// Gets a value indicating whether the variable element is orphan or not.
        /// </summary>
        public bool IsOrphan
        {
            get
            {
                // Derived from the solved status on each read; no field of its own holds it.
                return this.solvedStatus == SolvedStatusReason.Orphan;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the variable element is overridden or not.
        /// </summary>
        [MarshalKey]
        public bool IsSpecifiedOverridden
        {
            get
            {
                return this.isSpecifiedOverridden;
            }

            set
            {
                this.SetProperty(ref this.isSpecifiedOverridden, value);
            }
        }

        /// <summary>
        /// Gets or sets the SpecificationSet
        /// </summary>
        [MarshalKey]
        public int SpecSet
        {
            get
            {
                return this.specSet;
            }

            set
            {
                this.SetProperty(ref this.specSet, value);
            }
        }

        [DependsOn(nameof(IVariable.SpecificationFromTypeInCurrentMode), nameof(IVariable.SpecificationLockInCurrentMode))]
        public bool IsSpecificationLockedAsLastOneInArray
        {
            // True only when the owner's lock option is AtleastOne, exactly one element in the
            // owner has Fixed equal to SpecificationFromTypeInCurrentMode, and this is that
            // element. Example: elements with Fixed true, false, false and a spec-from-type of
            // true give a count of 1, so only the first element reports true.
            get
            {
                return this.Owner.SpecificationLockInCurrentMode == SpecificationLockOptions.AtleastOne
                       && this.Owner.VariableElements.Count(ve => ve.Fixed == this.Owner.SpecificationFromTypeInCurrentMode) == 1
                       && this.Fixed == this.Owner.SpecificationFromTypeInCurrentMode;
            }
        }

        [MarshalKey]
        public bool IsTrackingDefault
        {
            get
            {
                return this.isTrackingDefault;
            }

            set
            {
                if (this.SetProperty(ref this.isTrackingDefault, value))
                {
                    this.OnPropertyChanged(nameof(this.BadgeColor));
                }
            }
        }

        public bool IsTrackingGlobal => this.Owner.IsTrackingGlobal;

        [MarshalKey]
        public bool IsValueOutOfRange
        {
            get
            {
                return this.isValueOutOfRange;
            }

            set
            {
                if (this.SetProperty(ref this.isValueOutOfRange, value))
                {
                    this.OnPropertyChanged(nameof(this.BadgeColor));
                }
            }
        }

        [MarshalKey]
        public bool IsValueConfirmationRequired
        {
            get
            {
                // Reads false when Owner is null or is a connector variable, whatever value was
                // last set, so BadgeColor cannot turn red in those cases.
                return this.Owner != null && !this.Owner.IsConnectorVariable && this.isValueConfirmationRequired;
            }

            set
            {
                if (this.SetProperty(ref this.isValueConfirmationRequired, value))
                {
                    this.OnPropertyChanged(nameof(this.BadgeColor));
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether Variable Type is state/derivative or not
        /// </summary>
        [DependsOn(nameof(IVariable.VarTypeAttribute))]
        public bool IsVarTypeStateDerivative
        {
            get
            {
                // A State variable counts only in Dynamics mode, while a Derivative variable
                // counts in every mode.
                if ((this.Owner.Sim.CurrentSimulationMode == SimulationMode.Dynamics) && (this.Owner.VarTypeAttribute == "State"))
                {
                    return true;
                }

                if (this.Owner.VarTypeAttribute == "Derivative")
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether can Show Fixed toggle button or not 
        /// </summary>
        [DependsOn(nameof(IVariable.VarTypeAttribute), nameof(IVariable.IsConnectorVariable))]
        public bool CanShowFixed
        {
            get
            {
                // The Fixed toggle is hidden for state/derivative elements and for connector
                // variables.
                return !this.IsVarTypeStateDerivative && !this.Owner.IsConnectorVariable;
            }
        }

        public IErrorInfo<ModelErrorType> SecondPrecedenceErrorInfo
        {
            get
            {
                return this.secondPrecedenceErrorInfo;
            }

            set
            {
                this.SetProperty(ref this.secondPrecedenceErrorInfo, value);
            }
        }

        [MarshalKey]
        public long ObjectKey { get; set; }

        /// <summary>
        /// Sends the current GuiValue back through the owner. Compound lists address the element by
        /// name, arrays by one-based position, so Index 2 is sent as 3.
        /// </summary>
        public void AcceptCurrentValue()
        {
            if (this.Owner.IsCompList)
            {
                this.Owner.VariableElementGuiSetValue(this.val, this.Name, true);
                return;
            }

            this.Owner.VariableElementGuiSetValue(this.val, this.Index + 1, true);
        }

        public void UpdateErrors(IErrorInfo<ModelErrorType>[] errors)
        {
            // ProcessUpdate reports whether any entry changed; the second-precedence error and
            // both badge notifications are recomputed only in that case.
            var isAnyErrorUpdated = this.errorList.ProcessUpdate(errors);
            
            if (isAnyErrorUpdated)
            {
                this.SecondPrecedenceErrorInfo = this.errorList.CalculateSecondPrecedenceErrorInfo();
                this.OnPropertyChanged(nameof(this.BadgeTooltip));
                this.OnPropertyChanged(nameof(this.BadgeColor));
            }
        }

        /// <summary>
        /// Unsubscribes all variable attribute references.
        /// </summary>
        public override void CleanReferences()
        {
            // The handler is removed first so the owner stops notifying this element.
            this.Owner.PropertyChanged -= this.VariablePropertyChanged;
            //For compound variable/array all the variable elements gets removed before Connectionmodel gets deleted.
            if (this.Owner.VariableElements.Count == 0)
            {
                this.Owner = null;
            }

            base.CleanReferences();
        }

        /// <summary>
        /// Called before the variable is soft deleted.
        /// </summary>
        public virtual void PreDelete()
        {
            errorList.Clear();
        }

        /// <summary>
        /// Processes the i data properties.
        /// </summary>
        /// <param name="entity">The entity.</param>
        public void ProcessEntity(EntityParser entity)
        {
            // Copies entity fields onto the MarshalKey properties. The key "Value" fills GuiValue
            // and "SpecificationError" fills ServerError; the other keys use the property names.
            Marshaler.UnmarshalIDataProperties(entity, this);
        }

        private void VariablePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Dependent properties are notified before mapped methods run for the same owner
            // change.
            this.MappedPropertyChanged(PropertiesMapping, e);
            this.MappedMethodInvoke(MethodsMapping, e);
        }

        public override void SubscribeIDataPoints()
        {
            // Registers six requests with the same object key, owner and element name, differing
            // only in the attribute: status, specification error, model errors, value, spec set
            // and tracking default. Only the value request leaves IsRootModel unset.
            this.Sim.ContainerMonitoring.DataModelAttributes.SubscribeObjectValueRange(new RuntimeDataRequest<object>
            {
                ObjectKey = this.ObjectKey,
                ObjectReference = this.Owner,
                ObjectType = this.Owner.EngType,
                ElementKey = this.Name,
                AttributeKey = IDataKey.Status,
                IsRootModel = true
            }, new RuntimeDataRequest<object>
            {
                ObjectKey = this.ObjectKey,
                ObjectReference = this.Owner,
                ObjectType = this.Owner.EngType,
                ElementKey = this.Name,
                AttributeKey = IDataKey.SpecificationError,
                IsRootModel = true
            }, new RuntimeDataRequest<object>
            {
                ObjectKey = this.ObjectKey,
                ObjectReference = this.Owner,
                ObjectType = this.Owner.EngType,
                ElementKey = this.Name,
                AttributeKey = IDataKey.ModelErrors,
                IsRootModel = true
            }, new RuntimeDataRequest<object>
            {
                ObjectKey = this.ObjectKey,
                ObjectReference = this.Owner,
                ObjectType = this.Owner.EngType,
                ElementKey = this.Name,
                AttributeKey = IDataKey.Value
            },
            new RuntimeDataRequest<object>
            {
                ObjectKey = this.ObjectKey,
                ObjectReference = this.Owner,
                ObjectType = this.Owner.EngType,
                ElementKey = this.Name,
                AttributeKey = IDataKey.SpecSet,
                IsRootModel = true
            },
            new RuntimeDataRequest<object>
            {
                ObjectKey = this.ObjectKey,
                ObjectReference = this.Owner,
                ObjectType = this.Owner.EngType,
                ElementKey = this.Name,
                AttributeKey = IDataKey.TrackingDefault,
                IsRootModel = true
            });
            // Monitoring starts only after all six requests are registered.
            this.Sim.ContainerMonitoring.DataModelAttributes.MonitorObjectValues();
        }

        public override void UnSubscribeIDataPoints()
        {
            // Uses the same ObjectKey and element Name that SubscribeIDataPoints registered,
            // together with the owner.
            this.Sim.ContainerMonitoring.DataModelAttributes.UnsubscribeDeletedSimObjectItemsById(this.ObjectKey, this.Name, this.Owner);
        }
    }
}
