namespace SimCentral.Server.SimulationBuilding.Interfaces
{
    using NextGenServices.Contract.ISimSessionService.Messages;
    using SimCentral.Server.Shared;

    /// <summary>
    /// Interface to Flowsheet equation.
    /// </summary>
    public interface IFlowsheetEquation : IEquation, ISimObject, ICanvasGraphicalObject
    {
        /// <summary>
        /// The simulation mode the equation is currently evaluated in. The mode flags below decide
        /// whether it takes part.
        /// </summary>
        SimulationMode CurrentSimulationMode { get; }

        /// <summary>Gets a value indicating whether is active in process mode or not.</summary>
        bool IsActiveInProcessMode { get; set; }

        /// <summary>Gets a value indicating whether is active in dynamics mode or not.</summary>
        bool IsActiveInDynamicsMode { get; set; }

        /// <summary>Gets a value indicating whether is active in fluid flow mode or not.</summary>
        bool IsActiveInFluidFlowMode { get; set; }

        /// <summary>
        /// Sets the active flag for the named mode to the given value.
        /// </summary>
        void UpdateForActiveSimulationMode(string mode, bool value);

        /// <summary>For flowsheet equations, determines and sets the equation status.</summary>
        void GetAndSetFlowsheetEquationStatus();
    }
}
