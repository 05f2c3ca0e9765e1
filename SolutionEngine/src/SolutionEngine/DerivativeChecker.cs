/*
 * Compares the Jacobian entries that external equation sets report against finite-difference
 * slopes of their residuals, and logs a table of the entries that do not match. RunDerivativeCheck
 * hands each qualifying block to DerivativeCheck. That method fetches the analytical row for every
 * equation backed by an external equation set and passes each incident variable to
 * FiniteDifferenceDerivativeCheck, which perturbs the variable by a fixed list of steps and
 * evaluates the residual again. Mismatches are collected in one shared list of tuples, which
 * WriteReport sorts and formats into a fixed-width text table. PreResidual(false) must come before
 * the finite differences, and PreResidual(true) is restored afterwards in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Logging;
using SimCentral.Server.Solver.Interfaces;

#nullable disable

namespace SolutionEngine.SolutionEngine
{
    public static class DerivativeChecker
    {
        /// <summary>
        /// A checkDerivatives value of exactly 2 turns on verbose logging, both here and for each
        /// finite-difference step; any other value runs the check quietly. isDynamics is passed on
        /// to the analytical derivative fetch.
        /// </summary>
        public static void RunDerivativeCheck(IModelBlockCollection allModels, int checkDerivatives,
            bool isDynamics)
        {
            if (allModels.IsSubBlockCollection)
                return; // don't need to check for each diagnostic block as top level covers all blocks

            var stopwatch = Stopwatch.StartNew();

            // One list gathers the results for every block, with one row per analytical derivative
            // that no finite-difference step could match.
            var resultReport = new List<(string blockId, int size, int EqnId, string EquationName, string EquationNameShort, 
                string VarName, string VarNameShort, 
                double varValue, double AMATdx, double NUMdx, double diff, double relDiff, string classification,
                double stepUsed)>();

            bool verbose = checkDerivatives == 2;
            foreach (var currEpm in allModels)
            {
                // Blocks in any other solved state are not checked, and a skip is only logged in
                // verbose mode.
                if (currEpm.SolvedState == SolvedStatus.SolvedFailedDerivativeCheck || 
                    currEpm.SolvedState == SolvedStatus.SolvedSuccess)
                    DerivativeCheck(currEpm.GetEquationSystem(), resultReport, isDynamics, verbose);
                else if (verbose)
                    LogUtilities.WriteLine($"Block {currEpm.BlockId}  DerivativeChecker skipped due to SolvedState = {currEpm.SolvedState}");                
            }

            // Nothing is written when no mismatch was found; otherwise the whole report goes to
            // the logger of the first block's equation system.
            if (resultReport.Any())
                allModels[0].GetEquationSystem().Logger.AppendLog(WriteReport(resultReport), null, true);

            stopwatch.Stop();
            LogUtilities.WriteLine($"Time to run Derivative Checks: {stopwatch.ElapsedMilliseconds} ms");
        }

        internal static string WriteReport(List<(string blockId, int size, int EqnId, string EquationName, 
            string EquationNameShort, string VarName, string VarNameShort,
            double varValue, double AMATdx, double NUMdx, double diff, double relDiff, string classification,
            double stepUsed)> resultReport)
        {
            StringBuilder sb = new StringBuilder();
            StringUtilities.AppendLine(sb, CultureInfo.InvariantCulture, $" {"#",5} {"Block",7} {"Size",6} {"Eqn_Id",7}  {"Equation_Full_Name",-40}  {"Variable_Full_Name",-40} {"Equation",-25} " +
                    $"{"Variable",-25} {"Var_Value",-15} {"Step_Used",-10} {"From_DLL",-15} {"Numerical",-15} {"|Difference|",-15} {"|Relative_Diff|",-15} {"Classification"}");

            // Rows are ordered by short equation name, then by short variable name, then with the
            // largest absolute difference first. The printed row number is therefore the position
            // in this order, not the order in which mismatches were found.
            var sortedReport = resultReport.OrderBy(t => t.EquationNameShort).ThenBy(t => t.VarNameShort).ThenByDescending(t => t.diff);

            int i = 0;
            foreach ((string blockId, int size, int EqnId, string EquationName, string EquationNameShort, string VarName, string VarNameShort,
                double varValue, double AMATdx, double NUMdx, double diff, double relDiff, string classification, double stepUsed) t in sortedReport)
            {
                var blockId = t.blockId;
                var size = t.size;
                var EqnId = t.EqnId;
                var EquationName = t.EquationName;
                var EquationNameShort = t.EquationNameShort;
                var VarName = t.VarName;
                var VarNameShort = t.VarNameShort;
                var varValue = t.varValue;
                var AMATdx = t.AMATdx;
                var NUMdx = t.NUMdx;
                var diff = t.diff;
                var relDiff = t.relDiff;
                var classification = t.classification;
                var stepUsed = t.stepUsed;

                var EquationName1 = EquationName.Replace(' ', '^');   // abundance of spaces in strings can lead to some problems when viewing in log
                var VarName1 = VarName.Replace(' ', '^');
                var EquationNameShort1 = EquationNameShort.Replace(' ', '^');
                var VarNameShort1 = VarNameShort.Replace(' ', '^');

                
                StringUtilities.AppendLine(sb, CultureInfo.InvariantCulture,
                   $" {i,5} {blockId,7} {size,6} {EqnId,7}  {EquationName1,-40}  {VarName1,-40} {EquationNameShort1,-25} {VarNameShort1,-25}" +
                   $" {varValue,-15:G7} {stepUsed,-10:G7} {AMATdx,-15:G7} {NUMdx,-15:G7} {diff,-15:G7} {relDiff,-15:G7} {classification}" );
                i++;
            }
            return sb.ToString();
        }

        /// <summary>
        /// Returns true only when the equation and its parent set are non-null and the parent
        /// implements IExternalEquationSetContainer; in every other case ees stays null.
        /// </summary>
        private static bool TryGetEES(ISolnEquation eqn, out IExternalEquationSetContainer ees)
        {
            ees = null;
            if (eqn == null || eqn.ParentEquationSet == null)
                return false;
            if (eqn.ParentEquationSet is IExternalEquationSetContainer eesc)
                ees = eesc;
            return ees != null;
        }

        /// <summary>
        /// Compares signs only. Opposite signs give "2:_Signs_differ"; a zero on either side gives
        /// "1:_StepOrRamp?", for example 0 against 3.5; matching nonzero signs give "0"; a NaN on either
        /// side gives "NaN".
        /// </summary>
        public static string ClassifyDerivativeMismatch(double analyticalDerivative, double finiteDifferenceDerivative)
        {
            if (double.IsNaN(analyticalDerivative) || double.IsNaN(finiteDifferenceDerivative))
                return "NaN";
            // The NaN test comes first because Math.Sign throws on NaN. Math.Sign yields -1, 0 or
            // 1, so the product is 1 only when both signs are nonzero and equal; for example -2
            // against 3 gives -1.
            var productOfSigns = Math.Sign(analyticalDerivative)*Math.Sign(finiteDifferenceDerivative);
            switch (productOfSigns)
            {
                case -1:
                    return "2:_Signs_differ";
                case 0:
                    return "1:_StepOrRamp?";
                default:
                    return "0";
            }
        }

        /// <summary>
        /// Keeps the text after the last dot, so "a.b.c" gives "c". A name with no dot comes back
        /// unchanged, and a name ending in a dot gives an empty string.
        /// </summary>
        public static string GetShortName(string longName)
        {
            var index = longName.LastIndexOf('.');
            if (index != -1)
                return longName.Substring(index + 1);
            else
                return longName;
        }

        public static void DerivativeCheck(IEquationSystem eqnSystem,
            List<(string blockId, int size, int EqnId, string EquationName, string EquationNameShort,
                    string VarName, string VarNameShort,
                    double varValue, double AMATdx, double NUMdx, double diff, double relDiff, string classification,
            double stepUsed)> results, bool isDynamics,
            bool verbose = false, int eqnGlobalId = -1234)
        {
            // Systems solved in closed form are skipped entirely, with a log line, before any
            // equation is examined.
            if (eqnSystem.IsClosedFormSolvable())
            {
                LogUtilities.WriteLine(
                    $"Skipping DerivativeChecks for block {eqnSystem.BlockId} ({eqnSystem.Size}), because it is being solved closed-form.");
                return;
            }

            for (int eqnIndex = 0; eqnIndex < eqnSystem.Size; eqnIndex++)
            {
                var eqn = eqnSystem.GetSolnEquation(eqnIndex);

                IExternalEquationSetContainer ees;
                if (TryGetEES(eqn, out ees))
                {
                    int[] incidence = eqn.Incidence;
                    // The analytical row has one slot per incident variable, in incidence order; k
                    // below walks the row and the incidence array in step.
                    var analyticalJacRow = new double[incidence.Length];
                    var eqnIndexLocal = eqn.EquationIndex;

                    // The analytical fetch uses eqn.EquationIndex, the index inside the external
                    // set, while the finite difference below uses eqnIndex, the position in this
                    // system.
                    GetAnalyticalDerivativesExternal(eqn, analyticalJacRow, eqnIndexLocal, isDynamics);

                    try
                    {
                        // The finally block resets PreResidual to true even when a
                        // finite-difference evaluation throws, so the system never stays in the
                        // false state.
                        eqnSystem.PreResidual(false);
                        var k = 0;
                        foreach (var globalVarIndex in incidence)
                        {
                            var AMATderiv = analyticalJacRow[k++];
                            var (NUMderiv, stepUsed, FDSuccess) = eqnSystem.FiniteDifferenceDerivativeCheck(
                                globalVarIndex, eqnIndex, AMATderiv, verbose);

                            // Only entries for which no step met the tolerance are recorded.
                            if (!FDSuccess)
                            {
                                var classification = ClassifyDerivativeMismatch(AMATderiv, NUMderiv);
                                var varValue = eqnSystem.AllVariableValues[globalVarIndex];
                                var absDiff = Math.Abs(NUMderiv-AMATderiv);
                                // The symmetric relative difference runs from 0 to 2. For example,
                                // analytical 1 and numerical 3 give 2*2/4 = 1. When both
                                // derivatives are zero, or the numerical slope is infinite because
                                // no step was evaluated, the result is NaN and is stored as 0.
                                var relDiff = 2 * absDiff / (Math.Abs(NUMderiv) + Math.Abs(AMATderiv));
                                if (double.IsNaN(relDiff))
                                    relDiff = 0;

                                var equationName = GetShortName(eqn.Name);
                                var varName = eqnSystem.GetVariableNameFromGlobalIndex(globalVarIndex);
                                var varName2 = GetShortName(varName);
                                 
                                (string blockId, int size, int EqnId, string EquationName, string EquationNameShort,
                                string VarName, string VarNameShort, double varValue, double AMATdx, double NUMdx, double absDiff,
                                double relDiff, string classification, double stepUsed) row =
                                (eqnSystem.BlockId.ToString(), eqnSystem.Size, eqn.Index, eqn.Name, equationName, varName, varName2, 
                                    varValue, AMATderiv, NUMderiv, absDiff, relDiff, classification, stepUsed);
                                results.Add(row);
                            }
                        }
                    }
                    finally
                    {
                        // reset ResidDifferentiation to true
                        eqnSystem.PreResidual(true);
                    }
                }
            }
        }

        /// <summary>
        /// Fills jacobianRow in place. It leaves the row untouched when the parent set is null,
        /// when eqnIndex is negative, or when the parent is not an external container.
        /// </summary>
        private static void GetAnalyticalDerivativesExternal(ISolnEquation eqn, double[] jacobianRow,
            int eqnIndex, bool isDynamics)
        {
            if (eqn.ParentEquationSet == null)
                return;

            if (eqnIndex > -1)
            {
                var eesc = eqn.ParentEquationSet as IExternalEquationSetContainer;
                if (eesc != null)
                {
                    eesc.ExternalEquationSet.GetEquationDerivatives(eqnIndex, jacobianRow);

                    // Only dynamic runs retry. An all-zero row triggers one residual evaluation,
                    // whose value is thrown away, followed by a second derivative fetch into the
                    // same row.
                    if (isDynamics)
                    {
                        // try another way of obtaining analytical derivatives. this works when GetEquationDerivatives isn't
                        if (jacobianRow.All(v => v == 0))
                        {
                            // get residual and calculate
                            double dummyObj;
                            eesc.ExternalEquationSet.GetEquationResidual(eqnIndex, out dummyObj, true);
                            // now try derivative fetch again
                            eesc.ExternalEquationSet.GetEquationDerivatives(eqnIndex, jacobianRow);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The steps are tried in this order, positive before negative at each size. The first
        /// eight (1e-8 to 1e-5) come first, then the tiny steps 1e-12 to 1e-9, then 1e-4 up to 10.
        /// Because the search stops at the first step that passes, earlier sizes win when several
        /// would pass.
        /// </summary>
        private static readonly double[] Perturbations = {
                                                             1.00e-8, -1.0e-8, 1.00e-7, -1.0e-7, 1.00e-6, -1.0e-6, 1.00e-5,
                                                             -1.0e-5,
                                                             1.00e-12, -1.0e-12, 1.00e-11, -1.0e-11, 1.00e-10, -1.0e-10,
                                                             1.00e-9, -1.0e-9,
                                                             0.0001, -0.0001, 0.001, -0.001, 0.01, -0.01, 0.10, -0.1, 1.0,
                                                             -1.0, 10, -10
                                                         };

        /// <summary>
        /// Extension method returning the finite-difference slope closest to expectedDerivative,
        /// the step that produced it, and whether any step met the tolerance. If bounds rule out
        /// every step, it returns two positive infinities and false.
        /// </summary>
        public static (double bestFiniteDiffDinvDx, double bestStep, bool FDSuccess) FiniteDifferenceDerivativeCheck(
            this IEquationSystem eqnSystem,
            int globalVariableIndex, int localEquationIndex, double expectedDerivative, bool verbose = false)
        {
            var eqnName = eqnSystem.GetEquationName(localEquationIndex);
            var varName = eqnSystem.GetVariableNameFromGlobalIndex(globalVariableIndex);
            var varValue = eqnSystem.AllVariableValues[globalVariableIndex];
            // The base residual is read from ResidValue rather than recomputed, so it must already
            // hold the residual at the current values; each slope is (perturbed - base) / step.
            var resid = eqnSystem.ResidValue[localEquationIndex];
            // finite difference derivative check to confirm if the external equations Dinv_Dx are exact or not
            double lowerBound, upperBound;
            eqnSystem.GetBoundFromGlobalVariableIndex(globalVariableIndex, out lowerBound, out upperBound);
            double bestFiniteDiffDinvDx = double.PositiveInfinity;
            double bestStep = double.PositiveInfinity;
            double bestSlopeDifference = double.PositiveInfinity;
            var sb = verbose ? new StringBuilder() : null;
            double goodTol = 1E-3;
            int iter = 0;
            // Bounds filter steps only when they differ by more than 1e-11. Equal bounds, such as
            // 0 and 0, disable the filter. A step that would leave the range is skipped but still
            // counts in iter.
            bool bounded = Math.Abs(upperBound - lowerBound) > 1E-11;
            bool findDerivativeHappened = false;
            foreach (double currPerturbation in Perturbations)
            {
                iter++;
                var currVariableValue = varValue + currPerturbation;
                if (bounded && (currVariableValue > upperBound || currVariableValue < lowerBound))
                    continue;

                // If evaluating the residual throws, the slope stays infinite; it then neither
                // beats the initial best difference of infinity nor meets the tolerance.
                double currResidual = double.PositiveInfinity;
                try
                {
                    eqnSystem.AllVariableValues[globalVariableIndex] += currPerturbation;
                    currResidual = CalculateResidual(eqnSystem, localEquationIndex);
                }
                catch (Exception e)
                {
                    LogUtilities.WriteLine("----- FiniteDiffDerivCheck():  Exception evaluating residual " +
                        eqnName + " at " +
                        $"{varName} = {currVariableValue}. Possibly due to overly large finite diff step ({currPerturbation}).");
                    // diagnostic isn't fully reliable but apparently it can catch up if exception occurs because of large step in 1D lookup table.
                }
                finally
                {
                    // The variable is restored by assigning the saved value rather than by
                    // subtracting the step, so no rounding error builds up across steps.
                    eqnSystem.AllVariableValues[globalVariableIndex] = varValue;
                }
                var finiteDiffDinvDx = (currResidual - resid) / currPerturbation;

                var absDiff = Math.Abs(expectedDerivative - finiteDiffDinvDx);
                // The strict comparison keeps the earliest step when two steps tie.
                if (absDiff < bestSlopeDifference)
                {
                    bestSlopeDifference = absDiff;
                    bestFiniteDiffDinvDx = finiteDiffDinvDx;
                    bestStep = currPerturbation;
                }

                // The logged |SlopeDiff| is the best difference so far, not the difference for
                // this step.
                if (verbose)
                    StringUtilities.AppendLine(sb, CultureInfo.InvariantCulture,
                        $"      step = {currPerturbation,-12:G6}  residPerturbed = {currResidual,-20:G12} " +
                        $"FDSlope = {finiteDiffDinvDx,-20:G12}  |SlopeDiff| = {bestSlopeDifference,-20:G12}");

                // The tolerance mixes absolute and relative terms: 1e-3 * (|slope| + 1). For
                // example, a slope of 100 allows 0.101, and a slope of 0 allows 0.001. Expected
                // 2.0 against 2.0015 passes, since 0.0015 < 0.0030015.
                if (absDiff < goodTol*(Math.Abs(finiteDiffDinvDx) + 1))
                {
                    // A success is logged only in verbose mode and only when it came after the
                    // first eight steps, meaning none of 1e-8 to 1e-5 passed or all of them were
                    // out of bounds.
                    if (iter > 8 && verbose)
                    {
                        LogUtilities.WriteLine(
                            $"******  Finite Difference satisfied. ExpectedDerivative = {expectedDerivative}. Step Size Used = {bestStep}");
                        LogUtilities.WriteLine(
                            $"      Derivative of {eqnName}  wrt   {varName}. Initial variable value = {varValue}");
                        LogUtilities.WriteLine(sb.ToString());
                    }

                    findDerivativeHappened = true;
                    break;
                }
            }

            if (verbose && !findDerivativeHappened)
            {
                var blockName = $"BlockId = {eqnSystem.BlockId} ({eqnSystem.Size})";
                LogUtilities.WriteLine(
                    $"!!!!!!!! {blockName}  Finite Difference did not match. Expected slope = {expectedDerivative}   Closest Slope = {bestFiniteDiffDinvDx}  bestStep = {bestStep}  best |SlopeDiff| = {bestSlopeDifference}");
                LogUtilities.WriteLine(
                    $"        Derivative of {eqnName}  wrt   {varName}. Initial variable value = {varValue}");
                LogUtilities.WriteLine(sb.ToString());
            }

            // reset CFSEqn values in eqnsystem before other solve methods are used
            IExternalEquationSetContainer ees;
            // The external set's values are reloaded from the restored AllVariableValues. The
            // explicit cast requires the container to implement IClosedFormSolvableEquationSet as
            // well, and throws otherwise.
            if (TryGetEES(eqnSystem.GetSolnEquation(localEquationIndex), out ees))
            {
                var cfSee = (IClosedFormSolvableEquationSet)ees;
                cfSee.SetValues(eqnSystem.AllVariableValues, cfSee.ExternalVariableIndex);
            }

            return (bestFiniteDiffDinvDx, bestStep, findDerivativeHappened);
        }

        /// <summary>
        /// Evaluates one residual with null incidence and delegates. The parent equation set is
        /// passed only when the equation has no Residual of its own.
        /// </summary>
        private static double CalculateResidual(IEquationSystem eqnSystem, int localEquationIndex)
        {
            var eqnData = eqnSystem.GetSolnEquation(localEquationIndex);
            List<Tuple<Func<double[], int[], double>, int, int>> constPartDelegates = null;
            Func<double[], int[], double> constEquationDelegate = null;
            IClosedFormSolvableEquationSet ees = null;
            int[] incidence = null;
            int numVars = eqnData.Incidence.Length;
            if (eqnData.Residual == null)
                ees = eqnData.ParentEquationSet;
            var delta = eqnSystem.CalculateResidual(localEquationIndex, eqnData.Index, eqnData.EquationIndex, incidence,
                constEquationDelegate, constPartDelegates, ees, numVars, null);
            return delta;
        }
    }
}
