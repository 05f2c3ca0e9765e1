using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;

namespace SimCentral.Server.SimulationBuilding.Interfaces
{
    /// <summary>
    /// An interface which provides the methods and properties which define an equation which
    /// handle all system variables.
    /// </summary>
    public interface ISystemEquation : IEquation, ISimObject
    {
        /// <summary>
        /// Gets a string indicating the name of the system variable.
        /// </summary>
        string SystemVariableName { get; }

        /// <summary>
        /// Gets the variable type of the totalized variable.
        /// </summary>
        IVariable TotalizedVarType { get; }

        /// <summary>Counter, which keeps the number of times a variable is referenced in this system equation.</summary>
        int Counter { get; }

        /// <summary>
        /// Collects the specified variable.
        /// </summary>
        /// <param name="variableInstance">Variable instance to be collected.</param>
        /// <param name="add">Indicates whether to add or remove the variable from the collection.</param>
        void Collect(IVariableInstance variableInstance, bool add);

        /// <summary>
        /// Verifies if the specified variable is recorded in the system equation.
        /// </summary>
        /// <param name="variableInstance">Variable instance.</param>
        /// <returns>True if the variable is recorded in the system equation, otherwise false.</returns>
        bool Recorded(IVariableInstance variableInstance);

        /// <summary>
        /// <para>Builds a totalized equation of the following form</para>
        /// <para><value>"Variable_Name[Seg0]" + "Variable_Name[Seg1]" ... + "Variable_Name[Segn]" </value></para>
        /// <para>Where "Variable_Name" is a variable that has been registered and <n> is the number of times 
        /// a variable is registered.</para>
        /// <para>This also sets up all of the dependencies for the System variabled equation so that it runs merely
        /// after all of its dependent variables being solved. It also adds the system equation to these dependent
        /// variables so that these variables know when to calculate their values.</para>
        /// </summary>
        void Totalize();

        /// <summary>
        /// Performs an aggregation of the sys_eqn with the given var_type which is the parent class of
        /// the variable that is in the process of being removed/deleted.
        /// </summary>
        /// <param name="variable">VariableInstance type that is supposed to be recorded.</param>
        /// <param name="sim">Simulation wrapper for calling the AddSystemVariable method.</param>
        /// <param name="parentModelOfVarToBeRemoved">Model containing the variable will be removed.  It is required by the caller that needs to change variable fav status as well.</param>
        /// <returns>True if variable is removed from from system variable, otherwise false.</returns>
        bool RecordTotalizedVar(IVariable variable, ISimulationInternal sim, IModelBase parentModelOfVarToBeRemoved = null);
    }
}
