namespace SimCentral.Server.SimulationBuilding.Engineering.Variables
{
    /// <summary>
    /// The limits and defaults of a variable state as stored, before the mode and the connected variables are applied (for copying and saving).
    /// </summary>
    public interface IVariableStateInternal
    {
        double MinimumValueInternal { get; }

        double MaximumValueInternal { get; }

        bool MinUseTheValueInternal { get; }

        bool MaxUseTheValueInternal { get; }

        double MinDefaultInternal { get; }

        double MaxDefaultInternal { get; }

        Simulations.Simulation Simulation { get; }
    }
}
