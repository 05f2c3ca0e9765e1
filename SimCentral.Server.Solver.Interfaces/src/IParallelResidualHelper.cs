using System.Collections.Generic;
using System.Threading.Tasks;

namespace SimCentral.Server.Solver.Interfaces
{
    /// <summary>
    /// How the residuals of a block are split over tasks: each strategy entry is
    /// { equation system, group of equations } for one task.
    /// </summary>
    public interface IParallelResidualHelper
    {
        Task[] Tasks { get; }

        Task[] NativeEquationTasks { get; set; }

        Task[] ExternalEquationTasks { get; set; }

        IReadOnlyList<object[]> NativeEquationsParallelStrategy { get; }

        IReadOnlyList<object[]> ExternalEquationsParallelStrategy { get; }

        bool IsSequential { get; }
    }
}
