/*
 * Tracks up to four settings model instances by name and flattens their numeric parameters into
 * one SolverParameters object for the solver. AddInstance and RemoveInstance each fill or clear a
 * single slot, matching the name case-insensitively against the four setting names and ignoring
 * any other name. GetSolverParameters reads the filled slots in a fixed order: optimization and
 * dynamic only when the caller asks for them, then solver, then diagnostic. When a parameter name
 * appears in several instances, the value from the instance read last is kept.
 */
using System;
using System.Collections.Generic;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SolutionEngine.Solvers;

namespace NewCode
{
    public class SolverSettings : ISolverSettings
    {
        public const string OptimizationSetting = "OptimizationSettings1";
        public const string DynamicSetting = "DynamicSettings1";
        public const string SolverSetting = "SolverSettings1";
        public const string DiagnosticsSetting = "DiagnosticSettings1";
        /// <summary>
        /// Returns true for any of the four setting names in any letter case; a null name gives
        /// false, because string.Equals with a null argument is false.
        /// </summary>
        public static bool IsRelatedSettingsName(string name)
        {
            return OptimizationSetting.Equals(name, StringComparison.OrdinalIgnoreCase)
                || DynamicSetting.Equals(name, StringComparison.OrdinalIgnoreCase)
                || SolverSetting.Equals(name, StringComparison.OrdinalIgnoreCase)
                || DiagnosticsSetting.Equals(name, StringComparison.OrdinalIgnoreCase);
        }

        public IModelInstance DiagnosticSettings1 { get; private set; }
        public IModelInstance OptimizationSettings1 { get; private set; }
        public IModelInstance SolverSettings1 { get; private set; }
        public IModelInstance DynamicSettings1 { get; private set; }

        /// <summary>
        /// Diagnostic options count as present when either the diagnostic or the solver settings
        /// instance is held.
        /// </summary>
        public bool IsDiagnosticOptionAdded => DiagnosticSettings1 != null || SolverSettings1 != null;
        public bool IsOptimizationOptionAdded => OptimizationSettings1 != null;

        public void AddInstance(IModelInstance instance)
        {
            // Lower-casing lets "SolverSettings1" and "solversettings1" fill the same slot, and a
            // second matching instance replaces the first. A null Name throws at this call.
            switch(instance.Name.ToLowerInvariant())
            {
                case "diagnosticsettings1":
                    DiagnosticSettings1 = instance;
                    break;
                case "optimizationsettings1":
                    OptimizationSettings1 = instance;
                    break;
                case "solversettings1":
                    SolverSettings1 = instance;
                    break;
                case "dynamicsettings1":
                    DynamicSettings1 = instance;
                    break;
                default: break;
            }
        }

        public void RemoveInstance(string instanceName)
        {
            // Clears the slot chosen by name alone, whichever instance was stored there.
            switch (instanceName.ToLowerInvariant())
            {
                case "diagnosticsettings1":
                    DiagnosticSettings1 = null;
                    break;
                case "optimizationsettings1":
                    OptimizationSettings1 = null;
                    break;
                case "solversettings1":
                    SolverSettings1 = null;
                    break;
                case "dynamicsettings1":
                    DynamicSettings1 = null;
                    break;
                default: break;
            }
        }


        /// <summary>
        /// Each AddToDictionary call overwrites keys written earlier. If OptimizationSettings1 and
        /// SolverSettings1 both have a parameter X, the solver value wins. With both flags false
        /// and no solver or diagnostic instance, the result wraps an empty dictionary.
        /// </summary>
        public SolverParameters GetSolverParameters(bool isOptimization = false, bool isDynamics = false)
        {
            var param = new Dictionary<string, double>();
            if (isOptimization && OptimizationSettings1 != null)
            {
                // The stored instance must also implement IIntModelBase, or this cast throws
                // InvalidCastException.
                AddToDictionary((IIntModelBase)OptimizationSettings1, ref param);
            }
            if (isDynamics && DynamicSettings1 != null)
            {
                AddToDictionary((IIntModelBase)DynamicSettings1, ref param);
            }
            if (SolverSettings1 != null)
            {
                AddToDictionary((IIntModelBase)SolverSettings1, ref param);
            }
            if (DiagnosticSettings1 != null)
            {
                AddToDictionary((IIntModelBase)DiagnosticSettings1, ref param);
            }
            return new SolverParameters(param);
        }

        /// <summary>
        /// Copies only SimScalarDouble and SimScalarInt parameters and skips every other type. Int
        /// values are widened, so 5 is stored as 5.0. Writing through the indexer means a duplicate
        /// name overwrites the existing entry instead of throwing.
        /// </summary>
        internal static void AddToDictionary(IIntModelBase model, ref Dictionary<string, double> output)
        {
            foreach (var param in model.GetParameters())
            {
                if (param.LmParameterDataType == LmParameterDataType.SimScalarDouble)
                {
                    // An unboxing cast needs InstanceValue to hold a boxed double exactly; a boxed
                    // int or a null value throws here.
                    var value = (double)param.InstanceValue;
                    output[param.Name] = value;
                }
                if (param.LmParameterDataType == LmParameterDataType.SimScalarInt)
                {
                    var value = (int)param.InstanceValue;
                    output[param.Name] = value;
                }
            }
        }

    }
}
