/*
 * Wraps a native fluid-state-type handle, acts as the factory for FluidState objects, and holds
 * the caches those states fill on first use. CreateEquationSet makes each native creation call
 * under a private lock and passes this object to every new state, so all states it creates share
 * one set of counts, names, descriptions, incidence and limits. Equality, hashing, error text and
 * Dispose follow the same pointer-based pattern as FluidState.
 */
using System;
using System.Collections.Generic;
using System.Text;
using SimSci.SimCentral.Interfaces;

namespace Thermo
{
    ///<Summary>
    ///A wrapper for a native PPP FluidStateType object
    ///</Summary>
    public sealed class FluidStateType : IExternalEquationSetType {

        ///<Summary>
        ///Constructor
        ///</Summary>
        public FluidStateType(IntPtr fluidStateTypePtr) {
            this.fluidStateTypePtr = fluidStateTypePtr;
            // The dictionaries exist from the start because FluidState calls ContainsKey on them
            // without checking for null; counts and name arrays start unset and are filled on
            // first query.
            this.CachedEquationDescriptions = new Dictionary<int, string>();
            this.CachedVariableIncidence = new Dictionary<int, int[]>();
            this.CachedVariableLimits = new Dictionary<int, Tuple<double?, double?>>();
            // Same low-half XOR high-half fold of the pointer as FluidState uses.
            Int64 longHash = fluidStateTypePtr.ToInt64();
            int higherInteger = (int)longHash;
            int lowerInteger = (int)(longHash >> 32);
            hash = higherInteger ^ lowerInteger;
        }

        ///<Summary>
        ///The equality operator
        ///</Summary>
        public static bool operator ==(FluidStateType a, FluidStateType b) {
            // If both are null, or both are same instance, return true.
            if(ReferenceEquals(a, b)) { return true; }
            
            // If one is null, but not both, return false.
            if((object)a == null || (object)b == null) { return false; }
            
            // Wrappers around the same native pointer are treated as the same type.
            if(a.fluidStateTypePtr != b.fluidStateTypePtr) {
                return false;
            }

            return true;
        }

        ///<Summary>
        ///The inequality operator
        ///</Summary>
        public static bool operator !=(FluidStateType a, FluidStateType b) {
            return !(a == b);
        }

        ///<Summary>
        ///Equals function
        ///</Summary>
        public override bool Equals(object o) {
            if((o as FluidStateType) == null) { return false; }
            return (this == (o as FluidStateType));
        }
        
        ///<Summary>
        ///Equals function
        ///</Summary>
        public bool Equals(FluidStateType f) {
            // The `as` cast on an already-typed argument just passes it through; a null argument
            // returns false.
            if((f as FluidStateType) == null) { return false; }
            return (this == f);
        }
        
        ///<Summary>
        ///Hash code function
        ///</Summary>
        public override int GetHashCode() {
            return hash;
        }

        ///<Summary>
        ///Create a FluidState object
        ///</Summary>
        public Severity CreateEquationSet(string externalName, out IExternalEquationSet equationSet) {
            // The lock serializes native creation calls on this instance; thisLock is private, so
            // only this method can contend for it.
            lock(thisLock) {
                IntPtr fluidStatePtr = new IntPtr(0);
                // The native side writes the new handle through the ref argument and returns a
                // severity separately.
                Severity returnValue = (Severity)ThermoAccess.DllImportNativeMethods.THPFluidStateType_CreateEquationSet(this.fluidStateTypePtr, externalName, ref fluidStatePtr);
                // A zero handle yields a null equation set, but the native severity is still
                // returned, so callers need to check both.
                if(fluidStatePtr == IntPtr.Zero) {
                    equationSet = null;
                } else {
                    // Passing this makes the new state read and write its caches here.
                    equationSet = new FluidState(this, fluidStatePtr);
                }
                return returnValue;
            }
        }

        /// <summary>
        /// IExternalEquationSetType.GetPropertyValues
        /// </summary>
        public Severity GetPropertyValues( string name, double[] values ) {
            // The array is pinned so the native side can fill the values for the named property in
            // place, bounded by values.Length.
            System.Runtime.InteropServices.GCHandle gcHandle = System.Runtime.InteropServices.GCHandle.Alloc(values, System.Runtime.InteropServices.GCHandleType.Pinned);
            int returnValue = ThermoAccess.DllImportNativeMethods.THPFluidStateType_GetPropertyValues(this.fluidStateTypePtr, name, values.Length, gcHandle.AddrOfPinnedObject());
            gcHandle.Free();
            return (Severity)returnValue;
        }

        /// <summary>
        /// IExternalEquationSetType.GetErrorInformation
        /// </summary>
        public Severity GetErrorInformation(out string errorDescription) {
            int maxErrorLength = 0;
            // The severity doubles as the flag for whether there is error text to fetch, as in
            // FluidState.GetErrorInformation.
            int itemCount = ThermoAccess.DllImportNativeMethods.THPFluidStateType_GetErrorInformation_strlen(this.fluidStateTypePtr, ref maxErrorLength);
            Severity returnValue = (Severity)itemCount;
            if(Severity.None == returnValue) {
                errorDescription = string.Empty;
            } else {                
                StringBuilder sb = new StringBuilder(maxErrorLength);
                ThermoAccess.DllImportNativeMethods.THPFluidStateType_GetErrorInformation(this.fluidStateTypePtr, maxErrorLength, sb);
                errorDescription = sb.Replace("\n", Environment.NewLine).ToString();
            }
            return returnValue;
        }

        /// <summary>
        /// IExternalEquationSetType.Dispose
        /// </summary>
        public void Dispose()
        {
            // Only the type handle is released; FluidState objects keep referencing this object
            // for its caches.
            if(IntPtr.Zero == this.fluidStateTypePtr) { return; }
            ThermoAccess.DllImportNativeMethods.THPFluidStateType_Dispose(this.fluidStateTypePtr);
            this.fluidStateTypePtr = IntPtr.Zero;
            this.hash = 0;
        }

        /// <summary>
        /// Filled by FluidState on first access; null means the value hasn't been fetched yet.
        /// </summary>
        internal int? CachedEquationCount = null;
        internal int? CachedVariableCount = null;
        internal string[] CachedEquationNames = null;
        internal string[] CachedVariableNames = null;
        /// <summary>
        /// The dictionaries are keyed by equation number or variable index and grow only with
        /// successful native fetches.
        /// </summary>
        internal Dictionary<int, string> CachedEquationDescriptions = null;
        internal Dictionary<int, int[]> CachedVariableIncidence = null;
        internal Dictionary<int, Tuple<double?, double?>> CachedVariableLimits = null;

        private IntPtr fluidStateTypePtr;
        private int hash;
        private readonly object thisLock = new object();
    }
}
