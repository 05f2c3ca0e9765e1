namespace SimCentral.Client.DataServices.DataMarshaling
{
    using Ixvoto.Utilities;
    using NextGenServices.Proxy.ISimSessionService.SimSessionService;
    using NextGenServices.Contract.ISimSessionService.Messages;
    using SimCentral.Client.DataServices.Interfaces;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Threading.Tasks;

    /// <summary>
    /// UOW Utilities
    /// </summary>
    public static class UowUtilities
    {
        #region Fields
        /// <summary>Graphic canvas parent object formatting</summary>
        public static readonly string GraphicObjectParentCanvasFormatting = "GD:ParentCanvas:{0}";
        #endregion

        #region Methods

        /// <summary>
        /// Adds with key formatting.
        /// </summary>
        /// <typeparam name="T"> type </typeparam>
        /// <param name="sourceDictionary"> The source dictionary. </param>
        /// <param name="appendDictionary"> The append dictionary. </param>
        /// <param name="newKeyFormat"> The new key format. </param>
        public static void AddWithKeyFormatting<T>(
            this IReadOnlyDictionary<string, T> sourceDictionary,
            IDictionary<string, T> appendDictionary,
            string newKeyFormat)
        {
            foreach (var key in sourceDictionary.Keys)
            {
                var value = sourceDictionary[key];
                if (newKeyFormat != null)
                {
                    // With a format such as GraphicObjectParentCanvasFormatting, key "X" becomes
                    // "GD:ParentCanvas:X". A key already in the target makes Add throw.
                    var formattedKey = newKeyFormat.FormatWith(key);
                    appendDictionary.Add(formattedKey, value);
                }
                else
                {
                    // A null format copies keys unchanged; duplicates still throw.
                    appendDictionary.Add(key, value);
                }
            }
        }

        /// <summary>
        /// Creates the item MSG.
        /// </summary>
        /// <param name="simObject">The sim object.</param>
        /// <returns></returns>
        public static ItemMsg CreateItemMsg(ISimObject simObject)
        {
            // The name comes from ConnModelName for connection models, else from Name.
            var item = new ItemMsg { ObjectId = simObject.ObjectId };

            // Use ConnModelName instead of Name for SimConnection
            item.Name = simObject is IConnectionModel ? ((IConnectionModel)simObject).ConnModelName : simObject.Name;

            item.ItemType = simObject.EOType;
            item.ModelType = simObject.FullModelType;
            item.ObjectRevision = simObject.ItemId;
            return item;
        }

        /// <summary>
        /// Creates the item MSG with strings.
        /// </summary>
        /// <param name="simObject">The sim object.</param>
        /// <param name="dictionary">The dictionary.</param>
        /// <returns></returns>
        public static ItemMsg CreateItemMsgWithStrings(
            ISimObject simObject,
            IReadOnlyDictionary<string, string> dictionary)
        {
            var item = CreateItemMsg(simObject);
            item.Strings = dictionary.ToDictionary();
            return item;
        }

        /// <summary>
        /// Creates the item MSG with strings.
        /// </summary>
        /// <param name="simObject">The sim object.</param>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        public static ItemMsg CreateItemMsgWithString(this ISimObject simObject, string key, string value)
        {
            var item = CreateItemMsg(simObject);
            item.Strings = new Dictionary<string, string> { { key, value } };
            return item;
        }

        /// <summary>
        /// Creates the item MSG with strings.
        /// </summary>
        /// <param name="simObject">The sim object.</param>
        /// <param name="value">The item value.</param>
        /// <param name="correlationNumber">The correlation number.</param>
        /// <param name="propertyName">Name of the property, e.g PlotSelectedProperties, QueryListProperties.</param>
        /// <param name="selectedComponentsForPlot">The selected components for plot.</param>
        /// <param name="canIncludeAllComponents">if set to <c>true</c> [can include all components].</param>
        /// <returns></returns>
        private static ItemMsg CreateItemMsgWithReducedQuery(
            ISimObject simObject,
            string value,
            int correlationNumber,
            string propertyName,
            string selectedComponentsForPlot,
            bool canIncludeAllComponents)
        {
            var item = CreateItemMsg(simObject);
            // The requested property name carries the correlation number, and QueryTypeProperties
            // is always sent as 0.
            item.Ints = new Dictionary<string, int> { { propertyName, correlationNumber }, { "QueryTypeProperties", 0 } };
            item.Strings = new Dictionary<string, string> { { "CompName", value } };
            // PlotComponents is sent only when a non-empty selection exists, so the server sees it
            // as absent rather than empty.
            if (!string.IsNullOrEmpty(selectedComponentsForPlot))
            {
                item.Strings.Add("PlotComponents", selectedComponentsForPlot);
            }

            item.Bools = new Dictionary<string, bool> { { "PlotOption", canIncludeAllComponents } };
            return item;
        }

        /// <summary>
        /// Creates the item MSG with strings.
        /// </summary>
        /// <param name="simObject">The sim object.</param>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        private static ItemMsg CreateItemMsgWithInts(ISimObject simObject, string key, int value)
        {
            var item = CreateItemMsg(simObject);
            item.Ints = new Dictionary<string, int> { { key, value } };
            return item;
        }

        /// <summary>
        /// Requests the change via unit of work.
        /// </summary>
        /// <param name="simObject">The sim object.</param>
        /// <param name="value">The value.</param>
        /// <param name="propertyName">Name of the property, e.g PlotSelectedProperties, QueryListProperties.</param>
        /// <param name="selectedComponentsForPlot">The selected components for plot.</param>
        /// <param name="canIncludeAllComponents">if set to <c>true</c> [can include all components].</param>
        /// <param name="correlationNumber">The correlation number.</param>
        public static async Task RequestChangeViaUnitOfWorkWithReducedQuery(
            ISimObject simObject,
            string value,
            string propertyName,
            string selectedComponentsForPlot,
            bool canIncludeAllComponents,
            int correlationNumber = 0)
        {
            AssertUtilities.IsNotNull(DataModel.ServerFactory.ClientDataModel);

            var uowToSend = simObject.CreateUowMsg();

            // CreateUowMsg may return null, in which case nothing is sent and the task completes
            // without error.
            if (uowToSend != null)
            {
                var itemMsg = CreateItemMsgWithReducedQuery(simObject, value, correlationNumber, propertyName, selectedComponentsForPlot, canIncludeAllComponents);
                uowToSend.DirtyItems = new[] { itemMsg };
                await DataModel.ServerFactory.ClientDataAccess.UpdateUnitOfWork(uowToSend).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Requests the change via unit of work.
        /// </summary>
        /// <param name="simObject">The sim object.</param>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        public static async Task RequestChangeViaUnitOfWork(ISimObject simObject, string key, string value)
        {
            AssertUtilities.IsNotNull(DataModel.ServerFactory.ClientDataModel);

            var uowToSend = simObject.CreateUowMsg();

            if (uowToSend != null)
            {
                var itemMsg = CreateItemMsgWithString(simObject, key, value);
                uowToSend.DirtyItems = new[] { itemMsg };
                // This call has no ConfigureAwait(false), unlike its siblings, so the continuation
                // resumes on the captured context.
                await DataModel.ServerFactory.ClientDataAccess.UpdateUnitOfWork(uowToSend);
            }
        }

        /// <summary>
        /// Requests the change via unit of work.
        /// </summary>
        /// <param name="simObject">The sim object.</param>
        /// <param name="dictionary">The dictionary.</param>
        public static async Task RequestChangeViaUnitOfWork(ISimObject simObject, IReadOnlyDictionary<string, string> dictionary)
        {
            AssertUtilities.IsNotNull(DataModel.ServerFactory.ClientDataModel);

            var uowToSend = simObject.CreateUowMsg();

            if (uowToSend != null)
            {
                var itemMsg = CreateItemMsgWithStrings(simObject, dictionary);
                uowToSend.DirtyItems = new[] { itemMsg };
                await DataModel.ServerFactory.ClientDataAccess.UpdateUnitOfWork(uowToSend).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Requests the change via unit of work.
        /// </summary>
        /// <param name="simObject">The simulation object.</param>
        /// <param name="stringKey">The string key.</param>
        /// <param name="stringValue">The string value.</param>
        /// <param name="intKey">The int key.</param>
        /// <param name="intValue">The int value.</param>
        public static void RequestChangeViaUnitOfWorkBothIntsAndStrings(ISimObject simObject, string stringKey, string stringValue, string intKey, int intValue)
        {
            AssertUtilities.IsNotNull(DataModel.ServerFactory.ClientDataModel);

            var uowToSend = simObject.CreateUowMsg();

            if (uowToSend != null)
            {
                var itemMsg = CreateItemMsgWithString(simObject, stringKey, stringValue);
                itemMsg.Ints = new Dictionary<string, int> { { intKey, intValue } };
                uowToSend.DirtyItems = new[] { itemMsg };
                // The returned task is not awaited, so the method returns before the update
                // finishes and any failure goes unobserved here.
                DataModel.ServerFactory.ClientDataAccess.UpdateUnitOfWork(uowToSend);
            }
        }

        /// <summary>
        /// Requests the change via unit of work.
        /// </summary>
        /// <param name="simObject">The sim object.</param>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        public static async Task RequestChangeViaUnitOfWorkWithIntItemMessage(ISimObject simObject, string key, int value)
        {
            AssertUtilities.IsNotNull(DataModel.ServerFactory.ClientDataModel);

            var uowToSend = simObject.CreateUowMsg();

            if (uowToSend != null)
            {
                var itemMsg = CreateItemMsgWithInts(simObject, key, value);
                uowToSend.DirtyItems = new[] { itemMsg };
                await DataModel.ServerFactory.ClientDataAccess.UpdateUnitOfWork(uowToSend).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Requests the change via unit of work for temporary dependent override.
        /// </summary>
        /// <param name="simObject">The sim object.</param>
        /// <param name="item">The item.</param>
        public static async Task RequestChangeViaUnitOfWorkForTempDependentOverride(ISimObject simObject, ItemMsg item)
        {
            AssertUtilities.IsNotNull(DataModel.ServerFactory.ClientDataModel);
            AssertUtilities.IsNotNull(item);

            // CreateUow takes the items directly, unlike the CreateUowMsg path that the other
            // request methods use.
            var uowToSend = simObject.CreateUow(new[] { item });
            await DataModel.ServerFactory.ClientDataAccess.UpdateUnitOfWork(uowToSend).ConfigureAwait(false);
        }

        /// <summary>
        /// Requests the change via unit of work for temporary dependent override plot.
        /// </summary>
        /// <param name="simObject">The sim object.</param>
        /// <param name="item">The item.</param>
        public static async Task RequestChangeViaUnitOfWorkForTempDependentOverridePlot(ISimObject simObject, ItemMsg item)
        {
            AssertUtilities.IsNotNull(DataModel.ServerFactory.ClientDataModel);
            AssertUtilities.IsNotNull(item);

            var uowToSend = simObject.CreateUowMsg();

            // A null from CreateUowMsg skips the send, like the other request methods.
            if (uowToSend != null)
            {
                uowToSend.DirtyItems = new[] { item };
                await DataModel.ServerFactory.ClientDataAccess.UpdateUnitOfWork(uowToSend).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Gets the full model path (name space) for a flowsheet object (simulation or library)
        /// </summary>
        /// <param name="simName">The type (&quot;SimCentral&quot; or &quot;SomeLibrary&quot;).</param>
        /// <param name="name">The model type name.</param>
        /// <returns>
        /// The model full name
        /// </returns>
        public static string GetObjectFullName(string simName, string name)
        {
            // A name made of two dot-separated parts is a library model. Ex: Lib.LowForNow
            if (name.Split('.').Length == 2)
            {
                // The split check counts dots only, so "Lib.Model" becomes "Lib:Lib.Model", while
                // names with zero or two or more dots take the simulation format.
                return "Lib:" + name;
            }

            // For example, simName "SimCentral" and name "Pump" give "Sim:SimCentral.Models.Pump".
            return string.Format(CultureInfo.InvariantCulture, "{0}{1}.Models.{2}", "Sim:", simName, name);
        }
        #endregion

        #region su only
        /// <summary>
        /// Returns a boolean string. False if there are no roles.
        /// </summary>
        /// <returns>Boolean string. If the role cannot be found, false.</returns>
        public static string CanEditLibraryAsUow()
        {
            // With no selected role this returns "False". The value comes from bool.ToString, so
            // it is "True" or "False" with a capital first letter.
            if (DataModel.ServerFactory.ClientDataModel.SelectedRole == null)
            {
                return false.ToString();
            }
            else
            {
                return DataModel.ServerFactory.ClientDataModel.SelectedRole.CanEditLibrary.ToString();
            }
        }
        #endregion
    }
}
