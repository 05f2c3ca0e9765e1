using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixvoto.Utilities.Logging;
using NextGenServices.Proxy.ISimSessionService;
using SimCentral.Client.DataServices.DataModel;
using static Ixvoto.Utilities.Logging.LogUtilities;
using ItemMsg = NextGenServices.Contract.ISimSessionService.Messages.ItemMsg;
using UnitOfWorkMsg = NextGenServices.Contract.ISimSessionService.Messages.UnitOfWorkMsg;

namespace SimCentral.Client.DataServices.Filters
{
    /// <summary>
    /// Client-side view of one display filter, keyed by FilterType and Name. Its element tree is
    /// rebuilt from server item messages and sent back as create or delete units of work.
    /// </summary>
    public class Filter
    {
        public enum FilterScope
        {
            None = -1, // invalid FilterScope.
            All = 0,
            Model, // Scope contains Only Model
            Connection, // Scope contains Only Connection
            Parameter, // Scope contains Only Parameter
            Variable, // Scope contains Only Variable
            Equation, // Scope contains Only Equation
            Trend, // Scope contains Only Trend
            Library
        }

        /// <summary>
        /// Prefix that marks filter element entries among the item message strings. Keys without it
        /// are ignored when building the tree.
        /// </summary>
        private const string Element = "Element-";
        private bool isSelected;

        /// <summary>
        /// Extra entries written under the "Models" element when a filter is created. A null value
        /// is sent as a null string.
        /// </summary>
        public Dictionary<string, bool?> ModelFilterKeys { get; } = new Dictionary<string, bool?>();

        public Filter()
        {
            RootFilterElements = new ObservableCollection<RootFilterElement>();
        }

        #region Properties

        public string Name { get; set; }

        public bool IsCustom { get; set; }

        public string FilterType { get; set; }

        /// <summary>
        /// Only a change of value does anything. Setting it to true triggers a server fetch, and
        /// setting the same value twice does not fetch again.
        /// </summary>
        public bool IsSelected
        {
            get => isSelected;
            set
            {
                if (isSelected == value) return;
                isSelected = value;
                FetchFilter();
            }
        }

        /// <summary>
        /// Fetch selected filter from server
        /// </summary>
        private void FetchFilter()
        {
            // Deselecting never fetches. The fetch is keyed by this filter's own PrimaryKey, so
            // FilterType and Name must be set first.
            if (!isSelected) return;
            var primaryKey = new PrimaryKey(DataModel.PrimaryKey.KeyNamespace.Filter, new[] { PrimaryKey });
            if (DiagClientCmdLogging.IsDiagnosticFlagsOn) DiagClientCmdLogging.LogInfo<string>("DiagClientCmdLogging - FetchFilter: {0}", primaryKey.FullName);
            ServerFactory.ClientDataAccess.FetchUnitOfWork(primaryKey);
        }

        public string PrimaryKey
        {
            get
            {
                // Built from FilterType then Name, so both must be set before selection or
                // deletion.
                var primaryKey = new PrimaryKey(DataModel.PrimaryKey.KeyNamespace.Filter, new[] { FilterType, Name });
                return primaryKey.OriginalKey;
            }
        }
        #endregion

        /// <summary>
        /// Collection of Element to be shown on CreateCustomFilter.
        /// </summary>
        public ObservableCollection<RootFilterElement> RootFilterElements { get; private set; }

        /// <summary>
        /// Process and ItemMsg and update Filter properties.
        /// </summary>
        /// <param name="itemMsg">ItemMsg which about UnitOfWork.</param>
        public void ProcessUnitOfWork(ItemMsg itemMsg)
        {
            if (itemMsg == null) return;

            if (itemMsg.Strings != null)
            {
                // FilterType is taken from the message before the elements are rebuilt. IsCustom
                // is applied only after the tree is rebuilt.
                if (itemMsg.Strings.TryGetValue("FilterType", out var filterType) == true)
                {
                    FilterType = filterType;
                }

                CreateFilterElement(itemMsg);
            }

            if (itemMsg.Bools != null && itemMsg.Bools.TryGetValue("IsCustom", out var isCustom) == true)
            {
                IsCustom = isCustom;
            }
        }

        /// <summary>
        /// Create tree like StandardFilterElements from ItemMsg.
        /// </summary>
        private void CreateFilterElement(ItemMsg itemMsg)
        {
            // The tree is fully replaced on every message that carries strings, so any local edits
            // to elements are lost.
            RootFilterElements.Clear();
            foreach (var element in itemMsg.Strings)
            {
                if (!element.Key.StartsWith(Element, System.StringComparison.OrdinalIgnoreCase)) continue;
                // For example "Element-Models.Pump" becomes ["Models", "Pump"]. StartsWith ignores
                // case but Replace does not, so a prefix in different casing stays in the first
                // segment.
                var elements = element.Key.Replace(Element, string.Empty).Split('.');
                ProcessFilterElement(elements, element.Value);
            }
        }

