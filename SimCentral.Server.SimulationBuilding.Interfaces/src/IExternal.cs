namespace SimCentral.Server.SimulationBuilding.Interfaces
{
    using System.Collections.Generic;
    using SimCentral.Server.LibraryManagement.Interfaces;
    using SimCentral.Server.Shared;
    using SimCentral.Server.Solver.Interfaces;
    using SimSci.SimCentral.Interfaces;

    /// <summary>
    /// Interface for IExternalDLL class wrapper.
    /// </summary>
    public interface IExternal : ISimObject, IErrorReport
    {
        /// <summary>
        /// Gets external parameter names in sorted order defined in external DLL.
        /// When the user applies external definition then it will be in sorted order with actual parameters of the model from left to right
        /// </summary>
        IReadOnlyList<string> ExternalParameterNames { get; }

        /// <summary>
        /// Gets an <see cref="IExternalDllInterface"/> we created from a <see cref="IExternalEquationSet"/>.
        /// </summary>
        IExternalDllInterface ExternalDllInterfaceInfo { get; }

        /// <summary>
        /// Gets a dictionary of parameter names to their index.
        /// </summary>
        Dictionary<string, int> ExternalParameterNameToIndex { get; }

        /// <summary>
        /// Gets the external equation set from ExternalDLLManager.
        /// </summary>
        IExternalEquationSet ExternalEquationSet { get; }

        /// <summary>Gets the external equations.</summary>
        ISolnEquations ExternalEquations { get; }

        /// <summary>Gets the existing external equations.</summary>
        ISolnEquations ExistingExternalEquations { get; }

        /// <summary>Sets a parameter value.</summary>
        /// <param name="parameterNumber">Number of parameter to change.</param>
        /// <param name="value">New value.</param>
        /// <returns>The severity indicating whether the parameter change needs to be fixed.</returns>
        Severity SetParameterValue(int parameterNumber, object value);

        /// <summary>Notify external solution engine.</summary>
        void NotifyExternal();

        /// <summary>
        /// Notify external solution engine.
        /// </summary>
        void NotifyExternalWithCreateExternalEquationSet();

        /// <summary>
        /// Gets the singleton external equation set.
        /// </summary>
        IExternalEquationSetContainer ExternalEquationSetContainer { get; }

        /// <summary>
        /// Creates the external equations if they do not exist yet. Calling it again does nothing
        /// more.
        /// </summary>
        void EnsureExternalEquationsAreCreated();
    }
}
