using System.Collections.Generic;

namespace SimCentral.Scripting.Interface
{
  /// <summary>
  /// Like QueryEntry, but resource is a list, so one entry can name several resources.
  /// </summary>
  public class QueryEntryParsed
  {
    /// <summary>
    /// Resources of the query.
    /// </summary>
    public IList<string> resource;

    /// <summary>
    /// Child types of the query.
    /// </summary>
    public IList<ChildType> childTypes;
  }

  /// <summary>
  /// Public fields rather than properties, so serializers that read only properties will skip them.
  /// </summary>
  public class QueryEntry
  {
    /// <summary>
    /// Resource of the query.
    /// </summary>
    public string resource;

    /// <summary>
    /// Child types of the query.
    /// </summary>
    public IList<ChildType> childTypes;
  }
}
