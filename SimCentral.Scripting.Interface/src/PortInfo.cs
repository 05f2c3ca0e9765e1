namespace SimCentral.Scripting.Interface
{
  /// <summary>
  /// Port data; isreplacedmodel and extensionmodel use the same names as ModelInfo, so the two
  /// types can be read the same way.
  /// </summary>
  public class PortInfo
  {
    /// <summary>
    /// Name of the port.
    /// </summary>
    public string name { get; set; }

    /// <summary>
    /// Full name of the port.
    /// </summary>
    public string fullname { get; set; }

    /// <summary>
    /// Name of the port's owner.
    /// </summary>
    public string ownerfullname { get; set; }

    /// <summary>
    /// Port type of the port.
    /// </summary>
    public string porttype { get; set; }

    /// <summary>
    /// Direction of the port.
    /// </summary>
    public string direction { get; set; }

    /// <summary>
    /// Orientation of the port.
    /// </summary>
    public string orientation { get; set; }

    /// <summary>
    /// Determines if multiple is true or false for the port.
    /// </summary>
    public bool? ismultiple { get; set; }

    /// <summary>
    /// Is it a port element .
    /// </summary>
    public bool? isportelement { get; set; }

    /// <summary>
    /// Determines it this port is replaced.
    /// </summary>
    public bool? isreplacedmodel { get; set; }

    /// <summary>
    /// Description of the Port.
    /// </summary>
    public string description { get; set; }

    /// <summary>
    /// Extension Model.
    /// </summary>
    public bool? extensionmodel { get; set; }
  }
}
