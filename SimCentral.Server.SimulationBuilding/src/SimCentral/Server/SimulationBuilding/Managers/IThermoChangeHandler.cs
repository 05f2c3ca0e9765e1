namespace SimCentral.Server.SimulationBuilding.Managers
{
    /// <summary>
    /// Acts on the open simulations when the thermo libraries change on disk (exported, found by ThermoLibChangeDetectionManager).
    /// </summary>
    public interface IThermoChangeHandler
    {
        void RefreshOnThermoDataChange(ISimulationManager simulationManager);
    }
}
