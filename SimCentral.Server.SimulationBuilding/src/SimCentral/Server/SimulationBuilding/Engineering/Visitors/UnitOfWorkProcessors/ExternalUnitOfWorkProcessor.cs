/*
 * Applies client edits from an ItemMsg to an ExternalDllInterface, setting DllName, ClassName and
 * Parameters when their keys are present, then writes the interface's tooltip and error flag back
 * into the same message. The returned count reports how many of those three properties were
 * applied.
 */
using System.Collections.Generic;
using SimCentral.Server.SimulationBuilding.Engineering.Equations;
using SimCentral.Server.Shared;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.SimulationBuilding.Engineering.ExternalEquations;
using Ixvoto.Utilities;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.SimulationBuilding.Engineering.Visitors.UnitOfWorkProcessors
{
   public static class ExternalUnitOfWorkProcessor
   {
      /// <summary>
      /// Update any known properties derived from the item messages and return the number of properties updated
      /// </summary>
      public static int LoadFrom(ExternalDllInterface externalDllInterface, ItemMsg message)
      {
         // Counts only applied keys, from 0 to 3; the tooltip and error written back are not
         // counted.
         int propertyCount = 0;
         if (message.Strings != null)
         {
            string dllName;
            if (message.Strings.TryGetValue("DllName", out dllName))
            {
               externalDllInterface.DllName = dllName;
               ++propertyCount;
            }

            string className;
            if (message.Strings.TryGetValue("ClassName", out className))
            {
               externalDllInterface.ClassName = className;
               ++propertyCount;
            }


            string parameters;
            if (message.Strings.TryGetValue("Parameters", out parameters))
            {
               externalDllInterface.Parameters = parameters;
               ++propertyCount;
            }


            // Written back only when Strings exists, so a message without Strings gets no tooltip.
            message.Strings["ToolTip"] = externalDllInterface.ToolTip;
         }

         // Bools is created when missing so the error flag is written into every message.
         if (message.Bools == null)
         {
            message.Bools = new Dictionary<string, bool>();
         }

         message.Bools["Error"] = externalDllInterface.Error;

         return propertyCount;
      }
   }
}
