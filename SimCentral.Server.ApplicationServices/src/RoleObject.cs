/*
 * Base for role items that travel as ItemMsg messages. The main constructor sets the name, its
 * lowercase copy, the item type and revision 1, and builds a primary key once from the starting
 * name. AssembleItemMsg turns the object into a message. LoadFrom applies a message back only
 * after ValidateMessage has found that the message's name, revision and type all equal the
 * object's own; subclasses extend both methods.
 */
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.Shared;
using System;
using System.Diagnostics;
using System.Collections.Generic;
using Ixvoto.Utilities;

namespace SimCentral.Server.ApplicationServices
{
    [DebuggerDisplay("{Name} {ItemType}")]
    public abstract class RoleObject
    {
        private string itemType;
        private string name;
        private string lowercaseName;

        private readonly RoleObject owner;
        /// <summary>
        /// Built once in the constructor from the starting name and readonly, so a later change
        /// through Name leaves PrimaryKey as it was.
        /// </summary>
        private readonly PrimaryKey key;

        /// <summary>
        /// Leaves every field null and Revision at 0; only the other constructor checks the name
        /// and type and builds the key.
        /// </summary>
        protected RoleObject() { }

        protected RoleObject(RoleObject owner, string name, string type)
        {
            if (string.IsNullOrEmpty(name))
                throw new ArgumentNullException("name", "Role name can't be empty");

            if (string.IsNullOrEmpty(type))
                throw new ArgumentNullException("type", "Item Type can't be empty");

            this.owner = owner;
            this.name = name;
            lowercaseName = name.ToLowerInvariant();
            itemType = type;

            // New objects start at revision 1, and ValidateMessage rejects any message whose
            // ObjectRevision differs from the current value.
            Revision = 1;
            key = new PrimaryKey(NamespaceKey.KeyNamespace.Role, this.name);
        }

        public string Description { get; set; }
        public string ItemType
        {
            get { return itemType; }
            set { itemType = value; }
        }
        public string Name
        {
            get { return name; }
            // Assigning a name also refreshes the lowercase copy, but not the primary key.
            set
            {
                name = value;
                lowercaseName = value.ToLowerInvariant();
            }
        }
        public string LowercaseName { get { return lowercaseName; } }
        public RoleObject Owner { get { return owner; } }
        public PrimaryKey PrimaryKey { get { return key; } }
        public int Revision { get; set; }

        /// <summary>
        /// ObjectRevision and MessageVersion both carry Revision. This method assigns Strings only
        /// when Description has non-whitespace text, and then with the single key Description.
        /// </summary>
        public virtual ItemMsg AssembleItemMsg()
        {
            var msg = new ItemMsg
            {
                Name   = Name,
                ObjectRevision = Revision,
                ItemType = ItemType,
                MessageVersion = Revision
            };

            if (!string.IsNullOrWhiteSpace(Description))
            {
                msg.Strings = new Dictionary<string, string>
                {
                    { "Description", Description }
                };
            }

            return msg;
        }

        public abstract RoleObject CopyItem(RoleObject parent, string newName);

        /// <summary>
        /// In subclasses the method overriding should handle all the written message that subclasses  implement.
        ///In the beginning of the method it should call a base class's LoadFrom() with the message to obtain a retval.
        ///Then, compare the message type with one of the subclass's message types, and call respective message's property methods.
        /// </summary>
        /// <param name="message"></param>
        /// <returns>Total field messages this method, and its respective subclass's overriding method, has loaded</returns>
        public virtual int LoadFrom(ItemMsg message)
        {
            // Validation comes first, so a mismatched message throws before any property changes.
            ValidateMessage(message);
            var retval = 0;

            string description;
            // A null Strings dictionary or a missing Description key leaves Description unchanged
            // and adds nothing. A present key counts one, even when its value is empty.
            if (message.Strings != null && message.Strings.TryGetValue("Description", out description))
            {
                Description = description;
                retval++;
            }

            return retval;
        }

        /// <summary>
        /// The comparisons are exact, so names and types must match in case. For example, a message
        /// at ObjectRevision 2 against an object at Revision 1 throws ArgumentException.
        /// </summary>
        private void ValidateMessage(ItemMsg message)
        {
            if (message == null)
            {
                throw new ArgumentNullException("message", "The message can't be null.");
            }

            if (message.Name != Name)
                throw new ArgumentException("Item name mismatch: Message is {0} and server version is {1}".FormatWith(message.Name, Name));

            if (message.ObjectRevision != Revision)
                throw new ArgumentException("Item version mismatch: Message is {0} and server version is {1}".FormatWith(message.ObjectRevision, Revision));

            if (message.ItemType != itemType)
                throw new ArgumentException("Item type mismatch: Message is {0} and server version is {1}".FormatWith(message.ItemType, itemType));
        }
    }
}
