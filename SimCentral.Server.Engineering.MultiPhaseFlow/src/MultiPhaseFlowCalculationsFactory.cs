/*
 * Maps a revision string to one of two calculation objects. Both are built once when the factory
 * is created and returned on every matching call, so all equation set types given this factory
 * share them.
 */
using System;

namespace SimCentral.Server.Engineering.MultiPhaseFlow
{
    public class MultiPhaseFlowCalculationsFactory : IMultiPhaseFlowCalculationsFactory
    {
        private readonly IMultiPhaseFlowCalculations calculationsV0AndV1 = new V1.MultiPhaseFlowCalculations(); // As V1 handles V0 revision as well as V1
        private readonly IMultiPhaseFlowCalculations calculationsV2 = new V2.MultiPhaseFlowCalculations();
        public IMultiPhaseFlowCalculations GetCalculation(string version)
        {
            switch (version)
            {
                case "0":
                case "1":
                    return calculationsV0AndV1;
                case "2":
                    return calculationsV2;
                default:
                    // The string switch compares exactly and ordinally, so text such as " 1" or
                    // "3" ends here.
                    throw new ArgumentOutOfRangeException(nameof(version), "unsupported version");
            }
        }
    }
}
