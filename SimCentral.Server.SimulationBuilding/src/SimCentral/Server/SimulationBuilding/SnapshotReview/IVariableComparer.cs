/*
 * Declares the checks a snapshot review makes on each variable: whether its value or element value
 * differs from the reference, whether it or its sub-model is checked or skipped, and the tolerance
 * those comparisons use.
 */
namespace SimCentral.Server.SimulationBuilding.SnapshotReview
{
    /// <summary>
    /// Compares the variables of a simulation with those of a snapshot (VariableComparer).
    /// </summary>
    public interface IVariableComparer
    {
        bool IsVariableValueChanged(string name, string modelType, double variableInstanceValue, double referenceValue);

        bool IsVariableElementValueChanged(string name, string modelType, double variableDataValue, double referenceValue);

        string GetConditionVariableName(string name, string modelType);

        bool ShouldCheckSubModel(string variableName);

        bool ShouldSkipVariable(string name, string modelType, double conditionValue);

        void SetTolerance(string tolerance);

        void ResetToDefaultTolerance();

        bool IsVariableToCheck(string variableName, string modelType);
    }
}
