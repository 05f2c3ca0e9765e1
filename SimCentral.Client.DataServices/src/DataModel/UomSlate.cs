/*
 * Holds one slate's name, descriptive fields, two basis values and a map of variable types; the
 * basis values and unit raise change notifications through SetProperty. Server changes arrive
 * through ProcessDirtyItemMsg. It sends each string entry either to a named property or into
 * VariableTypes, depending on an exact key list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Threading;
using Ixvoto.Utilities.NotificationObjects;
using NextGenServices.Proxy.ISimSessionService.SimSessionService;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Runtime;
using System.Linq;

namespace SimCentral.Client.DataServices.DataModel
{
    public class UomSlate : NotificationObject, IUomSlate
    {
        #region Auto-Properties
        public string Name { get; set; }

        public string LowercaseName { get; set; }

        public string Description { get; set; }

        public string SlateType { get; set; }

        public string Category { get; set; }

        public string Owner { get; set; }

        public IMonitor Monitor { get; set; }

        /// <summary>
        /// Filled by dirty item messages with every string key that is not in the property list;
        /// emptied by PreDelete.
        /// </summary>
        public Dictionary<string, string> VariableTypes { get; } = new Dictionary<string, string>();
        #endregion

        #region Fields
        private double pBasisValue;
        private double annualBasisValue;
        private string pBasisDisplayUnit;
        #endregion

        #region Properties

        public double PBasisValue
        {
            get { return pBasisValue; }
            set { SetProperty(ref pBasisValue, value, "PBasisValue"); }
        }

        public double AnnualBasisValue
        {
            get { return annualBasisValue; }
            set { SetProperty(ref annualBasisValue, value, "AnnualBasisValue"); }
        }

        public string PBasisDisplayUnit
        {
            get { return pBasisDisplayUnit; }
            set { SetProperty(ref pBasisDisplayUnit, value, "PBasisDisplayUnit"); }
        }

        #endregion

        #region Constructors
        public UomSlate(string slateName)
        {
            Name = slateName;
            // Kept as its own field so name lookups need no case changes. A Rename later updates
            // this together with Name.
            LowercaseName = slateName.ToLowerInvariant();
        }

        /// <summary>
        /// Leaves Name and LowercaseName null until they are set.
        /// </summary>
        public UomSlate() 
        {
        }
        #endregion

        /// <summary>
        /// True only for the two basis-value property names, compared case-sensitively.
        /// </summary>
        public static bool IsScalingFactorProperty(string propertyName)
        {
            return propertyName == "PBasisValue" || propertyName == "AnnualBasisValue";
        }

        public void ProcessDirtyItemMsg(ItemMsg item)
        {
            // A message without a Strings map changes nothing; any doubles or bools in the message
            // are not read here.
            if (item == null || item.Strings == null) return;
            foreach (var slateitem in item.Strings)
                if (IsProperty(slateitem.Key)) SetPropertyOnProcessDirtyItemMsg(slateitem);
                else SetClientIdOnProcessDirtyItemMsg(slateitem);
        }

        private static bool IsProperty(string keyValue)
        {
            // Exact, case-sensitive matches against this list decide whether an entry is a
            // property or a variable type.
            var propList = new List<string>() { "Description", "Name", "SlateType", "Category", "Rename" };
            return propList.Contains(keyValue);
        }

        private void SetPropertyOnProcessDirtyItemMsg(KeyValuePair<string, string> slateitem)
        {
            // Keys reaching this method are exact list entries, so Contains acts as an equality
            // test here. A null value leaves the matching property untouched.
            if (slateitem.Key.Contains("Rename") && slateitem.Value != null) { Name = slateitem.Value; LowercaseName = slateitem.Value.ToLowerInvariant(); }
            if (slateitem.Key.Contains("Category") && slateitem.Value != null) Category = slateitem.Value;
            if (slateitem.Key.Contains("SlateType") && slateitem.Value != null) SlateType = slateitem.Value;
            if (slateitem.Key.Contains("Description") && slateitem.Value != null) Description = slateitem.Value;
        }

        private void SetClientIdOnProcessDirtyItemMsg(KeyValuePair<string, string> slateitem)
        {
            // Any key containing "ClientID", such as "OldClientID", is stored under exactly
            // "ClientID". Other keys keep their own name, and a repeated key overwrites the
            // earlier value.
            if (!slateitem.Key.Contains("ClientID")) VariableTypes[slateitem.Key] = slateitem.Value;
            else VariableTypes["ClientID"] = slateitem.Value;
        }

        public virtual void PreDelete()
        {
            // Only VariableTypes is emptied; the name, descriptive fields and basis values remain.
            VariableTypes.Clear();
        }
    }
}
