namespace SimCentral.Scripting.Interface
{
  /// <summary>
  /// Header data shared by the type descriptors; PortTypeInfo, FluidTypeInfo and CurveTypeInfo
  /// carry the same five members.
  /// </summary>
  public class ModelTypeInfo
  {
    /// <summary>
    /// Name of the model type.
    /// </summary>
    public string name { get; set; }

    /// <summary>
    /// Full name of the model type.
    /// </summary>
    public string fullname { get; set; }

    /// <summary>
    /// Description of the modeltype.
    /// </summary>
    public string description { get; set; }

    /// <summary>
    /// Full name of the modeltype owner.
    /// </summary>
    public string ownerfullname { get; set; }

    /// <summary>
    /// Type of item.
    /// </summary>
    public string itemtype { get; set; }
  }
}
