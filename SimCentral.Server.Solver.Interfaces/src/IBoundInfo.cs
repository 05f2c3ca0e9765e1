/*
 * One variable bound met during solving: the variable, bound type and value, delta and step, with
 * text at several levels of detail.
 */
using Ixvoto.Math;

namespace SimCentral.Server.Solver.Interfaces
{
    public interface IBoundInfo
    {
        BoundType BoundType { get; }

        string VariableName { get; }

        int VariableIndex { get; }

        double BoundValue { get; }

        double Delta { get; }

        double BoundStep { get; }

        string ToString();

        string ShortMessage();

        string Message();

        string DiagnosticMessage();
    }
}
