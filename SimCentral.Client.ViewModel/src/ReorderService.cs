namespace SimCentral.Client.ViewModel
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Windows.Input;
    using Ixvoto.Utilities;
    using Ixvoto.Utilities.ViewModel;
    using NextGenServices.Proxy.ISimSessionService.SimSessionService;
    using ItemMsg = NextGenServices.Contract.ISimSessionService.Messages.ItemMsg;
    using SimCentral.Client.DataServices.DataModel;
    using SimCentral.Client.DataServices.DataModel.Abstract;
    using SimCentral.Client.DataServices.Interfaces;
    using SimCentral.Client.ViewModel.Interfaces;

    /// <summary>Provides functionality to move items within 2 sync collections.</summary>
    public class ReorderService : IReorderService, IDisposable
    {
        private readonly Dictionary<string, IEnumerable> selectedSimObjectDictionary = new Dictionary<string, IEnumerable>();
        private readonly Dictionary<string, IEnumerable<IReorderServiceCollectionItem>> editorCollectionDictionary;

        /// <summary>reorder Strategy</summary>
        private readonly IReorderStrategy reorderStrategy = new DefaultReorderStrategy();

        /// <summary> The Graphical container. </summary>
        private readonly IGraphicalContainer graphicalTemplate;

        /// <summary>The Sim Object</summary>
        private readonly ISimObject simObject;

        private bool disposed;

        /// <summary>Initializes a new instance of the <see cref="ReorderService" /> class.</summary>
        /// <param name="reorderCollection">A dictionary (string, list), The dictionary.</param>
        public ReorderService(Dictionary<string, IEnumerable<IReorderServiceCollectionItem>> reorderCollection)
        {
            AssertUtilities.IsNotNull(reorderCollection);
            // Stored by reference, not copied: the caller's dictionary holds the lists being
            // reordered, and Dispose clears it.
            this.editorCollectionDictionary = reorderCollection;

            this.MoveUpCommand = new DelegateCommand(this.MoveUp, this.CanExecuteMoveUp);
            this.MoveDownCommand = new DelegateCommand(this.MoveDown, this.CanExecuteMoveDown);
            // Move-first and move-last reuse the single-step checks, so moving to an end is
            // allowed exactly when one step in that direction is.
            this.MoveFirstCommand = new DelegateCommand(this.MoveFirst, this.CanExecuteMoveUp);
            this.MoveLastCommand = new DelegateCommand(this.MoveLast, this.CanExecuteMoveDown);
            this.CanProcessMoveRequest = true;
        }

        /// <summary>Initializes a new instance of the <see cref="ReorderService" /> class.</summary>
        /// <param name="reorderCollection">A dictionary (string, list), that contains the list of collection</param>
        /// <param name="template">Graphic Template is being reordered if not supplied, reorders all simobject in the dictionary.</param>
        public ReorderService(Dictionary<string, IEnumerable<IReorderServiceCollectionItem>> reorderCollection, IGraphicalContainer template)
            : this(reorderCollection)
        {
            AssertUtilities.IsNotNull(template);
            this.graphicalTemplate = template;
        }

        /// <summary>Initializes a new instance of the <see cref="ReorderService" /> class.</summary>
        /// <param name="simObject">The related Sim Object</param>
        /// <param name="reorderCollection">A dictionary (string, list), The dictionary.</param>
        public ReorderService(ISimObject simObject, Dictionary<string, IEnumerable<IReorderServiceCollectionItem>> reorderCollection)
            : this(reorderCollection)
        {
            AssertUtilities.IsNotNull(simObject);
            this.simObject = simObject;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ReorderService"/> class.
        /// </summary>
        /// <param name="reorderCollection">A dictionary (string, list), The dictionary.</param>
        /// <param name="reorderStrategy">The reorder Strategy</param>
        public ReorderService(Dictionary<string, IEnumerable<IReorderServiceCollectionItem>> reorderCollection, IReorderStrategy reorderStrategy)
            : this(reorderCollection)
        {
            // The strategy is consulted only when a template is present; see CanMove.
            this.reorderStrategy = reorderStrategy;
        }

        /// <summary>Initializes a new instance of the <see cref="ReorderService" /> class.</summary>
        /// <param name="reorderCollection">A dictionary (string, list), The dictionary.</param>
        /// <param name="simObject">The related Sim Object</param>
        /// <param name="reorderStrategy">The reorder Strategy</param>
        public ReorderService(Dictionary<string, IEnumerable<IReorderServiceCollectionItem>> reorderCollection, ISimObject simObject, IReorderStrategy reorderStrategy)
                     : this(simObject, reorderCollection)
        {
            this.reorderStrategy = reorderStrategy;
        }

        /// <summary>Initializes a new instance of the <see cref="ReorderService" /> class.</summary>
        /// <param name="reorderCollection">A dictionary(string, list), that contains the list of collection</param>
        /// <param name="template">Graphic Template is being reordered if not supplied, reorders all simobject in the dictionary.</param>
        /// <param name="reorderStrategy">The reorder Strategy</param>
        public ReorderService(Dictionary<string, IEnumerable<IReorderServiceCollectionItem>> reorderCollection, IGraphicalContainer template, IReorderStrategy reorderStrategy)
            : this(reorderCollection, template)
        {
            this.reorderStrategy = reorderStrategy;
        }

        /// <summary>Gets the move up command.</summary>
        public ICommand MoveUpCommand { get; }

        /// <summary>Gets the move down button command.</summary>
        public ICommand MoveDownCommand { get; }

        /// <summary>Gets the move first command.</summary>
        public ICommand MoveFirstCommand { get; }

        /// <summary>Gets the move last command.</summary>
        public ICommand MoveLastCommand { get; }

        /// <summary>Gets or sets a value indicating whether processing the move request.</summary>
        public bool CanProcessMoveRequest { get; set; }

        /// <summary>
        /// Gets the Related Sim Object.
        /// </summary>
        /// <param name="sequencible">The sequencible.</param>
        /// <returns>The Sim Object.</returns>
        [CLSCompliant(false)]
        public virtual ISimObject GetRelatedSimObject(ISequencible sequencible)
        {
            // Overridable mapping from a sequencible to the sim object whose ObjectId and entity
            // data the update paths use. The base returns null for anything that is not itself a
            // sim object.
            return sequencible as ISimObject;
        }

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <param name="sequencible">The sequencible.</param>
        /// <returns>The Name.</returns>
        public static string GetName(ISequencible sequencible)
        {
            switch (sequencible)
            {
                case ISimObject simObject:
                    return simObject.Name;
                case ITableVariableParameter tableVariableParameter:
                    return tableVariableParameter.Name;
                case ITableModel tableModel:
                    return tableModel.Name;
            }

            // Null for any other type. A type that implements several of these interfaces is named
            // by the first matching case.
            return null;
        }

        /// <summary>
        /// Gets the object identifier.
        /// </summary>
        /// <param name="sequencible">The sequencible.</param>
        /// <returns>The ObjectId.</returns>
        public static long GetObjectId(ISequencible sequencible)
        {
           switch (sequencible)
            {
                case ISimObject simObject:
                    return simObject.ObjectId;
                case ITableItem tableItem:
                    return tableItem.ObjectId;
            }

            // Sequencibles other than sim objects and table items report 0, and that 0 is then
            // used as their object id.
            return default(long);
        }

        /// <summary>
        /// Gets the related entity property.
        /// </summary>
        /// <returns> The Entity property.</returns>
        public virtual string GetRelatedEntityProperty()
        {
            // Property key written by the no-template and template paths; the sim-object path
            // sends the literal "SequenceId" instead.
            return "SequenceId";
        }

        /// <summary>Sets the selected items which needs to be reordered.</summary>
        /// <param name="parameter">A string, The parameter.</param>
        /// <param name="value">The selected items</param>
        public void SetSelectedItems(string parameter, IEnumerable<IReorderServiceCollectionItem> value)
        {
            // The sequence is stored by reference and enumerated again on every GetSelectedItems
            // call, so later changes to it show up without calling this again.
            this.selectedSimObjectDictionary[parameter] = value;
        }

        /// <summary>Gets the selected items which is being reordered.</summary>
        /// <param name="parameter">A string, The parameter.</param>
        /// <returns>Returns the List of IReorderServiceCollectionItems tha's selected.</returns>
        public List<IReorderServiceCollectionItem> GetSelectedItems(string parameter)
        {
            // Null means nothing was ever set for this key. A key set to null yields an empty
            // list, and null entries are dropped.
            if (this.selectedSimObjectDictionary.TryGetValue(parameter, out IEnumerable selectedItems))
            {
                return selectedItems != null ? selectedItems.Cast<IReorderServiceCollectionItem>().Where(item => item != null).ToList() : new List<IReorderServiceCollectionItem>();
            }

            return null;
        }

        /// <summary>Clears the selected items.</summary>
        public void ClearSelectedItems()
        {
             this.selectedSimObjectDictionary.Clear();
        }

        /// <summary>Handles the move up to the selected item.</summary>
        /// <param name="param">A string, The parameter.</param>
        private void MoveUp(object param)
        {
            // Checked only on execution, not in CanExecute, so the command stays enabled and does
            // nothing while this is false.
            if (!this.CanProcessMoveRequest)
            {
                return;
            }

            // Raised after the CanProcessMoveRequest check and before any id changes.
            this.RaiseEventAsTheCommandIsExecuting();
            string parameter = GetCommandParameterString(param);
            this.MoveUp(parameter, out List<IReorderData> reorderItems);
            // Receives the whole list for this key, not only the selection, so the update paths
            // can match every changed item, including the shifted neighbours, by ObjectId.
            this.UpdateSequenceIdWithDirtyItems(this.editorCollectionDictionary[parameter], reorderItems);
        }

        private void RaiseEventAsTheCommandIsExecuting()
        {
            this.IsCommandExecuting?.Invoke(this, EventArgs.Empty);
        }

        private static string GetCommandParameterString(object param)
        {
            AssertUtilities.IsNotNull(param);
            // The parameter's text is the key into both the selection and the editor dictionaries.
            return param.ToString();
        }

        private void MoveUp(string parameter, out List<IReorderData> reorderItems)
        {
            List<IReorderServiceCollectionItem> selectedItems = this.GetSelectedItems(parameter);
            reorderItems = new List<IReorderData>();
            AssertUtilities.IsNotNull(selectedItems);
            List<IReorderServiceCollectionItem> collection = this.editorCollectionDictionary[parameter].ToList();
            List<IReorderServiceCollectionItem> beforeItems = selectedItems.OrderBy(item => item.SequenceId).Select(item => GetPreviousItem(collection, item.SequenceId)).Where(item => !selectedItems.Contains(item)).ToList();
            List<IReorderServiceCollectionItem> lastItems = selectedItems.Where(item => !selectedItems.Contains(GetNextItem(collection, item.SequenceId))).OrderBy(item => item.SequenceId).ToList();
            // Must run before MoveUpSelectedItems: the item preceding each run of selected items
            // takes the run's last item's current SequenceId, which the next step lowers by one. Example: ids 1..5 with
            // 3 and 4 selected, item 2 becomes 4, then 3 becomes 2 and 4 becomes 3.
            for (int i = 0; i < beforeItems.Count; i++)
            {
                MoveUpBeforeItems(beforeItems[i], lastItems[i], ref reorderItems);
            }

            MoveUpSelectedItems(selectedItems, ref reorderItems);
        }

        /// <summary>Determines whether this instance can execute move up.</summary>
        /// <param name="param">A string, The parameter.</param>
        /// <returns>Returns True if Move up is valid.</returns>
        private bool CanExecuteMoveUp(object param)
         {
            // After Dispose the editor dictionary is empty, so all four commands report false
            // here.
            if (param == null || !this.editorCollectionDictionary.Any())
            {
                return false;
            }

            string parameter = param.ToString();
            List<IReorderServiceCollectionItem> selectedItems = this.GetSelectedItems(parameter);
            // False for a key with no selection, an empty selection, or a selection with nothing
            // before it. A key that has a selection must also exist in the editor dictionary,
            // since the lookup uses the indexer and throws otherwise.
            if (selectedItems == null || selectedItems.Count == 0 || this.GetBeforeItemFromFirstSelectedSequenceId(parameter) == null)
            {
                return false;
            }

            int minSequenceId = 0;
            if (this.editorCollectionDictionary[parameter].Any())
            {
                minSequenceId = this.editorCollectionDictionary[parameter].Min(n => n.SequenceId);
            }

            // Also false if any selected item already has the lowest id in the list.
            return this.CanMove(selectedItems.All(x => x.SequenceId != minSequenceId));
        }

        internal bool CanMove(bool canMove)
        {
            // Without a template only the list check counts. With one, the strategy must also
            // allow the move for that template and the client data model.
            return this.graphicalTemplate == null ? canMove : canMove && this.reorderStrategy.CanExecuteMove(this.graphicalTemplate, ServerFactory.ClientDataModel);
        }

        /// <summary>Gets the first sequence identifier from selected items.</summary>
        /// <param name="parameter">A string, The parameter.</param>
        /// <returns>An int, The first selected item sequence id.</returns>
        private int GetFirstSequenceIdFromSelectedItems(string parameter)
        {
            IReorderServiceCollectionItem firstItem = this.GetSelectedItems(parameter).OrderBy(item => item.SequenceId).FirstOrDefault();

            // 0 when the selection is empty.
            return firstItem?.SequenceId ?? 0;
        }

        /// <summary>Gets the previous item.</summary>
        /// <param name="collection">The IReorderServiceCollection.</param>
        /// <param name="firstSequenceIdFromSelection">An int, The first sequence identifier from selection.</param>
        /// <returns>Returns IReorderServiceCollectionItem of previous Item.</returns>
        private static IReorderServiceCollectionItem GetPreviousItem(IEnumerable<IReorderServiceCollectionItem> collection, int firstSequenceIdFromSelection)
        {
            // The nearest item before the selection, that is, the highest id below the first
            // selected id. Null when the selection already starts the list.
            return collection.Where(item => item.SequenceId < firstSequenceIdFromSelection).OrderByDescending(item => item.SequenceId).FirstOrDefault();
        }

        /// <summary>Gets the BeforeItem of first Sequence from selected items.</summary>
        /// <param name="parameter">A string, The parameter.</param>
        /// <returns>Returns the IReorderServiceCollectionItem for the preceding item from first sequence Id.</returns>
        private IReorderServiceCollectionItem GetBeforeItemFromFirstSelectedSequenceId(string parameter)
        {
            int firstSequenceIdFromSelection = this.GetFirstSequenceIdFromSelectedItems(parameter);

            return GetPreviousItem(this.editorCollectionDictionary[parameter], firstSequenceIdFromSelection);
        }

        /// <summary>Moves the before items.</summary>
        /// <param name="beforeItem">The before item.</param>
        /// <param name="selectedItem">The selected item.</param>
        /// <param name="reorderDataItems">The reorder Data Items.</param>
        private static void MoveUpBeforeItems(IReorderServiceCollectionItem beforeItem, IReorderServiceCollectionItem selectedItem, ref List<IReorderData> reorderDataItems)
        {
            AssertUtilities.IsNotNull(beforeItem);
            beforeItem.SequenceId = selectedItem.SequenceId;
            AddToModificationList(reorderDataItems, beforeItem);
        }

        /// <summary>Moves the Up selected items.</summary>
        /// <param name="selectedItems">The selected items.</param>
        /// <param name="reorderDataItems">The reorder Data Items.</param>
        private static void MoveUpSelectedItems(IEnumerable<IReorderServiceCollectionItem> selectedItems, ref List<IReorderData> reorderDataItems)
        {
            // Each selected item drops by exactly one into the slot above it; the item preceding
            // each run has already taken the run's last old id.
            foreach (var item in selectedItems.OrderBy(item => item.SequenceId))
            {
                item.SequenceId -= 1;

                AddToModificationList(reorderDataItems, item);
            }
        }

        /// <summary>Handles the move down request to the selected item.</summary>
        /// <param name="param">A string, The parameter.</param>
        private void MoveDown(object param)
        {
            if (!this.CanProcessMoveRequest)
            {
                return;
            }

            this.RaiseEventAsTheCommandIsExecuting();
            string parameter = GetCommandParameterString(param);
            this.MoveDown(parameter, out List<IReorderData> reorderItems);
            this.UpdateSequenceIdWithDirtyItems(this.editorCollectionDictionary[parameter], reorderItems);
        }

        /// <summary>Moves the Down.</summary>
        /// <param name="parameter">The parameter.</param>
        /// <param name="reorderItems">The reorder Items.</param>
        private void MoveDown(string parameter, out List<IReorderData> reorderItems)
        {
            List<IReorderServiceCollectionItem> selectedItems = this.GetSelectedItems(parameter);
            reorderItems = new List<IReorderData>();
            AssertUtilities.IsNotNull(selectedItems);
            List<IReorderServiceCollectionItem> collection = this.editorCollectionDictionary[parameter].ToList();
            List<IReorderServiceCollectionItem> nextItems = selectedItems.OrderBy(item => item.SequenceId).Select(item => GetNextItem(collection, item.SequenceId)).Where(item => !selectedItems.Contains(item)).ToList();
            List<IReorderServiceCollectionItem> firstItems = selectedItems.Where(item => !selectedItems.Contains(GetPreviousItem(collection, item.SequenceId))).OrderBy(item => item.SequenceId).ToList();
            // Same order rule for moving down: the item following each run takes the run's first item's id
            // before the selection is raised by one. Example: ids 1..5 with 2 and 3 selected, item
            // 4 becomes 2, then 2 becomes 3 and 3 becomes 4.
            for (int i = 0; i < nextItems.Count; i++)
            {
                MoveDownNextItems(nextItems[i], firstItems[i], ref reorderItems);
            }

            MoveDownSelectedItems(selectedItems, ref reorderItems);
        }

        /// <summary>Determines whether this instance can execute move down.</summary>
        /// <param name="param">The parameter.</param>
        /// <returns>Returns True if Move down is valid.</returns>
        private bool CanExecuteMoveDown(object param)
        {
            if (param == null || !this.editorCollectionDictionary.Any())
            {
                return false;
            }

            string parameter = param.ToString();
            List<IReorderServiceCollectionItem> selectedItems = this.GetSelectedItems(parameter);
            if (selectedItems == null || selectedItems.Count == 0 || this.GetNextItemAfterLastSequenceId(parameter) == null)
            {
                return false;
            }

            int maxSequenceId = 0;
            if (this.editorCollectionDictionary[parameter].Any())
            {
                maxSequenceId = this.editorCollectionDictionary[parameter].Max(n => n.SequenceId);
            }

            return this.CanMove(selectedItems.All(x => x.SequenceId != maxSequenceId));
        }

        /// <summary>Gets the next Item after last sequenceId.</summary>
        /// <param name="parameter"> A string, The parameter.</param>
        /// <returns>Returns IReorderServiceCollectionItem, the next item after sequence Id</returns>
        private IReorderServiceCollectionItem GetNextItemAfterLastSequenceId(string parameter)
        {
            int lastSequenceIdFromSelection = this.GetLastSequenceIdFromSelectedItems(parameter);
            return GetNextItem(this.editorCollectionDictionary[parameter], lastSequenceIdFromSelection);
        }

        /// <summary>Gets the last sequence identifier from selected items.</summary>
        /// <param name="parameter">A string, The parameter.</param>
        /// <returns>An int, The last selected item sequence id.</returns>
        private int GetLastSequenceIdFromSelectedItems(string parameter)
        {
            IReorderServiceCollectionItem lastItem = this.GetSelectedItems(parameter).OrderByDescending(item => item.SequenceId).FirstOrDefault();

            return lastItem?.SequenceId ?? 0;
        }

        /// <summary>Gets the next item.</summary>
        /// <param name="collection">The collection.</param>
        /// <param name="lastSequenceIdFromSelection">An int, The last sequence identifier from selection.</param>
        /// <returns>Returns IReorderServiceCollectionItem of the next Item.</returns>
        private static IReorderServiceCollectionItem GetNextItem(IEnumerable<IReorderServiceCollectionItem> collection, int lastSequenceIdFromSelection)
        {
            // The nearest item after the selection, that is, the lowest id above the last selected
            // id. Null when the selection already ends the list.
            return collection.Where(item => item.SequenceId > lastSequenceIdFromSelection).OrderBy(item => item.SequenceId).FirstOrDefault();
        }

        /// <summary>Moves the next items.</summary>
        /// <param name="nextItem">The next item.</param>
        /// <param name="selectedItem">The selected item.</param>
        /// <param name="reorderDataItems">The reorder Data items.</param>
        private static void MoveDownNextItems(IReorderServiceCollectionItem nextItem, IReorderServiceCollectionItem selectedItem, ref List<IReorderData> reorderDataItems)
        {
            AssertUtilities.IsNotNull(nextItem);
            nextItem.SequenceId = selectedItem.SequenceId;
            AddToModificationList(reorderDataItems, nextItem);
        }

        /// <summary>Moves the Down selected items.</summary>
        /// <param name="selectedItems">The selected items.</param>
        /// <param name="reorderDataItems">The reorder Data items.</param>
        private static void MoveDownSelectedItems(IEnumerable<IReorderServiceCollectionItem> selectedItems, ref List<IReorderData> reorderDataItems)
        {
            // Each selected item rises by exactly one; the item following each run has already
            // taken the run's first old id.
            foreach (var item in selectedItems.OrderBy(item => item.SequenceId))
            {
                item.SequenceId += 1;

                AddToModificationList(reorderDataItems, item);
            }
        }

        private static void AddToModificationList(List<IReorderData> reorderDataItems, IReorderServiceCollectionItem modifiedItem)
        {
            // An item without a SequenceIdObject is renumbered locally but produces no record, so
            // nothing is sent or written for it. The record holds the new id, because this runs
            // after the change.
            if (modifiedItem.SequenceIdObject != null)
            {
                AddToModificationList(reorderDataItems, modifiedItem.SequenceId, GetName(modifiedItem.SequenceIdObject), GetObjectId(modifiedItem.SequenceIdObject));
            }
        }

        private static void AddToModificationList(List<IReorderData> items, int sequenceId, string name, long objectId)
        {
            items.Add(new ReorderData { SequenceId = sequenceId, Name = name, ObjectId = objectId });
        }

        /// <summary>Handles the move request to the first in the list.</summary>
        /// <param name="param">A string, The parameter.</param>
        private void MoveFirst(object param)
        {
            if (!this.CanProcessMoveRequest)
            {
                return;
            }

            this.RaiseEventAsTheCommandIsExecuting();
            string parameter = GetCommandParameterString(param);
            this.MoveFirst(parameter, out List<IReorderData> reorderItems);
            this.UpdateSequenceIdWithDirtyItems(this.editorCollectionDictionary[parameter], reorderItems);
        }

        /// <summary>Moves the first.</summary>
        /// <param name="parameter">The parameter.</param>
        /// <param name="reorderItems">The reorder items.</param>
        private void MoveFirst(string parameter, out List<IReorderData> reorderItems)
        {
            List<IReorderServiceCollectionItem> selectedItems = this.GetSelectedItems(parameter);
            reorderItems = new List<IReorderData>();
            AssertUtilities.IsNotNull(selectedItems);
            // The unselected items before the last selected id are found before the selection is
            // renumbered, and each is shifted up by the number of selected items after it. Example: ids 1..5 with 3
            // and 4 selected, items 1 and 2 become 3 and 4, then 3 becomes 1 and 4 becomes 2.
            foreach (IReorderServiceCollectionItem beforeItem in GetBeforeItems(this.editorCollectionDictionary[parameter], this.GetLastSequenceIdFromSelectedItems(parameter)).Except(selectedItems).OrderByDescending(item => item.SequenceId).ToList())
            {
                MoveFirstBeforeItems(new[] { beforeItem }, selectedItems.Count(item => item.SequenceId > beforeItem.SequenceId), ref reorderItems);
            }

            MoveFirstSelectedItems(selectedItems, ref reorderItems);
        }

        /// <summary>Gets the before items.</summary>
        /// <param name="collection">The collection.</param>
        /// <param name="firstSequenceId">An int, The first sequence identifier.</param>
        /// <returns>Returns the IEnumerable IReorderServiceCollectionItem of before Items.</returns>
        private static IEnumerable<IReorderServiceCollectionItem> GetBeforeItems(IEnumerable<IReorderServiceCollectionItem> collection, int firstSequenceId)
        {
            return collection.Where(item => item.SequenceId < firstSequenceId).ToList();
        }

        /// <summary>Moves the before items.</summary>
        /// <param name="beforeItem">The before item.</param>
        /// <param name="selectedItemCount">An int, The selected item count.</param>
        /// <param name="reorderItems">The reorder items.</param>
        private static void MoveFirstBeforeItems(IEnumerable<IReorderServiceCollectionItem> beforeItem, int selectedItemCount, ref List<IReorderData> reorderItems)
        {
            IList<IReorderServiceCollectionItem> items = beforeItem as IList<IReorderServiceCollectionItem> ?? beforeItem.ToList();
            AssertUtilities.IsNotNull(items);
            IncrementSequenceIds(selectedItemCount, items, reorderItems);
        }

        /// <summary>Increments the sequence identifiers.</summary>
        /// <param name="selectedItemCount">An int, The selected item count.</param>
        /// <param name="beforeItems">The before items.</param>
        /// <param name="reorderItems">The reorder items.</param>
        private static void IncrementSequenceIds(int selectedItemCount, IEnumerable<IReorderServiceCollectionItem> beforeItems, List<IReorderData> reorderItems)
        {
            // Each preceding item moves down the list by selectedItemCount. Changes are recorded
            // from the highest id down.
            foreach (IReorderServiceCollectionItem item in beforeItems.OrderByDescending(item => item.SequenceId))
            {
                item.SequenceId += selectedItemCount;
                AddToModificationList(reorderItems, item);
            }
        }

        /// <summary>Moves the first selected items.</summary>
        /// <param name="selectedItems">The selected items.</param>
        /// <param name="reorderItems">The reorder items.</param>
        private static void MoveFirstSelectedItems(IEnumerable<IReorderServiceCollectionItem> selectedItems, ref List<IReorderData> reorderItems)
        {
            // The moved block always starts at 1, whatever the list's lowest id is; the items
            // before the last selected one have already been shifted to make room.
            int currentSequence = 1;
            foreach (IReorderServiceCollectionItem item in selectedItems.OrderBy(item => item.SequenceId))
            {
                // Ascending order keeps the selection's relative order: the lowest selected id
                // becomes 1, the next 2.
                item.SequenceId = currentSequence++;
                AddToModificationList(reorderItems, item);
            }
        }

        /// <summary>Handles the move request to the last in the list.</summary>
        /// <param name="param">A string, The parameter.</param>
        private void MoveLast(object param)
        {
            if (!this.CanProcessMoveRequest)
            {
                return;
            }

            this.RaiseEventAsTheCommandIsExecuting();
            string parameter = GetCommandParameterString(param);
            this.MoveLast(parameter, out List<IReorderData> reorderItems);
            this.UpdateSequenceIdWithDirtyItems(this.editorCollectionDictionary[parameter], reorderItems);
        }

        private void MoveLast(string parameter, out List<IReorderData> reorderItems)
        {
            List<IReorderServiceCollectionItem> selectedItems = this.GetSelectedItems(parameter);
            reorderItems = new List<IReorderData>();
            AssertUtilities.IsNotNull(selectedItems);
            // The highest id must be read before MoveLastAfterItems lowers the trailing items;
            // read afterwards it would be smaller and the selection would land too low. Example:
            // ids 1..5 with 2 and 3 selected, maxCount is 5, items 4 and 5 become 2 and 3, then 3
            // becomes 5 and 2 becomes 4.
            int maxCount = GetMaxCountFromSelectedItem(this.editorCollectionDictionary[parameter]);
            foreach (IReorderServiceCollectionItem afterSelected in GetAfterItems(this.editorCollectionDictionary[parameter], this.GetFirstSequenceIdFromSelectedItems(parameter)).Except(selectedItems).OrderBy(item => item.SequenceId).ToList())
            {
                MoveLastAfterItems(new[] { afterSelected }, ref reorderItems, selectedItems.Count(item => item.SequenceId < afterSelected.SequenceId));
            }

            MoveLastSelectedItems(selectedItems, ref reorderItems, maxCount);
        }

        /// <summary>Gets the maximum count from selected item.</summary>
        /// <param name="collection">The collection.</param>
        /// <returns>Returns the highest sequence id in the collection.</returns>
        private static int GetMaxCountFromSelectedItem(IEnumerable<IReorderServiceCollectionItem> collection)
        {
            IReorderServiceCollectionItem selectedItem = collection.OrderByDescending(item => item.SequenceId).FirstOrDefault();

            // Highest id in the whole list, not only the selection, or 0 for an empty list. The
            // selection fills the ids counting down from it.
            return selectedItem?.SequenceId ?? 0;
        }

        /// <summary>Gets the after items.</summary>
        /// <param name="collection">The collection of Items.</param>
        /// <param name="lastSequenceId">An int, The last sequence identifier.</param>
        /// <returns>Returns the IEnumerable IReorderServiceCollectionItem list of after Items.</returns>
        private static IEnumerable<IReorderServiceCollectionItem> GetAfterItems(IEnumerable<IReorderServiceCollectionItem> collection, int lastSequenceId)
        {
            return collection.Where(item => item.SequenceId > lastSequenceId).ToList();
        }

        /// <summary>Moves the after items.</summary>
        /// <param name="afterItem">The after item.</param>
        /// <param name="reorderItems">The reorder items.</param>
        /// <param name="selectedItemCount">An int, The selected item count.</param>
        private static void MoveLastAfterItems(IEnumerable<IReorderServiceCollectionItem> afterItem, ref List<IReorderData> reorderItems, int selectedItemCount)
        {
            IList<IReorderServiceCollectionItem> items = afterItem as IList<IReorderServiceCollectionItem> ?? afterItem.ToList();
            AssertUtilities.IsNotNull(items);
            DecrementSequenceIds(reorderItems, selectedItemCount, items);
        }

        /// <summary>Decrements the sequence identifiers.</summary>
        /// <param name="reorderItems">The reorderItems.</param>
        /// <param name="selectedItemCount">An int, The selected item count.</param>
        /// <param name="afterItems">The after items.</param>
        private static void DecrementSequenceIds(List<IReorderData> reorderItems, int selectedItemCount, IEnumerable<IReorderServiceCollectionItem> afterItems)
        {
            // Each trailing item moves up the list by selectedItemCount. Changes are recorded
            // from the lowest id up.
            foreach (var item in afterItems.OrderBy(item => item.SequenceId))
            {
                item.SequenceId -= selectedItemCount;
                AddToModificationList(reorderItems, item);
            }
        }

        /// <summary>Moves the selected items.</summary>
        /// <param name="selectedItems">The selected items.</param>
        /// <param name="reorderItems">The reorder items.</param>
        /// <param name="maxCount">An integer, The maximum count.</param>
        private static void MoveLastSelectedItems(IEnumerable<IReorderServiceCollectionItem> selectedItems, ref List<IReorderData> reorderItems, int maxCount)
        {
            if (selectedItems != null)
            {
                foreach (var item in selectedItems.OrderByDescending(item => item.SequenceId))
                {
                    // The highest selected item gets maxCount, the next gets maxCount - 1, and so
                    // on, so the selection keeps its relative order.
                    item.SequenceId = maxCount--;
                    AddToModificationList(reorderItems, item);
                }
            }
        }

        /// <summary>Updates the sequence ID with dirty items.</summary>
        /// <param name="selectedItems">The updated command.</param>
        /// <param name="reorderDataItems">The reorder Data List.</param>
        private void UpdateSequenceIdWithDirtyItems(IEnumerable<IReorderServiceCollectionItem> selectedItems, List<IReorderData> reorderDataItems)
        {
            var iReorderServiceCollectionItems = selectedItems as IList<IReorderServiceCollectionItem> ?? selectedItems.ToList();

            // There are three routes. With a sim object, the changes go to the server as one unit
            // of work. With neither a sim object nor a template, they are written into each
            // related object's entity data. With a template, they go through the template. No
            // constructor sets both a sim object and a template.
            if (this.simObject != null)
            {
                this.SendSimObjectUpdatesToServer(reorderDataItems, selectedItems);
            }
            else if (this.graphicalTemplate == null)
            {
                Dictionary<long, Dictionary<string, int>> data = new Dictionary<long, Dictionary<string, int>>();

                foreach (IReorderData item in reorderDataItems)
                {
                    // A later record for the same ObjectId replaces an earlier one. Items whose
                    // SequenceIdObject is neither a sim object nor a table item all share ObjectId
                    // 0.
                    data[item.ObjectId] = new Dictionary<string, int>
                                              {
                                                  { this.GetRelatedEntityProperty(), item.SequenceId }
                                              };
                }

                this.UpdateUsingIConfig(data, iReorderServiceCollectionItems);
            }
            else
            {
                this.SendUoWSequenceIdUpdatesToServer(reorderDataItems, iReorderServiceCollectionItems);
            }
        }

        private void SendUoWSequenceIdUpdatesToServer(List<IReorderData> reorderDataItems, IList<IReorderServiceCollectionItem> iReorderServiceCollectionItems)
        {
            List<ISimObject> simObjectItems = new List<ISimObject>();
            Dictionary<long, Dictionary<string, int>> dirtyItem = new Dictionary<long, Dictionary<string, int>>();

            foreach (var item in reorderDataItems)
            {
                // Each record is matched to a list item by ObjectId through the overridable
                // GetRelatedSimObject; list items that map to no sim object are skipped. When ids
                // repeat, the first match is used.
                IReorderServiceCollectionItem iReorderServiceCollectionItem = iReorderServiceCollectionItems.FirstOrDefault(x => this.GetRelatedSimObject(x.SequenceIdObject)?.ObjectId == item.ObjectId);
                AssertUtilities.IsNotNull(iReorderServiceCollectionItem);
                ISimObject simObject = this.GetRelatedSimObject(iReorderServiceCollectionItem.SequenceIdObject);
                simObjectItems.Add(simObject);
                dirtyItem[simObject.ObjectId] = new Dictionary<string, int>
                                                    {
                                                        { this.GetRelatedEntityProperty(), item.SequenceId }
                                                    };
            }

            // Skips the template call when the list is empty, starts with a null entry, or nothing
            // changed.
            if (iReorderServiceCollectionItems.FirstOrDefault() != null && dirtyItem.Count > 0)
            {
                this.graphicalTemplate.UpdateModelObjectInts(simObjectItems, dirtyItem);
            }
        }

        private void SendSimObjectUpdatesToServer(List<IReorderData> reorderDataItems, IEnumerable<IReorderServiceCollectionItem> selectedItems)
        {
            string objectType = string.Empty;

            // The item type of the list's first entry is stamped on every message, so all entries
            // are sent as that type. The type stays empty when that entry is not a table item.
            // First() throws on an empty list.
            if (selectedItems.First().SequenceIdObject is ITableItem)
            {
                objectType = ((ITableItem)selectedItems.First().SequenceIdObject).ItemType.ToString();
            }

            List<ItemMsg> simObjectItems = new List<ItemMsg>();

            foreach (var item in reorderDataItems)
            {
                ItemMsg itemMsg = new ItemMsg
                {
                    ObjectId = item.ObjectId,
                    ItemType = objectType
                };

                itemMsg.Ints = new Dictionary<string, int>
                {
                    { "SequenceId", item.SequenceId }
                };

                simObjectItems.Add(itemMsg);
            }

            // All changes go in a single unit-of-work request built by the related sim object.
            var uOfWMsg = this.simObject.CreateUow(simObjectItems);
            this.simObject.RequestServerUpdate(uOfWMsg);
        }

        private void UpdateUsingIConfig(Dictionary<long, Dictionary<string, int>> dirtyItem, IList<IReorderServiceCollectionItem> iReorderServiceCollectionItems)
        {
            foreach (KeyValuePair<long, Dictionary<string, int>> updatedCommand in dirtyItem)
            {
                IReorderServiceCollectionItem iReorderServiceCollectionItem = iReorderServiceCollectionItems.FirstOrDefault(x => this.GetRelatedSimObject(x.SequenceIdObject)?.ObjectId == updatedCommand.Key);

                if (iReorderServiceCollectionItem != null)
                {
                    // SetEntityData takes text; the invariant culture keeps the number format
                    // independent of the user's culture.
                    this.GetRelatedSimObject(iReorderServiceCollectionItem.SequenceIdObject).SetEntityData(this.GetRelatedEntityProperty(), updatedCommand.Value["SequenceId"].ToString(CultureInfo.InvariantCulture));
                }
            }
        }

        /// <summary>Releases unmanaged and - optionally - managed resources.</summary>
        /// <param name="disposing">True to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                this.selectedSimObjectDictionary.Clear();
                // This is the dictionary passed to the constructor, so clearing it also empties
                // the caller's dictionary.
                this.editorCollectionDictionary.Clear();
                if (disposing)
                {
                    this.disposed = true;
                }
            }
        }

        /// <summary>Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.</summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        public event EventHandler IsCommandExecuting;
    }
}
