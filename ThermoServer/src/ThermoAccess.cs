using Ixvoto.Utilities.Tracked;
using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;
using Trace = System.Diagnostics.Trace;
#pragma warning disable CA1401 // P/Invokes should not be visible
#pragma warning disable CA1060 // Move pinvokes to native methods class

namespace Thermo
{
    public static class ThermoAccess
    {
        private static readonly object Locker = new object();
        public static int InstanceCount { get; private set; }

        public static bool LoadUnmanagedServer()
        {
            lock (Locker)
            {
                InstanceCount++;
                if (InstanceCount != 1)
                {
                    Trace.WriteLine(string.Concat("-- Load assembly ThermoServer skipped - reference count=", InstanceCount));
                    return true;
                }

                Trace.WriteLine("-- Load assembly ThermoServer - 64-bit - Release mode");
                Trace.WriteLine("--   Path " + Assembly.GetExecutingAssembly().Location);

#if DEBUG
                var h = DllImportNativeMethods.LoadLibrary("THPServerD.dll");
#else
                var h = DllImportNativeMethods.LoadLibrary("THPServer.dll");
#endif
                if (h == IntPtr.Zero)
                {
                    InstanceCount--;
                    return false;
                }

                DllImportNativeMethods.GetThermo();
                return true;
            }
        }

        public static void UnloadUnmanagedServer()
        {
            lock (Locker)
            {
                InstanceCount--;
                if (InstanceCount < 0)
                {
                    Trace.WriteLine("-- Release assembly ThermoServer skipped - server not running\n");
                    InstanceCount = 0;
                    return;
                }

                if (InstanceCount != 0)
                {
                    Trace.WriteLine("-- Release assembly ThermoServer skipped - reference count=" + (InstanceCount + 1));
                    return;
                }

                DllImportNativeMethods.ReleaseThermo();
                Trace.WriteLine("-- Release assembly ThermoServer");
            }
        }

        internal static class SynchronousNativeMethods
        {
            private static readonly SyncThread syncThread = SyncThread.Instance.Value;

            private static void Run(Action action, [CallerMemberName] string caller = null)
            {
                syncThread.RunSync(action);
            }

            #region kernel32
            public static IntPtr LoadLibrary(string fileName)
            {
                IntPtr ret = default(IntPtr);
                Run(() => ret = DllImportNativeMethods.LoadLibrary(fileName));
                return ret;
            }

            public static IntPtr GetThermo()
            {
                IntPtr ret = default(IntPtr);
                Run(() => ret = DllImportNativeMethods.GetThermo());
                return ret;
            }

            public static void ReleaseThermo()
            {
                Run(DllImportNativeMethods.ReleaseThermo);
            }
            #endregion

            #region unmanaged
            public static bool THPServer_ExtName2Value(string name, ref int value)
            {
                bool ret = false;
                int valueLocal = value;
                Run(() => ret = DllImportNativeMethods.THPServer_ExtName2Value(
                            name, ref valueLocal));
                value = valueLocal;
                return ret;
            }

            public static int THPServer_ExtValue2Name_strlen(int itemId)
            {
                int ret = 0;
                Run(() => ret = DllImportNativeMethods.THPServer_ExtValue2Name_strlen(
                            itemId));
                return ret;
            }

            public static bool THPServer_ExtValue2Name(int itemId, int length, StringBuilder name)
            {
                bool ret = false;
                Run(() => ret = DllImportNativeMethods.THPServer_ExtValue2Name(
                            itemId, length, name));
                return ret;
            }

            public static int THPServer_GetData_strlen(int itemId)
            {
                int ret = 0;
                Run(() => ret = DllImportNativeMethods.THPServer_GetData_strlen(
                            itemId));
                return ret;
            }

            public static bool THPServer_GetData_string(int itemId, int length, StringBuilder value)
            {
                bool ret = false;
                Run(() => ret = DllImportNativeMethods.THPServer_GetData_string(
                            itemId, length, value));
                return ret;
            }

            public static void THPServer_GetLeakList_size(ref int count, ref int length)
            {
                int countLocal = count;
                int lengthLocal = length;
                Run(() => DllImportNativeMethods.THPServer_GetLeakList_size(
                            ref countLocal, ref lengthLocal));
                count = countLocal;
                length = lengthLocal;
            }

            public static void THPServer_GetLeakList(int count, int length, string[] list)
            {
                Run(() => DllImportNativeMethods.THPServer_GetLeakList(
                            count, length, list));
            }

            public static int THPServer_CreateEquationSetType(string externalName, int entryPoint,
                int parameterCount, string[] parameters, ref IntPtr fluidStateTypePtr)
            {
                int ret = 0;
                IntPtr fluidStateTypePtrLocal = fluidStateTypePtr;
                Run(() => ret = DllImportNativeMethods.THPServer_CreateEquationSetType(
                            externalName, entryPoint, parameterCount, parameters, ref fluidStateTypePtrLocal));
                fluidStateTypePtr = fluidStateTypePtrLocal;
                return ret;
            }

            public static int THPServer_GetErrorInformation_strlen(ref int length)
            {
                int ret = 0;
                int lengthLocal = length;
                Run(() => ret = DllImportNativeMethods.THPServer_GetErrorInformation_strlen(
                            ref lengthLocal));
                length = lengthLocal;
                return ret;
            }

            public static void THPServer_GetErrorInformation(int length, StringBuilder errorDescription)
            {
                Run(() => DllImportNativeMethods.THPServer_GetErrorInformation(
                            length, errorDescription));
            }

            public static int THPFluidStateType_CreateEquationSet(IntPtr fluidStateTypePtr, string equationSetName, ref IntPtr fluidStatePtr)
            {
                int ret = 0;
                IntPtr fluidStatePtrLocal = fluidStatePtr;
                Run(() => ret = DllImportNativeMethods.THPFluidStateType_CreateEquationSet(
                            fluidStateTypePtr, equationSetName, ref fluidStatePtrLocal));
                fluidStatePtr = fluidStatePtrLocal;
                return ret;
            }

            public static int THPFluidStateType_GetPropertyValues(IntPtr fluidStateTypePtr, string name, int count, IntPtr value)
            {
                int ret = 0;
                Run(() => ret = DllImportNativeMethods.THPFluidStateType_GetPropertyValues(
                            fluidStateTypePtr, name, count, value));
                return ret;
            }

            public static int THPFluidStateType_GetErrorInformation_strlen(IntPtr fluidStateTypePtr, ref int length)
            {
                int ret = 0;
                int lengthLocal = length;
                Run(() => ret = DllImportNativeMethods.THPFluidStateType_GetErrorInformation_strlen(
                            fluidStateTypePtr, ref lengthLocal));
                length = lengthLocal;
                return ret;
            }

            public static void THPFluidStateType_GetErrorInformation(IntPtr fluidStateTypePtr, int length, StringBuilder errorDescription)
            {
                Run(() => DllImportNativeMethods.THPFluidStateType_GetErrorInformation(
                            fluidStateTypePtr, length, errorDescription));
            }

            public static void THPFluidStateType_Dispose(IntPtr fluidStateTypePtr)
            {
                Run(() => DllImportNativeMethods.THPFluidStateType_Dispose(
                            fluidStateTypePtr));
            }

            public static double THPFluidState_NumericalJacobian(IntPtr fluidStatePtr, int equIndex, int varIndex)
            {
                double ret = 0;
                Run(() => ret = DllImportNativeMethods.THPFluidState_NumericalJacobian(
                            fluidStatePtr, equIndex, varIndex));
                return ret;
            }

            public static int THPFluidState_EquationCount(IntPtr fluidStatePtr)
            {
                int ret = 0;
                Run(() => ret = DllImportNativeMethods.THPFluidState_EquationCount(
                            fluidStatePtr));
                return ret;
            }

            public static int THPFluidState_VariableCount(IntPtr fluidStatePtr)
            {
                int ret = 0;
                Run(() => ret = DllImportNativeMethods.THPFluidState_VariableCount(
                            fluidStatePtr));
                return ret;
            }

            public static void THPFluidState_EquationNames_strlen(IntPtr fluidStatePtr, ref int count, ref int length)
            {
                int countLocal = count;
                int lengthLocal = length;
                Run(() => DllImportNativeMethods.THPFluidState_EquationNames_strlen(
                            fluidStatePtr, ref countLocal, ref lengthLocal));
                count = countLocal;
                length = lengthLocal;
            }

            public static void THPFluidState_EquationNames(IntPtr fluidStatePtr, int count, int length, string[] names)
            {
                Run(() => DllImportNativeMethods.THPFluidState_EquationNames(
                            fluidStatePtr, count, length, names));
            }

            public static void THPFluidState_VariableNames_strlen(IntPtr fluidStatePtr, ref int count, ref int length)
            {
                int countLocal = count;
                int lengthLocal = length;
                Run(() => DllImportNativeMethods.THPFluidState_VariableNames_strlen(
                            fluidStatePtr, ref countLocal, ref lengthLocal));
                count = countLocal;
                length = lengthLocal;
            }

            public static void THPFluidState_VariableNames(IntPtr fluidStatePtr, int count, int length, string[] names)
            {
                Run(() => DllImportNativeMethods.THPFluidState_VariableNames(
                            fluidStatePtr, count, length, names));
            }

            public static int THPFluidState_GetEquationDescription_strlen(IntPtr fluidStatePtr, int equationNumber)
            {
                int ret = 0;
                Run(() => ret = DllImportNativeMethods.THPFluidState_GetEquationDescription_strlen(
                            fluidStatePtr, equationNumber));
                return ret;
            }

            public static int THPFluidState_GetEquationDescription(IntPtr fluidStatePtr, int equationNumber, StringBuilder descr)
            {
                int ret = 0;
                Run(() => ret = DllImportNativeMethods.THPFluidState_GetEquationDescription(
                            fluidStatePtr, equationNumber, descr));
                return ret;
            }

            public static int THPFluidState_GetVariableIncidence(IntPtr fluidStatePtr, int index, ref int incidentCount, IntPtr incidence)
            {
                int ret = 0;
                int incidentCountLocal = incidentCount;
                Run(() => ret = DllImportNativeMethods.THPFluidState_GetVariableIncidence(
                            fluidStatePtr, index, ref incidentCountLocal, incidence));
                incidentCount = incidentCountLocal;
                return ret;
            }

            public static int THPFluidState_SetAllVariableValues(IntPtr fluidStatePtr, int count, IntPtr values)
            {
                int ret = 0;
                Run(() => ret = DllImportNativeMethods.THPFluidState_SetAllVariableValues(
                            fluidStatePtr, count, values));
                return ret;
            }

            public static int THPFluidState_SetVariableValue(IntPtr fluidStatePtr, int index, double value)
            {
                int ret = 0;
                Run(() => ret = DllImportNativeMethods.THPFluidState_SetVariableValue(
                            fluidStatePtr, index, value));
                return ret;
            }

            public static int THPFluidState_GetAllVariableValues(IntPtr fluidStatePtr, int count, IntPtr values)
            {
                int ret = 0;
                Run(() => ret = DllImportNativeMethods.THPFluidState_GetAllVariableValues(
                            fluidStatePtr, count, values));
                return ret;
            }

            public static int THPFluidState_GetVariableValue(IntPtr fluidStatePtr, int index, ref double value)
            {
                int ret = 0;
                double valueLocal = value;
                Run(() => ret = DllImportNativeMethods.THPFluidState_GetVariableValue(
                            fluidStatePtr, index, ref valueLocal));
                value = valueLocal;
                return ret;
            }

            public static int THPFluidState_GetVariableLimits(IntPtr fluidStatePtr, int index,
                ref double minValue, ref double maxValue, ref int limitFlag)
            {
                int ret = 0;
                double minValueLocal = minValue;
                double maxValueLocal = maxValue;
                int limitFlagLocal = limitFlag;
                Run(() => ret = DllImportNativeMethods.THPFluidState_GetVariableLimits(
                            fluidStatePtr, index, ref minValueLocal, ref maxValueLocal, ref limitFlagLocal));
                minValue = minValueLocal;
                maxValue = maxValueLocal;
                limitFlag = limitFlagLocal;
                return ret;
            }

            public static int THPFluidState_GetEquationResidual(IntPtr fluidStatePtr, int equationNumber, ref double residual, bool calculateDerivative)
            {
                int ret = 0;
                double residualLocal = residual;
                Run(() => ret = DllImportNativeMethods.THPFluidState_GetEquationResidual(
                            fluidStatePtr, equationNumber, ref residualLocal, calculateDerivative));
                residual = residualLocal;
                return ret;
            }

            public static int THPFluidState_GetEquationResidualAndCalcDerivatives(IntPtr fluidStatePtr, int equationNumber,
                ref double residual, IntPtr requiredDerivatives, int reqDerLength)
            {
                int ret = 0;
                double residualLocal = residual;
                Run(() => ret = DllImportNativeMethods.THPFluidState_GetEquationResidualAndCalcDerivatives(
                            fluidStatePtr, equationNumber, ref residualLocal, requiredDerivatives, reqDerLength));
                residual = residualLocal;
                return ret;
            }

            public static int THPFluidState_GetAllEquationResiduals(IntPtr fluidStatePtr, int equationNumber, IntPtr residuals)
            {
                int ret = 0;
                Run(() => ret = DllImportNativeMethods.THPFluidState_GetAllEquationResiduals(
                            fluidStatePtr, equationNumber, residuals));
                return ret;
            }

