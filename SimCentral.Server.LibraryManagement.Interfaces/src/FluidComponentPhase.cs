using System.ComponentModel;
using System.Xml.Serialization;

namespace SimCentral.Server.LibraryManagement.Interfaces
{
    /// <summary> Defines different phases of Component</summary>
    public enum FluidComponentPhase
    {
        /// <summary> 
        /// No Phase
        /// </summary>
        PHASE_NONE,

        /// <summary>
        /// Vapor Phase.
        /// </summary>
        V,

        /// <summary> 
        /// Liquid Phase.
        /// </summary>
        L,

        /// <summary>
        /// Mixed Phase of Vapor and Liquid.
        /// </summary>
        VL,

        /// <summary> 
        /// Solid Phase.
        /// </summary>
        S,

        /// <summary>
        /// Liquid plus Solid Phases.
        /// </summary>
        LS = 6,

        /// <summary> 
        /// Vapor plus Liquid plus Solid Phases.
        /// </summary>
        VLS,

        /// <summary>
        /// Mixed Phase of Immiscible components.
        /// </summary>
        I,

        None = PHASE_NONE,
    }
}
