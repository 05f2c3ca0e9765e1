/*
 * Holds one mapping entry: a display name and unit tag paired with a variable name, dimension and
 * phase, plus a details flag that defaults to false.
 */
namespace SimCentral.Client.ObveRo.Builder;

public class Mapping
{
    public string SimCentralVariableName { get; set; }
    public string SimCentralVariableDimension { get; set; }

    public string Phase { get; set; }
    public string NameTag { get; set; }
    public string UOMTag { get; set; }

    public bool StreamDetails { get; set; }

    /// <summary>
    /// The argument order differs from the property order: name tag, variable name, unit,
    /// dimension, phase.
    /// </summary>
    public Mapping(string nameTag, string simCentralVariableName, string uOMTag, string simCentralVariableDimension, string Phase, bool streamDetails = false)
    {
        NameTag = nameTag;
        SimCentralVariableName = simCentralVariableName;
        UOMTag = uOMTag;
        SimCentralVariableDimension = simCentralVariableDimension;
        this.Phase = Phase;
        StreamDetails = streamDetails;
    }
}
