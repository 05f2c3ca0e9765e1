/*
 * Represents an external library binding owned by a model, holding its library and class names,
 * parameters, condition and error state. Its properties marked as keyed are filled from incoming
 * item messages by a static marshaler built from this type's keyed properties. Integer and string
 * updates run the base handling before unmarshaling, boolean updates only unmarshal, and double
 * updates are refused. Each setter raises a property change only when the new value differs from
 * the stored one.
 */
using Ixvoto.Utilities;
using NextGenServices.Proxy.ISimSessionService.SimSessionService;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Client.DataServices.DataMarshaling;
using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.DataServices.DataModel
{
    /// <summary>
    /// It is kept in its owning model's Externals collection.
    /// </summary>
    public class ExternalDllInterface : SimObject
    {
        public ExternalDllInterface(SimObject owner, string name): base(owner, name, "ExternalDllInterface", null, null)
        {
            
        }
        public ExternalDllInterface(ISimObject owner, string name) : base(owner, name, "ExternalDllInterface", null, null)
        {
        }

        public ExternalDllInterface(SimObject owner, ItemMsg item) : base(owner, item.Name, "ExternalDllInterface", item, null)
        {
            // Asserts the message is present.
            AssertUtilities.IsNotNull(item);
        }

        private string dllName;

        [MarshalKey]
        public string DllName
        {
            get => this.dllName;
            set
            {
                if (this.dllName != value)
                {
                    // Null is stored as an empty string, unlike ToolTip, ConditionName and
                    // ErrorType, which store null as given.
                    this.dllName = value ?? string.Empty;
                    this.OnPropertyChanged("DllName");
                }
            }
        }
        private string className;

        [MarshalKey]
        public string ClassName
        {
            get => this.className;
            set
            {
                if (this.className != value)
                {
                    this.className = value ?? string.Empty;
                    this.OnPropertyChanged("ClassName");
                }
            }
        }

        private string parameters;

        [MarshalKey]
        public string Parameters
        {
            get => this.parameters;
            set
            {
                if (this.parameters != value)
                {
                    this.parameters = value ?? string.Empty;
                    this.OnPropertyChanged("Parameters");
                }
            }
        }


        private bool error = false;

        /// <summary>
        /// Read-only alias of Error.
        /// </summary>
        public bool IsError => Error;

        [MarshalKey]
        public bool Error
        {
            get => this.error;
            set
            {
                if (this.error != value)
                {
                    this.error = value;
                    this.OnPropertyChanged("Error");
                }
            }
        }

        private string tooltip;

        [MarshalKey]
        public string ToolTip
        {
            get => this.tooltip;
            set
            {
                if (this.tooltip != value)
                {
                    this.tooltip = value;
                    this.OnPropertyChanged("ToolTip");
                }
            }
        }

        /// <summary>
        /// Without an owner it is editable; otherwise it follows its owner.
        /// </summary>
        public override bool Editable => this.Owner == null || this.Owner.Editable;

        /// <summary>
        /// The name is read-only in the interface when the owner has a model type; this reads Owner
        /// without a null check.
        /// </summary>
        public bool GuiReadOnlyObjectName => this.Owner.ModelType != null;

        /// <summary>
        /// The server reads a change of a library model's external (the model editor's) in the model's unit of work,
        /// the external being its dirty item; elsewhere an external keys its own.
        /// </summary>
        public override UnitOfWorkMsg CreateUowMsg() => this.Owner?.Owner is ILibrary ? CreateUowMsg(this.Owner) : base.CreateUowMsg();

        
        private string conditionName;
        [MarshalKey]
        public string ConditionName
        {
            get => this.conditionName;
            set
            {
                if (this.conditionName != value)
                {
                    this.conditionName = value;
                    this.OnPropertyChanged("ConditionName");
                }
            }
        }

        private string errorType;

        /// <summary>
        /// Messages carry this value under the key ExternalErrorType rather than the property name.
        /// </summary>
        [MarshalKey("ExternalErrorType")]
        public string ErrorType
        {
            get => this.errorType;
            set
            {
                if (this.errorType != value)
                {
                    this.errorType = value;
                    this.OnPropertyChanged("ErrorType");
                }
            }
        }

        /// <summary>
        /// Built once for the type and shared by all instances for unmarshaling.
        /// </summary>
        private static readonly Marshaler Marshaler = new Marshaler(typeof(ExternalDllInterface));

        public override void ProcessDirtyItemMsgBooleans(ItemMsg itemMsg)
        {
            // No base call precedes this, so only this type's keyed boolean properties are
            // updated.
            ExternalDllInterface.Marshaler.UnmarshalKeyedProperties(itemMsg.Bools, this);
        }

        public override void ProcessDirtyItemMsgDoubles(ItemMsg itemMsg)
        {
            // Double updates are rejected with an exception, so callers must not route them here.
            throw new DoesNotExecuteException("this simulation object subclass does not process these types");
        }

        public override void ProcessDirtyItemMsgInts(ItemMsg itemMsg)
        {
            base.ProcessDirtyItemMsgInts(itemMsg);
            // The base handling runs first, then this type's keyed integer properties are set.
            ExternalDllInterface.Marshaler.UnmarshalKeyedProperties(itemMsg.Ints, this);
        }

        public override void ProcessDirtyItemMsgStrings(ItemMsg itemMsg)
        {
            base.ProcessDirtyItemMsgStrings(itemMsg);
            // Same order as for integers: base string handling first, then this type's keyed
            // string properties.
            ExternalDllInterface.Marshaler.UnmarshalKeyedProperties(itemMsg.Strings, this);
        }

        public override ISimObjectCollection OwnerCollection
        {
            get
            {
                // Asserts the owner is a Model before the cast; another owner kind fails here.
                AssertUtilities.IsKindOf(this.Owner, typeof(Model));
                return ((Model)this.Owner).Externals;
            }
        }
    }
}
