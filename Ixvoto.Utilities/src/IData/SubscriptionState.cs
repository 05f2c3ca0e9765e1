using System;

namespace Ixvoto.Utilities.IData
{
    /// <summary>
    /// ushort values are not CLS-compliant, hence the attribute.
    /// </summary>
    [CLSCompliant(false)]
    public static class SubscriptionConstants
    {
        /// <summary>
        /// Maximum value supported = 4094.  Use Value 2 ( SubscriptionConstants.NonSimulationRef) for non-simulation_based clients.
        /// </summary>
        public const ushort SimulationRef = 100;

        /// <summary>
        /// Value assigned for non-simulation_based clients = 2.
        /// </summary>
        public const ushort NonSimulationRef = 2;
    }

    /// <summary>
    /// SourceID selects the slot in the subscription state extension. If that slot holds a value
    /// other than those in SubscriptionConstants, 100 is used.
    /// </summary>
    [CLSCompliant(false)]
    public enum SubscriptionStateExtension : ushort
    {
        /// <summary>
        /// Identifier for simulation or non-simulation based subscription, to be used to set the SubscriptionState Extension
        /// according to the simulation reference expected.  
        /// If the ISubscriptionState Extension is not set or does not equal a value specified in SubscriptionConstants, the
        /// default SimulationRef (100) is used.
        /// </summary>
        SourceID = 4
    }
}
