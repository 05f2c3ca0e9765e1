using System.Collections.Generic;

namespace SimCentral.Server.Shared
{
    /// <summary>
    /// A units-of-measure slate: the display unit of each variable type, and the pressure and annual
    /// bases that scale gauge and annual units.
    /// </summary>
    public interface ISlate
    {
        string Name { get; }

        Dictionary<string, string> VariableTypes { get; }

        double PBasisValue { get; }

        string PBasisDisplayUnit { get; }

        double AnnualBasisValue { get; }
    }
}
