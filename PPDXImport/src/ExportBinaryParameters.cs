/*
 * Writes binary interaction parameter sets read from PPDX input into SimSci databank objects
 * through Globals.library, and prints a formatted report of each pair written. Export walks
 * Globals.binaryDataSetList, derives a bank type from each set's method and phases, creates the
 * bank, and SelectBank routes it to one filler per model family. Each filler walks the set's
 * distinct ordered component pairs and gathers the matching parameter records through the
 * GetBinaryParameter overloads. It then remaps or transforms those values into the bank's
 * coefficient layout and writes them with createEmptyObject followed by setBinaryData calls. The
 * print helpers share fixed widths: a 44-character pair prefix, then 10-character value columns.
 * After all banks are built, Export reports pairs that appear in both a VLLE and a VLE set of the
 * same method.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PPDXImport
{

    // Class for exporting ppdx binary parameter data on Simsci databanks
    internal class ExportBinaryParameters
    {

        // Prepare binary parameters for export
        internal static void Export()
        {

            // Loop on banks
            foreach (BinaryParameterDataSet dataset in Globals.binaryDataSetList)
            {

                // Create empty bank
                string bankType = GetSimsciBankType(dataset.method, dataset.phases);
                // The set ID becomes the bank name, and the mapped type from GetSimsciBankType
                // becomes the bank type used by every library call that follows.
                string bankName = dataset.setID;
                SortedSet<Tuple<string, string>> pairs = GetComponentPairs(dataset.interactions);
                // The bank is added before any data check. A type with no filler in SelectBank, or
                // a set where no pair carries a value, therefore leaves an empty bank behind.
                Globals.library.AddBank(bankName, bankType); 

                // Fill bank data
                SelectBank(bankType, bankName, pairs, dataset.interactions);

            }

            // Print warnings if VLLE parameters are overridden by VLE parameters in the same method
            List<string> methods = Globals.binaryDataSetList.Select(c => c.method).Distinct().ToList();
            // Both sets are reused for every method and cleared inside the loop, so each warning
            // compares only the datasets of one method.
            SortedSet<Tuple<string, string>> vlleOverridden = new SortedSet<Tuple<string, string>>();
            SortedSet<Tuple<string, string>> vleOverridden = new SortedSet<Tuple<string, string>>();
            foreach (string method in methods)
            {
                var datasets = Globals.binaryDataSetList.Where(c => c.method == method).ToList();
                // Each dataset has a single phases value, so a VLE/VLLE overlap needs at least two
                // datasets for the same method.
                if (datasets.Count > 1)
                {
                    vlleOverridden.Clear();
                    vleOverridden.Clear();
                    foreach (BinaryParameterDataSet dataset in datasets)
                    {
                        foreach (Tuple<string, string> pair in GetComponentPairs(dataset.interactions))
                        {
                            // A VLLE dataset's pairs go only to the VLLE set. A dataset whose
                            // phases are neither VLLE nor VLE adds nothing.
                            if (dataset.phases == "VLLE")
                            {
                                vlleOverridden.Add(pair);
                                continue;
                            }
                            if (dataset.phases == "VLE")
                            {
                                vleOverridden.Add(pair);
                            }
                        }
                    }
                    // After this, vleOverridden holds only pairs present in both. For example,
                    // VLLE {(A,B),(A,C)} and VLE {(A,B),(B,C)} leave (A,B). Pairs are ordered, so
                    // (B,A) in VLE does not match (A,B) in VLLE.
                    vleOverridden.IntersectWith(vlleOverridden);
                    // The overlap is still computed when Globals.report is null, but nothing is
                    // printed.
                    if (Globals.report != null)
                    {
                        foreach (Tuple<string, string> pair in vleOverridden)
                        {
                            // The pair is formatted through Tuple's ToString, which renders it as
                            // "(A, B)".
                            Utilities.PrintLine(" Component pair {0} VLLE parameters are overridden by VLE parameters in {1} bank.\n", pair, method);
                        }
                    }

                }
            }

        }

        // Fill a databank
        private static void SelectBank(string bankType, string bankName, SortedSet<Tuple<string, string>> pairs,
            HashSet<BinaryParameterData> interactions)
        {
            // The match is an exact string comparison on the result of GetSimsciBankType. A type
            // not listed in any branch writes nothing.
            if (bankType == "SRKO")
            {
                // SRKO and PRO share one filler. The type string is passed on so the library
                // objects and header carry the right bank type.
                FillEosBank(bankName, pairs, interactions, bankType);
            }
            else if (bankType == "PRO")
            {
                FillEosBank(bankName, pairs, interactions, bankType);
            }
            else if (bankType == "HENRY")
            {
                FillHenryBank(bankName, pairs, interactions);
            }
            else if (bankType == "NRTL")
            {
                // false selects the VLE type string inside FillNrtlBank, and true selects the LLE
                // one.
                FillNrtlBank(bankName, pairs, interactions, false);
            }
            else if (bankType == "NRTLLL")
            {
                FillNrtlBank(bankName, pairs, interactions, true);
            }
            else if (bankType == "UNIQUAC")
            {
                // The lle flag chooses the type string that FillUniquacBank uses for its header
                // and library calls.
                FillUniquacBank(bankName, pairs, interactions, false);
            }
            else if (bankType == "UNIQLL")
            {
                FillUniquacBank(bankName, pairs, interactions, true);
            }
            else if (bankType == "WILSON")
            {
                FillWilsonBank(bankName, pairs, interactions);
            }
        }

        // Return the simsci bank type
        private static string GetSimsciBankType(string method, string phases)
        {
            // RKS and PR map to their EOS bank types whatever the phases value is.
            if (method == "RKS")
            {
                return "SRKO";
            }
            if (method == "PR")
            {
                return "PRO";
            }
            // Only LLE phases change the NRTL and UNIQUAC types. VLE, VLLE or any other phases
            // fall through and keep the method name.
            if (method == "NRTL" && phases == "LLE")
            {
                return "NRTLLL";
            }
            if (method == "UNIQUAC" && phases == "LLE")
            {
                return "UNIQLL";
            }
            // Methods such as HENRY or WILSON pass through unchanged. They reach a filler only if
            // the method string matches a SelectBank branch exactly.
            return method;
        }

        // Get a set of unique component ppdx name pairs
        private static SortedSet<Tuple<string, string>> GetComponentPairs(HashSet<BinaryParameterData> interactions)
        {
            // A set usually holds one record per parameter for the same pair. The SortedSet
            // collapses those into one entry and orders pairs by first name, then second, which
            // fixes the write and print order.
            SortedSet<Tuple<string, string>> pairs = new SortedSet<Tuple<string, string>>();
            foreach (BinaryParameterData interaction in interactions)
            {
                // Order is kept as given, so (A,B) and (B,A) become two separate pairs.
                pairs.Add(Tuple.Create(interaction.comp1, interaction.comp2));
            }
            return pairs;
        }

        // Fill Simsci binary bank for SRK or PR
        private static void FillEosBank(string bankName, SortedSet<Tuple<string, string>> pairs,
            HashSet<BinaryParameterData> interactions, string bankType)
        {
            // The header is printed once, just before the first pair that is actually written. A
            // bank in which no pair has a K value prints no header.
            bool headerRequired = true;
            foreach (Tuple<string, string> pair in pairs)
            {
                Component comp1, comp2;
                var matches = GetComponentPair(pair, interactions, out comp1, out comp2);
                double kij = 0;
                int kijLine = -1;
                bool hasKij = false;
                foreach (BinaryParameterData interaction in matches)
                {
                    // With |=, hasKij stays true once any K record has a value. A later K record
                    // overwrites kij, while kijLine keeps the first source line.
                    hasKij |= GetBinaryParameter(interaction, "K", ref kij, ref kijLine);
                }
                if (hasKij)
                {
                    if (headerRequired)
                    {
                        PrintBinaryHeader(bankType, bankName, "c0", "c1", "c2");
                    }
                    headerRequired = false;
                    // Only the first of the four slots carries kij. The other three are written as
                    // zeros.
                    double[] values = { kij, 0, 0, 0 };
                    string ssi1 = comp1.SsiAliasNames[0];
                    string ssi2 = comp2.SsiAliasNames[0];
                    // The pair object is created empty before its fields are set.
                    Globals.library.createEmptyObject(Globals.libraryPath, bankName, bankType, ssi1, ssi2);
                    // The four calls write kij with indexes 0 to 3 and a count of 4.
                    Globals.library.setBinaryData(Globals.libraryPath, bankName, bankType, ssi1, ssi2, "kij", 0, 4, values[0]);
                    Globals.library.setBinaryData(Globals.libraryPath, bankName, bankType, ssi1, ssi2, "kij", 1, 4, values[1]);
                    Globals.library.setBinaryData(Globals.libraryPath, bankName, bankType, ssi1, ssi2, "kij", 2, 4, values[2]);
                    Globals.library.setBinaryData(Globals.libraryPath, bankName, bankType, ssi1, ssi2, "kij", 3, 4, values[3]);
                    // refcode is written as 0 for every pair written.
                    Globals.library.setBinaryData(Globals.libraryPath, bankName, bankType, ssi1, ssi2, "refcode", 0);
                    // Only the first three values are printed, matching the three c0–c2 columns in
                    // the header.
                    PrintBinaryData(comp1, comp2, values[0], values[1], values[2]);
                }
            }

        }

        // Fill Simsci binary Henry's law bank
        private static void FillHenryBank(string bankName, SortedSet<Tuple<string, string>> pairs,
            HashSet<BinaryParameterData> interactions)
        {
            // The bank header is printed once, before the first pair that has data.
            bool headerRequired = true;
            foreach (Tuple<string, string> pair in pairs)
            {
                Component comp1, comp2;
                var matches = GetComponentPair(pair, interactions, out comp1, out comp2);
                double val12 = 0, val21 = 0;
                double val12_B = 0, val21_B = 0, val12_C = 0, val21_C = 0, val12_D = 0, val21_D = 0;
                string uom12 = "";
                // A, B and C share aLine, while D keeps its own dLine. uomLine holds the line of
                // the first record that carried a unit.
                int aLine = -1, dLine = -1, uomLine = -1;
                bool found = false;
                foreach (BinaryParameterData interaction in matches)
                {
                    // All four parameters use the unit-aware overload, so uom12 collects units
                    // across A–D of the pair. A pair whose A is in one unit and D in another ends
                    // with "$".
                    found |= GetBinaryParameter(interaction, "A", ref val12, ref val21, ref aLine, ref uom12, ref uomLine);
                    found |= GetBinaryParameter(interaction, "B", ref val12_B, ref val21_B, ref aLine, ref uom12, ref uomLine);
                    found |= GetBinaryParameter(interaction, "C", ref val12_C, ref val21_C, ref aLine, ref uom12, ref uomLine);
                    found |= GetBinaryParameter(interaction, "D", ref val12_D, ref val21_D, ref dLine, ref uom12, ref uomLine);
                }

                if (found)
                {
                    if (headerRequired)
                    {
                        PrintBinaryHeader("Henry", bankName, "c0", "c1", "c2", "c3", "c4");
                    }
                    headerRequired = false;
                    // The forward direction uses the ij values with comp1 as the first component.
                    // The reverse uses the ji values with the components swapped. Each direction
                    // is a separate library object.
                    FillHenryPair(bankName, uomLine, dLine, val12, val12_B, val12_C, val12_D, comp1, comp2, uom12);
                    FillHenryPair(bankName, uomLine, dLine, val21, val21_B, val21_C, val21_D, comp2, comp1, uom12);
                }
            }
        }

        // Fill Simsci binary Henry's law bank for a specific non-zero pair
        private static void FillHenryPair(string bankName, int uomLine, int tDepLine, double A, double B, double C, double D,
            Component comp1, Component comp2, string uom)
        {
            // A direction with all four coefficients zero is skipped. For example, when only ij
            // values were given, the ji values stay 0 and no reverse object is written.
            if (A == 0 && B == 0 && C == 0 && D == 0 )
            {
                return;
            }
            UomUnit uomUnit;
            // The default of 1e-3 applies when no unit was given, when units were inconsistent, or
            // when the conversion lookup returns false.
            double factor = 1e-3;
            // "$" is the marker the unit-aware GetBinaryParameter sets when records of the pair
            // give different units.
            if (uom == "$")
            {
                Utilities.PrintLine("*** Warning - inconsistent pressure units given for the Henry's law {0}-{1} binary (line {2})",
                    comp1.PpdxName, comp2.PpdxName, uomLine);               
            }
            else if (uom != ""  && Uom.GetConversionFactor("Pressure", uom, uomLine, out uomUnit))
            {
                factor = uomUnit.factor;
            }

            // Adding ln(factor) to the constant term multiplies exp of the correlation by factor.
            // With the default 1e-3, ln(factor) is about -6.9078, so A = 10 is stored as about
            // 3.0922. Slot 3 is always 0, and D goes to slot 4.
            double[] values = { A + Math.Log(factor), B, C, 0, D };
            string ssi1 = comp1.SsiAliasNames[0];
            string ssi2 = comp2.SsiAliasNames[0];
            Globals.library.createEmptyObject(Globals.libraryPath, bankName, "HENRY", ssi1, ssi2);
            // Each call writes one element of the five-element "c" array by index.
            Globals.library.setBinaryData(Globals.libraryPath, bankName, "HENRY", ssi1, ssi2, "c", 0, 5, values[0]);
            Globals.library.setBinaryData(Globals.libraryPath, bankName, "HENRY", ssi1, ssi2, "c", 1, 5, values[1]);
            Globals.library.setBinaryData(Globals.libraryPath, bankName, "HENRY", ssi1, ssi2, "c", 2, 5, values[2]);
            Globals.library.setBinaryData(Globals.libraryPath, bankName, "HENRY", ssi1, ssi2, "c", 3, 5, values[3]);
            Globals.library.setBinaryData(Globals.libraryPath, bankName, "HENRY", ssi1, ssi2, "c", 4, 5, values[4]);
            Globals.library.setBinaryData(Globals.libraryPath, bankName, "HENRY", ssi1, ssi2, "refcode", 0);
            // All five values are printed, matching the c0–c4 header.
            PrintBinaryData(comp1, comp2, values[0], values[1], values[2], values[3], values[4]);
        }

        // Fill Simsci binary NRTL bank
        private static void FillNrtlBank(string bankName, SortedSet<Tuple<string, string>> pairs,
            HashSet<BinaryParameterData> interactions, bool lle)
        {
            bool headerRequired = true;
            foreach (Tuple<string, string> pair in pairs)
            {
                Component comp1, comp2;
                var matches = GetComponentPair(pair, interactions, out comp1, out comp2);
                double val12 = 0, val21 = 0;
                double val12_B = 0, val21_B = 0, val12_C = 0, val21_C = 0, val12_D = 0, val21_D = 0;
                double val12_E = 0, val12_A1 = 0;
                // One line number is shared by all six parameters and keeps the line of the first
                // record found.
                int linenum = -1;
                bool found = false;
                foreach (BinaryParameterData interaction in matches)
                {
                    found |= GetBinaryParameter(interaction, "A", ref val12, ref val21, ref linenum);
                    found |= GetBinaryParameter(interaction, "B", ref val12_B, ref val21_B, ref linenum);
                    found |= GetBinaryParameter(interaction, "C", ref val12_C, ref val21_C, ref linenum);
                    found |= GetBinaryParameter(interaction, "D", ref val12_D, ref val21_D, ref linenum);
                    // ALPHA and BETA are read one-sided. Any ji value on those records is
                    // discarded by the short overload.
                    found |= GetBinaryParameter(interaction, "ALPHA", ref val12_E, ref linenum);
                    found |= GetBinaryParameter(interaction, "BETA", ref val12_A1, ref linenum);
                }

                if (found)
                {
                    // The lle flag picks the bank type string used for both the header and the
                    // library calls.
                    string bankType = lle ? "NRTLLL" : "NRTL";
                    if (headerRequired)
                    {
                        PrintBinaryHeader(bankType, bankName, "a", "b", "c", "d", "e", "f", "alpha", "beta");
                    }
                    headerRequired = false;
                    // PPDX A, B, C and D map to SimSci a, b, d and e in both directions. c and f
                    // are always written as zero.
                    double Aij = val12;
                    double Aji = val21;
                    double Bij = val12_B;
                    double Bji = val21_B;
                    double Cij = 0;
                    double Cji = 0;
                    double Dij = val12_C;
                    double Dji = val21_C;
                    double Eij = val12_D;
                    double Eji = val21_D;
                    double Fij = 0;
                    double Fji = 0;
                    // This keeps alphaij + betaij·T equal to ALPHA + BETA·(T − 273.15). For
                    // example, ALPHA 0.3 and BETA 0.001 give alphaij = 0.3 − 0.27315 = 0.02685.
                    double alphaij = val12_E - val12_A1 * 273.15;
                    double betaij = val12_A1;
                    string ssi1 = comp1.SsiAliasNames[0];
                    string ssi2 = comp2.SsiAliasNames[0];
                    Globals.library.createEmptyObject(Globals.libraryPath, bankName, bankType, ssi1, ssi2);
                    Globals.library.setBinaryData(Globals.libraryPath, bankName, bankType, ssi1, ssi2, "aij", Aij);
                    Globals.library.setBinaryData(Globals.libraryPath, bankName, bankType, ssi1, ssi2, "bij", Bij);
                    Globals.library.setBinaryData(Globals.libraryPath, bankName, bankType, ssi1, ssi2, "cij", Cij);
                    Globals.library.setBinaryData(Globals.libraryPath, bankName, bankType, ssi1, ssi2, "dij", Dij);
                    Globals.library.setBinaryData(Globals.libraryPath, bankName, bankType, ssi1, ssi2, "eij", Eij);
                    Globals.library.setBinaryData(Globals.libraryPath, bankName, bankType, ssi1, ssi2, "fij", Fij);
                    Globals.library.setBinaryData(Globals.libraryPath, bankName, bankType, ssi1, ssi2, "aji", Aji);
                    Globals.library.setBinaryData(Globals.libraryPath, bankName, bankType, ssi1, ssi2, "bji", Bji);
                    Globals.library.setBinaryData(Globals.libraryPath, bankName, bankType, ssi1, ssi2, "cji", Cji);
                    Globals.library.setBinaryData(Globals.libraryPath, bankName, bankType, ssi1, ssi2, "dji", Dji);
                    Globals.library.setBinaryData(Globals.libraryPath, bankName, bankType, ssi1, ssi2, "eji", Eji);
                    Globals.library.setBinaryData(Globals.libraryPath, bankName, bankType, ssi1, ssi2, "fji", Fji);
                    Globals.library.setBinaryData(Globals.libraryPath, bankName, bankType, ssi1, ssi2, "alphaij", alphaij);
                    Globals.library.setBinaryData(Globals.libraryPath, bankName, bankType, ssi1, ssi2, "betaij", betaij);
                    Globals.library.setBinaryData(Globals.libraryPath, bankName, bankType, ssi1, ssi2, "refcode", 0);
                    // The first row carries the pair names and all eight ij-side values, including
                    // alpha and beta.
                    PrintBinaryData(comp1, comp2, Aij, Bij, Cij, Dij, Eij, Fij, alphaij, betaij);
                    // The second row has a blank name prefix and prints only the six ji-side
                    // coefficients.
                    PrintBinaryData(null, null, Aji, Bji, Cji, Dji, Eji, Fji);

                }
            }
        }

        // Fill Simsci binary UNIQUAC bank
        private static void FillUniquacBank(string bankName, SortedSet<Tuple<string, string>> pairs,
            HashSet<BinaryParameterData> interactions, bool lle)
        {
            // As in the other fillers, the header appears only once a pair has data.
            bool headerRequired = true;
            foreach (Tuple<string, string> pair in pairs)
            {
                Component comp1, comp2;
                var matches = GetComponentPair(pair, interactions, out comp1, out comp2);
                double val12 = 0, val21 = 0;
                double val12_B = 0, val21_B = 0, val12_C = 0, val21_C = 0, val12_D = 0, val21_D = 0;
                int aLine = -1;
                bool found = false;
                foreach (BinaryParameterData interaction in matches)
                {
                    // A single aLine records the first source line among the four parameters.
                    found |= GetBinaryParameter(interaction, "A", ref val12, ref val21, ref aLine);
                    found |= GetBinaryParameter(interaction, "B", ref val12_B, ref val21_B, ref aLine);
                    found |= GetBinaryParameter(interaction, "C", ref val12_C, ref val21_C, ref aLine);
                    found |= GetBinaryParameter(interaction, "D", ref val12_D, ref val21_D, ref aLine);
                }

                if (found)
                {
                    // The type string chosen here is used for both the header and every library
                    // call for this pair.
                    string bankType = lle ? "UNIQUACLL" : "UNIQUAC";
                    if (headerRequired)
                    {
                        PrintBinaryHeader(bankType, bankName, "a", "b", "c", "d");
                    }
                    headerRequired = false;
                    // Every coefficient is negated, and PPDX A and B trade places. For example, A
                    // = 100 and B = 2 give aij = −2 and bij = −100, while C and D keep their
                    // letters with the sign flipped.
                    double Aij = -val12_B;
                    double Aji = -val21_B;
                    double Bij = -val12;
                    double Bji = -val21;
                    double Cij = -val12_C;
                    double Cji = -val21_C;
                    double Dij = -val12_D;
                    double Dji = -val21_D;
                    string ssi1 = comp1.SsiAliasNames[0];
                    string ssi2 = comp2.SsiAliasNames[0];
                    Globals.library.createEmptyObject(Globals.libraryPath, bankName, bankType, ssi1, ssi2);
                    Globals.library.setBinaryData(Globals.libraryPath, bankName, bankType, ssi1, ssi2, "aij", Aij);
                    Globals.library.setBinaryData(Globals.libraryPath, bankName, bankType, ssi1, ssi2, "aji", Aji);
                    Globals.library.setBinaryData(Globals.libraryPath, bankName, bankType, ssi1, ssi2, "bij", Bij);
                    Globals.library.setBinaryData(Globals.libraryPath, bankName, bankType, ssi1, ssi2, "bji", Bji);
                    Globals.library.setBinaryData(Globals.libraryPath, bankName, bankType, ssi1, ssi2, "cij", Cij);
                    Globals.library.setBinaryData(Globals.libraryPath, bankName, bankType, ssi1, ssi2, "cji", Cji);
                    Globals.library.setBinaryData(Globals.libraryPath, bankName, bankType, ssi1, ssi2, "dij", Dij);
                    Globals.library.setBinaryData(Globals.libraryPath, bankName, bankType, ssi1, ssi2, "dji", Dji);
                    Globals.library.setBinaryData(Globals.libraryPath, bankName, bankType, ssi1, ssi2, "refcode", 0);
                    // The ij row is printed with the pair names, and the ji row is printed under a
                    // blank prefix.
                    PrintBinaryData(comp1, comp2, Aij, Bij, Cij, Dij);
                    PrintBinaryData(null, null, Aji, Bji, Cji, Dji);
                }
            }
        }

        // Fill Simsci binary Wilson bank
        private static void FillWilsonBank(string bankName, SortedSet<Tuple<string, string>> pairs,
            HashSet<BinaryParameterData> interactions)
        {
            // The header is printed once, before the first written pair.
            bool headerRequired = true;
            foreach (Tuple<string, string> pair in pairs)
            {
                Component comp1, comp2;
                var matches = GetComponentPair(pair, interactions, out comp1, out comp2);
                double val12 = 0, val21 = 0;
                double val12_B = 0, val21_B = 0, val12_C = 0, val21_C = 0, val12_D = 0, val21_D = 0;
                int aLine = -1;
                bool found = false;
                foreach (BinaryParameterData interaction in matches)
                {
                    found |= GetBinaryParameter(interaction, "A", ref val12, ref val21, ref aLine);
                    found |= GetBinaryParameter(interaction, "B", ref val12_B, ref val21_B, ref aLine);
                    found |= GetBinaryParameter(interaction, "C", ref val12_C, ref val21_C, ref aLine);
                    found |= GetBinaryParameter(interaction, "D", ref val12_D, ref val21_D, ref aLine);
                }

                if (found)
                {
                    if (headerRequired)
                    {
                        PrintBinaryHeader("WILSON", bankName, "a", "b", "c", "d");
                    }
                    headerRequired = false;
                    // A and B trade places, and so do C and D, with no sign change. For example, A
                    // = 500, B = 1.2, C = 3, D = 4 give a = 1.2, b = 500, c = 4, d = 3.
                    double Aij = val12_B;
                    double Aji = val21_B;
                    double Bij = val12;
                    double Bji = val21;
                    double Cij = val12_D;
                    double Cji = val21_D;
                    double Dij = val12_C;
                    double Dji = val21_C;
                    string ssi1 = comp1.SsiAliasNames[0];
                    string ssi2 = comp2.SsiAliasNames[0];
                    Globals.library.createEmptyObject(Globals.libraryPath, bankName, "WILSON", ssi1, ssi2);
                    Globals.library.setBinaryData(Globals.libraryPath, bankName, "WILSON", ssi1, ssi2, "aij", Aij);
                    Globals.library.setBinaryData(Globals.libraryPath, bankName, "WILSON", ssi1, ssi2, "aji", Aji);
                    Globals.library.setBinaryData(Globals.libraryPath, bankName, "WILSON", ssi1, ssi2, "bij", Bij);
                    Globals.library.setBinaryData(Globals.libraryPath, bankName, "WILSON", ssi1, ssi2, "bji", Bji);
                    Globals.library.setBinaryData(Globals.libraryPath, bankName, "WILSON", ssi1, ssi2, "cij", Cij);
                    Globals.library.setBinaryData(Globals.libraryPath, bankName, "WILSON", ssi1, ssi2, "cji", Cji);
                    Globals.library.setBinaryData(Globals.libraryPath, bankName, "WILSON", ssi1, ssi2, "dij", Dij);
                    Globals.library.setBinaryData(Globals.libraryPath, bankName, "WILSON", ssi1, ssi2, "dji", Dji);
                    Globals.library.setBinaryData(Globals.libraryPath, bankName, "WILSON", ssi1, ssi2, "refcode", 0);
                    // eqnForm 1 and volRatio 0 are written as fixed values for every Wilson pair.
                    Globals.library.setBinaryData(Globals.libraryPath, bankName, "WILSON", ssi1, ssi2, "eqnForm", 1);
                    Globals.library.setBinaryData(Globals.libraryPath, bankName, "WILSON", ssi1, ssi2, "volRatio", 0);
                    PrintBinaryData(comp1, comp2, Aij, Bij, Cij, Dij);
                    // Unlike the NRTL and UNIQUAC rows, the reverse row is labelled with the
                    // components swapped.
                    PrintBinaryData(comp2, comp1, Aji, Bji, Cji, Dji);

                }
            }
        }

        // Return component records and a subset of interactions for PPDX binary by ppdx names
        private static IEnumerable<BinaryParameterData> GetComponentPair(Tuple<string,string> pair,
            HashSet<BinaryParameterData> interactions, out Component comp1, out Component comp2)
        {
            // Both component records are looked up by PPDX name in Globals.componentList.
            comp1 = Globals.componentList[pair.Item1];
            comp2 = Globals.componentList[pair.Item2];
            // The filter keeps only records in the same order as the pair. It is lazy and is
            // evaluated when the caller's foreach runs.
            return interactions.Where(i => i.comp1 == pair.Item1 && i.comp2 == pair.Item2);
        }

        // Return true iff a populated binary parameter exists; i.e. it has a name match and at least one defined value.
        private static bool GetBinaryParameter(BinaryParameterData interaction, string name, ref double ij, ref double ji, ref int lineNo)
        {
            // The parameter name is compared exactly, including case.
            if (interaction.param != name)
            {
                return false;
            }
            // A record naming the parameter but holding neither value counts as not found and
            // changes nothing.
            if (!interaction.ij.HasValue && !interaction.ji.HasValue)
            {
                return false;
            }
            // Only the side that has a value is assigned. An absent side keeps whatever an earlier
            // record, or the caller's initial 0, left there.
            if (interaction.ij.HasValue)
            {
                ij = interaction.ij.Value;
            }
            if (interaction.ji.HasValue)
            {
                ji = interaction.ji.Value;
            }

            // Record the source of the parameter
            if (lineNo < 0)
            {
                // lineNo starts at −1 in the callers, so only the first matching record's line is
                // kept.
                lineNo = interaction.sourceLine;
            }
            return true;
        }

        // Return true iff a populated binary parameter exists and qualifies as per GetBinaryParameter override .
        private static bool GetBinaryParameter(BinaryParameterData interaction, string name, ref double ij, ref int lineNo)
        {
            // The ji value is read into a throwaway local. The call still returns true when only
            // ji is present.
            double ji = 0;
            return GetBinaryParameter(interaction, name, ref ij, ref ji, ref lineNo);
        }

        // Return true iff a populated binary parameter and uom exists and qualifies as per GetBinaryParameter override.
        // The return uom will be set to the uom if consistent or "$" if inconsistent. An empty uom indicates none given.
        private static bool GetBinaryParameter(BinaryParameterData interaction, string name, ref double ij, ref double ji, ref int lineNo,
            ref string uom, ref int uomLineNo)
        {
           // Unit handling runs only when the parameter was found on this record and the record
           // carries a non-empty unit.
           bool found = GetBinaryParameter(interaction, name, ref ij, ref ji, ref lineNo);
            // A found record with no unit leaves uom and uomLineNo unchanged.
            if (found && !string.IsNullOrEmpty(interaction.uom))
            {

                // Record the source of uom
                if (uomLineNo < 0)
                {
                    // Only the first record with a unit sets the line used in the inconsistency
                    // warning.
                    uomLineNo = interaction.sourceLine;
                }

                // For example, "bar" then "bar" leaves "bar", while "bar" then "kPa" gives "$".
                // Later units are then compared against "$".
                if (string.IsNullOrEmpty(uom))
                {
                    // Return the parameter's uom if none set
                    uom = interaction.uom;
                }
                else if (uom != interaction.uom)
                {
                    // Return "$" if inconsistent
                    uom = "$";
                }

            }
            // The result is the plain found flag. A unit mismatch does not stop the values from
            // being taken.
            return found;
        }

        // Print banner for Simsci binary bank creation
        static void PrintBinaryHeader(string bankType, string bankName, params string[] names)
        {
            // The banner line names the bank type and bank name before the column headings.
            Utilities.PrintBankHeader("{0} bank {1}", bankType, bankName);
            // This prefix is 44 characters wide, matching the pair-name prefix and the blank
            // prefix of data rows.
            string header = "       PPDX Binary           SimSci Binary  ";
            string header2 = "-------------------------  -----------------";
            foreach (string name in names)
            {
                // Each name is centred in a 10-character column. For example, "c0" gives (8−2)/2 =
                // 3, so 5 leading spaces, and "alpha" gives 1, so 3 leading spaces. Names up to 8
                // characters fit whole.
                int spaces = (8 - name.Length) / 2;
                string txt = new string(' ', spaces + 2) + name + "           ";
                // The trailing spaces and Substring cut every column to exactly 10 characters, the
                // width FormatValue produces.
                header += txt.Substring(0, 10);
                header2 += "  --------";
            }
            Utilities.PrintBankData(header);
            Utilities.PrintBankData(header2);
        }

        // Print a row of Simsci binary bank data
        static void PrintBinaryData(Component comp1, Component comp2, params double[] values)
        {
            string txt;
            if (comp1 != null)
            {
                // Format ppdx and SSI alias pair consistently up to the size limit
                string ppdx1 = LimitString(comp1.PpdxName, 12);
                // Names are cut to 12 characters for PPDX and 8 for SSI aliases. The joined pairs
                // then fit the 25- and 17-character fields: 12+1+12 and 8+1+8.
                string ppdx2 = LimitString(comp2.PpdxName, 12);
                string ssi1 = LimitString(comp1.SsiAliasNames[0], 8);
                string ssi2 = LimitString(comp2.SsiAliasNames[0], 8);
                // PadRight only widens, so the fixed limits above are what keep the fields
                // aligned.
                string pair1 = PadString(ppdx1 + "-" + ppdx2, 25);
                string pair2 = PadString(ssi1 + "-" + ssi2, 17);
                txt =  pair1 + "  " + pair2;
            }
            else
            {
                // A null first component gives a continuation row, with 44 blanks under the pair
                // columns.
                txt = new string(' ', 44);
            }
            foreach (double value in values)
            {
                // Each value adds one 10-character column.
                txt += FormatValue(value);
            }
            Utilities.PrintBankData(txt);
        }

        // Limit a string
        static string LimitString(string text, int length)
        {
            // Text longer than the limit is truncated. Shorter text is returned as is.
            return text.Length > length ? text.Substring(0, length) : text;
        }

        // Pad a string
        static string PadString(string text, int length)
        {
            // Text is padded with spaces on the right. It is never shortened.
            return text.PadRight(length);
        }

        // Format a double to be 8 characters wide as per Simsci binary bank
        static string FormatValue(double value)
        {
            // Zero, including −0, becomes a right-aligned "0" in 10 columns and skips the
            // precision search.
            if (value == 0)
            {
                return "         0";
            }
            string txt = String.Empty;
            // Precision drops from G6 toward G1 until the text is at most 8 characters. For
            // example, 0.0012345678 gives "0.00123457" (10 characters) at G6, "0.0012346" (9) at
            // G5 and "0.001235" (8) at G4. If nothing fits, the G1 text is kept.
            for (int p = 6; p > 0; p--)
            {
                txt = String.Format("{0:G" + p.ToString() + "}", value);
                if (txt.Length <= 8)
                {
                    break;
                }
            }
            // Left padding to 10 right-aligns the value and leaves at least two spaces between
            // columns.
            return txt.PadLeft(10);
        }
    }
}
