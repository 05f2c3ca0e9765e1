namespace SimCentral.Scripting.Interface
{
  /// <summary>
  /// Variable data as returned by the server; as in ParameterInfo, a null flag means the field was
  /// not sent.
  /// </summary>
  public class VariableInfo
  {
    /// <summary>
    /// Name of the variable.
    /// </summary>
    public string name { get; set; }

    /// <summary>
    /// Variable type.
    /// </summary>
    public string vartype { get; set; }

    /// <summary>
    /// Description of the variable.
    /// </summary>
    public string description { get; set; }

    /// <summary>
    /// Specification of the variable.
    /// </summary>
    public bool? specified { get; set; }

    /// <summary>
    /// Value of the variable.
    /// </summary>
    public object value { get; set; }

    /// <summary>
    /// Unit of the variable.
    /// </summary>
    public string uom { get; set; }

    /// <summary>
    /// Group of the variable.
    /// </summary>
    public string group { get; set; }

    /// <summary>
    /// Units of the variable.
    /// </summary>
    public string units { get; set; }

    /// <summary>
    /// Is scalar.
    /// </summary>
    public bool? isscalar { get; set; }

    /// <summary>
    /// Is Compositional.
    /// </summary>
    public bool? iscompositional { get; set; }

    /// <summary>
    /// Is Fixable.
    /// </summary>
    public bool? fixable { get; set; }

    /// <summary>
    /// Is Freeable.
    /// </summary>
    public bool? freeable { get; set; }

    /// <summary>
    /// Is Fixedindeterministic.
    /// </summary>
    public bool? isfixedindeterministic { get; set; }

    /// <summary>
    /// ToolTip description.
    /// </summary>
    public string tooltip { get; set; }

    /// <summary>
    /// Default value of the variable.
    /// </summary>
    public double? defaultvalue { get; set; }

    /// <summary>
    /// Dimension of the variable unit of measure.
    /// </summary>
    public string dimension { get; set; }

    /// <summary>
    /// Fluid type variable link.
    /// </summary>
    public string fluidtypelinkvariable { get; set; }

    /// <summary>
    /// Precision of the variable unit of measure.
    /// </summary>
    public string precision { get; set; }

    /// <summary>
    /// Var internal unit.
    /// </summary>
    public string internalunit { get; set; }

    /// <summary>
    /// Determines the variable state.
    /// </summary>
    public string vartypestatustooltip { get; set; }

    /// <summary>
    /// Determines the minimum or maximum state.
    /// </summary>
    public string invalidminmaxtooltip { get; set; }

    /// <summary>
    /// Determines the variable attribute.
    /// </summary>
    public string vartypeattribute { get; set; }

    /// <summary>
    /// Determines if the variable is favorite.
    /// </summary>
    public bool? isfavorite { get; set; }

    /// <summary>
    /// Determines if the variable has been set by user.
    /// </summary>
    public bool? issetbyuser { get; set; }

    /// <summary>
    /// Determines if the variable requires a change.
    /// </summary>
    public bool? ischangerequired { get; set; }

    /// <summary>
    /// Determines if the variable's min or max is invalidated.
    /// </summary>
    public bool? isminmaxinvalided { get; set; }

    /// <summary>
    /// Determines if the variable is using the minimum value.
    /// </summary>
    public bool? usingminvalue { get; set; }

    /// <summary>
    /// Determines if the variable is using the maximum value.
    /// </summary>
    public bool? usingmaxvalue { get; set; }

    /// <summary>
    /// Determines if the variable is using the value.
    /// </summary>
    public bool? usingvalue { get; set; }

    /// <summary>
    /// Determines if the variable is favorite overridden.
    /// </summary>
    public bool? isfavoriteoverridden { get; set; }

    /// <summary>
    /// Maximum value of the variable.
    /// </summary>
    public double? maxvalue { get; set; }

    /// <summary>
    /// Minimum value of the variable.
    /// </summary>
    public double? minvalue { get; set; }

    /// <summary>
    /// Determines if the specification of the variable is overridden.
    /// </summary>
    public bool? isspecifiedoverridden { get; set; }

    /// <summary>
    /// Determines if the specification of the variable is overridden directly.
    /// It is the user-specific override value.
    /// </summary>
    public string isspecifiedoverriddendirectly { get; set; }

    /// <summary>
    /// Determines the specification lock state in the current mode.
    /// </summary>
    public string specificationlockincurrentmode { get; set; }

    /// <summary>
    /// Determines the state of the specification as per type in the current mode.
    /// </summary>
    public bool? specificationfromtypeincurrentmode { get; set; }

    /// <summary>
    /// Determines if tracking is set to default.
    /// </summary>
    public bool? istrackingdefault { get; set; }

    /// <summary>
    /// Determines if the variable value is outside the bounds.
    /// </summary>
    public bool? isvalueoutofrange { get; set; }

    /// <summary>
    /// Determines if the variable value requires a confirmation.
    /// </summary>
    public bool? isvalueconfirmationrequired { get; set; }

    /// <summary>
    /// Default unit of the variable.
    /// </summary>
    public string defaultunit { get; set; }

    /// <summary>
    /// Determines if the variable unit of measure is set by user.
    /// </summary>
    public bool? isuomsetbyuser { get; set; }

    /// <summary>
    /// Determines if the variable is invariant.
    /// </summary>
    public bool? isinvariant { get; set; }

    /// <summary>
    /// Determines if the variable is tracking globally.
    /// </summary>
    public bool? istrackingglobal { get; set; }

    /// <summary>
    /// Determines if the variable is tracking globally off.
    /// </summary>
    public bool? istrackingglobaloff { get; set; }

    /// <summary>
    /// Array size of the variable.
    /// </summary>
    public int? arraysize { get; set; }

    /// <summary>
    /// Spec Set number the variable is applied to.
    /// </summary>
    public int? specset { get; set; }
  }
}
