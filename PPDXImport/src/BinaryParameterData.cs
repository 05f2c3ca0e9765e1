/*
 * Holds binary interaction parameters read from PPDX input, grouped into sets identified by
 * method, phases and set ID, together with a static table of the parameter names each method
 * accepts. BinaryParameterDataSet orders itself by method, then phases descending, then set ID, so
 * sets can be kept in a sorted collection. Each BinaryParameterData is one component pair with a
 * value in each direction. BinaryParameterInfo.Init must run before validParams is read, since the
 * table starts empty.
 */
using System.Collections.Generic;

namespace PPDXImport
{
    class BinaryParameterDataSet : System.IComparable
    {
        internal string     method;
        internal string     phases;
        internal string     setID;
        internal HashSet <BinaryParameterData> interactions;

        public int CompareTo(object obj)
        {
            BinaryParameterDataSet other = obj as BinaryParameterDataSet;

            // An argument that is not a set compares equal instead of throwing.
            if (other == null)
                return 0;

            if (this.method != other.method)
                return string.Compare(this.method, other.method);

            if (this.phases != other.phases)
                return -string.Compare(this.phases, other.phases);   // want Liquid sorted after VaporLiquid

            if (this.setID != other.setID)
                return string.Compare(this.setID, other.setID);

            // Blocks of the same method, phases and set never compare equal, so the sorted set
            // keeps each of them.
            return 1;            // compatible
        } // end of CompareTo
    }

    class BinaryParameterData
    {
        internal int        sourceLine;
        internal string     param;
        internal string     uom;
        internal string     comp1;
        internal string     comp2;
        /// <summary>
        /// Either direction may be absent, so both values are nullable.
        /// </summary>
        internal double?    ij;
        internal double?    ji;
    }

    struct BinaryParameterInfo
    {
        internal string baseName;
        internal HashSet<string> paramNames;

        /// <summary>
        /// Keyed by the method name as written in the input; it stays empty until Init runs.
        /// </summary>
        internal static Dictionary<string, BinaryParameterInfo> validParams = new Dictionary<string, BinaryParameterInfo>();

        internal BinaryParameterInfo(string baseName, HashSet<string> paramNames)
        {
            this.baseName = baseName;
            this.paramNames = paramNames;
        }

        internal static void Init()
        {
            validParams["RKS"] = new BinaryParameterInfo("RKS", new HashSet<string>() { "K" });

            validParams["PR"] = new BinaryParameterInfo("PR", new HashSet<string>() { "K" });

            validParams["NRTL"] = new BinaryParameterInfo("NRTL", new HashSet<string>() 
            { 
                "ALPHA", "BETA", "A", "B", "C", "D" 
            });

            validParams["UNIQUAC"] = new BinaryParameterInfo("UNIQUAC", new HashSet<string>()
            {
                "A", "B", "C", "D"
            });

            // MODUNIQUAC is its own key but shares the UNIQUAC base name, and only A and B are
            // allowed for it.
            validParams["MODUNIQUAC"] = new BinaryParameterInfo("UNIQUAC", new HashSet<string>()
            {
                "A", "B"
            });

            validParams["WILSON"] = new BinaryParameterInfo("WILSON", new HashSet<string>()
            {
                "A", "B", "C", "D"
            });

            validParams["HENRY"] = new BinaryParameterInfo("HENRY", new HashSet<string>()
            {
                "A", "B", "C", "D"
            });
        }
    }
}
