/*
 * Represents a variable entry inside a profile item as a sim object of type "VariableItem". It
 * carries a key, a validity flag and an error message, and each raises a property-change
 * notification. Its owner collection is the VariableItems of its parent profile item. Incoming
 * item messages leave its boolean and number fields unchanged.
 */
using NextGenServices.Proxy.ISimSessionService;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.DataServices
{
    public class ProfileVariableItem : SimObject, IProfileVariableItem
    {
        private string variableKey;

        public string VariableKey
        {
            get { return variableKey; }
            set
            {
                // A notification is raised only on a real change, so setting the same key twice
                // raises one event.
                if (variableKey != value)
                {
                    variableKey = value;
                    OnPropertyChanged("VariableKey");
                }
            }
        }

        private bool isValidSimObject;

        public bool IsValidSimObject
        {
            get
            {
                return isValidSimObject;
            }

            set
            {
                if (isValidSimObject != value)
                {
                    isValidSimObject = value;
                    OnPropertyChanged("IsValidSimObject");
                }
            }
        }

        private string errorMessage;

        public string ErrorMessage
        {
            get
            {
                return errorMessage;
            }

            set
            {
                if (errorMessage != value)
                {
                    errorMessage = value;
                    OnPropertyChanged("ErrorMessage");
                }
            }
        }

        /// <summary>
        /// The owner goes to the base constructor and is also kept as Parent. Parent is set only
        /// after the base constructor has run, so OwnerCollection resolves only once construction
        /// ends.
        /// </summary>
        public ProfileVariableItem(IProfileItem owner, string description, string name)
            : base(owner, name, "VariableItem")
        {
            Parent = owner;
            Description = description;
        }

        public IProfileItem Parent { get; private set; }

        // The owner collection of a profile variable item is in a profile item owned by a profile
        public override ISimObjectCollection OwnerCollection
        {
            get
            {
                return Parent.VariableItems;
            }
        }

        /// <summary>
        /// Both overrides are empty, so the boolean and double fields of a dirty item message are
        /// not applied to this item.
        /// </summary>
        public override void ProcessDirtyItemMsgBooleans(Messages.ItemMsg itemMsg) { }
        public override void ProcessDirtyItemMsgDoubles(Messages.ItemMsg itemMsg) { }
    }
}
