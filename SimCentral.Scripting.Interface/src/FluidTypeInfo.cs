using System.Collections.Generic;

namespace SimCentral.Scripting.Interface
{
  /// <summary>
  /// Fluid type data; unlike the other info types, its counts are not nullable, so a missing value
  /// reads as 0.
  /// </summary>
  public class FluidTypeInfo
  {
    /// <summary>
    /// Name of the fluid type.
    /// </summary>
    public string name { get; set; }

    /// <summary>
    /// Full name of the fluid type.
    /// </summary>
    public string fullname { get; set; }

    /// <summary>
    /// Description of the fluid type.
    /// </summary>
    public string description { get; set; }

    /// <summary>
    /// Full name of the fluid type owner.
    /// </summary>
    public string ownerfullname { get; set; }

    /// <summary>
    /// Type of item.
    /// </summary>
    public string itemtype { get; set; }

    /// <summary>
    /// Thermotype of the fluid.
    /// </summary>
    public string thermotype { get; set; }

    /// <summary>
    /// Total number of components in the fluid.
    /// </summary>
    public int componentcount { get; set; }

    /// <summary>
    /// Sum of all starting compositions; Determines the compositions variable value.
    /// </summary>
    public double sumofstartingcompositions { get; set; }

    /// <summary>
    /// Complete list of component vs columns combinations.
    /// </summary>
    public Dictionary<string, Dictionary<string, object>> componentlist { get; set; }

    /// <summary>
    /// Column definitions.
    /// </summary>
    public Dictionary<string, FluidTypeColumn> columnheaders { get; set; }
  }

  /// <summary>
  /// One column header; unit is a plain string and is not checked against any unit list.
  /// </summary>
  public class FluidTypeColumn
    {
        /// <summary>
        /// Unit of measure of the column.
        /// </summary>
        public string unit { get; set; }
  
        /// <summary>
        /// Display name for hosts UI.
        /// </summary>
        public string displayname { get; set; }
  
        /// <summary>
        /// Hosts UI label tooltip.
        /// </summary>
        public string description { get; set; }
    }
}
