/*
 * Keeps one curve table for a curve type: a list of (independent, dependent) number pairs, tied to
 * a dependent variable and optionally to a curve set. Rows stay in insertion order in an
 * observable collection, and every change to it raises a flag so the sorted view is rebuilt only
 * when next read. CurveTableData turns the rows into "x,y;x,y" text and rebuilds them from it.
 * Table names are parts joined by the delimiter, and adding or removing a curve set appends or
 * strips that set's id. Copies look up the dependent variable and curve set by name in the new
 * owner, so both must already exist there.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Ixvoto.Utilities;
using SimCentral.Server.LibraryManagement.Engineering.Visitors;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;

namespace SimCentral.Server.LibraryManagement.Engineering.Curves
{
    public class CurveTypeTable : SimObject, ICurveTypeTable
    {
        /// <summary>
        /// Joins the parts of table names; GenerateTableName, AddCurveSet and RemoveCurveSet all
        /// depend on this exact text.
        /// </summary>
        private const string Delimiter = "<->";
        /// <summary>
        /// Rows in the order they were added, duplicates allowed; each constructor subscribes to
        /// its change event so the sorted cache stays current.
        /// </summary>
        private readonly ObservableCollection<Tuple<double, double>> curveTableItems = new ObservableCollection<Tuple<double, double>>();
        private readonly ICurveTypeVariable dependentVar;
        /// <summary>
        /// Sorted copy of the rows, built lazily by CurveTableItemsSorted; null until first read.
        /// </summary>
        private List<Tuple<double, double>> curveTableItemsCache;
        private bool needsSorting;

        public CurveTypeTable(ICurveType owner, string name, ICurveTypeVariable dependent)
            : base(owner, name, ItemTypes.LibraryData)
        {
            // Subscribed before any rows can be added, so no change is missed by the sorting flag.
            curveTableItems.CollectionChanged += CurveTableItemsOnCollectionChanged;

            dependentVar = dependent;
        }

        public CurveTypeTable(ICurveType owner, string name, ICurveTypeVariable dependent, ICurveTypeCurveSet curveSet)
            : base(owner, name, ItemTypes.LibraryData)
        {
            curveTableItems.CollectionChanged += CurveTableItemsOnCollectionChanged;

            dependentVar = dependent;
            CurveSet = curveSet;
        }

        /// <summary>
        /// Copy constructor used by CopyItem: the dependent variable and curve set are matched by
        /// name in the new owner rather than taken from the source.
        /// </summary>
        internal CurveTypeTable(ICurveType owner, string name, CurveTypeTable source)
            : base(owner, name, source, ItemTypes.LibraryData)
        {
            curveTableItems.CollectionChanged += CurveTableItemsOnCollectionChanged;

            dependentVar = owner.DependentVariablesDictionary[source.dependentVar.Name];

            if (source.CurveSet != null)
            {
                CurveSet = owner.CurveSetDictionary[source.CurveSet.Name];
            }
            // Rows are re-added one at a time in the source's order, which also marks the new
            // cache as stale.
            foreach (var curveTableRow in source.curveTableItems)
            {
                AddCurveTableRow(curveTableRow.Item1, curveTableRow.Item2);
            }

            // Copies the background image and clipping strings.
            CopyConstructBackgroundImageAndClippingProperties(source);
        }

        private void CurveTableItemsOnCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            // Any add, insert, replace, remove or clear lands here, so the next sorted read
            // re-sorts.
            needsSorting = true;
        }

        public IReadOnlyList<Tuple<double,double>> CurveTableItems
        {
            get
            {
                return curveTableItems;
            }
        }

        /// <summary>
        /// Rows ordered by independent value, e.g. (3,a),(1,b) reads as (1,b),(3,a); the stored
        /// order is left untouched.
        /// </summary>
        public IReadOnlyList<Tuple<double,double>> CurveTableItemsSorted
        {
            get
            {
                if (curveTableItemsCache == null || needsSorting)
                {
                    // Flag cleared first, then a fresh list is sorted, so the observable
                    // collection itself is never reordered.
                    needsSorting = false;

                    var tmp = curveTableItems.ToList();
                    // List.Sort is not stable, so rows with equal independent values may come out
                    // in any order.
                    tmp.Sort((x, y) => x.Item1.CompareTo(y.Item1));
                    curveTableItemsCache = tmp;
                }
                return curveTableItemsCache;
            }
        }

        public string DependentVariableName
        {
            get { return dependentVar.Name; }
        }

        public ICurveTypeCurveSet CurveSet { get; set; }

        public void AddCurveSet(ICurveTypeCurveSet curveSet)
        {
            CurveSet = curveSet;
            // Appends the set's id as a further name part, e.g. "5<->7" with set id 9 becomes
            // "5<->7<->9".
            Name = Name + Delimiter + curveSet.ObjectId.ToString(CultureInfo.InvariantCulture);
        }

        public void RemoveCurveSet(ICurveTypeCurveSet curveSet)
        {
            // The set is cleared even when the name carries no matching id.
            CurveSet = null;
            string del = Delimiter + curveSet.ObjectId.ToString(CultureInfo.InvariantCulture);
            // Cuts from the last "<->id" to the end, e.g. "5<->7<->9" back to "5<->7"; if that
            // text is absent the name is unchanged.
            int index = Name.LastIndexOf(del, StringComparison.Ordinal);
            if (index >= 0)
                Name = Name.Substring(0, index);
        }

        public string CurveTableData
        {
            get
            {
                // Takes a builder from the pool; ToStringAndFree below yields the finished text.
                var poolObj = PooledStringBuilder.GetInstance();
                StringBuilder sb = poolObj.Builder;

                // Written in stored order, not sorted, with invariant culture, e.g. rows
                // (1,2.5),(3,4) give "1,2.5;3,4".
                foreach (var values in curveTableItems)
                {
                    sb.Append(values.Item1.ToString(CultureInfo.InvariantCulture));
                    sb.Append(',');
                    sb.Append(values.Item2.ToString(CultureInfo.InvariantCulture));
                    sb.Append(';');
                }
                // Drops the trailing ';'; an empty table gives an empty string.
                if (curveTableItems.Count > 0)
                {
                    sb.Remove(sb.Length - 1, 1);
                }
                return poolObj.ToStringAndFree();
            }
            set
            {
                // Existing rows are dropped first, so setting the text replaces the table rather
                // than appending.
                ClearData();
                // Empty entries are skipped, so "1,2;;3,4;" yields two rows.
                var pairs = value.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                // Parsing is lazy and happens inside the loop below, so if a pair is malformed the
                // rows before it have already been added when the exception is thrown; fields
                // after the second in a pair are ignored.
                var ordinatePairs = pairs.Select(pair => pair.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                                         .Select(items => new
                                         {
                                             x = double.Parse(items[0], CultureInfo.InvariantCulture),
                                             y = double.Parse(items[1], CultureInfo.InvariantCulture)
                                         });
                foreach (var item in ordinatePairs)
                {
                    AddCurveTableRow(item.x, item.y);
                }
            }
        }

        public string CurveBackgroundImage { get; set; }

        public string ClipRectangleMinX { get; set; }

        public string ClipRectangleMaxX { get; set; }

        public string ClipRectangleMinY { get; set; }

        public string ClipRectangleMaxY { get; set; }

        public string ClipRectangleLocationX { get; set; }

        public string ClipRectangleLocationY { get; set; }

        public string ClipRectangleWidth { get; set; }

        public string ClipRectangleHeight { get; set; }

        string ICurveTypeTable.ErrorHistory
        {
            get { return ErrorHistory; }
        }
        
        /// <summary>
        /// Two-part name: independent and dependent parts joined by the delimiter.
        /// </summary>
        public static string GenerateTableName(string independent, string dependent)
        {
            return independent + Delimiter + dependent;
        }

        public static string GenerateTableName(string independent, string dependent, string curveSet)
        {
            // A null or empty curve set gives the same two-part name as the overload above.
            if (!string.IsNullOrEmpty(curveSet))
                return independent + Delimiter + dependent + Delimiter + curveSet;
           
            return independent + Delimiter + dependent;
        }

        /// <summary>
        /// Reads the dependent variable name and optional curve set from the element, has the owner
        /// create and register the table, then fills it from the same element with the load
        /// visitor; a null owner returns null.
        /// </summary>
        public static ICurveTypeTable CreateFromXmlAndAddToOwner(ICurveType owner, XElement element)
        {
            XNamespace ns = "http://ZaldeLin.Com/NextGenSim/Schema2.0.0";
            string name = (string)element.Element(ns + "Dependent");
            string curveSet = (string)element.Element(ns + "CurveSet");
            ICurveTypeTable table = null;
            if (owner != null)
            {
                var dependentVar = owner.DependentVariablesDictionary[name];
                ICurveTypeCurveSet set = null;
                // An empty value or the literal "None" means the table has no curve set.
                if (!string.IsNullOrEmpty(curveSet) && curveSet != "None")
                {
                    set = owner.CurveSetDictionary[curveSet];
                    table = owner.CreateAndAddCurveTable(dependentVar, set);
                }
                else
                {
                    table = owner.CreateAndAddCurveTable(dependentVar);
                }
                LoadFromXmlVisitor.LoadFrom(table, element);
            }

            return table;
        }

        /// <summary>
        /// Builds the copy's name from object ids in the new parent: independent variable id,
        /// dependent variable id and, if present, curve set id, e.g. 5, 7 and 9 give
        /// "5&lt;-&gt;7&lt;-&gt;9"; the newName argument is not used.
        /// </summary>
        public override ISimObject CopyItem(ISimObject parent, string newName)
        {
            ICurveType owner = (ICurveType)parent;
            // Despite its name, ind holds the parent's dependent variable matching this table's.
            ICurveTypeVariable ind = owner.DependentVariablesDictionary[dependentVar.Name];
            string newTableName;
            string setName = string.Empty;
            if (CurveSet != null)
            {
                setName = owner.CurveSetDictionary[CurveSet.Name].ObjectId.ToString(CultureInfo.InvariantCulture);
                newTableName = GenerateTableName(owner.IndependentVariable.ObjectId.ToString(CultureInfo.InvariantCulture), ind.ObjectId.ToString(CultureInfo.InvariantCulture), setName);
            }
            else
            {
                newTableName = GenerateTableName(owner.IndependentVariable.ObjectId.ToString(CultureInfo.InvariantCulture), ind.ObjectId.ToString(CultureInfo.InvariantCulture));
            }

            return new CurveTypeTable(owner, newTableName, this);
        }

        public void AddCurveTableRow(double independent, double dependent)
        {
            curveTableItems.Add(new Tuple<double, double>(independent, dependent));
        }

        public void InsertCurveTableRow(int insertAt, double independent, double dependent)
        {
            // insertAt must lie between 0 and the row count inclusive.
            curveTableItems.Insert(insertAt, new Tuple<double, double>(independent, dependent));
        }
        public void UpdateCurveTableRow(int row, double independent, double dependent)
        {
            curveTableItems[row] = new Tuple<double, double>(independent, dependent);
        }

        /// <summary>
        /// Treats the table as a flat list of cells, two per row: effectiveIndex 5 gives row 2,
        /// column 1, the dependent value.
        /// </summary>
        public void UpdateCurveTableCell(int effectiveIndex, double value)
        {
            var rowIndex = effectiveIndex / 2;
            var columnIndex = effectiveIndex % 2;
            var curveTableItem = curveTableItems[rowIndex];
            var ordinate1 = curveTableItem.Item1;
            var ordinate2 = curveTableItem.Item2;
            if (columnIndex == 0)
            {
                ordinate1 = value;
            }
            else
            {
                ordinate2 = value;
            }

            // Tuples cannot be changed, so the whole row is replaced with the edited pair.
            UpdateCurveTableRow(rowIndex, ordinate1, ordinate2);
        }

        public void RemoveCurveTableRows(IEnumerable<int> rows)
        {
            // All indexes are turned into rows before any removal, so earlier removals do not
            // shift later indexes; Remove deletes the first row equal in value to each one.
            rows.Select(p => curveTableItems[p]).ToList().ForEach(e => curveTableItems.Remove(e));
        }

        /// <summary>
        /// The explicit interface members below forward to the inherited members of the same name.
        /// </summary>
        void ICurveTypeTable.SetNeedsSolveAnalyzeForTopObject(bool solveRequired, bool analyzeRequired, bool validateFlowsheetEquationsRequired)
        {
            SetNeedsSolveAnalyzeForTopObject(solveRequired, analyzeRequired, validateFlowsheetEquationsRequired);
        }

        void ICurveTypeTable.AddErrorMessage(string message)
        {
            AddErrorMessage(message);
        }

        bool ICurveTypeTable.StopIntegratingTopObject()
        {
            return StopIntegratingTopObject();
        }

        T ICurveTypeTable.GetDescendent<T>(string path)
        {
            return GetDescendent<T>(path);
        }
          
        public override void Accept(ISimObjectBaseVisitor visitor)
        {
            // Base handling runs first, then the visitor's table-specific visit.
            base.Accept(visitor);
            VisitCurveTypeTable(visitor as ILmSimObjectVisitor);
        }

        public void VisitCurveTypeTable(ILmSimObjectVisitor visitor)
        {
            visitor.VisitCurveTypeTable(this);
        }

        private void ClearData()
        {
            curveTableItems.Clear();
        }

        /// <summary>
        /// Copies the image reference and every clip rectangle string unchanged from the source.
        /// </summary>
        private void CopyConstructBackgroundImageAndClippingProperties(CurveTypeTable source)
        {
            CurveBackgroundImage = source.CurveBackgroundImage;

            ClipRectangleMinX = source.ClipRectangleMinX;
            ClipRectangleMaxX = source.ClipRectangleMaxX;
            ClipRectangleMinY = source.ClipRectangleMinY;
            ClipRectangleMaxY = source.ClipRectangleMaxY;
            ClipRectangleLocationX = source.ClipRectangleLocationX;
            ClipRectangleLocationY = source.ClipRectangleLocationY;
            ClipRectangleWidth = source.ClipRectangleWidth;
            ClipRectangleHeight = source.ClipRectangleHeight;
        }
    }
}
