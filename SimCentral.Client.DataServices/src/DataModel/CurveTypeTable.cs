namespace SimCentral.Client.DataServices.DataModel
{
   using System;
   using System.Collections.Generic;
   using System.Globalization;
   using System.Linq;
   using System.Reflection;
   using System.Threading.Tasks;
   using Ixvoto.Utilities;
   using static Ixvoto.Utilities.ListDiff;
   using Ixvoto.Utilities.NotificationObjects;
   using SimCentral.Client.DataServices.DataMarshaling;
   using SimCentral.Client.DataServices.DataModel.Abstract;

   using NextGenServices.Proxy.ISimSessionService;
   using NextGenServices.Proxy.ISimSessionService.SimSessionService;
   using NextGenServices.Contract.ISimSessionService.Messages;
   using SimCentral.Client.DataServices.Interfaces;

   /// <summary>
   /// The CurveTypeTable class is a table with values used in calculations, and can be assigned to specific curve sets.
   /// </summary>

   public class CurveTypeTable : SimObject
   {
      /// <summary>
      /// The dependent variable of the curve type table.
      /// </summary>

      private readonly CurveTypeVariable dependentVar;

      /// <summary>
      /// Curve set to which the table is assigned.
      /// </summary>

      private CurveTypeCurveSet curveSet;

      /// <summary>
      /// The bitmap binary values used to display an image which provides a visual reference while viewing the Variable or matching the Variable with its target.
      /// </summary>

      private byte[] curveBackgroundImage;

      /// <summary>
      /// The minimum X-axis value displayed while viewing the Variable table.
      /// </summary>

      private string clipRectangleMinX;

      /// <summary>
      /// The maximum X-axis value displayed while viewing the Variable table.
      /// </summary>

      private string clipRectangleMaxX;

      /// <summary>
      /// The minimum Y-axis value displayed while viewing the Variable table.
      /// </summary>

      private string clipRectangleMinY;

      /// <summary>
      /// The maximum Y-axis value displayed while viewing the Variable table.
      /// </summary>

      private string clipRectangleMaxY;
      /// <summary>
      /// These defaults are not read anywhere in this class; the location and size fields below
      /// carry their own literal initial values instead.
      /// </summary>
      private const string DefaultClipRecX = "10";
      private const string DefaultClipRecY = "10";
      private const string DefaultClipRecW = "100";
      private const string DefaultClipRecH = "100";
      /// <summary>
      /// Notification mapping of properties.
      /// </summary>
      private static readonly Dictionary<string, List<string>> PropertiesMapping;

      /// <summary>
      /// Notification mapping of methods.
      /// </summary>
      private static readonly Dictionary<string, List<MethodInfo>> MethodsMapping;

      /// <summary>
      /// An observable collection to track Curvetype table items
      /// </summary>

      private readonly ObservableRangeCollection<Tuple<double, double>> curveTableItems = new ObservableRangeCollection<Tuple<double, double>>();
      /// <summary>
      /// Rows edited locally and not yet echoed back by the server. They are re-applied after a
      /// server diff, and the set is cleared once a non-insert add message arrives.
      /// </summary>
      private readonly HashSet<int> pendingRows = new HashSet<int>();

      /// <summary>
      /// Static constructor
      /// </summary>
      static CurveTypeTable()
      {
         // The mappings are built once per type and shared by every instance, so they can only
         // reflect attributes declared on this class.
         PropertiesMapping = NotificationObjectMapper.GetPropertiesMapping<CurveTypeTable>();
         MethodsMapping = NotificationObjectMapper.GetMethodsMapping<CurveTypeTable>();
      }

      /// <summary>
      /// Initializes a new instance of the <see cref="CurveTypeTable"/> class.
      /// </summary>
      /// <param name="owner">The value of the owner.</param>
      /// <param name="name">The value of the name.</param>
      /// <param name="dependent">The value of the dependent variable.</param>
      /// <param name="curveSet">The value of the curve set.</param>

      public CurveTypeTable(ICurveType owner, string name, CurveTypeVariable dependent, CurveTypeCurveSet curveSet = null)
             : base(owner, name, "CurveTypeTable")
      {
         // The dependent variable must not be null, because InitializePropertyChanged subscribes
         // to it straight away and the properties below read it without a check.
         this.dependentVar = dependent;
         this.curveSet = curveSet;
         this.InitializePropertyChanged();
      }

      /// <summary>
      /// Initializes a new instance of the <see cref="CurveTypeTable"/> class.
      /// Used by the deserializer to reconstruct a Curve Type Table item.
      /// </summary>
      /// <param name="owner">The value of the owner.</param>
      /// <param name="item">The value of the item.</param>
      /// <param name="dependent">The value of the dependent variable.</param>
      /// <param name="curveSet">The value of the curve set.</param>

      public CurveTypeTable(ICurveType owner, ItemMsg item, CurveTypeVariable dependent, CurveTypeCurveSet curveSet = null)
             : base(owner, item.Name, "CurveTypeTable", item)
      {
         // This check runs only after the base constructor has already read item.Name, so a null
         // item fails there first.
         AssertUtilities.IsNotNull(item);
         this.dependentVar = dependent;
         this.curveSet = curveSet;
         this.InitializePropertyChanged();
      }

      /// <summary>
      /// Initializes the Property Changed listener.
      /// </summary>

      private void InitializePropertyChanged()
      {
         // This subscription keeps the table reachable from the variable. ClearAllSubscriptions
         // must be called when the table is discarded.
         this.dependentVar.PropertyChanged += this.GenericModelPropertyChanged;
      }

      /// <summary>
      /// Called when the properties of the dependent variable change.
      /// </summary>
      /// <param name="sender">The sender of the changes.</param>
      /// <param name="args">The event args.</param>

      private void GenericModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs args)
      {
         //Calls the NotificationObject MappedPropertyChanged and MappedMethodInvoke methods to alert
         //observers of bound property changes

         this.MappedPropertyChanged(PropertiesMapping, args);
         // Properties marked with DependsOn, such as IsDefinedShowCommonImage, are re-raised here
         // when the variable's matching property changes.
         this.MappedMethodInvoke(MethodsMapping, args);
      }

      #region Properties

      /// <summary>
      /// Gets the curve table data associated with the table.
      /// </summary>

      public System.Collections.ObjectModel.ObservableCollection<Tuple<double, double>> CurveTableItems
      {
         get
         {
            return this.curveTableItems;
         }
      }

      /// <summary>
      /// Gets the name of the dependent variable.
      /// </summary>

      public string DependentVariableName
      {
         get
         {
            return this.dependentVar.Name;
         }
      }

      /// <summary>
      /// Definition of Show common image flag in the model.
      /// </summary>

      [DependsOn(new string[] { "CommonImage" })]
      public bool IsDefinedShowCommonImage
      {
         get
         {
            return this.dependentVar.CommonImage;
         }
      }

      /// <summary>
      /// Gets or sets the ShowCurveSet propoerty for the table.
      /// </summary>

      [DependsOn("ShowCurveSet")]
      public bool ShowCurveSet
      {
         get
         {
            return this.dependentVar.ShowCurveSet;
         }

         set
         {
            if (value != this.dependentVar.ShowCurveSet)
            {
               // Only the server is updated here. The local value changes when the variable
               // processes the server's reply, so a get straight after a set still returns the old
               // value.
               this.dependentVar.UpdateValueOnServer(DataServicesResources.ShowCurveSet, value);
            }
         }
      }

      /// <summary>
      /// Gets model curve set name
      /// </summary>

      public string CurveSetName
      {
         get
         {
            return this.curveSet?.Name;
         }
      }

      #endregion

      /// <summary>
      /// Gets the collection in which this <see cref="CurveTypeTable"/> should be added.
      /// </summary>

      public override ISimObjectCollection OwnerCollection
      {
         get
         {
            // ReSharper disable once PossibleInvalidCastException
            // Will throw if models are organized improperly
            return ((ICurveType)this.Owner).CurveTables;
         }
      }

      /// <summary>
      /// Gets or sets values for the curve background image string
      /// </summary>

      public byte[] CurveBackgroundImage
      {
         get
         {
            return this.curveBackgroundImage;
         }

         set
         {
            // This is a reference comparison. A new array with the same bytes still triggers a
            // server update.
            if (value != this.curveBackgroundImage)
            {
               var temp = value;
               string bg = null;

               if (temp != null)
               {
                  // The image is sent as a compressed string, and a null image is sent as null,
                  // which clears it. SetBackgroundImage undoes this encoding with Base64 decoding
                  // and Decompress.
                  bg = RtfZipFormatUtilities.WriteContent(temp);
               }

               this.UpdateValueOnServer("CurveBackgroundImage", bg);
            }
         }
      }

      /// <summary>
      /// Gets or sets values for the minimum X-axis value displayed while viewing the Variable table.
      /// </summary>

      public string ClipRectangleMinX
      {
         get
         {
            return this.clipRectangleMinX;
         }

         set
         {
            if (this.clipRectangleMinX != value)
            {
               // The local field is changed only when the server echoes the value back through
               // SetFieldForItem, not here.
               this.UpdateValueOnServer("ClipRectangleMinX", value);
            }
         }
      }

      /// <summary>
      /// Gets or sets values for the maximum X-axis value displayed while viewing the Variable table.
      /// </summary>

      public string ClipRectangleMaxX
      {
         get
         {
            return this.clipRectangleMaxX;
         }

         set
         {
            if (this.clipRectangleMaxX != value)
            {
               this.UpdateValueOnServer("ClipRectangleMaxX", value);
            }
         }
      }

      /// <summary>
      /// Gets or sets values for the minimum Y-axis value displayed while viewing the Variable table.
      /// </summary>

      public string ClipRectangleMinY
      {
         get
         {
            return this.clipRectangleMinY;
         }

         set
         {
            if (this.clipRectangleMinY != value)
            {
               this.UpdateValueOnServer("ClipRectangleMinY", value);
            }
         }
      }

      /// <summary>
      /// Gets or sets values for the maximum Y-axis value displayed while viewing the Variable table.
      /// </summary>

      public string ClipRectangleMaxY
      {
         get
         {
            return this.clipRectangleMaxY;
         }

         set
         {
            if (this.clipRectangleMaxY != value)
            {
               this.UpdateValueOnServer("ClipRectangleMaxY", value);
            }
         }
      }

      /// <summary>
      /// The location and size fields keep their last value when the server sends null, unlike the
      /// Min and Max fields, which accept null.
      /// </summary>
      private string clipRectangleLocationX = "10";

      /// <summary>
      /// Gets or sets the clipRectangleLocationX.
      /// </summary>

      public string ClipRectangleLocationX
      {
         get
         {
            return this.clipRectangleLocationX;
         }

         set
         {
            if (this.clipRectangleLocationX != value)
            {
               this.UpdateValueOnServer("ClipRectangleLocationX", value);
            }
         }
      }

      private string clipRectangleLocationY = "10";

      /// <summary>
      /// Gets or sets the clipRectangleLocationY.
      /// </summary>

      public string ClipRectangleLocationY
      {
         get
         {
            return this.clipRectangleLocationY;
         }

         set
         {
            if (this.clipRectangleLocationY != value)
            {
               this.UpdateValueOnServer("ClipRectangleLocationY", value);
            }
         }
      }

      private string clipRectangleWidth = "100";

      /// <summary>
      /// Gets or sets the clipRectangleWidth.
      /// </summary>

      public string ClipRectangleWidth
      {
         get
         {
            return this.clipRectangleWidth;
         }

         set
         {
            if (this.clipRectangleWidth != value)
            {
               this.UpdateValueOnServer("ClipRectangleWidth", value);
            }
         }
      }

      private string clipRectangleHeight = "100";

      /// <summary>
      /// Gets or sets the clipRectangleHeight.
      /// </summary>

      public string ClipRectangleHeight
      {
         get
         {
            return this.clipRectangleHeight;
         }

         set
         {
            if (this.clipRectangleHeight != value)
            {
               this.UpdateValueOnServer("ClipRectangleHeight", value);
            }
         }
      }

      #region Public Methods

      /// <summary>
      /// Resets server side limits.
      /// </summary>
      /// <returns>A task object.</returns>

      public async Task<bool> ResetAxesLimitsOnServerOnDeletingBackgroundImage()
      {
         // The axis limits and the image are cleared in one request, so the view never shows
         // limits that belong to an image that has been removed.
         var data = new Dictionary<string, string>();
         data.Add("ClipRectangleMinX", null);

         data.Add("ClipRectangleMaxX", null);
         data.Add("ClipRectangleMinY", null);

         data.Add("ClipRectangleMaxY", null);
         data.Add("CurveBackgroundImage", null);
         var temp_variable = await this.UpdateStringsOnServer(data).ConfigureAwait(false);
         return temp_variable;
      }

      /// <summary>
      /// Sends bulk UoW to server with array of independent and dependent values in key-value
      /// </summary>
      /// <param name="independent">Independent variable.</param>
      /// <param name="dependent">Dependent variable.</param>

      public void AddNewCurveTableRowToCurveTableInServer(double independent, double dependent)
      {
         // Generate dictionary to add the dataset to be added to the server in the next UoW
         // Send it over to the server
         int nextIndex = this.curveTableItems.Count * 2;
         // The table is flattened with two keys per row. Key 2r holds the independent value and
         // key 2r+1 the dependent value, so appending to a 3-row table uses keys "6" and "7".
         var curveDataDoubles = GenerateUoWDictionaryForSendingToServer(independent, dependent, nextIndex);
         this.SendUoWMessageToAddRowsToCurveTableInServer(curveDataDoubles);
      }

      /// <summary>
      /// Sends UoW message to server to insert new row at a position in table
      /// </summary>
      /// <param name="insertAt">Index position where row is to be inserted</param>
      /// <param name="independent">Independent variable value to be added</param>
      /// <param name="dependent">Dependant variable value</param>

      public void InsertCurveTableRowIntoCurveTableInServer(int insertAt, double independent, double dependent)
      {
         // Generate dictionary to add the dataset to be added to the server in the next UoW
         // Send it over to the server
         int nextIndex = insertAt * 2;
         var curveDataDoubles = GenerateUoWDictionaryForSendingToServer(independent, dependent, nextIndex);
         // The InsertRow flag tells the server, and ProcessNewItemMsgDoubles on the echo, to shift
         // later rows instead of appending. For example, inserting at row 1 sends keys "2" and
         // "3".
         this.SendUoWMessageToAddRowsToCurveTableInServer(curveDataDoubles, insertRow: true);
      }

      /// <summary>
      /// Sends bulk UoW to server with array of independent and dependent values in key-value
      /// </summary>
      /// <param name="rowsOfIndependentAndDependent">Independent and dependent table with Item1 being independent, Item2 being dependent</param>

      public void AddNewCurveTableRowsToCurveTableInServer(IList<Tuple<double, double>> rowsOfIndependentAndDependent)
      {
         // Generate dictionary to add the dataset to be added to the server in the next UoW
         // Send it over to the server
         var curveDataDoubles = new Dictionary<string, double>(2 * rowsOfIndependentAndDependent.Count);

         // Rows are appended after the current local rows. Two rows added to a 2-row table get
         // keys "4", "5", "6" and "7".
         int nextIndex = this.curveTableItems.Count * 2;

         foreach (Tuple<double, double> row in rowsOfIndependentAndDependent)
         {
            curveDataDoubles.Add(nextIndex.ToString(CultureInfo.InvariantCulture), row.Item1);
            nextIndex++;
            curveDataDoubles.Add(nextIndex.ToString(CultureInfo.InvariantCulture), row.Item2);
            nextIndex++;
         }

         this.SendUoWMessageToAddRowsToCurveTableInServer(curveDataDoubles);
      }

      /// <summary>
      /// Sends bulk UoW to server to update curve table with index and values in key-value
      /// </summary>
      /// <param name="row">Row to be updated</param>
      /// <param name="column">Column to be updated</param>
      /// <param name="value">Value to be updated</param>
      /// <returns>
      /// A task object
      /// </returns>

      public Task<bool> UpdateCurveTableCellOnServer(int row, int column, double value)
      {
         // For example, row 3, column 1 becomes key 7. Column must be 0 or 1, or the key will
         // point into another row.
         int gridIndex = (row * 2) + column; // Reverse-translate into a single index
         var t = this.UpdateValueOnServer(gridIndex.ToString(CultureInfo.InvariantCulture), value);
         // The row is marked so that ProcessNewItemMsgDoubles re-applies the local value after it
         // runs a server diff.
         this.pendingRows.Add(row);
         return t;
      }

      /// <summary>
      /// Appends an existing dictionary with new values to be updated on server
      /// </summary>
      /// <param name="row">Row to be updated</param>
      /// <param name="columnOne">Value of first column</param>
      /// <param name="columnTwo">Value of second column</param>
      /// <param name="rowUpdates">Dictionary to be appended</param>

      public void AppendCurveTableRowForUpdate(int row, double columnOne, double columnTwo, Dictionary<string, double> rowUpdates)
      {
         int gridIndex = row * 2;
         // Dictionary.Add throws if the same row is appended twice to the same dictionary.
         rowUpdates.Add((gridIndex + 1).ToString(CultureInfo.InvariantCulture), columnTwo);
         rowUpdates.Add(gridIndex.ToString(CultureInfo.InvariantCulture), columnOne);
         pendingRows.Add(row);
      }

      /// <summary>
      /// Sends bulk UoW to server to replace curve table rows.
      /// </summary>
      /// <param name="rows">The rows to update</param>
      /// <param name="isBeingLoaded">Determines whether to the server needs to be updated. (Initial data load)</param>
      /// <returns>Returns a bool indicating success or failure of the UpdateUnitOfWork call</returns>

      public async Task<bool> UpdateCurveTableRowsOnServer(IEnumerable<Tuple<double, double>> rows, bool isBeingLoaded = false)
      {
         // The input is materialised once because it is enumerated twice, first to build the
         // message and then to fill the table.
         var rowsList = rows.ToList();

         // Build the UoW to send to the server
         var updatedRowsData = new Dictionary<string, double>();

         // Reset the client side table
         this.curveTableItems.Clear();

         int i = 0;

         // Set of a dirty UoW message to send the updated points
         // Encode each row into a UoW item message
         foreach (Tuple<double, double> row in rowsList)
         {
            // Row indices restart at 0, so the server is told to overwrite from the top. The local
            // table was cleared above, so no extra rows remain on the client.
            this.AppendCurveTableRowForUpdate(i, row.Item1, row.Item2, updatedRowsData);
            i++;
         }

         // Using InsertRange will result in a single collection changed notification with action type: reset.
         // This is much faster than one collection changed notification for each row added.
         this.curveTableItems.InsertRange(rowsList, 0);

         var uow = this.GenerateUowForUpdates(updatedRowsData);

         if (isBeingLoaded)
         {
            // There is only one dirty item, so index 0 is this table's entry.
            uow.DirtyItems[0].Bools = new Dictionary<string, bool>
            {
               { "IsBeingLoaded", true },
            };
         }

         bool isServerUpdated = false;

         if (ServerFactory.ClientDataAccess != null)
         {
            // Without a data access, the local table is still replaced and false is returned.
            await ServerFactory.ClientDataAccess.UpdateUnitOfWork(uow).ConfigureAwait(false);
            isServerUpdated = true;
         }

         return isServerUpdated;
      }

      /// <summary>
      /// Sends bulk UoW to server to remove curve table rows
      /// </summary>
      /// <param name="rows">Rows to be removed</param>

      public void RemoveCurveTableRowsFromCurveTableInServer(IEnumerable<int> rows)
      {
         // Set of a dirty UoW message to remove the rows
         var removeUow = this.GenerateUowForDelete();

         // Encode rows into a UoW item message to remove these rows
         removeUow.RemovedItems[0].Bools = new Dictionary<string, bool>();
         foreach (int row in rows)
         {
            // The keys are row indices, not the flattened cell keys used for edits.
            removeUow.RemovedItems[0].Bools[row.ToString(CultureInfo.InvariantCulture)] = true;
         }

         // Send over the UoWs messages to server
         ServerFactory.ClientDataAccess.UpdateUnitOfWork(removeUow);
      }

      /// <summary>
      /// Process doubles response from server on add new rows
      /// </summary>
      /// <param name="itemMsg">Message from server.</param>

      public void ProcessNewItemMsgDoubles(ItemMsg itemMsg)
      {
         bool isInsertion = false;
         // The out variable stays false when Bools is null or the key is missing.
         itemMsg.Bools?.TryGetValue("InsertRow", out isInsertion);

         if (itemMsg.Doubles != null)
         {
            // The keys are numeric strings, so they are sorted by their numeric value. A plain
            // string sort would put "10" before "2".
            var pairs = from element in itemMsg.Doubles
                        orderby int.Parse(element.Key, CultureInfo.InvariantCulture)
                        select element;

            var pairsList = pairs.ToList();

            if (isInsertion || this.curveTableItems.Count == 0)
            {
               // This assumes the message is non-empty and has an even count with contiguous keys.
               // An odd count would index past the end in the pairing loop.
               var first = pairsList[0];
               // The first flattened key divided by 2 gives the starting row. Key "4" means
               // insertion at row 2.
               var col = int.Parse(first.Key, CultureInfo.InvariantCulture) / 2; // Trying to find out the location (row,col) where the new single item is added

               IEnumerable<Tuple<double, double>> GenerateTableItemArrayFromDataPairs()
               {
                  for (var i = 0; i < pairsList.Count; i += 2) // The separation will be two indices
                  {
                     yield return new Tuple<double, double>(pairsList[i].Value, pairsList[i + 1].Value);
                  }
               }

               // InsertRange raises a single collection-changed notification for all the new rows.
               this.curveTableItems.InsertRange(GenerateTableItemArrayFromDataPairs(), col);
            }
            else
            {
               // When adding to a table that already has rows, the message holds the full server
               // table. It is diffed against the local rows so that only the rows that differ
               // raise notifications.
               var current = this.curveTableItems.Select(a => new KeyValue<double, double>(a.Item1, a.Item2)).ToList();
               var updated = new List<KeyValue<double, double>>();
               for (var i = 0; i < pairsList.Count; i += 2)
               {
                  updated.Add(new KeyValue<double, double>(pairsList[i].Value, pairsList[i + 1].Value));
               }

               if (!updated.SequenceEqual(current))
               {
                  this.Transform(current, updated);

                  // Update rows which has been flagged by UpdateCurveTableCellOnServer
                  // Check that the row is valid for the current table to avoid IndexOutOfRangeProblems.
                  foreach (var row in this.pendingRows)
                  {
                     if (row < this.curveTableItems.Count)
                     {
                        var x = this.curveTableItems[row].Item1; // get the row for the index entered
                        var y = this.curveTableItems[row].Item2;
                        this.UpdateCurveTableRow(row, x, y);
                     }
                  }
               }

               // The pending set is cleared even when the tables already match, because the server
               // state has then caught up with the local edits.
               this.pendingRows.Clear();
            }
         }
      }

      private void Transform(List<KeyValue<double, double>> current, List<KeyValue<double, double>> updated)
      {
         // The transformations are applied in order against the live collection, so each index
         // refers to the list as changed by the earlier steps.
         var transformations = ListDiff.GenerateTransformations(current, updated);

         foreach (var t in transformations)
         {
            switch (t.Op)
            {
               case Transformation.Operation.Add:
                  // handle add
                  this.InsertCurveTableRow(t.Index, t.Kv.Key, t.Kv.Value);
                  break;
               case Transformation.Operation.Remove:
                  // handle remove
                  this.RemoveCurveTableRows(new[] { t.Index });
                  break;
               case Transformation.Operation.Update:
                  // handle update
                  this.UpdateCurveTableRow(t.Index, t.Kv.Key, t.Kv.Value);
                  break;
            }
         }
      }

      /// <summary>
      /// Processes updates from the server if certain items in table are updated
      /// </summary>
      /// <param name="itemMsg">Item message that contains updated data.</param>

      public override void ProcessDirtyItemMsgDoubles(ItemMsg itemMsg)
      {
         if (itemMsg.Doubles != null)
         {
            foreach (KeyValuePair<string, double> item in itemMsg.Doubles)
            {
               // Each key is a flattened cell index, as explained in UpdateCurveTableCell. A key
               // outside the local table throws.
               this.UpdateCurveTableCell(int.Parse(item.Key, CultureInfo.InvariantCulture), item.Value);
            }
         }
      }

      /// <inheritdoc />
      public override void ProcessDirtyItemMsgBooleans(ItemMsg itemMsg)
      {
      }

      /// <summary>
      /// Processes removal from server.
      /// </summary>
      /// <param name="itemMsg">
      /// The item message.
      /// </param>

      public void ProcessUnitOfWorkRemovedItems(ItemMsg itemMsg)
      {
         // The Bools keys are row indices. Their values are ignored.
         if (itemMsg.Bools != null)
         {
            // Get keys to remove
            var keysToRemove = itemMsg.Bools.Keys.Select(int.Parse);

            // Do remove
            this.RemoveCurveTableRows(keysToRemove);
         }
      }

      /// <summary>
      /// Set Curve Points for the Curve table.
      /// </summary>
      /// <param name="itemMsg">Item message containing a message to set the values in the table to.</param>

      public void UpdateStringsFromItemMsg(ItemMsg itemMsg)
      {
         if (itemMsg.Strings == null)
         {
            return;
         }

         // Populate view
         foreach (var message in itemMsg.Strings)
         {
            this.SetFieldForItem(message.Key, message.Value);
            // A change notification is raised for every key, even one that SetFieldForItem ignored
            // or left unchanged because its value was null.
            this.OnPropertyChanged(message.Key);
         }
      }

      /// <summary>
      /// Sets field for item
      /// </summary>
      /// <param name="field">The field name.</param>
      /// <param name="value">The field value.</param>

      private void SetFieldForItem(string field, string value)
      {
         switch (field)
         {
            case "CurveBackgroundImage":
               var imageString = value;
               this.SetBackgroundImage(imageString);
               break;
            case "ClipRectangleMinX":
               this.clipRectangleMinX = value;
               break;
            case "ClipRectangleMaxX":
               this.clipRectangleMaxX = value;
               break;
            case "ClipRectangleMinY":
               this.clipRectangleMinY = value;
               break;
            case "ClipRectangleMaxY":
               this.clipRectangleMaxY = value;
               break;
            case "ClipRectangleLocationX":
               if (value != null)
               {
                  this.clipRectangleLocationX = value;
               }

               break;
            case "ClipRectangleLocationY":
               if (value != null)
               {
                  this.clipRectangleLocationY = value;
               }

               break;
            case "ClipRectangleWidth":
               if (value != null)
               {
                  this.clipRectangleWidth = value;
               }

               break;
            case "ClipRectangleHeight":
               if (value != null)
               {
                  this.clipRectangleHeight = value;
               }

               break;
            case "Name":
               // A null name from the server never clears the local name.
               if (value != null && this.Name != value)
               {
                  this.Name = value;
               }

               break;
            case "CurveSet":
               if (value != null && this.CurveSetName != value)
               {
                  this.SetCurveSet(value);
               }

               break;
         }
      }

      #endregion

      /// <summary>
      /// Sets the background image
      /// </summary>
      /// <param name="imageString">Constructs a curve background image.</param>

      private void SetBackgroundImage(string imageString)
      {
         // This reverses the encoding done by the CurveBackgroundImage setter. Null or empty input
         // clears the image.
         this.curveBackgroundImage = !string.IsNullOrEmpty(imageString) ? RtfZipFormatUtilities.Decompress(Convert.FromBase64String(imageString)) : null;
      }

      /// <summary>
      /// Sets the multi-dimensional curve set name for the model
      /// </summary>
      /// <param name="name">Creates a multi-dimensional curve set.</param>

      private void SetCurveSet(string name)
      {
         if (this.Owner is CurveType modelCurveType)
         {
            // The result is null when no curve set has that name, and nothing changes when the
            // owner is not a CurveType.
            this.curveSet = modelCurveType.CurveSets.FirstOrDefault(t => t.Name == name);
         }
      }

      /// <summary>
      /// Processes updates from the server if certain items in table are updated
      /// </summary>
      /// <param name="itemMsg">Item message that contains updated data.</param>

      public override void ProcessDirtyItemMsgStrings(ItemMsg itemMsg)
      {
         this.UpdateStringsFromItemMsg(itemMsg);
      }

      /// <summary>
      /// Inserts row at position.
      /// </summary>
      /// <param name="insertAt">Index position where row is to be inserted</param>
      /// <param name="independent">Value of the independent variable</param>
      /// <param name="dependent">Value of the dependant variable</param>

      public void InsertCurveTableRow(int insertAt, double independent, double dependent)
      {
         this.curveTableItems.Insert(insertAt, new Tuple<double, double>(independent, dependent));
      }

      /// <summary>
      /// Updates the curve table cell value
      /// </summary>
      /// <param name="effectiveIndex">Index position of the row</param>
      /// <param name="value">Value to which the variable is to be updated to.</param>

      private void UpdateCurveTableCell(int effectiveIndex, double value)
      {
         // Two cells per row, so key 5 means row 2, column 1, which is the dependent value.
         int row = effectiveIndex / 2; // deterministic
         int col = effectiveIndex % 2; // deterministic

         double independent = this.curveTableItems[row].Item1;
         double dependent = this.curveTableItems[row].Item2;

         if (col == 0) // Update first column
         {
            independent = value;
         }
         else
         {
            dependent = value;
         }

         this.UpdateCurveTableRow(row, independent, dependent);
      }

      /// <summary>
      /// Updates a curve table row.
      /// </summary>
      /// <param name="row">The index of the row</param>
      /// <param name="independent">The independent value for that row</param>
      /// <param name="dependent">The dependent value for that row</param>

      public void UpdateCurveTableRow(int row, double independent, double dependent)
      {
         // Tuples are immutable, so the whole row is replaced. This raises a replace notification
         // for that row.
         this.curveTableItems[row] = new Tuple<double, double>(independent, dependent);
      }

      /// <summary>
      /// Clears all the subscriptions to the dependent event methods containing property changed calls.
      /// </summary>

      public void ClearAllSubscriptions()
      {
         this.dependentVar.PropertyChanged -= this.GenericModelPropertyChanged;
      }

      #region Private Methods

      /// <summary>
      /// Sends UoW message to server to add new rows
      /// </summary>
      /// <param name="curveDataDoubles">Dictionary of independent and dependent variables.</param>
      /// <param name="insertRow"> insert row at specified position</param>

      private void SendUoWMessageToAddRowsToCurveTableInServer(Dictionary<string, double> curveDataDoubles, bool insertRow = false)
      {
         // A create message is reused to carry new rows. The ObjectId is set to this table's id so
         // the server adds to the existing table instead of creating a new one.
         var uow = this.Owner.GenerateUowForCreate("CurveTypeTable", null, null, null, null, null);

         uow.NewItems[0].ObjectId = this.ObjectId;
         uow.NewItems[0].Name = this.Name;
         uow.NewItems[0].Doubles = curveDataDoubles;
         uow.NewItems[0].Bools = new Dictionary<string, bool>
         {
            { "TableItem", true },
            { "InsertRow", insertRow },
         };

         ServerFactory.ClientDataAccess.UpdateUnitOfWork(uow);
      }

      /// <summary>
      /// Removes the given rows from the client side table, highest index first.
      /// </summary>
      /// <param name="rows">Rows to be removed.</param>

      private void RemoveCurveTableRows(IEnumerable<int> rows)
      {
         // Removing from the highest index down keeps the lower indices valid. For rows {1, 3},
         // removing 1 first would move the old row 3 to 2.
         foreach (var row in rows.OrderByDescending(a => a))
         {
            this.curveTableItems.RemoveAt(row);
         }
      }

      /// <summary>
      /// Constructs a dictionary to send to server for UoW execution.
      /// </summary>
      /// <param name="independent">Independent variable.</param>
      /// <param name="dependent">Dependent variable.</param>
      /// <param name="nextIndex">Next index on server.</param>
      /// <returns>A constructed dictionary.</returns>

      private static Dictionary<string, double> GenerateUoWDictionaryForSendingToServer(
      double independent, double dependent, int nextIndex)
      {
         // This produces the two keys for one row, 2r for the independent value and 2r+1 for the
         // dependent value.
         var curveDataDoubles = new Dictionary<string, double>(2)
         {
            { nextIndex.ToString(CultureInfo.InvariantCulture), independent },
         };

         nextIndex++;
         curveDataDoubles.Add(nextIndex.ToString(CultureInfo.InvariantCulture), dependent);
         return curveDataDoubles;
      }

      #endregion
   }
}