            public static int THPFluidState_GetEquationDerivatives(IntPtr fluidStatePtr, int index, IntPtr jacobi)
            {
                int ret = 0;
                Run(() => ret = DllImportNativeMethods.THPFluidState_GetEquationDerivatives(
                            fluidStatePtr, index, jacobi));
                return ret;
            }

            public static int THPFluidState_GetAllEquationDerivatives(IntPtr fluidStatePtr, int index, IntPtr[] jacobi)
            {
                int ret = 0;
                Run(() => ret = DllImportNativeMethods.THPFluidState_GetAllEquationDerivatives(
                            fluidStatePtr, index, jacobi));
                return ret;
            }

            public static bool THPFluidState_NeedsInitialization(IntPtr fluidStatePtr)
            {
                bool ret = false;
                Run(() => ret = DllImportNativeMethods.THPFluidState_NeedsInitialization(
                            fluidStatePtr));
                return ret;
            }

            public static int THPFluidState_Initialize(IntPtr fluidStatePtr, int count, IntPtr index)
            {
                int ret = 0;
                Run(() => ret = DllImportNativeMethods.THPFluidState_Initialize(
                            fluidStatePtr, count, index));
                return ret;
            }

            public static bool THPFluidState_CanSolve(IntPtr fluidStatePtr, int count, IntPtr index)
            {
                bool ret = false;
                Run(() => ret = DllImportNativeMethods.THPFluidState_CanSolve(
                            fluidStatePtr, count, index));
                return ret;
            }

            public static void THPFluidState_SetKnownVariables(IntPtr fluidStatePtr, int count, IntPtr index)
            {
                Run(() => DllImportNativeMethods.THPFluidState_SetKnownVariables(
                            fluidStatePtr, count, index));
            }

            public static int THPFluidState_Solve(IntPtr fluidStatePtr, int count, IntPtr index)
            {
                int ret = 0;
                Run(() => ret = DllImportNativeMethods.THPFluidState_Solve(
                            fluidStatePtr, count, index));
                return ret;
            }

            public static int THPFluidState_GetErrorInformation_strlen(IntPtr fluidStatePtr, ref int length)
            {
                int ret = 0;
                int lengthLocal = length;
                Run(() => ret = DllImportNativeMethods.THPFluidState_GetErrorInformation_strlen(
                            fluidStatePtr, ref lengthLocal));
                length = lengthLocal;
                return ret;
            }

            public static void THPFluidState_GetErrorInformation(IntPtr fluidStatePtr, int length, StringBuilder errorDescription)
            {
                int lengthLocal = length;
                Run(() => DllImportNativeMethods.THPFluidState_GetErrorInformation(
                            fluidStatePtr, length, errorDescription));
                length = lengthLocal;
            }

            public static void THPFluidState_Dispose(IntPtr fluidStatePtr)
            {
                Run(() => DllImportNativeMethods.THPFluidState_Dispose(
                            fluidStatePtr));
            }

            public static int THPServer_CreateFluid(string externalName, int parameterCount,
                string[] parameters, ref IntPtr fluidPtr)
            {
                int ret = 0;
                IntPtr fluidPtrLocal = fluidPtr;
                Run(() => ret = DllImportNativeMethods.THPServer_CreateFluid(
                            externalName, parameterCount, parameters, ref fluidPtrLocal));
                fluidPtr = fluidPtrLocal;
                return ret;
            }

            public static void THPServer_CreateThermoCalc(string externalName,
                IntPtr fluidPtr, ref IntPtr thermoCalcPtr)
            {
                IntPtr thermoCalcPtrLocal = thermoCalcPtr;
                Run(() => DllImportNativeMethods.THPServer_CreateThermoCalc(
                            externalName, fluidPtr, ref thermoCalcPtrLocal));
                thermoCalcPtr = thermoCalcPtrLocal;
            }

            public static int THPServer_CreateAssay(string externalName,
                int parameterCount, string[] parameters, ref IntPtr assayPtr)
            {
                int ret = 0;
                IntPtr assayPtrLocal = assayPtr;
                Run(() => ret = DllImportNativeMethods.THPServer_CreateAssay(
                            externalName, parameterCount, parameters, ref assayPtrLocal));
                assayPtr = assayPtrLocal;
                return ret;
            }

            public static int THPServer_CreateBlend(string externalName, ref IntPtr blendPtr)
            {
                int ret = 0;
                IntPtr blendPtrLocal = blendPtr;
                Run(() => ret = DllImportNativeMethods.THPServer_CreateBlend(
                            externalName, ref blendPtrLocal));
                blendPtr = blendPtrLocal;
                return ret;
            }

            public static void THPFluid_Dispose(IntPtr fluidPtr)
            {
                Run(() => DllImportNativeMethods.THPFluid_Dispose(
                            fluidPtr));
            }

            public static int THPFluid_GetErrorInformation_strlen(IntPtr fluidPtr, ref int length)
            {
                int ret = 0;
                int lengthLocal = length;
                Run(() => ret = DllImportNativeMethods.THPFluid_GetErrorInformation_strlen(
                            fluidPtr, ref lengthLocal));
                length = lengthLocal;
                return ret;
            }

            public static void THPFluid_GetErrorInformation(IntPtr fluidPtr, int length, StringBuilder errorDescription)
            {
                Run(() => DllImportNativeMethods.THPFluid_GetErrorInformation(
                            fluidPtr, length, errorDescription));
            }

            public static int THPFluid_GetComponentLength(IntPtr fluidPtr)
            {
                int ret = 0;
                Run(() => ret = DllImportNativeMethods.THPFluid_GetComponentLength(
                            fluidPtr));
                return ret;
            }

            public static int THPFluid_GetComponentProperty(IntPtr fluidPtr, string name, int count, IntPtr value)
            {
                int ret = 0;
                Run(() => ret = DllImportNativeMethods.THPFluid_GetComponentProperty(
                            fluidPtr, name, count, value));
                return ret;
            }

            public static void THPAssay_Dispose(IntPtr assayPtr)
            {
                Run(() => DllImportNativeMethods.THPAssay_Dispose(
                            assayPtr));
            }

            public static int THPAssay_GetErrorInformation_strlen(IntPtr assayPtr, ref int length)
            {
                int ret = 0;
                int lengthLocal = length;
                Run(() => ret = DllImportNativeMethods.THPAssay_GetErrorInformation_strlen(
                            assayPtr, ref lengthLocal));
                length = lengthLocal;
                return ret;
            }

            public static void THPAssay_GetErrorInformation(IntPtr assayPtr, int length, StringBuilder errorDescription)
            {
                Run(() => DllImportNativeMethods.THPAssay_GetErrorInformation(
                            assayPtr, length, errorDescription));
            }

            public static int THPAssay_GetLightEndComponentLength(IntPtr assayPtr)
            {
                int ret = 0;
                Run(() => ret = DllImportNativeMethods.THPAssay_GetLightEndComponentLength(
                            assayPtr));
                return ret;
            }

            public static int THPAssay_GetLightEndComponentData(IntPtr assayPtr, IntPtr molecularWeight,
                IntPtr specificGravity, IntPtr normalBoilingPoint)
            {
                int ret = 0;
                Run(() => ret = DllImportNativeMethods.THPAssay_GetLightEndComponentData(
                            assayPtr, molecularWeight, specificGravity, normalBoilingPoint));
                return ret;
            }

            public static int THPAssay_GetPseudoCutsLength(IntPtr assayPtr)
            {
                int ret = 0;
                Run(() => ret = DllImportNativeMethods.THPAssay_GetPseudoCutsLength(
                            assayPtr));
                return ret;
            }

            public static int THPAssay_GetProcessedAssayData(IntPtr assayPtr,
                IntPtr molecularWeight, IntPtr specificGravity, IntPtr normalBoilingPoint,
                IntPtr molarComposition, IntPtr weightComposition, IntPtr volumeComposition)
            {
                int ret = 0;
                Run(() => ret = DllImportNativeMethods.THPAssay_GetProcessedAssayData(
                            assayPtr,
                            molecularWeight, specificGravity, normalBoilingPoint,
                            molarComposition, weightComposition, volumeComposition));
                return ret;
            }

            public static bool THPAssay_ProcessAssay(IntPtr assayPtr)
            {
                bool ret = false;
                Run(() => ret = DllImportNativeMethods.THPAssay_ProcessAssay(
                            assayPtr));
                return ret;
            }

            public static void THPBlend_Dispose(IntPtr blendPtr)
            {
                Run(() => DllImportNativeMethods.THPBlend_Dispose(
                            blendPtr));
            }

            public static int THPBlend_GetErrorInformation_strlen(IntPtr blendPtr, ref int length)
            {
                int ret = 0;
                int lengthLocal = length;
                Run(() => ret = DllImportNativeMethods.THPBlend_GetErrorInformation_strlen(
                            blendPtr, ref lengthLocal));
                length = lengthLocal;
                return ret;
            }

            public static void THPBlend_GetErrorInformation(IntPtr blendPtr, int length, StringBuilder errorDescription)
            {
                Run(() => DllImportNativeMethods.THPBlend_GetErrorInformation(
                            blendPtr, length, errorDescription));
            }

            public static void THPBlend_SetBlendData(IntPtr blendPtr, string basis, int ranges,
                IntPtr temps, IntPtr cuts)
            {
                Run(() => DllImportNativeMethods.THPBlend_SetBlendData(
                            blendPtr, basis, ranges, temps, cuts));
            }

            public static void THPBlend_CreateBlendAssay(IntPtr blendPtr, string gravityType, double ratio)
            {
                Run(() => DllImportNativeMethods.THPBlend_CreateBlendAssay(
                            blendPtr, gravityType, ratio));
            }

            public static void THPBlend_SetBlendAssayDistData(IntPtr blendPtr,
                int assayIndex, string distMethod, string basis, int points,
                IntPtr fractionData, IntPtr temperatureData, double pressure)
            {
                Run(() => DllImportNativeMethods.THPBlend_SetBlendAssayDistData(
                            blendPtr, assayIndex, distMethod, basis, points,
                            fractionData, temperatureData, pressure));
            }

            public static void THPBlend_SetBlendAssayPropData(IntPtr blendPtr, int assayIndex,
                string propMethod, int points, IntPtr fractionData, IntPtr propData, double average)
            {
                Run(() => DllImportNativeMethods.THPBlend_SetBlendAssayPropData(
                            blendPtr, assayIndex, propMethod, points,
                            fractionData, propData, average));
            }

            public static void THPBlend_SetBlendAssayLightEndData(IntPtr blendPtr, int assayIndex,
                int noLE, string[] names, IntPtr mws, IntPtr spgrs,
                IntPtr nbps, IntPtr composition, double fraction, string fractionType, string basis)
            {
                Run(() => DllImportNativeMethods.THPBlend_SetBlendAssayLightEndData(
                            blendPtr, assayIndex, noLE, names, mws, spgrs,
                            nbps, composition, fraction, fractionType, basis));
            }

            public static bool THPBlend_ProcessBlend(IntPtr blendPtr, IntPtr mws, IntPtr spgrs,
                IntPtr nbps, IntPtr mols, IntPtr wts, IntPtr vols)
            {
                bool ret = false;
                Run(() => ret = DllImportNativeMethods.THPBlend_ProcessBlend(
                            blendPtr, mws, spgrs, nbps, mols, wts, vols));
                return ret;
            }

            public static void THPFluid_MethodNames_size(IntPtr fluidPtr, ref int size, ref int length)
            {
                int sizeLocal = size;
                int lengthLocal = length;
                Run(() => DllImportNativeMethods.THPFluid_MethodNames_size(
                            fluidPtr, ref sizeLocal, ref lengthLocal));
                size = sizeLocal;
                length = lengthLocal;
            }

            public static void THPFluid_ParameterTypeCompList_size(IntPtr fluidPtr,
                int methodIndex, int parameterIndex, ref int size, ref int strSize)
            {
                int sizeLocal = size;
                int strSizeLocal = strSize;
                Run(() => DllImportNativeMethods.THPFluid_ParameterTypeCompList_size(
                            fluidPtr,
                            methodIndex, parameterIndex, ref sizeLocal, ref strSizeLocal));
                size = sizeLocal;
                strSize = strSizeLocal;
            }

            public static void THPFluid_MethodNames(IntPtr fluidPtr, int size, int length, string[] methods)
            {
                Run(() => DllImportNativeMethods.THPFluid_MethodNames(
                            fluidPtr, size, length, methods));
            }

            public static bool THPFluid_ThermoTypeCompositional(IntPtr fluidPtr)
            {
                bool ret = false;
                Run(() => ret = DllImportNativeMethods.THPFluid_ThermoTypeCompositional(
                            fluidPtr));
                return ret;
            }

            public static void THPFluid_GetSummaryData_sizeOld(IntPtr fluidPtr, ref int size)
            {
                int sizeLocal = size;
                Run(() => DllImportNativeMethods.THPFluid_GetSummaryData_sizeOld(
                            fluidPtr, ref sizeLocal));
                size = sizeLocal;
            }

            public static void THPFluid_GetSummaryData_size(IntPtr fluidPtr,
                int methodIndex, ref int noc, ref int strSize)
            {
                int nocLocal = noc;
                int strSizeLocal = strSize;
                Run(() => DllImportNativeMethods.THPFluid_GetSummaryData_size(
                            fluidPtr,
                            methodIndex, ref nocLocal, ref strSizeLocal));
                noc = nocLocal;
                strSize = strSizeLocal;
            }

            public static void THPFluid_GetSummaryDataOld(IntPtr fluidPtr, int methodIndex, IntPtr source)
            {
                Run(() => DllImportNativeMethods.THPFluid_GetSummaryDataOld(
                            fluidPtr, methodIndex, source));
            }