        /// <summary>
        /// This method handles processing of the filter element keys.
        /// - The top level filter elements are represented as Models, as Functional Models.
        /// - Underneath these are the items below on the lower levels.
        /// </summary>
        /// <param name="elements">Filter element key.</param>
        /// <param name="value">Filter element value.</param>
        private void ProcessFilterElement(string[] elements, string value)
        {
            var primaryKey = new PrimaryKey(DataModel.PrimaryKey.KeyNamespace.Filter, elements);

            // One segment makes a root element. Two or three segments are attached under the root
            // named by the first segment. Any other depth is dropped.
            switch (elements.Length)
            {
                case 1:
                    var newElement = CreateRootFilterEntity(primaryKey.OriginalKey, elements[0], value);
                    if (!IsElementExist(RootFilterElements, newElement.PrimaryKey))
                        RootFilterElements.Add(newElement);
                    break;
                case 2:
                case 3:
                    // A child only attaches if its root has already been added. Because dictionary
                    // order decides this, a child read before its root is lost.
                    AddElementInParent(primaryKey.OriginalKey, elements, value);
                    break;
            }
        }

        /// <summary>
        /// The check the Items existing inside the parentFilterData.FilterElements.
        /// </summary>
        /// <param name="rootFilterElements"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        private static bool IsElementExist(IEnumerable<RootFilterElement> rootFilterElements, string key)
        {
            return rootFilterElements.Any(item => item.PrimaryKey == key);
        }

        /// <summary>
        /// The method is to create a new element filter and add it to a parent.
        /// </summary>
        /// <param name="primaryKey"></param>
        /// <param name="elements"></param>
        /// <param name="value"></param>
        private void AddElementInParent(string primaryKey, string[] elements, string value)
        {
            var parentItem = GetParent(elements);
            if (parentItem == null) return;
            // The child's name is always the second segment, even for a three-segment key. Only
            // the full key keeps them apart.
            var newElement = CreateRootFilterEntity(primaryKey, elements[1], value);
            // A duplicate full key is skipped, so the first value seen wins.
            if (parentItem.FilterElements.Find(item => item.PrimaryKey == newElement.PrimaryKey) == null)
                parentItem.FilterElements.Add(CreateRootFilterEntity(primaryKey, elements[1], value));
        }

        /// <summary>
        /// The method is used to get parent for sub-filter item. This will return null in case sub-item has no parent like "Model".
        /// </summary>
        /// <param name="elements"></param>
        private RootFilterElement GetParent(IReadOnlyList<string> elements)
        {
            RootFilterElement parentFilterData = null;
            foreach (var rootFilter in RootFilterElements)
            {
                // Matches on the root's Name, which is the first key segment, not on its
                // PrimaryKey. Only the first match is used.
                if (rootFilter.Name != elements[0]) continue;
                parentFilterData = rootFilter;
                break;
            }

            return parentFilterData;
        }

        /// <summary>
        /// Method to create a new RootFilterElement (element filter for get parent filter element).
        /// </summary>
        /// <param name="primaryKey"></param>
        /// <param name="elementName"></param>
        /// <param name="isApplied"></param>
        private static RootFilterElement CreateRootFilterEntity(string primaryKey, string elementName, string isApplied)
        {
            var newFilterElement = new RootFilterElement
            {
                Name = elementName,
                PrimaryKey = primaryKey,
            };

            // A value that is empty or not a boolean leaves IsApplied null, meaning unset.
            if (!string.IsNullOrEmpty(isApplied) && bool.TryParse(isApplied, out var state))
                newFilterElement.IsApplied = state;

            return newFilterElement;
        }

