using System.Collections.Generic;

namespace SimCentral.Scripting.Interface
{

  /// <summary>
  /// One level of a query tree; submodelquery nests further levels of the same shape, to any depth.
  /// </summary>
  public class ChildType
  {
    /// <summary>
    /// Name of the child type.
    /// </summary>
    public string type { get; set; }

    /// <summary>
    /// Fields for the child type.
    /// </summary>
    public IList<string> fields { get; set; }

    /// <summary>
    /// Sub-model query options.
    /// </summary>
    public IList<ChildType> submodelquery { get; set; }
  }

}
