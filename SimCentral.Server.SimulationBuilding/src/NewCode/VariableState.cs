using System.Collections.Generic;
namespace NewCode
{
    /// <summary>
    /// Plain mutable holder: every member is a public field or auto-property, so no invariant
    /// between MinValue, MaxValue and DefaultValue is enforced here.
    /// </summary>
    public class VariableState
    {
        public ArraySupport<VariableData> Arr;
        public double MinValue;
        public double MaxValue;
        public double DefaultValue;
        public Specifications MergedSpecification { get; set; } // Storing merged specifications for this variable
        public int Revision { get; set; } // Revision number to determine if the specification slot data is the latest
        public HashSet<long> ConnectedVariableGroup { get; set; }
        public bool IsMinOverridden { get; set; }
        public bool IsMaxOverridden { get; set; }
        public bool IsGlobal { get; set; }
        public bool IsTrackingGlobalOff { get; set; }
        public bool IsInvariant { get; set; }
        /// <summary>
        /// Each tuple pairs an index into Arr with an index into a cache array; the list starts
        /// empty, never null, and allows duplicates.
        /// </summary>
        public List<(int i, int j)> CacheIndexMapping = new List<(int i, int j)>(); // List of (array.index, cacheArray.index)
    }
}
