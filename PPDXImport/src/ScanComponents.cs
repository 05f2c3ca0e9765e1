using System;
using System.Collections.Generic;
using System.Linq;

namespace PPDXImport
{
    /// <summary>
    /// Collects the components from the CID blocks of the COMP-DEF section: "CID name" opens a
    /// block that may hold NAME (full name), FORMULA, CASN and ALIAS statements. A component found
    /// in the system component list, by CAS number or else by name, keeps its system id, name and
    /// keys; any other becomes a user component with the next user id.
    /// </summary>
    internal class ScanComponents
    {
        internal static bool Scan()
        {
            Utilities.PrintLine("\t  Components:");
            Section compDef = InputFile.FindSection("COMP-DEF");
            List<Statement> stmtCids = compDef == null ? null : compDef.FindStatements("CID");
            if (stmtCids != null)
            {
                foreach (Statement s in stmtCids)
                {
                    GetComponent(s);
                }
            }

            if (Globals.componentList.Count == 0)
            {
                Utilities.PrintLine("*** Error - no components defined (CID blocks in a COMP-DEF section)");
                return false;
            }
            return true;
        }

        private static void GetComponent(Statement cid)
        {
            Section section = cid.GetSection();
            string ppdxName = cid.GetTokenValue(1, "");
            if (ppdxName == "" || Globals.componentList.ContainsKey(ppdxName))
            {
                Utilities.PrintLine("*** Warning - component '{0}' (line {1}) skipped because its name is missing or already used", ppdxName, cid.Line);
                return;
            }

            Casn casNum = GetValue(section, "CASN", "");
            Component match = casNum.IsValid ? SystemCmp.LookupByCasNo(casNum) : null;
            if (match == null)
            {
                match = SystemCmp.LookupByName(Utilities.UpcaseString(ppdxName));
            }

            Component component = new Component() { PpdxName = ppdxName, SourceLine = cid.Line };
            if (match != null)
            {
                // The system keys are added first, so the main system alias stays the key.
                component.Matched = true;
                component.LibNum = match.LibNum;
                component.SsiFullName = match.SsiFullName;
                component.Formula = match.Formula;
                component.CasNum = match.CasNum;
                foreach (string key in match.SsiAliasNames)
                {
                    component.AddAlias(Tuple.Create(key, cid.Line));
                }
            }
            else
            {
                component.LibNum = ++Globals.lastUserComponentId;
                component.SsiFullName = GetValue(section, "NAME", ppdxName);
                component.Formula = GetValue(section, "FORMULA", "");
                component.CasNum = casNum;
            }

            component.AddAlias(Tuple.Create(ppdxName, cid.Line));
            foreach (Statement s in section.FindStatements("ALIAS") ?? new List<Statement>())
            {
                foreach (Token token in s.Tokens.Skip(1))
                {
                    component.AddAlias(Tuple.Create(token.Text, token.Line));
                }
            }

            if (component.SsiAliasNames.Count == 0)
            {
                Utilities.PrintLine("*** Warning - component {0} (line {1}) skipped because none of its names can be a key", ppdxName, cid.Line);
                return;
            }

            Globals.componentList[ppdxName] = component;
            Utilities.PrintLine("\t    {0,-12}  {1,-8}  {2} component {3} {4}", ppdxName, component.SsiAliasNames[0],
                match != null ? "system" : "user", component.LibNum, component.SsiFullName);
        }

        /// <summary>
        /// The second token of the first statement with the keyword, or defValue when there is
        /// none or it is "$".
        /// </summary>
        internal static string GetValue(Section section, string keyword, string defValue)
        {
            Statement statement = section.FindStatement(keyword);
            return statement == null ? defValue : statement.GetTokenValue(1, defValue);
        }
    }
}
