/*
 * Applies client edits from an ItemMsg to an equation and builds messages from one. LoadFrom sets
 * the formula, totalizes flowsheet equations, rechecks equation instances, refreshes variable
 * modified flags, writes the tooltip back, then for flowsheet owners applies graphical doubles and
 * strings and per-mode activity flags, and finally adds the error flag. AssembleItemMsg goes the
 * other way, filling a message with formula, tooltip, error type and flag, plus doubles and mode
 * flags for flowsheet equations. The class is marked Obsolete.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixvoto.Utilities.Utilities;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.SimulationBuilding.Engineering.Equations;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Engineering.Variables;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.Shared;


namespace SimCentral.Server.SimulationBuilding.Engineering.Visitors.UnitOfWorkProcessors
{
   [Obsolete("EquationUnitOfWorkProcessor design is deprecated in perf")]
   public static class EquationUnitOfWorkProcessor
   {
      /// <summary>
      /// Update any known properties derived from the item messages and return the number of properties updated
      /// </summary>
      public static int LoadFrom(Equation equation, ItemMsg message)
      {
         int propertyCount = 0;
         // Owner must be a ModelBase, otherwise this cast throws InvalidCastException before any
         // property is touched.
         ModelBase model = (ModelBase) equation.Owner;

         if (message.Strings != null)
         {
            string formula;
            if (message.Strings.TryGetValue("Formula", out formula))
            {
               equation.Formula = formula;
               var flowsheetEquation = equation as FlowsheetEquation;
               if (flowsheetEquation != null)
               {
                  // Runs only when a new formula was applied, after the formula is set.
                  flowsheetEquation.Totalize();
               }

               ++propertyCount;
            }

            var equationInstance = equation as EquationInstance;
            if (equationInstance != null)
            {
               // Runs whenever Strings is present, even if no formula key was sent.
               equationInstance.CheckEquationInModelInstance();
            }
            // propertyCount here is 0 or 1, so variables are refreshed only when the formula key
            // was applied.
            UpdateVariablesIfSolveSufficiencyIsOff(equation, propertyCount);
            message.Strings["ToolTip"] = equation.ToolTip;
         }

         UpdateGraphicalObjectData(model, equation, message);

         // Adds at most one to the count however many flags were processed.
         if (UpdateFlowsheetEquationData(model, equation, message))
         {
            ++propertyCount;
         }

         // Added after the activity flags are read, so the reply's Error entry is not fed into
         // UpdateForActiveSimulationMode in this call.
         message.AddBool("Error", equation.EquationError);

         return propertyCount;
      }

      private static void UpdateVariablesIfSolveSufficiencyIsOff(Equation equation, int updateCount)
      {
         //heuristic: if there has been an update to equation type/formula only
         // editing the formula may change the variables so we update them to stay in sync
         if (updateCount == 1 && equation is EquationInstance)
         {
            // Each entry of equation.Variables is a tuple whose Item1 supplies a VariableDataList;
            // these lists are flattened into one sequence and every item is passed on.
            IEnumerable<IVariableData> variableDataList = equation.Variables.SelectMany(v => v.Item1.VariableDataList);
            foreach (var variableData in variableDataList)
            {
               VariableLoadMethods.SetIsModifiedWhenSolveSufficiencyModeOff(variableData);
            }
         }
      }

      /// <summary>
      /// For a flowsheet owner, every Bools entry is passed as key and value to
      /// UpdateForActiveSimulationMode and the instance check reruns after each; returns true if at
      /// least one entry existed. Example: Bools holding only IsActiveInDynamicsMode=false gives
      /// one update, one check, and true. The casts assume a flowsheet's equation is a
      /// FlowsheetEquation.
      /// </summary>
      internal static bool UpdateFlowsheetEquationData(ModelBase model, Equation equation, ItemMsg message)
      {
         bool modified = false;
         if (model is IFlowsheet)
         {
            if (message.Bools != null && message.Bools.Count > 0)
            {
               foreach (KeyValuePair<string, bool> keyValuePair in message.Bools)
               {
                  ((FlowsheetEquation)equation).UpdateForActiveSimulationMode(keyValuePair.Key, keyValuePair.Value);
                  ((EquationInstance)equation).CheckEquationInModelInstance();
                  modified = true;
               }
            }
         }
         return modified;
      }

      /// <summary>
      /// Applies to flowsheet owners only: all doubles go to the equation at once, and the full
      /// Strings dictionary is passed only when it contains OwnerFlowsheetId.
      /// </summary>
      internal static void UpdateGraphicalObjectData(ModelBase model, Equation equation, ItemMsg message)
      {
         if (model is IFlowsheet)
         {
            if (message.Doubles != null && message.Doubles.Count > 0)
            {
               ((FlowsheetEquation)equation).UpdateDoubles(message.Doubles);
            }

            if (message.Strings != null && (message.Strings.ContainsKey("OwnerFlowsheetId")))
            {
               ((FlowsheetEquation)equation).UpdateStrings(message.Strings);
            }
         }
      }

      /// <summary>
      /// Assemble item message.
      /// </summary>
      public static void AssembleItemMsg(Equation equation, ItemMsg item)
      {
         item.AddString("Formula", equation.Formula);
         item.AddString("ToolTip", equation.ToolTip);
         // The enum is sent as its member name text.
         item.AddString("EquationErrorType", equation.EquationErrorType.ToString());
         item.AddBool("Error", equation.EquationError);

         // Only flowsheet equations add their doubles and the three per-mode activity flags.
         var flowsheetEquation = equation as FlowsheetEquation;
         if (flowsheetEquation != null)
         {
            item.AddDoubles(flowsheetEquation.DoublesDictionary);
            item.AddBool("IsActiveInProcessMode", flowsheetEquation.IsActiveInProcessMode);
            item.AddBool("IsActiveInFluidFlowMode", flowsheetEquation.IsActiveInFluidFlowMode);
            item.AddBool("IsActiveInDynamicsMode", flowsheetEquation.IsActiveInDynamicsMode);
         }
      }
   }
}
