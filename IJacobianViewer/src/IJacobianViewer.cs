using System.Collections.Generic;
using SimCentral.Server.Solver.Interfaces;

namespace IJacobianViewer
{
    /// <summary>
    /// The diagnostic Jacobian viewer that the solver loads from JacobianViewer.dll (class
    /// JacobianViewer.ExcelGenerator) to show a block's Jacobian in a spreadsheet. The viewer is
    /// not part of this tree; without it the solver logs that it is missing and goes on.
    /// </summary>
    public interface IJacobianViewer
    {
        void DoItAll(string viewName, double[,] jacobian, List<int> fixedIndexes, List<int> assignedIndexes, List<double> variableValues,
            List<string> equationFormulas, List<string> variableNames, List<string> residualNames, List<BoundType> boundTypes,
            double[] residuals, List<int[]> equationVariables, bool derivativesVariableViewer, out string messageToClient);
    }
}
