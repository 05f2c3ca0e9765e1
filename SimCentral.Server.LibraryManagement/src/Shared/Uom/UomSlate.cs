using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Ixvoto.Utilities;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.Shared;

namespace SimCentral.Server.LibraryManagement.Shared.Uom
{
    /// <summary>
    /// Represents an UomSlate object, which defines display variable with their
    ///   associated Display Units.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("{Name} UomSlate")]
    public class UomSlate : UomObject, ISlate
    {
        /// <summary>
        /// Display variable name as a key and value as a display unit
        /// </summary>
        private Dictionary<string, string> variableTypes = new Dictionary<string, string>();

        /// <summary>
        /// Initializes a new instance of the <see cref="UomSlate"/> class.
        /// </summary>
        internal UomSlate()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UomSlate"/> class.
        /// </summary>
        public UomSlate(string name)
            : base(null, name, "UomSlate")
        {
        }

        /// <summary>
        /// Compared against UomSlateType names; "Custom" is the value given to every slate this
        /// manager creates.
        /// </summary>
        public string SlateType { get; set; }

        public string SlateAction { get; set; }

        public string Category { get; set; }

        public double PBasisValue { get; set; }

        public string PBasisDisplayUnit { get; set; }

        public double AnnualBasisValue { get; set; }

        public Dictionary<string, string> VariableTypes
        {
            get { return variableTypes; }
            set { variableTypes = value; }
        }

        public bool IsStandardSlate
        {
            get
            {
                // Names are matched ignoring case. A null or unknown SlateType defaults to
                // Standard, which makes the slate undeletable.
                var matchedName = Enum.GetNames(typeof(UomSlateType))
                    .FirstOrDefault(n => string.Equals(n, SlateType, StringComparison.OrdinalIgnoreCase));
                return matchedName == null || matchedName == nameof(UomSlateType.Standard);
            }
        }

        public bool IsAppended { get; internal set; }

        /// <summary>
        /// Loads the message from client object
        /// </summary>
        /// <param name="message">The message from client</param>
        /// <returns>number of properties loaded from the message</returns>
        public override int LoadFrom(ItemMsg message)
        {
            // The base call enforces that the message name and item type match this slate, and
            // throws otherwise.
            int count = base.LoadFrom(message);

            // Load PBasis value from client received message
            if ((message.Strings != null) && message.Strings.TryGetValue("PBasisSelectedUnit", out var pBasisSelectedUnitValue))
            {
                PBasisDisplayUnit = pBasisSelectedUnitValue;
                ++count;
            }

            // Load double Key-value pair value from client received message
            if (message.Doubles != null)
            {
                // Load PBasisValue key from client received message
                if (message.Doubles.TryGetValue("PBasisValue", out var pBasisValue))
                {
                    PBasisValue = pBasisValue;
                    ++count;
                }
                // Load Annual Basis Value from client received message
                if (message.Doubles.TryGetValue("AnnualBasisValue", out var annualBasisValue))
                {
                    AnnualBasisValue = annualBasisValue;
                    ++count;
                }
            }

            // load other properties
            if ((message.Strings != null))
            {
                foreach(var prop in message.Strings)
                {
                    // Every string key that is not a known property is treated as a variable type.
                    // Keys such as "Rename" or "CopySlate" would therefore
                    // also be stored as variable types.
                    if (!IsProperty(prop.Key))
                    {
                        variableTypes[prop.Key] = prop.Value;
                    }
                }
            }
            return count;
        }
    
        /// <summary>
        /// Verify the property name
        /// </summary>
        private static bool IsProperty(string keyValue)
        {
            // List of properties not to add in variable type collection
            var properties = new List<string> { "Description", "PBasisValue", "PBasisSelectedUnit", "Name", "SlateType", "Category", "ClientID", "AnnualBasisValue", "CreatedDate" };
            return properties.Contains(keyValue);
        }

        /// <summary>
        /// Assemble method
        /// </summary>
        public override ItemMsg AssembleItemMsg()
        {
            ItemMsg item = base.AssembleItemMsg();
            item.Strings = new Dictionary<string, string>();
            // The revision is always sent as 1, overwriting the Revision set by the base class.
            item.ObjectRevision = 1;
            item.ItemType = this.ItemType;

            // Add uomslate properties
            item.Strings["Category"] = this.Category;
            // These entries are set by indexer, so a variable type with one of these names makes
            // the later Add throw ArgumentException.
            item.Strings["SlateType"] = this.SlateType;
            item.Strings["Description"] = this.Description;
            item.Strings["CreatedDate"] = this.CreatedDate.ToString(CultureInfo.InvariantCulture);

            // Add Pressure related properties value to item message
            item.Strings["PBasisValue"] = this.PBasisValue.ToString(CultureInfo.InvariantCulture);
            item.Strings["PBasisSelectedUnit"] = this.PBasisDisplayUnit;
            item.Strings["AnnualBasisValue"] = this.AnnualBasisValue.ToString(CultureInfo.InvariantCulture);

            // Add variable type to item message
            foreach (var variableType in this.VariableTypes)
            {
                item.Strings.Add(variableType.Key, variableType.Value);
            }

            return item;
        }

        /// <summary>
        /// Copy item - creates a new slate with the given name
        /// </summary>
        public override UomObject CopyItem(UomObject parent, string newName)
        {
            // Only the name is copied. Units, the pressure basis and the annual basis keep their
            // defaults.
            return new UomSlate(newName);
        }

        /// <summary>
        ///  Assemble the slate into a list of ItemMsg objects
        /// </summary>
        /// <param name="items">A list of ItemMsg objects</param>
        public void Assemble(List<ItemMsg> items)
        {
            if (items == null)
            {
                throw new ArgumentNullException("items", "items cannot be null in AssembleuomSlate");
            }

            items.Add(this.AssembleItemMsg());
        }
    }
}
