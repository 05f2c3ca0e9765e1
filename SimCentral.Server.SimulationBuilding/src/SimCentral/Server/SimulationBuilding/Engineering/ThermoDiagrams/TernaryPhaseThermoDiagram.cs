/*
 * Computes a ternary phase diagram from an XML specification by preparing a fluid state, switching
 * which simulation variables are fixed, and handing the solved simulation to the solution engine's
 * ternary calculator. Calculate reads the three component names from Input, builds and updates the
 * fluid state, and then delegates to CalculateTernaryPhaseDiagram. That method zeroes the
 * composition and runs the azeotrope and liquid-liquid tie-line calculations chosen by the options
 * parsed from the same XML. Each calculation writes into the caller's curve list, and when none
 * adds anything a shared empty result is appended.
 */
using Ixvoto.Utilities;
using Ixvoto.Utilities.Logging;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Solver.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SolutionEngine.SolutionEngine;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Xml;
using System;

namespace SimCentral.Server.SimulationBuilding.Engineering.ThermoDiagrams
{

   class TernaryPhaseThermoDiagram : BaseThermoDiagram
   {
      public override string ErrorMessage { get { return string.Empty; } }

      public override bool CanSupportDiagram()
      {
         return true;
      }

      public override bool Calculate(IFluidType fluidType, string specification, List<ICurveResult> curveResult)
      {
         try
         {
            IList<string> graphicalOverrides = new List<string>(2);

            XElement xmlSpecElement = XElement.Parse(specification);

            // A missing Input element adds a null entry, so the override list always holds three
            // positions in First, Second, Third order.
            graphicalOverrides.Add((string)xmlSpecElement.XPathSelectElement("Input/First"));
            graphicalOverrides.Add((string)xmlSpecElement.XPathSelectElement("Input/Second"));
            graphicalOverrides.Add((string)xmlSpecElement.XPathSelectElement("Input/Third"));

            CreateInternalFluidState(fluidType);

            // With no fluid state there is nothing to solve, so the diagram is reported as not
            // calculated.
            if (FluidState is null)
            {
               return false;
            }

            UpdateFluidStateForFluidType(fluidType, graphicalOverrides, "Show", "No");

            // The root name is checked only after the fluid state has been updated. This exception
            // is not an XmlException, so it reaches the caller instead of being logged below.
            if (xmlSpecElement.Name.LocalName != "Ternary")
            {
               throw new ArgumentOutOfRangeException("specification", xmlSpecElement.Name.LocalName + " is not supported");
            }

            return CalculateTernaryPhaseDiagram(xmlSpecElement, curveResult);
         }
         catch (XmlException ex)
         {
            LogUtilities.LogError(ex, "Xml error in parsing ternary phase diagram specification data.");
            return false;
         }
      }

      bool CalculateTernaryPhaseDiagram(XElement xmlResultsData, List<ICurveResult> curveResult)
      {
         SolutionEngine.SolutionEngine.TernaryPhaseThermoDiagram ternaryDiagram = new SolutionEngine.SolutionEngine.TernaryPhaseThermoDiagram(xmlResultsData);
         ((ISimulationInternal)Sim).SolveSufficiencyMode = NextGenServices.Contract.ISimSessionService.Messages.SolveSufficiencyEnabled.On;

         SetComposition();
         // Bubble-point tie lines share this block because they need the same pressure and
         // vapour-fraction specification. The bubble-point branch below sets no specification
         // itself and relies on this block having run.
         if (ternaryDiagram.CalculationOptions.HasFlag(TernaryDiagramCalculationOptions.Azeotropes)
            || (ternaryDiagram.CalculationOptions.HasFlag(TernaryDiagramCalculationOptions.LLETieline) && ternaryDiagram.CalculateAt == TernaryCalculateAt.BubblePointT))
         {
            SetPressVfAsSpec(ternaryDiagram);
            if (Sim.SolnSimulation.AnalyzerResults != null)
            {
               // When the analyzer finds nothing solvable or anything unsolvable, the diagram
               // stops with false; if there are no analyzer results, the check is skipped.
               if (Sim.SolnSimulation.AnalyzerResults.Solvable.IsNullOrEmpty() || Sim.SolnSimulation.AnalyzerResults.Unsolvable.Count > 0)
               {
                  return false;
               }
            }

            var varIndex = GetVariableNameIndex(Sim.SolnSimulation.Analyzable);
            ternaryDiagram.CalculateTernaryPhaseDiagramAzeotropes(FluidState.OriginalSubmodelLastName, Sim.SolnSimulation, curveResult, varIndex);
         }

         if (ternaryDiagram.CalculationOptions.HasFlag(TernaryDiagramCalculationOptions.LLETieline)
             && (string)xmlResultsData.XPathSelectElement("Input/Phase") != null)
         {
            if (ternaryDiagram.CalculateAt == TernaryCalculateAt.BubblePointT)
            {
               var varIndex = GetVariableNameIndex(Sim.SolnSimulation.Analyzable);
               ternaryDiagram.CalculateLLETielinesBubblePoint(FluidState.OriginalSubmodelLastName, Sim.SolnSimulation, curveResult, varIndex);
            }
            else
            {
               // When azeotropes were also requested, this replaces the earlier specification:
               // temperature becomes fixed and vapour fraction is released.
               SetTempPressAsSpec();
               if (Sim.SolnSimulation.AnalyzerResults != null)
               {
                  if (Sim.SolnSimulation.AnalyzerResults.Solvable.IsNullOrEmpty() || Sim.SolnSimulation.AnalyzerResults.Unsolvable.Count > 0)
                  {
                     return false;
                  }
               }

               var varIndex = GetVariableNameIndex(Sim.SolnSimulation.Analyzable);
               ternaryDiagram.CalculateLLETieLinesFromTP(FluidState.OriginalSubmodelLastName, Sim.SolnSimulation, curveResult, varIndex);
            }
         }

         if (curveResult.Count == 0)
         {
            // A successful run with no curves still returns one placeholder, so callers get a
            // non-empty list.
            curveResult.Add(EmptyResult.Instance);
         }

         return true;
      }

