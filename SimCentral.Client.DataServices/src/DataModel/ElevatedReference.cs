using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.ComponentModel;

using Ixvoto.Utilities.Errors;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Runtime;
using NextGenServices.Proxy.ISimSessionService;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.EntityModel;

using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.DataServices.Helpers;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.DataMarshaling;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.DataModel.Abstract;
using static SimCentral.Client.DataServices.DataModel.ModelExtensions;


namespace SimCentral.Client.DataServices.DataModel
{
    /// <summary>
    /// ELEVATED reference that never used by simulation:
    /// A elevated-reference whose value is set by the user and inherited by underlings.
    /// An elevated reference never acts as the terminus of an inheritance chain – it merely points to the actual terminal variable (which may also have a local value set). 
    /// elevated references (other than those with referenceType = space and which are not fixed) will always have a class-module parent
    /// elevated references whose user-entered value is the empty string are served by the engine as Value = Fixed = false
    /// I have seen several species of elevated references including these that share the property names Defined, IsReference, IsArrayReference, ModuleUserDefinedElement, ModuleUserDefinedName, Ordinal, ReferencedObjectPrimaryKey, ReferenceObject, ReferenceType, CoordinatedVariable, IndexedFrom, IndexedTo, IndexedCount
    /// THE CommonParameters References OVERRIDE PARENT PARAMETERS and are marked with an R.
    /// Class parameters cannot be referenced, so if all parameters are class references, there will be no override
    /// For child module instance parameters that are not class references, and which do not represent element names in arrayed parents, the engine derives the value of such local parameters BY SEARCHING THE PARENT for the value to use
    /// There are parameters in the local list that are class templates with IsReference set, but for every one of those with a user-entered name (ReferencedObjectPrimaryKey), there is a corresponding R record.
    /// Parent references whose ReferencedObjectPrimaryKey is the name of a variable that exists in the parent being expanded are ignored, since parent values are overridden by local child values.
    /// A Class Module (and all of its subordinate references) is proxied in every child module
    /// The engine resolves values for all variables every Reconfigure, but the server truly needs the resolved value of only top-level class modules – all downstream values are just display-only, and are being served for client-side speed of navigation through the tree.
    /// Except for Spaces (which need ServerValue = Resolved Value), Class-module references (not fixed) always have Class-module parents, and their ServerValues are meaningless and do not persist.  Server only cares what the value of variables in top level Class modules are.
    /// Non-class references whose ReferencedObjectPrimaryKey is a variable in the parent are NOT persisted (except in class modules where they are needed for local user-entered values)
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("{Name} ElevatedReference {ReferencedObjectPrimaryKey}")]
    public class ElevatedReference : SimObject, IElevatedReference, IGroupable
    {
        private static readonly Marshaler ObjectMarshaler = new Marshaler(typeof(ElevatedReference));
        private readonly IErrorInfoCollection errorList = new ErrorInfoCollection();
        private readonly VariableReferenceManager referenceManager;
        private object serverValue;
        /// <summary>
        /// Writes should go through the SolvedStatus setter so that both SolvedStatus and IsOrphan
        /// change notifications fire.
        /// </summary>
        private CommonConstants.SolvedStatusReason solvedStatus; //Don't use directly. Use public SolvedStatus instead, in order to make sure PropertyChanged is being called
        private bool isError;
        private bool isStale;
        private ModelErrorType errorType;
        private BadgeColor paramBadgeColor;
        private string group;
        private int modelGroupSequenceId;
        private string modelGroupDescription;
        private bool groupIsExpandedByDefault;
        private bool serverFixed;
        private string arraySubmodelGroupName;

        /// <summary>
        /// This starts as the shared no-error sentinel rather than null, so readers need no null
        /// check before the first assignment.
        /// </summary>
        private IErrorInfo<ModelErrorType> secondPrecedenceErrorInfo = ErrorInfoCollection.NoErrorInfo;

        /// <summary>
        /// Creates an elevated reference owned by the given model.
        /// </summary>
        public ElevatedReference(IModel owner, string name)
            : base(owner, name, "ElevatedReference")
        {
            // The manager is created per instance and owns the reference name, type and target
            // object. Several properties below delegate to it.
            this.referenceManager = new VariableReferenceManager(this);
        }

        /// <summary>
        /// ElevatedReferences must be stored in a special, elevated ContainerBase since there can be several with the same name coming from different inheritance chains.
        /// </summary>
        public override ISimObjectCollection OwnerCollection
        {
            // This uses the model's dedicated elevated-reference container rather than a normal
            // named collection, because several references may share a name across inheritance
            // chains. Owner must be a Model, otherwise the cast throws.
            get { return ((Model)this.Owner).GetElevatedReferenceContainer(); }
        }


        #region Strategic Value/State Definition Attributes

        /// <summary>
        ///  The name of the target variable for the reference: A class module inheritance chain is defined through parameters names to ferry the values by referenceing the value of a parameter by name (ReferencedObjectPrimaryKey).
        ///  ReferencedObjectPrimaryKey are unique within the context of a container, but still have duplicates across sibling containers, and the ReferenceManager uses the NameCollectionHelper.ObjectNameToSearchFor and HardPoint as primary key.
        /// </summary>
        [MarshalKey]
        public string ReferencedObjectPrimaryKey
        {
            // The key is held by the reference manager, not by a field here, so it stays in step
            // with the manager's lookup of the referenced object.
            get { return this.referenceManager.ReferenceName; }
            set
            {
                // The change is raised unconditionally, even when the name is unchanged, unlike
                // the group properties below.
                this.referenceManager.ReferenceName = value;
                this.OnPropertyChanged("ReferencedObjectPrimaryKey");
            }
        }

        /// <summary>
        /// Group name
        /// </summary>
        [MarshalKey]
        public string Group
        {
            get { return this.group; }
            set
            {
                // The change is raised only on a real change, to avoid needless binding refreshes.
                if (this.group != value)
                {
                    this.group = value;
                    this.OnPropertyChanged("Group");
                }
            }
        }

        /// <summary>
        /// Group Sequence Id
        /// </summary>
        [MarshalKey]
        public int ModelGroupSequenceId
        {
            get { return this.modelGroupSequenceId; }
            set
            {
                if (this.modelGroupSequenceId != value)
                {
                    this.modelGroupSequenceId = value;
                    this.OnPropertyChanged("ModelGroupSequenceId");
                }
            }
        }

        [MarshalKey]
        public string ModelGroupDescription
        {
            get { return this.modelGroupDescription; }
            set
            {
                if (this.modelGroupDescription != value)
                {
                    this.modelGroupDescription = value;
                    this.OnPropertyChanged("ModelGroupDescription");
                }
            }
        }

        [MarshalKey]
        public bool GroupIsExpandedByDefault
        {
            get { return this.groupIsExpandedByDefault; }
            set
            {
                if (this.groupIsExpandedByDefault != value)
                {
                    this.groupIsExpandedByDefault = value;
                    this.OnPropertyChanged("GroupIsExpandedByDefault");
                }
            }
        }
        #endregion

        #region Inheritance Definition Attributes

        /// <summary>
        /// The Server fills this with the value of the referenced object if the referenced object is not in the model (for incomplete model configs)
        /// </summary>
        [MarshalKey("Value")]
        public object ServerValue
        {
            get { return this.serverValue; }
            // Marshaled under the server key "Value". It is filled only when the referenced object
            // is not in the model.
            set { this.SetProperty<object>(ref this.serverValue, value, "ServerValue"); }
        }

        /// <summary>
        /// Reference-type:
        /// - named: reference represents an instance of class module
        /// - class: reference defines a local parameters value of the class
        /// - system: global system constant
        /// - space: interpreted for values
        /// </summary>
        public string ReferencesType
        {
            get { return this.referenceManager.ReferenceType; }
            set
            {
                // The manager stores the type. The change notification fires on every set.
                this.referenceManager.ReferenceType = value;
                this.OnPropertyChanged("ReferencesType");
            }
        }

        /// <summary>
        /// The target object (cannot be array reference, exactly one object) --- Persisted references to non-existent objects will return null; technically this should throw Exception or else create the objects
        /// </summary>
        [MarshalKey]
        public IReferenceObject ReferenceObject
        {
            get { return this.referenceManager.ReferenceObject; }
            set
            {
                // The manager resolves values through this object. The badge colour for
                // non-parameters is read from it.
                this.referenceManager.ReferenceObject = value;
                this.OnPropertyChanged("ReferenceObject");
            }
        }
        #endregion

        #region UI-Only Shadow Of UI-Unneeded Model-Related Metadata

        /// <summary>
        /// Engineering type (Parameter or Variable or Module)
        /// </summary>
        public EngineeringType VariableEngType
        {
            // This is read-only and taken from the manager. It decides whether BadgeColor is
            // computed or stored.
            get { return this.referenceManager.VariableEngType; }
        }

        /// <summary>
        /// True if the server reports the value as stale
        /// </summary>
        [MarshalKey]
        public bool IsStale
        {
            get { return this.isStale; }
            set { this.SetProperty<bool>(ref this.isStale, value, "IsStale"); }
        }

        /// <summary>
        /// True if the server reports an error for this reference
        /// </summary>
        [MarshalKey("Error")]
        public bool IsError
        {
            get { return this.isError; }
            set { this.SetProperty<bool>(ref this.isError, value, "IsError"); }
        }

        /// <summary>
        /// List of the current unsolved errors
        /// </summary>
        public IErrorInfoCollection ErrorList { get { return this.errorList; } }

        /// <summary>
        /// Badge color for Parameter
        ///
        /// Current logic for badge color: 
        ///   (must look at both parameter and variable because engine doesn't distinguish type of object)
        ///     Blue   : by SetByUser (problem here is that when the engine throws up the red out-of-range, it will reset it's "IsSetByUser" member  .  We should not care what engine thinks it "IsSetByUser" is, since "IsTrackingDefault" is the same story as "not setbyuser .... and the red badge has precedence
        ///     YELLOW : Value is Out of range
        ///     RED    : Value confirmation required
        ///     GREEN  : Tracking default
        ///     none   : no reset ("default", i.e. inherited from the defining module)
        /// </summary>
        public BadgeColor BadgeColor
        {
            get
            {
                // Only non-parameter references derive their badge from the referenced object;
                // parameters return the colour stored through the setter. The checks run in
                // precedence order, so a value that needs confirmation shows red even when it is
                // also out of range, tracking default or set by user.
                if (this.VariableEngType != EngineeringType.Parameter)
                {
                    // A persisted reference to an object that does not exist yields null here, so
                    // such a reference shows no badge.
                    if (this.ReferenceObject == null)
                        return BadgeColor.Transparent;
                    if (this.ReferenceObject.IsValueConfirmationRequired)
                        return BadgeColor.Red;
                    if (this.ReferenceObject.IsValueOutOfRange)
                        return BadgeColor.Yellow;
                    if (this.ReferenceObject.IsTrackingDefault)
                        return BadgeColor.Green;
                    if (this.ReferenceObject.IsSetByUser)
                        return BadgeColor.Blue;

                    return BadgeColor.Transparent;
                }
                return this.paramBadgeColor;
            }
            set
            {
                // The write is ignored for anything other than a parameter. For other types the
                // getter recomputes the colour from the referenced object, so a stored value would
                // never be read.
                if ((this.paramBadgeColor != value) && (this.VariableEngType == EngineeringType.Parameter))
                {
                    this.paramBadgeColor = value;
                    this.OnPropertyChanged("BadgeColor");
                    // An empty property name tells WPF bindings that every property changed. That
                    // refreshes BadgeTooltip, which depends on both the badge colour and the error
                    // list but raises no change event of its own.
                    this.OnPropertyChanged(string.Empty);   // force all other bindings to update, i.e. altered error list content affects BadgeToolTip and BadgeColor
                }
            }
        }

        /// <summary>
        /// Badge tool tip for the value column.  Goes to the error list first, then badges (if parameter)
        /// </summary>
        public string BadgeTooltip
        {
            get
            {
                // 1) error ToolTip must get the stage first
                IErrorInfo<ModelErrorType> errorInfoSecondPrecedence;

                // Tooltip precedence runs Fatal, then Warning, then the badge for Error or Red,
                // then Notification, then Info, and finally the plain badge tip. Reordering these
                // checks changes which message the user sees when several error kinds are present
                // at once.
                errorInfoSecondPrecedence = ErrorList.GetErrorInfoAndToolTip(ModelErrorType.Fatal);
                if (errorInfoSecondPrecedence != null)
                {
                    return errorInfoSecondPrecedence.Tooltip;
                }

                errorInfoSecondPrecedence = ErrorList.GetErrorInfoAndToolTip(ModelErrorType.Warning);
                if (errorInfoSecondPrecedence != null)
                {
                    return errorInfoSecondPrecedence.Tooltip;
                }

                // 2) badge
                if (ErrorList.HasError(ModelErrorType.Error) || (this.BadgeColor == BadgeColor.Red))
                {
                    return TooltipHelper.BadgeToolTip(this.BadgeColor);                    
                }

                // 3) info or notification
                errorInfoSecondPrecedence = ErrorList.GetErrorInfoAndToolTip(ModelErrorType.Notification);
                if (errorInfoSecondPrecedence != null)
                {
                    return errorInfoSecondPrecedence.Tooltip;
                }

                // When the only entries are Info, the tooltip is deliberately empty rather than
                // the badge text.
                if (ErrorList.HasError(ModelErrorType.Info))
                {
                    return String.Empty;
                }
                else
                {
                    // back to the badge tip
                    return TooltipHelper.BadgeToolTip(this.BadgeColor);                    
                }
            }
        }

        #endregion

        #region Shadow Of Server Persisted Additional Attributes

        /// <summary>
        /// Name of the submodel that the parent is a member of
        /// This is available only for array submodels (array arrays?)
        /// </summary>
        [MarshalKey]
        public string ArraySubmodelGroupName
        {
            get { return this.arraySubmodelGroupName; }
            set { this.SetProperty(ref this.arraySubmodelGroupName, value, "ArraySubmodelGroupName"); }
        }


        /// <summary>
        /// Client needs to know if it should display [] instead of the actual value. 
        /// It will also display the readonly flag, since that should depend on this flag.
        /// </summary>
        [MarshalKey("Fixed")]
        public bool ServerFixed
        {
            get { return this.serverFixed; }
            // Marshaled under the server key "Fixed".
            set { this.SetProperty(ref this.serverFixed, value, "ServerFixed"); }
        }

        /// <summary>
        /// True if the SolvedStatus is Orphan (false if the object doesn't exist; only set when the object exists on the client)
        /// </summary>
        public bool IsOrphan
        {
            get
            {
                // This compares the backing field directly. It is true only for an Orphan status.
                return (this.solvedStatus == CommonConstants.SolvedStatusReason.Orphan);
            }
        }

        /// <summary>
        /// Validity of reference (also client validation) - also read by view (e.g. see IsOrphan)
        /// </summary>
        public CommonConstants.SolvedStatusReason SolvedStatus
        {
            get { return this.solvedStatus; }
            set
            {
                if (this.solvedStatus != value)
                {
                    this.solvedStatus = value;
                    this.OnPropertyChanged("SolvedStatus");
                    // IsOrphan is computed from solvedStatus and has no setter, so it must be
                    // raised here. Without this, bindings to IsOrphan go stale after a status
                    // change.
                    this.OnPropertyChanged("IsOrphan");     // notify all bindings to update "IsOrphan", since "IsOrphan" showdows "SolvedStatus"
                }
            }
        }

        public ReferenceManager ReferenceManager
        {
            get { return this.referenceManager; }
        }

        /// <summary>
        /// The app must set this flag before setting any engineering units - if false, EU will convert, if true it will not (breaks infinite recursion)
        /// </summary>
        public bool IsLoading { get; set; }
    
        /// <summary>
        /// So we know what attribute the user was trying to update - in ParameterItem or ModuleItem this would be Value - like Quality in BrowseItemBase
        /// </summary>
        public IErrorInfo<ModelErrorType> SecondPrecedenceErrorInfo
        {
            get { return this.secondPrecedenceErrorInfo; }
            set
            {
                this.SetProperty<IErrorInfo<ModelErrorType>>(ref this.secondPrecedenceErrorInfo, value, "SecondPrecedenceErrorInfo");
            }
        }

        public ModelErrorType ErrorType
        {
            get { return this.errorType; }
            set
            {
                if (this.errorType != value)
                {
                    this.errorType = value;
                    this.OnPropertyChanged("ErrorType");
                }
            }
        }
        #endregion

        #region SimSessionStateChange pushing methods

        public override void ProcessDirtyItemMsgBooleans(Messages.ItemMsg itemMsg)
        {
            // Dirty-item pushes for booleans are not handled by this type. Any call throws.
            throw new NotImplementedException();
        }

        public override void ProcessDirtyItemMsgDoubles(Messages.ItemMsg itemMsg)
        {
            // Dirty-item pushes for doubles are not handled by this type. Any call throws.
            throw new NotImplementedException();
        }

            #endregion
        #region Reference-Array Semantic

        public void ProcessEntity(EntityParser entityParser)
        {            
            // Marshaled properties are applied first. SequenceId is then copied only if the entity
            // carries it, so an entity without it leaves the current SequenceId unchanged.
            ObjectMarshaler.UnmarshalIDataProperties(entityParser, this);
            int moduleSequenceId;
            if (entityParser.TryGetPropertyValue<int>("SequenceId", out moduleSequenceId))
            {
                this.SequenceId = moduleSequenceId;
            }
        }

        public Task<bool> UpdateReferenceObject(System.Collections.Generic.IDictionary<string, string> strings, System.Collections.Generic.IDictionary<string, double> doubles, System.Collections.Generic.IDictionary<string, bool> bools, System.Collections.Generic.IDictionary<string, int> ints)
        {
            // The update is sent as a unit of work owned by the ancestor. The resulting task
            // completes with the server's success flag.
            return this.referenceManager.GenerateUowAndSendToUpdateReferenceObject(strings, doubles, bools, ints, CommonConstants.UowOwner.OwnerAncestor);
        }

        public string GetReferenceArrayElementName() 
        {
            // An elevated reference never names an array element, so this always returns null.
            return null;
        }
        #endregion
    }
}
