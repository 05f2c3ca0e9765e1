using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Logging;
using SimCentral.Server.LibraryManagement.Interfaces;
using SolutionEngine.SolutionEngine;

namespace SimCentral.Server.SimulationBuilding.Engineering.ThermoDiagrams
{
   /// <summary>
   /// Calculates a binary VLE diagram (BVLEDiagram's specification) on the diagram's internal fluid
   /// state: the composition and vapour fraction are fixed with the constant pressure or temperature,
   /// and the solution engine sweeps the first component's fraction for the bubble and dew curves.
   /// </summary>
   internal class BVLEThermoDiagram : BaseThermoDiagram
   {
      private string errorMessage = string.Empty;

      public override string ErrorMessage => errorMessage;

      public override bool CanSupportDiagram()
      {
         return true;
      }

      /// <summary>
      /// Returns false when the specification is not well-formed XML or no fluid state can be
      /// created. A root other than "BVLE" throws, because only XmlException is caught.
      /// </summary>
      public override bool Calculate(IFluidType fluidType, string specification, List<ICurveResult> curveResult)
      {
         try
         {
            XElement xmlSpecElement = XElement.Parse(specification);
            if (xmlSpecElement.Name.LocalName != BVLEDiagram.BVLEItemType)
            {
               throw new ArgumentOutOfRangeException(nameof(specification), xmlSpecElement.Name.LocalName + " is not supported");
            }

            var diagram = new SolutionEngine.SolutionEngine.BVLEThermoDiagram(xmlSpecElement);

            CreateInternalFluidState(fluidType);
            if (FluidState is null)
            {
               return false;
            }

            UpdateFluidStateForFluidType(fluidType, new List<string> { diagram.FirstComponentStr, diagram.SecondComponentStr }, "Show", "No");
            return CalculateBVLEDiagram(diagram, curveResult);
         }
         catch (XmlException ex)
         {
            LogUtilities.LogError(ex, "Xml error in parsing binary VLE diagram specification data.");
            return false;
         }
      }

      private bool CalculateBVLEDiagram(SolutionEngine.SolutionEngine.BVLEThermoDiagram diagram, List<ICurveResult> curveResult)
      {
         VariableInstanceWithUpdatedVariableSetStatus("z", true);
         bool atConstantPressure = diagram.CalculateAt == CalculateAtConstant.Pressure;
         VariableInstanceWithUpdatedVariableSetStatus("P", atConstantPressure, atConstantPressure ? diagram.ConstantPressure : double.NaN);
         VariableInstanceWithUpdatedVariableSetStatus("T", !atConstantPressure, atConstantPressure ? double.NaN : diagram.ConstantTemperature);
         VariableInstanceWithUpdatedVariableSetStatus(FluidState.TryGetChildByName("VFu", out _) ? "VFu" : "VF", true);

         // After the specs change, an analysis with no solvable or with any unsolvable variables
         // ends the calculation before the sweep.
         if (Sim.SolnSimulation.AnalyzerResults != null
             && (Sim.SolnSimulation.AnalyzerResults.Solvable.IsNullOrEmpty() || Sim.SolnSimulation.AnalyzerResults.Unsolvable.Count > 0))
         {
            return false;
         }

         bool calculated = diagram.CalculateBVLEDiagram(FluidState.OriginalSubmodelLastName, Sim.SolnSimulation, curveResult, GetVariableNameIndex(Sim.SolnSimulation.Analyzable));
         errorMessage = diagram.ErrorMessage ?? string.Empty;
         return calculated;
      }
   }
}
