using System;
using System.Collections.Generic;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.Shared;
using SimCentral.Server.Solver.Interfaces;
using SimCentral.Server.LibraryManagement.Interfaces;
using Ixvoto.Utilities.Errors;

namespace SimCentral.Server.SimulationBuilding.Interfaces
{
    /// <summary>
    /// An element (one expanded instance) of an equation of the solver.
    /// </summary>
    public interface ISolnEquationElement : ISolnEquation
    {
        string ErrorMessage { get; }

        ErrorType EquationErrorType { get; }

        int Index { get; set; }

        IList<(long VarId, int VarIndex)> VarIdsAndIndexes { get; set; }
    }
}
