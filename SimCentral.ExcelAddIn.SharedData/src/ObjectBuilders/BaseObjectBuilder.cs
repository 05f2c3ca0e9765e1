using Ixvoto.Utilities.Logging;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Common;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Runtime;
using SimCentral.ExcelAddIn.SharedData.RegistryItemsCreators;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace SimCentral.ExcelAddIn.SharedData.ObjectBuilders
{
    /// <summary>
    /// Builds server items from the formula objects, registers them with the data client, then
    /// reads or writes their values by position. The call order is Connect, CreateObjects,
    /// RegisterItems, then ReadItems or WriteItems, and finally UnRegisterItems.
    /// </summary>
    public class BaseObjectBuilder<T> : ObjectBuilder<T> where T : class, IRegistryItem
    {
        /// <summary>
        /// iDataClient
        /// </summary>
        private readonly IDataClientV2 idataClient;

        /// <summary>
        /// Flag to indicate the success or failure of Register Items.
        /// </summary>
        private bool isRegisterSucess = false;

        /// <summary>
        /// Item Ids obtained while Registering the items (T[] Objects).
        /// </summary>
        private ulong[] itemIds;

        /// <summary>
        /// Gets or sets the value to indicate whether to check for uniqueness
        /// while writing values as part of set objects.
        /// </summary>
        public bool IdentifyUniqueFormulaForWrite { get; set; }

        /// <summary>
        /// Dictionary with key as ItemName and value as IRegistryItem.
        /// This makes it easier to do items cleanup based on itemnames
        /// when bad items are encountered.
        /// </summary>
        private readonly IDictionary<string, IRegistryItem> itemNameMap = new Dictionary<string, IRegistryItem>();

        /// <summary>
        /// Dictionary with key as a numeric value of ItemId and value as ItemName.
        /// This mapping makes it easier to create a lookup for corresponding
        /// registry item for a given item id.
        /// </summary>
        private readonly IDictionary<int, string> itemIdMap = new Dictionary<int, string>();

        /// <summary>
        /// RegistryItemsCreatorMap.
        /// </summary>
        protected IDictionary<string, IRegistryItemsCreator<T>> RegistryItemsCreatorMap =
            new Dictionary<string, IRegistryItemsCreator<T>>();

        /// <summary>
        /// Constructor for the BaseObjectBuilder.
        /// </summary>
        /// <param name="idataClient">idataClient</param>
        internal BaseObjectBuilder(IDataClientV2 idataClient)
        {
            if (idataClient == null)
            {
                throw new ArgumentNullException("idataClient");
            }

            this.idataClient = idataClient;
        }

        /// <summary>
        /// Gets or sets the values.
        /// </summary>
        /// <value>The values.</value>
	    internal RuntimeValueCollection Values { get; set; }

        internal void AddRegistryItemsCreator(
            string itemKey,
            IRegistryItemsCreator<T> registryItemsCreator)
        {
            if (string.IsNullOrEmpty(itemKey))
            {
                throw new ArgumentNullException("itemKey");
            }

            if (registryItemsCreator == null)
            {
                throw new ArgumentNullException("registryItemsCreator");
            }

            // Registering a key a second time replaces the earlier creator rather than throwing.
            if (this.RegistryItemsCreatorMap.ContainsKey(itemKey))
            {
                this.RegistryItemsCreatorMap.Remove(itemKey);
            }

            this.RegistryItemsCreatorMap.Add(itemKey, registryItemsCreator);
        }

        /// <summary>
        /// Connects to an iData server.
        /// </summary>
        public override void Connect()
        {
            if (!idataClient.IsConnected)
            {
                // if not connected then connect !!
                idataClient.Connect();
            }
        }

        /// <summary>
        /// Create objects from business objects.
        /// </summary>
        public override void CreateObjects()
        {
            foreach (var obj in Objects)
            {
                // Throws KeyNotFoundException if an object's ItemKey has no registered creator.
                obj.ItemName = RegistryItemsCreatorMap[obj.ItemKey].Create(obj);
            }

            // Free the memory occupied by these values as we create items
            // only on the first attempt to objectbuilder. Also we need
            // fresh itemids because there may be new items created in a
            // refresh cycle.
            itemNameMap.Clear();
            // Both maps are cleared here so that RegisterItems can rebuild them. The positional
            // ids would otherwise collide on Add in the next cycle.
            itemIdMap.Clear();
        }

        /// <summary>
        /// Register items on the iData server.
        /// </summary>
        public override bool RegisterItems()
        {
            // Reset first, so that a failed registration leaves ReadItems returning false even
            // after an earlier success.
            isRegisterSucess = false;

            // using linq get the string list of items names we should register
            var serverItems = this.GetItemNames();

            // setup the itemId Array
            this.itemIds = new ulong[serverItems.Count];

            // Register server items and obtain item handles
            var statuses = new ItemStatus[serverItems.Count];
            var register = this.idataClient.RegisterItems(serverItems.ToArray(), ref itemIds, ref statuses);

            // An item the server doesn't know (an error code in its status, id 0) shows the error in
            // its cell and is left out of the reads and writes, which go by position.
            for (int i = serverItems.Count - 1; i >= 0; i--)
            {
                if (statuses[i] == null || statuses[i].ErrorCode == 0) continue;
                var failed = this.itemNameMap[serverItems[i]];
                failed.ItemValue = SimulationDataContext.ExcelError;
                failed.IsValid = false;
                this.itemNameMap.Remove(serverItems[i]);
                serverItems.RemoveAt(i);
                this.itemIds = this.itemIds.Where((id, index) => index != i).ToArray();
            }

            // if registration was successful we should have one itemId for each item in the objects
            for(int i = 0; i < serverItems.Count; i++)
            {
                // Position i in the registered name list becomes the id map key. Reads later use
                // the index of each returned value to find its item name.
                this.itemIdMap.Add(i, serverItems[i]);
            }

            // if registration succeeded, get some data !!
            if (!register.Success)
            {
                // registration returned an error
                LogUtilities.LogWarning("Failed to register items with iData server.");
                // The id map has already been filled at this point, so a failed registration still
                // leaves it populated until the next CreateObjects.
                LogArchestrAError(register);
                return false;
            }

            // success
            this.isRegisterSucess = true;
            return this.isRegisterSucess;
        }

        /// <summary>
        /// Gets the item names which has to be registered.
        /// </summary>
        private List<string> GetItemNames()
        {
            List<string> itemNames = new List<string>();

            // Deferred query over Objects. Only items still marked valid after CreateObjects take
            // part.
            var allValidFormulas = from o in Objects where o.IsValid select o;

            if (IdentifyUniqueFormulaForWrite)
            {
                // For writes, names are compared with the unit-of-measure part removed, so
                // "A{kPa}" and "A{bar}" count as duplicates.
                return GetUniqueFormulaNamesExcludingDuplicateAndThoseDiffersInUom(itemNames, allValidFormulas);
            }

            // A value of 1 marks a name seen once, and -1 marks a name seen more than once. Every
            // copy of a duplicated name is dropped, not just the later ones.
            Dictionary<string, int> validFormulaRange = new Dictionary<string, int>();

            foreach (var validItem in allValidFormulas)
            {
                // Get all unique itemNames, if duplicates are present, 
                // mark them with -1 so that they are removed from the list to be registered
                if (!itemNames.Contains(validItem.ItemName))
                {
                    itemNames.Add(validItem.ItemName);
                    this.itemNameMap.Add(validItem.ItemName, validItem);

                    // by default, all are pointed to first occurrence
                    validFormulaRange.Add(validItem.ItemName, 1);
                }
                else
                {
                    // if duplicate range is not marked yet, then mark it now
                    validFormulaRange[validItem.ItemName] = -1;
                }
            }

            // remove the duplicates from the list to be registered
            var duplicateRange = validFormulaRange.Where(i => i.Value.Equals(-1));
            foreach (var duplicateItem in duplicateRange)
            {
                itemNames.Remove(duplicateItem.Key);
                this.itemNameMap.Remove(duplicateItem.Key);
            }

            return itemNames;
        }

        /// <summary>
        /// Returns one name per formula, with the text before '{' as the key. When a key repeats,
        /// the first item registered under it is removed, and any further repeats are skipped
        /// because it is already gone from the name map.
        /// </summary>
        private List<string> GetUniqueFormulaNamesExcludingDuplicateAndThoseDiffersInUom<TItem>(
            List<string> itemNames,
            IEnumerable<TItem> allValidFormulas) where TItem: IRegistryItem
        {
            Dictionary<string, string> validFormulaRange = new Dictionary<string, string>();

            foreach (var validItem in allValidFormulas)
            {
                var formulaWoUom = GetFormulaWithoutUom(validItem);

                // Items with a null or empty name have no key and are never registered.
                if (string.IsNullOrEmpty(formulaWoUom))
                {
                    continue;
                }

                if (!validFormulaRange.ContainsKey(formulaWoUom))
                {
                    itemNames.Add(validItem.ItemName);
                    this.itemNameMap.Add(validItem.ItemName, validItem);
                    validFormulaRange.Add(formulaWoUom, validItem.ItemName);
                }
                else
                {
                    // if duplicate entry is found, it should be removed
                    var alreadyExistingItemName = validFormulaRange[formulaWoUom];
                    if (!this.itemNameMap.ContainsKey(alreadyExistingItemName))
                    {
                        continue;
                    }

                    itemNames.Remove(alreadyExistingItemName);
                    this.itemNameMap.Remove(alreadyExistingItemName);
                }
            }

            return itemNames;
        }

        /// <summary>
        /// Returns everything before the first '{', or the whole name if there is none. Returns
        /// null when ItemName is null.
        /// </summary>
        private static string GetFormulaWithoutUom<TItem>(TItem validItem) where TItem:IRegistryItem
        {
            return validItem.ItemName?.Split('{')[0];
        }

        /// <summary>
        /// Read items.
        /// </summary>
        public override bool ReadItems()
        {
            // if registration hasnt succeeded we shouldnt exucute
            // ReadItems method 
            if (!this.isRegisterSucess || this.itemIds == null || this.itemIds.Length == 0)
            {
                // Without successful registration there are no valid handles to read from.
                return false;
            }

            var readResult = this.GetReadItems();

            return LogReadError(readResult);
        }

        /// <summary>
        /// Write items.
        /// </summary>
        public override uint WriteItems()
        {
            var writeValues = new WriteValueCollection();
            // Derived from the time of day as HHmmssfff. For example, 13:45:07.123 gives
            // 134507123, and the largest possible value, 235959999, still fits in a uint. The
            // handle can repeat on another day.
            uint handle = GetWriteHandle();
            Dictionary<string, int> validFormulaRange = new Dictionary<string, int>();

            foreach (var obj in Objects)
            {
                // write only if valid
                if (!obj.IsValid) continue;

               // Unlike GetItemNames, the key here is not checked for null. A null ItemName would
               // make ContainsKey throw.
               var formulaWoUom = GetFormulaWithoutUom(obj);
                if (!validFormulaRange.ContainsKey(formulaWoUom))
                {
                    // Stores the position this formula's value takes in writeValues, so that the
                    // value can be removed later if a duplicate appears.
                    validFormulaRange.Add(formulaWoUom, writeValues.Count);

                    // Make variant based on item type
                    Variant variant = VariantFactory.MakeVariantValue(obj.ItemValue.ToString());

                    // Create a WriteValue object
                    writeValues.Add(new WriteValue
                    {
                        Value = variant
                    });

                    // The cell value is replaced with the value as the creator reads it back from
                    // the variant that is sent.
                    obj.ItemValue = RegistryItemsCreatorMap[obj.ItemKey].GetActualValue(variant);
                }
                else
                {
                    // in case if the duplicate item is found, try and remove that from write, also update
                    // the value of already existing item to indicate the same.
                    obj.ItemValue = "#DUPLICATE";
                    var actualItemSequence = validFormulaRange[formulaWoUom];
                    // -1 means the first copy has already been removed and marked.
                    if (actualItemSequence == -1) continue;

                    // Finds the first valid object with the same key, and
                    // marks it as a duplicate as well.
                    var itemIndex = Array.FindIndex(Objects, t => t.IsValid && GetFormulaWithoutUom(t) == formulaWoUom);
                    Objects[itemIndex].ItemValue = "#DUPLICATE";
                    writeValues.RemoveAt(actualItemSequence);
                    validFormulaRange[formulaWoUom] = -1;

                    // shift the positions of the write values that followed the removed one
                    foreach (var key in validFormulaRange.Keys.ToList())
                    {
                        // Removing an entry from writeValues moves every later entry down by one,
                        // so the stored positions are shifted to keep them matched.
                        if (validFormulaRange[key] > actualItemSequence) validFormulaRange[key]--;
                    }
                }
            }

            // return immediately if there no items to write
            if (!writeValues.Any()) return 0;

            // Values are sent against itemIds by position. The two lists must line up in the same
            // order as the names returned by GetItemNames.
            this.idataClient.WriteItems(this.itemIds, writeValues, handle);

            return handle;
        }

        private static uint GetWriteHandle()
        {
            return uint.Parse(DateTime.Now.ToString(@"HHmmssfff", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
        }

        public void UpdateWriteValuesFromItemStatus(ItemStatusCollection statusCollection)
        {
            var validObjects = Objects.Where(o => o.IsValid).ToList();

            // Assumes RegisterItems has run. itemIds and both maps must describe the same
            // positions, or the dictionary lookups throw.
            for(var i = 0; i < itemIds.Length; i++)
            {
                var itemName = this.itemIdMap[i];

                var registryItem = this.itemNameMap[itemName];

                var itemId = itemIds[i];

                var status = statusCollection.FirstOrDefault(t => t.Item.Id == itemId);

                if (status != null)
                {
                    // On an error code the item shows "#N/A". Otherwise it keeps the value of the
                    // first valid object with the same name, compared without regard to case.
                    registryItem.ItemValue = status.ErrorCode > 0 ? "#N/A" : validObjects.First(o => o.ItemName.Equals(itemName, StringComparison.OrdinalIgnoreCase)).ItemValue;
                }
            }
        }

        /// <summary>
        /// A read only counts as successful when the first returned value actually carries a
        /// payload.
        /// </summary>
        internal bool LogReadError(ArchestrAResult readResult)
        {
            // in some cases the call succeeds but does not return any data and no
            // exception is raised, so add extra checks for returned data in the
            // test
            if (readResult.Success && Values.Any() &&
                Values[0].Value != null && Values[0].Value.Payload != null)
            {
                return true;
            }

            // if the call failed to read any values for any reason then we should
            // log this as an error
            LogUtilities.LogWarning("Failed to read items from iData server.");
            LogArchestrAError(readResult);
            return false;
        }

        private ArchestrAResult GetReadItems()
        {
            // relates to receiving partial buffer incorrectly
            // reset the values array
            this.Values = new RuntimeValueCollection();

            // returns true only if all requested item values were
            // successfully returned
            var readResult = this.idataClient.ReadItems(itemIds, out RuntimeValueCollection vals);

            if (readResult.Success)
            {
                this.Values = vals;
                // Expected to hold one value per registered id. When fewer values come back, only
                // those are applied.
                int resultsReturned = this.itemIds.Length;

                // in case result returned errors, still valid data
                // could be succesfully processed
                if (vals.Count < resultsReturned)
                {
                    LogUtilities.LogWarning("partial data received, parsing received buffer only");
                    resultsReturned = vals.Count;
                }

                // now parse all results
                for (int i = 0; i < resultsReturned; i++)

                {
                    // i is the sequence number of the returned value as specified in the
                    // the original call to RegisterItems
                    // retrieve the corresponding item i.e. "Humidifiers:Press"
                    string itemName;

                    // Index i goes through the id map to the item name, then the name map to the
                    // item, then the creator map to the value handler.
                    if (!this.itemIdMap.TryGetValue(i, out itemName))
                    {
                        LogUtilities.LogError("Could not find entry in the itemIdMap");
                        continue;
                    }

                    // retrieve the corresponding registry item
                    IRegistryItem currRegistryItem;

                    if (!this.itemNameMap.TryGetValue(itemName, out currRegistryItem))
                    {
                        LogUtilities.LogError("Could not find entry in the itemNameMap");
                        continue;
                    }

                    // retrieve the value handler based on the item key
                    IRegistryItemsCreator<T> valueHandler;

                    if (!this.RegistryItemsCreatorMap.TryGetValue(currRegistryItem.ItemKey, out valueHandler))
                    {
                        LogUtilities.LogError("Could not find entry in the RegistryItemsCreatorMap");
                        continue;
                    }

                    // Fewer values than requested may have been returned; in that
                    // case an error is logged and the item is left unchanged
                    if (i >= vals.Count)
                    {
                        LogUtilities.LogError("Processing an item with no read values");
                        continue;
                    }

                    // and update the item value
                    currRegistryItem.ItemValue = valueHandler.GetActualValue(vals[i].Value);
                }
            }
            else
            {
                LogUtilities.LogError("ReadItems failed");
            }

            return readResult;
        }

        /// <summary>
        /// Unregister Items if already registered.
        /// </summary>
        public override Task UnRegisterItems()
        {
            // Runs the unregister call on a thread-pool thread. The returned task completes when
            // the client call finishes.
            return Task.Run(() => this.idataClient.UnregisterItems(this.itemIds));
        }

        /// <summary>
        /// Write out error messages
        /// </summary>
        /// <param name="result">ArchestrAResult</param>
        private static void LogArchestrAError(ArchestrAResult result)
        {
            // With no messages, only the result code is logged.
            if (result.ErrorMessages == null)
            {
                LogUtilities.WriteLine("ArchestrAResult ErrorCode: " + result.ResultCode);
                return;
            }

            foreach (var t in result.ErrorMessages)
            {
                LogUtilities.WriteLine(t);
            }
        }
    }
}
