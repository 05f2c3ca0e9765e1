using System;
using System.Collections.Generic;

namespace SimCentral.Server.SimulationBuilding.Interfaces
{
   /// <summary>
   /// This interface declares method for pre-calculated value provider.
   /// This method is called before configuration of 
   /// quintuples in dynamic mode.
   /// </summary>
   public interface IPreCalculatedValueProvider
   {
      /// <summary>
      /// Called each dynamic step before quintuples are set up; returns the variables given new
      /// values, each with its optional array index name.
      /// </summary>
      IList<Tuple<IVariableInstance, string>> ApplyCalculatedValueForDynamic(double simulationTime, double timestep);
   }
}
