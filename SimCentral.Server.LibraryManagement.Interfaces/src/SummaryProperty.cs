/*
 * Holds the read-only summary fields of one component (full name, bank, CAS number, id and
 * formula), plus a tooltip for each, all built in the constructor. Each tooltip has four lines:
 * source, component name, field label and value. The component name appears only inside the
 * tooltips and is not kept as a property.
 */
using System.Collections.Generic;
using System.Globalization;
using SimCentral.Server.Shared;

namespace SimCentral.Server.LibraryManagement.Interfaces
{
    public class SummaryProperty : IThermoPropertyData
    {
        /// <param name="editableAttributes">Can be used to hide controls</param>
        public SummaryProperty(string compName, string fullName, string bank, string casNo, int SSID, string formula, bool isEditable, IList<string> editableAttributes,bool userComp)
        {
            FullName = fullName;
            Bank = bank;
            CASNo = casNo;
            ZaldeLinID = SSID;
            Formula = formula;
            IsEditable = isEditable;
            // Bank must not be null. If it has no ':' the whole bank string is used; for example
            // "E001:ZALDELIN" becomes "ZALDELIN".
            var bankIdx = Bank.IndexOf(':');
            var bankWithoutRoundNumber = bankIdx == -1 ? Bank : Bank.Substring(bankIdx+1);//remove the (+E00X) from begining
            // For a user component with a non-empty value, the source line reads "Set by User"
            // instead of the bank, while the bank and id tooltips always show the bank. With bank
            // "E001:ZALDELIN", component "C1", formula "H2O" and userComp false, FormulaTooltip is
            // "ZALDELIN\nC1\nFormula\nH2O".
            FullNameTooltip = string.Format(CultureInfo.InvariantCulture, "{0}\n{1}\n{2}\n{3}", (userComp && !string.IsNullOrEmpty(fullName)) ? "Set by User" : bankWithoutRoundNumber, compName, "FullName", fullName);
            BankTooltip = string.Format(CultureInfo.InvariantCulture, "{0}\n{1}\n{2}\n{3}", bankWithoutRoundNumber, compName, "Bank", bank);
            CASNoTooltip = string.Format(CultureInfo.InvariantCulture, "{0}\n{1}\n{2}\n{3}", (userComp && !string.IsNullOrEmpty(casNo)) ? "Set by User" : bankWithoutRoundNumber, compName, "CASNo", casNo);
            FormulaTooltip = string.Format(CultureInfo.InvariantCulture, "{0}\n{1}\n{2}\n{3}", (userComp && !string.IsNullOrEmpty(formula)) ? "Set by User" : bankWithoutRoundNumber, compName, "Formula", formula);
            // The integer id is formatted with invariant culture like the other tooltips, so the
            // server culture does not change its text.
            ZaldeLinIDTooltip = string.Format(CultureInfo.InvariantCulture, "{0}\n{1}\n{2}\n{3}", bankWithoutRoundNumber, compName, "ZaldeLinID", SSID);
            EditableAttributes = editableAttributes;
        }
        public string FullName { get; }
        public string Bank { get; }
        public string Formula { get; }
        public int ZaldeLinID { get; }
        public string CASNo { get; }
        public bool IsEditable { get; }
        public string BankTooltip { get; }
        public string FormulaTooltip { get; }
        public string ZaldeLinIDTooltip { get; }
        public string FullNameTooltip { get; }
        public string CASNoTooltip { get; }
        public IList<string> EditableAttributes { get; }
    }
}
