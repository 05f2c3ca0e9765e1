/*
 * Holds the drawing data of a canvas item, meaning position, size, rotation, connector end points,
 * port lengths and bend points, in two keyed stores: one of doubles and one of strings. Typed
 * fields mirror the connector geometry. SetDValue and UpdateDoubles write the doubles store and
 * refresh those fields. GetDValue reads the fields and the bend-point list first, falls back to
 * the store, and returns 0 for unknown keys. Bend points stay in a private list until
 * DoublesDictionary is read, which writes them and the non-zero end points into the same store.
 * UpdateStrings can drop the bend points, so when both stores are applied the doubles go first.
 */
namespace SimCentral.Server.SimulationBuilding.Engineering.Graphical
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;

    using Ixvoto.Utilities;

    using NextGenServices.Contract.ISimSessionService.Messages;

    using SimCentral.Server.LibraryManagement.Interfaces;
    using SimCentral.Server.Shared;
    using SimCentral.Server.SimulationBuilding.Engineering.Visitors;
    using SimCentral.Server.SimulationBuilding.Interfaces;

    public class GraphicalObject : SimObject, ICanvasGraphicalObject
    {
        public const string ShapeDefaultBorderColor = "Black";

        public const string ShapeDefaultBorderSize = "1";

        /// <summary>
        /// Bend points of a connector, in order; index n matches the keys
        /// IntermediatePointPositionXn and IntermediatePointPositionYn. The attribute keeps these
        /// fields out of serialization, and for bend-point keys the list wins: reading
        /// DoublesDictionary overwrites the stored entries from it.
        /// </summary>
        [NonSerialized]
        private readonly List<Point> connectorIntermediatePoints = new List<Point>();

        /// <summary>
        /// Mirror of StartPointPositionX/Y; GetDValue answers those keys from here, not from
        /// DoublesDictionaryRaw.
        /// </summary>
        [NonSerialized]
        private Point startPoint;

        [NonSerialized]
        private Point endPoint;

        /// <summary>
        /// Null until a SourcePortLength value arrives; while null, GetDValue falls back to the raw
        /// store for that key.
        /// </summary>
        [NonSerialized]
        private double? sourcePortLength;

        [NonSerialized]
        private double? targetPortLength;

        /// <summary>
        /// Get-only, so its identity never changes; DoublesDictionary returns this same instance
        /// after adding point entries to it.
        /// </summary>
        public Dictionary<string, double> DoublesDictionaryRaw { get; } = new Dictionary<string, double>();

        /// <summary>
        /// UpdateStrings merges into this store and never replaces it; a ClearIntermediatePoints
        /// entry is removed again as soon as it is applied.
        /// </summary>
        public Dictionary<string, string> StringsDictionary { get; } = new Dictionary<string, string>();

        // constructor for third parties
        public GraphicalObject(ISimObject owner, string name, ItemTypes objectType)
            : base(owner, name, objectType)
        {
            // for GraphicalObjects remove self from PrimaryKeyDictionary unless this is an object that is bound to 
            // a ModelingDefinition in the library (such as icons or log messages) so that the GraphicalObject can be found from a searchable context
            // otherwise serialization will throw a duplicate object id exception because of a primary key collision with the ItemTemplate

            if (objectType == ItemTypes.GraphicalObject && this.PrimaryKeyDictionary != null)
            {
                this.PrimaryKeyDictionary.RemoveItem(this);
            }
        }

        // constructor for derived objects (DiagramShapeConnector & DiagramShape)
        public GraphicalObject(ISimObject owner, string name)
            : this(owner, name, ItemTypes.GraphicalObject)
        {
        }

        // an object constructed from an object of the same type derived from OldImportSimObject (shapes, log messages, descriptions)
        protected GraphicalObject(ISimObject owner, string newName, GraphicalObject source, ItemTypes itemType)
            : this(owner, newName, itemType)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source", "Source is null");
            }

            if (!IsSourceTheTemplateOfDestination(source.ItemType, itemType))
            {
                throw new ArgumentException(StringUtilities.FormatWith("source.ItemType ({0}) does not match itemType ({1})", source.ItemType, itemType));
            }

            // Doubles go first because UpdateStrings drops the bend points whenever Route is not
            // Manual, so a copied connector with another route ends with no intermediate points,
            // while a Manual one keeps them.
            this.UpdateDoubles(source.DoublesDictionaryRaw);
            this.UpdateStrings(source.StringsDictionary);
            // This class's Description setter discards the value, so the copy has effect only in a
            // derived type that overrides Description.
            this.Description = source.Description;
            this.Revision = source.Revision;
        }

        // an object constructed from an object of the same type that is not derived from OldImportSimObject (model library shapes, log message, description)
        public GraphicalObject(ISimObject owner, string name, IGraphicalObject source)
            : base(owner, name, source, source.ItemType)
        {
            // source is already dereferenced in the base-constructor call, so a null source throws
            // NullReferenceException before this body runs; as in the third-party constructor,
            // only plain GraphicalObject items leave the primary key dictionary.
            if (source.ItemType == ItemTypes.GraphicalObject && this.PrimaryKeyDictionary != null)
            {
                this.PrimaryKeyDictionary.RemoveItem(this);
            }

            // UpdateDoubles rebuilds the start, end and bend points from the source's store, and
            // UpdateStrings may then drop those bend points, as described in
            // UpdateGraphicalProperty.
            this.UpdateDoubles(source.DoublesDictionaryRaw);
            this.UpdateStrings(source.StringsDictionary);
        }

        // an object constructed from an object of the same type that is derived from OldImportSimObject, (GraphicalObject from OldImport)
        public GraphicalObject(ISimObject owner, string name, GraphicalObject source)
            : base(owner, name, source, source.ItemType)
        {
            // Same as the IGraphicalObject overload, but PrimaryKeyDictionary is used without a
            // null check, so it must be set when the source is GraphicalObject-typed.
            if (source.ItemType == ItemTypes.GraphicalObject)
            {
                this.PrimaryKeyDictionary.RemoveItem(this);
            }

            this.UpdateDoubles(source.DoublesDictionaryRaw);
            this.UpdateStrings(source.StringsDictionary);
        }

        /// <summary>
        /// Gets or sets a description of the object. Derived objects which want to use a description should override this property.
        /// </summary>
        public override string Description
        {
            // Always empty, and writes are discarded, so copying a Description between plain
            // GraphicalObjects carries nothing.
            get { return string.Empty; }

            set { }
        }

        /// <summary>
        /// Sets the 'Strings' dictionary value for a particular key.
        /// </summary>
        public void SetSValue(string key, string value)
        {
            // Plain store write: unlike UpdateStrings, a Route or ClearIntermediatePoints key set
            // here leaves the bend points alone.
            this.StringsDictionary[key] = value;
        }

        /// <summary>
        /// Gets the 'Strings' dictionary value for a particular key
        /// </summary>
        public string GetSValue(string key)
        {
            string value;
            // A missing key leaves value null, so callers get null rather than an exception.
            this.StringsDictionary.TryGetValue(key, out value);
            return value;
        }

        /// <summary>
        /// Sets the 'Doubles' dictionary value for a particular key.
        /// </summary>
        public void SetDValue(string key, double value)
        {
            // The value always lands in the raw store, and the switch then mirrors connector keys
            // into their fields. Bend-point keys are stored but not mirrored: after
            // SetDValue("IntermediatePointPositionX0", 7) while the list holds (1, 2), GetDValue
            // still returns 1, and the next DoublesDictionary read rewrites the entry to 1.
            this.DoublesDictionaryRaw[key] = value;
            switch (key)
            {
                case "StartPointPositionX":
                    // Only one coordinate changes and the other is kept from the field; this
                    // bypasses the property setter, which would write both coordinates.
                    this.startPoint = new Point { X = value, Y = this.startPoint.Y };
                    break;

                case "StartPointPositionY":
                    this.startPoint = new Point { X = this.startPoint.X, Y = value };
                    break;

                case "EndPointPositionX":
                    this.endPoint = new Point { X = value, Y = this.endPoint.Y };
                    break;

                case "EndPointPositionY":
                    this.endPoint = new Point { X = this.endPoint.X, Y = value };
                    break;

                case "SourcePortLength":
                    this.sourcePortLength = value;
                    break;

                case "TargetPortLength":
                    this.targetPortLength = value;
                    break;
            }
        }

        /// <summary>
        /// Gets the 'Doubles' dictionary value for a particular key.
        /// </summary>
        public double GetDValue(string key)
        {
            double v;
            // Mirrored fields and the bend-point list win over the raw store. Only keys they can't
            // answer reach the store, and a key found in neither yields 0.
            if (this.TryGetPointValue(key, out v))
            {
                return v;
            }

            this.DoublesDictionaryRaw.TryGetValue(key, out v);
            return v;
        }

        /// <summary>
        /// Tries to get the value of the Doubles dictionary for a specific key.
        /// </summary>
        public bool TryGetDoubleValue(string key, out double value)
        {
            // Unlike GetDValue, this skips the mirrored fields and the bend-point list, so a bend
            // point held only in the list reports false.
            return this.DoublesDictionaryRaw.TryGetValue(key, out value);
        }

        private bool TryGetPointValue(string key, out double value)
        {
            switch (key)
            {
                // Start and end keys always succeed and return 0 when never set, so they never
                // fall back to the raw store.
                case "StartPointPositionX":
                    value = this.StartPoint.X;
                    return true;

                case "StartPointPositionY":
                    value = this.startPoint.Y;
                    return true;

                case "EndPointPositionX":
                    value = this.endPoint.X;
                    return true;

                case "EndPointPositionY":
                    value = this.EndPoint.Y;
                    return true;

                // A null length breaks out to the bend-point parsing below, which can't match this
                // key, so the method returns false and GetDValue reads the raw store instead.
                case "SourcePortLength":
                    if (this.SourcePortLength != null)
                    {
                        value = (double)this.SourcePortLength;
                        return true;
                    }

                    break;

                case "TargetPortLength":
                    if (this.TargetPortLength != null)
                    {
                        value = (double)this.TargetPortLength;
                        return true;
                    }

                    break;
            }

            int intermediatePointIndex;
            // The prefix match ignores case, and the rest of the key must parse as an integer
            // index, e.g. "IntermediatePointPositionX2" gives 2. A negative index, or one past the
            // end of the list, falls through to false.
            if (key.StartsWith("IntermediatePointPositionX", StringComparison.OrdinalIgnoreCase)
                && int.TryParse(key.Substring("IntermediatePointPositionX".Length), out intermediatePointIndex))
            {
                Point point;
                if (this.TryGetIntermediatePoint(intermediatePointIndex, out point))
                {
                    value = point.X;
                    return true;
                }
            }

            int intermediatePointy;
            if (key.StartsWith("IntermediatePointPositionY", StringComparison.OrdinalIgnoreCase)
                && int.TryParse(key.Substring("IntermediatePointPositionY".Length), out intermediatePointy))
            {
                Point point;
                if (this.TryGetIntermediatePoint(intermediatePointy, out point))
                {
                    value = point.Y;
                    return true;
                }
            }

            value = 0;
            return false;
        }

        /// <summary>
        /// Try to get an intermediate point from connectorIntermediatePoints.
        /// </summary>
        private bool TryGetIntermediatePoint(int index, out Point point)
        {
            if (index >= 0 && this.connectorIntermediatePoints.Count > index)
            {
                point = this.connectorIntermediatePoints[index];
                return true;
            }

            point = default(Point);
            return false;
        }

        /// <summary>
        /// Gets the combined doubles dictionary including formatted positions.
        /// </summary>
        public Dictionary<string, double> DoublesDictionary => this.AddPointsToDictionary(this.DoublesDictionaryRaw);

        /// <summary>
        /// Get the doubles dictionary containing the x and y coordinates for start point and intermediate points.
        /// </summary>
        private Dictionary<string, double> AddPointsToDictionary(Dictionary<string, double> myDoubles)
        {
            // set startPoint position
            this.SetStartPointPosition(myDoubles);

            // set intermediatePoint position
            int index = 0;
            // DoublesDictionary runs this on DoublesDictionaryRaw itself. Every read therefore
            // writes the non-zero start point, every bend point and the non-zero end point into
            // the stored doubles, and returns that same instance. Bend points are numbered from 0
            // in list order, e.g. two points give X0, Y0, X1 and Y1.
            foreach (Point point in this.connectorIntermediatePoints)
            {
                myDoubles["IntermediatePointPositionX" + index] = point.X;
                myDoubles["IntermediatePointPositionY" + index] = point.Y;
                index++;
            }

            this.SetEndPointPosition(myDoubles);
            return myDoubles;
        }

        /// <summary>
        /// Set endpoint position.
        /// </summary>
        private void SetEndPointPosition(IDictionary<string, double> myDoubles)
        {
            // Each coordinate is written only when its magnitude exceeds 1e-10, so a zero
            // coordinate leaves whatever the store already holds for that key; e.g. EndPoint (5,
            // 0) writes only EndPointPositionX = 5.
            if (Math.Abs(this.EndPoint.X) > 1e-10)
            {
                myDoubles["EndPointPositionX"] = this.EndPoint.X;
            }

            if (Math.Abs(this.EndPoint.Y) > 1e-10)
            {
                myDoubles["EndPointPositionY"] = this.EndPoint.Y;
            }
        }

        /// <summary>
        /// Set start point position.
        /// </summary>
        private void SetStartPointPosition(IDictionary<string, double> myDoubles)
        {
            if (Math.Abs(this.StartPoint.X) > 1e-10)
            {
                myDoubles["StartPointPositionX"] = this.StartPoint.X;
            }

            if (Math.Abs(this.StartPoint.Y) > 1e-10)
            {
                myDoubles["StartPointPositionY"] = this.StartPoint.Y;
            }
        }

        /// <summary>
        /// Updates the doubles dictionary and the points it describes.
        /// </summary>
        public void UpdateDoubles(Dictionary<string, double> dictionary)
        {
            if (dictionary == null)
            {
                throw new ArgumentNullException("dictionary", "dictionary cannot be null in UpdateDoubles");
            }

            // Start, end and port-length keys are applied first, through the property setters,
            // which also write them into the store.
            this.UpdateStartAndEndPoints(dictionary);

            // True means every input key is a bend-point key, or the input is empty; the other
            // stored values then stay untouched and only the bend points are replaced. E.g.
            // {IntermediatePointPositionX0: 1, IntermediatePointPositionY0: 2} sets one point (1,
            // 2) and leaves X, Y and the rest as they were.
            if (this.UpdateIntermediatePoints(dictionary))
            {
                return;
            }

            // Any other key makes the input a full replacement: the store is emptied and refilled
            // with exactly the input. E.g. {X: 5, IntermediatePointPositionX0: 1} leaves only
            // those two entries, with one bend point at (1, 0).
            this.DoublesDictionaryRaw.Clear();
            foreach (KeyValuePair<string, double> pair in dictionary)
            {
                string key = pair.Key;
                double value = pair.Value;
                this.DoublesDictionaryRaw[key] = value;
            }
        }

        /// <summary>
        /// Update dictionary
        /// </summary>
        public void UpdateStrings(Dictionary<string, string> dictionary)
        {
            if (dictionary == null)
            {
                throw new ArgumentNullException("dictionary", "dictionary cannot be null in UpdateStrings");
            }

            // Merges rather than replaces: keys absent from the input keep their old values.
            foreach (var pair in dictionary)
            {
                this.StringsDictionary[pair.Key] = pair.Value;
                // Runs after the store write, so a ClearIntermediatePoints entry just written can
                // be removed again by UpdateGraphicalProperty.
                this.UpdateGraphicalProperty(pair.Key, pair.Value);
            }
        }

        /// <summary>
        /// Updates the remaining strings and doubles that are not unique to the derived objects. Derived class should call
        /// this base class method as well.
        /// </summary>
        public virtual void SetGraphicalPositionSize(Dictionary<string, double> doubles, Dictionary<string, string> strings)
        {
            // Merges key by key through SetDValue and SetSValue, so nothing is cleared, and a
            // Route string set here does not drop bend points as it would in UpdateStrings.
            if (doubles != null)
            {
                foreach (var pair in doubles)
                {
                    this.SetDValue(pair.Key, pair.Value);
                }
            }

            if (this.StringsDictionary != null && strings != null)
            {
                foreach (var pair in strings)
                {
                    this.SetSValue(pair.Key, pair.Value);
                }
            }
        }

        private bool UpdateIntermediatePoints(Dictionary<string, double> myDoubles)
        {
            // Starts from an empty list, which also deletes bend-point keys from the store, so
            // each call leaves only the points found in the input.
            this.ClearIntermediatePoints();

            var intermediatePointIndex = 0;
            bool positionX;

            // Scans indices from 0 upward and stops at the first index with neither coordinate; a
            // missing coordinate becomes 0. E.g. keys X0, Y0 and X2 give one point, because index
            // 1 is absent and X2 is never read.
            do
            {
                bool hasPositionX = myDoubles.TryGetValue("IntermediatePointPositionX" + intermediatePointIndex, out var x);
                bool hasPositionY = myDoubles.TryGetValue("IntermediatePointPositionY" + intermediatePointIndex, out var y);
                positionX = hasPositionX || hasPositionY;
                if (positionX)
                {
                    intermediatePointIndex++;
                    this.connectorIntermediatePoints.Add(new Point { X = x, Y = y });
                }
            }
            while (positionX);

            // All() is true for an empty input too, so an empty dictionary also counts as
            // bend-points-only. This prefix match is case-sensitive, unlike the parsing in
            // TryGetPointValue.
            return myDoubles.Keys.All(item => item.StartsWith("IntermediatePointPosition", StringComparison.Ordinal));
        }

        public void UpdateStartAndEndPoints(IReadOnlyDictionary<string, double> myDoubles)
        {
            // The non-short-circuit | runs both lookups so both out values are filled. If either
            // key exists the point is replaced, with the missing coordinate as 0; e.g. a
            // StartPointPositionY of 4 alone gives (0, 4).
            if (myDoubles.TryGetValue("StartPointPositionX", out var startX) |
                myDoubles.TryGetValue("StartPointPositionY", out var startY))
            {
                this.StartPoint = new Point { X = startX, Y = startY };
            }

            if (myDoubles.TryGetValue("EndPointPositionX", out var endX) |
                myDoubles.TryGetValue("EndPointPositionY", out var endY))
            {
                this.EndPoint = new Point { X = endX, Y = endY };
            }

            // Port lengths change only when their key is present; absent keys leave the current
            // value, including null.
            if (myDoubles.TryGetValue("SourcePortLength", out var sPortLength))
            {
                this.SourcePortLength = sPortLength;
            }

            if (myDoubles.TryGetValue("TargetPortLength", out var tPortLength))
            {
                this.TargetPortLength = tPortLength;
            }
        }

        /// <summary>
        /// Updates the new connector string in the Graphical properties to existing connectors in engineering simulation
        /// </summary>
        private void UpdateGraphicalProperty(string objectKey, string value)
        {
            // A Route other than Manual, or any ClearIntermediatePoints entry whatever its value,
            // drops all bend points; a null Route value counts as not Manual.
            if ((objectKey == "Route" && value != "Manual") || (objectKey == "ClearIntermediatePoints"))
            {
                this.ClearIntermediatePoints();
                if (objectKey == "ClearIntermediatePoints")
                {
                    // ClearIntermediatePoints acts as a one-shot command and is not kept among the
                    // strings.
                    this.StringsDictionary.Remove(objectKey);
                }
            }
        }

        /// <summary>
        /// Clear property key of IntermediatePointPosition.
        /// </summary>
        private void ClearIntermediatePoints()
        {
            this.connectorIntermediatePoints.Clear();
            // Counts every stored key with the prefix, X and Y alike, and removes indices 0
            // through count-1 for both axes. E.g. X0, Y0, X1 and Y1 give a count of 4, so indices
            // 0 to 3 are removed. Only keys numbered upward from 0 are reached this way.
            List<string> points = this.DoublesDictionaryRaw.Keys.Where(point => point.StartsWith("IntermediatePointPosition", StringComparison.Ordinal)).ToList();
            for (int index = 0; index < points.Count; index++)
            {
                this.DoublesDictionaryRaw.Remove("IntermediatePointPositionX" + index);
                this.DoublesDictionaryRaw.Remove("IntermediatePointPositionY" + index);
            }
        }

        /// <summary>
        /// Gets or sets the startpoint position.
        /// </summary>
        public Point StartPoint
        {
            get
            {
                return this.startPoint;
            }

            set
            {
                this.startPoint = value;
                // Store entries are written only when at least one coordinate is non-negligible.
                // Setting (0, 0) updates the field but leaves any earlier stored coordinates,
                // which GetDValue then hides because it reads the field.
                if (Math.Abs(value.X) > 1e-10 || Math.Abs(value.Y) > 1e-10)
                {
                    this.DoublesDictionaryRaw["StartPointPositionX"] = value.X;
                    this.DoublesDictionaryRaw["StartPointPositionY"] = value.Y;
                }
            }
        }

        /// <summary>
        /// Gets or sets the endpoint position.
        /// </summary>
        public Point EndPoint
        {
            get
            {
                return this.endPoint;
            }

            set
            {
                this.endPoint = value;
                // Same rule as StartPoint: (0, 0) changes only the field.
                if (Math.Abs(value.X) > 1e-10 || Math.Abs(value.Y) > 1e-10)
                {
                    this.DoublesDictionaryRaw["EndPointPositionX"] = value.X;
                    this.DoublesDictionaryRaw["EndPointPositionY"] = value.Y;
                }
            }
        }

        /// <summary>
        /// Gets or sets the source port length.
        /// </summary>
        public double? SourcePortLength
        {
            get
            {
                return this.sourcePortLength;
            }

            set
            {
                this.sourcePortLength = value;
                // Setting null clears the field but keeps any stored SourcePortLength, which
                // GetDValue then returns from the store.
                if (value != null)
                {
                    this.DoublesDictionaryRaw["SourcePortLength"] = (double)value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the target port length.
        /// </summary>
        public double? TargetPortLength
        {
            get
            {
                return this.targetPortLength;
            }

            set
            {
                this.targetPortLength = value;
                // Same null rule as SourcePortLength.
                if (value != null)
                {
                    this.DoublesDictionaryRaw["TargetPortLength"] = (double)value;
                }
            }
        }

        /// <summary>The position, rotation and size, kept among the doubles under their own names.</summary>
        public double X { get => GetDValue(nameof(X)); set => SetDValue(nameof(X), value); }
        /// <summary>
        /// Like X, these read 0 when the key was never set, as GetDValue does for any unknown key.
        /// </summary>
        public double Y { get => GetDValue(nameof(Y)); set => SetDValue(nameof(Y), value); }
        public double Z { get => GetDValue(nameof(Z)); set => SetDValue(nameof(Z), value); }
        public double Rotation { get => GetDValue(nameof(Rotation)); set => SetDValue(nameof(Rotation), value); }
        public double Height { get => GetDValue(nameof(Height)); set => SetDValue(nameof(Height), value); }
        public double Width { get => GetDValue(nameof(Width)); set => SetDValue(nameof(Width), value); }

        /// <summary>
        /// Add IntermediatePoint in connectorIntermediatePoints.
        /// </summary>
        public void AddIntermediatePoint(Point point)
        {
            // Appends only to the list. The store sees the point on the next DoublesDictionary
            // read, and TryGetDoubleValue does not see it until then.
            this.connectorIntermediatePoints.Add(point);
        }

        /// <summary>
        /// Returns all intermediate points in IEnumerable stream.
        /// </summary>
        public IEnumerable<Point> IntermediatePoints => this.connectorIntermediatePoints.AsReadOnly();

        public ItemMsg AssembleItemMsg2()
        {
            // The visitor builds the base message, and the doubles come from the raw store. Bend
            // points appear only if they were written there earlier, e.g. by reading
            // DoublesDictionary or by passing them to UpdateDoubles together with other keys.
            ItemMsg item = GenerateItemMsgVisitor.GenerateItemMsg(this);

            if (this.DoublesDictionaryRaw.Count > 0)
            {
                item.Doubles = new Dictionary<string, double>(this.DoublesDictionaryRaw);
            }

            // Guarantees a non-null Strings map even when the visitor produced none and this
            // object holds no strings.
            if (item.Strings == null)
            {
                item.Strings = new Dictionary<string, string>();
            }

            // A non-empty store replaces whatever strings the visitor put in the message rather
            // than merging with them.
            if (this.StringsDictionary.Count > 0)
            {
                item.Strings = new Dictionary<string, string>(this.StringsDictionary);
            }

            return item;
        }

        public override ISimObject CopyItem(ISimObject parent, string newName)
        {
            // Uses the GraphicalObject-source constructor, so the copy is a plain GraphicalObject
            // carrying the source's item type, with its doubles and strings re-applied.
            return new GraphicalObject(parent, newName, this);
        }

        public void AssemblePropertyItemMsg(ItemMsg item)
        {
            if (item.Doubles == null)
            {
                item.Doubles = new Dictionary<string, double>();
            }

            // Keys are qualified with this object's name, which keeps entries of different objects
            // apart in one message, e.g. Name "Icons" and key "X" give "GD:Icons:X". An existing
            // entry with the same key is overwritten, and only the raw store is read, so bend
            // points held only in the list are left out.
            foreach (string key in this.DoublesDictionaryRaw.Keys)
            {
                double value = this.DoublesDictionaryRaw[key];
                string newKey = string.Format(System.Globalization.CultureInfo.InvariantCulture, "GD:{0}:{1}", this.Name, key);
                item.Doubles[newKey] = value;
            }
        }

        public static GraphicalObject CreateFromXml(ISimObject owner, XElement element)
        {
            XNamespace xNamespace = "http://ZaldeLin.Com/NextGenSim/Schema2.0.0";

            // Casting an absent element yields null, so only a missing Icon child returns null. An
            // empty Icon element still creates the object, named Icons and typed GraphicalObject,
            // which the third-party constructor removes from the primary key dictionary.
            if ((string)element.Element(xNamespace + "Icon") != null)
            {
                GraphicalObject go = new GraphicalObject(owner, "Icons");
                LoadFromXmlVisitor.LoadFrom(go, element);
                return go;
            }

            return null;
        }

        public override void Accept(ISimObjectBaseVisitor visitor)
        {
            base.Accept(visitor);

            // The visitor must also implement ISimObjectVisitor; otherwise the as-cast gives null
            // and VisitGraphicalObject throws NullReferenceException.
            this.VisitGraphicalObject(visitor as ISimObjectVisitor);
        }

        public void VisitGraphicalObject(ISimObjectVisitor visitor)
        {
            visitor.VisitGraphicalObject(this);
        }

        /// <summary>
        /// Check whether dictionary contains the key
        /// </summary>
        /// <param name="key">The checked key</param>
        public bool ContainsDouble(string key)
        {
            return this.DoublesDictionaryRaw.ContainsKey(key);
        }

        public override void PreDelete()
        {
            // Base cleanup runs first; then both stores and the bend points are emptied and the
            // object leaves the primary key dictionary.
            base.PreDelete();
            StringsDictionary.Clear();
            DoublesDictionaryRaw.Clear();
            this.connectorIntermediatePoints.Clear();
            this.PrimaryKeyDictionary.RemoveItem(this);
        }

        /// <summary>
        /// Set graphical object data.
        /// </summary>
        public static void SetGraphicalObjectData(GraphicalProperties properties, ICanvasGraphicalObject instance, double height = 0.0, double width = 0.0)
        {
            // X, Y and Z are always written, even when zero.
            instance.SetDValue("X", properties.X);
            instance.SetDValue("Y", properties.Y);
            instance.SetDValue("Z", properties.Z);

            // Rotation is written only when not close to 0, so a zero rotation leaves any existing
            // Rotation entry as it was.
            if (!properties.Rotation.IsCloseTo(0))
            {
                instance.SetDValue("Rotation", properties.Rotation);
            }

            // Height and Width are written only as a pair and only when both are non-zero, e.g. a
            // height of 10 with the default width of 0 writes neither.
            if (!height.IsCloseTo(0) && !width.IsCloseTo(0))
            {
                instance.SetDValue("Height", height);
                instance.SetDValue("Width", width);
            }

            // Always written, even when the flowsheet id is null.
            instance.SetSValue("OwnerFlowsheetId", properties.OwnerFlowsheetId);
        }

        /// <summary>The item message keys of the name and formula display flags.</summary>
        public const string IsNameHidden = nameof(IsNameHidden);
        public const string IsFormulaHidden = nameof(IsFormulaHidden);
    }
}
