/*
 * Holds one component of a fluid definition and keeps it in step with item messages from the
 * server. MarshalKey attributes link message keys to properties. One static Marshaler applies them
 * when the ProcessDirtyItemMsg overrides pass it the Bools, Doubles, Ints or Strings section of a
 * message. Nullable values go over the wire as plain doubles, with separate Clear keys that reset
 * them to null. Values that arrive as text are turned into ints or enums by the static converters
 * named in the attributes.
 */
using System;
using Ixvoto.Utilities;
using NextGenServices.Proxy.ISimSessionService;
using SimCentral.Client.DataServices.DataMarshaling;
using SimCentral.Client.DataServices.DataModel.Abstract;
using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.DataServices.DataModel
{
    public class FluidComponent : SimObject, IFluidComponent
    {
        /// <summary>
        /// One Marshaler for the FluidComponent type, shared by every instance.
        /// </summary>
        private static readonly Marshaler Marshaler = new Marshaler(typeof(FluidComponent));
        private bool error;
        private bool warning;
        private string tooltip;
        private FluidDefinition.CompTypes compType;
        /// <summary>
        /// A new component counts as included until a message sets this to false.
        /// </summary>
        private bool included = true;
        private bool isLibrary;
        private bool isPetro;
        private bool isUser;
        private bool henrysSolute;
        private bool henrysActivity;
        private bool solid;
        private FluidDefinition.KeyComponent keyComponent;
        private FluidDefinition.EnthalpyRoute enthalpyRoute;
        private double refT;
        private double refH;
        private double phaseChangeT;
        private string fullName;
        private string bank;
        private string formula;
        private string casNum;
        private int? charge;
        private double? petroNBP;
        private double? petroSG;
        private double? petroMW;
        private double? composition;

        public FluidComponent(ISimObject owner, string name)
          : base(owner, name, className: "FluidComponent")
        {
        }

        /// <summary>
        /// The name comes from the item, and the item is also passed to the base class.
        /// </summary>
        public FluidComponent(ISimObject owner, Messages.ItemMsg item)
          : base(owner, item.Name, className: "FluidComponent", item: item)
        {
            AssertUtilities.IsNotNull(item);
        }

        #region ERROR & TOOLTIPS
        [MarshalKey]
        public bool Error
        {
            get => error;
            set => SetProperty(ref error, value);
        }

        [MarshalKey]
        public bool Warning
        {
            get => warning;
            set => SetProperty(ref warning, value);
        }

        [MarshalKey]
        public string ToolTip
        {
            get => tooltip;
            set => SetProperty(ref tooltip, value);
        }
        #endregion

        /// <summary>
        /// The server sends CompType as an int under the key "CompType". The setter casts it
        /// without a range check, so an unknown number is stored as an undefined enum value.
        /// </summary>
        [MarshalKey("CompType")]
        public int CompTypeInt
        {
            get => (int)CompType;
            set => CompType = (FluidDefinition.CompTypes)value;
        }

        public FluidDefinition.CompTypes CompType
        {
            get => compType;
            set => SetProperty(ref compType, value);
        }

        [MarshalKey]
        public bool IsLibrary
        {
            get => isLibrary;
            set => SetProperty(ref isLibrary, value);
        }

        [MarshalKey]
        public bool IsUser
        {
            get => isUser;
            set => SetProperty(ref isUser, value);
        }

        [MarshalKey]
        public bool IsPetro
        {
            get => isPetro;
            set => SetProperty(ref isPetro, value);
        }

        [MarshalKey]
        public string FullName
        {
            get => fullName;
            set => SetProperty(ref fullName, value);
        }

        [MarshalKey]
        public bool Included
        {
            get => included;
            set => SetProperty(ref included, value);
        }

        [MarshalKey]
        public string Bank
        {
            get => bank;
            set => SetProperty(ref bank, value);
        }

        [MarshalKey]
        public string Formula
        {
            get => formula;
            set => SetProperty(ref formula, value);
        }

        [MarshalKey]
        public string CasNum
        {
            get => casNum;
            set => SetProperty(ref casNum, value);
        }

        /// <summary>
        /// Charge arrives as a string and ConvertStringToInt parses it, so "-1" becomes -1, and ""
        /// or "abc" becomes null.
        /// </summary>
        [MarshalKey("Charge", typeof(string), typeof(int), nameof(ConvertStringToInt))]
        public int? Charge
        {
            get => charge;
            set => SetProperty(ref charge, value);
        }

        /// <summary>
        /// Writing this property always stores a non-null value, and a null PetroNBP reads as 0.0.
        /// A message can therefore only set the value to null through ClearNBP.
        /// </summary>
        [MarshalKey("PetroNBP")]
        public double PetroNBPDouble
        {
            get => this.PetroNBP ?? 0.0;
            set => this.PetroNBP = value;
        }

        /// <summary>
        /// Any value written here, true or false, sets PetroNBP to null. The getter always reports
        /// true.
        /// </summary>
        [MarshalKey]
        public bool ClearNBP
        {
            get => true;
            // ReSharper disable once ValueParameterNotUsed
            set => this.PetroNBP = null;
        }

        public double? PetroNBP
        {
            get => petroNBP;
            set => SetProperty(ref petroNBP, value);
        }

        [MarshalKey("PetroSG")]
        public double PetroSGDouble
        {
            get => this.PetroSG ?? 0.0;
            set => this.PetroSG = value;
        }

        /// <summary>
        /// ClearSG resets PetroSG to null in the same way, whatever value is written.
        /// </summary>
        [MarshalKey]
        public bool ClearSG
        {
            get => true;
            // ReSharper disable once ValueParameterNotUsed
            set => this.PetroSG = null;
        }

        public double? PetroSG
        {
            get => petroSG;
            set => SetProperty(ref petroSG, value);
        }

        [MarshalKey("PetroMW")]
        public double PetroMWDouble
        {
            get => this.PetroMW ?? 0.0;
            set => this.PetroMW = value;
        }

        /// <summary>
        /// ClearMW resets PetroMW to null in the same way, whatever value is written.
        /// </summary>
        [MarshalKey]
        public bool ClearMW
        {
            get => true;
            // ReSharper disable once ValueParameterNotUsed
            set => this.PetroMW = null;
        }

        public double? PetroMW
        {
            get => petroMW;
            set => SetProperty(ref petroMW, value);
        }

        /// <summary>
        /// Composition has no Clear key, so the marshaled path can set it only to a non-null value.
        /// </summary>
        [MarshalKey("Composition")]
        public double CompositionDouble
        {
            get => this.Composition ?? 0.0;
            set => this.Composition = value;
        }

        public double? Composition
        {
            get => composition;
            set
            {
                // A negative value is ignored and the old value stays, so -0.1 changes nothing.
                // Null passes this check because GetValueOrDefault gives 0, which clears the
                // value.
                if (value.GetValueOrDefault() >= 0)
                {
                    SetProperty(ref composition, value);
                }
            }
        }

        [MarshalKey]
        public bool HenrysSolute
        {
            get => henrysSolute;
            set => SetProperty(ref henrysSolute, value);
        }

        [MarshalKey]
        public bool HenrysActivity
        {
            get => henrysActivity;
            set => SetProperty(ref henrysActivity, value);
        }

        [MarshalKey]
        public bool Solid
        {
            get => solid;
            set => SetProperty(ref solid, value);
        }

        /// <summary>
        /// The text is parsed by ConvertKeyComponent, so unknown text becomes NotKey.
        /// </summary>
        [MarshalKey("KeyComponent", typeof(string), typeof(FluidDefinition.KeyComponent), nameof(ConvertKeyComponent))]
        public FluidDefinition.KeyComponent KeyComponent
        {
            get => keyComponent;
            set => SetProperty(ref keyComponent, value);
        }

        /// <summary>
        /// The text is parsed by ConvertEnthalpyRoute, so unknown text becomes Default.
        /// </summary>
        [MarshalKey("EnthalpyRoute", typeof(string), typeof(FluidDefinition.EnthalpyRoute), nameof(ConvertEnthalpyRoute))]
        public FluidDefinition.EnthalpyRoute EnthalpyRoute
        {
            get => enthalpyRoute;
            set => SetProperty(ref enthalpyRoute, value);
        }

        [MarshalKey]
        public double RefT
        {
            get => refT;
            set => SetProperty(ref refT, value);
        }

        [MarshalKey]
        public double RefH
        {
            get => refH;
            set => SetProperty(ref refH, value);
        }

        [MarshalKey]
        public double PhaseChangeT
        {
            get => phaseChangeT;
            set => SetProperty(ref phaseChangeT, value);
        }

        // Used when refreshing data from the server
        public bool IsServerUpdate { get; private set; }

        #region Overrides of SimObject

        /// <summary>
        /// A component with no owner is editable. Otherwise it follows its owner's Editable value.
        /// </summary>
        public override bool Editable => this.Owner == null || this.Owner.Editable;

        /// <summary>
        /// Booleans are unmarshaled without calling the base method and without setting
        /// IsServerUpdate, unlike the Ints and Strings sections.
        /// </summary>
        public override void ProcessDirtyItemMsgBooleans(Messages.ItemMsg itemMsg)
        {
            Marshaler.UnmarshalKeyedProperties(itemMsg.Bools, this);
        }

        public override void ProcessDirtyItemMsgDoubles(Messages.ItemMsg itemMsg)
        {
            Marshaler.UnmarshalKeyedProperties(itemMsg.Doubles, this);
        }

        /// <summary>
        /// IsServerUpdate is true while both the base handler and the unmarshal run, so any setter
        /// or change handler that reads it during this call sees true. It is set back to false
        /// afterwards.
        /// </summary>
        public override void ProcessDirtyItemMsgInts(Messages.ItemMsg itemMsg)
        {
            this.IsServerUpdate = true;
            base.ProcessDirtyItemMsgInts(itemMsg);
            Marshaler.UnmarshalKeyedProperties(itemMsg.Ints, this);
            this.IsServerUpdate = false;
        }

        /// <summary>
        /// Same pattern as the Ints section: the flag wraps the base handler and the unmarshal of
        /// string keys such as Charge, KeyComponent and EnthalpyRoute.
        /// </summary>
        public override void ProcessDirtyItemMsgStrings(Messages.ItemMsg itemMsg)
        {
            this.IsServerUpdate = true;
            base.ProcessDirtyItemMsgStrings(itemMsg);
            Marshaler.UnmarshalKeyedProperties(itemMsg.Strings, this);
            this.IsServerUpdate = false;
        }

        #endregion

        /// <summary>
        /// Requires the owner to be an IFluidComponentBase. If the owner is of another kind, the
        /// cast throws once the assert has run.
        /// </summary>
        public override ISimObjectCollection OwnerCollection
        {
            get
            {
                AssertUtilities.IsKindOf(Owner, typeof(IFluidComponentBase));
                return ((IFluidComponentBase)Owner).FluidComponents;
            }
        }

        /// <summary>
        /// Enum.IsDefined with a string matches exact member names, including case, so "notkey"
        /// falls back to NotKey. A null string makes Enum.IsDefined throw ArgumentNullException.
        /// </summary>
        public static FluidDefinition.KeyComponent ConvertKeyComponent(string enumText)
        {
            return Enum.IsDefined(typeof(FluidDefinition.KeyComponent), enumText) ? (FluidDefinition.KeyComponent)Enum.Parse(typeof(FluidDefinition.KeyComponent), enumText) : FluidDefinition.KeyComponent.NotKey;
        }

        /// <summary>
        /// Same matching as ConvertKeyComponent, with Default as the fallback for text that matches
        /// no member.
        /// </summary>
        public static FluidDefinition.EnthalpyRoute ConvertEnthalpyRoute(string enumText)
        {
            return Enum.IsDefined(typeof(FluidDefinition.EnthalpyRoute), enumText) ? (FluidDefinition.EnthalpyRoute)Enum.Parse(typeof(FluidDefinition.EnthalpyRoute), enumText) : FluidDefinition.EnthalpyRoute.Default;
        }

        /// <summary>
        /// TryParse gives 12 for "12". It gives null for null, empty, non-numeric or out-of-range
        /// text.
        /// </summary>
        public static int? ConvertStringToInt(string text)
        {
            int val;
            return int.TryParse(text, out val) ? val : (int?)null;
        }
    }
}
