#region Using directives


using Ixvoto.Utilities;

using NextGenServices.Proxy.ISimSessionService;

using SimCentral.Client.DataServices.DataMarshaling;
using SimCentral.Client.DataServices.Helpers;
using SimCentral.Client.DataServices.Interfaces;

#endregion

namespace SimCentral.Client.DataServices.DataModel
{
    /// <summary>
    /// A connection between streams in a model. Its [MarshalKey] properties are filled from server
    /// item messages by the shared marshaler.
    /// </summary>
    public class Connection : SimObject
    {
        #region Private data

        private bool error;
        private string tooltip;
        private string conditionName;
        private string errorType;
        private string connectionTypeChoices;
        private string connectionFromList;
        private string connectionToList;
        private string connectionType;
        private string connectionFrom;
        private string connectionTo;
        private string startIteratorExpression;
        private string endIteratorExpression;

        #endregion Private data

        #region Marshaler

        /// <summary>
        /// One marshaler is shared by all instances and describes the keyed properties of this
        /// type.
        /// </summary>
        private static readonly Marshaler Marshaler = new Marshaler(typeof(Connection));

        #endregion Marshaler

        #region Construction

        public Connection(ISimObject owner, string name)
            : base(owner, name, "Connection")
        {
            // blank
        }

        public Connection(ISimObject owner, Messages.ItemMsg item)
            : base(owner, item.Name, "Connection", item)
        {
            AssertUtilities.IsNotNull(item);
        }

        #endregion Construction

        #region Properties

        [MarshalKey]
        /// <summary>
        /// Gets or sets the connection type choices string.
        /// </summary>
        public string ConnectionTypeChoices
        {
            get { return connectionTypeChoices; }
            set { SetProperty(ref connectionTypeChoices, value, () => ConnectionTypeChoices); }
        }

        [MarshalKey]
        /// <summary>
        /// Gets or sets the connection from list as a string delimited by '.'.
        /// </summary>
        public string ConnectionFromList
        {
            get { return connectionFromList; }
            set
            {
                // The list strings are interned, so connections with equal lists share one string
                // instance. A null value reaches string.Intern, and a notification is raised even
                // when the value has not changed.
                connectionFromList = string.Intern(value);
                OnPropertyChanged(() => ConnectionFromList);
            }
        }

        [MarshalKey]
        /// <summary>
        /// Gets or sets the connection to list as a string delimited by '.'.
        /// </summary>
        public string ConnectionToList
        {
            get { return connectionToList; }
            set
            {
                connectionToList = string.Intern(value);
                OnPropertyChanged(() => ConnectionToList);
            }
        }

        [MarshalKey]
        /// <summary>
        /// Gets or sets the type of the connection.
        /// </summary>
        /// <value>
        /// The type of the connection.
        /// </value>
        public string ConnectionType
        {
            get
            {
                return connectionType;
            }
            set
            {
                if (connectionType != value)
                {
                    connectionType = value;
                    OnPropertyChanged(() => ConnectionType);
                }
            }
        }

        [MarshalKey]
        /// <summary>
        /// Gets or sets the name of the connection from stream.
        /// </summary>
        /// <value>
        /// The name of the connection from stream.
        /// </value>
        public string ConnectionFrom
        {
            get
            {
                return connectionFrom;
            }
            set
            {
                if (connectionFrom != value)
                {
                    connectionFrom = value;
                    OnPropertyChanged(()=> ConnectionFrom);
                }
            }
        }

        [MarshalKey]
        /// <summary>
        /// Gets or sets the name of the connection to stream.
        /// </summary>
        /// <value>
        /// The name of the connection to stream.
        /// </value>
        public string ConnectionTo
        {
            get
            {
                return connectionTo;
            }
            set
            {
                if (connectionTo != value)
                {
                    connectionTo = value;
                    OnPropertyChanged(()=> ConnectionTo);
                }
            }
        }

        [MarshalKey]
        /// <summary>
        /// Gets or sets the start iterator expression.
        /// </summary>
        /// <value>
        /// The start iterator expression.
        /// </value>
        public string StartIteratorExpression
        {
            get
            {
                return startIteratorExpression;
            }
            set
            {
                if (startIteratorExpression != value)
                {
                    startIteratorExpression = value;
                    OnPropertyChanged(() => StartIteratorExpression);
                }
            }
        }

