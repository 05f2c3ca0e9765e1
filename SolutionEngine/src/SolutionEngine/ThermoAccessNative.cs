/*
 * Declares the managed entry points into a native library loaded from the assembly's own
 * directory, plus a disposable scope that brackets that library's initialize and shutdown calls.
 * Most entry points are internal, so other code in the assembly calls them directly, while the
 * private initialize and shutdown functions are reached only through ThermoAccessNativeScope. Text
 * crosses the boundary as UTF-16 StringBuilder buffers paired with an int size. Scalar outputs
 * come back through ref doubles, and vector outputs through caller-allocated double arrays that
 * the native side fills. Most functions return an int status, which the scope converts to Status
 * for the initialize call.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Security;

using SysMath = System.Math;



namespace SolutionEngine.SolutionEngine
{
    /// <summary>
    /// Holds only P/Invoke declarations and the nested scope type, with no managed state except the
    /// scope's static flag. Every declaration uses the same three attributes: search only the
    /// assembly directory, skip the runtime's per-call unmanaged-code permission stack walk where a
    /// runtime performs one, and bind by entry-point name.
    /// </summary>
    public static class ThermoAccessNative
    {
        /// <summary>
        /// Private, so code outside this class can reach it only by constructing
        /// ThermoAccessNativeScope; its int result is cast to Status there.
        /// </summary>
        [DllImport("SCThermoAccess.dll"), DefaultDllImportSearchPaths(DllImportSearchPath.AssemblyDirectory), SuppressUnmanagedCodeSecurity]
        private static extern int SCThermo_Initialize();

        /// <summary>
        /// Private counterpart of SCThermo_Initialize, called only from
        /// ThermoAccessNativeScope.Dispose. Returns nothing, so there is no status to check after
        /// shutdown.
        /// </summary>
        [DllImport("SCThermoAccess.dll"), DefaultDllImportSearchPaths(DllImportSearchPath.AssemblyDirectory), SuppressUnmanagedCodeSecurity]
        private static extern void SCThermo_Shutdown();

        /// <summary>
        /// The StringBuilder is marshaled as a writable wide-character buffer. Its Capacity should
        /// be at least size so the native side has room for what it writes; the text is copied back
        /// into the builder on return.
        /// </summary>
        [DllImport("SCThermoAccess.dll"), DefaultDllImportSearchPaths(DllImportSearchPath.AssemblyDirectory), SuppressUnmanagedCodeSecurity]
        internal static extern void SCThermo_GetVersionInformation([MarshalAs(UnmanagedType.LPWStr)] StringBuilder version_info, int size);

        /// <summary>
        /// Uses the same buffer-and-size convention as the version call, but also returns an int.
        /// The returned text can be read after another call reports a non-success status.
        /// </summary>
        [DllImport("SCThermoAccess.dll"), DefaultDllImportSearchPaths(DllImportSearchPath.AssemblyDirectory), SuppressUnmanagedCodeSecurity]
        internal static extern int SCThermo_GetErrorInformation([MarshalAs(UnmanagedType.LPWStr)] StringBuilder buffer, int size);

        /// <summary>
        /// Both StringBuilders are inputs here; a builder holding the path or name text is enough,
        /// and its content is marshaled as a null-terminated wide string.
        /// </summary>
        [DllImport("SCThermoAccess.dll"), DefaultDllImportSearchPaths(DllImportSearchPath.AssemblyDirectory), SuppressUnmanagedCodeSecurity]
        internal static extern int SCThermo_LoadFluid([MarshalAs(UnmanagedType.LPWStr)] StringBuilder filePath,
                                                      [MarshalAs(UnmanagedType.LPWStr)] StringBuilder fluid_name);

        /// <summary>
        /// Takes the whole XML document as one wide string, so no file is read on the managed side.
        /// </summary>
        [DllImport("SCThermoAccess.dll"), DefaultDllImportSearchPaths(DllImportSearchPath.AssemblyDirectory), SuppressUnmanagedCodeSecurity]
        internal static extern int SCThermo_LoadFluidFromXML([MarshalAs(UnmanagedType.LPWStr)] StringBuilder xmlString);

        /// <summary>
        /// overwriteFlag is passed as a plain int rather than a bool, so the caller chooses the
        /// numeric value the native side expects.
        /// </summary>
        [DllImport("SCThermoAccess.dll"), DefaultDllImportSearchPaths(DllImportSearchPath.AssemblyDirectory), SuppressUnmanagedCodeSecurity]
        internal static extern int SCThermo_SaveFluid([MarshalAs(UnmanagedType.LPWStr)] StringBuilder filePath, int overwriteFlag);

        [DllImport("SCThermoAccess.dll"), DefaultDllImportSearchPaths(DllImportSearchPath.AssemblyDirectory), SuppressUnmanagedCodeSecurity]
        internal static extern int SCThermo_Reinitialize();

        /// <summary>
        /// The count this returns is the natural upper bound for the index passed to
        /// SCThermo_GetComponentInformation.
        /// </summary>
        [DllImport("SCThermoAccess.dll"), DefaultDllImportSearchPaths(DllImportSearchPath.AssemblyDirectory), SuppressUnmanagedCodeSecurity]
        internal static extern int SCThermo_GetNoOfComponents();

        /// <summary>
        /// Fills four output buffers for one component index, each paired with its own length. Each
        /// StringBuilder needs a Capacity of at least its paired length, for example new
        /// StringBuilder(64) with nameLen 64.
        /// </summary>
        [DllImport("SCThermoAccess.dll"), DefaultDllImportSearchPaths(DllImportSearchPath.AssemblyDirectory), SuppressUnmanagedCodeSecurity]
        internal static extern int SCThermo_GetComponentInformation(int index, 
            [MarshalAs(UnmanagedType.LPWStr)] StringBuilder name,    int nameLen, 
            [MarshalAs(UnmanagedType.LPWStr)] StringBuilder fullname, int fullnameLen,
            [MarshalAs(UnmanagedType.LPWStr)] StringBuilder formula, int formulaLen,
            [MarshalAs(UnmanagedType.LPWStr)] StringBuilder casno, int casnoLen);


        [DllImport("SCThermoAccess.dll"), DefaultDllImportSearchPaths(DllImportSearchPath.AssemblyDirectory), SuppressUnmanagedCodeSecurity]
        private static extern int SCThermo_GetNoOfPureConstants();

        /// <summary>
        /// Index-based lookup of one pure constant, using three buffer/length pairs in the same
        /// layout as the component lookup.
        /// </summary>
        [DllImport("SCThermoAccess.dll"), DefaultDllImportSearchPaths(DllImportSearchPath.AssemblyDirectory), SuppressUnmanagedCodeSecurity]
        internal static extern int SCThermo_GetPureConstantInformation(int index,
            [MarshalAs(UnmanagedType.LPWStr)] StringBuilder name,         int nameLen,
            [MarshalAs(UnmanagedType.LPWStr)] StringBuilder description,  int descLen,
            [MarshalAs(UnmanagedType.LPWStr)] StringBuilder uom,          int uomLen);

        /// <summary>
        /// The constant and the component are identified by text, not by index. The value comes
        /// back through the ref double, so its starting value is overwritten only if the native
        /// side writes it.
        /// </summary>
        [DllImport("SCThermoAccess.dll"), DefaultDllImportSearchPaths(DllImportSearchPath.AssemblyDirectory), SuppressUnmanagedCodeSecurity]
        internal static extern int SCThermo_GetPureConstantValue(
                [MarshalAs(UnmanagedType.LPWStr)] StringBuilder constant,
                [MarshalAs(UnmanagedType.LPWStr)] StringBuilder component, ref double value);

        /// <summary>
        /// A setter that still passes value by reference: the native side receives the address of
        /// the caller's double rather than a copy.
        /// </summary>
        [DllImport("SCThermoAccess.dll"), DefaultDllImportSearchPaths(DllImportSearchPath.AssemblyDirectory), SuppressUnmanagedCodeSecurity]
        internal static extern int SCThermo_SetPureConstantValue(
                [MarshalAs(UnmanagedType.LPWStr)] StringBuilder constant,
                [MarshalAs(UnmanagedType.LPWStr)] StringBuilder component, ref double value);

        /// <summary>
        /// Count used to bound the index for SCThermo_GetPureCorrelationInformation.
        /// </summary>
        [DllImport("SCThermoAccess.dll"), DefaultDllImportSearchPaths(DllImportSearchPath.AssemblyDirectory), SuppressUnmanagedCodeSecurity]
        internal static extern int SCThermo_GetNoOfPureCorrelations();

        /// <summary>
        /// Two buffer/length pairs; the property text returned here is the key passed as the
        /// property argument to the correlation, coefficient and evaluation calls below.
        /// </summary>
        [DllImport("SCThermoAccess.dll"), DefaultDllImportSearchPaths(DllImportSearchPath.AssemblyDirectory), SuppressUnmanagedCodeSecurity]
        internal static extern int SCThermo_GetPureCorrelationInformation(int index,
                        [MarshalAs(UnmanagedType.LPWStr)] StringBuilder property,    int propLen,
                        [MarshalAs(UnmanagedType.LPWStr)] StringBuilder description, int descLen);

        /// <summary>
        /// tempUom and propUom share a single uomLen, so both builders need a Capacity of at least
        /// that value. numCoefficients is passed by value, so no count is returned through it.
        /// </summary>
        [DllImport("SCThermoAccess.dll"), DefaultDllImportSearchPaths(DllImportSearchPath.AssemblyDirectory), SuppressUnmanagedCodeSecurity]
        internal static extern int SCThermo_GetPureCorrelationDetails(  
                        [MarshalAs(UnmanagedType.LPWStr)] StringBuilder property,    
                        [MarshalAs(UnmanagedType.LPWStr)] StringBuilder component,
                        int correlation,
                        [MarshalAs(UnmanagedType.LPWStr)] StringBuilder description, int descLen, 
                        [MarshalAs(UnmanagedType.LPWStr)] StringBuilder tempUom,
                        [MarshalAs(UnmanagedType.LPWStr)] StringBuilder propUom, int uomLen, 
                        int numCoefficients);

        /// <summary>
        /// coefficientNumber selects one coefficient of the correlation identified by property and
        /// component; its name is written into the name buffer.
        /// </summary>
        [DllImport("SCThermoAccess.dll"), DefaultDllImportSearchPaths(DllImportSearchPath.AssemblyDirectory), SuppressUnmanagedCodeSecurity]
        internal static extern int SCThermo_GetPureCoefficientInformation(
                     [MarshalAs(UnmanagedType.LPWStr)] StringBuilder property,
                     [MarshalAs(UnmanagedType.LPWStr)] StringBuilder component,
                     int coefficientNumber,
                     [MarshalAs(UnmanagedType.LPWStr)] StringBuilder name, int nameLen);

        /// <summary>
        /// coefficients is pinned and filled in place, with coeffLen telling the native side how
        /// many slots exist. tmin and tmax return the correlation's range through refs.
        /// </summary>
        [DllImport("SCThermoAccess.dll"), DefaultDllImportSearchPaths(DllImportSearchPath.AssemblyDirectory), SuppressUnmanagedCodeSecurity]
        internal static extern int SCThermo_GetPureCorrelationCoefficients(
                [MarshalAs(UnmanagedType.LPWStr)] StringBuilder property,
                [MarshalAs(UnmanagedType.LPWStr)] StringBuilder component,
                [In, Out] double[] coefficients, int coeffLen,
                ref double tmin, ref double tmax);

        /// <summary>
        /// Arrays and range go in by value and by default in-only marshaling; coeffLen must not
        /// exceed coefficients.Length, because the native side reads that many entries.
        /// </summary>
        [DllImport("SCThermoAccess.dll"), DefaultDllImportSearchPaths(DllImportSearchPath.AssemblyDirectory), SuppressUnmanagedCodeSecurity]
        internal static extern int SCThermo_SetPureCorrelationCoefficients(
                [MarshalAs(UnmanagedType.LPWStr)] StringBuilder property,
                [MarshalAs(UnmanagedType.LPWStr)] StringBuilder component,
                double[] coefficients, int coeffLen,
                double tmin, double tmax);

        /// <summary>
        /// Evaluates one property at T, returning both the value and its derivative with respect to
        /// T through the two refs in a single call.
        /// </summary>
        [DllImport("SCThermoAccess.dll"), DefaultDllImportSearchPaths(DllImportSearchPath.AssemblyDirectory), SuppressUnmanagedCodeSecurity]
        internal static extern int SCThermo_EvaluatePureComponentProperty(
                [MarshalAs(UnmanagedType.LPWStr)] StringBuilder property,
                [MarshalAs(UnmanagedType.LPWStr)] StringBuilder component,
                double T, ref double prop, ref double dpropdT);


        [DllImport("SCThermoAccess.dll"), DefaultDllImportSearchPaths(DllImportSearchPath.AssemblyDirectory), SuppressUnmanagedCodeSecurity]
        internal static extern int SCThermo_GetNoOfBinaryMethods();

        /// <summary>
        /// numParameters is returned by reference. It gives the array length a caller needs to
        /// allocate before calling SCThermo_GetBinaryParameterValues with that method.
        /// </summary>
        [DllImport("SCThermoAccess.dll"), DefaultDllImportSearchPaths(DllImportSearchPath.AssemblyDirectory), SuppressUnmanagedCodeSecurity]
        internal static extern int SCThermo_GetBinaryMethodInformation(int index,
                                         [MarshalAs(UnmanagedType.LPWStr)] StringBuilder method,      int method_len,
                                         [MarshalAs(UnmanagedType.LPWStr)] StringBuilder description, int descLen,
                                         ref int numParameters);

        /// <summary>
        /// paramLen is passed by reference: the caller supplies the array's length, and any count
        /// the native side writes back is visible afterwards. parameters is filled in place.
        /// </summary>
        [DllImport("SCThermoAccess.dll"), DefaultDllImportSearchPaths(DllImportSearchPath.AssemblyDirectory), SuppressUnmanagedCodeSecurity]
        internal static extern int SCThermo_GetBinaryParameterValues(
                            [MarshalAs(UnmanagedType.LPWStr)] StringBuilder method,
                            [MarshalAs(UnmanagedType.LPWStr)] StringBuilder comp1,
                            [MarshalAs(UnmanagedType.LPWStr)] StringBuilder comp2,
                            [In, Out] double[] parameters, ref int paramLen,
                            ref double tmin, ref double tmax);

        /// <summary>
        /// Mirror of the getter, with everything passed by value and the array read-only from the
        /// managed side's point of view.
        /// </summary>
        [DllImport("SCThermoAccess.dll"), DefaultDllImportSearchPaths(DllImportSearchPath.AssemblyDirectory), SuppressUnmanagedCodeSecurity]
        internal static extern int SCThermo_SetBinaryParameterValues(
                            [MarshalAs(UnmanagedType.LPWStr)] StringBuilder method,
                            [MarshalAs(UnmanagedType.LPWStr)] StringBuilder comp1,
                            [MarshalAs(UnmanagedType.LPWStr)] StringBuilder comp2,
                            double[] parameters, int paramLen,
                            double tmin, double tmax);


        [DllImport("SCThermoAccess.dll"), DefaultDllImportSearchPaths(DllImportSearchPath.AssemblyDirectory), SuppressUnmanagedCodeSecurity]
        internal static extern int SCThermo_GetNoOfMixtureProperties();

        /// <summary>
        /// Three buffer/length pairs per property index, bounded by
        /// SCThermo_GetNoOfMixtureProperties.
        /// </summary>
        [DllImport("SCThermoAccess.dll"), DefaultDllImportSearchPaths(DllImportSearchPath.AssemblyDirectory), SuppressUnmanagedCodeSecurity]
        internal static extern int SCThermo_GetMixturePropertyInformation(int index,
               [MarshalAs(UnmanagedType.LPWStr)] StringBuilder property, int prop_len,
               [MarshalAs(UnmanagedType.LPWStr)] StringBuilder description, int desc_len,
               [MarshalAs(UnmanagedType.LPWStr)] StringBuilder UOM, int UOM_len);

        /// <summary>
        /// z is input only; value, dvaldT and dvaldP return through refs, and dvaldz is filled in
        /// place, so it must be allocated with room for one entry per composition element.
        /// calcDerivatives is an int flag rather than a bool.
        /// </summary>
        [DllImport("SCThermoAccess.dll"), DefaultDllImportSearchPaths(DllImportSearchPath.AssemblyDirectory), SuppressUnmanagedCodeSecurity]
        internal static extern int SCThermo_CalcMixtureProperty(
            [MarshalAs(UnmanagedType.LPWStr)] StringBuilder property, int phase, double P, double T,
                                                        double[] z, int calcDerivatives,
                                                        ref double value,
                                                        ref double dvaldT, ref double dvaldP,
                                                        [In, Out] double[] dvaldz);

        // Mixture (i.e. binary) models.  These calculate the binary interaction contribution to mixture properties from a compositions

        [DllImport("SCThermoAccess.dll"), DefaultDllImportSearchPaths(DllImportSearchPath.AssemblyDirectory), SuppressUnmanagedCodeSecurity]
        internal static extern int SCThermo_CalcLnGamma(double P, double T, double[] x, int calcDerivatives,
                                        [In, Out] double[] values,
                                        [In, Out] double[] dvaldT, [In, Out] double[] dvaldx);

        /// <summary>
        /// Unlike SCThermo_CalcLnGamma it also takes a phase selector and returns derivatives with
        /// respect to P. Every output array is caller-allocated and filled in place.
        /// </summary>
        [DllImport("SCThermoAccess.dll"), DefaultDllImportSearchPaths(DllImportSearchPath.AssemblyDirectory), SuppressUnmanagedCodeSecurity]
        internal static extern int SCThermo_CalcLnPhi(double P, double T, double[] z, int phase, int calcDerivatives,
                                        [In, Out] double[] values,
                                        [In, Out] double[] dvaldT, [In, Out] double[] dvaldP,
                                        [In, Out] double[] dvaldz);

        /// <summary>
        /// Same calling pattern as SCThermo_CalcLnGamma, with an extra dvaldP array; x is input
        /// only.
        /// </summary>
        [DllImport("SCThermoAccess.dll"), DefaultDllImportSearchPaths(DllImportSearchPath.AssemblyDirectory), SuppressUnmanagedCodeSecurity]
        internal static extern int SCThermo_CalcExcessEnthalpy(double P, double T, double[] x, int calcDerivatives,
                                                [In, Out] double[] values,
                                                [In, Out] double[] dvaldT, [In, Out] double[] dvaldP, [In, Out] double[] dvaldx);


        // Multi-phase calculations (VLE/VLLE)

        [DllImport("SCThermoAccess.dll"), DefaultDllImportSearchPaths(DllImportSearchPath.AssemblyDirectory), SuppressUnmanagedCodeSecurity]
        internal static extern int SCThermo_VLEBubbleP(double T, double[] x,
                                                                ref double P, [In, Out] double[] y);

        /// <summary>
        /// The D suffix marks the variant that, besides P and y, fills derivative arrays, so all
        /// six output arrays must be allocated before the call.
        /// </summary>
        [DllImport("SCThermoAccess.dll"), DefaultDllImportSearchPaths(DllImportSearchPath.AssemblyDirectory), SuppressUnmanagedCodeSecurity]
        internal static extern int SCThermo_VLEBubblePD(double T, double[] x,
                                                                ref double P, [In, Out] double[] y,
                                                                [In, Out] double[] dPdT, [In, Out] double[] dPdx,
                                                                [In, Out] double[] dydT, [In, Out] double[] dydx);

        /// <summary>
        /// Inputs are T and y, and the result comes back in P and x, the reverse of the
        /// bubble-point call.
        /// </summary>
        [DllImport("SCThermoAccess.dll"), DefaultDllImportSearchPaths(DllImportSearchPath.AssemblyDirectory), SuppressUnmanagedCodeSecurity]
        internal static extern int SCThermo_VLEDewP(double T, double[] y,
                                                                ref double P, [In, Out] double[] x);

        /// <summary>
        /// Derivative variant of SCThermo_VLEDewP, taking the same inputs and filling four extra
        /// arrays.
        /// </summary>
        [DllImport("SCThermoAccess.dll"), DefaultDllImportSearchPaths(DllImportSearchPath.AssemblyDirectory), SuppressUnmanagedCodeSecurity]
        internal static extern int SCThermo_VLEDewPD(double T, double[] y,
                                                                ref double P, [In, Out] double[] x,
                                                                [In, Out] double[] dPdT, [In, Out] double[] dPdy,
                                                                [In, Out] double[] dxdT, [In, Out] double[] dxdy);

        /// <summary>
        /// Fixed P and x; T is returned through the ref, and its value on entry is also visible to
        /// the native side.
        /// </summary>
        [DllImport("SCThermoAccess.dll"), DefaultDllImportSearchPaths(DllImportSearchPath.AssemblyDirectory), SuppressUnmanagedCodeSecurity]
        internal static extern int SCThermo_VLEBubbleT(double P, double[] x,
                                                                ref double T, [In, Out] double[] y);

        /// <summary>
        /// Derivative variant of SCThermo_VLEBubbleT, with derivatives taken with respect to P and
        /// x.
        /// </summary>
        [DllImport("SCThermoAccess.dll"), DefaultDllImportSearchPaths(DllImportSearchPath.AssemblyDirectory), SuppressUnmanagedCodeSecurity]
        internal static extern int SCThermo_VLEBubbleTD(double P, double[] x,
                                                                ref double T, [In, Out] double[] y,
                                                                [In, Out] double[] dTdP, [In, Out] double[] dTdx,
                                                                [In, Out] double[] dydP, [In, Out] double[] dydx);

        /// <summary>
        /// Fixed P and y; returns T and x.
        /// </summary>
        [DllImport("SCThermoAccess.dll"), DefaultDllImportSearchPaths(DllImportSearchPath.AssemblyDirectory), SuppressUnmanagedCodeSecurity]
        internal static extern int SCThermo_VLEDewT(double P, double[] y,
                                                                ref double T, [In, Out] double[] x);

        /// <summary>
        /// Derivative variant of SCThermo_VLEDewT, with derivatives taken with respect to P and y.
        /// </summary>
        [DllImport("SCThermoAccess.dll"), DefaultDllImportSearchPaths(DllImportSearchPath.AssemblyDirectory), SuppressUnmanagedCodeSecurity]
        internal static extern int SCThermo_VLEDewTD(double P, double[] y,
                                                                ref double T, [In, Out] double[] x,
                                                                [In, Out] double[] dTdP, [In, Out] double[] dTdy,
                                                                [In, Out] double[] dxdP, [In, Out] double[] dxdy);

        /// <summary>
        /// Given P, T and z, returns VF through a ref and fills both x and y, each sized like z.
        /// </summary>
        [DllImport("SCThermoAccess.dll"), DefaultDllImportSearchPaths(DllImportSearchPath.AssemblyDirectory), SuppressUnmanagedCodeSecurity]
        internal static extern int SCThermo_VLEPT(double P, double T, double[] z,
                                                                ref double VF, [In, Out] double[] x, [In, Out] double[] y);

        /// <summary>
        /// Derivative variant of SCThermo_VLEPT that fills ten extra arrays, all of which must be
        /// allocated before the call.
        /// </summary>
        [DllImport("SCThermoAccess.dll"), DefaultDllImportSearchPaths(DllImportSearchPath.AssemblyDirectory), SuppressUnmanagedCodeSecurity]
        internal static extern int SCThermo_VLEPTD(double P, double T, double[] z,
                                                                ref double VF, [In, Out] double[] x, [In, Out] double[] y,
                                                                [In, Out] double[] dVFdP, [In, Out] double[] dVFdT, [In, Out] double[] dVFdz,
                                                                [In, Out] double[] dxdT, [In, Out] double[] dxdz,
                                                                [In, Out] double[] dydP, [In, Out] double[] dydT, [In, Out] double[] dydz);


        /// <summary>
        /// Same inputs as SCThermo_VLEPT, with H returned as an additional output.
        /// </summary>
        [DllImport("SCThermoAccess.dll"), DefaultDllImportSearchPaths(DllImportSearchPath.AssemblyDirectory), SuppressUnmanagedCodeSecurity]
        internal static extern int SCThermo_VLETPCalcH(double P, double T, double[] z,
                                                                ref double VF, ref double H, [In, Out] double[] x, [In, Out] double[] y);



        /// <summary>
        /// Here H is an input and T an output, the swap of SCThermo_VLETPCalcH.
        /// </summary>
        [DllImport("SCThermoAccess.dll"), DefaultDllImportSearchPaths(DllImportSearchPath.AssemblyDirectory), SuppressUnmanagedCodeSecurity]
        internal static extern int SCThermo_VLEPH(double P, double H, double[] z,
                                                                ref double VF, ref double T, [In, Out] double[] x, [In, Out] double[] y);


        /// <summary>
        /// Fills three arrays (x1, x2 and y) and returns L1F and P through refs.
        /// </summary>
        [DllImport("SCThermoAccess.dll"), DefaultDllImportSearchPaths(DllImportSearchPath.AssemblyDirectory), SuppressUnmanagedCodeSecurity]
        internal static extern int SCThermo_VLLEBubbleP(double T, double[] z,
                                                               ref double L1F,
                                                               ref double P, [In, Out] double[] x1, [In, Out] double[] x2, [In, Out] double[] y);

        /// <summary>
        /// Derivative variant of SCThermo_VLLEBubbleP with ten derivative arrays, each taken with
        /// respect to T or z.
        /// </summary>
        [DllImport("SCThermoAccess.dll"), DefaultDllImportSearchPaths(DllImportSearchPath.AssemblyDirectory), SuppressUnmanagedCodeSecurity]
        internal static extern int SCThermo_VLLEBubblePD(double T, double[] z, ref double L1F,
                                                                ref double P, [In, Out] double[] x1, [In, Out] double[] x2, [In, Out] double[] y,
                                                                [In, Out] double[] dL1FdT, [In, Out] double[] dL1Fdz,
                                                                [In, Out] double[] dPdT, [In, Out] double[] dPdz,
                                                                [In, Out] double[] dx1dT, [In, Out] double[] dx1dz,
                                                                [In, Out] double[] dx2dT, [In, Out] double[] dx2dz,
                                                                [In, Out] double[] dydT, [In, Out] double[] dydz);

        /// <summary>
        /// Two-array variant without y; returns L1F and fills x1 and x2.
        /// </summary>
        [DllImport("SCThermoAccess.dll"), DefaultDllImportSearchPaths(DllImportSearchPath.AssemblyDirectory), SuppressUnmanagedCodeSecurity]
        internal static extern int SCThermo_LLEPT(double P, double T, double[] z,
                                                                ref double L1F,
                                                                [In, Out] double[] x1, [In, Out] double[] x2);

        /// <summary>
        /// Derivative variant of SCThermo_LLEPT. The array named L1Fdz lacks the d prefix of its
        /// siblings but holds the same kind of output.
        /// </summary>
        [DllImport("SCThermoAccess.dll"), DefaultDllImportSearchPaths(DllImportSearchPath.AssemblyDirectory), SuppressUnmanagedCodeSecurity]
        internal static extern int SCThermo_LLEPTD(double P, double T, double[] z, ref double L1F,
                                                                [In, Out] double[] x1, [In, Out] double[] x2,
                                                                [In, Out] double[] dL1FdP, [In, Out] double[] dL1FdT, [In, Out] double[] L1Fdz,
                                                                [In, Out] double[] dx1dP, [In, Out] double[] dx1dT, [In, Out] double[] dx1dz,
                                                                [In, Out] double[] dx2dP, [In, Out] double[] dx2dT, [In, Out] double[] dx2dz);

        /// <summary>
        /// A no-argument switch paired with SCThermo_SetPseudoRoot; only its int status is
        /// returned.
        /// </summary>
        [DllImport("SCThermoAccess.dll"), DefaultDllImportSearchPaths(DllImportSearchPath.AssemblyDirectory), SuppressUnmanagedCodeSecurity]
        internal static extern int SCThermo_SetNoPseudoRoot();

        /// <summary>
        /// Counterpart of SCThermo_SetNoPseudoRoot.
        /// </summary>
        [DllImport("SCThermoAccess.dll"), DefaultDllImportSearchPaths(DllImportSearchPath.AssemblyDirectory), SuppressUnmanagedCodeSecurity]
        internal static extern int SCThermo_SetPseudoRoot();



        // Wrap ThermoAccess functions in a scoped  object to make it easier
        // to use 

        public sealed class ThermoAccessNativeScope : IDisposable
        {
            /// <summary>
            /// Intended for a using block: the constructor calls the native initialize, and Dispose
            /// calls the native shutdown. initStatus must be a definitely assigned Status variable
            /// because it is passed by ref, and it receives the native result. A non-success status
            /// does not throw, so the caller must check it and still dispose.
            /// </summary>
            public ThermoAccessNativeScope(ref Status initStatus)
            {
                // alreadyInUse is static, so this rejects any second live scope anywhere in the
                // process, including a nested one on the same thread, until the first is disposed.
                if (alreadyInUse) {
                    throw new NotSupportedException("ThermoAccessNative can only be used in a single thread at the moment");
                }
                // Set before calling into native code so that a reentrant construction during
                // initialization also sees the flag.
                alreadyInUse = true;
                int s;
                // The native call can throw at bind time, for example when the library or entry
                // point cannot be found.
                try {
                    s = SCThermo_Initialize();
                } catch {
                    // Clears the flag before rethrowing so that a failed load does not block later
                    // attempts; a bare throw keeps the original stack trace.
                    alreadyInUse = false;
                    throw;
                }
                // Reached only when the call returned. The flag stays set whatever the status, so
                // Dispose is still required.
                initStatus = (Status)s;
            }

            /// <summary>
            /// Shuts the native library down and frees the process-wide slot for a new scope.
            /// </summary>
            public void Dispose()
            {
                // A second Dispose finds the flag already cleared and throws instead of shutting
                // down twice. This differs from the usual IDisposable expectation that repeated
                // calls are harmless.
                if (!alreadyInUse) {
                    throw new NotSupportedException("Dispose called multiple times");
                }
                // Runs before the flag is cleared, so if shutdown throws, the flag stays set and
                // every later constructor throws.
                SCThermo_Shutdown();
                alreadyInUse = false;
            }

            /// <summary>
            /// Shared by all instances; it is the only state coordinating the constructor and
            /// Dispose.
            /// </summary>
            static bool alreadyInUse = false;
        }
    }
}
