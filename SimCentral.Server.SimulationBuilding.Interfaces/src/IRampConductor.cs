using System;
using System.Collections.Generic;

namespace SimCentral.Server.SimulationBuilding.Interfaces
{
   /// <summary>
   /// Drives variables linearly toward target values over time in dynamic runs; ramps are keyed by
   /// variable plus array index name, and a null name means the whole variable.
   /// </summary>
   public interface IRampConductor : IPreCalculatedValueProvider
   {
      /// <summary>
      /// Sets the Ramp on the simulation
      /// </summary>
      /// <param name="timespan"></param>
      /// <param name="timestep"></param>
      /// <param name="variable"></param>
      /// <param name="targetValue"></param>
      /// <param name="simulationTime"></param>
      /// <param name="arrayIndexName"></param>
      void AddRamp(double timespan, double timestep, IVariableInstance variable, double targetValue, double simulationTime, string arrayIndexName = null);

      /// <summary>
      /// Clears the Ramp on Simulation
      /// </summary>
      void ClearRamps();

      /// <summary>
      /// Get the current ramp values for the variables from the list of ramp definitions.  If the value isn't available,
      /// it iterates through the variables (or just variable set in the tuple if the string is given) and pulls out the instance value of the variable.
      /// </summary>
      IDictionary<Tuple<IVariableInstance, string>, double> GetCurrentRampValues();

      /// <summary>
      /// Writes back the ramp values returned by GetCurrentRampValues.
      /// </summary>
      void ResetRampVariableValues(ISimulationInternal simulation, IDictionary<Tuple<IVariableInstance, string>, double> rampValues);

      /// <summary>
      /// Returns the read-only collection of current Ramp Definitions.
      /// Ignore/don't implement on daistar.
      /// </summary>
      IReadOnlyDictionary<Tuple<IVariableInstance, string>, IRampDefinition> RampDefinitions { get; }

      /// <summary>
      /// removes the ramp from the list....
      /// </summary>
      void RemoveRampDefinitions(IList<Tuple<IVariableInstance, string>> rampDefinitionsKeys);
   }

   /// <summary>
   /// One ramp; ChangeInValuePerSec is (TargetValue - start) / TimeSpan, so going from 10 to 40
   /// over 30 s gives 1 per second.
   /// </summary>
   public interface IRampDefinition
   {
      /// <summary>
      /// Minimum change in the value of the ramp
      /// </summary>
      double Epsilon { get; }

      /// <summary>
      /// Total time taken to reach the Target Value
      /// </summary>
      double TimeSpan { get; }

      /// <summary>
      /// The value to be reached after the TimeSpan specified.
      /// </summary>
      double TargetValue { get; }

      /// <summary>
      /// Gets calculated value of ChangeInValuePerSec
      /// </summary>
      double ChangeInValuePerSec { get; }

      /// <summary>
      /// Gets calculated value of TargetRampTime.
      /// </summary>
      double TargetRampTime { get; }

      /// <summary>
      /// Gets Time interval
      /// </summary>
      double TimeInterval { get; }

      /// <summary>
      /// True if the ramp should move its variable at this simulation time and step.
      /// </summary>
      bool CanRampVariable(double simulationTime, double timeStep);
   }
}
