using Ixvoto.Utilities;
using Ixvoto.Utilities.Utilities;
using SimCentral.Server.LibraryManagement;
using SimCentral.Server.LibraryManagement.Engineering.Assays;
using SimCentral.Server.LibraryManagement.Engineering.Visitors;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Managers;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Data;
using System.Linq;
using NextGenServices.Contract.ISimSessionService.Messages;

namespace SimCentral.Server.ApplicationServices.CopyPasteProcessor
{

    /// <summary>
    /// Processor to parse CSV pasted from excel into assay records
    /// </summary>
    [Export(typeof(ICopyPasteProcessor))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class AssayCopyPasteCSVProcessor : CopyPasteProcessor
    {
        private const string Name = "Name";
        private const string DistillationItemType = "DistillationItemType";

        private const string apiGravity = "API Gravity";

        /// <summary>
        /// Initializes a new instance of the <see cref="AssayCopyPasteCSVProcessor"/> class.
        /// </summary>
        [ImportingConstructor]
        public AssayCopyPasteCSVProcessor(ISimulationManager simulationManager)
           : base(simulationManager)
        {
        }

        /// <summary>
        /// The processor type which is being handled by this processor
        /// </summary>
        public override string ProcessorType
        {
            get { return "AssayType"; }
        }

        /// <summary>
        /// Copying assay data is not supported; an empty string is returned.
        /// </summary>
        /// <param name="simObjectNamesCollection">Simulation Object Name Collection</param>
        /// <param name="copyValuesOnly">Indicates whether to get values, uom etc or value only.</param>
        /// <param name="extraFields">Indicates the extra fields required apart from the selected one.</param>
        /// <returns>An empty string.</returns>
        internal override string ExtractCopyData(string[] simObjectNamesCollection, bool copyValuesOnly, string[] extraFields = null)
        {
            return string.Empty;
        }

        /// <summary>
        /// Processes the pasted data into UnitOfWorkMsg and sends the updates to the sever.
        /// </summary>
        /// <param name="selectedSimObjectNames">The source objects' names.</param>
        /// <param name="pastedValues">The pasted values.</param>
        internal override void PasteData(string selectedSimObjectNames, IReadOnlyDictionary<PasteFormat, string> pastedValues)
        {
            selectedSimObjectNames.ThrowIfStringNullOrEmptyArgument(nameof(selectedSimObjectNames));
            pastedValues.ThrowIfNullArgument(nameof(pastedValues));

            // With one id the paste fills consecutive sequence ids from that start; with several
            // ids each id takes the pasted row at the same position.
            string[] selectedSimObjectCollection = selectedSimObjectNames.Split(',');

            // Get the current Item
            var assayType = GetAssayType();

            // GenerateTable from pasted Values
            var table = GenerateTable(assayType, UnitOfWorkMsg.DirtyItems[0].Strings[DistillationItemType], selectedSimObjectCollection, pastedValues);

            // Convert the table to UnitOfWork
            var uow = ProcessUow(assayType, table);

            // The assay is updated before clients are told, so a notified client that reads back
            // sees the pasted values.
            AssayTypeUpdateMethods.UpdateFromUnitOfWork(assayType, uow);

            SimulationManager.Communication.NotifyClients(assayType, uow);

            // Saving is skipped when no simulation is loaded, yet the assay update and client
            // notification have already happened.
            Simulation?.Save(true);
        }

        private IAssayType GetAssayType()
        {
            var key = UnitOfWorkMsg.NameKey;
            var keys = key.Split('.');
            ISimObject baseSimObject;
            // The last dotted segment is the assay's own name and the rest locates its library;
            // when either lookup fails the method returns null and the caller goes on with no
            // assay.
            if (GetLibrary(keys) is { } library
                && library.TryGetChildByName(keys[keys.Length - 1], out baseSimObject))
            {
                // A hard cast, so a child found under that name that is not an assay type throws
                // InvalidCastException instead of returning null.
                return (IAssayType)baseSimObject;
            }
            return null;
        }

        /// <summary>
        /// Converts the pasted values to DataTable.
        /// </summary>
        /// <param name="assayType">Instance of current Assay</param>
        /// <param name="itemType">The item type name of the distillation items (Temperature, Gravity or Molecular Weight).</param>
        /// <param name="recordSequenceIds">Source item's sequence ids.</param>
        /// <param name="pastedValues">The pasted dictionary of collected data.</param>
        /// <returns>Datatable generated from pasted values.</returns>
        private DataTable GenerateTable(IAssayType assayType, string itemType, string[] recordSequenceIds, IReadOnlyDictionary<PasteFormat, string> pastedValues)
        {
            // A paste with no CSV entry, or only whitespace, is rejected before any columns are
            // built.
            if (!pastedValues.TryGetValue(PasteFormat.CSV, out var value) || string.IsNullOrWhiteSpace(value))
            {
                throw new ArgumentException("CSV value is missing or invalid.");
            }

            var readValues = ParseCSVToData(value);

            DataTable table = new DataTable();

            // Column order matters: ProcessUow reads the first two columns by position as the
            // doubles and the third as the sequence id.
            table.Columns.Add("PercentDistilled", typeof(double));
            switch (itemType)
            {
                case "DistillationTemperature":
                    table.Columns.Add("Temperature", typeof(double));
                    table.Columns.Add(Name, typeof(string));

                    // Temperatures are converted between K and the assay's display temperature
                    // unit before being stored.
                    PopulateTable(table, recordSequenceIds, readValues, value => UomConverter.Convert("K", assayType.DistillationTemperatureUom, value, "Temperature"));

                    break;
                case "DistillationGravity":
                    table.Columns.Add("Gravity", typeof(double));
                    table.Columns.Add(Name, typeof(string));

                    PopulateTable(
                        table,
                        recordSequenceIds,
                        readValues,
                        (value) =>
                        {
                            return GetGravityValue(assayType, value);
                        });

                    break;
                case "DistillationMolecularWeight":
                    table.Columns.Add("MolecularWeight", typeof(double));
                    table.Columns.Add(Name, typeof(string));

                    // Molecular weight has no unit, so the value is passed through unchanged.
                    PopulateTable(table, recordSequenceIds, readValues, (value) => value);

                    break;
                default:
                    throw new ArgumentException("Invalid ItemType provided.");
            }

            return table;
        }

        private static double GetGravityValue(IAssayType assayType, double value)
        {
            var gravity = value;
            // Only American gravity expressed as API gravity is converted to specific gravity; any
            // other option or unit is stored as pasted.
            if (assayType.GravityOptions.Equals(DistillationGravityOptions.American) && assayType.DistillationGravityUom.Equals(apiGravity, StringComparison.OrdinalIgnoreCase))
            {
                gravity = UomConverter.ConvertFromApiGravityToSpecificGravity(value);
            }
            return gravity;
        }

        /// <summary>
        /// Populate pasted data into the Data Table.
        /// </summary>
        /// <param name="table">The table in which to populated the data.</param>
        /// <param name="SequenceIds">The sequence ids of source records.</param>
        /// <param name="values">The pasted values in list.</param>
        /// <param name="convertValue">Function to get the converted value in SI units.</param>
        private void PopulateTable(DataTable table, string[] SequenceIds, List<(double, double)> values, Func<double, double> convertValue)
        {
            if (SequenceIds.Length == 1)
            {
                // This only checks that some digit is present, so an id like "3a" gets past here
                // and then fails in int.Parse.
                if (!SequenceIds[0].Any(char.IsDigit))
                {
                    throw new ArgumentException("The sequenceId must be numeric.", SequenceIds[0]);
                }

                // Example: start id "5" with three pasted pairs yields rows named 5, 6 and 7.
                int startNumber = int.Parse(SequenceIds[0]);
                foreach (var item in values)
                {
                    var percentDistilled = item.Item1;
                    var tempOrGravityOrMW = item.Item2;
                    var convertedValue = convertValue(tempOrGravityOrMW);
                    table.Rows.Add(new object[] { percentDistilled, convertedValue, startNumber.ToString() });
                    startNumber++;
                }
            }
            else
            {
                int i = 0;
                // One row is made per selected id while pasted pairs remain; ids without a pair
                // and extra pairs are dropped.
                foreach (var sequenceId in SequenceIds)
                {
                    if (i >= values.Count)
                    {
                        break;
                    }
                    var percentDistilled = values[i].Item1;
                    var tempOrGravityOrMW = values[i].Item2;
                    var convertedValue = convertValue(tempOrGravityOrMW);
                    table.Rows.Add(new object[] { percentDistilled, convertedValue, sequenceId });
                    i++;
                }
            }
        }

        /// <summary>
        /// Parses a CSV-formatted string into a list of key-value pairs (percent distilled, value).
        /// </summary>
        /// <param name="csv">The CSV string to parse.</param>
        /// <returns>A list of key-value pairs.</returns>
        private List<(double, double)> ParseCSVToData(string csv)
        {
            List<(double, double)> datas = new List<(double, double)>();
            // The paste is read as one number per line, taken in pairs: percent distilled, then
            // the value. Empty lines are removed first, so a blank line shifts the pairing.
            var lines = csv.Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
            // Example: lines "10","350","50","420" give (10,350) and (50,420). An odd count leaves
            // the last pair with NaN as its value.
            for (int i = 0; i < lines.Length; i += 2)
            {
                double percentDistilled = double.NaN;
                double tempOrGravityOrMW = double.NaN;
                // Text that does not parse becomes NaN, so a row still appears for it rather than
                // being skipped.
                if (i < lines.Length && !double.TryParse(lines[i].Trim(), out percentDistilled))
                {
                    // Ignore
                    percentDistilled = double.NaN;
                }
                if (i + 1 < lines.Length && !double.TryParse(lines[i + 1].Trim(), out tempOrGravityOrMW))
                {
                    // Ignore
                    tempOrGravityOrMW = double.NaN;
                }

                datas.Add((percentDistilled, tempOrGravityOrMW));
            }
            return datas;
        }

        private ISimObject GetDistillationSimObject(IAssayType assayType, int sequenceId)
        {
            ISimObject result;
            switch (UnitOfWorkMsg.DirtyItems[0].Strings[DistillationItemType])
            {
                case "DistillationTemperature":
                    // Only the first child with a matching sequence id is used; null means no such
                    // record exists yet.
                    result = assayType.Children.OfType<IDistillationTemperature>().FirstOrDefault(obj => obj.SequenceId == sequenceId);
                    break;
                case "DistillationGravity":
                    result = assayType.Children.OfType<IDistillationGravity>().FirstOrDefault(obj => obj.SequenceId == sequenceId);
                    break;
                case "DistillationMolecularWeight":
                    result = assayType.Children.OfType<IDistillationMolecularWeight>().FirstOrDefault(obj => obj.SequenceId == sequenceId);
                    break;
                default:
                    throw new ArgumentException("Invalid ItemType provided");
            }
            return result;
        }

        private ItemMsg AddDirtyItemMessage(UnitOfWorkMsg work, ItemMsg newItemMessage)
        {
            // The arrays are rebuilt on every add, keeping any items already present and putting
            // the new one last.
            work.DirtyItems = work.DirtyItems is not null ? [.. work.DirtyItems, newItemMessage] : new[] { newItemMessage };
            return newItemMessage;
        }

        private ItemMsg AddNewItemMessage(UnitOfWorkMsg work)
        {
            // A revision of -1 and id 0 mark the item as new; it has not yet been created on the
            // server.
            ItemMsg newItemMessage = new ItemMsg
            {
                ItemType = UnitOfWorkMsg.DirtyItems[0].Strings[DistillationItemType],
                ObjectRevision = -1,
                ObjectId = 0
            };
            work.NewItems = work.NewItems is not null ? [.. work.NewItems, newItemMessage] : new[] { newItemMessage };
            return newItemMessage;
        }

        /// <summary>
        /// Process UOW and return it.
        /// </summary>
        /// <param name="assayType">Instance of current Assay</param>
        /// <param name="table">DataTable generated from pasted values.</param>
        /// <returns>Unit of work generated for sending to server.</returns>
        private UnitOfWorkMsg ProcessUow(IAssayType assayType, DataTable table)
        {
            var uow = AssembleChildItemMsgVisitor.CreateEmptyUnitOfWorkMsg(assayType);

            foreach (DataRow row in table.Rows)
            {
                // The sequence id kept in the third column as text is parsed back here; an
                // existing record is updated and a missing one is added as a new item.
                ISimObject distillationObject = UnitOfWorkMsg.DirtyItems[0].Strings[DistillationItemType]
                    switch
                {
                    "DistillationTemperature" => GetDistillationSimObject(assayType, int.Parse(row[2]?.ToString())) as IDistillationTemperature,
                    "DistillationGravity" => GetDistillationSimObject(assayType, int.Parse(row[2]?.ToString())) as IDistillationGravity,
                    "DistillationMolecularWeight" => GetDistillationSimObject(assayType, int.Parse(row[2]?.ToString())) as IDistillationMolecularWeight,
                    _ => throw new ArgumentException("Invalid ItemType provided."),
                };

                var newItemMsg = distillationObject is not null
                    ? AddDirtyItemMessage(uow, GenerateItemMsgVisitor.GenerateItemMsg(distillationObject))
                    : AddNewItemMessage(uow);

                // Both doubles are keyed by column name, so the names given in GenerateTable must
                // match the item's property names.
                newItemMsg.Doubles = new Dictionary<string, double>()
                    {
                        {table.Columns[0].ColumnName, double.Parse(row[0].ToString())},
                        {table.Columns[1].ColumnName, double.Parse(row[1].ToString())}
                    };
            }

            return uow;
        }
    }
}
