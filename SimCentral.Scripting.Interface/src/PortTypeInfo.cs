namespace SimCentral.Scripting.Interface
{
  /// <summary>
  /// Same shape as ModelTypeInfo and CurveTypeInfo, kept as its own type for port types.
  /// </summary>
  public class PortTypeInfo
  {
    /// <summary>
    /// Name of the port type.
    /// </summary>
    public string name { get; set; }

    /// <summary>
    /// Full name of the port type.
    /// </summary>
    public string fullname { get; set; }

    /// <summary>
    /// Type description of the port.
    /// </summary>
    public string description { get; set; }

    /// <summary>
    /// Full name of the port type owner.
    /// </summary>
    public string ownerfullname { get; set; }

    /// <summary>
    /// Type of item.
    /// </summary>
    public string itemtype { get; set; }
  }
}
