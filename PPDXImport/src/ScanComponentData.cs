using System.Collections.Generic;

namespace PPDXImport
{
    /// <summary>
    /// Collects the constants of the components from the PURE blocks of the PURE-COMP-DATA
    /// section. A block holds a COMPONENT statement and one statement per constant, "property
    /// value [unit]", such as "TC 647.1 K"; token 5 of its opening statement names the data set,
    /// BASE when absent, as for FUNCTION blocks.
    /// </summary>
    internal class ScanComponentData
    {
        internal static void Scan()
        {
            var unrecognizedProperties = new SortedSet<string>();
            Utilities.PrintLine("\t  Component Data:");
            Section sectionPureData = InputFile.FindSection("PURE-COMP-DATA");
            List<Statement> stmtPure = sectionPureData == null ? null : sectionPureData.FindStatements("PURE");
            if (stmtPure != null)
            {
                foreach (Statement s in stmtPure)
                {
                    GetComponentData(s.GetSection(), unrecognizedProperties);
                }
            }
            Utilities.PrintUnrecognizedWarning(unrecognizedProperties, "the following property is not recognized by the PPDX import utility",
                                                                       "the following properties are not recognized by the PPDX import utility");
        }

        private static void GetComponentData(Section section, SortedSet<string> unrecognizedProperties)
        {
            string component = ScanComponents.GetValue(section, "COMPONENT", "");
            if (!Globals.componentList.ContainsKey(component))
            {
                Utilities.PrintLine("*** Warning - constants (line {0}) skipped because component '{1}' is not defined", section.FirstStatement().Line, component);
                return;
            }

            string setID = Utilities.FixSetID(section.FirstStatement().GetTokenValue(5, "BASE"));
            foreach (Statement s in section)
            {
                string property = Utilities.UpcaseString(s.Keyword);
                if (property == "COMPONENT")
                {
                    continue;
                }

                // A value that is "$" or not numeric leaves the constant out.
                double? value = s.GetTokenValue(1);
                if (value == null)
                {
                    continue;
                }

                if (!FixedPropertyInfo.validProps.ContainsKey(property))
                {
                    unrecognizedProperties.Add(property);
                    continue;
                }

                Globals.componentPropertyList.Add(property);
                Globals.componentBankList.Add(setID);
                Globals.componentList[component].FixedProps.Add(new FixedPropertyData()
                {
                    sourceLine = s.Line,
                    property = property,
                    setID = setID,
                    value = (double)value,
                    uom = Utilities.UpcaseString(s.GetTokenValue(2, ""))
                });
            }
        }
    }
}