      void SetTempPressAsSpec()
      {
         VariableInstanceWithUpdatedVariableSetStatus("T", true, double.NaN);
         VariableInstanceWithUpdatedVariableSetStatus("P", true, double.NaN);
         var varIndex = GetVariableNameIndex(Sim.SolnSimulation.Analyzable);
         // VFu is used when the lookup gives a non-negative index, otherwise VF; SetPressVfAsSpec
         // makes the same choice.
         int index = varIndex[FluidState.OriginalSubmodelLastName + ".VFu"];
         VariableInstanceWithUpdatedVariableSetStatus(index >= 0 ? "VFu" : "VF", false, double.NaN);
      }

      void SetPressVfAsSpec(SolutionEngine.SolutionEngine.TernaryPhaseThermoDiagram ternaryDiagram)
      {
         // Temperature is released here so that P and vapour fraction alone are the specifications.
         VariableInstanceWithUpdatedVariableSetStatus("T", false, double.NaN);
         // Only pressure receives an explicit value here, the diagram's constant pressure; the
         // other calls pass NaN.
         VariableInstanceWithUpdatedVariableSetStatus("P", true, ternaryDiagram.ConstantPressure);

         var varIndex = GetVariableNameIndex(Sim.SolnSimulation.Analyzable);
         int index = varIndex[FluidState.OriginalSubmodelLastName + ".VFu"];
         VariableInstanceWithUpdatedVariableSetStatus(index >= 0 ? "VFu" : "VF", true, double.NaN);
      }

      void SetComposition()
      {
         // Fixes the composition array and sets every component to 0.0, reporting each change to
         // the main flowsheet one element at a time.
         IVariableInstance variableInstance = VariableInstanceWithUpdatedVariableSetStatus("z", true, double.NaN);
         int arraySize = variableInstance.ArraySize;

         for (int i = 0; i < arraySize; i++)
         {
            IVariableData component = variableInstance.GetArrayElement(i);

            component.UpdateValue(0.0, true, ((ISimulationInternal)Sim).CurrentSimulationMode);
            ((IFlowsheet)Sim.MainFlowsheet).ChangeVariable(variableInstance, "Value", component.ComponentName);
         }
      }

      /// <summary>
      /// Placeholder result with no properties or data, marked by its SkipFromExcel metadata. The
      /// private constructor restricts it to the single shared Instance.
      /// </summary>
      class EmptyResult : ICurveResult
      {
         public IReadOnlyDictionary<string, string> Metadata { get; } = new Dictionary<string, string>() { { "SkipFromExcel", string.Empty } };

         public IReadOnlyList<IPropertyItem> PropertyItems { get; } = Array.Empty<IPropertyItem>();

         public IReadOnlyList<IPropertyDataPoints> PropertiesData { get; } = Array.Empty<IPropertyDataPoints>();

         public string DefaultTitle { get; } = string.Empty;

         private EmptyResult()
         {
         }

         public static readonly EmptyResult Instance = new EmptyResult();
      }
   }
}
