using IDataFramework.Interfaces;

using System.Collections.Generic;

namespace IDataFramework.Implementation
{
    /// <summary>
    /// Describes a specific piece of an Item (Dynamic Collection of Objects and their Values).
    /// </summary>
    public class RegisteredItemV2 : IRegisteredItemV2
    {
        /// <summary>
        /// Collection Of Ids, and Lists of Item Pieces
        /// </summary>
        private readonly List<ulong> idsField;

        /// <summary>
        /// Readonly; the piece of an Item described by this Class.  Includes Namespace and Branch.
        /// </summary>
        private readonly string nameField;

        /// <summary>
        /// The unique identifier for the data linkage.  Starts as <see cref="InvalidDataSourceHandle"/>.
        /// </summary>
        private ulong dataSourceHandleField;

        /// <summary>
        /// Local variable used to track if the Registered Item is Writeable
        /// </summary>
        private bool isWritableField;

        /// <summary>
        /// Local variable used to track if the item is system driven
        /// </summary>
        private bool isSystemItemField;

        /// <summary>
        /// Local copy of the Data Source.
        /// </summary>
        private IDataSourceV2 dataSourceField;

        /// <summary>
        /// A Class that wraps an Item (Branch / piece of on Item), and the Ids (pointers at dynamically associated Modules).
        /// </summary>
        /// <param name="name">String name of the Item piece.  Includes Namespace and Branch.</param>
        /// <param name="isSystemItem">Local variable used to track if the item is system driven</param>
        public RegisteredItemV2(string name, bool isSystemItem = false)
        {
            // Initialize collection of ids.  These will get Added later.
            this.idsField = new List<ulong>();

            // Store the Name
            this.nameField = name;

            // Set the flag to know if it is system driven
            this.isSystemItemField = isSystemItem;

            // Initilaize the Writeable value
            this.isWritableField = false;

            // Initialize the Data Source
            this.dataSourceField = null;

            // Initialize the Data Source Handle
            this.dataSourceHandleField = InvalidDataSourceHandle;
        }

        /// <summary>
        /// Gets <see cref="InvalidDataSourceHandle"/>
        /// </summary>
        public static ulong InvalidDataSourceHandle
        {
            // ulong.MaxValue serves as the "no handle" sentinel, so a data source must never hand
            // out this value as a real handle; anything still holding it has not been registered.
            get
            {
                // The constructors of both RegisteredItemV2 and PublishItemValue start from this
                // value, so changing it changes what every unregistered item reports.
                return ulong.MaxValue;
            }
        }

        #region Public Properties

        /// <summary>
        /// Gets <see cref="nameField"/>
        /// </summary>
        public string Name
        {
            // The name is fixed at construction and has no setter, so renaming an item means
            // creating a new one.
            get
            {
                return this.nameField;
            }
        }

        /// <summary>
        /// Gets and Sets <see cref="dataSourceHandleField"/>
        /// </summary>
        public ulong DataSourceHandle { get => dataSourceHandleField; set => dataSourceHandleField = value; }

        /// <summary>
        /// Gets <see cref="idsField"/>
        /// </summary>
        public ICollection<ulong> Ids
        {
            get
            {
                // This returns the live backing list, not a copy, so callers that add through it
                // bypass the duplicate check in AddItemId.
                return this.idsField;
            }
        }

        /// <summary>
        /// Gets and Sets <see cref="IsSystemItem"/>
        /// </summary>
        public bool IsSystemItem { get => isSystemItemField; set => isSystemItemField = value; }

        /// <summary>
        /// Gets Sets <see cref="IsWritable"/>
        /// </summary>
        public bool IsWritable { get => isWritableField; set => isWritableField = value; }

        /// <summary>
        /// Gets and Sets <see cref="dataSourceField"/>
        /// </summary>
        public IDataSourceV2 DataSource { get => dataSourceField; set => dataSourceField = value; }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Add a Data Attribute Id (to local List only!)
        /// </summary>
        /// <param name="itemId">ulong Id of the Data Attribute</param>
        public void AddItemId(ulong itemId)
        {
            // Duplicate ids are ignored, so adding the same id twice leaves one entry and a single
            // RemoveItemId call clears it.
            if (!this.idsField.Contains(itemId))
            {
                this.idsField.Add(itemId);
            }
        }

        /// <summary>
        /// Remove a Data Attribute Id (doesn't unregister!)
        /// </summary>
        /// <param name="itemId">ulong Id of the Data Attribute</param>
        public void RemoveItemId(ulong itemId)
        {
            // Removing an id that is not present is a no-op; List.Remove just returns false and
            // nothing throws.
            this.idsField.Remove(itemId);
        }

        #endregion Public Methods
    }
}
