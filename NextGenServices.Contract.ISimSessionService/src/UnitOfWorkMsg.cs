/*
 * Describes a batch of changes to one object: identifiers for the user, namespace and object, the
 * owners, and four item arrays for clean, new, dirty and removed items. Each instance built
 * locally gets a process-wide sequence number as its MessageId. The Add methods grow the new,
 * dirty and removed arrays one item at a time, and ResetDirtyItems clears the dirty ones. The
 * HasOnly checks let a caller see whether the message holds just one kind of change, and ToString
 * renders the key and every non-null item array.
 */
namespace NextGenServices.Contract.ISimSessionService.Messages {
    using System.Linq;
    using System.Text;
    using System.Runtime.Serialization;

    [DataContractAttribute(Name = "UnitOfWorkMsg", Namespace = "http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.40.4/UnitOfWorkMsg")]
    public class UnitOfWorkMsg : IResponse, System.Runtime.Serialization.IExtensibleDataObject {

        /// <summary>
        /// Shared by all instances in the process and starting at 0, so the first MessageId handed
        /// out is 1.
        /// </summary>
        private static long counter = 0;

	    public UnitOfWorkMsg(){
		    // Interlocked.Increment keeps ids unique when messages are built on several threads at
		    // once. The serializer creates received messages without calling this constructor, so
		    // they keep the MessageId they were sent with and leave the counter unchanged.
		    this.MessageId = System.Threading.Interlocked.Increment(ref counter);
	    }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public long MessageId {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string UserName {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Namespace {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public long TopObjectId {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public long ObjectId {
            get;
            set;
        }
        
        /// <summary>
        /// Null when no owners are set; ToString prints neither this nor TopObjectId.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public long[] OwnersId {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string NameKey {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ItemType {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ItemMsg[] CleanItems {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ItemMsg[] NewItems {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ItemMsg[] DirtyItems {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ItemMsg[] RemovedItems {
            get;
            set;
        }
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get;
            set;
        }

        public override string ToString(){
            StringBuilder str = new StringBuilder();
            str.AppendLine("UnitOfWorkMsg:");
            str.Append("PrimaryKey: ");
            // A null Namespace prints as ":" and a null NameKey as nothing; for example, Namespace
            // null and NameKey "K" give "PrimaryKey: :K; ". When both are set, the two are joined
            // with no separator.
            str.Append(this.Namespace ?? ":");
            str.Append(this.NameKey ?? string.Empty);
            str.AppendLine("; ");
            if (this.ItemType != null){
                str.Append("ItemType: ");
                str.Append(this.ItemType);
                str.AppendLine("; ");               
            }
            // Sections appear in the order new, clean, dirty, removed. A null array leaves its
            // heading out, while an empty one prints just the heading. Items are appended through
            // their own ToString with no separator, and a null item adds nothing.
            if (NewItems != null ) {
                str.AppendLine("NewItems:");
                foreach (ItemMsg item in NewItems){
                    str.Append(item);
                }
            }
            if (CleanItems != null ) {
                str.AppendLine("CleanItems:");
                foreach (ItemMsg item in CleanItems){
                    str.Append(item);
                }
            }
            if (DirtyItems != null){
                str.AppendLine("DirtyItems:");
                foreach (ItemMsg item in this.DirtyItems){
                    str.Append(item);
                }
            }
            if (RemovedItems != null){
                str.AppendLine("RemovedItems:");
                foreach (ItemMsg item in this.RemovedItems){
                    str.Append(item);
                }
            }
            return str.ToString();
        }

        public void ResetDirtyItems(){
            // Sets null rather than an empty array; both count as no dirty items in the HasOnly
            // checks.
            this.DirtyItems = null;
        }


        public void AddDirtyItem(ItemMsg item){
            this.DirtyItems = AddItem(item, DirtyItems);
        }

        public void AddRemovedItem(ItemMsg item){
            this.RemovedItems = AddItem(item, RemovedItems);
        }

        public void AddNewItem(ItemMsg item){
            this.NewItems = AddItem(item, NewItems);
        }

        /// <summary>
        /// Builds a new array one longer than the old one, so each add copies every existing item,
        /// and n adds cost on the order of n squared copies. A caller holding the old array does
        /// not see the new item. A null item is stored as a null element.
        /// </summary>
        private ItemMsg[] AddItem(ItemMsg item, ItemMsg[] items){
            if (items != null) {
                return items.Concat(new[] {item}).ToArray();
            }
            else {
                return new[] {item};
            }
        }
        
        /// <summary>
        /// Returns true if there are only dirty items.  Even if the dirty item array is zero length this method will return false.  
        /// </summary>
        public bool HasOnlyDirtyItems() {
            if ((this.DirtyItems == null) || (this.DirtyItems.Length == 0)) {
                return false;
            }
            // Null and empty arrays both count as absent here; for example, two dirty items with
            // an empty NewItems array and null removed and clean arrays return true.
            if (((this.NewItems != null) && (this.NewItems.Length > 0)) || ((this.RemovedItems != null) && (this.RemovedItems.Length > 0)) ||
                ((this.CleanItems != null) && (this.CleanItems.Length > 0))) {
                return false;
            }
            return true;
        }
        
        /// <summary>
        /// Returns true if there are only new items.  Even if the new item array is zero length this method will return false.  
        /// </summary>
        public bool HasOnlyNewItems() {
            if ((this.NewItems == null) || (this.NewItems.Length == 0)) {
                return false;
            }
            // Same test as HasOnlyDirtyItems, with the roles of NewItems and DirtyItems swapped.
            if (((this.DirtyItems != null) && (this.DirtyItems.Length > 0)) || ((this.RemovedItems != null) && (this.RemovedItems.Length > 0)) ||
                ((this.CleanItems != null) && (this.CleanItems.Length > 0))) {
                return false;
            }
            return true;
        }
    }
}
