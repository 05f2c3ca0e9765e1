using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;
using SolutionEngine.SolutionEngine;

namespace SimCentral.Server.SimulationBuilding.Interfaces
{
   /// <summary>
   /// Phase envelope diagram for a fluid drawn on the canvas; its members marked JsonProperty are
   /// serialized with Newtonsoft.Json.
   /// </summary>
   public interface IPhaseEnvelope : ICanvasGraphicalObject, ISimObject, IInternalThermoDiagrams
   {
      /// <summary>
      /// Source used to resolve FluidTypeStr into FluidType.
      /// </summary>
      IFluidTypeProvider FluidTypeProvider { get; set; }

      [JsonProperty]
      string FluidTypeStr { get; set; }

      /// <summary>
      /// Resolved from FluidTypeStr; not serialized itself.
      /// </summary>
      IFluidType FluidType { get; }

      /// <summary>
      /// Basis in which the composition values are given.
      /// </summary>
      [JsonProperty]
      Basis CompositionBasis { get; set; }

      /// <summary>
      /// Configuration basis used by the envelope.
      /// </summary>
      [JsonProperty]
      ConfigurationBasis ConfigurationBasis { get; set; }

      /// <summary>
      /// Name of the stream connection the envelope reads from; UpdateOnConnectorRename keeps it
      /// current.
      /// </summary>
      [JsonProperty]
      string StreamConnectionName { get; set; }

      /// <summary>
      /// Gets the name of the composition unit of measure to use in the dat, tail and message exports.
      /// </summary>
      [JsonProperty]
      string CompositionUom { get;  }

      /// <summary>
      /// Error text of the envelope, if any.
      /// </summary>
      string ErrorMessage { get; }

      /// <summary>
      /// Updates fluid composition with the given set of updates.
      /// If any components are lost in the transaction from scalar to distribution, 
      /// an <see cref="InvalidOperationException"/> is raised.
      /// </summary>
      /// <param name="updates"></param>
      void UpdateFluidComposition(IReadOnlyDictionary<string, double> updates);

      /// <summary>
      /// Value of each component by name, and whether the user entered it.
      /// </summary>
      IReadOnlyDictionary<string, (double Value, bool FixedValue)> FluidComponentDictionary { get; }

      /// <summary>
      /// Same contents as a list of pairs, serialized under the name FluidComponentDictionary.
      /// </summary>
      [JsonProperty("FluidComponentDictionary")]
      IReadOnlyList<KeyValuePair<string, (double Value, bool FixedValue)>> FluidComponentDictionaryAsArray { get; }

      /// <summary>
      /// Updates the RootPinch stream name
      /// </summary>
      /// <param name="oldName"></param>
      /// <param name="newName"></param>
      void UpdateOnConnectorRename(string oldName, string newName);

      /// <summary>
      /// Operating temperature shown on the envelope.
      /// </summary>
      double OperatingTemperature { get; }

      /// <summary>
      /// Operating pressure shown on the envelope.
      /// </summary>
      double OperatingPressure { get; }
   }
}
