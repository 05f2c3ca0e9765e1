/*
 * Wraps one of a model's variables by index, like VariableWrapper, and adds a fixed IsHidden flag
 * set at construction.
 */
using System.Diagnostics;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace NewCode
{
    [DebuggerDisplay("{Name} SystemVariable")]
    public class SystemVariable : VariableWrapper, ISystemVariable
    {
        public SystemVariable(ModelKernel model, int varIndex, bool isHidden)
            : base(model, varIndex)
        {
            IsHidden = isHidden;
        }

        public bool IsHidden { get; }
    }
}
