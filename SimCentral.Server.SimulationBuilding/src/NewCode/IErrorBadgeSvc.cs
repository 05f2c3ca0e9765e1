/*
 * Badge service contract for tracking errors per variable and per array element, keyed by a
 * variable index and an array index.
 */
namespace NewCode
{
    using System;

    public interface IErrorBadgeSvc
    {
        bool IsVariableElementInError(int varIndex, int arrayIndex);

        void ResetVariableError(ref Variable variable, Action<bool> childErrorChanged);

        void PropagateVariableError(bool hasError, ref Variable variable, int varIndex, int arrayIndex, Action<bool> childErrorChanged);

        void UpdateVariableIndexesInErrorCollectionWhenVariableIsRemoved(int varIndex);
    }
}
