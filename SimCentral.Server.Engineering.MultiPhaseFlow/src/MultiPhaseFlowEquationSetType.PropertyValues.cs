using System;
using SimSci.SimCentral.Interfaces;

namespace SimCentral.Server.Engineering.MultiPhaseFlow
{
    public sealed partial class MultiPhaseFlowEquationSetType
    {
        /// <summary>
        /// Multiphase flow has no property values.
        /// </summary>
        Severity IExternalEquationSetType.GetPropertyValues(string name, double[] values)
        {
            throw new NotImplementedException();
        }
    }
}
