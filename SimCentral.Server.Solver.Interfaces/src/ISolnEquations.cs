using System.Collections.Generic;

namespace SimCentral.Server.Solver.Interfaces
{
    /// <summary>
    /// The equations of a model or an external set, by global index.
    /// </summary>
    public interface ISolnEquations : IList<ISolnEquation>
    {
        List<ISolnEquation> Equations { get; }

        void SetSolvedStatus(ErrorType errorType, string message);

        void ClearAllErrors();
    }
}
