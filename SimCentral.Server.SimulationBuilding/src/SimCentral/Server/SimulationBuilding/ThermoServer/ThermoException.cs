/*
 * Declares a serializable exception type whose constructors only forward their arguments to
 * System.Exception, adding no state of its own.
 */
using System;

#pragma warning disable CA1032 // Implement standard exception constructors

namespace SimCentral.Server.SimulationBuilding.ThermoServer {

  /// <summary>There was a problem while operating with the ThermoServer</summary>
  [Serializable]
  public class ThermoException : System.Exception {
    public ThermoException() {
    }

    public ThermoException(string message) : base(message) {
    }

    public ThermoException(string message, Exception innerException) : base(message, innerException) {
    }

    /// <summary>
    /// Serialization uses this constructor to rebuild an instance; the base constructor restores
    /// the message and inner exception from info.
    /// </summary>
    protected ThermoException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) {
    }
  }
}
