using System;
using System.Collections.Generic;

using Ixvoto.Utilities;

using NextGenServices.Contract.ISimSessionService.Messages;

using SimCentral.Server.Shared;

namespace SimCentral.Server.LibraryManagement.Shared.Uom
{
    /// <summary>
    /// Base class for all Library Management objects
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("{Name} {ItemType} {Owner}")]
    public abstract class UomObject
    {
        /// <summary>
        /// A default constructor for serialization
        /// </summary>
        protected UomObject()
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UomObject"/> class with the specified owner and child name/id.
        /// </summary>
        /// <param name="owner">the owner of this child. Can be null</param>
        /// <param name="name">name of this new child</param>
        /// <param name="type">type of this child</param>
        protected UomObject(UomObject owner, string name, string type)
        {
            if (string.IsNullOrEmpty(name))
            {
                // A null or empty name is rejected because it forms the PrimaryKey used as the
                // cache key.
                throw new ArgumentNullException("name", "Child name can't be empty");
            }

            if (string.IsNullOrEmpty(type))
            {
                throw new ArgumentNullException("type", "Item Type can't be empty");
            }
            
            this.Owner = owner;
            this.Name = name;
            this.ItemType = type;
            Revision = 1;

            // Every UomObject uses the UomSlate namespace whatever its type. The key is fixed from
            // the name here, so setting Name afterwards leaves PrimaryKey stale.
            this.PrimaryKey = new PrimaryKey(NamespaceKey.KeyNamespace.UomSlate, this.Name);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UomObject"/> class using source as a 
        /// template for all data except for the PrimaryKey.
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="newName"></param>
        /// <param name="source">A UomSlate of a matching type</param>
        /// <param name="itemType"></param>
        protected UomObject(UomObject owner, string newName, UomObject source, string itemType)
            : this(owner, newName, itemType)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source", "Source is null");
            }

            // A source of type itemType + "Template" is also accepted. For example, itemType
            // "UomSlate" accepts a source of type "UomSlateTemplate".
            if ((source.ItemType != itemType) && ((itemType + "Template") != source.ItemType))
            {
                throw new ArgumentException(StringUtilities.FormatWith("source.ItemType ({0}) does not match itemType ({1})",
                                                              source.ItemType, 
                                                              itemType));
            }
            
            Description  = source.Description;
            // Revision is taken from the source, replacing the 1 set by the chained constructor.
            Revision     = source.Revision;
        }

        /// <summary>
        /// Creates a copy of this item with a new name.
        /// </summary>
        public abstract UomObject CopyItem(UomObject parent, string newName);

        /// <summary>
        /// Gets or sets a string description.
        /// </summary>
        public string Description { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the type of the item.
        /// </summary>
        public string ItemType { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets the owner.
        /// </summary>
        public UomObject Owner { get; }

        /// <summary>
        /// Gets the primary key
        /// </summary>
        public PrimaryKey PrimaryKey { get; }

        /// <summary>
        /// Gets or sets the revision.
        /// </summary>
        public int Revision { get; set;  }

        public DateTime CreatedDate { get; set; }

        /// <summary>
        /// Assemble Thermodynamic object into an ItemMsg object 
        /// </summary>
        /// <returns>An ItemMsg object containing all of the data</returns>
        public virtual ItemMsg AssembleItemMsg()
        {
            ItemMsg item = new ItemMsg
                           {
                               Name       = Name,
                               ObjectRevision = Revision,
                               ItemType   = ItemType,
                               MessageVersion = Revision,
                           };


            // Strings stays null when there is no description. Subclasses that read item.Strings
            // must allow for this or replace it.
            if (!string.IsNullOrWhiteSpace(Description))
            {
                item.Strings = new Dictionary<string, string>(StringComparer.Ordinal)
                               {
                                   {"Description", Description}
                               };
            }

            return item;
        }

        /// <summary>
        /// Handles updating from a unit of work
        /// </summary>
        /// <param name="work">An UnitOfWorkMsg containing changes to process</param>
        public virtual void UpdateFromUnitOfWork(UnitOfWorkMsg work)
        {
        }


        /// <summary>
        /// Updates this object with the information from message
        /// </summary>
        public virtual int LoadFrom(ItemMsg message)
        {
            if (message == null)
            {
                throw new ArgumentNullException("message", "The message can't be null.");
            }
            else if (message.Name != Name)
            {
                throw new ArgumentException(StringUtilities.FormatWith(
                        "Item name mismatch: Message is {0} and server version is {1}", message.Name, Name));
            }
            else if (message.ItemType != ItemType)
            {
                throw new ArgumentException(StringUtilities.FormatWith(
                        "Item type mismatch: Message is {0} and server version is {1}", message.ItemType, ItemType));
            }

            int count = 0;

            // Load description
            if ((message.Strings != null) && (message.Strings.TryGetValue("Description", out var description)))
            {
                Description = description;
                ++count;
            }

            return count;
        }
    }
}
