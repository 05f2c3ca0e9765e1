using System.Collections.Generic;

namespace SimCentral.Server.Shared
{
    /// <summary>
    /// Gives the slate's scaling factor of a variable type's scaling type (gauge pressure or annual
    /// basis) for unit conversions.
    /// </summary>
    public interface IUomExtension
    {
        double GetScalingFactor(string slateName, string scalingType, IEnumerable<ISlate> localSlates = null);
    }
}
