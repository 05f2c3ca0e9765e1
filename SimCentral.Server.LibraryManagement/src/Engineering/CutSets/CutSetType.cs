/*
 * Models a cut set type as an ordered list of temperature segments, each with an end temperature,
 * a count of cuts and a per-cut increment, and expands them into a read-only table of named
 * temperature cuts serialized to JSON. A new instance fills in a default segment table that
 * matches TemperatureUnit. A copy clones the source's children, adding the temperatures last. An
 * XML load skips the defaults. Segments live in a name-keyed dictionary, and AddSimObject gives
 * each one a sequence id one past the highest; that order drives the table, the signature and
 * which segment counts as the previous one when a new one is appended. ComponentNamesJsonString
 * changes only when GenerateJSONString runs, so callers must rerun it after editing segments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Utilities;
using SimCentral.Server.Shared;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.LibraryManagement.Engineering.Graphical;
using SimCentral.Server.LibraryManagement.Engineering.Visitors;
using Ixvoto.Utilities.ThermoData;
using SimCentral.Shared.Cryptography;
using System.Globalization;

namespace SimCentral.Server.LibraryManagement.Engineering.CutSets {
    /// <summary>
    /// The CutSet Domain Object Model.
    /// </summary>
    public class CutSetType : GraphicalContainer, ICutSetType {
        #region Constants

        /// <summary>
        /// Assigned first in the new-object constructor; it is the value left in place only when
        /// fromXml skips the defaults and nothing later assigns InitialTemperature.
        /// </summary>
        private const double DefaultInitialTemperature = 310.0;
        /// <summary>
        /// Root for generated segment names, which UniqueName numbers as TemperatureCut1,
        /// TemperatureCut2 and so on.
        /// </summary>
        private const string CutSetTemperatureName = "TemperatureCut";
        /// <summary>
        /// Unit that UomConverter.Convert is given, paired with TemperatureUnit, whenever stored
        /// temperatures are converted for display or for defaults.
        /// </summary>
        private const string DefaultTemperatureInternalUnit = "K";
        private const double defaultInitialTemperaturesInFahrenheit = 100.0;
        private const double defaultInitialTemperaturesInCelsius = 38.0;
        private const double defaultInitialTemperaturesInKelvin = 310.0;

        /// <summary>
        /// Three default segments totalling 40 cuts; each segment's cuts times its increment covers
        /// the span from the previous end, e.g. 100 + 28 × 25 = 800, then 800 + 8 × 50 = 1200.
        /// </summary>
        private static readonly IReadOnlyList<(double endTemperature, int numberOfCuts, double temperatureIncrement)> defaultTemperaturesInFahrenheit =
            new List<(double endTemperature, int numberOfCuts, double temperatureIncrement)> {
                (endTemperature: 800.0, numberOfCuts: 28, temperatureIncrement: 25.0),
                (endTemperature: 1200.0, numberOfCuts: 8, temperatureIncrement: 50.0),
                (endTemperature: 1600.0, numberOfCuts: 4, temperatureIncrement: 100.0)
            };

        /// <summary>
        /// Celsius counterpart with the same 28/8/4 cut counts, e.g. 38 + 28 × 14 = 430 and 430 + 8
        /// × 27.5 = 650.
        /// </summary>
        private static readonly IReadOnlyList<(double endTemperature, int numberOfCuts, double temperatureIncrement)> defaultTemperaturesInCelsius =
            new List<(double endTemperature, int numberOfCuts, double temperatureIncrement)> {
                (endTemperature: 430.0, numberOfCuts: 28, temperatureIncrement: 14.0),
                (endTemperature: 650.0, numberOfCuts: 8, temperatureIncrement: 27.5),
                (endTemperature: 870.0, numberOfCuts: 4, temperatureIncrement: 55.0)
            };

        private static readonly IReadOnlyList<(double endTemperature, int numberOfCuts, double temperatureIncrement)> defaultTemperaturesInKelvin =
            new List<(double endTemperature, int numberOfCuts, double temperatureIncrement)> {
                (endTemperature: 702.0, numberOfCuts: 28, temperatureIncrement: 14.0),
                (endTemperature: 922.0, numberOfCuts: 8, temperatureIncrement: 27.5),
                (endTemperature: 1144.0, numberOfCuts: 4, temperatureIncrement: 55.0)
            };
        #endregion

        /// <summary>
        /// Holds only the temperature segments, keyed by name; enumeration is re-sorted by
        /// SequenceId wherever order matters.
        /// </summary>
        private readonly LmSimObjectDictionary<ICutSetTypeTemperature> cutSetTypeTemperaturesDictionary = new LmSimObjectDictionary<ICutSetTypeTemperature>();

        private readonly JsonUtil jsonUtil = new JsonUtil();
        public string NamePrefix { get; set; }
        public string ComponentNamesJsonString { get; private set; }

        /// <summary>
        /// Rebuilds the cached table: row 0 is the header from AddCells, and the data rows follow,
        /// taken from the segments in SequenceId order.
        /// </summary>
        public void GenerateJSONString()
        {
            var tableAggregateData = new TableAggregateData();

            //Build the header row first
            tableAggregateData.Rows.Add(AddCells(new Row() { RowIndex = 0 }));

            PopulateTableData(tableAggregateData,cutSetTypeTemperaturesDictionary.OrderBy(item => item.SequenceId));
            ComponentNamesJsonString = jsonUtil.GetJsonString(tableAggregateData);

            // Local helper that appends the three header cells after any cells the row already
            // has; the unit shown in the labels comes from TemperatureUnit when this method runs.
            Row AddCells(Row row)
            {
                var columnIndex = row.Cells.Count;

                row.Cells.Add(new Cell()
                {
                    ColumnIndex = columnIndex++,
                    Value = "Name",
                    IsReadOnly = true
                });
                row.Cells.Add(new Cell()
                {
                    ColumnIndex = columnIndex++,
                    Value = "Start Temp (" + Units.GetDisplayNameByInternalValue(TemperatureUnit) + ")",
                    IsReadOnly = true
                });
                row.Cells.Add(new Cell()
                {
                    ColumnIndex = columnIndex++,
                    Value = "End Temp (" + Units.GetDisplayNameByInternalValue(TemperatureUnit) + ")",
                    IsReadOnly = true
                });

                return row;
            }
        }

        /// <summary>
        /// Populates TableAggregateData
        /// </summary>
        /// <param name="tableAggregateData"></param>
        private TableAggregateData PopulateTableData(TableAggregateData tableAggregateData, IEnumerable<ICutSetTypeTemperature> temperatureCutItems) 
        {
            // Prefix for each cut name: "NBP" when NamePrefix is null or blank, otherwise e.g. "A"
            // gives "A_NBP".
            var nbpPrefix = string.IsNullOrWhiteSpace(NamePrefix) ? "NBP" : NamePrefix + "_NBP";

            foreach (var temperatureCutItem in temperatureCutItems)
            {
                // Start of this segment's first cut, supplied by CutSetTypeUpdateMethods for this
                // segment; each later cut starts where the previous one ended.
                var previousEndTemperature = CutSetTypeUpdateMethods.GetPreviousEndTemperatureValue(this, temperatureCutItem);

                for (var i = 0; i < temperatureCutItem.NumberOfCuts; i++)
                {
                    var eachEndTemperature = previousEndTemperature + temperatureCutItem.TemperatureIncrement;
                    // Clamps a cut to the segment end, so once the end is reached any further cuts
                    // in the segment come out with equal start and end.
                    eachEndTemperature = eachEndTemperature <= temperatureCutItem.EndTemperatureDisplayValue
                        ? eachEndTemperature
                        : temperatureCutItem.EndTemperatureDisplayValue;

                    // Row index continues from the rows already present, header included; capacity
                    // follows the header's cell count.
                    var row = new Row()
                    {
                        RowIndex = tableAggregateData.Rows.Count,
                        Cells = new List<Cell>(tableAggregateData.Rows[0].Cells.Count)
                    };

                    var colIndex = 0;
                    // Worked example: with a start of 38 and an increment of 14, the end is 52,
                    // the name is NBP + ceil((38 + 52) / 2) = NBP45, and the cells read "38.00"
                    // and "52.00" in invariant culture.
                    row.Cells.Add(new Cell()
                    {
                        ColumnIndex = colIndex++,
                        Value = $"{nbpPrefix}{Math.Ceiling((previousEndTemperature + eachEndTemperature) / 2)}",
                        IsReadOnly = true
                    });

                    row.Cells.Add(new Cell()
                    {
                        ColumnIndex = colIndex++,
                        Value = previousEndTemperature.ToString("F2", CultureInfo.InvariantCulture),
                        IsReadOnly = true
                    });

                    row.Cells.Add(new Cell()
                    {
                        ColumnIndex = colIndex++,
                        Value = eachEndTemperature.ToString("F2", CultureInfo.InvariantCulture),
                        IsReadOnly = true
                    });

                    tableAggregateData.Rows.Add(row);

                    // Chains the cuts, so rounding or clamping in one row carries into the next
                    // row's start.
                    previousEndTemperature = eachEndTemperature;
                }
            }

            return tableAggregateData;
        }

        public CutSetType(
            ISimObject owner,
            string name,
            bool fromXml = false)
            : base(owner, name, ItemTypes.CutSetType)
        {
            // TemperatureUnit defaults to "C" before defaults are added, so a new object gets the
            // Celsius table from GetDefaultCutSetTemperatures.
            InitialTemperature = DefaultInitialTemperature;
            TemperatureUnit = DefaultTemperatureDisplayUnit;
            TemperatureCutType = TemperatureCutTypes.NBP;

            // XML-created objects get no default segments and no JSON here; their state comes from
            // the loader.
            if (!fromXml)
            {
                AddDefaultCutSetTypeTemperature();

                //To populate NameJson String
                GenerateJSONString();
            }
        }

        public CutSetType(
            ISimObject owner,
            string name,
            ICutSetType source)
            : base(owner, name, source, ItemTypes.CutSetType)
        {
            // Throws when source is null, before any state is copied.
            source.ThrowIfNullArgument( "The source cutSetType can't be empty");

            TemperatureUnit = source.TemperatureUnit;
            TemperatureCutType = source.TemperatureCutType;
            InitialTemperature = source.InitialTemperature;
            NamePrefix = source.NamePrefix;
            // Copy each simObject of the source collection with this cut set as its parent,
            // the cut set temperatures last.
            var items = GetSimObjectOrderable(source);
            // Each copy is re-owned by this instance and goes through AddSimObject, which
            // registers temperatures and assigns a sequence id only when the copy's is still 0.
            foreach (var simObject in items)
            {
                var newSimObject = simObject.CopyItem(this, simObject.Name);
                this.AddSimObject(newSimObject);
            }

            GenerateJSONString();
        }

        /// <summary>
        /// Gets all cut set temperatures.
        /// </summary>
        public IEnumerable<ISimObject> Children
        {
            // Exposes only the temperature segments, which GetSimObjectOrderable reads when this
            // object is the copy source.
            get { return cutSetTypeTemperaturesDictionary; }
        }

        /// <summary>
        /// Gets the signature of this cut set. 
        /// </summary>
        public string Signature
        {
            // Hashes InitialTemperature followed by each segment's increment and end. Name,
            // TemperatureUnit, TemperatureCutType, NamePrefix and cut counts are not included, so
            // changing only those leaves the signature unchanged.
            get
            {
                // Only collect configured settings.
                return Hashing.GenerateHashCode(CollectConfiguredPropertyValues());
            }
        }

        public string TemperatureUnit { get; set; }

        public TemperatureCutTypes TemperatureCutType { get; set; }

        public double InitialTemperature { get; set; }

        public double InitialTemperatureDisplayValue
        {
            get
            {
                // Passes TemperatureUnit and the internal unit K to UomConverter.Convert for
                // InitialTemperature, in the same argument order as EndTemperatureDisplayValue on
                // the segments.
                return UomConverter.Convert(TemperatureUnit, DefaultTemperatureInternalUnit, InitialTemperature, "Temperature");
            }
        }

        /// <summary>
        /// Fixed at "C"; the new-object constructor assigns it to TemperatureUnit.
        /// </summary>
        public string DefaultTemperatureDisplayUnit
        {
            get { return "C"; }
        }

        public ILmReadOnlySimObjectDictionary<ICutSetTypeTemperature> CutSetTypeTemperaturesDictionary
        {
            get { return cutSetTypeTemperaturesDictionary; }
        }

        /// <summary>
        /// Produces a deep copy through the copy constructor, so children are cloned rather than
        /// shared.
        /// </summary>
        public override ISimObject CopyItem(ISimObject parent, string newName)
        {
            var copy = new CutSetType(parent, newName, this);
            return copy;
        }

        /// <summary>
        /// This API will add the default set of cut set temperatures.
        /// </summary>
        public void AddDefaultCutSetTypeTemperature()
        {
            // The table is picked by the current TemperatureUnit, and its values are then run
            // through UomConverter between K and that unit before they are stored.
            var (initialTemperature, defaultTemperatures) = GetDefaultCutSetTemperatures();

            // Overwrites InitialTemperature, replacing the value set from
            // DefaultInitialTemperature in the constructor.
            InitialTemperature = UomConverter.Convert(DefaultTemperatureInternalUnit, TemperatureUnit, initialTemperature, "Temperature");

            foreach (var (temperature, numberOfCuts, temperatureIncrement) in defaultTemperatures)
            {
                var endTemperature = UomConverter.Convert(DefaultTemperatureInternalUnit, TemperatureUnit, temperature, "Temperature");
              
                // Increments are stored as given in the table, without unit conversion.
                AddCutSetTypeTemperature(endTemperature, numberOfCuts, temperatureIncrement);
            }
        }

        /// <summary>
        /// This API will add the default cut set temperature.
        /// </summary>
        /// <param name="EndTemperature"></param>
        /// <param name="NumberOfCuts"></param>
        /// <param name="TemperatureIncrement"></param>
        private void AddCutSetTypeTemperature(double EndTemperature, int NumberOfCuts, double TemperatureIncrement)
        {
            // Each default segment gets the next free TemperatureCutN name and, through
            // AddSimObject, the next sequence id.
            var cutSetTemperature = new CutSetTypeTemperature(this, UniqueName(CutSetTemperatureName))
            {
                EndTemperature = EndTemperature,
                NumberOfCuts = NumberOfCuts,
                TemperatureIncrement = TemperatureIncrement 
            };
            AddSimObject(cutSetTemperature);
        }

        /// <summary>
        /// This API will add a cut set temperature.
        /// </summary>
        /// <returns>Cut Set Type Temperature Object.</returns>
        public ICutSetTypeTemperature AddCutSetTypeTemperature()
        {
            // Appends after the segment with the highest SequenceId; First() throws
            // InvalidOperationException if there are no segments yet.
            var previousCutSetTemprature = cutSetTypeTemperaturesDictionary.OrderByDescending(b => b.SequenceId).First();

            // Create a new CutSetTemperature
            var cutSetTemperature = CreateCutSetTypeTemperature(UniqueName(CutSetTemperatureName), previousCutSetTemprature);
            var temperatureIncrement = cutSetTemperature.EndTemperatureDisplayValue - previousCutSetTemprature.EndTemperatureDisplayValue;
            // Spreads the gap over the new segment's 4 cuts and rounds to a whole number, e.g. a
            // gap of 100 gives 25; Math.Round rounds a midpoint to even, so 2.5 becomes 2.
            cutSetTemperature.TemperatureIncrement = (int)Math.Round(temperatureIncrement / cutSetTemperature.NumberOfCuts);

            // Add this new cutSetTemperature
            AddSimObject(cutSetTemperature);

            return cutSetTemperature;
        }

        /// <summary>
        /// Creates a CutSetTemperature
        /// </summary>
        /// <param name="name">The name of the cutSetTemperature.</param>
        /// <param name="previousCutSetTemperature">The cutSetTemperature preceding this new cutSetTemperature.</param>
        /// <returns>The new cutSetTemperature.</returns> 
        private CutSetTypeTemperature CreateCutSetTypeTemperature(string name, ICutSetTypeTemperature previousCutSetTemperature)
        {
            // Moves the previous end through UomConverter, adds the 100-degree constant, and
            // converts back to get the new end; TemperatureIncrement is left at 0 for the caller
            // to set.
            var previousEndTemperature = UomConverter.Convert(TemperatureUnit, DefaultTemperatureInternalUnit, previousCutSetTemperature.EndTemperature, "Temperature");

            var cutSetTemperature =
                new CutSetTypeTemperature(this, name)
                {
                    EndTemperature = UomConverter.Convert(DefaultTemperatureInternalUnit, TemperatureUnit, previousEndTemperature + defaultInitialTemperaturesInFahrenheit, "Temperature"),
                    NumberOfCuts = 4,
                };
            return cutSetTemperature;
        }

        /// <summary>
        /// Tries root1, root2, … and returns the first candidate that is neither this object's own
        /// Name nor in use, so gaps are reused: with TemperatureCut1 and TemperatureCut3 taken, the
        /// result is TemperatureCut2.
        /// </summary>
        public override string UniqueName(string root)
        {
            var idx = 0;
            string uniqueName = null;
            do
            {
                idx++;
                var testName = StringUtilities.FormatWith("{0}{1}", root, idx);
                if (Name != testName && !IsNameInUse(testName))
                {
                    uniqueName = testName;
                }
            } while (uniqueName == null);

            return uniqueName;
        }

        /// <summary>
        /// Yields the source children in two passes over the same SequenceId ordering:
        /// non-temperature children first, then the temperatures.
        /// </summary>
        private static IEnumerable<ISimObject> GetSimObjectOrderable(ICutSetType source)
        {
            var orderedChildren = source.Children.OrderBy(item => item.SequenceId);

            foreach (var child in orderedChildren)
            {
                if (child.ItemType == ItemTypes.CutSetTypeTemperature) continue;
                yield return child;
            }

            foreach (var child in orderedChildren)
            {
                if (child.ItemType == ItemTypes.CutSetTypeTemperature)
                    yield return child;
            }
        }

        public override bool IsNameInUse(string name)
        {
            // Checks temperature names as well as the base check, so UniqueName never returns an
            // existing segment name.
            return base.IsNameInUse(name) || cutSetTypeTemperaturesDictionary.Contains(name);
        }

        public void AddSimObject(ISimObject simObject)
        {
            // Sets the sequence id before the type check, so non-temperature objects also get a
            // sequence id even though only temperatures are stored.
            UpdateSimObjectSequenceId(simObject);

            if (simObject is ICutSetTypeTemperature bus)
            {
                cutSetTypeTemperaturesDictionary.Add(bus.Name, bus);
            }
        }

        /// <summary>
        /// Clears the segment's subtree from PrimaryKeyDictionary first, then removes the segment
        /// itself by name from the temperature dictionary.
        /// </summary>
        public void RemoveSimObject(ICutSetTypeTemperature cutSetTemperature)
        {
            // Remove this simObject and all its children from the collection.
            PrimaryKeyDictionary.RemoveTree(cutSetTemperature);

            // Remove this simObject from the cut set temperatures collection.
            cutSetTypeTemperaturesDictionary.Remove(cutSetTemperature.Name);
        }

        /// <summary>
        /// Looks up temperature segments only; any other name yields null and false.
        /// </summary>
        public bool TryGetSimObject(string name, out ISimObject simObject)
        {
            ICutSetTypeTemperature cutSetTypeTemperature;
            if (cutSetTypeTemperaturesDictionary.TryGetSimObject(name, out cutSetTypeTemperature))
            {
                // Found a object with this name.
                simObject = cutSetTypeTemperature;
                return true;
            }

            // This temperature does not exist in the collection.
            simObject = null;
            return false;
        }

        private void UpdateSimObjectSequenceId(ISimObject simObject)
        {
            // A nonzero id, such as one already set on a copied or loaded object, is kept.
            if (simObject.SequenceId == 0)
            {
                // Takes the maximum over temperature segments only, e.g. ids 1, 2 and 5 give 6; an
                // empty dictionary gives 1.
                var sequenceId = cutSetTypeTemperaturesDictionary.Count > 0 ? cutSetTypeTemperaturesDictionary.Max(comp => comp.SequenceId) : 0;
                simObject.SequenceId = sequenceId + 1;
            }
        }

        /// <summary>
        /// Accepts a visitor
        /// </summary>
        /// <param name="visitor">A visitor</param>
        public override void Accept(ISimObjectBaseVisitor visitor)
        {
            // The base visit runs before the cut-set-specific visit; the visitor must implement
            // ILmSimObjectVisitor, because the as-cast otherwise passes null and the call throws.
            base.Accept(visitor);
            VisitCutSetType(visitor as ILmSimObjectVisitor);
        }

        private void VisitCutSetType(ILmSimObjectVisitor visitor)
        {
            visitor.VisitCutSetType(this);
        }

        /// <summary>
        /// Collects the values of all configured properties of this cut set.
        /// </summary>
        /// <returns>All configured property values concatenated.</returns>
        private string CollectConfiguredPropertyValues()
        {
            // Use pooled string builder to speed up string manipulation. This is used because we don't know
            // how big the collected values will be.
            PooledStringBuilder stringBuilder = new PooledStringBuilder();

            // Collect the initial temperature.
            stringBuilder.Builder.Append(InitialTemperature);
            // Values are appended with no separators and in the current culture's number format,
            // after the initial temperature.
            CollectTemperatures(ref stringBuilder);
            var signatureValue = stringBuilder.ToStringAndFree();

            return signatureValue;
        }

        /// <summary>
        /// Collect values from all cutSetType temperatures.
        /// </summary>
        /// <param name="stringBuilder"></param>
        private void CollectTemperatures(ref PooledStringBuilder stringBuilder)
        {
            // Collect values from all cutSetTemperatures contained by this cutSetType.
            foreach (var cutSetTemperature in cutSetTypeTemperaturesDictionary.OrderBy(item => item.SequenceId))
            {
                stringBuilder.Builder.Append(cutSetTemperature.TemperatureIncrement);
                stringBuilder.Builder.Append(cutSetTemperature.EndTemperature);
            }
        }

        public (double initialTemperature, IReadOnlyList<(double endTemperature, int numberOfCuts, double temperatureIncrement)> defaultTemperatures) GetDefaultCutSetTemperatures()
        {
            // Matches "C" and "K" exactly; every other value, including "F" and null, falls
            // through to the Fahrenheit table.
            switch (TemperatureUnit)
            {
                case "C":
                    return (defaultInitialTemperaturesInCelsius, defaultTemperaturesInCelsius);
                case "K":
                    return (defaultInitialTemperaturesInKelvin, defaultTemperaturesInKelvin);
            }

            return (defaultInitialTemperaturesInFahrenheit, defaultTemperaturesInFahrenheit);
        }

        #region IGraphicalContainer
        /// <summary>
        /// Gets the error history of this container.
        /// </summary>
        string IGraphicalContainer.ErrorHistory
        {
            // The members in this region forward the explicit IGraphicalContainer members to the
            // base implementations with the same arguments.
            get { return ErrorHistory; }
        }

        /// <summary>
        /// Gives clients the ability to control if the solution for this container should stop.
        /// </summary>
        bool IGraphicalContainer.StopIntegratingTopObject()
        {
            return StopIntegratingTopObject();
        }

        T IGraphicalContainer.GetDescendent<T>(string singleOrCompletePath)
        {
            return GetDescendent<T>(singleOrCompletePath);
        }

        void IGraphicalContainer.SetNeedsSolveAnalyzeForTopObject(bool solveRequired, bool analyzeRequired, bool validateFlowsheetEquationsRequired)
        {
            SetNeedsSolveAnalyzeForTopObject(solveRequired, analyzeRequired, validateFlowsheetEquationsRequired);
        }

        void IGraphicalContainer.AddErrorMessage(string message)
        {
            AddErrorMessage(message);
        }

        #endregion
    }
}
