/*
 * Wraps a native fluid-state handle as an external equation set, forwarding each call to
 * ThermoAccess.DllImportNativeMethods with the handle and either scalars by reference or pinned
 * managed arrays, and casting the native integer result to Severity. Counts, names, descriptions,
 * incidence and limits are fetched once and stored on the FluidStateType passed to the
 * constructor, so every state sharing that type object reuses them without another native call.
 * Parameters aren't supported: the count is zero, names and data types are null, and each
 * parameter accessor returns Severity.Error. Equality and hashing follow the native pointer, and
 * Dispose releases it once and zeroes it.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using SimSci.SimCentral.Interfaces;

namespace Thermo
{
    ///<Summary>
    ///A wrapper for a native PPP FluidState object
    ///</Summary>
    public sealed class FluidState : IExternalEquationSetEx {
        ///<Summary>
        ///Constructor
        ///</Summary>
        public FluidState(FluidStateType fluidStateTypePtr, IntPtr fluidStatePtr) {
            // The type object is kept for its shared caches, which every cached getter below reads
            // and fills.
            this.fluidStateTypePtr = fluidStateTypePtr;
            this.fluidStatePtr = fluidStatePtr;
            // The 64-bit pointer value is folded into an int by XOR-ing its low 32 bits with its
            // high 32 bits: for 0x0000000100000010 the halves are 0x10 and 0x1, giving 0x11. Equal
            // pointers give equal hashes, which keeps GetHashCode consistent with ==.
            Int64 longHash = fluidStatePtr.ToInt64();
            int higherInteger = (int)longHash;
            int lowerInteger = (int)(longHash >> 32);
            hash = higherInteger ^ lowerInteger;
        }

        ///<Summary>
        ///The equality operator
        ///</Summary>
        public static bool operator ==(FluidState a, FluidState b) {
            // If both are null, or both are same instance, return true.
            if(ReferenceEquals(a, b)) { return true; }

            // If one is null, but not both, return false.
            if ((object)a == null || (object)b == null) { return false; }

            // Two distinct wrapper objects around the same native pointer compare equal, so
            // equality means the same native state, not the same managed object.
            if(a.fluidStatePtr != b.fluidStatePtr) {
                return false;
            }

            return true;
        }

        ///<Summary>
        ///The inequality operator
        ///</Summary>
        public static bool operator !=(FluidState a, FluidState b) {
            // Defined through == so the two operators can never disagree.
            return !(a == b);
        }

        ///<Summary>
        ///Equals function
        ///</Summary>
        public override bool Equals(object o) {
            // The `as` cast yields null for objects of any other type, and the overloaded == then
            // reports them unequal through its null check.
            if((o as FluidState) == null) { return false; }
            return (this == (o as FluidState));
        }

        ///<Summary>
        ///Equals function
        ///</Summary>
        public bool Equals(FluidState fs) {
            // If parameter is null, return false.
            if (Object.ReferenceEquals(fs, null)) {
                return false;
            }

            return (this == fs);
        }

        ///<Summary>
        ///Hash code function
        ///</Summary>
        public override int GetHashCode() {
            // The value computed in the constructor, reset to zero only by Dispose.
            return hash;
        }

        ///<Summary>
        ///Calculate a partial derivative numerically
        ///</Summary>
        public double NumericalJacobian(int equIndex, int varIndex) {
            // The derivative is computed entirely on the native side and returned directly, with
            // no Severity result.
            return ThermoAccess.DllImportNativeMethods.THPFluidState_NumericalJacobian(fluidStatePtr, equIndex, varIndex);
        }

        /// <summary>
        /// IExternalEquationSet.EquationCount
        /// </summary>
        public int EquationCount {
            get {
                // The first state of this type to ask makes the native call; later states read the
                // stored value, so the count is treated as fixed for all states of one type.
                if(!fluidStateTypePtr.CachedEquationCount.HasValue) {
                    fluidStateTypePtr.CachedEquationCount = ThermoAccess.DllImportNativeMethods.THPFluidState_EquationCount(fluidStatePtr);
                }
                return fluidStateTypePtr.CachedEquationCount.Value;
            }
        }

        /// <summary>
        /// IExternalEquationSet.VariableCount
        /// </summary>
        public int VariableCount {
            get {
                // Cached on the type exactly as EquationCount is.
                if(!fluidStateTypePtr.CachedVariableCount.HasValue) {
                    fluidStateTypePtr.CachedVariableCount = ThermoAccess.DllImportNativeMethods.THPFluidState_VariableCount(fluidStatePtr);
                }
                return fluidStateTypePtr.CachedVariableCount.Value;
            }
        }

        /// <summary>
        /// IExternalEquationSet.ParameterCount
        /// </summary>
        public int ParameterCount {
            // No parameters are exposed, which matches the null ParameterNames and
            // ParameterDataTypes and the Severity.Error results of every parameter accessor.
            get { return 0; }
        }

        /// <summary>
        /// IExternalEquationSet.EquationNames
        /// </summary>
        public IReadOnlyList<string> EquationNames {
            get {
                if(null == fluidStateTypePtr.CachedEquationNames) {
                    // Names are fetched in two native calls: the first reports how many entries
                    // there are and the longest name length, the second fills buffers of that
                    // size.
                    int numberOfEntries = 0;
                    int maxEntryLength = 0;
                    ThermoAccess.DllImportNativeMethods.THPFluidState_EquationNames_strlen(fluidStatePtr, ref numberOfEntries, ref maxEntryLength);
                    fluidStateTypePtr.CachedEquationNames = new string[numberOfEntries];
                    for(int iEntry = 0; iEntry < numberOfEntries; iEntry++) {
                        // Each buffer is maxEntryLength + 1 characters so a name of maximum length
                        // still has room for its terminator; for 3 names with the longest 5
                        // characters, three 6-space strings are made and 6 is passed as the width.
                        fluidStateTypePtr.CachedEquationNames[iEntry] = new StringBuilder().Append(' ', maxEntryLength + 1).ToString();
                    }
                    ThermoAccess.DllImportNativeMethods.THPFluidState_EquationNames(fluidStatePtr, numberOfEntries, maxEntryLength + 1, fluidStateTypePtr.CachedEquationNames);
                    // Mono hands the padded strings themselves to the native side, which writes each
                    // name and its terminator into them: a name ends at its terminator.
                    fluidStateTypePtr.CachedEquationNames = Array.ConvertAll(fluidStateTypePtr.CachedEquationNames, name => name.Split('\0')[0]);
                }
                // The same cached array is returned on every call and to every state of this type.
                return fluidStateTypePtr.CachedEquationNames;
            }
        }

        /// <summary>
        /// IExternalEquationSet.VariableNames
        /// </summary>
        public IReadOnlyList<string> VariableNames {
            get {
                if(null == fluidStateTypePtr.CachedVariableNames) {
                    int numberOfEntries = 0;
                    int maxEntryLength = 0;
                    // Same two-step sizing as for equation names.
                    ThermoAccess.DllImportNativeMethods.THPFluidState_VariableNames_strlen(fluidStatePtr, ref numberOfEntries, ref maxEntryLength);
                    fluidStateTypePtr.CachedVariableNames = new string[numberOfEntries];
                    for(int iEntry = 0; iEntry < numberOfEntries; iEntry++) {
                        fluidStateTypePtr.CachedVariableNames[iEntry] = new StringBuilder().Append(' ', maxEntryLength + 1).ToString();
                    }
                    ThermoAccess.DllImportNativeMethods.THPFluidState_VariableNames(fluidStatePtr, numberOfEntries, maxEntryLength + 1, fluidStateTypePtr.CachedVariableNames);
                    // For a 6-character buffer that came back as "T\0    ", only "T" is kept.
                    fluidStateTypePtr.CachedVariableNames = Array.ConvertAll(fluidStateTypePtr.CachedVariableNames, name => name.Split('\0')[0]);
                }
                return fluidStateTypePtr.CachedVariableNames;
            }
        }

        /// <summary>
        /// IExternalEquationSet.ParameterNames
        /// </summary>
        public IReadOnlyList<string> ParameterNames {
            get {
                return null;
            }
        }

        /// <summary>
        /// IExternalEquationSet.ParameterDataTypes
        /// </summary>
        public IReadOnlyList<DataType> ParameterDataTypes {
            get {
                return null;
            }
        }

        /// <summary>
        /// IExternalEquationSet.GetEquationDescription
        /// </summary>
        public Severity GetEquationDescription(int equationNumber, out string descr) {
            // Descriptions are cached per equation number on the shared type; a failed fetch
            // stores nothing, so a later call asks the native side again.
            if(!fluidStateTypePtr.CachedEquationDescriptions.ContainsKey(equationNumber)) {
                // The native side reports the buffer size needed, which becomes the StringBuilder
                // capacity for the second call.
                int maxEntryLength = ThermoAccess.DllImportNativeMethods.THPFluidState_GetEquationDescription_strlen(fluidStatePtr, equationNumber);
                StringBuilder cptrStr = new StringBuilder(maxEntryLength);
                Severity returnValue = (Severity)ThermoAccess.DllImportNativeMethods.THPFluidState_GetEquationDescription(fluidStatePtr, equationNumber, cptrStr);
                // On failure the caller gets an empty description and the native severity.
                if(returnValue != Severity.None) {
                    descr = string.Empty;
                    return returnValue;
                }
                fluidStateTypePtr.CachedEquationDescriptions[equationNumber] = cptrStr.ToString();
            }
            descr = fluidStateTypePtr.CachedEquationDescriptions[equationNumber];
            return Severity.None;
        }

        /// <summary>
        /// IExternalEquationSet.GetVariableIncidence
        /// </summary>
        public Severity GetVariableIncidence(int equationNumber, out int[] incidence) {
            // Incidence is cached per equation number on the shared type, and only successful
            // results are stored.
            if(!fluidStateTypePtr.CachedVariableIncidence.ContainsKey(equationNumber)) {
                // VariableCount serves as the buffer size; the native side reports through
                // incidenceLength how many entries it actually wrote.
                incidence = new int[VariableCount];
                int incidenceLength = 0;
                // Pinning keeps the garbage collector from moving the array while native code
                // writes through its address; the handle is freed straight after the call.
                gcHandle = GCHandle.Alloc(incidence, GCHandleType.Pinned);
                Severity returnValue = (Severity)ThermoAccess.DllImportNativeMethods.THPFluidState_GetVariableIncidence(fluidStatePtr, equationNumber, ref incidenceLength, gcHandle.AddrOfPinnedObject());
                gcHandle.Free();
                if(returnValue != Severity.None) {
                    // A failed query returns an empty array and leaves the cache untouched.
                    incidence = Array.Empty<int>();
                    return returnValue;
                }
                // Trims the buffer to the reported length: with VariableCount 10 and
                // incidenceLength 3, only the first 3 entries remain.
                Array.Resize(ref incidence, incidenceLength);
                // The stored array is the very instance handed to later callers.
                fluidStateTypePtr.CachedVariableIncidence[equationNumber] = incidence;
            }
            incidence = fluidStateTypePtr.CachedVariableIncidence[equationNumber];
            return Severity.None;
        }

        /// <summary>
        /// IExternalEquationSet.SetAllVariableValues
        /// </summary>
        public Severity SetAllVariableValues(double[] values) {
            // values.Length is passed so the native side knows how many entries the pinned buffer
            // holds.
            gcHandle = GCHandle.Alloc(values, GCHandleType.Pinned);
            int returnValue = ThermoAccess.DllImportNativeMethods.THPFluidState_SetAllVariableValues(fluidStatePtr, values.Length, gcHandle.AddrOfPinnedObject());
            gcHandle.Free();
            return (Severity)returnValue;
        }

        /// <summary>
        /// IExternalEquationSet.SetVariableValue
        /// </summary>
        public Severity SetVariableValue(int index, double value) {
            // A single value is passed by value, so no pinning is needed.
            return (Severity)ThermoAccess.DllImportNativeMethods.THPFluidState_SetVariableValue(fluidStatePtr, index, value);
        }

        /// <summary>
        /// IExternalEquationSet.GetAllVariableValues
        /// </summary>
        public Severity GetAllVariableValues(double[] values) {
            // The native side fills the caller's array in place, bounded by values.Length.
            gcHandle = GCHandle.Alloc(values, GCHandleType.Pinned);
            int returnValue = ThermoAccess.DllImportNativeMethods.THPFluidState_GetAllVariableValues(fluidStatePtr, values.Length, gcHandle.AddrOfPinnedObject());
            gcHandle.Free();
            return (Severity)returnValue;
        }

        /// <summary>
        /// IExternalEquationSet.GetVariableValue
        /// </summary>
        public Severity GetVariableValue(int index, out double value) {
            // An out parameter must be assigned before it can be passed by ref; 0 is what the
            // caller sees if the native side writes nothing.
            value = 0d;
            return (Severity)ThermoAccess.DllImportNativeMethods.THPFluidState_GetVariableValue(fluidStatePtr, index, ref value);
        }

        /// <summary>
        /// IExternalEquationSet.SetParameterValues
        /// </summary>
        public Severity SetParameterValues(object[] values) {
            // Parameters are unsupported, so every parameter setter and getter reports
            // Severity.Error.
            return Severity.Error;
        }

        /// <summary>
        /// IExternalEquationSet.SetParameterValue
        /// </summary>
        public Severity SetParameterValue(int index, object value) {
            return Severity.Error;
        }

        /// <summary>
        /// IExternalEquationSet.GetParameterValues
        /// </summary>
        public Severity GetParameterValues(object[] values) {
            return Severity.Error;
        }

        /// <summary>
        /// IExternalEquationSet.GetParameterValue
        /// </summary>
        public Severity GetParameterValue(int index, out object value) {
            // The out value must still be assigned, so it is set to null.
            value = null;
            return Severity.Error;
        }

        /// <summary>
        /// IExternalEquationSet.GetVariableLimits
        /// </summary>
        public Severity GetVariableLimits(int index, out double? minValue, out double? maxValue) {
            // Limits are cached per variable index on the shared type; only successful fetches are
            // stored.
            if(!fluidStateTypePtr.CachedVariableLimits.ContainsKey(index)) {
                double tmpMinValue = 0.0;
                double tmpMaxValue = 0.0;
                // The native side returns a flag where 1 means a minimum, 2 a maximum and 3 both.
                int hasLimits = 0;
                Severity returnValue = (Severity)ThermoAccess.DllImportNativeMethods.THPFluidState_GetVariableLimits(fluidStatePtr, index, ref tmpMinValue, ref tmpMaxValue, ref hasLimits);
                // On failure both limits come back null and nothing is cached.
                if(returnValue != Severity.None) {
                    minValue = null;
                    maxValue = null;
                    return returnValue;
                }
                // For hasLimits 2 with tmpMaxValue 500 the stored pair is (null, 500); 0 or any
                // unlisted flag value stores no limits.
                switch(hasLimits) {
                    case 0:
                        fluidStateTypePtr.CachedVariableLimits[index] = new Tuple<double?, double?>(null, null);
                        break;
                    case 1:
                        fluidStateTypePtr.CachedVariableLimits[index] = new Tuple<double?, double?>(tmpMinValue, null);
                        break;
                    case 2:
                        fluidStateTypePtr.CachedVariableLimits[index] = new Tuple<double?, double?>(null, tmpMaxValue);
                        break;
                    case 3:
                        fluidStateTypePtr.CachedVariableLimits[index] = new Tuple<double?, double?>(tmpMinValue, tmpMaxValue);
                        break;
                    default:
                        fluidStateTypePtr.CachedVariableLimits[index] = new Tuple<double?, double?>(null, null);
                        break;
                }
            }
            minValue = fluidStateTypePtr.CachedVariableLimits[index].Item1;
            maxValue = fluidStateTypePtr.CachedVariableLimits[index].Item2;
            return Severity.None;
        }

        /// <summary>
        /// IExternalEquationSetEx.GetEquationResidual
        /// </summary>
        public Severity GetEquationResidual(int equationNumber, out double outResidual, bool calculateDerivative) {
            // The out value must be assigned before being passed by ref.
            outResidual = 0.0;
            return (Severity)ThermoAccess.DllImportNativeMethods.THPFluidState_GetEquationResidual(fluidStatePtr, equationNumber, ref outResidual, calculateDerivative);
        }

        /// <summary>
        /// IExternalEquationSetEx.GetEquationResidualEx
        /// </summary>
        public Severity GetEquationResidualEx(int equationNumber, out double outResidual, bool calculateDerivative, int[] requiredDerivatives) {
            outResidual = 0.0;
            Severity returnValue;
            // Without derivatives the plain residual call is used and requiredDerivatives is
            // ignored.
            if (false == calculateDerivative) {
                returnValue = (Severity)ThermoAccess.DllImportNativeMethods.THPFluidState_GetEquationResidual(fluidStatePtr, equationNumber, ref outResidual, calculateDerivative);
            }
            else {
                // A null list becomes an empty array so it can be pinned and its Length read; the
                // native side then receives a count of 0.
                if(null == requiredDerivatives) {
                    requiredDerivatives = Array.Empty<int>();
                }
                // The derivative indexes are pinned so native code reads them in place during the
                // call.
                gcHandle = GCHandle.Alloc(requiredDerivatives, GCHandleType.Pinned);
                returnValue = (Severity)ThermoAccess.DllImportNativeMethods.THPFluidState_GetEquationResidualAndCalcDerivatives(fluidStatePtr, equationNumber, ref outResidual, gcHandle.AddrOfPinnedObject(), requiredDerivatives.Length);
                gcHandle.Free();
            }
            return returnValue;
        }

        /// <summary>
        /// IExternalEquationSetEx.GetAllEquationResiduals
        /// </summary>
        public Severity GetAllEquationResiduals(int equationNumber, double[] outResidual, bool calculateDerivative) {
            // Only the buffer address is passed, with no length, so the caller's array must be
            // large enough for everything the native side writes.
            gcHandle = GCHandle.Alloc(outResidual, GCHandleType.Pinned);
            int returnValue = ThermoAccess.DllImportNativeMethods.THPFluidState_GetAllEquationResiduals(fluidStatePtr, equationNumber, gcHandle.AddrOfPinnedObject());
            gcHandle.Free();
            return (Severity)returnValue;
        }

        /// <summary>
        /// IExternalEquationSetEx.GetEquationDerivatives
        /// </summary>
        public Severity GetEquationDerivatives(int equationNumber, double[] outDerivatives) {
            // As with the residual buffer, no length is passed, so the caller must size
            // outDerivatives to hold all the derivatives for this equation.
            gcHandle = GCHandle.Alloc( outDerivatives , GCHandleType.Pinned);
            int returnValue = ThermoAccess.DllImportNativeMethods.THPFluidState_GetEquationDerivatives(fluidStatePtr, equationNumber, gcHandle.AddrOfPinnedObject());
            gcHandle.Free();
            return (Severity)returnValue;
        }

        /// <summary>
        /// IExternalEquationSetEx.GetAllEquationDerivatives
        /// </summary>
        public Severity GetAllEquationDerivatives(int equationNumber, double[][] outDerivatives) {
            // A jagged array can't be pinned as one block, so each row is pinned on its own and
            // the native side receives an array of row addresses; LockVectors and FreeVectors must
            // always run as a pair around the call.
            LockVectors(outDerivatives);
            int returnValue = ThermoAccess.DllImportNativeMethods.THPFluidState_GetAllEquationDerivatives(fluidStatePtr, equationNumber, lockedVectors);
            FreeVectors();
            return (Severity)returnValue;
        }

        /// <summary>
        /// IExternalEquationSetEx.NeedsInitialization
        /// </summary>
        public bool NeedsInitialization() {
            // The native result is already a bool and is returned unchanged.
            return ThermoAccess.DllImportNativeMethods.THPFluidState_NeedsInitialization(fluidStatePtr);
        }

        /// <summary>
        /// IExternalEquationSetEx.Initialize
        /// </summary>
        public Severity Initialize(int[] knownVariableIndexes) {
            // Initialize, CanSolve, SetKnownVariables and Solve all pin the known variable indexes
            // and pass their count and address.
            gcHandle = GCHandle.Alloc(knownVariableIndexes, GCHandleType.Pinned);
            int returnValue = ThermoAccess.DllImportNativeMethods.THPFluidState_Initialize(fluidStatePtr, knownVariableIndexes.Length, gcHandle.AddrOfPinnedObject());
            gcHandle.Free();
            return (Severity)returnValue;
        }

        /// <summary>
        /// IExternalEquationSetEx.CanSolve
        /// </summary>
        public bool CanSolve(int[] knownVariableIndexes) {
            // Unlike the other three, this returns the native bool directly rather than a
            // Severity.
            gcHandle = GCHandle.Alloc(knownVariableIndexes, GCHandleType.Pinned);
            bool returnValue = ThermoAccess.DllImportNativeMethods.THPFluidState_CanSolve(fluidStatePtr, knownVariableIndexes.Length, gcHandle.AddrOfPinnedObject());
            gcHandle.Free();
            return returnValue;
        }

        /// <summary>
        /// IExternalEquationSetEx.SetKnownVariables
        /// </summary>
        public void SetKnownVariables(int[] knownVariableIndexes) {
            // No result is returned, so a native failure here isn't reported to the caller.
            gcHandle = GCHandle.Alloc(knownVariableIndexes, GCHandleType.Pinned);
            ThermoAccess.DllImportNativeMethods.THPFluidState_SetKnownVariables(fluidStatePtr, knownVariableIndexes.Length, gcHandle.AddrOfPinnedObject());
            gcHandle.Free();
        }

        /// <summary>
        /// IExternalEquationSetEx.Solve
        /// </summary>
        public Severity Solve(int[] knownVariableIndexes) {
            // The solve runs natively; its severity is cast and returned.
            gcHandle = GCHandle.Alloc(knownVariableIndexes, GCHandleType.Pinned);
            int returnValue = ThermoAccess.DllImportNativeMethods.THPFluidState_Solve(fluidStatePtr, knownVariableIndexes.Length, gcHandle.AddrOfPinnedObject());
            gcHandle.Free();
            return (Severity)returnValue;
        }

        /// <summary>
        /// IExternalEquationSetEx.GetErrorInformation
        /// </summary>
        public Severity GetErrorInformation(out string errorDescription) {
            int maxErrorLength = 0;
            // The first call returns both the severity and the buffer length the message needs;
            // Severity.None means there is no error, so no text is fetched.
            int itemCount = ThermoAccess.DllImportNativeMethods.THPFluidState_GetErrorInformation_strlen(this.fluidStatePtr, ref maxErrorLength);
            Severity returnValue = (Severity)itemCount;
            if(Severity.None == returnValue) {
                errorDescription = string.Empty;
            } else {
                // Buffer capacity comes from the length the first call reported.
                StringBuilder sb = new StringBuilder(maxErrorLength);
                ThermoAccess.DllImportNativeMethods.THPFluidState_GetErrorInformation(this.fluidStatePtr, maxErrorLength, sb);
                // Native line breaks become the platform newline; on Windows "a\nb" becomes
                // "a\r\nb".
                errorDescription = sb.Replace("\n", Environment.NewLine).ToString();
            }
            return returnValue;
        }

        /// <summary>
        /// IDisposable.Dispose
        /// </summary>
        public void Dispose()
        {
            // A zero pointer marks the object as already disposed, so repeated Dispose calls are
            // no-ops.
            if(IntPtr.Zero == this.fluidStatePtr) { return; }
            ThermoAccess.DllImportNativeMethods.THPFluidState_Dispose(this.fluidStatePtr);
            // After zeroing, any two disposed wrappers compare equal and both hash to 0, so
            // equality and hashing stay consistent.
            this.fluidStatePtr = IntPtr.Zero;
            this.hash = 0;
        }

        /// <summary>
        /// The handle and address arrays are reused while the row count stays the same: repeated
        /// calls with 4 rows reuse them, and a call with 5 rows reallocates both.
        /// </summary>
        private void LockVectors(double[][] outDerivatives) {
            if (gcHandleVector == null || gcHandleVector.Length != outDerivatives.Length) {
                gcHandleVector = new GCHandle[outDerivatives.Length];
                lockedVectors = new IntPtr[outDerivatives.Length];
            }
            for (int i = 0; i < outDerivatives.Length; i++) {
                // Each row's address is recorded at the same position as its handle, so the native
                // side sees rows in their original order.
                gcHandleVector[i] = GCHandle.Alloc(outDerivatives[i], GCHandleType.Pinned);
                lockedVectors[i] = gcHandleVector[i].AddrOfPinnedObject();
            }
        }

        /// <summary>
        /// Frees every handle in gcHandleVector, relying on LockVectors having just filled every
        /// entry.
        /// </summary>
        private void FreeVectors() {
            foreach (var v in gcHandleVector) {
                v.Free();
            }
        }

        /// <summary>
        /// Zero after Dispose, which is the signal Dispose checks.
        /// </summary>
        private IntPtr fluidStatePtr = new IntPtr(0);
        /// <summary>
        /// The shared type object whose fields hold the caches for all its states.
        /// </summary>
        private FluidStateType fluidStateTypePtr;
        private int hash;
        /// <summary>
        /// Scratch handle for methods that pin a single array; each method allocates and frees it
        /// within one call.
        /// </summary>
        private System.Runtime.InteropServices.GCHandle gcHandle;
        /// <summary>
        /// Kept between calls so LockVectors can reuse it when the row count is unchanged.
        /// </summary>
        private GCHandle[] gcHandleVector;
        /// <summary>
        /// Row addresses passed to the native side, positionally matching gcHandleVector.
        /// </summary>
        private IntPtr[] lockedVectors;
    }
}
