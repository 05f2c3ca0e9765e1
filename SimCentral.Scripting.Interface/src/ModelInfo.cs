namespace SimCentral.Scripting.Interface
{
  /// <summary>
  /// Model data as returned by the server; the count members may be null when counts were not
  /// requested.
  /// </summary>
  public class ModelInfo
  {
    /// <summary>
    /// Name of the model.
    /// </summary>
    public string name { get; set; }

    /// <summary>
    /// Full name of the model.
    /// </summary>
    public string fullname { get; set; }

    /// <summary>
    /// Description of the model.
    /// </summary>
    public string description { get; set; }

    /// <summary>
    /// Full name of the owner of the model.
    /// </summary>
    public string ownerfullname { get; set; }

    /// <summary>
    /// Type of item.
    /// </summary>
    public string itemtype { get; set; }

    /// <summary>
    /// Type of the model.
    /// </summary>
    public string modeltype { get; set; }

    /// <summary>
    /// Determines if this model is replaced.
    /// </summary>
    public bool? isreplacedmodel { get; set; }

    /// <summary>
    /// Extension Model.
    /// </summary>
    public bool? extensionmodel { get; set; }

    /// <summary>
    /// Submodel count for the object.
    /// </summary>
    public int? submodelcount { get; set; }

    /// <summary>
    /// Port count for the object.
    /// </summary>
    public int? portcount { get; set; }

    /// <summary>
    /// Connector count for the object..
    /// </summary>
    public int? connectorcount { get; set; }

    /// <summary>
    /// Variable count for the object.
    /// </summary>
    public int? variablecount { get; set; }

    /// <summary>
    /// Parameter count for the object.
    /// </summary>
    public int? parametercount { get; set; }

    /// <summary>
    /// Model component lists.
    /// </summary>
    public ModelEntities lists { get; set; }
  }
}
