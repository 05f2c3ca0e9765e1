/*
 * A condition sim object with a boolean Value and a record of which objects refer to it. It also
 * carries error text and flags. It repeats the error, solve and child-lookup members that the
 * other library interfaces declare.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using SimCentral.Server.Shared;

namespace SimCentral.Server.LibraryManagement.Interfaces
{
    // ReSharper disable once InconsistentNaming
    public interface IAbstractCondition : ISimObject
    {
        /// <summary>
        /// The new modifier hides a same-named member inherited through ISimObject. Keyed by object
        /// id, so each id holds one ReferenceByType at a time.
        /// </summary>
        new IReadOnlyDictionary<long, ReferenceByType> ReferencedByList { get; }
        void AddReferencedBy(long objectId, ReferenceByType type);
        /// <summary>
        /// Takes only the id, so the whole entry for that object is removed whatever its type.
        /// </summary>
        void RemoveReferencedBy(long objectId);
        bool Value { get; }
        bool HasSystemModeParameterExpression { get; }
        string ErrorHistory { get; }

        void SetNeedsSolveAnalyzeForTopObject(bool solveRequired, bool analyzeRequired, bool validateFlowsheetEquationsRequired);

        void AddErrorMessage(string message);
        bool StopIntegratingTopObject();
        List<ISimObject> GetChildrenByName(string childName);
        ISimObject GetChildBySubmodelName(string childName);
        void ProcessNameChange(string oldName);
        T GetDescendent<T>(string path) where T : class, ISimObject;
    }
}
