/*
 * Describes one field of a fluid type's editor: where it sits, which control shows it, its units,
 * and its current value or lists. Every marshal-keyed property is filled from item messages:
 * comma-joined strings are split into lists, integers are cast to enums, and three numeric keys
 * feed the single NumericValue. LoadUomList must run after UomClass is set in order to fill
 * UomList and BaseUnit. The owner must be a fluid type, whose three display collections
 * OwnerCollection searches to find where this item belongs.
 */
using System.Collections.Generic;
using System.Linq;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Utilities;
using JetBrains.Annotations;
using NextGenServices.Proxy.ISimSessionService;
using SimCentral.Client.DataServices.DataMarshaling;
using SimCentral.Client.DataServices.Interfaces;
using static SimCentral.Client.DataServices.Interfaces.FluidDefinition;

namespace SimCentral.Client.DataServices.DataModel
{
    public class FluidDisplayItem : SimObject, IFluidDisplayItem
    {
        private string section;
        private ControlType control;
        private string varName;
        private string bank;
        private string label;
        private bool indent;
        private string tooltip;
        private string uomClass;
        /// <summary>
        /// Starts empty but becomes null when LoadUomList finds no matching variable type.
        /// </summary>
        private IReadOnlyList<string> uomList = new List<string>();
        /// <summary>
        /// OM wants the units to unit conversion from fluids type selection of unit to specified unit even though not specified in definition file.
        /// </summary>
        private string uomUnit;
        private string baseUnit;
        private string fixedUom;
        private List<string> comboOptions = new List<string>();
        private double? numericValue;
        private string textValue;
        private List<string> availableList = new List<string>();
        private List<string> selectedList = new List<string>();
        /// <summary>
        /// Error text during validation
        /// </summary>
        private string errorText;
        /// <summary>
        /// OM wants the visibility logic in fluids type
        /// </summary>
        private VisibilityType visibility;

        public FluidDisplayItem(SimObject owner, string name)
            : base(owner, name, "FluidDataValue")
        { }

        public FluidDisplayItem(SimObject owner, Messages.ItemMsg item)
            : base(owner, item.Name, "FluidDataValue", item)
        {
            AssertUtilities.IsNotNull(item);
        }

        [MarshalKey]
        public string Section
        {
            get { return section; }
            set { SetProperty(ref section, value, nameof(Section)); }
        }


        /// <summary>
        /// Messages carry the control as an integer under the Control key. The enum cast does not
        /// check the range, so an undefined number is stored as is, and the change is raised as
        /// Control.
        /// </summary>
        [MarshalKey(nameof(Control))]
        public int ControlInt
        {
            get { return (int)control; }
            set { SetProperty(ref control, (ControlType)value, nameof(Control)); }
        }

        public ControlType Control => control;

        [MarshalKey]
        public string VarName
        {
            get { return varName; }
            set { SetProperty(ref varName, value, nameof(VarName)); }
        }

        [MarshalKey]
        public string Bank
        {
            get { return bank; }
            set { SetProperty(ref bank, value, nameof(Bank)); }
        }

        [MarshalKey]
        public string Label
        {
            get { return label; }
            set { SetProperty(ref label, value, nameof(Label)); }
        }
        [MarshalKey]
        public bool Indent
        {
            get { return indent; }
            set { SetProperty(ref indent, value, nameof(Indent)); }
        }


        [MarshalKey]
        public string Tooltip
        {
            get { return tooltip; }
            set { SetProperty(ref tooltip, value, nameof(Tooltip)); }
        }

        [MarshalKey]
        public string UomClass
        {
            get { return uomClass; }
            set { SetProperty(ref uomClass, value, nameof(UomClass)); }
        }

        public void LoadUomList()
        {
            List<string> uomList = null;
            // Takes the first variable type whose VarType equals uomClass exactly. With no match,
            // UomList becomes null and baseUnit keeps whatever it held before.
            IVariableType varType = ServerFactory.ClientDataModel.AllVariableTypes.FirstOrDefault(v => v.VarType == uomClass);
            if (varType != null)
            {
                uomList = new List<string>();
                // Units are copied into a new list, so adding to or removing from the variable
                // type's Units later does not change UomList.
                uomList.AddRange(varType.Units);
                baseUnit = varType.InternalUnit;
            }
            UomList = uomList;
        }

        public IReadOnlyList<string> UomList
        {
            get { return uomList; }
            set { SetProperty(ref uomList, value, nameof(UomList)); }
        }

        [MarshalKey]
        public string UomUnit
        {
            get { return uomUnit; }
            set { SetProperty(ref uomUnit, value, nameof(UomUnit)); }
        }

        public string BaseUnit
        {
            get { return baseUnit; }
        }

        [MarshalKey]
        public string FixedUom
        {
            get { return fixedUom; }
            set { SetProperty(ref fixedUom, value, nameof(FixedUom)); }
        }

        /// <summary>
        /// The string message under ComboOptions is split on commas with no trimming, so a,b gives
        /// the two options a and b, and an empty string gives one empty option; reading returns an
        /// empty string.
        /// </summary>
        [MarshalKey(nameof(ComboOptions))]
        public string SplitComboOptions
        {
            get { return string.Empty; }
            set
            {
                List<string> comboOptions = value.Split(',').ToList();
                ComboOptions = comboOptions;
            }
        }

        public List<string> ComboOptions
        {
            get { return comboOptions; }
            set { SetProperty(ref comboOptions, value, nameof(ComboOptions)); }
        }

