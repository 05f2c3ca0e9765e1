using DependencyContainer = Ixvoto.Utilities.DependencyContainer;
namespace SimCentral.Server.LibraryManagement.Engineering.Graphical
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Xml.Linq;
    using Ixvoto.RuleEngine.RulesFramework;
    using Ixvoto.Utilities;
    using SimCentral.Server.LibraryManagement.Engineering.Models;
    using SimCentral.Server.LibraryManagement.Engineering.Visitors;
    using SimCentral.Server.LibraryManagement.Interfaces;
    using SimCentral.Server.Shared;
    using NextGenServices.Contract.ISimSessionService.Messages;

    /// <summary>
    /// LmGraphicalObject - Graphical object base model used by SimCentral simulator (typically icons on the graphics page)   
    /// </summary>
    public class LmGraphicalObject : SimObject, IGraphicalObject
    {
        #region Private Data
        #region Default values
        /// <summary>
        /// The initial shape default border color.
        /// </summary>
        public const string ShapeDefaultBorderColor = "Black";

        /// <summary>
        /// The initial shape default border thickness.
        /// </summary>
        public const string ShapeDefaultBorderSize = "1";

        /// <summary>
        /// The Show Model Label
        /// </summary>
        public const bool ShowModelLabel = true;

        /// <summary>
        /// The Show Connector Label
        /// </summary>
        public const bool ShowConnectorLabel = true;

        /// <summary>
        /// Gets a value indicating whether the icon has a locked position
        /// </summary>
        public const bool IsLabelPositionLocked = true;
        #endregion Default values
        #region Point constants
        /// <summary>
        /// The StartPointPositionX
        /// </summary>
        public const string StartPointPositionX = "StartPointPositionX";

        /// <summary>
        /// The StartPointPositionY
        /// </summary>
        public const string StartPointPositionY = "StartPointPositionY";

        /// <summary>
        /// The EndPointPositionX
        /// </summary>
        public const string EndPointPositionX = "EndPointPositionX";

        /// <summary>
        /// The EndPointPositionY
        /// </summary>
        public const string EndPointPositionY = "EndPointPositionY";

        /// <summary>
        /// The IntermediatePointPositionX
        /// </summary>
        public const string IntermediatePointPositionX = "IntermediatePointPositionX";

        /// <summary>
        /// The IntermediatePointPositionY
        /// </summary>
        public const string IntermediatePointPositionY = "IntermediatePointPositionY";

        #endregion Point constants
        /// <summary>
        /// The start point
        /// </summary>
        [NonSerialized] private LmPoint startPoint;

        /// <summary>
        /// The end point
        /// </summary>
        [NonSerialized] private LmPoint endPoint;

        /// <summary>
        /// The doubles
        /// </summary>
        private readonly Dictionary<string, double> doubles = new Dictionary<string, double>();

        /// <summary>
        /// The ints
        /// </summary>
        private readonly Dictionary<string, int> ints = new Dictionary<string, int>();

        /// <summary>
        /// The strings
        /// </summary>
        private readonly Dictionary<string, string> strings = new Dictionary<string, string>();

        /// <summary>
        /// The intermidiate points
        /// </summary>
        [NonSerialized] private readonly List<LmPoint> intermideatePoints = new List<LmPoint>();

        /// <summary>
        /// The icons
        /// </summary>
        private readonly Dictionary<string, string> icons = new Dictionary<string, string>();

        /// <summary>
        /// The icon sequence ids
        /// </summary>
        private readonly Dictionary<string, int> sequenceIds = new Dictionary<string, int>();

        /// <summary>
        /// The Port conditions
        /// </summary>
        private readonly Dictionary<string, string> conditions = new Dictionary<string, string>();

        /// <summary>
        /// The Port Descriptions
        /// </summary>
        private readonly Dictionary<string, string> descriptions = new Dictionary<string, string>();

        /// <summary>
        /// The Port (name, X, Y) data.
        /// </summary>
        private readonly Dictionary<string, List<NamedPoint>> portsData =
            new Dictionary<string, List<NamedPoint>>();
        #endregion Private Data
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="LmGraphicalObject"/> class.
        /// </summary>
        /// <param name="owner">The owner.</param>
        /// <param name="name">The name.</param>
        /// <param name="objectType">Type of the object.</param>
        public LmGraphicalObject(ISimObject owner, string name, ItemTypes objectType)
            : base(owner, name, objectType)
        {
            if (objectType == ItemTypes.GraphicalObject)
            {
                // Remove this from the PrimaryKeyDictionary to allow LmModel objects to create items in future session caches
                this.PrimaryKeyDictionary.RemoveItem(this);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LmGraphicalObject"/> class.
        /// </summary>
        /// <param name="owner">The owner.</param>
        /// <param name="name">The name.</param>
        public LmGraphicalObject(ISimObject owner, string name)
            : this(owner, name, ItemTypes.GraphicalObject)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LmGraphicalObject"/> class.
        /// </summary>
        /// <param name="owner">The owner.</param>
        /// <param name="newName">The new name.</param>
        /// <param name="source">The source.</param>
        /// <param name="itemType">Type of the item.</param>
        /// <exception cref="ArgumentNullException">source</exception>
        /// <exception cref="ArgumentException">source.ItemType ({0}) does not match itemType ({1})</exception>
        protected LmGraphicalObject(ISimObject owner, string newName, ISimObject source, ItemTypes itemType)
            : this(owner, newName, itemType)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source), "Source is null");
            }

            if (!IsSourceTheTemplateOfDestination(source.ItemType, itemType))
            {
                throw new ArgumentException(
                    "source.ItemType ({0}) does not match itemType ({1})"
                        .FormatWith(source.ItemType, itemType));
            }

            if (source is LmGraphicalObject lmGraphicalObject)
            {
                this.UpdateDoubles(lmGraphicalObject.doubles);
                this.UpdateStrings(lmGraphicalObject.strings);
                this.UpdateInts(lmGraphicalObject.ints);
            }

            this.Description = source.Description;
            this.Revision = source.Revision;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LmGraphicalObject" /> class from an existing instance.
        /// </summary>
        /// <param name="owner">The owner of the new instance.</param>
        /// <param name="name">The name of the new instance.</param>
        /// <param name="source">The source of the data to use when building the new instance.</param>
        public LmGraphicalObject(ISimObject owner, string name, IGraphicalObject source)
            : base(owner, name, source, source.ItemType)
        {
            var sourceGraphicalObject = (LmGraphicalObject)source;

            if (source.ItemType == ItemTypes.GraphicalObject)
            {
                // Remove this from the PrimaryKeyDictionary to allow LmModel objects to create items in future session caches
                this.PrimaryKeyDictionary.RemoveItem(this);
            }

            this.UpdateDoubles(sourceGraphicalObject.doubles);
            this.UpdateStrings(sourceGraphicalObject.strings);
            this.UpdateInts(sourceGraphicalObject.ints);

            // Copy Icons data while copying from other GO
            this.CopyIconsData(sourceGraphicalObject);
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Gets or sets the default icon.
        /// </summary>
        /// <value/>
        /// <returns/>
        public string DefaultIcon { get; set; }

        /// <summary>
        /// The SetSValue
        /// </summary>
        /// <param name="key">The key<see cref="string"/></param>
        /// <param name="value">The value<see cref="string"/></param>
        public void SetSValue(string key, string value) => strings[key] = value;

        /// <summary>
        /// The GetSValue
        /// </summary>
        /// <param name="key">The key<see cref="string"/></param>
        /// <returns>The <see cref="string"/></returns>
        public string GetSValue(string key)
        {
            strings.TryGetValue(key, out var result);
            return result;
        }

        /// <summary>
        /// The SetDValue
        /// </summary>
        /// <param name="key">The key<see cref="string"/></param>
        /// <param name="value">The value<see cref="double"/></param>
        public void SetDValue(string key, double value) => doubles[key] = value;

        /// <summary>
        /// The GetDValue
        /// </summary>
        /// <param name="key">The key<see cref="string"/></param>
        /// <returns>The <see cref="double"/></returns>
        public double GetDValue(string key)
        {
            if (this.TryGetPointValue(key, out var result))
            {
                return result;
            }

            doubles.TryGetValue(key, out result);
            return result;
        }

        /// <summary>
        /// Gets the d value 2.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        /// <returns/>
        public bool TryGetDoubleValue(string key, out double value) => doubles.TryGetValue(key, out value);

        /// <summary>
        /// Trys the get point value.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        /// <returns/>
        private bool TryGetPointValue(string key, out double value)
        {
            LmPoint point;
            if (key == StartPointPositionX)
            {
                point = StartPoint;
                value = point.X;
                return true;
            }

            if (key == StartPointPositionY)
            {
                value = startPoint.Y;
                return true;
            }

            if (key == EndPointPositionX)
            {
                value = endPoint.X;
                return true;
            }

            if (key == EndPointPositionY)
            {
                point = EndPoint;
                value = point.Y;
                return true;
            }

            LmPoint result;
            if (key.StartsWith(IntermediatePointPositionX, StringComparison.OrdinalIgnoreCase)
                && int.TryParse(key.Substring(IntermediatePointPositionX.Length), out var index)
                && this.TryGetIntermediatePoint(index, out result))
            {
                value = result.X;
                return true;
            }

            if (key.StartsWith(IntermediatePointPositionY, StringComparison.OrdinalIgnoreCase)
                && int.TryParse(key.Substring(IntermediatePointPositionY.Length), out index)
                && this.TryGetIntermediatePoint(index, out result))
            {
                value = result.Y;
                return true;
            }

            value = 0;
            return false;
        }

        /// <summary>
        /// Trys the get intermediate point.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="point">The point.</param>
        /// <returns/>
        private bool TryGetIntermediatePoint(int index, out LmPoint point)
        {
            if (index >= 0 && index < this.intermideatePoints.Count)
            {
                point = this.intermideatePoints[index];
                return true;
            }

            point = default(LmPoint);
            return false;
        }

        /// <summary>
        /// The SetIValue
        /// </summary>
        /// <param name="key">The key<see cref="string"/></param>
        /// <param name="value">The value<see cref="int"/></param>
        public void SetIValue(string key, int value)
        {
            ints[key] = value;
        }

        /// <summary>
        /// The GetIValue
        /// </summary>
        /// <param name="key">The key<see cref="string"/></param>
        /// <returns>The <see cref="int"/></returns>
        public int GetIValue(string key)
        {
            ints.TryGetValue(key, out var result);
            return result;
        }

        /// <summary>
        /// Gets the double dictionary
        /// </summary>
        public Dictionary<string, double> DoublesDictionaryRaw => this.doubles;

        /// <summary>
        /// Gets the double dictionary
        /// </summary>
        public Dictionary<string, double> DoublesDictionary => this.doubles.Count == 0
            ? this.AddPointsToDictionary(this.doubles) : this.doubles;

        private Dictionary<string, double> AddPointsToDictionary(Dictionary<string, double> myDoubles)
        {
            myDoubles[StartPointPositionX] = this.StartPoint.X;
            myDoubles[StartPointPositionY] = this.StartPoint.Y;

            var index = 0;
            foreach (var lmPoint in this.intermideatePoints)
            {
                myDoubles[IntermediatePointPositionX + index] = lmPoint.X;
                myDoubles[IntermediatePointPositionY + index] = lmPoint.Y;
                index++;
            }

            myDoubles[EndPointPositionX] = this.EndPoint.X;
            myDoubles[EndPointPositionY] = this.EndPoint.Y;

            return myDoubles;
        }

        /// <summary>
        /// Gets the int dictionary
        /// </summary>
        public Dictionary<string, int> IntsDictionary => this.ints;

        /// <summary>
        /// Gets the string dictionary
        /// </summary>
        public Dictionary<string, string> StringsDictionary => this.strings;

        /// <summary>
        /// Replaces the doubles dictionary entries with those of the passed dictionary.
        /// </summary>
        /// <param name="dictionary">The dictionary<see cref="Dictionary{string, double}"/></param>
        /// <exception cref="ArgumentNullException">dictionary</exception>
        public void UpdateDoubles(Dictionary<string, double> dictionary)
        {
            if (dictionary == null)
            {
                throw new ArgumentNullException(nameof(dictionary), "dictionary cannot be null in UpdateDoubles");
            }

            this.UpdatePoints(dictionary);
            this.doubles.Clear();
            foreach (var element in dictionary)
            {
                var key = element.Key;
                double value = element.Value;
                this.doubles[key] = value;
            }
        }

        #region Icon related data functions

        /// <summary>
        /// Copies the Icon data fromm sourceGO.
        /// </summary>
        /// <param name="sourceGraphicalObject">The Source GO from it really fetch data.</param>
        private void CopyIconsData(LmGraphicalObject sourceGraphicalObject)
        {
            this.DefaultIcon = sourceGraphicalObject.DefaultIcon;

            foreach (var key in sourceGraphicalObject.Icons.Keys)
            {
                this.icons[key] = sourceGraphicalObject.Icons[key];
            }

            foreach (var key in sourceGraphicalObject.SequenceIds.Keys)
            {
                this.sequenceIds[key] = sourceGraphicalObject.SequenceIds[key];
            }

            foreach (var key in sourceGraphicalObject.Conditions.Keys)
            {
                this.conditions[key] = sourceGraphicalObject.Conditions[key];
            }

            foreach (var key in sourceGraphicalObject.Descriptions.Keys)
            {
                this.descriptions[key] = sourceGraphicalObject.Descriptions[key];
            }

            foreach (var key in sourceGraphicalObject.PortsData.Keys)
            {
                this.portsData[key] = new List<NamedPoint>();
                foreach (var port in sourceGraphicalObject.PortsData[key])
                {
                    this.portsData[key].Add(new NamedPoint
                    {
                        Name = port.Name,
                        X = port.X,
                        Y = port.Y,
                        X2 = port.X2,
                        Y2 = port.Y2,
                        IsPointPort = port.IsPointPort,
                        Orientation = port.Orientation
                    });
                }
            }
        }
        #endregion Icon related data functions

        #region Point Methods

        /// <summary>
        /// Updates the points.
        /// </summary>
        /// <param name="myDoubles">My doubles dictionary.</param>
        private void UpdatePoints(Dictionary<string, double> myDoubles)
        {
            var x = myDoubles.TryGetValue(StartPointPositionX, out var startX);
            var y = myDoubles.TryGetValue(StartPointPositionY, out var startY);
            var startPointFound = x | y;
            if (startPointFound)
            {
                this.StartPoint = new LmPoint { X = startX, Y = startY };
            }

            var ex = myDoubles.TryGetValue(EndPointPositionX, out var endX);
            var ey = myDoubles.TryGetValue(EndPointPositionY, out var endY);
            var endPointIsFound = ex | ey;
            if (endPointIsFound)
            {
                this.EndPoint = new LmPoint { X = endX, Y = endY };
            }

            this.intermideatePoints.Clear();
            var index = 0;
            while (true)
            {
                string key = IntermediatePointPositionX + index;
                var ix = myDoubles.TryGetValue(key, out var intermediateX);
                key = IntermediatePointPositionY + index;
                var iy = myDoubles.TryGetValue(key, out var intermediateY);
                if (!(ix | iy))
                {
                    break;
                }

                index++;
                this.intermideatePoints.Add(new LmPoint { X = intermediateX, Y = intermediateY });
            }
        }
        #endregion Point Methods

        /// <summary>
        /// Updates the ints dictionary entries from the passed dictionary.
        /// </summary>
        /// <param name="dictionary">The dictionary</param>
        public void UpdateInts(Dictionary<string, int> dictionary)
        {
            if (dictionary == null)
            {
                throw new ArgumentNullException(nameof(dictionary), "dictionary cannot be null in UpdateInts");
            }

            if (this.UpdateConditionalIconInts(dictionary))
            {
                dictionary["ConditionalIcon"] = 0;
                return;
            }

            foreach (var element in dictionary)
            {
                var key = element.Key;
                var value = element.Value;
                this.ints[key] = value;
            }
        }

        /// <summary>
        /// Updates the content string dictionary entries from the passed dictionary.
        /// </summary>
        /// <param name="dictionary">A dictionary of strings </param>
        /// <exception cref="ArgumentNullException">dictionary</exception>
        public void UpdateStrings(Dictionary<string, string> dictionary)
        {
            if (dictionary == null)
            {
                throw new ArgumentNullException(nameof(dictionary),
                    "dictionary cannot be null in UpdateStrings");
            }

            if (this.UpdateConditionalIconStrings(dictionary))
            {
                dictionary["ConditionalIcon"] = string.Empty;
                return;
            }

            foreach (var element in dictionary)
            {
                this.strings[element.Key] = element.Value;
                if (element.Key == "Default" && !string.IsNullOrEmpty(this.DefaultIcon) && this.icons.ContainsKey(this.DefaultIcon))
                {
                    this.icons[this.DefaultIcon] = element.Value;
                }
                else if (this.icons.ContainsKey(element.Key))
                {
                    this.icons[element.Key] = element.Value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the start point.
        /// </summary>
        /// <value>The start point.</value>
        public LmPoint StartPoint
        {
            get => this.startPoint;
            set
            {
                this.startPoint = value;
                this.doubles[StartPointPositionX] = value.X;
                this.doubles[StartPointPositionY] = value.Y;
            }
        }

        /// <summary>
        /// Gets or sets the end point.
        /// </summary>
        /// <value>The end point.</value>
        public LmPoint EndPoint
        {
            get => this.endPoint;
            set
            {
                this.endPoint = value;
                this.doubles[EndPointPositionX] = value.X;
                this.doubles[EndPointPositionY] = value.Y;
            }
        }

        /// <summary>
        /// Adds the intermediate point.
        /// </summary>
        /// <param name="point">The point.</param>
        public void AddIntermediatePoint(LmPoint point)
        {
            this.intermideatePoints.Add(point);
            var index = this.intermideatePoints.Count - 1;
            this.doubles[IntermediatePointPositionX + index] = point.X;
            this.doubles[IntermediatePointPositionY + index] = point.Y;
        }

        /// <summary>
        /// Gets the intermediate points.
        /// </summary>
        /// <value>The intermediate points.</value>
        public IEnumerable<LmPoint> IntermediatePoints => this.intermideatePoints.AsReadOnly();

        /// <summary>
        /// Gets dictionary containing XAML data for view.
        /// </summary>
        public Dictionary<string, string> Icons => this.icons;

        /// <summary>
        /// Gets a Dictionary mapping Port name to Port specific sub condition.
        /// </summary>
        public Dictionary<string, string> Conditions => this.conditions;

        /// <summary>
        /// Gets a Dictionary mapping Port name to Port specific sub description.
        /// </summary>
        public Dictionary<string, string> Descriptions => this.descriptions;

        /// <summary>
        /// Gets dictionary containing ports (name, X, Y) data.
        /// </summary>
        public Dictionary<string, List<NamedPoint>> PortsData => this.portsData;

        /// <summary>
        /// Gets the dictionary containing ids for sequence the icons are displayed in.
        /// </summary>
        public Dictionary<string, int> SequenceIds => this.sequenceIds;
        #endregion Properties

        #region Methods

        /// <summary>
        /// Assembles an ItemMsg given an LmGraphicalObject.
        /// Both dictionaries are assembled too.
        /// </summary>
        /// <returns>
        /// The assembled ItemMsg
        /// </returns>
        public ItemMsg AssembleItemMsg2()
        {
            var item = SimCentral.Server.LibraryManagement.Engineering.Visitors.GenerateItemMsgVisitor.GenerateItemMsg(this);

            if (this.ints.Count > 0)
            {
                item.Ints = new Dictionary<string, int>(this.ints);
            }

            if (this.doubles.Count > 0)
            {
                item.Doubles = new Dictionary<string, double>(this.doubles);
            }

            if (item.Strings == null)
            {
                item.Strings = new Dictionary<string, string>();
            }

            if (this.strings.Count > 0)
            {
                item.Strings = new Dictionary<string, string>(this.strings);
            }

            return item;
        }

        /// <summary>
        /// Copies this LmGraphicalObject's item for addition to a compound's palette.
        /// </summary>
        /// <param name="parent">The parent node.</param>
        /// <param name="newName">The new item's name.</param>
        /// <returns>
        /// The cloned ISimObject.
        /// </returns>
        public override ISimObject CopyItem(ISimObject parent, string newName)
        {
            return new LmGraphicalObject(parent, newName, this);
        }

        /// <summary>
        /// The AssemblePropertyItemMsg
        /// </summary>
        /// <param name="item">The item<see cref="ItemMsg"/></param>
        public void AssemblePropertyItemMsg(ItemMsg item)
        {
            if (item.Doubles == null)
            {
                item.Doubles = new Dictionary<string, double>();
            }

            foreach (var key in this.doubles.Keys)
            {
                var theValue = this.doubles[key];

                // Server side: Symbol's parameters (CreatedInGO:GD:Parameter1) are from graphical objects
                var theKey = string.Format(CultureInfo.InvariantCulture, "GD:{0}:{1}", this.Name, key);
                item.Doubles[theKey] = theValue;
            }
        }

        /// <summary>
        /// The CreateFromXml
        /// </summary>
        /// <param name="owner">The owner<see cref="ISimObject"/></param>
        /// <param name="element">The element<see cref="XElement"/></param>
        /// <returns>The <see cref="LmGraphicalObject"/></returns>
        public static LmGraphicalObject CreateFromXml(ISimObject owner, XElement element)
        {
            XNamespace ns = "http://ZaldeLin.Com/NextGenSim/Schema2.0.0";
            if ((string)element.Element(ns + "Icon") != null)
            {
                var obj = new LmGraphicalObject(owner, "Icons");
                LoadFromXmlVisitor.LoadFrom(obj, element);
                return obj;
            }

            return null;
        }

        /// <summary>
        /// Accepts the specified visitor.
        /// </summary>
        /// <param name="visitor">The visitor.</param>
        public override void Accept(ISimObjectBaseVisitor visitor)
        {
            base.Accept(visitor);
            this.VisitGraphicalObject(visitor as ILmSimObjectVisitor);
        }

        /// <summary>
        /// Visits the specified visitor.
        /// </summary>
        /// <param name="visitor">The visitor.</param>
        public void VisitGraphicalObject(ILmSimObjectVisitor visitor)
        {
            visitor.VisitGraphicalObject(this);
        }
        #endregion Methods

        #region Private Methods
        /// <summary>
        /// Loads the XML port.
        /// </summary>
        /// <param name="ns">The ns.</param>
        /// <param name="modelXElement">The model x element.</param>
        public void LoadFromXmlPort(XNamespace ns, XContainer modelXElement)
        {
            var xmlX = (string)modelXElement.Element(ns + "X");
            var xmlY = (string)modelXElement.Element(ns + "Y");
            var xmlX2 = (string)modelXElement.Element(ns + "X2");
            var xmlY2 = (string)modelXElement.Element(ns + "Y2");

            var xmlIsPointPort = modelXElement.Element(ns + "IsPointPort");

            if (xmlIsPointPort != null)
            {
                this.SetSValue("IsPointPort", (string)xmlIsPointPort);
            }

            this.SetPositionsData(xmlX, "X");
            this.SetPositionsData(xmlY, "Y");
            this.SetPositionsData(xmlX2, "X2");
            this.SetPositionsData(xmlY2, "Y2");
        }

        /// <summary>
        /// Determines whether [contains double] [the specified key].
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns/>
        public bool ContainsDouble(string key) => this.doubles.ContainsKey(key);

        /// <summary>
        /// Clean up any resources in use prior to delete.
        /// </summary>
        public override void PreDelete()
        {
            base.PreDelete();
            this.strings.Clear();
            this.doubles.Clear();
            this.ints.Clear();
            this.intermideatePoints.Clear();
            this.PrimaryKeyDictionary.RemoveItem(this);
        }

        /// <summary>
        /// Sets the position.
        /// </summary>
        /// <param name="xmlPosition">The XML position.</param>
        /// <param name="key">The key.</param>
        private void SetPositionsData(string xmlPosition, string key)
        {
            if (xmlPosition != null)
            {
                var value = double.Parse(xmlPosition, CultureInfo.InvariantCulture);
                this.SetDValue(key, value);
            }
        }

        /// <summary>
        /// Updates the Port Icon related data.
        /// </summary>
        /// <param name="dictionary">The string dictionary.</param>
        /// <returns>A value indicating whether the data is Icon Specific.</returns>
        private bool UpdateConditionalIconStrings(Dictionary<string, string> dictionary)
        {
            var key = dictionary.Keys.FirstOrDefault();
            if (key == null)
            {
                return false;
            }

            switch (key)
            {
                case "New":
                    this.AddNewIcon(dictionary);
                    return true;

                case "Rename":
                    this.UpdateName(dictionary);
                    return true;

                case "DefaultIcon":
                    this.DefaultIcon = dictionary[key];
                    return true;
            }

            var tokens = key.Split('.');
            return tokens.Length == 2 && ProcessTokenizedMessageOtherThanPort(dictionary, tokens, key);
        }

        private bool ProcessTokenizedMessageOtherThanPort(Dictionary<string, string> dictionary, string[] tokens, string key)
        {
            string keyIdentifier = tokens[1];
            switch (tokens[0])
            {
                case "Delete":
                    this.UpdateConditionalIconDeleteMsg(dictionary);
                    return true;

                case "Icon":
                    this.Icons[keyIdentifier] = dictionary[key];
                    return true;

                case "Condition":
                    // We will update the Port Condition Reference data only if Condition is modified.
                    var conditionName = dictionary[key];
                    this.conditions.TryGetValue(keyIdentifier, out var oldConditionName); // already added during creation
                    if (oldConditionName != conditionName)
                    {
                        if (!string.IsNullOrEmpty(oldConditionName) && ((ILmModelBase)Owner).ConditionDictionary.TryGetSimObject(oldConditionName, out var oldCondition))
                        {
                            oldCondition.RemoveReferencedBy(this.ObjectId);
                        }

                        if (!string.IsNullOrEmpty(conditionName) && ((ILmModelBase)Owner).ConditionDictionary.TryGetSimObject(conditionName, out var cond))
                        {
                            cond.AddReferencedBy(this.ObjectId, ReferenceByType.ModelIconPortCondition);
                        }

                        this.conditions[keyIdentifier] = conditionName;
                    }

                    return true;
                case "Description":
                    this.Descriptions[keyIdentifier] = dictionary[key];
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Updates the Icon Delete Msg.
        /// </summary>
        /// <param name="dictionary">The strings dictionary.</param>
        private void UpdateConditionalIconDeleteMsg(Dictionary<string, string> dictionary)
        {
            if (this.icons.Count == 1)
            {
                dictionary.Clear();
                return;
            }

            foreach (var msg in dictionary.Keys.ToArray())
            {
                var tokens = msg.Split('.');
                if (tokens.Length == 2)
                {
                    var iconName = tokens[1];
                    this.icons.Remove(iconName);
                    this.sequenceIds.Remove(iconName);
                    if (this.conditions.TryGetValue(iconName, out var oldConditionName) && !string.IsNullOrEmpty(oldConditionName) && ((ILmModelBase)Owner).ConditionDictionary.TryGetSimObject(oldConditionName, out var oldCondition))
                    {
                        oldCondition.RemoveReferencedBy(this.ObjectId);
                    }

                    this.conditions.Remove(iconName);
                    this.descriptions.Remove(iconName);
                    this.portsData.Remove(iconName);

                    // When the default icon is deleted, the first remaining icon becomes the default
                    if (iconName.Equals(this.DefaultIcon, StringComparison.OrdinalIgnoreCase))
                    {
                        this.DefaultIcon = this.Icons.First().Key;
                        dictionary["DefaultIcon"] = this.DefaultIcon;
                    }
                }
            }
        }

        /// <summary>
        /// Updates the Port Icon Integers data.
        /// </summary>
        /// <param name="dictionary">The dictionary.</param>
        /// <returns>
        /// A value indicating whether this is Port Icon operation message.
        /// </returns>
        private bool UpdateConditionalIconInts(Dictionary<string, int> dictionary)
        {
            var key = dictionary.Keys.FirstOrDefault();
            if (key == null)
            {
                return false;
            }

            if (key == "New")
            {
                if (this.SequenceIds.Count > 0)
                {
                    var maxId = this.SequenceIds.Max(s => s.Value);
                    var maxKey = this.SequenceIds.First(s => s.Value == maxId).Key;
                    dictionary.Add(string.Format(CultureInfo.InvariantCulture, "SequenceId.{0}", maxKey), maxId);
                }

                return true;
            }

            var tokens = key.Split('.');
            if (tokens.Length == 2)
            {
                var iconName = tokens[1];
                if (tokens[0] == "SequenceId")
                {
                    this.SequenceIds[iconName] = dictionary[key];
                }
            }

            return false;
        }

        /// <summary>
        /// Adds a new icon with a default drawing and default port data.
        /// </summary>
        /// <param name="dictionary">The dictionary.</param>
        private void AddNewIcon(Dictionary<string, string> dictionary)
        {
            var iconName = this.GetIconUniqueName();
            this.icons[iconName] =
                @"<?xml version=""1.0"" encoding=""UTF-8""?>
            <Viewbox xmlns=""http://schemas.microsoft.com/winfx/2006/xaml/presentation"" Stretch=""Uniform"">
            <Canvas Width=""100"" Height=""100"">
		            <Path StrokeThickness=""2.5"" Stroke=""#FF000000"" StrokeLineJoin=""Round"" StrokeStartLineCap=""Round"" StrokeEndLineCap=""Round"" Data=""m 10 15 c 0 -19 80 -20 80 0 0 22.6 0 44 0 70 0 20 -80 20 -80 0 0 -26 0 -47.6 0 -70 z"">
			            <Path.Fill>
				            <LinearGradientBrush MappingMode=""Absolute"" StartPoint=""302.354,-546.078"" EndPoint=""371.102,-546.078"">
					            <LinearGradientBrush.GradientStops>
						            <GradientStop Offset=""0.00"" Color=""#ff57585a""/>
						            <GradientStop Offset=""0.53"" Color=""#ffffffff""/>
						            <GradientStop Offset=""1.00"" Color=""#ff57585a""/>
					            </LinearGradientBrush.GradientStops>
					            <LinearGradientBrush.Transform>
						            <MatrixTransform Matrix=""1.000,0.000,-0.000,-1.000,-286.729,-485.000"" />
					            </LinearGradientBrush.Transform>
				            </LinearGradientBrush>
			            </Path.Fill>
		            </Path>
	            </Canvas>
            </Viewbox>";
            var maxSequenceId = this.SequenceIds.Count > 0 ? this.SequenceIds.Max(s => s.Value) : 0;
            this.SequenceIds[iconName] = maxSequenceId + 1;

            dictionary.Add(string.Format(CultureInfo.InvariantCulture, "Icon.{0}", iconName), this.icons[iconName]);

            // Add default port data for this icon.
            if (this.Owner is LmModelBase model)
            {
                this.portsData[iconName] = new List<NamedPoint>();
                foreach (var port in model.PortTemplateDictionary)
                {
                    this.portsData[iconName].Add(new NamedPoint { Name = port.Name });
                }
            }
        }

        /// <summary>
        /// Updates the Page level and Port data.
        /// </summary>
        /// <param name="dictionary">The Messages for Icon Rename option.</param>
        private void UpdateName(IReadOnlyDictionary<string, string> dictionary)
        {
            var tokens = dictionary["Rename"].Split('.');
            var iconName = tokens[0];
            var rename = tokens[1];

            if (this.icons.ContainsKey(rename))
            {
                throw new ArgumentException("Icon {0} has the same name as an existing Icon in the Model {1}"
                    .FormatWith(rename, this.Owner.Name));
            }

            var iconNameRule = DependencyContainer.ServiceProvider.GetService<INamingRuleFactory>(DependencyContainer.ServiceProvider.Instance)
                .GetEquationNameRule();
            RuleValidator.ValidateNameRule(iconNameRule, rename);
            var xamlData = this.icons[iconName];
            this.icons[rename] = xamlData;
            this.icons.Remove(iconName);

            var iconSequence = this.sequenceIds[iconName];
            this.sequenceIds[rename] = iconSequence;
            this.sequenceIds.Remove(iconName);

            if (this.conditions.TryGetValue(iconName, out var condition)) // conditions may be missing for copied icons
            {
                this.conditions[rename] = condition;
                this.conditions.Remove(iconName);
            }

            if (this.descriptions.TryGetValue(iconName, out var description))
            {
                this.descriptions[rename] = description;
                this.descriptions.Remove(iconName);
            }

            if (this.portsData.TryGetValue(iconName, out var ports))
            {
                this.portsData[rename] = ports;
                this.portsData.Remove(iconName);
            }

            if (!string.IsNullOrEmpty(iconName) && iconName.Equals(this.DefaultIcon, StringComparison.Ordinal))
            {
                this.DefaultIcon = rename;
            }
        }

        /// <summary>
        /// Gets the icon unique name for newly added icons from the designer (messages).
        /// </summary>
        /// <returns>Newly added icons unique name.</returns>
        private string GetIconUniqueName()
        {
            var i = 0;
            string result = null;
            do
            {
                i++;
                var name = "{0}{1}".FormatWith("Icon", i);
                if (!this.icons.ContainsKey(name))
                {
                    result = name;
                }
            } while (result == null);

            return result;
        }
        #endregion Private Methods

        #region Members from IGraphicalObject
        string IGraphicalObject.ErrorHistory => base.ErrorHistory;

        void IGraphicalObject.SetNeedsSolveAnalyzeForTopObject(bool solveRequired, bool analyzeRequired,
            bool validateFlowsheetEquationsRequired)
        {
            base.SetNeedsSolveAnalyzeForTopObject(solveRequired, analyzeRequired, validateFlowsheetEquationsRequired);
        }

        void IGraphicalObject.AddErrorMessage(string message) => base.AddErrorMessage(message);

        bool IGraphicalObject.StopIntegratingTopObject() => base.StopIntegratingTopObject();

        T IGraphicalObject.GetDescendent<T>(string path) => base.GetDescendent<T>(path);

        #endregion Members from IGraphicalObject
    }
}
