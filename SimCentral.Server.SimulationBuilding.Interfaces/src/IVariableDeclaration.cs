using System;
using System.Collections.Generic;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.Solver.Interfaces;

// The simulation's own variable classes (079) implement these; callers reach them through IVariableInstance.
namespace SimCentral.Server.SimulationBuilding.Engineering.Variables
{
    /// <summary>
    /// The declaration a variable instance takes from its library variable, merged over the variables connected
    /// to it (VariableDeclaration).
    /// </summary>
    public interface IVariableDeclaration
    {
        IReadOnlyList<bool> IsSpecified { get; }

        bool IsChangeRequired { get; set; }

        void CopyFromSourceVariable(IVariable source);

        void UpdateMergedDeclaration(IVariableDeclaration mergedDeclaration);


        void CopyDeclaration(IVariable variableDeclaration);

        void CopyDeclaration(IVariableDeclaration variableDeclaration);
    }
}
