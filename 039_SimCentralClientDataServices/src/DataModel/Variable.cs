namespace SimCentral.Client.DataServices.DataModel
{
    using System.Linq;
    using DataMarshaling;
    using Helpers;
    using Interfaces;
    using Ixvoto.Utilities;
    using NextGenServices.Contract.ISimSessionService.Messages;

    /// <summary>
    /// A variable of a model or equation, with its elements (one for a scalar, one per index or
    /// component for an array). Its attributes come from its item and browse entity.
    /// </summary>
    public class Variable : SimObject, IInternalVariable
    {
        private static readonly Marshaler VariableMarshaler = new Marshaler(typeof(Variable));

        private bool isCompList;
        private bool isConnectorVariable;
        private bool specificationFromTypeInCurrentMode;
        private CommonConstants.SpecificationLockOptions specificationLockInCurrentMode;
        private string varTypeAttribute;

        public Variable(ISimObject owner, ItemMsg item)
            : base(owner, item.Name, "Variable", item)
        {
        }

        public Variable(ISimObject owner, string name)
            : base(owner, name, "Variable")
        {
        }

        public bool IsLoading { get; set; }

        public ObservableRangeCollection<IVariableElement> VariableElements { get; } = new ObservableRangeCollection<IVariableElement>();

        [MarshalKey]
        public bool IsCompList { get => this.isCompList; set => this.SetProperty(ref this.isCompList, value); }

        [MarshalKey]
        public bool IsConnectorVariable { get => this.isConnectorVariable; set => this.SetProperty(ref this.isConnectorVariable, value); }

        [MarshalKey]
        public bool SpecificationFromTypeInCurrentMode { get => this.specificationFromTypeInCurrentMode; set => this.SetProperty(ref this.specificationFromTypeInCurrentMode, value); }

        public CommonConstants.SpecificationLockOptions SpecificationLockInCurrentMode
        {
            get => this.specificationLockInCurrentMode;
            set
            {
                if (this.SetProperty(ref this.specificationLockInCurrentMode, value))
                {
                    this.UpdateAllVariableElementsLockStatus();
                }
            }
        }

        [MarshalKey]
        public string VarTypeAttribute { get => this.varTypeAttribute; set => this.SetProperty(ref this.varTypeAttribute, value); }

        /// <summary>
        /// Tells the elements that which of them is the last one the specification lock keeps may
        /// have changed.
        /// </summary>
        public void UpdateAllVariableElementsLockStatus()
        {
            foreach (var element in this.VariableElements.OfType<VariableElement>())
            {
                element.OnPropertyChanged(nameof(VariableElement.IsSpecificationLockedAsLastOneInArray));
            }
        }

        public virtual void SubscribeIDataPoints()
        {
        }

        public virtual void UnSubscribeIDataPoints()
        {
        }

        public override void ProcessDirtyItemMsgBooleans(ItemMsg itemMsg)
        {
            base.ProcessDirtyItemMsgBooleans(itemMsg);
            VariableMarshaler.UnmarshalKeyedProperties(itemMsg.Bools, this);
        }

        public override void ProcessDirtyItemMsgStrings(ItemMsg itemMsg)
        {
            base.ProcessDirtyItemMsgStrings(itemMsg);
            VariableMarshaler.UnmarshalKeyedProperties(itemMsg.Strings, this);
        }
    }
}
