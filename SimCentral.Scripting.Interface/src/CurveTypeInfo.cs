namespace SimCentral.Scripting.Interface
{
  /// <summary>
  /// Same shape as ModelTypeInfo and PortTypeInfo, kept as its own type for curve types.
  /// </summary>
  public class CurveTypeInfo
  {
    /// <summary>
    /// Name of the curve type.
    /// </summary>
    public string name { get; set; }

    /// <summary>
    /// Full name of the curve type.
    /// </summary>
    public string fullname { get; set; }

    /// <summary>
    /// Description of the curve type.
    /// </summary>
    public string description { get; set; }

    /// <summary>
    /// Full name of the curve type owner.
    /// </summary>
    public string ownerfullname { get; set; }

    /// <summary>
    /// Type of item.
    /// </summary>
    public string itemtype { get; set; }
  }
}
