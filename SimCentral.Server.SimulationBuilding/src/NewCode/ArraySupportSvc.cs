/*
 * Computes sizes, display labels and reverse index lookups for ArraySupport values, whose element
 * set depends on IndexType: an integer count in E1, a list of names in E3, or one of several
 * component dictionaries reached through E2. Size is the gate the naming and lookup methods check
 * first, falling back to the bare name or -1 when it reports zero. ResizeElement reallocates
 * Element, either keeping a prefix or scattering old elements through a (source, dest) map.
 * ArraySupportExtensions forwards three of these calls so they can be written against the array
 * value itself.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Ixvoto.Utilities.Logging;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.SimulationBuilding.Engineering;

namespace NewCode
{
    /// <summary>
    /// ArraySupport&lt;T&gt; must be a value type, since the extensions take it as "this ref";
    /// every method here that takes it by ref writes changes to Element or E3 back to the caller's
    /// variable, not to a copy.
    /// </summary>
    [Serializable]
    public static class ArraySupportSvc<T>
    {
        /// <summary>
        /// For the component-based types the count is the smaller of the dictionary count and
        /// Element length, so 5 components over a 3-element array reports 3; a null E2 or null
        /// Element gives 0. Integer returns E1 without comparing it to Element.
        /// </summary>
        public static int Size(ref ArraySupport<T> arr)
        {
            switch (arr.IndexType) {

                case ArrayIndexType.None:
                    return 1;
                case ArrayIndexType.Integer:
                    return arr.IndexInfo.E1;
                case ArrayIndexType.Fluid:
                    return arr.IndexInfo.E2 == null ? 0 : Math.Min(arr.IndexInfo.E2.FluidComponentDictionary.Count, arr.Element == null ? 0 : arr.Element.Length);
                case ArrayIndexType.Port:
                    // This has a side effect: a null E3 is replaced by an empty list and stored
                    // back through ref. The naming and lookup methods call Size before reading E3
                    // on the Port path, so by then E3 is non-null.
                    arr.IndexInfo.E3 = arr.IndexInfo.E3 ?? new List<string>();
                    return arr.IndexInfo.E3.Count;
                case ArrayIndexType.FluidSolids:
                    return arr.IndexInfo.E2 == null
                        ? 0
                        : Math.Min(arr.IndexInfo.E2.SolidsFluidComponentDictionary.Count,
                            arr.Element == null ? 0 : arr.Element.Length);
                case ArrayIndexType.FluidHenry:
                    return arr.IndexInfo.E2 == null
                        ? 0
                        : Math.Min(arr.IndexInfo.E2.HenryFluidComponentDictionary.Count,
                            arr.Element == null ? 0 : arr.Element.Length);
                case ArrayIndexType.FluidIons:
                    return arr.IndexInfo.E2 == null
                        ? 0
                        : Math.Min(arr.IndexInfo.E2.IonsFluidComponentDictionary.Count,
                            arr.Element == null ? 0 : arr.Element.Length);
                case ArrayIndexType.FluidSolvents:
                    return arr.IndexInfo.E2 == null
                        ? 0
                        : Math.Min(arr.IndexInfo.E2.SolventsFluidComponentDictionary.Count,
                            arr.Element == null ? 0 : arr.Element.Length);
                // None is handled above as 1; any other unlisted type counts as 0.
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Returns only the index label, without a parameter name. Integer labels are 1-based, so
        /// index 0 gives "1". The array is taken by "in", so unlike Size this never creates E3.
        /// Out-of-range indexes come back as text rather than an exception.
        /// </summary>
        public static string GetElementComponentNameOfArrSupp(in ArraySupport<T> arr, int index,
            bool getOrderedComponentName = false)
        {
            try
            {
                switch (arr.IndexType)
                {
                    case ArrayIndexType.Integer:
                        if (index < 0 || index >= arr.IndexInfo.E1)
                        {
                            throw new ArgumentOutOfRangeException(nameof(index));
                        }
                        return (index + 1).ToString(CultureInfo.InvariantCulture);
                    case ArrayIndexType.Fluid:
                        // The ordered path sorts by SequenceId and takes the entry at that
                        // position; ElementAt throws ArgumentOutOfRangeException past the end,
                        // which the catch below turns into a label.
                        if (getOrderedComponentName)
                        {
                            return arr.IndexInfo.E2.FluidComponentDictionary
                                .OrderBy(a => a.SequenceId).ElementAt(index).Name;
                        }
                        return FluidComponentsHelper.GetComponentAtIndex(index,
                            arr.IndexInfo.E2.FluidComponentDictionary,
                            arr.IndexInfo.E2.ComponentsHaveBeenReordered);
                    case ArrayIndexType.Port:
                        var portNames = arr.IndexInfo.E3;
                        if (index < 0 || index >= portNames.Count)
                        {
                            throw new ArgumentOutOfRangeException(nameof(index));
                        }
                        return portNames[index];
                    case ArrayIndexType.FluidSolids:
                        return FluidComponentsHelper.GetComponentAtIndex(index,
                            arr.IndexInfo.E2.SolidsFluidComponentDictionary,
                            arr.IndexInfo.E2.ComponentsHaveBeenReordered);
                    case ArrayIndexType.FluidHenry:
                        return FluidComponentsHelper.GetComponentAtIndex(index,
                            arr.IndexInfo.E2.HenryFluidComponentDictionary,
                            arr.IndexInfo.E2.ComponentsHaveBeenReordered);
                    case ArrayIndexType.FluidIons:
                        return FluidComponentsHelper.GetComponentAtIndex(index,
                            arr.IndexInfo.E2.IonsFluidComponentDictionary,
                            arr.IndexInfo.E2.ComponentsHaveBeenReordered);
                    case ArrayIndexType.FluidSolvents:
                        return FluidComponentsHelper.GetComponentAtIndex(index,
                            arr.IndexInfo.E2.SolventsFluidComponentDictionary,
                            arr.IndexInfo.E2.ComponentsHaveBeenReordered);
                    // None and unlisted types have no per-element label.
                    default:
                        return "";
                }
            }
            catch (ArgumentOutOfRangeException exception)
            {
                LogUtilities.WriteLine(exception);
                // For example, index 7 yields "7 - IndexNotFound".
                return string.Join(" - ", index, "IndexNotFound");
            }
        }

        /// <summary>
        /// Builds the full element name. The default index of -1, or an array whose Size is 0,
        /// returns pName unchanged. Unlike GetElementComponentNameOfArrSupp, out-of-range indexes
        /// throw instead of being turned into text.
        /// </summary>
        public static string GetElementNameOfArrSupp(ref ArraySupport<T> arr, string pName, int index = -1)
        {
            if (index == -1 || Size(ref arr) == 0)
            {
                return pName;
            }
            switch (arr.IndexType)
            {
               case ArrayIndexType.Integer:
                    // Bounds are checked against Element.Length rather than E1. For pName "P" and
                    // index 2 the result is "P[3]".
                    if (index < 0 || index >= arr.Element.Length)
                    {
                        throw new ArgumentOutOfRangeException(nameof(index));
                    }
                    return pName + "[" + (index + 1) + "]";
                case ArrayIndexType.Fluid:
                    return FluidComponentsHelper.GetComponentAtIndex(pName, index,
                        arr.IndexInfo.E2.FluidComponentDictionary,
                        arr.IndexInfo.E2.ComponentsHaveBeenReordered);
                case ArrayIndexType.Port:
                    var portNames = arr.IndexInfo.E3;
                    if (index < 0 || index >= portNames.Count)
                    {
                        throw new ArgumentOutOfRangeException(nameof(index));
                    }
                    // For example, "P[Inlet]" when E3[index] is "Inlet".
                    return $"{pName}[{portNames[index]}]";
                case ArrayIndexType.FluidSolids:
                    return FluidComponentsHelper.GetComponentAtIndex(pName, index,
                        arr.IndexInfo.E2.SolidsFluidComponentDictionary,
                        arr.IndexInfo.E2.ComponentsHaveBeenReordered);
                case ArrayIndexType.FluidHenry:
                    return FluidComponentsHelper.GetComponentAtIndex(pName, index,
                        arr.IndexInfo.E2.HenryFluidComponentDictionary,
                        arr.IndexInfo.E2.ComponentsHaveBeenReordered);
                case ArrayIndexType.FluidIons:
                    return FluidComponentsHelper.GetComponentAtIndex(pName, index,
                        arr.IndexInfo.E2.IonsFluidComponentDictionary,
                        arr.IndexInfo.E2.ComponentsHaveBeenReordered);
                case ArrayIndexType.FluidSolvents:
                    return FluidComponentsHelper.GetComponentAtIndex(pName, index,
                        arr.IndexInfo.E2.SolventsFluidComponentDictionary,
                        arr.IndexInfo.E2.ComponentsHaveBeenReordered);
                default:
                    return pName;
            }
        }
 
        /// <summary>
        /// Returns true only when Element was replaced or cleared. oldSize is always set to the
        /// previous length, or 0 for a null Element, even when nothing changes.
        /// </summary>
        public static bool ResizeElement(ref ArraySupport<T> arr, int newSize, ref int oldSize,
            IReadOnlyList<(int sourceIndex, int destIndex)> indexesToUpdate = null)
        {
            oldSize = arr.Element?.Length ?? 0;

            // Same size with no full remap means no work. A map with exactly oldSize entries
            // forces a rebuild even at the same size, so elements can be reordered in place.
            if(newSize == oldSize && (indexesToUpdate == null || indexesToUpdate.Count != oldSize))
            {
                return false;
            }

            // A negative size clears the array; returns false if it was already empty.
            if (newSize < 0)
            {
                if (oldSize > 0)
                {
                    arr.Element = null;
                    return true;
                }
                return false;
            }

            // With no existing array there is nothing to copy, so a fresh array of default(T)
            // values is allocated.
            if (arr.Element == null)
            {
                if (newSize > 0)
                {
                    arr.Element = new T[newSize];
                    return true;
                }
                return false;
            }

            // Zero clears to null rather than to an empty array, matching how a null Element
            // reports length 0.
            if (newSize == 0)
            {
                arr.Element = null;
                return true;
            }

            // Entry i with sourceIndex -1 keeps position i in place; a destIndex of -1 drops that
            // element. Slots no entry writes stay default(T). Example: old [a,b,c] with map
            // [(1,0),(0,1),(-1,-1)] and newSize 3 gives [b,a,c].
            if (indexesToUpdate != null && indexesToUpdate.Count == oldSize)
            {
                var originalElement = arr.Element;
                arr.Element = new T[newSize];
                var i = 0;
                foreach (var index in indexesToUpdate)
                {
                    var sourceIndex = index.sourceIndex;
                    var destIndex = index.destIndex;
                    if (sourceIndex == -1)
                    {
                        arr.Element[i] = originalElement[i];
                    }
                    else if (destIndex > -1)
                    {
                        arr.Element[destIndex] = originalElement[sourceIndex];
                    }
                    i++;
                }
            }
            else if (newSize != oldSize)
            {
                var originalElement = arr.Element;
                arr.Element = new T[newSize];
                // Keeps the first min(newSize, oldSize) elements; growing pads with default(T),
                // shrinking 5 to 3 keeps indexes 0 to 2.
                var idx = Math.Min(newSize, oldSize);
                for (var i = 0; i < idx; i++)
                {
                    arr.Element[i] = originalElement[i];
                }
            }
            else
            {
                return false;
            }

            return true;
        }
        
        /// <summary>
        /// Reverses the naming methods by mapping a display label back to a zero-based index, and
        /// returns -1 when Size is 0. For None, Size is 1 and no case matches, so 0 is returned.
        /// </summary>
        public static int GetArrayIndexBasedOnDisplayIndexName(ref ArraySupport<T> arr,
            string displayIndexName)
        {
            if (Size(ref arr) == 0)
            {
                return -1;
            }
            var arrayIndex = 0;
            switch (arr.IndexType)
            {
                case ArrayIndexType.Integer:
                    // A label that does not parse leaves arrayIndex at 0, which the decrement
                    // below turns into -1. The upper bound is inclusive because labels are
                    // 1-based, so "3" on a 3-element array gives 2.
                    int.TryParse(displayIndexName, out arrayIndex);
                    if (arrayIndex < 0 || arrayIndex > arr.Element.Length) 
                        return -1;
                    arrayIndex--;
                    break;
                case ArrayIndexType.Fluid:
                    arrayIndex = FluidComponentsHelper.GetComponentIndex(displayIndexName,
                        arr.IndexInfo.E2.FluidComponentDictionary,
                        arr.IndexInfo.E2.ComponentsHaveBeenReordered);
                    break;
                case ArrayIndexType.Port:
                    // Port names match ignoring case, so "inlet" finds "Inlet"; -1 when absent.
                    arrayIndex = CaseInsensitiveIndexOf(arr.IndexInfo.E3, displayIndexName);
                    break;
                case ArrayIndexType.FluidSolids:
                    arrayIndex = FluidComponentsHelper.GetComponentIndex(displayIndexName,
                        arr.IndexInfo.E2.SolidsFluidComponentDictionary,
                        arr.IndexInfo.E2.ComponentsHaveBeenReordered);
                    break;
                case ArrayIndexType.FluidHenry:
                    arrayIndex = FluidComponentsHelper.GetComponentIndex(displayIndexName,
                        arr.IndexInfo.E2.HenryFluidComponentDictionary,
                        arr.IndexInfo.E2.ComponentsHaveBeenReordered);
                    break;
                case ArrayIndexType.FluidIons:
                    arrayIndex = FluidComponentsHelper.GetComponentIndex(displayIndexName,
                        arr.IndexInfo.E2.IonsFluidComponentDictionary,
                        arr.IndexInfo.E2.ComponentsHaveBeenReordered);
                    break;
                case ArrayIndexType.FluidSolvents:
                    arrayIndex = FluidComponentsHelper.GetComponentIndex(displayIndexName,
                        arr.IndexInfo.E2.SolventsFluidComponentDictionary,
                        arr.IndexInfo.E2.ComponentsHaveBeenReordered);
                    break;
            }
            return arrayIndex;
        }

        /// <summary>
        /// Linear scan using ordinal, case-insensitive comparison; the first match wins.
        /// </summary>
        private static int CaseInsensitiveIndexOf(List<string> portNames, string displayIndexName)
        {
            for (int i = 0; i < portNames.Count; i++) {
                if (portNames[i].Equals(displayIndexName, StringComparison.OrdinalIgnoreCase)) {
                    return i;
                }
            }
            return -1;
        }
    }
}

namespace NewCode
{
    /// <summary>
    /// The ArraySupportSvc operations called on the array itself (port.Arr.Size()).
    /// </summary>
    public static class ArraySupportExtensions
    {
        /// <summary>
        /// The ref receiver lets Size's E3 initialisation and ResizeElement's new Element reach the
        /// caller's variable.
        /// </summary>
        public static int Size<T>(this ref ArraySupport<T> arr) => ArraySupportSvc<T>.Size(ref arr);

        public static bool ResizeElement<T>(this ref ArraySupport<T> arr, int newSize, ref int oldSize,
            IReadOnlyList<(int sourceIndex, int destIndex)> indexesToUpdate = null) =>
            ArraySupportSvc<T>.ResizeElement(ref arr, newSize, ref oldSize, indexesToUpdate);

        public static string GetElementNameOfArrSupp<T>(this ref ArraySupport<T> arr, string pName, int index = -1) =>
            ArraySupportSvc<T>.GetElementNameOfArrSupp(ref arr, pName, index);
    }
}
