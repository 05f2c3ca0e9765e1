/*
 * Gives string-keyed read and write access to scripting option values, two boolean flags, and
 * SetOptions to apply an untyped options object.
 */
namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations
{
    public interface ISimulationScriptingOptions
    {
        bool UpdateDefaultSnapshot { get; }
        bool UpdateVarSolveStatusForChangeVarValueInDynamics { get; }
        string GetOptionValue(string optionKey);
        void UpdateOptionValue(string optionKey, string newValue);
        void SetOptions(object options);
    }
}
