// Stand-in for the units-of-measure COM server (IUOMServer/IUOMSlates/IUOMUnits/IUOMClasses)
// that UOMWrapper (ZaldeLinTools) drives: the unit classes and units that TDM names, conversions
// between them, the master slates (English, Metric, SI and the internal MTInternal slate) and
// user slates derived from them. One server serves the whole process, as the COM server did.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UOMServer
{
    public class UomServer
    {
        /// <summary>A unit: value in the class's base unit = (value + Offset) * Factor.</summary>
        private class Unit
        {
            public string Name;
            public double Factor;
            public double Offset;
        }

        private class Slate
        {
            public string Name;
            public string Parent;
            public Dictionary<string, string> Units = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        }

        public const string INTERNAL_SLATE = "MTInternal";
        public static readonly string[] MASTER_SLATES = { "English", "Metric", "SI" };

        // Class, its units (name, factor to the base unit, offset), then its unit in the
        // English, Metric, SI and MTInternal slates. The first unit is the base unit.
        private static readonly object[][] TABLE =
        {
            new object[] { "temp", new object[] { "K", 1.0, 0.0, "C", 1.0, 273.15, "F", 5.0 / 9.0, 459.67, "R", 5.0 / 9.0, 0.0 }, "F", "C", "K", "K" },
            new object[] { "pres", new object[] { "kPa", 1.0, 0.0, "Pa", 1e-3, 0.0, "MPa", 1e3, 0.0, "bar", 100.0, 0.0, "mbar", 0.1, 0.0,
                "atm", 101.325, 0.0, "psia", 6.894757293168, 0.0, "mmHg", 0.133322387415, 0.0, "inHg", 3.386388640341, 0.0,
                "kg/cm2", 98.0665, 0.0, "N/m2", 1e-3, 0.0, "dyne/cm2", 1e-4, 0.0 }, "psia", "bar", "kPa", "kPa" },
            new object[] { "leng", new object[] { "m", 1.0, 0.0, "cm", 0.01, 0.0, "mm", 1e-3, 0.0, "A", 1e-10, 0.0, "ft", 0.3048, 0.0, "in", 0.0254, 0.0 }, "ft", "m", "m", "m" },
            new object[] { "vol", new object[] { "m3/kg-mol", 1.0, 0.0, "cm3/g-mol", 1e-3, 0.0, "l/g-mol", 1.0, 0.0, "ft3/lb-mol", 0.028316846592 / 0.45359237, 0.0 }, "ft3/lb-mol", "m3/kg-mol", "m3/kg-mol", "m3/kg-mol" },
            new object[] { "frac", new object[] { "frac", 1.0, 0.0, "%", 0.01, 0.0 }, "frac", "frac", "frac", "frac" },
            new object[] { "Dipole", new object[] { "debye", 1.0, 0.0, "C-m", 1.0 / 3.33564095198e-30, 0.0 }, "debye", "debye", "debye", "debye" },
            new object[] { "enth", new object[] { "kJ/kg-mol", 1.0, 0.0, "J/g-mol", 1.0, 0.0, "J/kg-mol", 1e-3, 0.0, "kcal/kg-mol", 4.1868, 0.0, "BTU/lb-mol", 2.326, 0.0 }, "BTU/lb-mol", "kcal/kg-mol", "kJ/kg-mol", "kJ/kg-mol" },
            new object[] { "dens", new object[] { "kg/m3", 1.0, 0.0, "g/cm3", 1e3, 0.0, "lb/ft3", 16.018463373960, 0.0 }, "lb/ft3", "kg/m3", "kg/m3", "kg/m3" },
            new object[] { "visc", new object[] { "cP", 1.0, 0.0, "Pa-s", 1e3, 0.0, "mPa-s", 1.0, 0.0 }, "cP", "cP", "Pa-s", "cP" },
            new object[] { "cond", new object[] { "W/m-K", 1.0, 0.0, "kW/m-K", 1e3, 0.0, "BTU/hr-ft-F", 1.730734666371, 0.0 }, "BTU/hr-ft-F", "W/m-K", "W/m-K", "W/m-K" },
            new object[] { "surf", new object[] { "N/m", 1.0, 0.0, "dyne/cm", 1e-3, 0.0 }, "dyne/cm", "dyne/cm", "N/m", "N/m" },
        };

        private static UomServer instance;

        private readonly Dictionary<string, List<Unit>> classes = new Dictionary<string, List<Unit>>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, Slate> slates = new Dictionary<string, Slate>(StringComparer.OrdinalIgnoreCase);

        public static UomServer Instance
        {
            get { return instance ?? (instance = new UomServer()); }
        }

        private UomServer()
        {
            string[] slateNames = MASTER_SLATES.Concat(new[] { INTERNAL_SLATE }).ToArray();
            foreach (string name in slateNames)
                slates[name] = new Slate { Name = name };
            foreach (object[] row in TABLE)
            {
                string cls = (string)row[0];
                object[] units = (object[])row[1];
                List<Unit> list = new List<Unit>();
                for (int i = 0; i < units.Length; i += 3)
                    list.Add(new Unit { Name = (string)units[i], Factor = (double)units[i + 1], Offset = (double)units[i + 2] });
                classes[cls] = list;
                for (int s = 0; s < slateNames.Length; s++)
                    slates[slateNames[s]].Units[cls] = (string)row[2 + s];
            }
        }

        private List<Unit> GetClass(string uomClass)
        {
            List<Unit> units;
            if (uomClass == null || !classes.TryGetValue(uomClass.Trim(), out units))
                throw new ArgumentException("Unknown unit class '" + uomClass + "'.");
            return units;
        }

        private Slate GetSlate(string slateName)
        {
            Slate slate;
            if (slateName == null || !slates.TryGetValue(slateName.Trim(), out slate))
                throw new ArgumentException("Unknown slate '" + slateName + "'.");
            return slate;
        }

        /// <summary>A unit of the class, or the class's unit in the slate of that name.</summary>
        private Unit GetUnit(string uomClass, string unitOrSlate)
        {
            List<Unit> units = GetClass(uomClass);
            string name = (unitOrSlate ?? "").Trim();
            Slate slate;
            if (slates.TryGetValue(name, out slate))
                name = slate.Units[uomClass.Trim()];
            Unit unit = units.FirstOrDefault(u => string.Equals(u.Name, name, StringComparison.OrdinalIgnoreCase));
            if (unit == null)
                throw new ArgumentException("'" + unitOrSlate + "' is not a unit of class '" + uomClass + "'.");
            return unit;
        }

        public double convert(double inVal, string uomClass, string inUnit, string outUnit)
        {
            Unit from = GetUnit(uomClass, inUnit), to = GetUnit(uomClass, outUnit);
            return (inVal + from.Offset) * from.Factor / to.Factor - to.Offset;
        }

        public double[] convertArray(double[] inVal, string uomClass, string inUnit, string outUnit)
        {
            return inVal.Select(v => convert(v, uomClass, inUnit, outUnit)).ToArray();
        }

        public bool IsValidUOMUnit(string uomClass, string unit)
        {
            List<Unit> units;
            return uomClass != null && classes.TryGetValue(uomClass.Trim(), out units)
                && units.Any(u => string.Equals(u.Name, (unit ?? "").Trim(), StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>The names of a class's units, its base unit first.</summary>
        public string[] getUnitNames(string uomClass)
        {
            return GetClass(uomClass).Select(u => u.Name).ToArray();
        }

        /// <summary>The class's unit in a slate.</summary>
        public string getDisplay(string uomClass, string slateName, string format)
        {
            GetClass(uomClass);
            return GetSlate(slateName).Units[uomClass.Trim()];
        }

        /// <summary>The units of the classes in a slate, in the order of the classes.</summary>
        public ArrayList getSlateUomValues(string slateName, string[] uomClasses)
        {
            Slate slate = GetSlate(slateName);
            return new ArrayList(uomClasses.Select(c => slate.Units[GetClassName(c)]).ToArray());
        }

        private string GetClassName(string uomClass)
        {
            GetClass(uomClass);
            return uomClass.Trim();
        }

        /// <summary>Sets units of a user slate; a master slate can't be changed.</summary>
        public bool saveSlateDetails(string slateName, string[] uomClasses, string[] units)
        {
            Slate slate = GetSlate(slateName);
            if (slate.Parent == null)
                return false;
            for (int i = 0; i < uomClasses.Length; i++)
            {
                if (uomClasses[i] == null)
                    continue;
                if (!IsValidUOMUnit(uomClasses[i], units[i]))
                    return false;
                slate.Units[GetClassName(uomClasses[i])] = GetUnit(uomClasses[i], units[i]).Name;
            }
            return true;
        }

        /// <summary>Makes a user slate holding the parent slate's units.</summary>
        public bool addNewSlate(string slateName, string parentSlate)
        {
            if (string.IsNullOrEmpty(slateName) || slates.ContainsKey(slateName.Trim()))
                return false;
            Slate parent = GetSlate(parentSlate);
            Slate slate = new Slate { Name = slateName.Trim(), Parent = parent.Name };
            foreach (KeyValuePair<string, string> unit in parent.Units)
                slate.Units[unit.Key] = unit.Value;
            slates[slate.Name] = slate;
            return true;
        }

        /// <summary>Gives toSlate the units of fromSlate, making toSlate a user slate when it is new.</summary>
        public bool copySlate(string fromSlate, string toSlate)
        {
            Slate from = GetSlate(fromSlate);
            Slate to;
            if (!slates.TryGetValue(toSlate.Trim(), out to))
                return addNewSlate(toSlate, fromSlate);
            if (to.Parent == null)
                return false;
            foreach (KeyValuePair<string, string> unit in from.Units)
                to.Units[unit.Key] = unit.Value;
            return true;
        }

        public bool renameSlate(string fromSlate, string toSlate)
        {
            Slate slate = GetSlate(fromSlate);
            if (slate.Parent == null || string.IsNullOrEmpty(toSlate) || slates.ContainsKey(toSlate.Trim()))
                return false;
            slates.Remove(slate.Name);
            foreach (Slate child in slates.Values.Where(s => s.Parent == slate.Name))
                child.Parent = toSlate.Trim();
            slate.Name = toSlate.Trim();
            slates[slate.Name] = slate;
            return true;
        }

        /// <summary>Deletes a user slate; slates derived from it take its parent.</summary>
        public bool deleteSlate(string slateName)
        {
            Slate slate = GetSlate(slateName);
            if (slate.Parent == null)
                return false;
            foreach (Slate child in slates.Values.Where(s => s.Parent == slate.Name))
                child.Parent = slate.Parent;
            return slates.Remove(slate.Name);
        }

        /// <summary>The slate a user slate was made from; "" for a master slate.</summary>
        public string getParentSlate(string slateName)
        {
            return GetSlate(slateName).Parent ?? "";
        }

        /// <summary>The master slate a slate derives from.</summary>
        public string getRootSlate(string slateName)
        {
            Slate slate = GetSlate(slateName);
            while (slate.Parent != null)
                slate = GetSlate(slate.Parent);
            return slate.Name;
        }
    }
}
