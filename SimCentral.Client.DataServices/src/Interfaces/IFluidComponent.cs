using System.ComponentModel;

namespace SimCentral.Client.DataServices.Interfaces
{
    /// <summary>
    /// Holds the information about how each individual Fluid Component
    /// Should be displayed on the screen and any Changed Information.
    /// This will probably change when Units of Measure comes online
    /// </summary>
    public interface IFluidComponent : ISimObject
    {
        bool Error { get; }

        bool Warning { get; }

        string ToolTip { get; }

        /// <summary>
        /// The numeric form of CompType, as carried in server messages.
        /// </summary>
        int CompTypeInt { get; }

        FluidDefinition.CompTypes CompType { get; }
        string Bank { get; }
        string Formula { get; }
        string CasNum { get; }
        int? Charge { get; }
        bool IsLibrary { get; }
        bool IsPetro { get; }
        bool IsUser { get; }
        string FullName { get; }
        bool Included { get; }
        double PetroNBPDouble { get; }
        bool ClearNBP { get; }
        double? PetroNBP { get; }
        double PetroSGDouble { get; }
        bool ClearSG { get; }
        double? PetroSG { get; }
        double PetroMWDouble { get; }
        bool ClearMW { get; }
        double? PetroMW { get; }
        double CompositionDouble { get; }
        double? Composition { get; }
        bool HenrysSolute { get; }
        bool HenrysActivity { get; }
        bool Solid { get; }
        FluidDefinition.KeyComponent KeyComponent { get; }
        FluidDefinition.EnthalpyRoute EnthalpyRoute { get; }
        double RefT { get; }
        double RefH { get; }
        double PhaseChangeT { get; }
        /// <summary>
        /// True while a change comes from the server, so it is not sent back as a user edit.
        /// </summary>
        bool IsServerUpdate { get; }
    }
}
