/*
 * Holds the drawing state of one item that belongs to another simulation object: position, size,
 * flip, fonts and colors, free-form string, int and double values, and per-icon data such as
 * icons, conditions, descriptions, sequence ids and port points. Incoming unit-of-work messages
 * enter through the ProcessDirtyItemMsg overrides. These first take out rename, icon and port keys
 * and store the rest, while the setters push each value through the static Marshaler onto the
 * MarshalKey properties and then raise a "GD:name:key" change on the owner. Outgoing edits go the
 * other way: the Generate methods pack dictionaries into ItemMsg and UnitOfWorkMsg objects that
 * ServerFactory.ClientDataAccess sends. A LocalClientId string stamped on style messages lets
 * echoed position updates be skipped.
 */
using Ixvoto.Utilities;
using Ixvoto.Utilities.NotificationObjects;
using Newtonsoft.Json;
using NextGenServices.Proxy.ISimSessionService;
using SimCentral.Client.DataServices.DataMarshaling;
using SimCentral.Client.DataServices.DataModel.Abstract;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Runtime;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.DataServices.DataModel
{
    /// <summary>
    /// Leans on its owner throughout: NotifyChange, the unit-of-work builders and the port handlers
    /// all read Owner, and the port handlers assert that it is a Model.
    /// </summary>
    public class GraphicalObject : SimObject, IGraphicalObject
    {
        public Dictionary<string, string> GraphicStylePair { get; } = new Dictionary<string, string>();
        /// <summary>
        /// Free-form string values keyed by message key; SetSValue and ProcessDirtyItemMsgStrings
        /// write here and GetSValue reads. PreDelete sets it to null, which is why it has a private
        /// setter.
        /// </summary>
        public Dictionary<string, string> Strings { get; private set; } = new Dictionary<string, string>();

        #region Properties

        /// <summary>
        /// Int counterpart of Strings, written by SetIValue and by ProcessDirtyItemMsgInts for keys
        /// that are not icon keys; PreDelete also sets it to null.
        /// </summary>
        public Dictionary<string, int> Ints { get; private set; } = new Dictionary<string, int>();
        /// <summary>
        /// Double values; SetDValue writes here only when the change exceeds its tolerance, and
        /// PreDelete sets it to null.
        /// </summary>
        public Dictionary<string, double> Doubles { get; private set; } = new Dictionary<string, double>();
        /// <summary>
        /// SetFlipStyles returns at once when this is false, so a derived type can override it to
        /// ignore FlipX and FlipY string keys.
        /// </summary>
        protected virtual bool AllowFlip => true;

        #endregion

        #region Fields

        private double offsetY;
        private double offsetX;
        private double rotationAngle;
        private double height;
        private double width;
        private string objectTextColor;
        /// <summary>
        /// Font fields start with fixed defaults, so an object that never receives FontSize,
        /// FontFamily, FontBold or FontItalic keys still reports these values.
        /// </summary>
        private string objectFontSize = "13";
        private string objectFontFamily = "Segoe UI";
        private string objectFontWeight = "Normal";
        private string objectFontStyle = "Normal";
        private string objectTextDecorations;
        private string defaultIcon;
        private string horizontalAlignment;
        private string verticalAlignment;
        private string margin;
        private string ownerFlowsheetId;
        private string offset;
        private string displacement;
        private double defaultWidth;
        private double defaultHeight;
        /// <summary>
        /// Flip factors start at 1; GetParsedFlipValue later turns an empty string into -1 and
        /// unparsable text into 0.
        /// </summary>
        private int flipX = 1;
        private int flipY = 1;
        private string obstacle;
        private string modelFillColor;
        private string modelBorderColor;
        private string modelBorderSize;
        private string modelBorderlineStyle;
        /// <summary>
        /// Maps a raw key to its cached "GD:Name:key" notification string so that NotifyChange
        /// formats it only once; RenamePostProcess clears it because each entry embeds the old
        /// Name.
        /// </summary>
        private readonly Dictionary<string, string> propCache = new Dictionary<string, string>();
        #endregion
        
        #region CTors
        public GraphicalObject(ISimObject owner, string name, string type)
            : base(owner, name, type)
        { }

        /// <summary>
        /// Uses the GraphicalObject member of ObjectType as the type string.
        /// </summary>
        public GraphicalObject(ISimObject owner, string name)
            : this(owner, name, ObjectType.GraphicalObject.ToString())
        { }

        public GraphicalObject(ISimObject owner, Messages.ItemMsg item, string type)
            : base(owner, item.Name, type, item)
        {
            AssertUtilities.IsNotNull(item);
        }

        public GraphicalObject(ISimObject owner, Messages.ItemMsg item): this(owner, item, ObjectType.GraphicalObject.ToString())
        {
            
        }

        /// <summary>
        /// Builds a style-change item for this object. It takes the identity fields from the
        /// object, copies in the given doubles and strings with their keys shaped by format, and
        /// then adds the local client id so that HasLocalClientId recognises the echo of this
        /// message. Either dictionary may be null; it is then skipped, and the item keeps an empty
        /// dictionary.
        /// </summary>
        public Messages.ItemMsg GenerateItemMsgForStyleChange(string format, IReadOnlyDictionary<string, double> graphicalDoubles, IReadOnlyDictionary<string, string> graphicalStrings)
        {
            Messages.ItemMsg item = new Messages.ItemMsg
            {
                ObjectId = ObjectId,
                Name = Name,
                ItemType = EOType,
                ModelType = FullModelType,
                ObjectRevision = ItemId,
                Doubles = new Dictionary<string, double>(),
                Strings = new Dictionary<string, string>(),
            };

            if (graphicalDoubles != null)
            {
                graphicalDoubles.AddWithKeyFormatting(item.Doubles, format);
            }

            if (graphicalStrings != null)
            {
                graphicalStrings.AddWithKeyFormatting(item.Strings, format);
            }

            // Dictionary.Add throws if the formatted strings already contain a LocalClientId key,
            // so callers must not pass one.
            item.Strings.Add("LocalClientId", ServerFactory.ClientDataModel.LocalClientId);

            return item;
        }

        protected override Messages.ItemMsg GenerateItemMsgForDelete()
        {
            var itemMsg = base.GenerateItemMsgForDelete();
            // Replaces the base message's strings entirely, leaving only the owner's name under
            // OwnerObjectName.
            itemMsg.Strings = new Dictionary<string, string> { { "OwnerObjectName", Owner.Name } };
            return itemMsg;
        }
        #endregion
        #region Interface Properties

        /// <summary>
        /// Wrapper for all properties defiend on this interface
        /// </summary>
        public ExtendedProperties Properties => new ExtendedProperties(this);

        #endregion
        #region Marshaling Keys

        /// <summary>
        /// Width and Height are the only virtual size properties here, so a derived type may
        /// replace how they are read or stored.
        /// </summary>
        [MarshalKey]
        public virtual double Width
        {
            get { return width; }
            set
            {
                SetProperty(ref width, value);
            }
        }

        [MarshalKey]
        public virtual double Height
        {
            get { return height; }
            set
            {
                SetProperty(ref height, value);
            }
        }

        /// <summary>
        /// The key given to MarshalKey differs from the property name here: a "Rotation" key is
        /// tied to RotateAngle, just as "X" and "Y" are tied to OffsetX and OffsetY below.
        /// </summary>
        [MarshalKey("Rotation")]
        public double RotateAngle
        {
            get { return rotationAngle; }
            set
            {
                SetProperty(ref rotationAngle, value);
            }
        }

        [MarshalKey("X")]
        public double OffsetX
        {
            get { return offsetX; }
            set
            {
                SetProperty(ref offsetX, value);
            }
        }

        [MarshalKey("Y")]
        public double OffsetY
        {
            get { return offsetY; }
            set
            {
                SetProperty(ref offsetY, value);
            }
        }

        [MarshalKey]
        public string OwnerFlowsheetId
        {
            get { return ownerFlowsheetId; }
            set
            {
                SetProperty(ref ownerFlowsheetId, value);
            }
        }

        [MarshalKey]
        public double DefaultWidth
        {
            get { return defaultWidth; }
            set
            {
                SetProperty(ref defaultWidth, value);
            }
        }

        [MarshalKey]
        public double DefaultHeight
        {
            get { return defaultHeight; }
            set
            {
                SetProperty(ref defaultHeight, value);
            }
        }

        [MarshalKey]
        public string Obstacle
        {
            get { return obstacle; }
            set
            {
                // SetProperty also receives "IsObstacle", the name of the computed property below
                // that depends on this field.
                SetProperty(ref obstacle, value, "IsObstacle");
            }
        }
        /// <summary>
        /// Treats a missing or empty value as an obstacle. Only the exact lowercase string "true"
        /// also counts, so "True" and "false" both give false.
        /// </summary>
        public bool IsObstacle => string.IsNullOrEmpty(obstacle) || obstacle == "true";
        #endregion Properties

        #region IGraphicalProperties Members

        // Model Fill Properties

        [MarshalKey]
        public string ModelFillColor
        {
            get { return modelFillColor; }
            set
            {
                SetProperty(ref modelFillColor, value);
            }
        }

        [MarshalKey]
        public string ModelBorderColor
        {
            get { return modelBorderColor; }
            set
            {
                SetProperty(ref modelBorderColor, value);
            }
        }

        [MarshalKey]
        public string ModelBorderSize
        {
            get { return modelBorderSize; }
            set
            {
                SetProperty(ref modelBorderSize, value);
            }
        }

        [MarshalKey]
        public string ModelBorderlineStyle
        {
            get { return modelBorderlineStyle; }
            set
            {
                SetProperty(ref modelBorderlineStyle, value);
            }
        }

        /// <summary>
        /// FlipX and FlipY carry no MarshalKey; SetFlipStyles sets them from string keys instead.
        /// </summary>
        public int FlipX
        {
            get { return flipX; }
            set { SetProperty(ref flipX, value); }
        }

        public int FlipY
        {
            get { return flipY; }
            set { SetProperty(ref flipY, value); }
        }

        [MarshalKey]
        public string ObjectTextColor
        {
            get { return objectTextColor; }
            set
            {
                SetProperty(ref objectTextColor, value);
            }
        }

        /// <summary>
        /// The font properties are stored as strings even where the key names suggest flags:
        /// FontBold, for example, is tied to ObjectFontWeight, whose default is "Normal".
        /// </summary>
        [MarshalKey("FontSize")]
        public string ObjectFontSize
        {
            get { return objectFontSize; }
            set
            {
                SetProperty(ref objectFontSize, value);
            }
        }

        [MarshalKey("FontFamily")]
        public string ObjectFontFamily
        {
            get { return objectFontFamily; }
            set
            {
                SetProperty(ref objectFontFamily, value);
            }
        }

        [MarshalKey("FontBold")]
        public string ObjectFontWeight
        {
            get { return objectFontWeight; }
            set
            {
                SetProperty(ref objectFontWeight, value);
            }
        }

        [MarshalKey("FontItalic")]
        public string ObjectFontStyle
        {
            get { return objectFontStyle; }
            set
            {
                SetProperty(ref objectFontStyle, value);
            }
        }

        [MarshalKey("Underline")]
        public string ObjectTextDecorations
        {
            get { return objectTextDecorations; }
            set
            {
                SetProperty(ref objectTextDecorations, value);
            }
        }

        [MarshalKey]
        public string HorizontalAlignment
        {
            get { return horizontalAlignment; }
            set
            {
                SetProperty(ref horizontalAlignment, value);
            }
        }

        [MarshalKey]
        public string VerticalAlignment
        {
            get { return verticalAlignment; }
            set
            {
                SetProperty(ref verticalAlignment, value);
            }
        }

        [MarshalKey]
        public string Margin
        {
            get { return margin; }
            set
            {
                SetProperty(ref margin, value);
            }
        }

        [MarshalKey]
        public string Offset
        {
            get { return offset; }
            set { SetProperty(ref offset, value); }
        }

        [MarshalKey]
        public string Displacement
        {
            get { return displacement; }
            set { SetProperty(ref displacement, value); }
        }

        #endregion
        #region IGraphicalObjectInfo Interface Members

        /// <summary>
        /// Sends the given strings as a label-property update for this object and returns true once
        /// the unit of work has been handed to ClientDataAccess. It returns false only when no
        /// client data model exists. The task returned by UpdateUnitOfWork is not awaited, so true
        /// does not mean the server accepted the change.
        /// </summary>
        public bool UpdateGraphicalProperties(IReadOnlyDictionary<string, string> graphicalStrings)
        {
            bool updated = false;
            if (ServerFactory.ClientDataModel != null)
            {
                var uow = GenerateUowForLabelPropertiesUpdate(graphicalStrings);

                if (uow != null)
                {
                    ServerFactory.ClientDataAccess.UpdateUnitOfWork(uow);
                    updated = true;
                }
            }

            return updated;
        }

        /// <summary>
        /// Virtual so that a derived type can send a different name in label updates; by default it
        /// is the object's own Name.
        /// </summary>
        protected internal virtual string GetItemName()
        {
            return Name;
        }

        /// <summary>
        /// Wraps one dirty item, carrying only the given strings, into a unit of work made by
        /// CreateUowMsg; unlike the style message, it adds no LocalClientId.
        /// </summary>
        private Messages.UnitOfWorkMsg GenerateUowForLabelPropertiesUpdate(IReadOnlyDictionary<string, string> graphicStrings)
        {
            var item = new Messages.ItemMsg
            {
                ObjectId = ObjectId,
                Name = GetItemName(),
                ItemType = EOType,
                ModelType = FullModelType,
                ObjectRevision = ItemId,
                Strings = DictionaryUtilities.ToDictionary(graphicStrings)
            };

            var uow = this.CreateUowMsg();
            uow.DirtyItems = new[] { item };

            return uow;
        }
        #endregion
        #region INamedObject Interface Members

        public override ISimObjectCollection OwnerCollection
        {
            // Always throws, so callers must not ask this type for an owner collection.
            get { throw new InvalidOperationException(); }
        }

        #endregion

        /// <summary>
        /// Names the Icons entry currently shown; when it is set through
        /// ShortCircuitGraphicsStringUpdate, that icon is also copied into Strings["Default"].
        /// </summary>
        public string DefaultIcon
        {
            get { return defaultIcon; }
            set { SetProperty(ref defaultIcon, value); }
        }

        //dictionaries
        public Dictionary<string, string> Icons { get; } = new Dictionary<string, string>();
        /// <summary>
        /// Conditions, Descriptions, SequenceIds, Icons and PortsData are keyed by icon name.
        /// UpdateName moves entries across all of them on a rename, and
        /// UpdateConditionalIconDeleteMsg removes them together.
        /// </summary>
        public Dictionary<string, string> Conditions { get; } = new Dictionary<string, string>();
        public Dictionary<string, string> Descriptions { get; } = new Dictionary<string, string>();
        /// <summary>
        /// Port points per icon name. Each list holds NamedPoint entries matched by name ignoring
        /// case, and GetNamedPoint creates missing lists and points on demand.
        /// </summary>
        public Dictionary<string, List<NamedPoint>> PortsData { get; } = new Dictionary<string, List<NamedPoint>>();
        /// <summary>
        /// Maps the ClientID from a Rename message to the icon's new name.
        /// </summary>
        public Dictionary<string, string> UniqueIdToIconsNameMap { get; } = new Dictionary<string, string>();
        public Dictionary<string, int> SequenceIds { get; } = new Dictionary<string, int>();

        /// <summary>
        /// One marshaler built from this type and shared by every instance; SetSValue and SetDValue
        /// use it to push a single key onto the matching MarshalKey property.
        /// </summary>
        private static readonly Marshaler Marshaler = new Marshaler(typeof(GraphicalObject));

        /// <summary>
        /// Returns null for a missing key; GetIValue and GetDValue likewise return 0 for a missing
        /// key, so a stored zero and an absent key look the same.
        /// </summary>
        public string GetSValue(string key)
        {
            AssertUtilities.IsNotNull(key);
            string val;
            Strings.TryGetValue(key, out val);
            return val;
        }

        public int GetIValue(string key)
        {
            AssertUtilities.IsNotNull(key);
            int val;
            Ints.TryGetValue(key, out val);
            return val;
        }

        /// <summary>
        /// Stores and notifies only when the key is new or the value differs. Unlike SetSValue and
        /// SetDValue, it does not run the marshaler, so no property is updated from an int key.
        /// </summary>
        public void SetIValue(string key, int value)
        {
            int existingValue;

            if (!Ints.TryGetValue(key, out existingValue) || existingValue != value)
            {
                Ints[key] = value;
                NotifyChange(key);
            }
        }

        /// <summary>
        /// Runs only for a new key or a changed value, and then works in order. It stores the raw
        /// string, lets the marshaler copy it onto any property tied to that key, raises
        /// label-style and flip updates, and finally tells the owner. Because the value is stored
        /// first, handlers reacting to the later events already see it in Strings.
        /// </summary>
        public virtual void SetSValue(string key, string value)
        {
            string existingValue;

            if (!Strings.TryGetValue(key, out existingValue) || existingValue != value)
            {
                Strings[key] = value;
                Marshaler.UnmarshalKeyedProperties(new Dictionary<string, string>{{key, value}}, this);
                SetLabelStyles(key);
                SetFlipStyles(key, value);
                NotifyChange(key);
            }
        }

        public void SetFlipStyles(string key, string value)
        {
            if(!AllowFlip)
                return;

            // Only the FlipX and FlipY keys matter; any other key falls through the switch
            // untouched.
            switch (key)
            {
                case "FlipX":
                    FlipX = GetParsedFlipValue(value);
                    break;
                case "FlipY":
                    FlipY = GetParsedFlipValue(value);
                    break;
            }
        }

        /// <summary>
        /// An empty string gives -1, and digits give their value. Null or text that is not an int
        /// gives 0, because TryParse leaves flip at 0. For example, "" gives -1, "1" gives 1 and
        /// "x" gives 0.
        /// </summary>
        static int GetParsedFlipValue(string value)
        {
            if (value != null && value.Length == 0)
            {
                return -1;
            }

            int.TryParse(value, out var flip);
            return flip;
        }

        public virtual void SetDValue(string key, double value)
        {
            double existingValue;

            // Treats differences up to 0.00001 as no change. With 1.0 stored, 1.000005 is ignored,
            // while 1.00002 is stored and notified.
            if (!Doubles.TryGetValue(key, out existingValue) || Math.Abs(existingValue - value) > 0.00001)
            {
                Doubles[key] = value;
                Marshaler.UnmarshalKeyedProperties(new Dictionary<string, double> { { key, value } }, this);
                NotifyChange(key);
            }
        }

        /// <summary>
        /// Raises PropertyChanged on this object itself, not on the owner, for the label toggles
        /// and Text.
        /// </summary>
        private void SetLabelStyles(string key)
        {
            switch (key)
            {
                case "IsUnitsHidden":
                case "ShowDescription":
                case "IsNameHidden":
                case "ShowSpecification":
                case "IsFormulaHidden":
                case "Text":
                    OnPropertyChanged(key);
                    break;
            }
        }

        /// <summary>
        /// Clears the cached notification names before the base rename runs, so that no cached name
        /// keeps the old Name.
        /// </summary>
        public override void RenamePostProcess(string oldName, string newName)
        {
            propCache.Clear();
            base.RenamePostProcess(oldName, newName);
        }

        /// <summary>
        /// Tells the owner that a value changed, using "GD:Name:key" for plain keys. For Name "A1"
        /// and key "Width", the owner sees "GD:A1:Width", while a key that already contains "GD:"
        /// is passed on as it is. Nothing happens when there is no owner.
        /// </summary>
        protected virtual void NotifyChange(string key)
        {
            if (Owner != null)
            {
                if (!key.Contains("GD:"))
                {
                    if (!propCache.TryGetValue(key, out var str))
                    {
                        str = StringUtilities.FormatWith("GD:{0}:{1}", Name, key);
                        propCache[key] = str;
                    }
                    Owner.OnPropertyChanged(str);
                }
                else
                {
                    Owner.OnPropertyChanged(key);
                }
            }
        }

        public double GetDValue(string key)
        {
            AssertUtilities.IsNotNull(key);
            double val;
            Doubles.TryGetValue(key, out val);
            return val;
        }

        /// <summary>
        /// For each removed item that names a port, deletes the matching point from every icon's
        /// list. Only the lists change, not PortsData itself, so iterating over its keys stays
        /// valid.
        /// </summary>
        public override void ProcessUnitOfWorkRemovedItems(Messages.ItemMsg[] items)
        {
            foreach (var item in items)
            {
                string portName;
                if (item.Strings != null && item.Strings.TryGetValue("Port", out portName))
                {
                    foreach (var key in PortsData.Keys)
                    {
                        var namedPoints = PortsData[key];
                        // FindNamedPoint looks the key up again in PortsData; it cannot miss here
                        // because the key comes from PortsData's own keys.
                        var found = FindNamedPoint(key, portName);
                        if (found != null)
                        {
                            namedPoints.Remove(found);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Every bool key is offered to the port handler. Only four-part keys ending in IsPointPort
        /// take effect, and bools are not stored in any dictionary here.
        /// </summary>
        public override void ProcessDirtyItemMsgBooleans(Messages.ItemMsg itemMsg)
        {
            var boolDictionary = itemMsg.Bools;
            AssertUtilities.IsNotNull(boolDictionary);

            foreach (var kvp in boolDictionary)
            {
                ProcessPortMessage(kvp.Key, kvp.Value);
            }
        }

        /// <summary>
        /// Port position keys are applied to port points and not stored. The rest go through the
        /// overload that ignores X, Y, X2 and Y2 values echoed from this client.
        /// </summary>
        public override void ProcessDirtyItemMsgDoubles(Messages.ItemMsg itemMsg)
        {
            var doubleDictionary = itemMsg.Doubles;
            AssertUtilities.IsNotNull(doubleDictionary);

            foreach (var kvp in doubleDictionary)
            {
                var key = kvp.Key;
                var dValue = kvp.Value;

                // Any key of four dot-separated parts is consumed here, even when its last part is
                // not X, Y, X2 or Y2, so such a key never reaches Doubles.
                if (!ProcessPortMessage(key, dValue))
                {
                    SetDValue(itemMsg, key, dValue);
                }
            }
        }

        /// <summary>
        /// Calls the base first, then either handles a new-icon message on its own or walks the
        /// ints. When "New" is present, only the SequenceId. entry is stored and the other ints are
        /// not copied. Otherwise, icon-prefixed keys update their icon data and the rest are
        /// written to Ints directly, without NotifyChange, unlike SetIValue.
        /// </summary>
        public override void ProcessDirtyItemMsgInts(Messages.ItemMsg itemMsg)
        {
            base.ProcessDirtyItemMsgInts(itemMsg);

            var intDictionary = itemMsg.Ints;
            AssertUtilities.IsNotNull(intDictionary);

            if (ProcessNewIconIntMsg(intDictionary))
            {
                return;
            }

            foreach (var kvp in intDictionary)
            {
                var key = kvp.Key;

                if (ProcessConditionalIconIntMsg(key, intDictionary))
                {
                    continue;
                }

                var intValue = kvp.Value;

                Ints[key] = intValue;
            }
        }

        /// <summary>
        /// Lets a derived type run only the base string handling, bypassing the icon and port
        /// processing of the override below.
        /// </summary>
        protected void ProcessDirtyItemMsgStringsWithPropagationToBase(Messages.ItemMsg itemMsg)
        {
            base.ProcessDirtyItemMsgStrings(itemMsg);
        }

        /// <summary>
        /// Order matters here. A Port plus NewName pair renames port points and ends processing.
        /// The base handler runs only when the dictionary has no Rename key. Each entry is then
        /// either consumed by the icon and port checks or stored in Strings and announced to the
        /// owner.
        /// </summary>
        public override void ProcessDirtyItemMsgStrings(Messages.ItemMsg itemMsg)
        {
            var stringDictionary = itemMsg.Strings;
            AssertUtilities.IsNotNull(stringDictionary);

            // process rename as early as possible to get rid of orphan ports in the saved project file
            if (RenamePort(itemMsg.Strings))
            {
                return;
            }
            
            // This amounts to a check for a Rename key, since FirstOrDefault yields null only when
            // no key matches.
            if (stringDictionary.Keys.FirstOrDefault(k => k == "Rename") == null)
            {
                base.ProcessDirtyItemMsgStrings(itemMsg);
            }

            foreach (var kvp in stringDictionary)
            {
                string key = kvp.Key;
                string value = kvp.Value;

                if (ShortCircuitGraphicsStringUpdate(key, value, stringDictionary))
                {
                    continue;
                }

                Strings[key] = value;
                // A "GD:Name:key" style key is announced by its third part, and a plain key is
                // announced as it is; NotifyChange then adds the prefix.
                var actualPropertyName = GetActualPropertyName(key);
                NotifyChange(actualPropertyName);
                // The Default icon is pushed to a container owner and copied into whichever Icons
                // entry is current.
                if (key == "Default")
                {
                    ParseGraphicalContainer(value);

                    // if having 2 flavours of icons
                    // update current icon with the new one
                    if (Icons.ContainsKey(key) &&
                        DefaultIcon == "Default")
                    {
                        Icons[key] = kvp.Value;
                        OnPropertyChanged($"Icon.{key}");
                    }
                    if (!String.IsNullOrEmpty(DefaultIcon) && Icons.ContainsKey(DefaultIcon))
                    {
                        Icons[DefaultIcon] = kvp.Value;
                        OnPropertyChanged($"Icon.{DefaultIcon}");
                    }
                }
            }
        }

        /// <summary>
        /// Returns true when the entry has been fully handled and must not be stored in Strings.
        /// This covers icon keys, port orientation keys, and DefaultIcon, which also refreshes the
        /// shown icon.
        /// </summary>
        bool ShortCircuitGraphicsStringUpdate(string key, string value, Dictionary<string, string> dict)
        {
            if (ProcessConditionalIconStringMsg(key, dict) || ProcessPortMessage(key, value))
                return true;

            if (key == "DefaultIcon")
            {
                DefaultIcon = value;
                UpdateDefaultIcon();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Matches keys by ordinal prefix; callers treat a matching key as handled even if its
        /// suffix is empty or unknown.
        /// </summary>
        private static bool ParseIsConditionalIconMsg(string key)
        {
            return key.StartsWith("Icon.", StringComparison.Ordinal) ||
                   key.StartsWith("SequenceId.", StringComparison.Ordinal) ||
                   key.StartsWith("Condition.", StringComparison.Ordinal) ||
                   key.StartsWith("Description.", StringComparison.Ordinal) ||
                   key.StartsWith("Delete.", StringComparison.Ordinal);
        }

        /// <summary>
        /// In each icon's list, renames the first port whose name matches Port, ignoring case. It
        /// returns true whenever both Port and NewName are present, even if no port matched, and
        /// the caller then skips the rest of the message.
        /// </summary>
        bool RenamePort(IReadOnlyDictionary<string, string> strDictionary)
        {
            string returnPortValue;
            string newName;

            if (!strDictionary.TryGetValue("Port", out returnPortValue) ||
                !strDictionary.TryGetValue("NewName", out newName))
            {
                return false;
            }

            foreach (var key in PortsData.Keys)
            {
                var point = PortsData[key].FirstOrDefault(p => string.Equals(p.Name, returnPortValue, StringComparison.OrdinalIgnoreCase));
                if (point != null)
                {
                    point.Name = newName;
                }
            }
            return true;
        }

        /// <summary>
        /// Copies the icon named by DefaultIcon into Strings["Default"], notifies the owner and
        /// updates a container owner; a blank or unknown DefaultIcon changes nothing.
        /// </summary>
        void UpdateDefaultIcon()
        {
            if (!String.IsNullOrEmpty(DefaultIcon) && Icons.TryGetValue(DefaultIcon, out var icon))
            {
                Strings["Default"] = icon;
                NotifyChange("Default");
                ParseGraphicalContainer(icon);
            }
        }

        /// <summary>
        /// A Rename key moves icon data to the new name. If the dictionary holds New, every key in
        /// it is consumed by the new-icon path. Otherwise, prefixed keys are split at dots, so
        /// "Icon.Open" is stored under Icons["Open"].
        /// </summary>
        bool ProcessConditionalIconStringMsg(string key, Dictionary<string, string> dict)
        {
            // order of processing is significant. Rename is the first message in the collection and New is the last.

            if (key == "Rename")
            {
                UpdateName(dict);
                return true;
            }

            // ProcessNewIconStringMsg tests the whole dictionary, so for a message that contains
            // New it runs again for each key and rebuilds the same entries each time.
            if (ProcessNewIconStringMsg(dict))
            {
                return true;
            }

            var processed = ParseIsConditionalIconMsg(key);
            if (processed)
            {
                // Only the first two parts are used, so "Condition.Open.x" is still stored under
                // Conditions["Open"]. SequenceId keys reach here in string form but are stored
                // only by the int path.
                var split = key.Split('.');

                if (split.Length > 1)
                {
                    var firstPart = split[0];
                    var partTwo = split[1];
                    if (firstPart == "Icon")
                    {
                        Icons[partTwo] = dict[key];
                    }
                    else if (firstPart == "Condition")
                    {
                        Conditions[partTwo] = dict[key];
                    }
                    else if (firstPart == "Description")
                    {
                        Descriptions[partTwo] = dict[key];
                    }
                    else if (firstPart == "Delete")
                    {
                        UpdateConditionalIconDeleteMsg(key);
                    }
                    // Raised on this object with the raw key for every prefixed key that has a
                    // suffix, Delete included.
                    OnPropertyChanged(key);
                }
            }

            return processed;
        }

        /// <summary>
        /// Int counterpart: only SequenceId keys are stored, but all prefixed keys are reported as
        /// handled so that the caller keeps them out of Ints.
        /// </summary>
        bool ProcessConditionalIconIntMsg(string key, Dictionary<string, int> dict)
        {
            var processed = ParseIsConditionalIconMsg(key);
            if (processed)
            {
                var split = key.Split('.');

                if (split.Length > 1)
                {
                    var firstPart = split[0];
                    var partTwo = split[1];
                    if (firstPart == "SequenceId")
                    {
                        SequenceIds[partTwo] = dict[key];
                    }
                    OnPropertyChanged(key);
                }
            }

            return processed;
        }

        /// <summary>
        /// Needs an Icon. key in the same dictionary, because First throws without one. The new
        /// icon's port list is seeded with one point per port declared on a Model owner, so later
        /// port messages find entries to update.
        /// </summary>
        bool ProcessNewIconStringMsg(Dictionary<string, string> dict)
        {
            var hasNewIconMsg = dict.ContainsKey("New");
            if (hasNewIconMsg)
            {
                // store the new icon and make sure that the ports are cached properly for the new icon
                var key = dict.Keys.First(k => k.StartsWith("Icon.", StringComparison.Ordinal));
                string objKey = key.Split('.')[1];
                Icons[objKey] = dict[key];

                // create port data entry for the new icon
                if (Owner is Model model)
                {
                    // Replaces any existing list for this icon name, so earlier points under that
                    // name are dropped.
                    PortsData[objKey] = new List<NamedPoint>();

                    foreach (IPortDeclaration portDeclaration in model.PortDeclarations)
                    {
                        PortsData[objKey].Add(new NamedPoint {Name = portDeclaration.Name});
                    }
                }
                OnPropertyChanged("New");
            }

            return hasNewIconMsg;
        }

        /// <summary>
        /// Stores the SequenceId. entry of a new-icon int message; like the string path, it
        /// requires that key to exist.
        /// </summary>
        bool ProcessNewIconIntMsg(Dictionary<string, int> dict)
        {
            var hasNewIconMsg = dict.ContainsKey("New");
            if (hasNewIconMsg)
            {
                var key = dict.Keys.First(k => k.StartsWith("SequenceId.", StringComparison.Ordinal));
                var objKey = key.Split('.')[1];

                SequenceIds[objKey] = dict[key];
            }

            return hasNewIconMsg;
        }

        /// <summary>
        /// Sets IsPointPort on the port point and copies it onto the Model owner's port declaration
        /// of the same name, ignoring case, then raises that declaration's change.
        /// </summary>
        void ProcessPortMessage(string key, bool isPointPort)
        {
            var namedPoint = GetNamedPoint(key, out var namedPointAttribute);
            if (namedPoint != null && namedPointAttribute == "IsPointPort")
            {
                namedPoint.IsPointPort = isPointPort;

                var model = Owner as Model;
                AssertUtilities.IsNotNull(model);
                
                var foundPortDeclaration = model.PortDeclarations.FirstOrDefault(pc =>
                    pc.Name.Equals(namedPoint.Name, StringComparison.OrdinalIgnoreCase));

                if (foundPortDeclaration != null)
                {
                    foundPortDeclaration.IsPointPort = isPointPort;
                    foundPortDeclaration.OnPropertyChanged("IsPointPort");
                }
            }
        }

        /// <summary>
        /// Returns false only for keys that are not four parts long. For any other key, the point
        /// exists afterwards, and an unknown attribute leaves it unchanged.
        /// </summary>
        bool ProcessPortMessage(string key, double positionValue)
        {
            var foundPoint = GetNamedPoint(key, out var namedPointAttribute);
            if (foundPoint == null)
            {
                return false;
            }

            switch (namedPointAttribute)
            {
                    case "X":
                        foundPoint.X = positionValue;
                        break;
                    case "Y":
                        foundPoint.Y = positionValue;
                        break;
                    case "X2":
                        foundPoint.X2 = positionValue;
                        break;
                    case "Y2":
                        foundPoint.Y2 = positionValue;
                        break;
            }

            return true;
        }

        /// <summary>
        /// Unlike the double overload, this returns false for attributes other than Orientation, so
        /// such strings are stored normally, although GetNamedPoint has already created the point.
        /// The orientation is copied onto the matching port declaration, as with IsPointPort.
        /// </summary>
        bool ProcessPortMessage(string key, string orientation)
        {
            var foundPoint = GetNamedPoint(key, out var namedPointAttribute);
            if (foundPoint == null || namedPointAttribute != "Orientation")
            {
                return false;
            }

            foundPoint.Orientation = orientation;

            var model = Owner as Model;
            AssertUtilities.IsNotNull(model);

            var foundPortDeclaration = model.PortDeclarations.FirstOrDefault(pc =>
                pc.Name.Equals(foundPoint.Name, StringComparison.OrdinalIgnoreCase));
            if (foundPortDeclaration != null)
            {
                foundPortDeclaration.Orientation = orientation;
                foundPortDeclaration.OnPropertyChanged("Orientation");
            }

            return true;
        }

        /// <summary>
        /// Parses keys of exactly four dot-separated parts as prefix.icon.port.attribute, ignoring
        /// the prefix. For example, "Port.Default.In1.X" yields icon "Default", port "In1" and
        /// attribute "X". Missing icon lists and ports are created, so a lookup also registers
        /// them; any other shape returns null with an empty attribute.
        /// </summary>
        NamedPoint GetNamedPoint(string key, out string namedPointAttribute)
        {
            var split = key.Split('.');
            var splitMatch = split.Length == 4;

            namedPointAttribute = string.Empty;
            NamedPoint foundPoint = null;

            if (splitMatch)
            {
                var iconName = split[1];
                var portName = split[2];
                namedPointAttribute = split[3];

                // create entry for this icon if it doesn't exist yet
                if (!PortsData.ContainsKey(iconName))
                    PortsData[iconName] = new List<NamedPoint>();

                foundPoint = FindNamedPoint(iconName, portName);
                if (foundPoint == null)
                {
                    foundPoint = new NamedPoint { Name = portName };
                    PortsData[iconName].Add(foundPoint);
                }
            }

            return foundPoint;
        }

        NamedPoint FindNamedPoint(string iconKey, string portKey)
        {
            // Needs iconKey to be present, because the dictionary indexer throws
            // KeyNotFoundException otherwise; GetNamedPoint avoids this by creating the list
            // first.
            return PortsData[iconKey].FirstOrDefault(p => string.Equals(p.Name, portKey, StringComparison.OrdinalIgnoreCase));
        }

        void UpdateName(IReadOnlyDictionary<string, string> dictionary)
        {
            // order of processing is significant
            // rename message is passed first so that we know which icon we need to update
            // when the rest of the messages arrive
            var split = dictionary["Rename"].Split('.');
            // The Rename value is read as "old.new", so "Open.Closed" moves Open's data to Closed,
            // and any parts after the second are ignored. The same message must also carry
            // ClientID.
            var oldName = split[0];
            var newName = split[1];
            var uniqueId = dictionary["ClientID"];

            // Nothing moves unless the old name is in Icons; the other dictionaries move only the
            // entries they actually hold.
            if (Icons.TryGetValue(oldName, out var icon))
            {
                // swap out entries
                Icons[newName] = icon;
                Icons.Remove(oldName);

                string conditionStr;

                if (Conditions.TryGetValue(oldName, out conditionStr))
                {
                    Conditions[newName] = conditionStr;
                    Conditions.Remove(oldName);
                }

                string description;

                if (Descriptions.TryGetValue(oldName, out description))
                {
                    Descriptions[newName] = description;
                    Descriptions.Remove(oldName);
                }

                List<NamedPoint> ports;

                if (PortsData.TryGetValue(oldName, out ports))
                {
                    PortsData[newName] = ports;
                    PortsData.Remove(oldName);
                }

                int sequenceId;
                if (SequenceIds.TryGetValue(oldName, out sequenceId))
                {
                    SequenceIds[newName] = sequenceId;
                    SequenceIds.Remove(oldName);
                }

                // Writes the field directly, bypassing the DefaultIcon setter, so no change
                // notification is raised for it.
                if (defaultIcon == oldName)
                {
                    defaultIcon = newName;
                }

                UniqueIdToIconsNameMap[uniqueId] = newName;
                OnPropertyChanged("UniqueIdMap");
            }
        }

        /// <summary>
        /// Handles "Delete.name" keys by removing that icon's entries from every per-icon
        /// dictionary, and Remove ignores names that are absent. Keys with more dots are left
        /// alone.
        /// </summary>
        void UpdateConditionalIconDeleteMsg(string key)
        {
            var split = key.Split('.');
            if (split.Length == 2)
            {
                var name = split[1];
                Icons.Remove(name);
                SequenceIds.Remove(name);
                Conditions.Remove(name);
                Descriptions.Remove(name);
                PortsData.Remove(name);
            }
        }

        /// <summary>
        /// Only a GraphicalContainer owner takes the value, and both of its icon properties receive
        /// the same string.
        /// </summary>
        private void ParseGraphicalContainer(string value)
        {
            if (Owner is GraphicalContainer graphicalContainer)
            {
                graphicalContainer.CanvasIcons = value;
                graphicalContainer.SimManagerIcons = value;
            }
        }

        /// <summary>
        /// Returns a completed task when there is nothing to send, so callers can await in either
        /// case.
        /// </summary>
        public virtual Task UpdateGraphicalObject(IReadOnlyDictionary<string, string> stringData, IReadOnlyDictionary<string, int> intData, IReadOnlyDictionary<string, double> doubleData)
        {
            var updInfo = GenerateUowForGraphicalObject(stringData, intData, doubleData);
            return updInfo != null ? ServerFactory.ClientDataAccess.UpdateUnitOfWork(updInfo) : Task.CompletedTask;
        }

        /// <summary>
        /// Unlike the style-change builder, a null dictionary leaves Strings or Doubles unset on
        /// the item, no key formatting is applied, and no LocalClientId is added.
        /// </summary>
        public Messages.ItemMsg GenerateItemMsgForConfigurationChange(IReadOnlyDictionary<string, string> itemMsgStrings, IReadOnlyDictionary<string, double> itemMsgDoubles)
        {
            Messages.ItemMsg item = new Messages.ItemMsg
            {
                ObjectId = ObjectId,
                Name = Name,
                ItemType = EOType,
                ModelType = FullModelType,
                ObjectRevision = ItemId,
            };

            if (itemMsgStrings != null)
            {
                item.Strings = DictionaryUtilities.ToDictionary(itemMsgStrings);
            }

            if (itemMsgDoubles != null)
            {
                item.Doubles = DictionaryUtilities.ToDictionary(itemMsgDoubles);
            }

            return item;
        }

        /// <summary>
        /// Builds a unit of work with one dirty item only when at least one of the three
        /// dictionaries has entries; when all are null or empty, it returns null. The item always
        /// uses the GraphicalObject type string, while the envelope takes its namespace, ids, type
        /// and message id from the owner, plus the given name key.
        /// </summary>
        internal Messages.UnitOfWorkMsg GenerateUowForGraphicalObjectOverrideName(string ownerName, IReadOnlyDictionary<string, string> stringData, IReadOnlyDictionary<string, int> intData, IReadOnlyDictionary<string, double> doubleData)
        {
            Messages.UnitOfWorkMsg uow = null;
            var createDirtyItemMsg = 0;

            var item = new Messages.ItemMsg
            {
                ObjectId = ObjectId,
                ItemType = ObjectType.GraphicalObject.ToString(),
                Name = Name,
                ObjectRevision = ItemId,
            };

            if (stringData != null && stringData.Count > 0)
            {
                item.Strings = DictionaryUtilities.ToDictionary(stringData);
                createDirtyItemMsg++;
            }

            if (intData != null && intData.Count > 0)
            {
                item.Ints = DictionaryUtilities.ToDictionary(intData);
                createDirtyItemMsg++;
            }

            if (doubleData != null && doubleData.Count > 0)
            {
                item.Doubles = DictionaryUtilities.ToDictionary(doubleData);
                createDirtyItemMsg++;
            }

            if (createDirtyItemMsg > 0)
            {
                uow = new Messages.UnitOfWorkMsg
                {
                    Namespace = Owner.PrimaryKeyInfo.Namespace,
                    TopObjectId = Owner.TopObjectId,
                    ObjectId = Owner.ObjectId,
                    NameKey = ownerName,
                    ItemType = Owner.EOType,
                    MessageId = Owner.UnitOfWorkId,
                    DirtyItems = new[] { item }
                };
            }

            return uow;
        }

        internal Messages.UnitOfWorkMsg GenerateUowForGraphicalObject(IReadOnlyDictionary<string, string> stringData, IReadOnlyDictionary<string, int> intData, IReadOnlyDictionary<string, double> doubleData)
        {
            // Uses the owner's original key as the name key.
            return GenerateUowForGraphicalObjectOverrideName(Owner.PrimaryKeyInfo.OriginalKey, stringData, intData, doubleData);
        }

        /// <summary>
        /// For "GD:A1:Width" this returns "Width", the third colon-separated part; keys without a
        /// colon are returned unchanged.
        /// </summary>
        static string GetActualPropertyName(string key)
        {
            if (StringUtilities.Contains(key, ':'))
            {
                return key.Split(':')[2];
            }

            return key;
        }

        /// <summary>
        /// Must be the last use of the value dictionaries. Afterwards Strings, Ints and Doubles are
        /// null, so the getters and setters that use them cannot run.
        /// </summary>
        public virtual void PreDelete()
        {
            //Clear up the collections during cleanup process
            if (Strings != null)
            {
                Strings.Clear();
                Strings = null;
            }

            if(Ints != null)
            {
                Ints.Clear();
                Ints = null;
            }
            if(Doubles != null)
            {
                Doubles.Clear();
                Doubles = null;
            }
        }

        /// <summary>
        /// Prevent Graphics update from local SimCentral client.
        /// </summary>
        public void SetDValue(Messages.ItemMsg itemMsg, string objectKey, double value)
        {
            // Only position keys echoed from this client are dropped; every other key still goes
            // through SetDValue.
            if (!IsPositionChangedLocally(itemMsg, objectKey))
                SetDValue(objectKey, value);
        }

        /// <summary>
        /// Detect if the message is updated from local SimCentral client and position field has been changed.
        /// Check clientId so that we can prevent the objects resetting its position after the local user dragged it.
        /// </summary>
        /// <param name="objectKey">X/Y/X2/Y2</param>
        public static bool IsPositionChangedLocally(Messages.ItemMsg itemMsg, string objectKey = "X")
        {
            // Both conditions must hold. For example, an X key from a message stamped with this
            // client's id returns true, while a Width key from the same message returns false.
            return HasLocalClientId(itemMsg) && (objectKey == "X" || objectKey == "Y" || objectKey == "X2" || objectKey == "Y2");
        }

        public static bool HasLocalClientId(Messages.ItemMsg itemMsg)
        {
            // SimCentral client sets this clientId when updating item object position on a flowsheet,
            // making CLB skip the unit of work sent from server when updating its position.
            var clientId = itemMsg.Strings != null && itemMsg.Strings.TryGetValue("LocalClientId", out var clientIdValue) ? clientIdValue : string.Empty;
            // A blank local id never matches. A message without LocalClientId is compared against
            // an empty string, so it cannot match a non-blank id, and the comparison is ordinal
            // and case-sensitive.
            return !string.IsNullOrWhiteSpace(ServerFactory.ClientDataModel.LocalClientId) && ServerFactory.ClientDataModel.LocalClientId.Equals(clientId, StringComparison.Ordinal);
        }
    }
}
