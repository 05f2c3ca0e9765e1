using SimCentral.Server.LibraryManagement.Interfaces;
using System.Collections.Generic;

namespace SimCentral.Server.SimulationBuilding.Interfaces
{
    /// <summary>
    /// Holds the equations that total system variables, keyed by variable name, along with the set
    /// of variables waiting to be recalculated.
    /// </summary>
    public interface ISystemObjectsContainer
    {
        /// <summary>
        /// This dictionary will be populated each time a new system variable equation is created or an
        /// existing system variable equation is deleted or modified. It is a dictionary of the name of the variable to the system variable equation.
        /// </summary>
        IDictionary<string, ISystemEquation> SystemVariableEquationsMap { get; }

        /// <summary>
        /// This keeps track how many system variable equations that have been created.  It is used only for
        /// naming the system variable equations.
        /// </summary>
        int CounterForSysEqns { get; set; }

        /// <summary>
        /// This set records which system variables need to be recalculated.
        /// </summary>
        ISet<string> SystemVariablesChanged { get; }

        /// <summary>
        /// Verifies whether system equations have changed.
        /// </summary>
        /// <returns>True if system equations have changed, otherwise false.</returns>
        bool IsSystemEqnuationChanged();

        /// <summary>
        /// Adds the system variable or system variable of the same name if it does not exist.
        /// </summary>
        /// <param name="varName">Variable name.</param>
        /// <param name="varType">Variable type.</param>

        void AddSystemVariable(string varName, string varType);

        /// <summary>
        /// This adds in a system equation's variable into the System Variable Object which is used 
        /// to keep track of collected and uncollected system variables.Because these are pointers, they are 
        /// automatically removed when outside of the system variable equation's scope. Sorts by the order of the equation itself.
        /// </summary>
        /// <param name="name">System variable equation name.</param>
        /// <param name="varName">Variable name.</param>
        /// <param name="formula">Variable formula.</param>
        /// <param name="totalizedVarType">Variable type.</param>
        /// <returns>The system variable equation.</returns>
        ISystemEquation AddSystemEquation(string name, string varName, string formula, IVariable totalizedVarType);

        /// <summary>
        /// <para>This method is used when variable or variable(s) are registered, i.e., when the variable is favorited or the model where the variable
        /// is favorited(?) </para>
        /// <para>This totalizes the system equations in sympL without solving them.</para>
        /// </summary>
        /// <returns>Equations to be removed.</returns>
        IEnumerable<string> TotalizeSystemEquations();

        /// <summary>
        /// Removes empty system variables.
        /// </summary>
        /// <param name="systemEqn">System variabled equation.</param>
        /// <param name="variable">Variable type to be removed.</param>
        void RemoveEmptySystemVariables(ISystemEquation systemEqn, IVariable variable);
    }
}
