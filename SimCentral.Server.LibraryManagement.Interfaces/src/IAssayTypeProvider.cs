using System.Xml.Serialization;
using SimCentral.Server.LibraryManagement.Interfaces;

namespace SimCentral.Server.LibraryManagement.Interfaces
{
  /// <summary>
  /// Provider for AssayType
  /// </summary>
  public interface IAssayTypeProvider: ITypeProvider
  {
    /// <summary>
    /// Gets the AssayType object
    /// </summary>
    IAssayType AssayType { get; }
  
  }
}
