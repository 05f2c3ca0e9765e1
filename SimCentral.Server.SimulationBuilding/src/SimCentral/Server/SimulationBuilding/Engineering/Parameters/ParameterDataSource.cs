using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Interfaces;
using NewCode;

namespace SimCentral.Server.SimulationBuilding.Engineering.Parameters
{
  /// <summary>
  /// Defines the source of the Parameter Values for Enum types.
  /// </summary>
  public enum ParameterDataSource
  {
    /// <summary>
    /// Source is the integer backing value in the underlying storage.
    /// </summary>
    Integer,
    /// <summary>
    /// Source is the string value in the underlying storage.
    /// </summary>
    Enumeration
  }
}
