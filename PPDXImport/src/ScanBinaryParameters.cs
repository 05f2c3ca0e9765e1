using System.Collections.Generic;

namespace PPDXImport
{
    /// <summary>
    /// Collects the binary interaction parameters from the BINARY-PARAM blocks of the
    /// MIXTURE-DATA section, one block per method and data set: NAME method (NRTL, WILSON ...),
    /// PHASE VLE, LLE or VLLE (VLE when absent), UNIT for the pressure of a Henry's law method,
    /// and one statement per parameter and pair, "parameter comp1 comp2 ij [ji]", such as
    /// "A WATER ETHANOL 3.46 -0.80". Token 5 of the opening statement names the data set, BASE
    /// when absent; it becomes the name of the bank.
    /// </summary>
    internal class ScanBinaryParameters
    {
        internal static void Scan()
        {
            var unrecognizedMethods = new SortedSet<string>();
            Utilities.PrintLine("\t  Binary Parameters:");
            Section sectionMixture = InputFile.FindSection("MIXTURE-DATA");
            List<Statement> stmtBinary = sectionMixture == null ? null : sectionMixture.FindStatements("BINARY-PARAM");
            if (stmtBinary != null)
            {
                foreach (Statement s in stmtBinary)
                {
                    GetBinaryParameters(s.GetSection(), unrecognizedMethods);
                }
            }
            Utilities.PrintUnrecognizedWarning(unrecognizedMethods, "the following binary method is not recognized by the PPDX import utility",
                                                                    "the following binary methods are not recognized by the PPDX import utility");
        }

        private static void GetBinaryParameters(Section section, SortedSet<string> unrecognizedMethods)
        {
            string method = Utilities.UpcaseString(ScanComponents.GetValue(section, "NAME", ""));
            if (!BinaryParameterInfo.validParams.ContainsKey(method))
            {
                unrecognizedMethods.Add(method);
                return;
            }

            BinaryParameterInfo info = BinaryParameterInfo.validParams[method];
            BinaryParameterDataSet dataset = new BinaryParameterDataSet()
            {
                method = info.baseName,
                phases = Utilities.UpcaseString(ScanComponents.GetValue(section, "PHASE", "VLE")),
                setID = Utilities.FixSetID(section.FirstStatement().GetTokenValue(5, "BASE")),
                interactions = new HashSet<BinaryParameterData>()
            };
            string uom = Utilities.UpcaseString(ScanComponents.GetValue(section, "UNIT", ""));

            foreach (Statement s in section)
            {
                string param = Utilities.UpcaseString(s.Keyword);
                if (param == "NAME" || param == "PHASE" || param == "UNIT")
                {
                    continue;
                }

                string comp1 = s.GetTokenValue(1, "");
                string comp2 = s.GetTokenValue(2, "");
                if (!info.paramNames.Contains(param) || !Globals.componentList.ContainsKey(comp1) || !Globals.componentList.ContainsKey(comp2))
                {
                    Utilities.PrintLine("*** Warning - {0} parameter {1} {2}-{3} (line {4}) skipped because the method has no such parameter or a component is not defined",
                        method, param, comp1, comp2, s.Line);
                    continue;
                }

                dataset.interactions.Add(new BinaryParameterData()
                {
                    sourceLine = s.Line,
                    param = param,
                    uom = uom,
                    comp1 = comp1,
                    comp2 = comp2,
                    ij = s.GetTokenValue(3),
                    ji = s.GetTokenValue(4)
                });
            }

            if (dataset.interactions.Count > 0)
            {
                Globals.binaryDataSetList.Add(dataset);
                Utilities.PrintLine("\t    {0} {1} set {2}: {3} parameters", method, dataset.phases, dataset.setID, dataset.interactions.Count);
            }
        }
    }
}