        [MarshalKey]
        /// <summary>
        /// Gets or sets the end iterator expression.
        /// </summary>
        /// <value>
        /// The end iterator expression.
        /// </value>
        public string EndIteratorExpression
        {
            get
            {
                return endIteratorExpression;
            }
            set
            {
                if (endIteratorExpression != value) {
                    endIteratorExpression = value;
                    OnPropertyChanged(()=> EndIteratorExpression);
                }
            }
        }

        [MarshalKey]
        /// <summary>
        /// Gets or sets a boolean value representing if this connection has any error.
        /// </summary>
        /// <value>
        /// True if error exist, else false.
        /// </value>
        public bool Error
        {
            // The notification names both Error and IsError, so bindings and listeners on either
            // are told of changes by this setter.
            set { if (SetProperty(ref error, value, () => Error)) OnPropertyChanged(() => IsError); }
            get { return error; }
        }

        [MarshalKey]
        /// <summary>
        /// Gets or sets the tooltip.
        /// </summary>
        /// <value>
        /// The tooltip.
        /// </value>
        public string ToolTip
        {
            set
            {
                if (tooltip != value)
                {
                    tooltip = value;
                    OnPropertyChanged(() => ToolTip);
                }
            }
            get { return tooltip; }
        }

        public override bool Editable
        {
            // A connection without an owner counts as editable; otherwise it follows its owner.
            get { return Owner == null || Owner.Editable; }
        }

        public bool GuiReadOnlyObjectName
        {
            get
            {
                // Reading this with no owner throws.
                return Owner.ModelType != null;
            }
        }

        /// <summary>
        /// The server reads a change of a library model's connection (the model editor's) in the model's unit of
        /// work, the connection being its dirty item; elsewhere a connection keys its own.
        /// </summary>
        public override Messages.UnitOfWorkMsg CreateUowMsg() => Owner?.Owner is ILibrary ? CreateUowMsg(Owner) : base.CreateUowMsg();

        #endregion Properties.

        #region Process data for information messages

        /// <summary>
        /// Gets or sets the name of the condition.
        /// </summary>
        /// <value>
        /// The name of the condition.
        /// </value>
        [MarshalKey]
        public string ConditionName
        {
            set
            {
                if (conditionName != value)
                {
                    conditionName = value;
                    OnPropertyChanged(() => ConditionName);
                }
            }
            get
            {
                return conditionName;
            }
        }

        /// <summary>
        /// Gets or sets the type of the error.
        /// </summary>
        /// <value>
        /// The type of the error.
        /// </value>
        [MarshalKey("ConnectionErrorType")]
        public string ErrorType
        {
            set
            {
                if (errorType != value)
                {
                    errorType = value;
                    OnPropertyChanged(()=> ErrorType);
                }
            }
            get
            {
                return errorType;
            }
        }

        public override void ProcessDirtyItemMsgBooleans(Messages.ItemMsg itemMsg)
        {
            Marshaler.UnmarshalKeyedProperties(itemMsg.Bools, this);
        }

        /// <summary>
        /// Connections carry no doubles. A message with dirty doubles throws here.
        /// </summary>
        public override void ProcessDirtyItemMsgDoubles(Messages.ItemMsg itemMsg)
        {
            throw new DoesNotExecuteException("this simulation object subclass does not process these types");
        }

        /// <summary>
        /// The base class unmarshals its own fields first. Then the keyed properties of this type
        /// are applied.
        /// </summary>
        public override void ProcessDirtyItemMsgInts(Messages.ItemMsg itemMsg)
        {
            base.ProcessDirtyItemMsgInts(itemMsg);
            Marshaler.UnmarshalKeyedProperties(itemMsg.Ints, this);
        }

        public override void ProcessDirtyItemMsgStrings(Messages.ItemMsg itemMsg)
        {
            base.ProcessDirtyItemMsgStrings(itemMsg);
            Marshaler.UnmarshalKeyedProperties(itemMsg.Strings, this);
        }

        #endregion Process data for information messages.

        #region Metadata

        public override ISimObjectCollection OwnerCollection
        {
            get
            {
                // The owner must be a Model; the connection lives in that model's Connections
                // collection.
                AssertUtilities.IsKindOf(Owner, typeof(Model));
                return ((Model)Owner).Connections;
            }
        }

        #endregion Metadata

        /// <summary>
        /// True when the connection is in error (the name <see cref="Error"/> notifies under).
        /// </summary>
        public bool IsError => this.error;
    }
}