            public static void THPFluid_GetSummaryData(IntPtr fluidPtr,
                int methodIndex, int size, int strSize, IntPtr source, string[] bankNames)
            {
                Run(() => DllImportNativeMethods.THPFluid_GetSummaryData(
                            fluidPtr,
                            methodIndex, size, strSize, source, bankNames));
            }

            public static void THPFluid_GetMethodDataOld(IntPtr fluidPtr,
                int methodIndex, int comp1Index, int comp2Index, IntPtr data)
            {
                Run(() => DllImportNativeMethods.THPFluid_GetMethodDataOld(
                            fluidPtr, methodIndex, comp1Index, comp2Index, data));
            }

            public static void THPFluid_GetMethodData(IntPtr fluidPtr, int methodIndex,
                int comp1Index, int comp2Index, IntPtr data, bool[] status)
            {
                Run(() => DllImportNativeMethods.THPFluid_GetMethodData(
                            fluidPtr, methodIndex,
                            comp1Index, comp2Index, data, status));
            }

            public static void THPFluid_GetAllMethodData(IntPtr fluidPtr, int methodIndex, int parameterIndex, int[] compList,
                IntPtr data, bool[] status, bool[] isEditable)
            {
                Run(() => DllImportNativeMethods.THPFluid_GetAllMethodData(
                            fluidPtr, methodIndex, parameterIndex, compList,
                            data, status, isEditable));
            }

            public static void THPFluid_GetUnaryMethodData(IntPtr fluidPtr, int methodIndex, int[] compList, string[] sData, int[] iData)
            {
                Run(() => DllImportNativeMethods.THPFluid_GetUnaryMethodData(
                            fluidPtr, methodIndex, compList, sData, iData));
            }

            public static void THPFluid_GetMethodData_size(IntPtr fluidPtr, int methodIndex, ref int size)
            {
                int sizeLocal = size;
                Run(() => DllImportNativeMethods.THPFluid_GetMethodData_size(
                            fluidPtr, methodIndex, ref sizeLocal));
                size = sizeLocal;
            }

            public static void THPFluid_GetTempDepPropertyInfo(IntPtr fluidPtr,
                int compIndex, string propName, ref int propCoeffSize, ref int thermoCorrProp)
            {
                int propCoeffSizeLocal = propCoeffSize;
                int thermoCorrPropLocal = thermoCorrProp;
                Run(() => DllImportNativeMethods.THPFluid_GetTempDepPropertyInfo(
                            fluidPtr, compIndex, propName,
                            ref propCoeffSizeLocal, ref thermoCorrPropLocal));
                propCoeffSize = propCoeffSizeLocal;
                thermoCorrProp = thermoCorrPropLocal;
            }

            public static void THPFluid_GetTempDepProperty(IntPtr fluidPtr, int compIndex,
                int thermoCorrProp, IntPtr enumData, IntPtr tempData, IntPtr coeffData)
            {
                Run(() => DllImportNativeMethods.THPFluid_GetTempDepProperty(
                            fluidPtr, compIndex,
                            thermoCorrProp, enumData, tempData, coeffData));
            }

            public static void THPFluid_GetTemperatureDepProperty(IntPtr fluidPtr, int compIndex,
                int thermoCorrProp, IntPtr enumData, IntPtr tempData, IntPtr coeffData, bool[] status)
            {
                Run(() => DllImportNativeMethods.THPFluid_GetTemperatureDepProperty(
                            fluidPtr, compIndex,
                            thermoCorrProp, enumData, tempData, coeffData, status));
            }

            public static int THPFluid_GetCompsPropValuesAndStatus(IntPtr fluidPtr, string name, int count, IntPtr value, IntPtr status)
            {
                int ret = 0;
                Run(() => ret = DllImportNativeMethods.THPFluid_GetCompsPropValuesAndStatus(
                            fluidPtr, name, count, value, status));
                return ret;
            }

            public static void THPFluid_GetTemperatureDependentPropertyValue(IntPtr fluidPtr, int compIndex,
                string thermoCorrProp, double temperature, bool deriv, ref double value)
            {
                double valueLocal = value;
                Run(() => DllImportNativeMethods.THPFluid_GetTemperatureDependentPropertyValue(
                            fluidPtr, compIndex, thermoCorrProp, temperature, deriv, ref valueLocal));
                value = valueLocal;
            }

            public static int THPFluid_GetAlphaFormCorrData(IntPtr fluidPtr, string name, ref int form, IntPtr value,
                bool[] status, IntPtr criticalValue, bool[] criticalStatus, StringBuilder bankName)
            {
                int ret = 0;
                int formLocal = form;
                Run(() => ret = DllImportNativeMethods.THPFluid_GetAlphaFormCorrData(
                            fluidPtr, name, ref formLocal, value,
                            status, criticalValue, criticalStatus, bankName));
                form = formLocal;
                return ret;
            }

            public static void THPThermoCalc_Dispose(IntPtr thermoCalcPtr)
            {
                Run(() => DllImportNativeMethods.THPThermoCalc_Dispose(
                            thermoCalcPtr));
            }

            public static int THPThermoCalc_GetErrorInformation_strlen(IntPtr thermoCalcPtr, ref int length)
            {
                int ret = 0;
                int lengthLocal = length;
                Run(() => ret = DllImportNativeMethods.THPThermoCalc_GetErrorInformation_strlen(
                            thermoCalcPtr, ref lengthLocal));
                length = lengthLocal;
                return ret;
            }

            public static void THPThermoCalc_GetErrorInformation(IntPtr thermoCalcPtr, int length, StringBuilder errorDescription)
            {
                Run(() => DllImportNativeMethods.THPThermoCalc_GetErrorInformation(
                            thermoCalcPtr, length, errorDescription));
            }

            public static void THPThermoCalc_SetTemperature(IntPtr thermoCalcPtr, double value)
            {
                Run(() => DllImportNativeMethods.THPThermoCalc_SetTemperature(
                            thermoCalcPtr, value));
            }

            public static void THPThermoCalc_GetTemperature(IntPtr thermoCalcPtr, ref double value)
            {
                double valueLocal = value;
                Run(() => DllImportNativeMethods.THPThermoCalc_GetTemperature(
                            thermoCalcPtr, ref valueLocal));
                value = valueLocal;
            }

            public static void THPThermoCalc_SetPressure(IntPtr thermoCalcPtr, double value)
            {
                Run(() => DllImportNativeMethods.THPThermoCalc_SetPressure(
                            thermoCalcPtr, value));
            }

            public static void THPThermoCalc_GetPressure(IntPtr thermoCalcPtr, ref double value)
            {
                double valueLocal = value;
                Run(() => DllImportNativeMethods.THPThermoCalc_GetPressure(
                            thermoCalcPtr, ref valueLocal));
                value = valueLocal;
            }

            public static void THPThermoCalc_SetVolume(IntPtr thermoCalcPtr, int phase, double value)
            {
                Run(() => DllImportNativeMethods.THPThermoCalc_SetVolume(
                            thermoCalcPtr, phase, value));
            }

            public static void THPThermoCalc_GetVolume(IntPtr thermoCalcPtr, int phase, ref double value)
            {
                double valueLocal = value;
                Run(() => DllImportNativeMethods.THPThermoCalc_GetVolume(
                            thermoCalcPtr, phase, ref valueLocal));
                value = valueLocal;
            }

            public static int THPThermoCalc_SetPhaseComp(IntPtr thermoCalcPtr, int phase, int noc, double[] values)
            {
                int ret = 0;
                Run(() => ret = DllImportNativeMethods.THPThermoCalc_SetPhaseComp(
                            thermoCalcPtr, phase, noc, values));
                return ret;
            }

            public static int THPThermoCalc_GetPhaseCompLen(IntPtr thermoCalcPtr, ref int noc)
            {
                int ret = 0;
                int nocLocal = noc;
                Run(() => ret = DllImportNativeMethods.THPThermoCalc_GetPhaseCompLen(
                            thermoCalcPtr, ref nocLocal));
                noc = nocLocal;
                return ret;
            }

            public static int THPThermoCalc_GetPhaseComp(IntPtr thermoCalcPtr, int phase, int noc, IntPtr values)
            {
                int ret = 0;
                Run(() => ret = DllImportNativeMethods.THPThermoCalc_GetPhaseComp(
                            thermoCalcPtr, phase, noc, values));
                return ret;
            }

            public static int THPThermoCalc_CalcBasePropLen(IntPtr thermoCalcPtr, string propName,
                ref int calcPropLen, ref int thermoProp)
            {
                int ret = 0;
                int calcPropLenLocal = calcPropLen;
                int thermoPropLocal = thermoProp;
                Run(() => ret = DllImportNativeMethods.THPThermoCalc_CalcBasePropLen(
                            thermoCalcPtr, propName, ref calcPropLenLocal, ref thermoPropLocal));
                calcPropLen = calcPropLenLocal;
                thermoProp = thermoPropLocal;
                return ret;
            }

            public static int THPThermoCalc_CalcBaseProp(IntPtr thermoCalcPtr,
                int thermoProp, int calcPhases, int calcPropLen, IntPtr values)
            {
                int ret = 0;
                Run(() => ret = DllImportNativeMethods.THPThermoCalc_CalcBaseProp(
                            thermoCalcPtr, thermoProp, calcPhases, calcPropLen, values));
                return ret;
            }
            #endregion
        }

        internal static class DllImportNativeMethods
        {
            #region kernel32

            [SuppressUnmanagedCodeSecurity]
            [DefaultDllImportSearchPaths(DllImportSearchPath.ApplicationDirectory | DllImportSearchPath.AssemblyDirectory)]
            [DllImport("kernel32.dll", EntryPoint = "LoadLibrary", SetLastError = true, CharSet = CharSet.Ansi, BestFitMapping = false)]
            public static extern IntPtr LoadLibrary([MarshalAs(UnmanagedType.LPStr)] string fileName);

            #endregion

            #region unmanaged

            [SuppressUnmanagedCodeSecurity]
            [DefaultDllImportSearchPaths(DllImportSearchPath.ApplicationDirectory | DllImportSearchPath.AssemblyDirectory)]
            [DllImport(
                #if DEBUG
                                    "THPServerD.dll",
                #else
                    "THPServer.dll",
                                #endif
                EntryPoint = "GetThermo", CallingConvention = CallingConvention.Cdecl)]
            [return: MarshalAs(UnmanagedType.SysInt)]
            public static extern IntPtr GetThermo();

            [SuppressUnmanagedCodeSecurity]
            [DefaultDllImportSearchPaths(DllImportSearchPath.ApplicationDirectory | DllImportSearchPath.AssemblyDirectory)]
            [DllImport(
                #if DEBUG
                                    "THPServerD.dll",
                #else
                    "THPServer.dll",
                                #endif
                EntryPoint = "ReleaseThermo")]
            public static extern void ReleaseThermo();

            [SuppressUnmanagedCodeSecurity]
            [DefaultDllImportSearchPaths(DllImportSearchPath.ApplicationDirectory | DllImportSearchPath.AssemblyDirectory)]
            [DllImport(
                #if DEBUG
                                    "THPServerD.dll",
                #else
                    "THPServer.dll",
                                #endif
                EntryPoint = "THPServer_ExtName2Value")]
            [return: MarshalAs(UnmanagedType.U1)]
            public static extern bool THPServer_ExtName2Value([MarshalAs(UnmanagedType.LPWStr)] string name, ref int value);

            [SuppressUnmanagedCodeSecurity]
            [DefaultDllImportSearchPaths(DllImportSearchPath.ApplicationDirectory | DllImportSearchPath.AssemblyDirectory)]
            [DllImport(
                #if DEBUG
                                    "THPServerD.dll",
                #else
                    "THPServer.dll",
                                #endif
                EntryPoint = "THPServer_ExtValue2Name_strlen")]
            public static extern int THPServer_ExtValue2Name_strlen(int itemId);

            [SuppressUnmanagedCodeSecurity]
            [DefaultDllImportSearchPaths(DllImportSearchPath.ApplicationDirectory | DllImportSearchPath.AssemblyDirectory)]
            [DllImport(
                #if DEBUG
                                    "THPServerD.dll",
                #else
                    "THPServer.dll",
                                #endif
                EntryPoint = "THPServer_ExtValue2Name")]
            [return: MarshalAs(UnmanagedType.U1)]
            public static extern bool THPServer_ExtValue2Name(int itemId, int length, [MarshalAs(UnmanagedType.LPWStr)] StringBuilder name);

            [SuppressUnmanagedCodeSecurity]
            [DefaultDllImportSearchPaths(DllImportSearchPath.ApplicationDirectory | DllImportSearchPath.AssemblyDirectory)]
            [DllImport(
                #if DEBUG
                                    "THPServerD.dll",
                #else
                    "THPServer.dll",
                                #endif
                EntryPoint = "THPServer_GetData_strlen")]
            public static extern int THPServer_GetData_strlen(int itemId);

            [SuppressUnmanagedCodeSecurity]
            [DefaultDllImportSearchPaths(DllImportSearchPath.ApplicationDirectory | DllImportSearchPath.AssemblyDirectory)]
            [DllImport(
                #if DEBUG
                                    "THPServerD.dll",
                #else
                    "THPServer.dll",
                                #endif
                EntryPoint = "THPServer_GetData_string")]
            [return: MarshalAs(UnmanagedType.U1)]
            public static extern bool THPServer_GetData_string(int itemId, int length, [MarshalAs(UnmanagedType.LPWStr)] StringBuilder value);

