/*
 * Searches for a binary azeotrope by moving vapmf1 until, after a system solve, it equals liqmf1,
 * and reports properties at that point. CalculateBinaryAzeotropes saves every variable by name
 * with SaveSnapShotOfInterval. It then solves repeatedly through the SystemSolver. It restores the
 * snapshot with RevertSnapShotOfInterval on every exit: convergence, a failed solve or the
 * iteration limit. Both helpers rely on names from IModelNameTable matching the
 * VariableNameToIndex keys.
 */
using System.Collections.Generic;
using IAnalyzable = SimCentral.Server.Solver.Interfaces.IAnalyzable;
using IModelBlock = SimCentral.Server.Solver.Interfaces.IModelBlock;
using SolvedStatus = SimCentral.Server.Solver.Interfaces.SolvedStatus;
using SimCentral.Server.Solver.Interfaces;

namespace SolutionEngine.SolutionEngine
{
    public static class BVLECalcEngine
    {
        public static void CalculateBinaryAzeotropes(IBVLECalcContext context, string name, IAnalyzable analyzable, List<ICurveResult> curveResults, SystemSolver systemSolver, Dictionary<string, int> VariableNameToIndex)
        {
            int vapmf1 = VariableNameToIndex[name + ".z" + "[" + context.FirstComponentStr + "]"];
            int vapmf2 = VariableNameToIndex[name + ".z" + "[" + context.SecondComponentStr + "]"];
            int liqmf1 = VariableNameToIndex[name + ".y" + "[" + context.FirstComponentStr + "]"];

            // VFu is used when the map has it; otherwise VF must exist or the indexer throws
            // KeyNotFoundException.
            int vf = VariableNameToIndex.ContainsKey(name + "." + "VFu") ? VariableNameToIndex[name + "." + "VFu"] : VariableNameToIndex[name + "." + "VF"];
            // The snapshot is taken before VF is changed, so the restored state keeps the
            // caller's vapour fraction.
            var variablesSnapshot = SaveSnapShotOfInterval(analyzable);
            analyzable.VariableValue[vf] = 0.0001; //Setting VF to be a small number only we get both compositions.

            foreach (IModelBlock systemSolverSubBlock in systemSolver.SubBlocksToSolve)
            {
                systemSolverSubBlock.SolvedState = SolvedStatus.NotSolved;
            }

            analyzable.VariableValue[vapmf1] = 0.5; // make initial guesses of vapor mole fractions
            analyzable.VariableValue[vapmf2] = 0.5; // make initial guesses of vapor mole fractions
            double[] compp = new double[2];
            double[] compl = new double[2];
            double[] changeinp = new double[2];
            double[] changeinl = new double[2];

            const double neargradeps = 0.00001;
            // Runs up to 51 passes (j = 0 to 50). If none converges, the loop ends and the
            // snapshot is restored with nothing reported.
            for (int j = 0; j <= 50; j++)
            {
                // Only vapmf1 is updated between passes, so vapmf2 is reset here to keep the pair
                // summing to 1.
                analyzable.VariableValue[vapmf2] = (1.0d - analyzable.VariableValue[vapmf1]); // make initial guesses of vapor mole fractions
                if (!systemSolver.Solve(false))
                {
                    RevertSnapShotOfInterval(analyzable, variablesSnapshot, VariableNameToIndex);
                    return;
                }

                compp[0] = analyzable.VariableValue[vapmf1];
                compp[1] = 1.0d - compp[0];

                compl[0] = analyzable.VariableValue[liqmf1];
                compl[1] = 1.0d - compl[0];

                // gradp is f(x) = vapmf1 - liqmf1 at the current composition x; the search looks
                // for f = 0.
                double gradp = (compp[0] - compl[0]);

                changeinp[0] = compp[0] + neargradeps; // calculate vapor composition  for next step
                changeinp[1] = 1.0d - changeinp[0];

                analyzable.VariableValue[vapmf1] = changeinp[0];
                analyzable.VariableValue[vapmf2] = changeinp[1];
                if (!systemSolver.Solve(false))
                {
                    RevertSnapShotOfInterval(analyzable, variablesSnapshot, VariableNameToIndex);
                    return;
                }

                changeinl[0] = analyzable.VariableValue[liqmf1];
                changeinl[1] = 1.0d - changeinl[0];

                double graddelp = (changeinp[0] - changeinl[0]);

                // Converges when |f(x + eps)| is below neargradeps. Properties are reported while
                // the perturbed composition is still set, and only then is the snapshot restored.
                if (System.Math.Abs(graddelp) < neargradeps)
                {
                    context.ReportProperties(name, analyzable, curveResults, "Azeotrope");
                    RevertSnapShotOfInterval(analyzable, variablesSnapshot, VariableNameToIndex);
                    return;
                }

                // This is the forward-difference slope of f. For example, gradp = 0.0100 and
                // graddelp = 0.0099 give grad2 = -0.0001 / 0.00001 = -10.
                double grad2 = (graddelp - gradp) / neargradeps;    //Second order gradient
                // Newton step taken from x + eps. With the numbers above, changep = -0.0099 / -10
                // = 0.00099.
                double changep = -graddelp / grad2;                 //Change in composition required

                // vapmf1 still holds x + eps from the probe, so the next x is x + eps + changep.
                analyzable.VariableValue[vapmf1] =
                    analyzable.VariableValue[vapmf1] + changep;     // make guesses of vapor mole fractions for next step
            }

            RevertSnapShotOfInterval(analyzable, variablesSnapshot, VariableNameToIndex);
        }

        /// <summary>
        /// Restores values by name. Snapshot names missing from VariableNameToIndex are skipped,
        /// and variables absent from the snapshot keep their current values.
        /// </summary>
        public static void RevertSnapShotOfInterval(IAnalyzable analyzable, Dictionary<string, double> variablesSnapshot, Dictionary<string, int> VariableNameToIndex)
        {
            foreach (var kvp in variablesSnapshot)
            {
                int variableIndex;
                if (VariableNameToIndex.TryGetValue(kvp.Key, out variableIndex))
                {
                    analyzable.VariableValue[variableIndex] = kvp.Value;
                }
            }
        }

        /// <summary>
        /// analyzable must also implement IModelNameTable or the cast throws InvalidCastException.
        /// If two indices share a name, the later value wins.
        /// </summary>
        public static Dictionary<string, double> SaveSnapShotOfInterval(IAnalyzable analyzable)
        {
            var result = new Dictionary<string, double>(analyzable.VariableCount);

            for (int j = 0; j < analyzable.VariableCount; j++)
            {
                string variableName = ((IModelNameTable)analyzable).GetVariableName(j);
                result[variableName] = analyzable.VariableValue[j];
            }

            return result;
        }
    }
}
