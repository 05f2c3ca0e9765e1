using System.Linq;

namespace SimCentral.Scripting.Interface
{
  /// <summary>
  /// Connector data; from and to are plain strings, so an endpoint is named, not a linked object.
  /// </summary>
  public class ConnectorInfo
  {
    /// <summary>
    /// Name of the connector.
    /// </summary>
    public string name { get; set; }

    /// <summary>
    /// Type of the connector.
    /// </summary>
    public string connectortype { get; set; }

    /// <summary>
    /// Description of the connector.
    /// </summary>
    public string description { get; set; }

    /// <summary>
    /// Determines origin of connector.
    /// </summary>
    public string from { get; set; }

    /// <summary>
    /// Determines destination of connector.
    /// </summary>
    public string to { get; set; }

    /// <summary>
    /// Implementation of the connector.
    /// </summary>
    public string implementation { get; set; }

    /// <summary>
    /// Model type of the connector.
    /// </summary>
    public string modeltype { get; set; }
  }
}
