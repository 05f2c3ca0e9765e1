/*
 * Loads a unit-of-measure table from a text file into static state, then converts values and maps
 * units to numeric codes. ReadUomFile must run first: it fills uomFactors with one UomClass per
 * category, and each class maps unit names to a factor, an offset and a mole/weight basis.
 * InitializePropCodes then looks up a fixed list of class/unit pairs in that table and keeps the
 * factors it finds. GetPropUnitCode later matches any unit to a code by its factor and offset
 * rather than its name. A failed unit lookup adds a placeholder entry to the shared table.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace PPDXImport
{
    public class Uom
    {
        internal static bool uomRead = false;
        /// <summary>
        /// Keyed by the category name from the file. It must be loaded before any lookup, since the
        /// lookup methods call ContainsKey on it directly.
        /// </summary>
        private static Dictionary<string, UomClass> uomFactors = null;
        private static List<PropCode> propCodes = null;
        /// <summary>
        /// Shared identity entry stored under unit names that were looked up but are absent from
        /// the file. Callers compare against it by reference to tell it from a real unit that also
        /// has factor 1 and offset 0.
        /// </summary>
        private static readonly UomUnit missingUnit = new UomUnit(1, 0, Basis.None);

        /// <summary>
        /// propCodes keeps the factors taken from the previous table until InitializePropCodes runs
        /// again.
        /// </summary>
        public static void Reset()
        {
            uomRead = false;
            uomFactors = null;
        }

        /// <summary>
        /// Blank lines separate categories, and each category is one category line followed by its
        /// unit lines. Returns true only on reaching an "End" line, which must be the whole line
        /// with case ignored. A format error or a missing End returns false, and uomFactors keeps
        /// the categories parsed before the failure.
        /// </summary>
        internal static bool ReadUomFile(StreamReader uomFile)
        {
            uomFactors = new Dictionary<string, UomClass>();

            Queue<string> buffer = ReadIntoBuffer(uomFile);
            if (buffer == null)
            {
                return false;
            }

            while (buffer.Count > 0)
            {
                if (string.IsNullOrWhiteSpace(buffer.Peek()))
                {
                    _ = buffer.Dequeue();
                    continue;
                }

                if (string.Compare(buffer.Peek(), "End", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    return true;
                }

                UomClass newClass = new UomClass();
                if (!ProcessUomCategory(buffer, newClass))
                {
                    return false;
                }

                if (!ProcessUomUnits(buffer, newClass))
                {
                    return false;
                }
            }

            Utilities.PrintLine("*** Error - uom data file 'PPDXImport.uom' has no 'End' line");
            return false;
        }

        /// <summary>
        /// Reads the whole stream, then strips only the blank and "!" lines at the top. The loop
        /// stops at the first other line, so a "!" line further down is parsed as data.
        /// </summary>
        private static Queue<string> ReadIntoBuffer(StreamReader uomFile)
        {
            Queue<string> buffer = new Queue<string>();
            string line;
            while ((line = uomFile.ReadLine()) != null)
            {
                buffer.Enqueue(line);
            }

            while (buffer.Count > 0)
            {
                if (string.IsNullOrWhiteSpace(buffer.Peek()))
                {
                    _ = buffer.Dequeue();
                    continue;
                }

                // comments are allowed in PPDXImport.uom file
                if (buffer.Peek().StartsWith("!"))
                {
                    _ = buffer.Dequeue();
                    continue;
                }

                break;
            }

            if (buffer.Count == 0)
            {
                Utilities.PrintLine("*** Error - empty uom data file 'PPDXImport.uom'");
                return null;
            }

            return buffer;
        }

        /// <summary>
        /// Consumes a line of the form "class baseUnit [M|W]". specs[2] is "" when there is no
        /// third field, because SplitLine pads the list. The base unit gets factor 1 and offset 0,
        /// so values already in it convert unchanged. A repeated class name replaces the earlier
        /// class.
        /// </summary>
        private static bool ProcessUomCategory(Queue<string> buffer, UomClass newClass)
        {
            List<string> specs = SplitLine(buffer);
            if (specs == null)
            {
                return false;
            }

            newClass.baseUnit = specs[1];
            if (specs[2] == "M")
            {
                newClass.classFactors[specs[1]] = new UomUnit(1, 0, Basis.Mol);
            }
            else if (specs[2] == "W")
            {
                newClass.classFactors[specs[1]] = new UomUnit(1, 0, Basis.Wt);
            }
            else
            {
                newClass.classFactors[specs[1]] = new UomUnit(1, 0, Basis.None);
            }

            uomFactors[specs[0]] = newClass;
            return true;
        }

        /// <summary>
        /// Reads unit lines until a blank line or the end of the buffer, and a repeated unit
        /// overwrites the earlier one. For example "KPA 1000" splits to KPA, 1000 and the padding
        /// "", giving factor 1000, offset 0 and basis None. "X 1/3 M" gives factor 0.333, offset 0
        /// and basis Mol.
        /// </summary>
        private static bool ProcessUomUnits(Queue<string> buffer, UomClass newClass)
        {
            while (buffer.Count > 0 && !string.IsNullOrWhiteSpace(buffer.Peek()))
            {
                List<string> specs = SplitLine(buffer);
                if (specs == null)
                {
                    return false;
                }

                double factor = ParseFactorOrRatio(specs[1], 1);
                double offset = ParseFactorOrRatio(specs[2], 0);
                // The basis letter is read only from the third field. On a line with both an
                // offset and a letter, the letter is a fourth field and is not read.
                if (specs[2] == "M")
                {
                    newClass.classFactors[specs[0]] = new UomUnit(factor, offset, Basis.Mol);
                }
                else if (specs[2] == "W")
                {
                    newClass.classFactors[specs[0]] = new UomUnit(factor, offset, Basis.Wt);
                }
                else
                {
                    newClass.classFactors[specs[0]] = new UomUnit(factor, offset, Basis.None);
                }
            }

            return true;
        }

        /// <summary>
        /// Dequeues and splits the next line on tabs and spaces, dropping empty fields. The
        /// appended "" lets callers read index 2 without checking Count. With fewer than two fields
        /// the line is still consumed, but the result is null.
        /// </summary>
        private static List<string> SplitLine(Queue<string> buffer)
        {
            char[] separators = { '\t', ' ' };
            List<string> specs = buffer.Dequeue().Split(separators, StringSplitOptions.RemoveEmptyEntries).ToList();

            if (specs.Count < 2)
            {
                Utilities.PrintLine("*** Error - uom data file 'PPDXImport.Uom' has invalid format");
                return null;
            }

            specs.Add("");
            return specs;
        }

        /// <summary>
        /// Accepts a number or a ratio, so "5/9" returns 0.5556. A bad numerator falls back to
        /// defVal and a bad denominator to 1. Two or more slashes print an error and return defVal.
        /// "W" and "M" may occupy the offset field, so they read as the default.
        /// </summary>
        private static double ParseFactorOrRatio(string text, double defVal)
        {
            if (text == "" || text == "W" || text == "M")
            {
                return defVal;
            }

            string[] parts = text.Split('/');
            if (parts.Length == 0)
            {
                return defVal;
            }

            if (parts.Length == 1)
            {
                return ParseFactor(parts[0], defVal);
            }

            if (parts.Length == 2)
            {
                return ParseFactor(parts[0], defVal) / ParseFactor(parts[1], 1);
            }

            Utilities.PrintLine("*** Error - invalid numeric value '{0}' found in 'PPDXImport.uom'", text);
            return defVal;
        }

        /// <summary>
        /// Fortran-style exponents are accepted by turning d/D into e/E, so "1.0D3" parses as 1000.
        /// The invariant culture makes "," a thousands separator on any machine.
        /// </summary>
        private static double ParseFactor(string text, double defVal)
        {
            if (double.TryParse(text.Replace('d', 'e').Replace('D', 'E'), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out double result))
            {
                return result;
            }

            Utilities.PrintLine("*** Error - invalid numeric value '{0}' found in 'PPDXImport.uom'", text);
            return defVal;
        }

        /// <summary>
        /// Must run after ReadUomFile. The IntegratedCp entries reuse the Cp unit names, because
        /// GetConversionFactor looks them up under Cp, but they carry the Enthalpy codes.
        /// </summary>
        internal static void InitializePropCodes()
        {
            propCodes = new List<PropCode>();

            AddPropCode("Pressure", "D/CM^2", 4010);
            AddPropCode("Pressure", "N/M^2", 4012);
            AddPropCode("Pressure", "PA", 4014);
            AddPropCode("Pressure", "KPA", 4015);
            AddPropCode("Pressure", "MPA", 4016);
            AddPropCode("Pressure", "BAR", 4017);
            AddPropCode("Pressure", "MMHG", 4019);
            AddPropCode("Pressure", "KG/CM^2", 4021);
            AddPropCode("Pressure", "ATM", 4025);
            AddPropCode("Pressure", "PSIA", 4026);
            AddPropCode("Pressure", "INHG", 4032);
            AddPropCode("Pressure", "MBAR", 4033);

            AddPropCode("Density", "G/LIT", 19012);
            AddPropCode("Density", "KG/LIT", 19018);
            AddPropCode("Density", "LB/GAL", 19026);
            AddPropCode("Density", "LB/BBL", 19030);
            AddPropCode("Density", "G/CM^3", 19063);
            AddPropCode("Density", "G/M^3", 19067);
            AddPropCode("Density", "KG/CM^3", 19073);
            AddPropCode("Density", "KG/M^3", 19081);
            AddPropCode("Density", "LB/IN^3", 19089);
            AddPropCode("Density", "LB/FT^3", 19091);

            AddPropCode("Enthalpy", "J/G", 28010);
            AddPropCode("Enthalpy", "J/KG", 28012);
            AddPropCode("Enthalpy", "KJ/G", 28016);
            AddPropCode("Enthalpy", "KJ/KG", 28018);
            AddPropCode("Enthalpy", "CAL/G", 28028);
            AddPropCode("Enthalpy", "CAL/KG", 28030);
            AddPropCode("Enthalpy", "KCAL/G", 28034);
            AddPropCode("Enthalpy", "KCAL/KG", 28036);
            AddPropCode("Enthalpy", "BTU/LB", 28070);

            AddPropCode("Cp", "J/(G*K)", 30010);
            AddPropCode("Cp", "J/(KG*K)", 30012);
            AddPropCode("Cp", "KJ/(G*K)", 30014);
            AddPropCode("Cp", "KJ/(KG*K)", 30016);
            AddPropCode("Cp", "CAL/(G*K)", 30022);
            AddPropCode("Cp", "CAL/(KG*K)", 30024);
            AddPropCode("Cp", "KCAL/(G*K)", 30026);
            AddPropCode("Cp", "KCAL/(KG*K)", 30028);
            AddPropCode("Cp", "BTU/(LB*F)", 30030);
            AddPropCode("IntegratedCp", "J/(G*K)", 28010);
            AddPropCode("IntegratedCp", "J/(KG*K)", 28012);
            AddPropCode("IntegratedCp", "KJ/(G*K)", 28016);
            AddPropCode("IntegratedCp", "KJ/(KG*K)", 28018);
            AddPropCode("IntegratedCp", "CAL/(G*K)", 28028);
            AddPropCode("IntegratedCp", "CAL/(KG*K)", 28030);
            AddPropCode("IntegratedCp", "KCAL/(G*K)", 28034);
            AddPropCode("IntegratedCp", "KCAL/(KG*K)", 28036);
            AddPropCode("IntegratedCp", "BTU/(LB*F)", 28070);

            AddPropCode("Conductivity", "W/(M*K)", 35010);
            AddPropCode("Conductivity", "KW/(M*K)", 35014);
            AddPropCode("Conductivity", "CAL/(SEC*CM*C)", 35018);
            AddPropCode("Conductivity", "CAL/(HR*M*C)", 35020);
            AddPropCode("Conductivity", "KCAL/(HR*M*C)", 35022);
            AddPropCode("Conductivity", "BTU/(HR*FT*F)", 35024);

            AddPropCode("Viscosity", "CP", 40010);
            AddPropCode("Viscosity", "PA*S", 40012);
            AddPropCode("Viscosity", "LB*S/FT^2", 40029);

            AddPropCode("Surface", "DYNE/CM", 42012);
            AddPropCode("Surface", "N/M", 42015);
        }

        // Example: AddPropCode("Cp", "BTU/(LB*F)", 30030);
        private static void AddPropCode(string uomClass, string uomUnit, int propCode)
        {
            bool found = GetConversionFactor(uomClass, uomUnit, 0, out UomUnit unit);
            // A second lookup of an absent name, such as the IntegratedCp entry after its Cp twin
            // failed, returns true with missingUnit. The reference check keeps that entry out of
            // propCodes.
            if (found && unit != null && !ReferenceEquals(unit, missingUnit))
            {
                propCodes.Add(new PropCode(uomClass, unit.factor, unit.offset, propCode));
            }
        }

        /// <summary>
        /// Null input, or an unrecognized class or unit, returns false and passes the value
        /// through. The offset is added before scaling: factor 5/9 with offset -32 turns 212 into
        /// (212 - 32) * 5/9 = 100.
        /// </summary>
        internal static bool Convert(double? valueIn, out double? valueOut, string uomClass, string uomUnit, int uomLine)
        {
            if (!valueIn.HasValue)
            {
                valueOut = valueIn;
                return false;
            }

            if (!GetConversionFactor(uomClass, uomUnit, uomLine, out UomUnit unit))
            {
                valueOut = valueIn; // if unrecognized unit, simply return original value
                return false;
            }

            double? temp = valueIn + unit.offset;
            double factor = unit.factor;
            valueOut = temp * factor;
            return true;
        }

        /// <summary>
        /// IntegratedCp is looked up as Cp. The placeholders succeed with the identity factor. An
        /// unknown class fails with the identity factor and prints nothing.
        /// </summary>
        internal static bool GetConversionFactor(string uomClass, string uomUnit, int uomLine, out UomUnit uom)
        {
            string uclass = uomClass == "IntegratedCp" ? "Cp" : uomClass;

            // "" is a placeholder for "Missing value" or "No record read" or "No record found"
            if (uomUnit == "" || uomUnit == "-" || uomUnit == "$")
            {
                uom = new UomUnit(1, 0, Basis.None);
                return true;
            }

            if (!uomFactors.ContainsKey(uclass))
            {
                uom = new UomUnit(1, 0, Basis.None);
                return false;
            }    

            // Each absent unit is cached and reported only once. Later lookups of it return true
            // with factor 1 and offset 0, so Convert returns false only the first time. The
            // message names the class as passed in, even when the lookup used Cp.
            if (!uomFactors[uclass].classFactors.ContainsKey(uomUnit))
            {
                uom = missingUnit;
                uomFactors[uclass].classFactors[uomUnit] = uom;
                Utilities.PrintLine("*** Error - {0} unit '{1}' (line {2}) not found - enter the appropriate factor into the PPDXImport.uom file", uomClass,  uomUnit, uomLine);
                return false;
            }

            uom = uomFactors[uclass].classFactors[uomUnit];
            return true;
        }

        /// <summary>
        /// Unlike GetConversionFactor, this does not map IntegratedCp to Cp. An unknown class gives
        /// an empty string.
        /// </summary>
        internal static string GetBaseUnit(string uomClass)
        {
            if (!uomFactors.ContainsKey(uomClass))
            {
                return string.Empty;
            }

            return uomFactors[uomClass].baseUnit;
        }

        /// <summary>
        /// Maps K, C, R and F, compared case-sensitively, to 10 to 13. A placeholder or any other
        /// unit prints an error and returns 0.
        /// </summary>
        internal static int GetTempUnitCode(string uomUnit, int uomLine)
        {
            if (uomUnit == "" || uomUnit == "-" || uomUnit == "$")
            {
                Utilities.PrintLine("*** Error - Temperature unit (line {0}) is required by SimCentral for correlations", uomLine);
                return 0;
            }

            if (uomUnit == "K")
            {
                return 10;
            }

            if (uomUnit == "C")
            {
                return 11;
            }

            if (uomUnit == "R")
            {
                return 12;
            }

            if (uomUnit == "F")
            {
                return 13;
            }

            Utilities.PrintLine("*** Error - Temperature unit '{0}' (line {1}) is not supported by SimCentral for correlations", uomUnit, uomLine);
            return 0;
        }

        /// <summary>
        /// Returns a unit code or 0, and sets basis from the unit's M/W marking before the code
        /// search, so basis stays set even when 0 is returned. Placeholder units are an error here,
        /// although GetConversionFactor accepts them.
        /// </summary>
        internal static int GetPropUnitCode(string uomClass, string uomUnit, int uomLine, string propName, out Basis basis)
        {
            basis = Basis.None;

            // "" is a placeholder for "Missing value" or "No record read" or "No record found"
            if (uomUnit == "" || uomUnit == "-" || uomUnit == "$")
            {
                Utilities.PrintLine("*** Error - {0} unit (line {1}) is required by SimCentral for correlations", uomClass, uomLine);
                return 0;
            }

            bool found = GetConversionFactor(uomClass, uomUnit, uomLine, out UomUnit unit);
            // An absent unit arrives either as a failed lookup, already reported, or as the cached
            // missingUnit, which returns 0 without a second message.
            if (!found || unit == null || ReferenceEquals(unit, missingUnit)) 
            {
                return 0; // shouldn't happen
            }

            basis = unit.molOrWt;
            int propCode;
            // The special case is checked first, so its code takes precedence over a table match.
            if ((propCode = CheckForSpecialUnitCode(uomClass, uomUnit, unit)) > 0)
            {
                return propCode;
            }
            else if ((propCode = CheckForNormalUnitCode(uomClass, unit)) > 0)
            {
                return propCode;
            }

            Utilities.PrintLine("*** Error - {0} unit '{1}' (line {2}) is not supported by SimCentral for {3} correlations", 
                                uomClass, uomUnit, uomLine, propName);

            return 0;
        }

        /// <summary>
        /// Returns 28070, independent of propCodes, when the unit name contains "BTU", the factor
        /// lies strictly between 4.18679 and 4.18681 and the offset is within 0.0001 of zero.
        /// Otherwise it returns 0.
        /// </summary>
        private static int CheckForSpecialUnitCode(string uomClass, string uomUnit, UomUnit unit)
        {
            if (uomClass == "IntegratedCp" && 
                unit.factor > 4.18679 && unit.factor < 4.18681 && // 4.186800
                Math.Abs(unit.offset) < 0.0001 &&                 // 0.000000
                uomUnit.Contains("BTU"))
            {
                return 28070;  // BTU
            }

            return 0;
        }

        /// <summary>
        /// Returns the first entry whose class matches and whose factor is within 0.1%, so a table
        /// factor of 1000 accepts 999 to 1001. The offset tolerance is also relative, so a table
        /// offset of 0 demands exactly 0. Matching is by value, so any unit with an equal factor
        /// gets the same code.
        /// </summary>
        private static int CheckForNormalUnitCode(string uomClass, UomUnit unit)
        {
            foreach (PropCode pc in propCodes)
            {
                if (pc.uomClass == uomClass && 
                    Math.Abs(pc.factor - unit.factor) <= (pc.factor * 0.001) &&
                    Math.Abs(pc.offset - unit.offset) <= (pc.offset * 0.001))
                {
                    return pc.propCode;
                }
            }

            return 0;
        }

        internal enum Basis
        {
            None,
            Mol,
            Wt
        }
    }

    /// <summary>
    /// Keys use the default comparer, so unit names are case-sensitive.
    /// </summary>
    internal class UomClass
    {
        public string baseUnit;
        public Dictionary<string, UomUnit> classFactors = new Dictionary<string, UomUnit>();
    }

    /// <summary>
    /// A value in this unit converts to the base unit as (value + offset) * factor. The defaults
    /// give the identity.
    /// </summary>
    internal class UomUnit
    {
        public double factor;
        public double offset;
        public Uom.Basis molOrWt;

        public UomUnit(double factor = 1, double offset = 0, Uom.Basis molOrWt = Uom.Basis.None)
        {
            this.factor = factor;
            this.offset = offset;
            this.molOrWt = molOrWt;
        }
    }
}
