/*
 * Returns no fluid type for multiphase flow: every CreateFluidType call throws
 * NotImplementedException instead of returning a Severity.
 */
using System;
using SimSci.SimCentral.Interfaces;

namespace SimCentral.Server.Engineering.MultiPhaseFlow
{
    public sealed partial class Main
    {
        /// <summary>
        /// Multiphase flow makes no fluid types.
        /// </summary>
        Severity IExternalClass.CreateFluidType(string externalName, string[] parameters, out IExternalFluidType fluidType)
        {
            throw new NotImplementedException();
        }
    }
}
