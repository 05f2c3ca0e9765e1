using System;

namespace SolutionEngine.Framework
{
    /// <summary>
    /// What the Opera optimizer is handed to read the equation system of an optimization:
    /// OperaHelper implements it. All arrays are over the equation system's variables (local
    /// indices).
    /// </summary>
    public interface IOperaHelper
    {
        int GetMaxOptIterations();

        double[] GetVariableValues();

        double[] GetLowerBounds();

        double[] GetUpperBounds();

        double[] GetTrustBounds();

        bool[] IsVarIndependent();

        double GetObjectiveVariableValue();

        bool IsObjectiveGoalMaximize();

        double[] GetFeasibleSolution(double[] previousValues, double[] recommendedValues, Func<bool> stopRequested,
            out bool wasSuccessful, out int numberOfFeasibleCutbacks);
    }
}
