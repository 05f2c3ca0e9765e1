using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using System.Diagnostics;

namespace PPDXImport
{
    class Component
    {
        internal int        LibNum { get; set; }
        internal int        SourceLine { get; set; }
        internal string     PpdxName { get; set; }
        internal string     SsiFullName { get; set; }
        internal List<string> SsiAliasNames { get; set; }
        internal string     Formula { get; set; }
        internal Casn       CasNum { get; set; }

        internal bool       Matched { get; set;  }
        internal HashSet <FixedPropertyData>        FixedProps {get; private set; }
        internal HashSet <CorrelationData>          CorrelatedProps { get; private set; }


        internal Component()
        {
            SsiAliasNames = new List <string>();
            CasNum = new Casn();
            FixedProps = new HashSet<FixedPropertyData>();
            CorrelatedProps = new HashSet<CorrelationData>();
        }

        /// <summary>
        /// Component only has space left for 12 keys.  Tried 4 various
        /// name lengths - this seemed to work.
        /// </summary>
        /// <param name="alias">alias name and its source line</param>
        internal void AddAlias(Tuple <string, int> alias)
        {
            // Caps each component at 12 alias keys; extra aliases are dropped with no message.
            if (this.SsiAliasNames.Count >= 12)
                return;         // no warning for this yet.

            // special chars: '.', ',' and ' '
            StringBuilder     sb = new StringBuilder(Utilities.UpcaseString (alias.Item1));
            // Keys are upper-cased, stripped of '.', ',' and spaces, then cut to 8 chars, so
            // different names can collapse into the same key.
            sb.Replace(".", "").Replace(",", "").Replace(" ", "");
            sb.Length = Math.Min(sb.Length, 8); // 8 may be overly conservative

            string  key = sb.ToString();

            if (key.Length == 0)
                return;         // no warning for this yet.

            if (this.SsiAliasNames.Contains(key))
                return;         // no warning for this yet.

            Component oldComp = SystemCmp.LookupByName(key);

            string application;
            if (!TDMAppConfigUtil.GetInstance().GetDescDtls(TDMAppConfigUtil.DescInfo.ProductName, out application))
            {
                application = "application";
            }

            // check for user components for PROSIM which are already added (Bug 42423, 42425)
            if (application.Equals("MELNOVO Process Simulation"))
            {
                if (Globals.componentNamesAdded.Contains(key))
                    return;     // no warning for this yet.

                Globals.componentNamesAdded.Add(key);
            }
            else if (oldComp != null)
            {   // key is already in use
                // The same library number means this key is just another alias of that component,
                // so it is still added.
                if (this.LibNum != oldComp.LibNum)  // can ignore if just a different alias to the same component
                {
                    Utilities.PrintLine("*** Warning - component {0} - key '{1}' (line {2}) duplicates an existing ZaldeLin component", this.PpdxName, key, alias.Item2);
                    return;
                }
            }
            else
            {
                // Keys taken by earlier user components go into componentNamesAdded, which this
                // check uses across components.
                if (Globals.componentNamesAdded.Contains(key))
                {
                    Utilities.PrintLine("*** Warning - component {0} - key '{1}' (line {2}) duplicates a previously created user component", this.PpdxName, key, alias.Item2);
                    return;
                }
                Globals.componentNamesAdded.Add(key);
            }


            this.SsiAliasNames.Add(key);
        }

        /// <summary>
        /// find the first property - first exact bankname, if not then first base
        /// </summary>
        /// <param name="bankName"></param>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        internal FixedPropertyData FindProperty(string bankName, string propertyName)
        {
            // An exact set match wins; otherwise the code falls back to the BASE set. Returns null
            // when neither exists.
            FixedPropertyData pdata = FixedProps.FirstOrDefault(
                p => p.setID == bankName && p.property == propertyName);
            if (pdata != null)
                return pdata;

            return FixedProps.FirstOrDefault(
                p => p.setID == "BASE" && p.property == propertyName);
        }

        /// <summary>
        /// find the first correlation - first exact bankname, if not then first base
        /// </summary>
        /// <param name="bankName"></param>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        internal CorrelationData FindCorrelation(string bankName, string propertyName)
        {
            // A name such as "CP-L" splits into property "CP" and phase "L".
            List<string>    split = propertyName.Split('-').ToList();
            // The added empty entry makes split[1] "" when there is no phase, so "PVL" matches
            // only entries with an empty phase.
            split.Add("");                  // just adding the phase in case it is not there
            CorrelationData pdata = CorrelatedProps.FirstOrDefault(
                p => p.setID == bankName && 
                     p.property == split[0] && p.phase == split[1]);
            if (pdata != null)
                return pdata;

            return CorrelatedProps.FirstOrDefault(
                p => p.setID=="BASE" &&
                p.property == split[0] && p.phase == split[1]);
        }
    }
}