            [SuppressUnmanagedCodeSecurity]
            [DefaultDllImportSearchPaths(DllImportSearchPath.ApplicationDirectory | DllImportSearchPath.AssemblyDirectory)]
            [DllImport(
                #if DEBUG
                                    "THPServerD.dll",
                #else
                    "THPServer.dll",
                                #endif
                EntryPoint = "THPServer_GetLeakList_size")]
            public static extern void THPServer_GetLeakList_size(ref int count, ref int length);

            [SuppressUnmanagedCodeSecurity]
            [DefaultDllImportSearchPaths(DllImportSearchPath.ApplicationDirectory | DllImportSearchPath.AssemblyDirectory)]
            [DllImport(
                #if DEBUG
                                    "THPServerD.dll",
                #else
                    "THPServer.dll",
                                #endif
                EntryPoint = "THPServer_GetLeakList")]
            public static extern void THPServer_GetLeakList(int count, int length,
                [In][Out][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr)] string[] list);

            [SuppressUnmanagedCodeSecurity]
            [DefaultDllImportSearchPaths(DllImportSearchPath.ApplicationDirectory | DllImportSearchPath.AssemblyDirectory)]
            [DllImport(
                #if DEBUG
                                    "THPServerD.dll",
                #else
                    "THPServer.dll",
                                #endif
                EntryPoint = "THPServer_CreateEquationSetType")]
            public static extern int THPServer_CreateEquationSetType(
                [MarshalAs(UnmanagedType.LPWStr)] string externalName, int entryPoint,
                int parameterCount, [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr)] string[] parameters,
                [MarshalAs(UnmanagedType.SysInt)] ref IntPtr fluidStateTypePtr);

            [SuppressUnmanagedCodeSecurity]
            [DefaultDllImportSearchPaths(DllImportSearchPath.ApplicationDirectory | DllImportSearchPath.AssemblyDirectory)]
            [DllImport(
                #if DEBUG
                                    "THPServerD.dll",
                #else
                    "THPServer.dll",
                                #endif
                EntryPoint = "THPServer_GetErrorInformation_strlen")]
            public static extern int THPServer_GetErrorInformation_strlen(
                ref int length);

            [SuppressUnmanagedCodeSecurity]
            [DefaultDllImportSearchPaths(DllImportSearchPath.ApplicationDirectory | DllImportSearchPath.AssemblyDirectory)]
            [DllImport(
                #if DEBUG
                                    "THPServerD.dll",
                #else
                    "THPServer.dll",
                                #endif
                EntryPoint = "THPServer_GetErrorInformation")]
            public static extern void THPServer_GetErrorInformation(int length,
                [MarshalAs(UnmanagedType.LPWStr)] StringBuilder errorDescription);

            [SuppressUnmanagedCodeSecurity]
            [DefaultDllImportSearchPaths(DllImportSearchPath.ApplicationDirectory | DllImportSearchPath.AssemblyDirectory)]
            [DllImport(
                #if DEBUG
                                    "THPServerD.dll",
                #else
                    "THPServer.dll",
                                #endif
                EntryPoint = "THPFluidStateType_CreateEquationSet")]
            public static extern int THPFluidStateType_CreateEquationSet(
                [MarshalAs(UnmanagedType.SysInt)] IntPtr fluidStateTypePtr,
                [MarshalAs(UnmanagedType.LPWStr)] string equationSetName,
                [MarshalAs(UnmanagedType.SysInt)] ref IntPtr fluidStatePtr);

            [SuppressUnmanagedCodeSecurity]
            [DefaultDllImportSearchPaths(DllImportSearchPath.ApplicationDirectory | DllImportSearchPath.AssemblyDirectory)]
            [DllImport(
                #if DEBUG
                                    "THPServerD.dll",
                #else
                    "THPServer.dll",
                                #endif
                EntryPoint = "THPFluidStateType_GetPropertyValues")]
            public static extern int THPFluidStateType_GetPropertyValues(
                [MarshalAs(UnmanagedType.SysInt)] IntPtr fluidStateTypePtr,
                [MarshalAs(UnmanagedType.LPWStr)] string name, int count,
                [MarshalAs(UnmanagedType.SysInt)] IntPtr value);

            [SuppressUnmanagedCodeSecurity]
            [DefaultDllImportSearchPaths(DllImportSearchPath.ApplicationDirectory | DllImportSearchPath.AssemblyDirectory)]
            [DllImport(
                #if DEBUG
                                    "THPServerD.dll",
                #else
                    "THPServer.dll",
                                #endif
                EntryPoint = "THPFluidStateType_GetErrorInformation_strlen")]
            public static extern int THPFluidStateType_GetErrorInformation_strlen(
                [MarshalAs(UnmanagedType.SysInt)] IntPtr fluidStateTypePtr, ref int length);

            [SuppressUnmanagedCodeSecurity]
            [DefaultDllImportSearchPaths(DllImportSearchPath.ApplicationDirectory | DllImportSearchPath.AssemblyDirectory)]
            [DllImport(
                #if DEBUG
                                    "THPServerD.dll",
                #else
                    "THPServer.dll",
                                #endif
                EntryPoint = "THPFluidStateType_GetErrorInformation")]
            public static extern void THPFluidStateType_GetErrorInformation(
                [MarshalAs(UnmanagedType.SysInt)] IntPtr fluidStateTypePtr, int length,
                [MarshalAs(UnmanagedType.LPWStr)] StringBuilder errorDescription);

            [SuppressUnmanagedCodeSecurity]
            [DefaultDllImportSearchPaths(DllImportSearchPath.ApplicationDirectory | DllImportSearchPath.AssemblyDirectory)]
            [DllImport(
                #if DEBUG
                                    "THPServerD.dll",
                #else
                    "THPServer.dll",
                                #endif
                EntryPoint = "THPFluidStateType_Dispose")]
            public static extern void THPFluidStateType_Dispose(
                [MarshalAs(UnmanagedType.SysInt)] IntPtr fluidStateTypePtr);

            [SuppressUnmanagedCodeSecurity]
            [DefaultDllImportSearchPaths(DllImportSearchPath.ApplicationDirectory | DllImportSearchPath.AssemblyDirectory)]
            [DllImport(
                #if DEBUG
                                    "THPServerD.dll",
                #else
                    "THPServer.dll",
                                #endif
                EntryPoint = "THPFluidState_NumericalJacobian")]
            public static extern double THPFluidState_NumericalJacobian(
                [MarshalAs(UnmanagedType.SysInt)] IntPtr fluidStatePtr,
                int equIndex, int varIndex);

            [SuppressUnmanagedCodeSecurity]
            [DefaultDllImportSearchPaths(DllImportSearchPath.ApplicationDirectory | DllImportSearchPath.AssemblyDirectory)]
            [DllImport(
                #if DEBUG
                                    "THPServerD.dll",
                #else
                    "THPServer.dll",
                                #endif
                EntryPoint = "THPFluidState_EquationCount")]
            public static extern int THPFluidState_EquationCount(
                [MarshalAs(UnmanagedType.SysInt)] IntPtr fluidStatePtr);

            [SuppressUnmanagedCodeSecurity]
            [DefaultDllImportSearchPaths(DllImportSearchPath.ApplicationDirectory | DllImportSearchPath.AssemblyDirectory)]
            [DllImport(
                #if DEBUG
                                    "THPServerD.dll",
                #else
                    "THPServer.dll",
                                #endif
                EntryPoint = "THPFluidState_VariableCount")]
            public static extern int THPFluidState_VariableCount(
                [MarshalAs(UnmanagedType.SysInt)] IntPtr fluidStatePtr);

            [SuppressUnmanagedCodeSecurity]
            [DefaultDllImportSearchPaths(DllImportSearchPath.ApplicationDirectory | DllImportSearchPath.AssemblyDirectory)]
            [DllImport(
                #if DEBUG
                                    "THPServerD.dll",
                #else
                    "THPServer.dll",
                                #endif
                EntryPoint = "THPFluidState_EquationNames_strlen")]
            public static extern void THPFluidState_EquationNames_strlen(
                [MarshalAs(UnmanagedType.SysInt)] IntPtr fluidStatePtr, ref int count, ref int length);

