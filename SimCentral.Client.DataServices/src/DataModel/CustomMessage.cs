namespace SimCentral.Client.DataServices.DataModel
{
   using SimCentral.Client.DataServices.DataMarshaling;
   using SimCentral.Client.DataServices.DataModel.Abstract;
   using SimCentral.Client.DataServices.Interfaces;

   using NextGenServices.Proxy.ISimSessionService;
   using NextGenServices.Proxy.ISimSessionService.SimSessionService;
   using NextGenServices.Contract.ISimSessionService.Messages;

   /// <summary>
   /// The CustomMessage class.
   /// </summary>
   
   public class CustomMessage : SimObject, ICustomMessage
   {
      /// <summary>
      /// Built once per type. It maps the server keys, including "Error" and "ToolTip", to the
      /// properties below.
      /// </summary>
      private static readonly Marshaler Marshaler = new Marshaler(typeof(CustomMessage));

      /// <summary>
      /// Backing field for Condition Name.
      /// </summary>
      private string conditionName;

      /// <summary>
      /// Backing field for Severity.
      /// </summary>
      private string severity;

      /// <summary>
      /// Backing field for Expression.
      /// </summary>
      private string expression;

      /// <summary>
      /// Backing field for Message.
      /// </summary>
      private string message;

      /// <summary>
      /// Backing field for the Has Error flag.
      /// </summary>
      private bool hasError;

      /// <summary>
      /// Backing field for Tooltip.
      /// </summary>
      private string tooltip;

      /// <summary>
      /// Backing field for Severity Choices.
      /// </summary>
      private string severityChoices;

      /// <summary>
      /// Initializes a new instance of the <see cref="CustomMessage"/> class.
      /// Constructor use with serialization.
      /// </summary>
      /// <param name="owner">The value of the owner.</param>
      /// <param name="name">The value of the name.</param>
      /// <param name="type">The value of the type.</param>
      /// <param name="item">The value of the item messageary.</param>

      public CustomMessage(ISimObject owner, string name, string type, ItemMsg item)
         : base(owner, name, type, item)
      {
      }

      /// <summary>
      /// Initializes a new instance of the <see cref="CustomMessage"/> class.
      /// Constructor for when a new model item is created.
      /// </summary>
      /// <param name="owner">The value of the owner.</param>
      /// <param name="name">The value of the name.</param>
      /// <param name="type">The value of the type.</param>

      public CustomMessage(ISimObject owner, string name, string type)
          : base(owner, name, type)
      {
      }

      /// <summary>
      /// Initializes a new instance of the <see cref="CustomMessage"/> class.
      /// Constructor used to reconstruct a Custom Message item from the database.
      /// </summary>
      /// <param name="owner">The value of the owner.</param>
      /// <param name="item">The value of the item messageary.</param>

      public CustomMessage(ISimObject owner, ItemMsg item)
          : base(owner, item.Name, "CustomMessage", item)
      {
      }

      /// <summary>
      /// Gets the collection in which this <see cref="CustomMessage"/> should be added.
      /// </summary>

      public override ISimObjectCollection OwnerCollection
      {
         get
         {
            // The owner must be a Model, or this cast throws.
            return ((Model)this.Owner).CustomMessages;
         }
      }

      /// <summary>
      /// The server reads a change of a library model's custom message (the model editor's) in the model's unit of
      /// work, the message being its dirty item; elsewhere a message keys its own.
      /// </summary>
      public override UnitOfWorkMsg CreateUowMsg() => this.Owner?.Owner is ILibrary ? CreateUowMsg(this.Owner) : base.CreateUowMsg();

      /// <summary>
      /// Gets or sets the Condition Name.
      /// </summary>
      [MarshalKey]
      public string ConditionName
      {
         get
         {
            return this.conditionName;
         }

         set
         {
            this.SetProperty(ref this.conditionName, value);
         }
      }

      /// <summary>
      /// Gets or sets the Severity.
      /// </summary>
      [MarshalKey]
      public string Severity
      {
         get
         {
            return this.severity;
         }

         set
         {
            this.SetProperty(ref this.severity, value);
         }
      }

      /// <summary>
      /// Gets or sets the Expression.
      /// </summary>
      [MarshalKey]
      public string Expression
      {
         get
         {
            return this.expression;
         }

         set
         {
            this.SetProperty(ref this.expression, value);
            // A "Test" change notification is raised on every set, even when the expression value
            // did not change.
            this.OnPropertyChanged("Test");
         }
      }

      /// <summary>
      /// Gets or sets the Message.
      /// </summary>
      [MarshalKey]
      public string Message
      {
         get
         {
            return this.message;
         }

         set
         {
            this.SetProperty(ref this.message, value);
         }
      }

      /// <summary>
      /// Gets or sets the Has Error flag.
      /// </summary>
      [MarshalKey("Error")]
      public bool HasError
      {
         get
         {
            return this.hasError;
         }

         set
         {
            this.SetProperty(ref this.hasError, value);
         }
      }

      /// <summary>
      /// Gets or sets the Tooltip.
      /// </summary>
      [MarshalKey("ToolTip")]
      public string Tooltip
      {
         get
         {
            return this.tooltip;
         }

         set
         {
            this.SetProperty(ref this.tooltip, value);
         }
      }

      /// <summary>
      /// The Severity Choices.
      /// </summary>
      [MarshalKey]
      public string SeverityChoices
      {
         get
         {
            return this.severityChoices;
         }

         set
         {
            this.SetProperty(ref this.severityChoices, value);
         }
      }

      /// <inheritdoc />
      public override void ProcessDirtyItemMsgBooleans(ItemMsg itemMsg)
      {
         // The base class is not called here, so only the keyed boolean properties of this class,
         // such as HasError, are updated.
         Marshaler.UnmarshalKeyedProperties(itemMsg.Bools, this);
      }

      /// <inheritdoc />
      public override void ProcessDirtyItemMsgDoubles(ItemMsg itemMsg)
      {
      }

      /// <summary>
      /// Called when a message is received from the server.
      ///  This method is typically only called when things change externally.
      /// </summary>
      /// <param name="itemMsg">The new value set by the server.</param>

      public override void ProcessDirtyItemMsgStrings(ItemMsg itemMsg)
      {
         // The base class is processed first, and then the keyed string properties of this class
         // are applied from the same message.
         base.ProcessDirtyItemMsgStrings(itemMsg);
         Marshaler.UnmarshalKeyedProperties(itemMsg.Strings, this);
      }
   }
}
