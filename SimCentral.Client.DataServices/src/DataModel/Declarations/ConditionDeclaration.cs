namespace SimCentral.Client.DataServices.DataModel.Declarations
{
    using Abstract;
    using DataMarshaling;
    using Helpers;
    using Interfaces;
    using Ixvoto.Utilities;
    using NextGenServices.Proxy.ISimSessionService;

    /// <summary>
    /// Holds a named condition expression together with its error state; the marshal keys map the
    /// server's Strings, Bools and Ints entries onto its properties.
    /// </summary>
    public class ConditionDeclaration : SimObject
    {
        private static readonly Marshaler Marshaler = new Marshaler(typeof(ConditionDeclaration));
        
        private string conditionErrorMessage;
        private string expression;
        private bool hasError;
        private string renameConditionsInSimObjects;

        /// <summary>
        /// Creates a new instance of the ConditionDeclaration
        /// </summary>
        /// <param name="owner">The owner of this new declaration.  Typically, the simulation object being instantiated.</param>
        /// <param name="name">The name of this conditional declaration.</param>
        public ConditionDeclaration(SimObject owner, string name)
            : base(owner, name, "Condition", null, null)
        {
        }

        /// <summary>
        /// Creates a new instance of the ConditionDeclaration
        /// </summary>
        /// <param name="owner">The owner of this new declaration.  Typically, the simulation object being instantiated.</param>
        /// <param name="name">The name of this conditional declaration.</param>
        public ConditionDeclaration(ISimObject owner, string name)
            : base(owner, name, "Condition", null, null)
        {
        }

        /// <inheritdoc />
        /// <summary>
        /// Creates a new instance of the ConditionDeclaration
        /// </summary>
        /// <param name="owner">The owner of this statement.  Conditions typically store state
        /// information about the sim objects they are stored in, so as a result, their owner
        /// should be the sim object itself.</param>
        /// <param name="item">The item.</param>
        public ConditionDeclaration(SimObject owner, Messages.ItemMsg item)
            : base(owner, item.Name, "Condition", item, null)
        {
            // The base constructor has already read item.Name, so a null item throws there before
            // this check runs.
            item.IsNotNull();
        }

        /// <summary>
        /// Gets / Sets the ConditionErrorMessage property value
        /// </summary>
        [MarshalKey("ToolTip")]
        public string ConditionErrorMessage
        {
            get { return this.conditionErrorMessage; }
            set { this.SetProperty(ref this.conditionErrorMessage, value); }
        }

        /// <inheritdoc />
        public override bool Editable => this.Owner == null || this.Owner.Editable;

        /// <summary>
        /// The server reads a change of a library model's condition (the model editor's) in the model's unit of work,
        /// the condition being its dirty item; elsewhere a condition keys its own.
        /// </summary>
        public override Messages.UnitOfWorkMsg CreateUowMsg() => this.Owner?.Owner is ILibrary ? CreateUowMsg(this.Owner) : base.CreateUowMsg();

        /// <summary>
        /// Gets the Expression.
        /// </summary>
        public string GuiExpression
        {
            get { return this.expression; }
            // The setter does not store the value; it sends an Expression change to the server,
            // and the local value changes only when the server update comes back through
            // ServerExpression.
            set
            {
                if (this.expression != value)
                {
                    var uowMsg = GenerateUowForPropertyChange("Expression", value);
                    ServerFactory.ClientDataAccess.UpdateUnitOfWork(uowMsg);
                }
            }
        }

        /// <summary>
        /// Gets the HasError.
        /// </summary>
        [MarshalKey("Error")]
        public bool HasError
        {
            get { return this.hasError; }
            set { this.SetProperty(ref this.hasError, value); }
        }

        /// <inheritdoc />
        public override ISimObjectCollection OwnerCollection
        {
            get
            {
                // The returned value is discarded, so a non-Model owner still fails at the cast
                // just below with InvalidCastException.
                this.Owner.IsKindOf(typeof(Model));
                return ((Model)this.Owner).ConditionDeclarations;
            }
        }

        /// <summary>
        /// Gets/Sets the RenameConditionsInSimObjects property value
        /// </summary>
        [MarshalKey("Rename")]
        public string RenameConditionsInSimObjects
        {
            get { return this.renameConditionsInSimObjects; }
            set
            {
                // Renaming also changes Name, so ToString and anything keyed by Name now follow
                // the new value.
                if (RenameConditionsInSimObjects != value)
                {
                    this.renameConditionsInSimObjects = value;
                    this.Name = value;

                    this.OnPropertyChanged("RenameConditionsInSimObjects");
                }
            }
        }

        /// <summary>
        /// Gets the Expression.
        /// </summary>
        [MarshalKey("Expression")]
        public string ServerExpression
        {
            get { return this.expression; }
            set
            {
                if (this.expression != value)
                {
                    this.expression = value;
                    this.OnPropertyChanged("ServerExpression");
                    // "Expression" is raised as well, for bindings that use that name instead of
                    // either property name.
                    this.OnPropertyChanged("Expression");
                }
            }
        }
        
        /// <inheritdoc />
        public override void ProcessDirtyItemMsgBooleans(Messages.ItemMsg itemMsg)
        {
            Marshaler.UnmarshalKeyedProperties(itemMsg.Bools, this);
        }

        /// <inheritdoc />
        public override void ProcessDirtyItemMsgDoubles(Messages.ItemMsg itemMsg)
        {
            // Doubles are not marshaled for conditions, so any double dirty item sent here throws.
            throw new DoesNotExecuteException("this simulation object subclass does not process these types");
        }

        /// <inheritdoc />
        public override void ProcessDirtyItemMsgInts(Messages.ItemMsg itemMsg)
        {
            base.ProcessDirtyItemMsgInts(itemMsg);
            Marshaler.UnmarshalKeyedProperties(itemMsg.Ints, this);
        }

        /// <inheritdoc />
        public override void ProcessDirtyItemMsgStrings(Messages.ItemMsg itemMsg)
        {
            base.ProcessDirtyItemMsgStrings(itemMsg);
            Marshaler.UnmarshalKeyedProperties(itemMsg.Strings, this);
        }

        /// <inheritdoc />
        public override string ToString()
        {
            return this.Name;
        }
    }
}