            [SuppressUnmanagedCodeSecurity]
            [DefaultDllImportSearchPaths(DllImportSearchPath.ApplicationDirectory | DllImportSearchPath.AssemblyDirectory)]
            [DllImport(
                #if DEBUG
                                    "THPServerD.dll",
                #else
                    "THPServer.dll",
                                #endif
                EntryPoint = "THPFluidState_EquationNames")]
            public static extern void THPFluidState_EquationNames(
                [MarshalAs(UnmanagedType.SysInt)] IntPtr fluidStatePtr, int count, int length,
                [In][Out][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr)] string[] names);

            [SuppressUnmanagedCodeSecurity]
            [DefaultDllImportSearchPaths(DllImportSearchPath.ApplicationDirectory | DllImportSearchPath.AssemblyDirectory)]
            [DllImport(
                #if DEBUG
                                    "THPServerD.dll",
                #else
                    "THPServer.dll",
                                #endif
                EntryPoint = "THPFluidState_VariableNames_strlen")]
            public static extern void THPFluidState_VariableNames_strlen(
                [MarshalAs(UnmanagedType.SysInt)] IntPtr fluidStatePtr, ref int count, ref int length);

            [SuppressUnmanagedCodeSecurity]
            [DefaultDllImportSearchPaths(DllImportSearchPath.ApplicationDirectory | DllImportSearchPath.AssemblyDirectory)]
            [DllImport(
                #if DEBUG
                                    "THPServerD.dll",
                #else
                    "THPServer.dll",
                                #endif
                EntryPoint = "THPFluidState_VariableNames")]
            public static extern void THPFluidState_VariableNames(
                [MarshalAs(UnmanagedType.SysInt)] IntPtr fluidStatePtr, int count, int length,
                [In][Out][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr)] string[] names);

            [SuppressUnmanagedCodeSecurity]
            [DefaultDllImportSearchPaths(DllImportSearchPath.ApplicationDirectory | DllImportSearchPath.AssemblyDirectory)]
            [DllImport(
                #if DEBUG
                                    "THPServerD.dll",
                #else
                    "THPServer.dll",
                                #endif
                EntryPoint = "THPFluidState_GetEquationDescription_strlen")]
            public static extern int THPFluidState_GetEquationDescription_strlen(
                [MarshalAs(UnmanagedType.SysInt)] IntPtr fluidStatePtr, int equationNumber);

            [SuppressUnmanagedCodeSecurity]
            [DefaultDllImportSearchPaths(DllImportSearchPath.ApplicationDirectory | DllImportSearchPath.AssemblyDirectory)]
            [DllImport(
                #if DEBUG
                                    "THPServerD.dll",
                #else
                    "THPServer.dll",
                                #endif
                EntryPoint = "THPFluidState_GetEquationDescription")]
            public static extern int THPFluidState_GetEquationDescription(
                [MarshalAs(UnmanagedType.SysInt)] IntPtr fluidStatePtr, int equationNumber,
                [MarshalAs(UnmanagedType.LPWStr)] StringBuilder descr);

            [SuppressUnmanagedCodeSecurity]
            [DefaultDllImportSearchPaths(DllImportSearchPath.ApplicationDirectory | DllImportSearchPath.AssemblyDirectory)]
            [DllImport(
                #if DEBUG
                                    "THPServerD.dll",
                #else
                    "THPServer.dll",
                                #endif
                EntryPoint = "THPFluidState_GetVariableIncidence")]
            public static extern int THPFluidState_GetVariableIncidence(
                [MarshalAs(UnmanagedType.SysInt)] IntPtr fluidStatePtr, int index,
                ref int incidentCount, IntPtr incidence);

            [SuppressUnmanagedCodeSecurity]
            [DefaultDllImportSearchPaths(DllImportSearchPath.ApplicationDirectory | DllImportSearchPath.AssemblyDirectory)]
            [DllImport(
                #if DEBUG
                                    "THPServerD.dll",
                #else
                    "THPServer.dll",
                                #endif
                EntryPoint = "THPFluidState_SetAllVariableValues")]
            public static extern int THPFluidState_SetAllVariableValues(
                [MarshalAs(UnmanagedType.SysInt)] IntPtr fluidStatePtr, int count, IntPtr values);

            [SuppressUnmanagedCodeSecurity]
            [DefaultDllImportSearchPaths(DllImportSearchPath.ApplicationDirectory | DllImportSearchPath.AssemblyDirectory)]
            [DllImport(
                #if DEBUG
                                    "THPServerD.dll",
                #else
                    "THPServer.dll",
                                #endif
                EntryPoint = "THPFluidState_SetVariableValue")]
            public static extern int THPFluidState_SetVariableValue(
                [MarshalAs(UnmanagedType.SysInt)] IntPtr fluidStatePtr, int index, double value);

            [SuppressUnmanagedCodeSecurity]
            [DefaultDllImportSearchPaths(DllImportSearchPath.ApplicationDirectory | DllImportSearchPath.AssemblyDirectory)]
            [DllImport(
                #if DEBUG
                                    "THPServerD.dll",
                #else
                    "THPServer.dll",
                                #endif
                EntryPoint = "THPFluidState_GetAllVariableValues")]
            public static extern int THPFluidState_GetAllVariableValues(
                [MarshalAs(UnmanagedType.SysInt)] IntPtr fluidStatePtr, int count, IntPtr values);

            [SuppressUnmanagedCodeSecurity]
            [DefaultDllImportSearchPaths(DllImportSearchPath.ApplicationDirectory | DllImportSearchPath.AssemblyDirectory)]
            [DllImport(
                #if DEBUG
                                    "THPServerD.dll",
                #else
                    "THPServer.dll",
                                #endif
                EntryPoint = "THPFluidState_GetVariableValue")]
            public static extern int THPFluidState_GetVariableValue(
                [MarshalAs(UnmanagedType.SysInt)] IntPtr fluidStatePtr, int index, ref double value);

            [SuppressUnmanagedCodeSecurity]
            [DefaultDllImportSearchPaths(DllImportSearchPath.ApplicationDirectory | DllImportSearchPath.AssemblyDirectory)]
            [DllImport(
                #if DEBUG
                                    "THPServerD.dll",
                #else
                    "THPServer.dll",
                                #endif
                EntryPoint = "THPFluidState_GetVariableLimits")]
            public static extern int THPFluidState_GetVariableLimits(
                [MarshalAs(UnmanagedType.SysInt)] IntPtr fluidStatePtr, int index,
                ref double minValue, ref double maxValue, ref int limitFlag);

            [SuppressUnmanagedCodeSecurity]
            [DefaultDllImportSearchPaths(DllImportSearchPath.ApplicationDirectory | DllImportSearchPath.AssemblyDirectory)]
            [DllImport(
                #if DEBUG
                                    "THPServerD.dll",
                #else
                    "THPServer.dll",
                                #endif
                EntryPoint = "THPFluidState_GetEquationResidual")]
            public static extern int THPFluidState_GetEquationResidual(
                [MarshalAs(UnmanagedType.SysInt)] IntPtr fluidStatePtr, int equationNumber,
                ref double residual, [MarshalAs(UnmanagedType.U1)] bool calculateDerivative);

            [SuppressUnmanagedCodeSecurity]
            [DefaultDllImportSearchPaths(DllImportSearchPath.ApplicationDirectory | DllImportSearchPath.AssemblyDirectory)]
            [DllImport(
                #if DEBUG
                                    "THPServerD.dll",
                #else
                    "THPServer.dll",
                                #endif
                EntryPoint = "THPFluidState_GetEquationResidualAndCalcDerivatives")]
            public static extern int THPFluidState_GetEquationResidualAndCalcDerivatives(
                [MarshalAs(UnmanagedType.SysInt)] IntPtr fluidStatePtr, int equationNumber,
                ref double residual, IntPtr requiredDerivatives, int reqDerLength);

            [SuppressUnmanagedCodeSecurity]
            [DefaultDllImportSearchPaths(DllImportSearchPath.ApplicationDirectory | DllImportSearchPath.AssemblyDirectory)]
            [DllImport(
                #if DEBUG
                                    "THPServerD.dll",
                #else
                    "THPServer.dll",
                                #endif
                EntryPoint = "THPFluidState_GetAllEquationResiduals")]
            public static extern int THPFluidState_GetAllEquationResiduals(
                [MarshalAs(UnmanagedType.SysInt)] IntPtr fluidStatePtr, int equationNumber, IntPtr residuals);

            [SuppressUnmanagedCodeSecurity]
            [DefaultDllImportSearchPaths(DllImportSearchPath.ApplicationDirectory | DllImportSearchPath.AssemblyDirectory)]
            [DllImport(
                #if DEBUG
                                    "THPServerD.dll",
                #else
                    "THPServer.dll",
                                #endif
                EntryPoint = "THPFluidState_GetEquationDerivatives")]
            public static extern int THPFluidState_GetEquationDerivatives(
                [MarshalAs(UnmanagedType.SysInt)] IntPtr fluidStatePtr,
                int index, IntPtr jacobi);

            [SuppressUnmanagedCodeSecurity]
            [DefaultDllImportSearchPaths(DllImportSearchPath.ApplicationDirectory | DllImportSearchPath.AssemblyDirectory)]
            [DllImport(
                #if DEBUG
                                    "THPServerD.dll",
                #else
                    "THPServer.dll",
                                #endif
                EntryPoint = "THPFluidState_GetAllEquationDerivatives")]
            public static extern int THPFluidState_GetAllEquationDerivatives(
                [MarshalAs(UnmanagedType.SysInt)] IntPtr fluidStatePtr,
                int index, IntPtr[] jacobi);

            [SuppressUnmanagedCodeSecurity]
            [DefaultDllImportSearchPaths(DllImportSearchPath.ApplicationDirectory | DllImportSearchPath.AssemblyDirectory)]
            [DllImport(
                #if DEBUG
                                    "THPServerD.dll",
                #else
                    "THPServer.dll",
                                #endif
                EntryPoint = "THPFluidState_NeedsInitialization")]
            [return: MarshalAs(UnmanagedType.U1)]
            public static extern bool THPFluidState_NeedsInitialization(
                [MarshalAs(UnmanagedType.SysInt)] IntPtr fluidStatePtr);

            [SuppressUnmanagedCodeSecurity]
            [DefaultDllImportSearchPaths(DllImportSearchPath.ApplicationDirectory | DllImportSearchPath.AssemblyDirectory)]
            [DllImport(
                #if DEBUG
                                    "THPServerD.dll",
                #else
                    "THPServer.dll",
                                #endif
                EntryPoint = "THPFluidState_Initialize")]
            public static extern int THPFluidState_Initialize(
                [MarshalAs(UnmanagedType.SysInt)] IntPtr fluidStatePtr, int count, IntPtr index);

            [SuppressUnmanagedCodeSecurity]
            [DefaultDllImportSearchPaths(DllImportSearchPath.ApplicationDirectory | DllImportSearchPath.AssemblyDirectory)]
            [DllImport(
                #if DEBUG
                                    "THPServerD.dll",
                #else
                    "THPServer.dll",
                                #endif
                EntryPoint = "THPFluidState_CanSolve")]
            [return: MarshalAs(UnmanagedType.U1)]
            public static extern bool THPFluidState_CanSolve(
                [MarshalAs(UnmanagedType.SysInt)] IntPtr fluidStatePtr, int count, IntPtr index);

            [SuppressUnmanagedCodeSecurity]
            [DefaultDllImportSearchPaths(DllImportSearchPath.ApplicationDirectory | DllImportSearchPath.AssemblyDirectory)]
            [DllImport(
                #if DEBUG
                                    "THPServerD.dll",
                #else
                    "THPServer.dll",
                                #endif
                EntryPoint = "THPFluidState_SetKnownVariables")]
            [return: MarshalAs(UnmanagedType.U1)]
            public static extern void THPFluidState_SetKnownVariables(
                [MarshalAs(UnmanagedType.SysInt)] IntPtr fluidStatePtr, int count, IntPtr index);

            [SuppressUnmanagedCodeSecurity]
            [DefaultDllImportSearchPaths(DllImportSearchPath.ApplicationDirectory | DllImportSearchPath.AssemblyDirectory)]
            [DllImport(
                #if DEBUG
                                    "THPServerD.dll",
                #else
                    "THPServer.dll",
                                #endif
                EntryPoint = "THPFluidState_Solve")]
            public static extern int THPFluidState_Solve(
                [MarshalAs(UnmanagedType.SysInt)] IntPtr fluidStatePtr, int count, IntPtr index);

            [SuppressUnmanagedCodeSecurity]
            [DefaultDllImportSearchPaths(DllImportSearchPath.ApplicationDirectory | DllImportSearchPath.AssemblyDirectory)]
            [DllImport(
                #if DEBUG
                                    "THPServerD.dll",
                #else
                    "THPServer.dll",
                                #endif
                EntryPoint = "THPFluidState_GetErrorInformation_strlen")]
            public static extern int THPFluidState_GetErrorInformation_strlen(
                [MarshalAs(UnmanagedType.SysInt)] IntPtr fluidStatePtr, ref int length);

            [SuppressUnmanagedCodeSecurity]
            [DefaultDllImportSearchPaths(DllImportSearchPath.ApplicationDirectory | DllImportSearchPath.AssemblyDirectory)]
            [DllImport(
                #if DEBUG
                                    "THPServerD.dll",
                #else
                    "THPServer.dll",
                                #endif
                EntryPoint = "THPFluidState_GetErrorInformation")]
            public static extern void THPFluidState_GetErrorInformation(
                [MarshalAs(UnmanagedType.SysInt)] IntPtr fluidStatePtr, int length,
                [MarshalAs(UnmanagedType.LPWStr)] StringBuilder errorDescription);

            [SuppressUnmanagedCodeSecurity]
            [DefaultDllImportSearchPaths(DllImportSearchPath.ApplicationDirectory | DllImportSearchPath.AssemblyDirectory)]
            [DllImport(
                #if DEBUG
                                    "THPServerD.dll",
                #else
                    "THPServer.dll",
                                #endif
                EntryPoint = "THPFluidState_Dispose")]
            public static extern void THPFluidState_Dispose([MarshalAs(UnmanagedType.SysInt)] IntPtr fluidStatePtr);

            [SuppressUnmanagedCodeSecurity]
            [DefaultDllImportSearchPaths(DllImportSearchPath.ApplicationDirectory | DllImportSearchPath.AssemblyDirectory)]
            [DllImport(
                #if DEBUG
                                    "THPServerD.dll",
                #else
                    "THPServer.dll",
                                #endif
                EntryPoint = "THPServer_CreateFluid")]
            public static extern int THPServer_CreateFluid(
                [MarshalAs(UnmanagedType.LPWStr)] string externalName, int parameterCount,
                [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr)] string[] parameters,
                [MarshalAs(UnmanagedType.SysInt)] ref IntPtr fluidPtr);

            [SuppressUnmanagedCodeSecurity]
            [DefaultDllImportSearchPaths(DllImportSearchPath.ApplicationDirectory | DllImportSearchPath.AssemblyDirectory)]
            [DllImport(
                #if DEBUG
                                    "THPServerD.dll",
                #else
                    "THPServer.dll",
                                #endif
                EntryPoint = "THPServer_CreateThermoCalc")]
            public static extern void THPServer_CreateThermoCalc(
                [MarshalAs(UnmanagedType.LPWStr)] string externalName,
                [MarshalAs(UnmanagedType.SysInt)] IntPtr fluidPtr,
                [MarshalAs(UnmanagedType.SysInt)] ref IntPtr thermoCalcPtr);

            [SuppressUnmanagedCodeSecurity]
            [DefaultDllImportSearchPaths(DllImportSearchPath.ApplicationDirectory | DllImportSearchPath.AssemblyDirectory)]
            [DllImport(
                #if DEBUG
                                    "THPServerD.dll",
                #else
                    "THPServer.dll",
                                #endif
                EntryPoint = "THPServer_CreateAssay")]
            public static extern int THPServer_CreateAssay(
                [MarshalAs(UnmanagedType.LPWStr)] string externalName,
                int parameterCount,
                [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr)] string[] parameters,
                [MarshalAs(UnmanagedType.SysInt)] ref IntPtr assayPtr);

            [SuppressUnmanagedCodeSecurity]
            [DefaultDllImportSearchPaths(DllImportSearchPath.ApplicationDirectory | DllImportSearchPath.AssemblyDirectory)]
            [DllImport(
                #if DEBUG
                                    "THPServerD.dll",
                #else
                    "THPServer.dll",
                                #endif
                EntryPoint = "THPServer_CreateBlend")]
            public static extern int THPServer_CreateBlend(
                [MarshalAs(UnmanagedType.LPWStr)] string externalName,
                [MarshalAs(UnmanagedType.SysInt)] ref IntPtr blendPtr);

            [SuppressUnmanagedCodeSecurity]
            [DefaultDllImportSearchPaths(DllImportSearchPath.ApplicationDirectory | DllImportSearchPath.AssemblyDirectory)]
            [DllImport(
                #if DEBUG
                                    "THPServerD.dll",
                #else
                    "THPServer.dll",
                                #endif
                EntryPoint = "THPFluid_Dispose")]
            public static extern void THPFluid_Dispose([MarshalAs(UnmanagedType.SysInt)] IntPtr fluidPtr);

            [SuppressUnmanagedCodeSecurity]
            [DefaultDllImportSearchPaths(DllImportSearchPath.ApplicationDirectory | DllImportSearchPath.AssemblyDirectory)]
            [DllImport(
                #if DEBUG
                                    "THPServerD.dll",
                #else
                    "THPServer.dll",
                                #endif
                EntryPoint = "THPFluid_GetErrorInformation_strlen")]
            public static extern int THPFluid_GetErrorInformation_strlen(
                [MarshalAs(UnmanagedType.SysInt)] IntPtr fluidPtr, ref int length);

            [SuppressUnmanagedCodeSecurity]
            [DefaultDllImportSearchPaths(DllImportSearchPath.ApplicationDirectory | DllImportSearchPath.AssemblyDirectory)]
            [DllImport(
                #if DEBUG
                                    "THPServerD.dll",
                #else
                    "THPServer.dll",
                                #endif
                EntryPoint = "THPFluid_GetErrorInformation")]
            public static extern void THPFluid_GetErrorInformation(
                [MarshalAs(UnmanagedType.SysInt)] IntPtr fluidPtr, int length,
                [MarshalAs(UnmanagedType.LPWStr)] StringBuilder errorDescription);

            [SuppressUnmanagedCodeSecurity]
            [DefaultDllImportSearchPaths(DllImportSearchPath.ApplicationDirectory | DllImportSearchPath.AssemblyDirectory)]
            [DllImport(
                #if DEBUG
                                    "THPServerD.dll",
                #else
                    "THPServer.dll",
                                #endif
                EntryPoint = "THPFluid_GetComponentLength")]
            public static extern int THPFluid_GetComponentLength(
                [MarshalAs(UnmanagedType.SysInt)] IntPtr fluidPtr);

            [SuppressUnmanagedCodeSecurity]
            [DefaultDllImportSearchPaths(DllImportSearchPath.ApplicationDirectory | DllImportSearchPath.AssemblyDirectory)]
            [DllImport(
                #if DEBUG
                                    "THPServerD.dll",
                #else
                    "THPServer.dll",
                                #endif
                EntryPoint = "THPFluid_GetComponentProperty")]
            public static extern int THPFluid_GetComponentProperty(
                [MarshalAs(UnmanagedType.SysInt)] IntPtr fluidPtr,
                [MarshalAs(UnmanagedType.LPWStr)] string name, int count,
                [MarshalAs(UnmanagedType.SysInt)] IntPtr value);

            [SuppressUnmanagedCodeSecurity]
            [DefaultDllImportSearchPaths(DllImportSearchPath.ApplicationDirectory | DllImportSearchPath.AssemblyDirectory)]
            [DllImport(
                #if DEBUG
                                    "THPServerD.dll",
                #else
                    "THPServer.dll",
                                #endif
                EntryPoint = "THPAssay_Dispose")]
            public static extern void THPAssay_Dispose([MarshalAs(UnmanagedType.SysInt)] IntPtr assayPtr);

            [SuppressUnmanagedCodeSecurity]
            [DefaultDllImportSearchPaths(DllImportSearchPath.ApplicationDirectory | DllImportSearchPath.AssemblyDirectory)]
            [DllImport(
                #if DEBUG
                                    "THPServerD.dll",
                #else
                    "THPServer.dll",
                                #endif
                EntryPoint = "THPAssay_GetErrorInformation_strlen")]
            public static extern int THPAssay_GetErrorInformation_strlen(
                [MarshalAs(UnmanagedType.SysInt)] IntPtr assayPtr, ref int length);

            [SuppressUnmanagedCodeSecurity]
            [DefaultDllImportSearchPaths(DllImportSearchPath.ApplicationDirectory | DllImportSearchPath.AssemblyDirectory)]
            [DllImport(
                #if DEBUG
                                    "THPServerD.dll",
                #else
                    "THPServer.dll",
                                #endif
                EntryPoint = "THPAssay_GetErrorInformation")]
            public static extern void THPAssay_GetErrorInformation(
                [MarshalAs(UnmanagedType.SysInt)] IntPtr assayPtr, int length,
                [MarshalAs(UnmanagedType.LPWStr)] StringBuilder errorDescription);

            [SuppressUnmanagedCodeSecurity]
            [DefaultDllImportSearchPaths(DllImportSearchPath.ApplicationDirectory | DllImportSearchPath.AssemblyDirectory)]
            [DllImport(
                #if DEBUG
                                    "THPServerD.dll",
                #else
                    "THPServer.dll",
                                #endif
                EntryPoint = "THPAssay_GetLightEndComponentLength")]
            public static extern int THPAssay_GetLightEndComponentLength(
                [MarshalAs(UnmanagedType.SysInt)] IntPtr assayPtr);

            [SuppressUnmanagedCodeSecurity]
            [DefaultDllImportSearchPaths(DllImportSearchPath.ApplicationDirectory | DllImportSearchPath.AssemblyDirectory)]
            [DllImport(
                #if DEBUG
                                    "THPServerD.dll",
                #else
                    "THPServer.dll",
                                #endif
                EntryPoint = "THPAssay_GetLightEndComponentData")]
            public static extern int THPAssay_GetLightEndComponentData(
                [MarshalAs(UnmanagedType.SysInt)] IntPtr assayPtr,
                [MarshalAs(UnmanagedType.SysInt)] IntPtr molecularWeight,
                [MarshalAs(UnmanagedType.SysInt)] IntPtr specificGravity,
                [MarshalAs(UnmanagedType.SysInt)] IntPtr normalBoilingPoint);

            [SuppressUnmanagedCodeSecurity]
            [DefaultDllImportSearchPaths(DllImportSearchPath.ApplicationDirectory | DllImportSearchPath.AssemblyDirectory)]
            [DllImport(
                #if DEBUG
                                    "THPServerD.dll",
                #else
                    "THPServer.dll",
                                #endif
                EntryPoint = "THPAssay_GetPseudoCutsLength")]
            public static extern int THPAssay_GetPseudoCutsLength(
                [MarshalAs(UnmanagedType.SysInt)] IntPtr assayPtr);

            [SuppressUnmanagedCodeSecurity]
            [DefaultDllImportSearchPaths(DllImportSearchPath.ApplicationDirectory | DllImportSearchPath.AssemblyDirectory)]
            [DllImport(
                #if DEBUG
                                    "THPServerD.dll",
                #else
                    "THPServer.dll",
                                #endif
                EntryPoint = "THPAssay_GetProcessedAssayData")]
            public static extern int THPAssay_GetProcessedAssayData(
                [MarshalAs(UnmanagedType.SysInt)] IntPtr assayPtr,
                [MarshalAs(UnmanagedType.SysInt)] IntPtr molecularWeight,
                [MarshalAs(UnmanagedType.SysInt)] IntPtr specificGravity,
                [MarshalAs(UnmanagedType.SysInt)] IntPtr normalBoilingPoint,
                [MarshalAs(UnmanagedType.SysInt)] IntPtr molarComposition,
                [MarshalAs(UnmanagedType.SysInt)] IntPtr weightComposition,
                [MarshalAs(UnmanagedType.SysInt)] IntPtr volumeComposition);

            [SuppressUnmanagedCodeSecurity]
            [DefaultDllImportSearchPaths(DllImportSearchPath.ApplicationDirectory | DllImportSearchPath.AssemblyDirectory)]
            [DllImport(
                #if DEBUG
                                    "THPServerD.dll",
                #else
                    "THPServer.dll",
                                #endif
                EntryPoint = "THPAssay_ProcessAssay")]
            [return: MarshalAs(UnmanagedType.U1)]
            public static extern bool THPAssay_ProcessAssay([MarshalAs(UnmanagedType.SysInt)] IntPtr assayPtr);

            [SuppressUnmanagedCodeSecurity]
            [DefaultDllImportSearchPaths(DllImportSearchPath.ApplicationDirectory | DllImportSearchPath.AssemblyDirectory)]
            [DllImport(
                #if DEBUG
                                    "THPServerD.dll",
                #else
                    "THPServer.dll",
                                #endif
                EntryPoint = "THPAssay_GetComponentNames_Size")]
            public static extern int THPAssay_GetComponentNames_Size([MarshalAs(UnmanagedType.SysInt)] IntPtr assayPtr);

            [SuppressUnmanagedCodeSecurity]
            [DefaultDllImportSearchPaths(DllImportSearchPath.ApplicationDirectory | DllImportSearchPath.AssemblyDirectory)]
            [DllImport(
                #if DEBUG
                                    "THPServerD.dll",
                #else
                    "THPServer.dll",
                                #endif
                EntryPoint = "THPAssay_GetAssayComponentNames")]
            public static extern void THPAssay_GetAssayComponentNames(
                [MarshalAs(UnmanagedType.SysInt)] IntPtr assayPtr,
                [In][Out][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr)] string[] methods);

            [SuppressUnmanagedCodeSecurity]
            [DefaultDllImportSearchPaths(DllImportSearchPath.ApplicationDirectory | DllImportSearchPath.AssemblyDirectory)]
            [DllImport(
                #if DEBUG
                                    "THPServerD.dll",
                #else
                    "THPServer.dll",
                                #endif
                EntryPoint = "THPAssay_GenerateSimulatedAssayCurve")]
            [return: MarshalAs(UnmanagedType.U1)]
            public static extern bool THPAssay_GenerateSimulatedAssayCurve(
                [MarshalAs(UnmanagedType.SysInt)] IntPtr assayPtr);

            [SuppressUnmanagedCodeSecurity]
            [DefaultDllImportSearchPaths(DllImportSearchPath.ApplicationDirectory | DllImportSearchPath.AssemblyDirectory)]
            [DllImport(
                #if DEBUG
                                    "THPServerD.dll",
                #else
                    "THPServer.dll",
                                #endif
                EntryPoint = "THPAssay_GetSimulatedAssayCurve")]
            public static extern int THPAssay_GetSimulatedAssayCurve(
                [MarshalAs(UnmanagedType.SysInt)] IntPtr assayPtr,
                [MarshalAs(UnmanagedType.SysInt)] IntPtr simulatedNormalBoilingPoint,
                [MarshalAs(UnmanagedType.SysInt)] IntPtr simulatedFractions);

            [SuppressUnmanagedCodeSecurity]
            [DefaultDllImportSearchPaths(DllImportSearchPath.ApplicationDirectory | DllImportSearchPath.AssemblyDirectory)]
            [DllImport(
                #if DEBUG
                                    "THPServerD.dll",
                #else
                    "THPServer.dll",
                                #endif
                EntryPoint = "THPBlend_Dispose")]
            public static extern void THPBlend_Dispose([MarshalAs(UnmanagedType.SysInt)] IntPtr blendPtr);

            [SuppressUnmanagedCodeSecurity]
            [DefaultDllImportSearchPaths(DllImportSearchPath.ApplicationDirectory | DllImportSearchPath.AssemblyDirectory)]
            [DllImport(
                #if DEBUG
                                    "THPServerD.dll",
                #else
                    "THPServer.dll",
                                #endif
                EntryPoint = "THPBlend_GetErrorInformation_strlen")]
            public static extern int THPBlend_GetErrorInformation_strlen(
                [MarshalAs(UnmanagedType.SysInt)] IntPtr blendPtr, ref int length);

            [SuppressUnmanagedCodeSecurity]
            [DefaultDllImportSearchPaths(DllImportSearchPath.ApplicationDirectory | DllImportSearchPath.AssemblyDirectory)]
            [DllImport(
                #if DEBUG
                                    "THPServerD.dll",
                #else
                    "THPServer.dll",
                                #endif
                EntryPoint = "THPBlend_GetErrorInformation")]
            public static extern void THPBlend_GetErrorInformation(
                [MarshalAs(UnmanagedType.SysInt)] IntPtr blendPtr, int length,
                [MarshalAs(UnmanagedType.LPWStr)] StringBuilder errorDescription);

            [SuppressUnmanagedCodeSecurity]
            [DefaultDllImportSearchPaths(DllImportSearchPath.ApplicationDirectory | DllImportSearchPath.AssemblyDirectory)]
            [DllImport(
                #if DEBUG
                                    "THPServerD.dll",
                #else
                    "THPServer.dll",
                                #endif
                EntryPoint = "THPBlend_SetBlendData")]
            public static extern void THPBlend_SetBlendData(
                [MarshalAs(UnmanagedType.SysInt)] IntPtr blendPtr,
                [MarshalAs(UnmanagedType.LPWStr)] string basis, int ranges,
                [MarshalAs(UnmanagedType.SysInt)] IntPtr temps,
                [MarshalAs(UnmanagedType.SysInt)] IntPtr cuts);

            [SuppressUnmanagedCodeSecurity]
            [DefaultDllImportSearchPaths(DllImportSearchPath.ApplicationDirectory | DllImportSearchPath.AssemblyDirectory)]
            [DllImport(
                #if DEBUG
                                    "THPServerD.dll",
                #else
                    "THPServer.dll",
                                #endif
                EntryPoint = "THPBlend_CreateBlendAssay")]
            public static extern void THPBlend_CreateBlendAssay(
                [MarshalAs(UnmanagedType.SysInt)] IntPtr blendPtr,
                [MarshalAs(UnmanagedType.LPWStr)] string gravityType, double ratio);

            [SuppressUnmanagedCodeSecurity]
            [DefaultDllImportSearchPaths(DllImportSearchPath.ApplicationDirectory | DllImportSearchPath.AssemblyDirectory)]
            [DllImport(
                #if DEBUG
                                    "THPServerD.dll",
                #else
                    "THPServer.dll",
                                #endif
                EntryPoint = "THPBlend_SetBlendAssayDistData")]
            public static extern void THPBlend_SetBlendAssayDistData(
                [MarshalAs(UnmanagedType.SysInt)] IntPtr blendPtr, int assayIndex,
                [MarshalAs(UnmanagedType.LPWStr)] string distMethod,
                [MarshalAs(UnmanagedType.LPWStr)] string basis, int points,
                [MarshalAs(UnmanagedType.SysInt)] IntPtr fracs,
                [MarshalAs(UnmanagedType.SysInt)] IntPtr temps, double pressure);

            [SuppressUnmanagedCodeSecurity]
            [DefaultDllImportSearchPaths(DllImportSearchPath.ApplicationDirectory | DllImportSearchPath.AssemblyDirectory)]
            [DllImport(
                #if DEBUG
                                    "THPServerD.dll",
                #else
                    "THPServer.dll",
                                #endif
                EntryPoint = "THPBlend_SetBlendAssayPropData")]
            public static extern void THPBlend_SetBlendAssayPropData(
                [MarshalAs(UnmanagedType.SysInt)] IntPtr blendPtr, int assayIndex,
                [MarshalAs(UnmanagedType.LPWStr)] string prop, int points,
                [MarshalAs(UnmanagedType.SysInt)] IntPtr fracs,
                [MarshalAs(UnmanagedType.SysInt)] IntPtr data, double average);

            [SuppressUnmanagedCodeSecurity]
            [DefaultDllImportSearchPaths(DllImportSearchPath.ApplicationDirectory | DllImportSearchPath.AssemblyDirectory)]
            [DllImport(
                #if DEBUG
                                    "THPServerD.dll",
                #else
                    "THPServer.dll",
                                #endif
                EntryPoint = "THPBlend_SetBlendAssayLightEndData")]
            public static extern void THPBlend_SetBlendAssayLightEndData(
                [MarshalAs(UnmanagedType.SysInt)] IntPtr blendPtr, int assayIndex, int noLE,
                [In][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr)] string[] names,
                [MarshalAs(UnmanagedType.SysInt)] IntPtr mws,
                [MarshalAs(UnmanagedType.SysInt)] IntPtr spgrs,
                [MarshalAs(UnmanagedType.SysInt)] IntPtr nbps,
                [MarshalAs(UnmanagedType.SysInt)] IntPtr composition,
                double fraction,
                [MarshalAs(UnmanagedType.LPWStr)] string fractionType,
                [MarshalAs(UnmanagedType.LPWStr)] string basis);

            [SuppressUnmanagedCodeSecurity]
            [DefaultDllImportSearchPaths(DllImportSearchPath.ApplicationDirectory | DllImportSearchPath.AssemblyDirectory)]
            [DllImport(
                #if DEBUG
                                    "THPServerD.dll",
                #else
                    "THPServer.dll",
                                #endif
                EntryPoint = "THPBlend_ProcessBlend")]
            [return: MarshalAs(UnmanagedType.U1)]
            public static extern bool THPBlend_ProcessBlend(
                [MarshalAs(UnmanagedType.SysInt)] IntPtr blendPtr,
                [MarshalAs(UnmanagedType.SysInt)] IntPtr mws,
                [MarshalAs(UnmanagedType.SysInt)] IntPtr spgrs,
                [MarshalAs(UnmanagedType.SysInt)] IntPtr nbps,
                [MarshalAs(UnmanagedType.SysInt)] IntPtr mols,
                [MarshalAs(UnmanagedType.SysInt)] IntPtr wts,
                [MarshalAs(UnmanagedType.SysInt)] IntPtr vols);

            [SuppressUnmanagedCodeSecurity]
            [DefaultDllImportSearchPaths(DllImportSearchPath.ApplicationDirectory | DllImportSearchPath.AssemblyDirectory)]
            [DllImport(
                #if DEBUG
                                    "THPServerD.dll",
                #else
                    "THPServer.dll",
                                #endif
                EntryPoint = "THPFluid_MethodNames_size")]
            public static extern void THPFluid_MethodNames_size(
                [MarshalAs(UnmanagedType.SysInt)] IntPtr fluidPtr,
                ref int size, ref int length);

            [SuppressUnmanagedCodeSecurity]
            [DefaultDllImportSearchPaths(DllImportSearchPath.ApplicationDirectory | DllImportSearchPath.AssemblyDirectory)]
            [DllImport(
                #if DEBUG
                                    "THPServerD.dll",
                #else
                    "THPServer.dll",
                                #endif
                EntryPoint = "THPFluid_ParameterTypeCompList_size")]
            public static extern void THPFluid_ParameterTypeCompList_size(
                [MarshalAs(UnmanagedType.SysInt)] IntPtr fluidPtr,
                int methodIndex, int parameterIndex, ref int size, ref int strSize);

            [SuppressUnmanagedCodeSecurity]
            [DefaultDllImportSearchPaths(DllImportSearchPath.ApplicationDirectory | DllImportSearchPath.AssemblyDirectory)]
            [DllImport(
                #if DEBUG
                                    "THPServerD.dll",
                #else
                    "THPServer.dll",
                                #endif
                EntryPoint = "THPFluid_MethodNames")]
            public static extern void THPFluid_MethodNames(
                [MarshalAs(UnmanagedType.SysInt)] IntPtr fluidPtr, int size, int length,
                [In][Out][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr)] string[] methods);

            [SuppressUnmanagedCodeSecurity]
            [DefaultDllImportSearchPaths(DllImportSearchPath.ApplicationDirectory | DllImportSearchPath.AssemblyDirectory)]
            [DllImport(
                #if DEBUG
                                    "THPServerD.dll",
                #else
                    "THPServer.dll",
                                #endif
                EntryPoint = "THPFluid_ThermoTypeCompositional")]
            [return: MarshalAs(UnmanagedType.U1)]
            public static extern bool THPFluid_ThermoTypeCompositional(
                [MarshalAs(UnmanagedType.SysInt)] IntPtr fluidPtr);

            [SuppressUnmanagedCodeSecurity]
            [DefaultDllImportSearchPaths(DllImportSearchPath.ApplicationDirectory | DllImportSearchPath.AssemblyDirectory)]
            [DllImport(
                #if DEBUG
                                    "THPServerD.dll",
                #else
                    "THPServer.dll",
                                #endif
                EntryPoint = "THPFluid_GetSummaryData_sizeOld")]
            public static extern void THPFluid_GetSummaryData_sizeOld(
                [MarshalAs(UnmanagedType.SysInt)] IntPtr fluidPtr,
                ref int size);

            [SuppressUnmanagedCodeSecurity]
            [DefaultDllImportSearchPaths(DllImportSearchPath.ApplicationDirectory | DllImportSearchPath.AssemblyDirectory)]
            [DllImport(
                #if DEBUG
                                    "THPServerD.dll",
                #else
                    "THPServer.dll",
                                #endif
                EntryPoint = "THPFluid_GetSummaryData_size")]
            public static extern void THPFluid_GetSummaryData_size(
                [MarshalAs(UnmanagedType.SysInt)] IntPtr fluidPtr,
                int methodIndex, ref int noc, ref int strSize);

            [SuppressUnmanagedCodeSecurity]
            [DefaultDllImportSearchPaths(DllImportSearchPath.ApplicationDirectory | DllImportSearchPath.AssemblyDirectory)]
            [DllImport(
                #if DEBUG
                                    "THPServerD.dll",
                #else
                    "THPServer.dll",
                                #endif
                EntryPoint = "THPFluid_GetSummaryDataOld")]
            public static extern void THPFluid_GetSummaryDataOld(
                [MarshalAs(UnmanagedType.SysInt)] IntPtr fluidPtr,
                int methodIndex,
                [MarshalAs(UnmanagedType.SysInt)] IntPtr source);

            [SuppressUnmanagedCodeSecurity]
            [DefaultDllImportSearchPaths(DllImportSearchPath.ApplicationDirectory | DllImportSearchPath.AssemblyDirectory)]
            [DllImport(
                #if DEBUG
                                    "THPServerD.dll",
                #else
                    "THPServer.dll",
                                #endif
                EntryPoint = "THPFluid_GetSummaryData")]
            public static extern void THPFluid_GetSummaryData(
                [MarshalAs(UnmanagedType.SysInt)] IntPtr fluidPtr,
                int methodIndex, int size, int strSize,
                [MarshalAs(UnmanagedType.SysInt)] IntPtr source,
                [In][Out][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr)] string[] bankNames);

            [SuppressUnmanagedCodeSecurity]
            [DefaultDllImportSearchPaths(DllImportSearchPath.ApplicationDirectory | DllImportSearchPath.AssemblyDirectory)]
            [DllImport(
                #if DEBUG
                                    "THPServerD.dll",
                #else
                    "THPServer.dll",
                                #endif
                EntryPoint = "THPFluid_GetMethodDataOld")]
            public static extern void THPFluid_GetMethodDataOld(
                [MarshalAs(UnmanagedType.SysInt)] IntPtr fluidPtr,
                int methodIndex, int comp1Index, int comp2Index,
                [MarshalAs(UnmanagedType.SysInt)] IntPtr data);

            [SuppressUnmanagedCodeSecurity]
            [DefaultDllImportSearchPaths(DllImportSearchPath.ApplicationDirectory | DllImportSearchPath.AssemblyDirectory)]
            [DllImport(
                #if DEBUG
                                    "THPServerD.dll",
                #else
                    "THPServer.dll",
                                #endif
                EntryPoint = "THPFluid_GetMethodData")]
            public static extern void THPFluid_GetMethodData(
                [MarshalAs(UnmanagedType.SysInt)] IntPtr fluidPtr,
                int methodIndex, int comp1Index, int comp2Index,
                [MarshalAs(UnmanagedType.SysInt)] IntPtr data,
                [In][Out][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.U1)] bool[] status);

            [SuppressUnmanagedCodeSecurity]
            [DefaultDllImportSearchPaths(DllImportSearchPath.ApplicationDirectory | DllImportSearchPath.AssemblyDirectory)]
            [DllImport(
                #if DEBUG
                                    "THPServerD.dll",
                #else
                    "THPServer.dll",
                                #endif
                EntryPoint = "THPFluid_GetAllMethodData")]
            public static extern void THPFluid_GetAllMethodData(
                [MarshalAs(UnmanagedType.SysInt)] IntPtr fluidPtr,
                int methodIndex, int parameterIndex, int[] compList,
                [MarshalAs(UnmanagedType.SysInt)] IntPtr data,
                [In][Out][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.U1)] bool[] status,
                [In][Out][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.U1)] bool[] isEditable);

            [SuppressUnmanagedCodeSecurity]
            [DefaultDllImportSearchPaths(DllImportSearchPath.ApplicationDirectory | DllImportSearchPath.AssemblyDirectory)]
            [DllImport(
                #if DEBUG
                                    "THPServerD.dll",
                #else
                    "THPServer.dll",
                                #endif
                EntryPoint = "THPFluid_GetUnaryMethodData")]
            public static extern void THPFluid_GetUnaryMethodData(
                [MarshalAs(UnmanagedType.SysInt)] IntPtr fluidPtr,
                int methodIndex, int[] compList,
                [In][Out][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr)] string[] sData,
                int[] iData);

            [SuppressUnmanagedCodeSecurity]
            [DefaultDllImportSearchPaths(DllImportSearchPath.ApplicationDirectory | DllImportSearchPath.AssemblyDirectory)]
            [DllImport(
                #if DEBUG
                                    "THPServerD.dll",
                #else
                    "THPServer.dll",
                                #endif
                EntryPoint = "THPFluid_GetMethodData_size")]
            public static extern void THPFluid_GetMethodData_size(
                [MarshalAs(UnmanagedType.SysInt)] IntPtr fluidPtr,
                int methodIndex, ref int size);

            [SuppressUnmanagedCodeSecurity]
            [DefaultDllImportSearchPaths(DllImportSearchPath.ApplicationDirectory | DllImportSearchPath.AssemblyDirectory)]
            [DllImport(
                #if DEBUG
                                    "THPServerD.dll",
                #else
                    "THPServer.dll",
                                #endif
                EntryPoint = "THPFluid_GetTempDepPropertyInfo")]
            public static extern void THPFluid_GetTempDepPropertyInfo(
                [MarshalAs(UnmanagedType.SysInt)] IntPtr fluidPtr,
                int compIndex, [MarshalAs(UnmanagedType.LPWStr)] string propName,
                ref int propCoeffSize, ref int thermoCorrProp);

            [SuppressUnmanagedCodeSecurity]
            [DefaultDllImportSearchPaths(DllImportSearchPath.ApplicationDirectory | DllImportSearchPath.AssemblyDirectory)]
            [DllImport(
                #if DEBUG
                                    "THPServerD.dll",
                #else
                    "THPServer.dll",
                                #endif
                EntryPoint = "THPFluid_GetTempDepProperty")]
            public static extern void THPFluid_GetTempDepProperty(
                [MarshalAs(UnmanagedType.SysInt)] IntPtr fluidPtr,
                int compIndex, int thermoCorrProp,
                [MarshalAs(UnmanagedType.SysInt)] IntPtr enumData,
                [MarshalAs(UnmanagedType.SysInt)] IntPtr tempData,
                [MarshalAs(UnmanagedType.SysInt)] IntPtr coeffData);

            [SuppressUnmanagedCodeSecurity]
            [DefaultDllImportSearchPaths(DllImportSearchPath.ApplicationDirectory | DllImportSearchPath.AssemblyDirectory)]
            [DllImport(
                #if DEBUG
                                    "THPServerD.dll",
                #else
                    "THPServer.dll",
                                #endif
                EntryPoint = "THPFluid_GetTemperatureDepProperty")]
            public static extern void THPFluid_GetTemperatureDepProperty(
                [MarshalAs(UnmanagedType.SysInt)] IntPtr fluidPtr,
                int compIndex, int thermoCorrProp,
                [MarshalAs(UnmanagedType.SysInt)] IntPtr enumData,
                [MarshalAs(UnmanagedType.SysInt)] IntPtr tempData,
                [MarshalAs(UnmanagedType.SysInt)] IntPtr coeffData,
                [In][Out][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.U1)] bool[] status);

            [SuppressUnmanagedCodeSecurity]
            [DefaultDllImportSearchPaths(DllImportSearchPath.ApplicationDirectory | DllImportSearchPath.AssemblyDirectory)]
            [DllImport(
                #if DEBUG
                                    "THPServerD.dll",
                #else
                    "THPServer.dll",
                                #endif
                EntryPoint = "THPFluid_GetCompsPropValuesAndStatus")]
            public static extern int THPFluid_GetCompsPropValuesAndStatus(
                [MarshalAs(UnmanagedType.SysInt)] IntPtr fluidPtr,
                [MarshalAs(UnmanagedType.LPWStr)] string name, int count,
                [MarshalAs(UnmanagedType.SysInt)] IntPtr value,
                [MarshalAs(UnmanagedType.SysInt)] IntPtr status);

            [SuppressUnmanagedCodeSecurity]
            [DefaultDllImportSearchPaths(DllImportSearchPath.ApplicationDirectory | DllImportSearchPath.AssemblyDirectory)]
            [DllImport(
                #if DEBUG
                                    "THPServerD.dll",
                #else
                    "THPServer.dll",
                                #endif
                EntryPoint = "THPFluid_GetTemperatureDependentPropertyValue")]
            public static extern void THPFluid_GetTemperatureDependentPropertyValue(
                [MarshalAs(UnmanagedType.SysInt)] IntPtr fluidPtr,
                int compIndex, [MarshalAs(UnmanagedType.LPWStr)] string thermoCorrProp,
                double temperature, [MarshalAs(UnmanagedType.U1)] bool deriv, ref double value);

            [SuppressUnmanagedCodeSecurity]
            [DefaultDllImportSearchPaths(DllImportSearchPath.ApplicationDirectory | DllImportSearchPath.AssemblyDirectory)]
            [DllImport(
                #if DEBUG
                                    "THPServerD.dll",
                #else
                    "THPServer.dll",
                                #endif
                EntryPoint = "THPFluid_GetAlphaFormCorrData")]
            public static extern int THPFluid_GetAlphaFormCorrData(
                [MarshalAs(UnmanagedType.SysInt)] IntPtr fluidPtr,
                [MarshalAs(UnmanagedType.LPWStr)] string name, ref int form,
                [MarshalAs(UnmanagedType.SysInt)] IntPtr value,
                [In][Out][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.U1)] bool[] status,
                [MarshalAs(UnmanagedType.SysInt)] IntPtr criticalValue,
                [In][Out][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.U1)] bool[] criticalStatus,
                [MarshalAs(UnmanagedType.LPWStr)] StringBuilder bankName);

            [SuppressUnmanagedCodeSecurity]
            [DefaultDllImportSearchPaths(DllImportSearchPath.ApplicationDirectory | DllImportSearchPath.AssemblyDirectory)]
            [DllImport(
                #if DEBUG
                                    "THPServerD.dll",
                #else
                    "THPServer.dll",
                                #endif
                EntryPoint = "THPFluid_GetHenryPressureCorrection")]
            [return: MarshalAs(UnmanagedType.U1)]
            public static extern bool THPFluid_GetHenryPressureCorrection(
                [MarshalAs(UnmanagedType.SysInt)] IntPtr fluidPtr);

            [SuppressUnmanagedCodeSecurity]
            [DefaultDllImportSearchPaths(DllImportSearchPath.ApplicationDirectory | DllImportSearchPath.AssemblyDirectory)]
            [DllImport(
                #if DEBUG
                                    "THPServerD.dll",
                #else
                    "THPServer.dll",
                                #endif
                EntryPoint = "THPFluid_GetDortmundMethodSelection")]
            [return: MarshalAs(UnmanagedType.U1)]
            public static extern bool THPFluid_GetDortmundMethodSelection(
                [MarshalAs(UnmanagedType.SysInt)] IntPtr fluidPtr);

            [SuppressUnmanagedCodeSecurity]
            [DefaultDllImportSearchPaths(DllImportSearchPath.ApplicationDirectory | DllImportSearchPath.AssemblyDirectory)]
            [DllImport(
                #if DEBUG
                                    "THPServerD.dll",
                #else
                    "THPServer.dll",
                                #endif
                EntryPoint = "THPFluid_GetDefaultCompsPropValues")]
            public static extern int THPFluid_GetDefaultCompsPropValues(
                [MarshalAs(UnmanagedType.SysInt)] IntPtr fluidPtr,
                [MarshalAs(UnmanagedType.LPWStr)] string name, int count,
                [MarshalAs(UnmanagedType.SysInt)] IntPtr value);

            [SuppressUnmanagedCodeSecurity]
            [DefaultDllImportSearchPaths(DllImportSearchPath.ApplicationDirectory | DllImportSearchPath.AssemblyDirectory)]
            [DllImport(
                #if DEBUG
                                    "THPServerD.dll",
                #else
                    "THPServer.dll",
                                #endif
                EntryPoint = "THPFluid_GetDefaultTempDepPropertyInfo")]
            public static extern void THPFluid_GetDefaultTempDepPropertyInfo(
                [MarshalAs(UnmanagedType.SysInt)] IntPtr fluidPtr,
                int compIndex, [MarshalAs(UnmanagedType.LPWStr)] string propName,
                ref int propCoeffSize, ref int thermoCorrProp);

            [SuppressUnmanagedCodeSecurity]
            [DefaultDllImportSearchPaths(DllImportSearchPath.ApplicationDirectory | DllImportSearchPath.AssemblyDirectory)]
            [DllImport(
                #if DEBUG
                                    "THPServerD.dll",
                #else
                    "THPServer.dll",
                                #endif
                EntryPoint = "THPFluid_GetDefaultTempDepProperty")]
            public static extern void THPFluid_GetDefaultTempDepProperty(
                [MarshalAs(UnmanagedType.SysInt)] IntPtr fluidPtr,
                int compIndex, int thermoCorrProp,
                [MarshalAs(UnmanagedType.SysInt)] IntPtr enumData,
                [MarshalAs(UnmanagedType.SysInt)] IntPtr tempData,
                [MarshalAs(UnmanagedType.SysInt)] IntPtr coeffData);

            [SuppressUnmanagedCodeSecurity]
            [DefaultDllImportSearchPaths(DllImportSearchPath.ApplicationDirectory | DllImportSearchPath.AssemblyDirectory)]
            [DllImport(
                #if DEBUG
                                    "THPServerD.dll",
                #else
                    "THPServer.dll",
                                #endif
                EntryPoint = "THPThermoCalc_Dispose")]
            public static extern void THPThermoCalc_Dispose(
                [MarshalAs(UnmanagedType.SysInt)] IntPtr thermoCalcPtr);

            [SuppressUnmanagedCodeSecurity]
            [DefaultDllImportSearchPaths(DllImportSearchPath.ApplicationDirectory | DllImportSearchPath.AssemblyDirectory)]
            [DllImport(
                #if DEBUG
                                    "THPServerD.dll",
                #else
                    "THPServer.dll",
                                #endif
                EntryPoint = "THPThermoCalc_GetErrorInformation_strlen")]
            public static extern int THPThermoCalc_GetErrorInformation_strlen(
                [MarshalAs(UnmanagedType.SysInt)] IntPtr thermoCalcPtr, ref int length);

            [SuppressUnmanagedCodeSecurity]
            [DefaultDllImportSearchPaths(DllImportSearchPath.ApplicationDirectory | DllImportSearchPath.AssemblyDirectory)]
            [DllImport(
                #if DEBUG
                                    "THPServerD.dll",
                #else
                    "THPServer.dll",
                                #endif
                EntryPoint = "THPThermoCalc_GetErrorInformation")]
            public static extern void THPThermoCalc_GetErrorInformation(
                [MarshalAs(UnmanagedType.SysInt)] IntPtr thermoCalcPtr, int length,
                [MarshalAs(UnmanagedType.LPWStr)] StringBuilder errorDescription);

            [SuppressUnmanagedCodeSecurity]
            [DefaultDllImportSearchPaths(DllImportSearchPath.ApplicationDirectory | DllImportSearchPath.AssemblyDirectory)]
            [DllImport(
                #if DEBUG
                                    "THPServerD.dll",
                #else
                    "THPServer.dll",
                                #endif
                EntryPoint = "THPThermoCalc_SetTemperature")]
            public static extern void THPThermoCalc_SetTemperature(
                [MarshalAs(UnmanagedType.SysInt)] IntPtr thermoCalcPtr, double value);

            [SuppressUnmanagedCodeSecurity]
            [DefaultDllImportSearchPaths(DllImportSearchPath.ApplicationDirectory | DllImportSearchPath.AssemblyDirectory)]
            [DllImport(
                #if DEBUG
                                    "THPServerD.dll",
                #else
                    "THPServer.dll",
                                #endif
                EntryPoint = "THPThermoCalc_GetTemperature")]
            public static extern void THPThermoCalc_GetTemperature(
                [MarshalAs(UnmanagedType.SysInt)] IntPtr thermoCalcPtr, ref double value);

            [SuppressUnmanagedCodeSecurity]
            [DefaultDllImportSearchPaths(DllImportSearchPath.ApplicationDirectory | DllImportSearchPath.AssemblyDirectory)]
            [DllImport(
                #if DEBUG
                                    "THPServerD.dll",
                #else
                    "THPServer.dll",
                                #endif
                EntryPoint = "THPThermoCalc_SetPressure")]
            public static extern void THPThermoCalc_SetPressure(
                [MarshalAs(UnmanagedType.SysInt)] IntPtr thermoCalcPtr, double value);

            [SuppressUnmanagedCodeSecurity]
            [DefaultDllImportSearchPaths(DllImportSearchPath.ApplicationDirectory | DllImportSearchPath.AssemblyDirectory)]
            [DllImport(
                #if DEBUG
                                    "THPServerD.dll",
                #else
                    "THPServer.dll",
                                #endif
                EntryPoint = "THPThermoCalc_GetPressure")]
            public static extern void THPThermoCalc_GetPressure(
                [MarshalAs(UnmanagedType.SysInt)] IntPtr thermoCalcPtr, ref double value);

            [SuppressUnmanagedCodeSecurity]
            [DefaultDllImportSearchPaths(DllImportSearchPath.ApplicationDirectory | DllImportSearchPath.AssemblyDirectory)]
            [DllImport(
                #if DEBUG
                                    "THPServerD.dll",
                #else
                    "THPServer.dll",
                                #endif
                EntryPoint = "THPThermoCalc_SetVolume")]
            public static extern void THPThermoCalc_SetVolume(
                [MarshalAs(UnmanagedType.SysInt)] IntPtr thermoCalcPtr,
                int phase, double value);

            [SuppressUnmanagedCodeSecurity]
            [DefaultDllImportSearchPaths(DllImportSearchPath.ApplicationDirectory | DllImportSearchPath.AssemblyDirectory)]
            [DllImport(
                #if DEBUG
                                    "THPServerD.dll",
                #else
                    "THPServer.dll",
                                #endif
                EntryPoint = "THPThermoCalc_GetVolume")]
            public static extern void THPThermoCalc_GetVolume(
                [MarshalAs(UnmanagedType.SysInt)] IntPtr thermoCalcPtr,
                int phase, ref double value);

            [SuppressUnmanagedCodeSecurity]
            [DefaultDllImportSearchPaths(DllImportSearchPath.ApplicationDirectory | DllImportSearchPath.AssemblyDirectory)]
            [DllImport(
                #if DEBUG
                                    "THPServerD.dll",
                #else
                    "THPServer.dll",
                                #endif
                EntryPoint = "THPThermoCalc_SetPhaseComp")]
            public static extern int THPThermoCalc_SetPhaseComp(
                [MarshalAs(UnmanagedType.SysInt)] IntPtr thermoCalcPtr,
                int phase, int noc, double[] values);

            [SuppressUnmanagedCodeSecurity]
            [DefaultDllImportSearchPaths(DllImportSearchPath.ApplicationDirectory | DllImportSearchPath.AssemblyDirectory)]
            [DllImport(
                #if DEBUG
                                    "THPServerD.dll",
                #else
                    "THPServer.dll",
                                #endif
                EntryPoint = "THPThermoCalc_GetPhaseCompLen")]
            public static extern int THPThermoCalc_GetPhaseCompLen(
                [MarshalAs(UnmanagedType.SysInt)] IntPtr thermoCalcPtr, ref int noc);

            [SuppressUnmanagedCodeSecurity]
            [DefaultDllImportSearchPaths(DllImportSearchPath.ApplicationDirectory | DllImportSearchPath.AssemblyDirectory)]
            [DllImport(
                #if DEBUG
                                    "THPServerD.dll",
                #else
                    "THPServer.dll",
                                #endif
                EntryPoint = "THPThermoCalc_GetPhaseComp")]
            public static extern int THPThermoCalc_GetPhaseComp(
                [MarshalAs(UnmanagedType.SysInt)] IntPtr thermoCalcPtr,
                int phase, int noc,
                [MarshalAs(UnmanagedType.SysInt)] IntPtr values);

            [SuppressUnmanagedCodeSecurity]
            [DefaultDllImportSearchPaths(DllImportSearchPath.ApplicationDirectory | DllImportSearchPath.AssemblyDirectory)]
            [DllImport(
                #if DEBUG
                                    "THPServerD.dll",
                #else
                    "THPServer.dll",
                                #endif
                EntryPoint = "THPThermoCalc_CalcBasePropLen")]
            public static extern int THPThermoCalc_CalcBasePropLen(
                [MarshalAs(UnmanagedType.SysInt)] IntPtr thermoCalcPtr,
                [MarshalAs(UnmanagedType.LPWStr)] string propName,
                ref int calcPropLen, ref int thermoProp);

            [SuppressUnmanagedCodeSecurity]
            [DefaultDllImportSearchPaths(DllImportSearchPath.ApplicationDirectory | DllImportSearchPath.AssemblyDirectory)]
            [DllImport(
                #if DEBUG
                                    "THPServerD.dll",
                #else
                    "THPServer.dll",
                                #endif
                EntryPoint = "THPThermoCalc_CalcBaseProp")]
            public static extern int THPThermoCalc_CalcBaseProp(
                [MarshalAs(UnmanagedType.SysInt)] IntPtr thermoCalcPtr,
                int thermoProp, int calcPhases, int calcPropLen,
                [MarshalAs(UnmanagedType.SysInt)] IntPtr values);
            #endregion
        }
    }
}
