using System.Collections.Generic;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;

namespace SimCentral.Server.LibraryManagement.Engineering.Conditions
{
    /// <summary>
    /// The base of the library's conditions (<see cref="ConditionTemplate"/> and the custom
    /// messages built on it): a named boolean of a model, with the list of the objects that refer
    /// to it.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("{Name} Condition")]
    public abstract class AbstractCondition : SimObject, IAbstractCondition
    {
        protected AbstractCondition(ISimObject owner, string name, ItemTypes itemType)
            : base(owner, name, itemType)
        {
        }

        protected AbstractCondition(ISimObject owner, string name, ISimObject source, ItemTypes itemType)
            : base(owner, name, source, itemType)
        {
        }

        public abstract bool Value { get; }

        public abstract bool HasSystemModeParameterExpression { get; }

        public abstract IReadOnlyDictionary<long, ReferenceByType> ReferencedByList { get; }

        public abstract void AddReferencedBy(long objectId, ReferenceByType type);

        public abstract void RemoveReferencedBy(long objectId);
    }
}
