/*
 * Abstract base for conditions in the model tree: a SimObject that exposes a boolean Value and
 * reports whether its expression uses the system mode parameter.
 */
using SimCentral.Server.Shared;

namespace SimCentral.Server.SimulationBuilding.Engineering.Conditions
{
    [System.Diagnostics.DebuggerDisplay("{Name} Condition")]
    public abstract class AbstractCondition : SimObject
    {
        public abstract bool Value { get; }

        public abstract bool HasSystemModeParameterExpression { get; }

        protected AbstractCondition(ISimObject owner, string name, ISimObject template, ItemTypes tag)
            : base(owner, name, template, tag)
        { }
    }
}
