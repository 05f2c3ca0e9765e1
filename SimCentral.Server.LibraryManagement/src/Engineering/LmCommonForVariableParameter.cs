namespace SimCentral.Server.LibraryManagement.Engineering
{
    using System.Linq;
    using SimCentral.Server.LibraryManagement.Engineering.Models;
    using SimCentral.Server.LibraryManagement.Interfaces;
    using SimCentral.Server.Shared;

    /// <summary>
    /// Library Management Common for Variable and Parameter
    /// </summary>
    public abstract class LmCommonForVariableParameter : SimObject, ILmCommonForVariableParameter
    {
        /// <summary>
        /// The connect to top level
        /// </summary>
        private bool connectToTopLevel;

        /// <summary>
        /// The name of the connection created to communicate
        /// with the top level SimObject - initialized to the name
        /// </summary>
        private string connectionToTopLevelSimObjectSuffix;

        /// <summary>
        /// Initializes a new instance of the <see cref="LmCommonForVariableParameter" /> class.
        /// </summary>
        /// <param name="owner">The owner.</param>
        /// <param name="name">The name.</param>
        /// <param name="type">The type.</param>
        protected LmCommonForVariableParameter(ISimObject owner, string name, SimObject.ItemTypes type) : base(owner, name, type)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LmCommonForVariableParameter" /> class.
        /// </summary>
        /// <param name="owner">The owner.</param>
        /// <param name="newName">The name.</param>
        /// <param name="source">The source.</param>
        /// <param name="itemType">Type of the item.</param>
        protected LmCommonForVariableParameter(ISimObject owner, string newName, ILmCommonForVariableParameter source, SimObject.ItemTypes itemType) : base(owner, newName, source, itemType)
        {
            // Only the flag is copied, without building a connection; the suffix stays null until
            // the flag is next changed.
            this.connectToTopLevel = source.ConnectToTopLevel;
        }

        /// <summary>
        /// Gets the name of the connection to top SIM object.
        /// </summary>
        private string NameOfConnectionToTopLevelSimObject
        {
            get
            {
                // The suffix is set from the name when the connection is first made and updated on
                // rename, so the connection can still be found.
                return @"$ConnBackToAncestor_" + this.connectionToTopLevelSimObjectSuffix;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [connect to top level].
        /// </summary>
        public bool ConnectToTopLevel
        {
            get
            {
                return this.connectToTopLevel;
            }

            set
            {
                if (this.connectToTopLevel != value)
                {
                    // The suffix is fixed on first change so a later removal looks up the same
                    // connection name.
                    if (this.connectionToTopLevelSimObjectSuffix == null)
                    {
                        this.connectionToTopLevelSimObjectSuffix = this.Name;
                    }

                    this.connectToTopLevel = value;

                    if (value)
                    {
                        this.AddConnectionToTopLevelObject();
                    }
                    else
                    {
                        this.RemoveConnectionToTopLevelObject();
                    }
                }
            }
        }

        /// <summary>
        /// Pres the delete.
        /// </summary>
        public override void PreDelete()
        {
            // Removing does nothing when no connection exists, so this is harmless on objects
            // never connected.
            this.RemoveConnectionToTopLevelObject();
        }

        /// <summary>
        /// Processes the rename and calls the base method.
        /// </summary>
        /// <param name="originator">The originator.</param>
        public override void ProcessRename(ISimObject originator)
        {
            if (this.connectToTopLevel)
            {
                // The connection is removed under the old suffix before it changes, or it would be
                // left behind under the old name.
                this.RemoveConnectionToTopLevelObject();
                this.connectionToTopLevelSimObjectSuffix = this.Name;
                this.AddConnectionToTopLevelObject();
            }

            base.ProcessRename(originator);
        }

        /// <summary>
        /// Adds the connection that connects this copy of the variable
        /// or parameter object to the corresponding variable at the top most level of
        /// the hierarchy.
        /// </summary>
        private void AddConnectionToTopLevelObject()
        {
            ((ILmModelBase)this.Owner).AddInternalConnection(
                this.NameOfConnectionToTopLevelSimObject,
                this.ItemTypeString,
                new RelativeKey(this.Owner, this.Name),
                new RelativeKey(this.Owner, this.Name));
        }

        /// <summary>
        /// Removes the connection to top level object.
        /// </summary>
        private void RemoveConnectionToTopLevelObject()
        {
            ILmModelBase owner = (ILmModelBase)this.Owner;
            IConnection connection;
            if (owner.TryGetConnection(this.NameOfConnectionToTopLevelSimObject, out connection))
            {
                owner.RemoveChild(connection);
            }
        }

        /// <summary>
        /// The group of the owning model that this variable or parameter names (IGroupable.Group), or null.
        /// </summary>
        private IGroup ModelGroup => this is IGroupable groupable && !string.IsNullOrEmpty(groupable.Group) &&
                                     Owner is ILmModelBase model && model.GroupsDictionary.TryGetSimObject(groupable.Group, out var group) ? group : null;

        public int ModelGroupSequenceId => ModelGroup?.SequenceId ?? 0;

        public string ModelGroupDescription => ModelGroup?.Description;

        public bool GroupIsExpandedByDefault => ModelGroup?.IsExpandedByDefault ?? false;
    }
}
