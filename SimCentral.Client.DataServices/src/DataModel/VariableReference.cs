using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using NextGenServices.Proxy.ISimSessionService.SimSessionService;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Client.DataServices.Helpers;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Runtime;
using static SimCentral.Client.DataServices.Helpers.CommonConstants;
using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.DataServices.DataModel
{
    using global::SimCentral.Client.DataServices.DataMarshaling;
    using Ixvoto.Utilities.NotificationObjects;

    /// <summary>
    /// Defines connection that allows to hook up data values to total plant model
    /// </summary>  
    public class VariableReference : GraphicalObject, IVariableReference
    {
        /// <summary>
        /// Widths smaller than this count as unset.
        /// </summary>
        private const double Tolerance = 1e-06;

        private static readonly Marshaler Marshaler = new Marshaler(typeof(VariableReference));

        public const double DefaultNodeWidth = 140;
        public const double DefaultNodeHeight = 30;

        private object serverValue;

        private bool serverFixed;

        private bool isStale;

        private double width;

        private double height;

        private bool isError;

        private bool isOrphan;

        private string varDisplayUnit;

        private SolvedStatusReason solvedStatus;

        public VariableReference(IFlowsheet owner, string name)
            : base(owner, name, "VariableReference")
        {
            this.ReferenceManager = new VariableReferenceManager(this);
        }

        public VariableReference(IFlowsheet owner, ItemMsg item)
            : base(owner, item, "VariableReference")
        {
            this.ReferenceManager = new VariableReferenceManager(this);
        }

        internal VariableReferenceManager ReferenceManager { get; }

        /// <summary>
        /// Gets name that needs to be displayed in graphical content of total plant
        /// </summary>
        public string PlacableName => Properties.Name;

        /// <summary>
        /// Gets a value indicating whether returns true if AutoSize is required to attain desired dimensions
        /// </summary>
        public bool IsAutoSizeRequired => this.width == 0 || this.height == 0;

        /// <summary>
        /// Gets or sets extension of object in horizontal direction
        /// If object is derived from line, width will be taken as computed from points
        /// </summary>
        public override double Width
        {
            get
            {
                // A zero or near-zero width is returned as NaN so the layout can size the node
                // automatically.
                if (Math.Abs(this.width) < Tolerance)
                {
                    return double.NaN;
                }

                return this.width;
            }

            set
            {
                if (this.width != value)
                {
                    this.width = value;
                    this.OnPropertyChanged(nameof(this.Width));
                }
            }
        }

        /// <summary>
        /// Gets or sets extension of object in vertical direction
        /// If object is derived from line, height will be taken as computed from points
        /// </summary>
        public override double Height
        {
            get
            {
                // Height has no NaN form; an unset height falls back to the default of 30.
                return this.height == 0 ? DefaultNodeHeight : this.height;
            }

            set
            {
                if (this.height != value)
                {
                    this.height = value;
                    this.OnPropertyChanged(nameof(this.Height));
                }
            }
        }

        /// <summary>
        /// Gets or sets display unit associated with variable attribute
        /// </summary>
        [MarshalKey("VarRefUnit")]
        public string VarRefDisplayUnit
        {
            get
            {
                return this.varDisplayUnit;
            }

            set
            {
                this.SetProperty(ref this.varDisplayUnit, value);
            }
        }

        /// <summary>
        /// Gets or sets associated variable attribute object
        /// Variable attribute would be the underneath data point element on which all operations would be performed
        /// </summary>
        [MarshalKey]
        public IReferenceObject ReferenceObject
        {
            get
            {
                return this.ReferenceManager.ReferenceObject;
            }

            set
            {
                // The setter returns early when the reference is unchanged, which avoids a
                // redundant notice and a reassignment in the manager.
                if (this.ReferenceManager.ReferenceObject == value)
                {
                    return;
                }

                this.ReferenceManager.ReferenceObject = value;
                this.OnPropertyChanged(nameof(this.ReferenceObject));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether variable attribute is overridden or not
        /// </summary>
        public bool IsUserOverrides { get; set; }

        /// <summary>
        /// Gets or sets server value
        /// </summary>
        [MarshalKey]
        public object ServerValue
        {
            get
            {
                return this.serverValue;
            }

            set
            {
                this.SetProperty(ref this.serverValue, value);
            }
        }

        [MarshalKey("Error")]
        public bool IsError
        {
            get
            {
                return this.isError;
            }

            set
            {
                this.SetProperty(ref this.isError, value);
            }
        }

        public bool IsOrphan
        {
            get
            {
                return this.isOrphan;
            }

            set
            {
                this.SetProperty(ref this.isOrphan, value);
            }
        }

        [MarshalKey]
        public bool IsStale
        {
            get
            {
                return this.isStale;
            }

            set
            {
                this.SetProperty(ref this.isStale, value);
            }
        }

        /// <summary>
        /// Gets or sets types of references
        /// Referencetype can be value, setpoint, SO, output
        /// </summary>
        public string ReferencesType
        {
            get
            {
                return this.ReferenceManager.ReferenceType;
            }

            set
            {
                if (value == this.ReferenceManager.ReferenceType)
                {
                    return;
                }

                this.ReferenceManager.ReferenceType = value;
                this.OnPropertyChanged(nameof(this.ReferencesType));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether server fixed value or not
        /// </summary>
        public bool ServerFixed
        {
            get
            {
                return this.serverFixed;
            }

            set
            {
                this.SetProperty(ref this.serverFixed, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether a variable reference is loading or not 
        /// Used in workbook workspace to resolve Reference objects
        /// </summary>
        public bool IsLoading { get; set; }

        /// <summary>
        /// Gets or sets handles the badge color on V-Link icon
        /// </summary>  
        public BadgeColor BadgeColor { get; set; }

        /// <summary>
        /// Treated as a connector reference only when the name has exactly one dot and its first
        /// part matches a main-flowsheet connector, compared case-insensitively, that is not a
        /// connection model. For example, "C1.T" qualifies if connector C1 exists.
        /// </summary>
        public bool IsConnectorReference()
        {
            var isConnectorReference = false;
            var placableName = this.PlacableName;
            //If placable name has 1 dots then it is a connector reference
            var levels = placableName.Split('.');
            if (levels.Length == 2)
            {
                isConnectorReference = this.Sim.MainFlowsheet.Connectors.FirstOrDefault(c => c.Name.Equals(levels[0], StringComparison.OrdinalIgnoreCase) && !(c is IConnectionModel)) != null;
            }

            return isConnectorReference;
        }

        public override ISimObjectCollection OwnerCollection => ((IFlowsheet) this.Owner).GetVariableReferences();

        /// <summary>
        /// Generates and returns UOW required to update Variable Reference properties.
        /// </summary>
        /// <param name="strings">A dictionary containing the updated string type properties.</param>
        /// <param name="doubles">A dictionary containing the updated double type properties.</param>
        /// <returns>Returns the UOW required to update the Variable Reference.</returns>
        public UnitOfWorkMsg GenerateUowToUpdateVariableReference(Dictionary<string, string> strings, Dictionary<string, double> doubles)
        {
            ItemMsg itemMsg = this.GenerateItemMsgForConfigurationChange(strings, doubles);
            UnitOfWorkMsg uowMsg = new UnitOfWorkMsg
            {
                Namespace = this.Owner.PrimaryKeyInfo.Namespace,
                TopObjectId = this.Owner.TopObjectId,
                ObjectId = this.Owner.ObjectId,
                NameKey = this.Owner.PrimaryKeyInfo.OriginalKey,
                ItemType = this.Owner.EOType,
                MessageId = this.UnitOfWorkId,
                DirtyItems = new[] { itemMsg }
            };
            return uowMsg;
        }

        public Task<bool> UpdateReferenceObject(IDictionary<string, string> strings, IDictionary<string, double> doubles, IDictionary<string, bool> bools, IDictionary<string, int> ints)
        {
            return this.ReferenceManager.GenerateUowAndSendToUpdateReferenceObject(strings, doubles, bools, ints, UowOwner.DirectOwner);
        }

        /// <summary>
        /// Returns true once the unit of work has been handed to the server. It does not report
        /// whether the server applied it.
        /// </summary>
        public bool UpdateVariableReference(Dictionary<string, string> strings, Dictionary<string, double> doubles)
        {
            bool success = false;
            UnitOfWorkMsg uowMsg = this.GenerateUowToUpdateVariableReference(strings, doubles);
            if (uowMsg != null)
            {
                ServerFactory.ClientDataAccess.UpdateUnitOfWork(uowMsg);
                success = true;
            }

            return success;
        }

        /// <summary>
        /// processes the item msg strings conversions.
        /// </summary>
        /// <param name="itemMsg">The item MSG.</param>
        public override void ProcessDirtyItemMsgStrings(ItemMsg itemMsg)
        {
            //Note:- Since because of Shape Style properties we need to handle Base Strings and doubles before marshalling
            base.ProcessDirtyItemMsgStrings(itemMsg);
            // The base strings must be handled before marshalling because of the shape style
            // properties.
            Marshaler.UnmarshalKeyedProperties(itemMsg.Strings, this);
        }

        /// <summary>
        /// processes the item msg doubles conversions.
        /// </summary>
        /// <param name="itemMsg">The item MSG.</param>
        public override void ProcessDirtyItemMsgDoubles(ItemMsg itemMsg)
        {
            ResetGraphicalDoubles(itemMsg.Doubles);

            // The base doubles are processed only when something remains after the endpoint keys
            // are removed.
            if (itemMsg.Doubles.Count > 0)
            {
                //Note:- Since because of Shape Style properties we need to handle Base Strings and doubles before marshalling
                base.ProcessDirtyItemMsgDoubles(itemMsg);
            }
        }

        /// <summary>
        /// If any endpoint coordinate arrives, all four are removed together, so the node keeps its
        /// own position and is never moved by just some of its endpoint values.
        /// </summary>
        private static void ResetGraphicalDoubles(Dictionary<string, double> doubles)
        {
            if (doubles.ContainsKey("StartPointPositionX") ||
                doubles.ContainsKey("StartPointPositionY") ||
                doubles.ContainsKey("EndPointPositionX") ||
                doubles.ContainsKey("EndPointPositionY"))
            {
                doubles.Remove("StartPointPositionX");
                doubles.Remove("StartPointPositionY");
                doubles.Remove("EndPointPositionX");
                doubles.Remove("EndPointPositionY");
            }
        }

        /// <summary>
        /// Returns the text inside the last brackets of the last dotted segment, for example "W[3]"
        /// gives "3". If there is no '[' after the first character, it returns an empty string.
        /// </summary>
        public string GetReferenceArrayElementName()
        {
            var indexString = string.Empty;
            string referenceObjectName = this.PlacableName.Split('.').Last();
            int indexStartCharacter = referenceObjectName.LastIndexOf('[');
            if (indexStartCharacter > 0)
            {
                int indexEndCharacter = referenceObjectName.LastIndexOf(']') - indexStartCharacter;
                indexString = referenceObjectName.Substring(indexStartCharacter + 1, indexEndCharacter - 1);
            }
            return indexString;
        }

        /// <summary>
        /// Get a reference to the EngineeringType of the associated element variable (if any) regardless of whether it is at top level or at unit (VLINK) level.
        /// </summary>
        /// <remarks>
        /// If it is associated with a unit variable, this will force it to be bound, so do it carefully.
        /// </remarks>
        public EngineeringType VariableEngType => this.ReferenceManager.VariableEngType;

        protected override void NotifyChange(string key)
        {
            base.NotifyChange(key);
            switch (key)
            {
                case "Name":
                    // A rename keeps the manager's reference name in step with the placeable name.
                    this.ReferenceManager.ReferenceName = this.PlacableName;
                    this.OnPropertyChanged(nameof(this.PlacableName));
                    break;
                case "VarRefDisplayUnit":
                    this.OnPropertyChanged(nameof(this.VarRefDisplayUnit));
                    break;
                case "IsUserOverrides":
                    this.OnPropertyChanged(nameof(this.IsUserOverrides));
                    break;
                case "Description":
                    this.OnPropertyChanged(nameof(this.Description));
                    break;
            }
        }

        public SolvedStatusReason SolvedStatus
        {
            get
            {
                return this.solvedStatus;
            }

            set
            {
                if (this.solvedStatus == value)
                {
                    return;
                }

                this.solvedStatus = value;
                // IsOrphan is kept derived from the solved status, so it is set only here.
                this.IsOrphan = this.solvedStatus == SolvedStatusReason.Orphan;
                this.OnPropertyChanged(nameof(this.SolvedStatus));
            }
        }
    }
}