        /// <summary>
        /// Setting value records it for deftable
        /// Numeric value should be in the internal uom with the base unit being the uom for the uomClass, the display value is internal value converted to uom class and uom unit.
        /// </summary>
        [MarshalKey("NumericValue")]
        public double uowNumericValue
        {
            // A null value reads as 0. Writing goes through NumericValue, so a message under the
            // NumericValue key both sets the number and raises its change.
            get { return numericValue.GetValueOrDefault(); }
            set { NumericValue = value; }
        }

        [MarshalKey("NoValue")]
        public bool uowNoValue
        {
            // The NoValue key clears NumericValue whatever boolean arrives, true or false; reading
            // always gives true.
            get { return true; }
            set { NumericValue = null; }
        }

        /// <summary>
        /// Setting value records it for deftable
        /// Numeric value should be in the internal uom with the base unit being the uom for the uomClass, the display value is internal value converted to uom class and uom unit.
        /// </summary>
        [MarshalKey("ForceValue")]
        public double uowForceValue
        {
            get
            {
                return numericValue.GetValueOrDefault();
            }
            set
            {
                // ForceValue writes the field directly and then raises NumericValue every time,
                // whereas the other numeric setters go through SetProperty.
                numericValue = value;
                OnPropertyChanged(nameof(NumericValue));
            }
        }

        public double? NumericValue
        {
            get { return numericValue; }
            set { SetProperty(ref numericValue, value, nameof(NumericValue)); }
        }

        [MarshalKey]
        public string TextValue
        {
            get { return textValue; }
            set { SetProperty(ref textValue, value, nameof(TextValue)); }
        }


        [MarshalKey(nameof(AvailableList))]
        public string SplitAvailableList
        {
            get { return string.Empty; }
            set
            {
                // Null or empty gives an empty list; otherwise the string is split on commas
                // without trimming, so x, y yields x and a second entry with a leading space.
                List<string> available = string.IsNullOrEmpty(value) ? new List<string>() : value.Split(',').ToList();
                AvailableList = available;
            }
        }

        public List<string> AvailableList
        {
            get { return availableList; }
            set { SetProperty(ref availableList, value, nameof(AvailableList)); }
        }


        [MarshalKey(nameof(SelectedList))]
        public string SplitSelectedList
        {
            get { return string.Empty; }
            set
            {
                // Same parsing as SplitAvailableList: a,b becomes two entries, and null or empty
                // becomes none.
                List<string> selected = string.IsNullOrEmpty(value) ? new List<string>() : value.Split(',').ToList();
                SelectedList = selected;
            }
        }

        public List<string> SelectedList
        {
            get { return selectedList; }
            set { SetProperty(ref selectedList, value, nameof(SelectedList)); }
        }

        #region MVC GUI support
        [MarshalKey(nameof(Visibility))]
        public int VisibilityInt
        {
            get { return (int)visibility; }
            // As with ControlInt, the integer is cast without a range check and the change is
            // raised as Visibility.
            set { SetProperty(ref visibility, (VisibilityType)value, nameof(Visibility)); }
        }

        public VisibilityType Visibility => visibility;

        [MarshalKey]
        public string ErrorText
        {
            get { return errorText; }
            // The change is raised under the name Badge rather than ErrorText, so listeners see
            // validation text changes as Badge.
            set { SetProperty(ref errorText, value, "Badge"); }
        }
        #endregion

        #region Editable support
        /// <summary>
        /// Follows the owner's editability; with no owner the item is editable.
        /// </summary>
        public override bool Editable => Owner == null || Owner.Editable;
        #endregion

        /// <summary>
        /// The server reads a display item's change (the fluid editor's) in its fluid type's unit of work, the item
        /// being its dirty item.
        /// </summary>
        public override Messages.UnitOfWorkMsg CreateUowMsg() => CreateUowMsg(Owner);

        /// <summary>
        /// Shared by all instances. Booleans, doubles and ints apply only this class's keys, while
        /// strings first pass through the base handler.
        /// </summary>
        private static readonly Marshaler Marshaler = new Marshaler(typeof(FluidDisplayItem));
        public override void ProcessDirtyItemMsgBooleans(Messages.ItemMsg itemMsg)
        {
            Marshaler.UnmarshalKeyedProperties(itemMsg.Bools, this);
        }

        public override void ProcessDirtyItemMsgDoubles(Messages.ItemMsg itemMsg)
        {
            Marshaler.UnmarshalKeyedProperties(itemMsg.Doubles, this);
        }

        public override void ProcessDirtyItemMsgInts(Messages.ItemMsg itemMsg)
        {
            Marshaler.UnmarshalKeyedProperties(itemMsg.Ints, this);
        }

        public override void ProcessDirtyItemMsgStrings(Messages.ItemMsg itemMsg)
        {
            base.ProcessDirtyItemMsgStrings(itemMsg);
            Marshaler.UnmarshalKeyedProperties(itemMsg.Strings, this);
        }

        public override ISimObjectCollection OwnerCollection
        {
            get
            {
                // Fails when the owner is not a fluid type; the cast below relies on it.
                AssertUtilities.IsKindOf(Owner, typeof(IFluidType));
                IFluidType type = (IFluidType)Owner;
                // The collections are tried by name in this order: parameters, starting values,
                // methods. The first that holds the name wins, and a name found in none gives
                // null.
                if (type.FluidParameterDisplayItems.HaveSimObject(Name))
                {
                    return type.FluidParameterDisplayItems;
                }
                else if (type.FluidStartingValueDisplayItems.HaveSimObject(Name))
                {
                    return type.FluidStartingValueDisplayItems;
                }
                else if (type.FluidMethodDisplayItems.HaveSimObject(Name))
                {
                    return type.FluidMethodDisplayItems;
                }
                else return null;
            }
        }
    }
}
