namespace SimCentral.Scripting.Interface
{
  /// <summary>
  /// Parameter data as returned by the server; nullable flags stay null when the server omits them,
  /// so null means unknown, not false.
  /// </summary>
  public class ParameterInfo
  {
    /// <summary>
    /// Name of the item.
    /// </summary>
    public string name { get; set; }

    /// <summary>
    /// Type of item.
    /// </summary>
    public string paramtype { get; set; }

    /// <summary>
    /// Description of the item.
    /// </summary>
    public string description { get; set; }

    /// <summary>
    /// Value of the parameter.
    /// </summary>
    public object value { get; set; }

    /// <summary>
    /// Unit of the parameter.
    /// </summary>
    public string uom { get; set; }

    /// <summary>
    /// Group of the parameter.
    /// </summary>
    public string group { get; set; }

    /// <summary>
    /// Units of the parameter.
    /// </summary>
    public string units { get; set; }

    /// <summary>
    /// Var allow uom edit.
    /// </summary>
    public bool? allowuomedit { get; set; }

    /// <summary>
    /// VarInternalunit.
    /// </summary>
    public string internalunit { get; set; }

    /// <summary>
    /// Parameter Data Status.
    /// </summary>
    public string serverparameterdatatypes { get; set; }

    /// <summary>
    /// Is Parameter Enumeration Type.
    /// </summary>
    public bool? isparameterenumerationtype { get; set; }

    /// <summary>
    /// Is Parameter readonly.
    /// </summary>
    public bool? isparameterreadonly { get; set; }

    /// <summary>
    /// Determines if this parameter requires a change.
    /// </summary>
    public bool? ischangerequiredonly { get; set; }

    /// <summary>
    /// Is Parameter Favourite.
    /// </summary>
    public bool? isfavorite { get; set; }

    /// <summary>
    /// Is Parameter set by user.
    /// </summary>
    public bool? issetbyuser { get; set; }

    /// <summary>
    /// Parameter Default Value.
    /// </summary>
    public object defaultvalue { get; set; }

    /// <summary>
    /// Parameter Default Max Value.
    /// </summary>
    public object defaultmaxvalue { get; set; }

    /// <summary>
    /// Parameter Default Min Value.
    /// </summary>
    public object defaultminvalue { get; set; }

    /// <summary>
    /// Is parameter favourite overridden.
    /// </summary>
    public bool? isfavoriteoverridden { get; set; }

    /// <summary>
    /// Default parameter units.
    /// </summary>
    public string defaultunit { get; set; }

    /// <summary>
    /// Is parameter uom set by user.
    /// </summary>
    public bool? isuomsetbyuser { get; set; }

    /// <summary>
    /// Invariant type of the parameter.
    /// </summary>
    public string invarianttype { get; set; }

    /// <summary>
    /// Determines if this parameter is scalar.
    /// </summary>
    public bool? isscalar { get; set; }

    /// <summary>
    /// Dimension of the parameter unit of measure.
    /// </summary>
    public string dimension { get; set; }

    /// <summary>
    /// Determines if tracking is enabled for the parameter.
    /// </summary>
    public bool? istrackingglobal { get; set; }

    /// <summary>
    /// Determines if tracking is disabled for the parameter.
    /// </summary>
    public bool? istrackingglobaloff { get; set; }
  }
}
