/*
 * Holds a role's name and keyed settings and refreshes them from an item message. The Marshaler,
 * built once for the Role type, applies the message's string values and then its bool values to
 * the properties marked MarshalKey. Name and UniqueId have no key and are left alone.
 */
namespace SimCentral.Client.DataServices.DataModel
{
    using DataMarshaling;
    using Ixvoto.Utilities.NotificationObjects;

    /// <summary>
    /// A user role: which simulation modes, filters and library rights the client offers. The
    /// server sends a role's values in its item messages under the keys of the MarshalKey
    /// attributes.
    /// </summary>
    public class Role : NotificationObject
    {
        /// <summary>
        /// Created once for the type and shared by all roles.
        /// </summary>
        private static readonly Marshaler RoleMarshaler = new Marshaler(typeof(Role));

        private string description;
        private string roleType;
        private bool process;
        private bool fluidFlow;
        private bool dynamics;
        private bool favorites;
        private string simulationManagerFilter;
        private string modelLibraryFilter;
        private bool canEditLibraryHelp;
        private bool canHideModel;
        private bool canEditLibrary;

        public Role(string name)
        {
            this.Name = name;
        }

        public string Name { get; set; }

        /// <summary>Set by each view model that wraps the role.</summary>
        public string UniqueId { get; set; }

        [MarshalKey]
        public string Description { get => this.description; set => this.SetProperty(ref this.description, value); }

        /// <summary>
        /// Keyed as "Type" in the message rather than by the property name; CanHideModel and
        /// CanEditLibrary below also use keys of their own.
        /// </summary>
        [MarshalKey("Type")]
        public string RoleType { get => this.roleType; set => this.SetProperty(ref this.roleType, value); }

        [MarshalKey]
        public bool Process { get => this.process; set => this.SetProperty(ref this.process, value); }

        [MarshalKey]
        public bool FluidFlow { get => this.fluidFlow; set => this.SetProperty(ref this.fluidFlow, value); }

        [MarshalKey]
        public bool Dynamics { get => this.dynamics; set => this.SetProperty(ref this.dynamics, value); }

        [MarshalKey]
        public bool Favorites { get => this.favorites; set => this.SetProperty(ref this.favorites, value); }

        [MarshalKey]
        public string SimulationManagerFilter { get => this.simulationManagerFilter; set => this.SetProperty(ref this.simulationManagerFilter, value); }

        [MarshalKey]
        public string ModelLibraryFilter { get => this.modelLibraryFilter; set => this.SetProperty(ref this.modelLibraryFilter, value); }

        [MarshalKey]
        public bool CanEditLibraryHelp { get => this.canEditLibraryHelp; set => this.SetProperty(ref this.canEditLibraryHelp, value); }

        [MarshalKey("HideModel")]
        public bool CanHideModel { get => this.canHideModel; set => this.SetProperty(ref this.canHideModel, value); }

        [MarshalKey("EditLibrary")]
        public bool CanEditLibrary { get => this.canEditLibrary; set => this.SetProperty(ref this.canEditLibrary, value); }

        /// <summary>
        /// Takes the values of the role's item message.
        /// </summary>
        public void ProcessDirtyItemMsg(Messages.ItemMsg itemMsg)
        {
            // A null dictionary is skipped, so a message carrying only bools or only strings is
            // still applied.
            if (itemMsg.Strings != null)
            {
                RoleMarshaler.UnmarshalKeyedProperties(itemMsg.Strings, this);
            }

            if (itemMsg.Bools != null)
            {
                RoleMarshaler.UnmarshalKeyedProperties(itemMsg.Bools, this);
            }
        }
    }
}