        /// <summary>
        /// Create a new custom Filter and update filter list.
        /// </summary>
        /// <param name="customFilterName">Name of custom Filter to be save.</param>
        /// <returns></returns>
        public bool CreateFilter(string customFilterName)
        {
            bool result = false;
            // Returns false and sends nothing when there is no client data model. True means the
            // request was sent, not that the server accepted it.
            if (ServerFactory.ClientDataModel != null)
            {
                // Create UnitOfWork message for custom Filter.
                var unitOfWorkMsgForCreateFilter = GenerateUnitOfWorkMsgForCreate(customFilterName);
                ServerFactory.ClientDataAccess.UpdateUnitOfWork(unitOfWorkMsgForCreateFilter);
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Create a new custom Filter and update filter list.
        /// </summary>
        /// <param name="customFilterName">Name of custom Filter to be save.</param>
        /// <param name="clientId">ClientId of the process generating the filter.</param>
        /// <returns></returns>
        public bool CreateFilter(string customFilterName, string clientId)
        {
            bool result = false;
            if (ServerFactory.ClientDataModel != null)
            {
                // Create UnitOfWork message for custom Filter.
                var unitOfWorkMsgForCreateFilter = GenerateUnitOfWorkMsgForCreate(customFilterName);

                // Add the generator ID to the message.
                if ((clientId != null)&&(unitOfWorkMsgForCreateFilter.NewItems != null)&&(unitOfWorkMsgForCreateFilter.NewItems.Any()))
                {
                    unitOfWorkMsgForCreateFilter.NewItems[0].Strings?.Add("ClientID", clientId);
                }

                ServerFactory.ClientDataModel.ClientDataAccess.UpdateUnitOfWork(unitOfWorkMsgForCreateFilter);
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Delete the Filter from server and update filter list.
        /// </summary>
        /// <returns></returns>
        public bool DeleteFilter()
        {
            bool result = false;
            if (ServerFactory.ClientDataModel != null)
            {
                // Create UnitOfWork message for custom Filter.
                var unitOfWorkMsgForDeleteFilter = GenrateUnitOfWorkForDeleteFilter();
                ServerFactory.ClientDataAccess.UpdateUnitOfWork(unitOfWorkMsgForDeleteFilter);
                result = true;
            }

            return result;
        }


        /// <summary>
        /// Genrate UnitOfWorkMsg for Delete Filter.
        /// </summary>
        /// <returns></returns>
        private UnitOfWorkMsg GenrateUnitOfWorkForDeleteFilter()
        {
            // UnitOfWorkMsg.
            var unitOfWorkMsg = new UnitOfWorkMsg { Namespace = "Filter:", NameKey = null, ItemType = "Filter" };

            //Removed filter item for Custom Filter.
            unitOfWorkMsg.RemovedItems = new ItemMsg[]
            {
                new ItemMsg()
                {
                    Name = this.Name,
                    ItemType = "Filter",
                }
            };

            // The server identifies the filter to remove by FilterType and FilterName, not by key.
            unitOfWorkMsg.RemovedItems[0].Strings = new Dictionary<string, string>
                    {
                        { "FilterType", this.FilterType },
                        { "FilterName", this.Name },
                    };

            return unitOfWorkMsg;
        }

        /// <summary>
        /// Generate the UnitOfWork message for Filter and FilterElement.
        /// </summary>
        /// <param name="filterName">Common Name for Filter and FilterElement.</param>
        /// <returns></returns>
        private UnitOfWorkMsg GenerateUnitOfWorkMsgForCreate(string filterName)
        {
            // UnitOfWorkMsg.
            var unitOfWorkMsg = new UnitOfWorkMsg { Namespace = "Filter:", NameKey = null, ItemType = "Filter" };
            // Two items share one name: the Filter item with its type and custom flag, and the
            // FilterElement item holding the applied states.
            var newItems = new List<ItemMsg>();

            // ItemMsg of Filter item.
            var filterItemMsg = CreateFilterItemMsg(filterName);
            newItems.Add(filterItemMsg);

            // ItemMsg of FilterElement item.
            var filterElementItemMsg = CreateFilterElementItemMsg(filterName);
            newItems.Add(filterElementItemMsg);

            unitOfWorkMsg.NewItems = newItems.ToArray();
            return unitOfWorkMsg;
        }

        /// <summary>
        /// Create ItemMsg of Filter.
        /// </summary>
        /// <param name="filterName">Filter name to be create</param>
        /// <returns></returns>
        private ItemMsg CreateFilterItemMsg(string filterName)
        {
            var filterItemMsg = new ItemMsg();
            filterItemMsg.Name = filterName;
            filterItemMsg.ItemType = "Filter";

            // Add FilterType to filterResultsDictionary which tell kind of Filter type.
            filterItemMsg.Strings = new Dictionary<string, string>();
            filterItemMsg.Strings.Add("FilterType", this.FilterType);

            filterItemMsg.Bools = new Dictionary<string, bool>();
            // Every filter created from the client is sent as custom.
            filterItemMsg.Bools.Add("IsCustom", true);

            return filterItemMsg;
        }

        /// <summary>
        /// Create ItemMsg of FilterElement.
        /// </summary>
        /// <param name="filterName">FilterElement name to be create</param>
        /// <returns></returns>
        private ItemMsg CreateFilterElementItemMsg(string filterName)
        {
            //Filter element ItemMsg
            var element = new ItemMsg { Name = filterName, ItemType = "FilterElement" };
            element.Strings = new Dictionary<string, string>();

            // Roots and their direct children are written flat into one dictionary, keyed by
            // PrimaryKey. Deeper levels are not in the tree to begin with.
            foreach (var rootFilterElement in RootFilterElements)
            {
                PopulateElements(element, rootFilterElement);
                foreach (var filterElement in rootFilterElement.FilterElements)
                    PopulateElements(element, filterElement);
            }

            return element;
        }

        /// <summary>
        /// This method 'PopulateElements' is to popualte all the filter elements.
        /// </summary>
        /// <param name="element"></param>
        /// <param name="item"></param>
        private void PopulateElements(ItemMsg element, FilterElement item)
        {
            // The first value for a key wins, and later duplicates are skipped rather than
            // throwing. Null IsApplied is sent as a null string.
            if (!element.Strings.ContainsKey(item.PrimaryKey))
                element.Strings.Add(item.PrimaryKey, item.IsApplied.HasValue ? item.IsApplied.Value.ToString() : null);

            // Model keys are written only alongside an element whose key is exactly "Models".
            if (item.PrimaryKey == "Models")
            {
                foreach (var element2 in ModelFilterKeys)
                {
                    if (!element.Strings.ContainsKey(element2.Key))
                        element.Strings.Add(element2.Key, element2.Value.HasValue ? element2.Value.ToString() : null);
                }
            }
        }
    }
}
