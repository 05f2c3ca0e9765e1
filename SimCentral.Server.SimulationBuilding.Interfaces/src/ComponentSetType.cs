/*
 * Kinds of component set; the trailing members are aliases, so for example Fluids and Components
 * both equal All.
 */
namespace SimCentral.Server.SimulationBuilding.Interfaces
{
    public enum ComponentSetType
    {
        Solids,
        Ions,
        Henry,
        Solvents,
        All,
        NotSet,
        Solutes,
        NonVolatileTab,
        SolidTab = Solids,
        IonTab = Ions,
        HenrysSolutes = Henry,
        SolventTab = Solvents,
        Fluids = All,
        None = NotSet,
        Components = All,
        Solvent = Solvents
    }
}
