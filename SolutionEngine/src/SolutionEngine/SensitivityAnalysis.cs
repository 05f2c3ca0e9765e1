using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using Ixvoto.Math;
using SimCentral.Server.Solver.Interfaces;
using SolutionEngine.Exceptions;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Logging;

namespace SolutionEngine.SolutionEngine
{
    /// <summary>
    /// This Class extends the Solver capabilities by providing features and tools to be used in Sensitivity Analysis for SimCentral, 
    /// including high level APIs to get and set sensitivity analysis data.
    /// </summary>
    public class SensitivityAnalysis
    {
        public bool CheckAnalyticalWithNumerical;
        /// <summary>
        /// The current failure message
        /// </summary>
        public string FailureMessage { get; private set; }

        /// <summary>
        /// A flag to indicate SA Solve success
        /// </summary>
        public bool Succeeded { get; private set; }

        /// <summary>
        /// Sets the success flag
        /// </summary>
        /// <param name="message">FailureMessage</param>
        public void SetFailed(string message)
        {
            FailureMessage = message;
            Succeeded = false;
        }

        /// <summary>
        /// A solver object that has been properly set up for sensitivity analysis
        /// </summary>
        private readonly ISolver solver;
         
        private Dictionary<int, double> globalSensitivity;

        /// <summary>
        /// Wrapper over Solver.GetSensitivity()
        /// </summary>
        public IReadOnlyDictionary<int, double> GetGlobalSensitivity()
        {
            return globalSensitivity;
        }

        /// <summary>
        /// Overrides the ToString() method
        /// </summary>
        public override string ToString()
        {
            return "SensitivityAnalysis for " + this.GetId();
        }

        /// <summary>
        /// Returns the solver's ID
        /// </summary>
        public string GetId()
        {
            return solver.GetId();
        }

        /// <summary>
        /// A public property to with the global index of the variable 
        /// wrt to which the sensitivity analysis is being carried out
        /// </summary>
        public int SensitivityVariableGlobalIndex { get; private set; }
        private readonly int sensitivityVariableGlobalTornIndex;
        /// <summary>
        /// The torn index differs from the main index only when the constructor was given an
        /// explicit torn index. In that case the seed and the finite-difference solve both follow
        /// the torn path.
        /// </summary>
        private bool UseTornSolver => !(SensitivityVariableGlobalIndex == sensitivityVariableGlobalTornIndex);

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="solvedSolver">A 'solved' solver object that has 'solved' for sensitivity analysis (i.e. it should have
        /// undergone 'CalculateSensitivity')</param>
        /// <param name="sensitivityVariableGlobalIndex">the index of the variable with respect to which the sensitivity
        /// analysis has been carried out</param>
        /// <param name="sensitivityVariableGlobalTornIndex">If the variable with respect to which the sensitivity
        /// analysis has been carried out is different than this tear variable (this will occur when a tear variable is not a candidate 
        /// for analytial sensitivity, then this is the value of the tear variable that was placed in the Jacobian to IPOPT so that
        /// it was understood to correspond to a correct mathematical model. </param>
        public SensitivityAnalysis(ISolver solvedSolver, int sensitivityVariableGlobalIndex, 
            int sensitivityVariableGlobalTornIndex = -999)
        {
            Succeeded = true;
            this.solver = solvedSolver;
            SensitivityVariableGlobalIndex  = sensitivityVariableGlobalIndex;
            // -999 is the sentinel for "no separate torn variable", and the torn index then falls
            // back to the sensitivity variable itself.
            if (sensitivityVariableGlobalTornIndex == -999)
            {
                this.sensitivityVariableGlobalTornIndex = sensitivityVariableGlobalIndex;
            }
            else
            {
                this.sensitivityVariableGlobalTornIndex = sensitivityVariableGlobalTornIndex;
            }
        }

        /// <summary>
        /// Sets the value of the sensitivity for a variable at a globalVariableIndex
        /// </summary>
        public void SetSensitivityAnalysisResult(int globalVariableIndex, double value)
        {
            // The first value written for an index wins and later writes are ignored. This is why
            // the 1.0 seed put in by Calculate cannot be overwritten by the solver.
            if (!globalSensitivity.ContainsKey(globalVariableIndex))
            {
                globalSensitivity[globalVariableIndex] = value;
            }
        }

        string GetVariableNameFromGlobalIndex(int globalVariableIndex)
        {
            string name=string.Empty;
            // A name is only available from a SystemSolver. For other solvers the failure messages
            // name an empty variable.
            if (solver is SystemSolver solverWithModel)
            {
                name = solverWithModel.GetModelBlock(0).GetVariableName(globalVariableIndex);
            }
            return name;
        }

        /// <summary>
        /// Gets the sensitivity for the variable at the globalVariableIndex
        /// </summary>
        public double GetSensitivityAnalysisResult(int globalVariableIndex)
        {
            if (globalSensitivity.TryGetValue(globalVariableIndex, out var value))
            {
                return value;
            }
            // Variables that received no sensitivity report 0, which means no response.
            return 0;
        }

        /// <summary>
        /// Gets the sensitivity results for all the variables in the solver in variable order.
        /// That is, the fist variable in the creator data is the first item in this array, etc.
        /// </summary>
        public double[] GetSensitivityAnalysisResults()
        {
            // Null is returned on failure, so callers such as the cosine check only use this after
            // confirming Succeeded.
            if (!Succeeded)
            {
                return null;
            }

            IReadOnlyList<int> orderedVars  = solver.GetVariableOrdering();
            double[] sa = new double[orderedVars.Count];
            for (int row = 0; row < orderedVars.Count; ++row)
            {
                int globalVariableIndex = orderedVars[row];
                sa[row] = GetSensitivityAnalysisResult(globalVariableIndex);
            }
            return sa;
        }
        private string GetSensitivityVariableName() => GetVariableNameFromGlobalIndex(this.SensitivityVariableGlobalIndex);

        /// <summary>
        /// Performs the sensitivity analysis
        /// </summary>
        public bool Calculate()
        {
            Stopwatch stopwatch = Stopwatch.StartNew();
            Succeeded = true;
            // Initialize the dictionary for global sensitivity 
            globalSensitivity = new Dictionary<int, double>();
            
            // The seed must be present before CalculateSensitivity, because the solver propagates
            // from it and SetSensitivityAnalysisResult will not replace it.
            if (UseTornSolver)
            {
                // Seed the value to 1.0
                SetSensitivityAnalysisResult(sensitivityVariableGlobalTornIndex, 1.0);
            }
            else
            {
                // Seed the value to 1.0
                SetSensitivityAnalysisResult(SensitivityVariableGlobalIndex, 1.0);
            }

            // Failures are turned into SetFailed and not rethrown, so callers learn the outcome
            // from the return value and FailureMessage.
            try
            {
                // Invoke CalculateSensitivity
                solver.CalculateSensitivity(this);
            }
            catch (SensitivityAnalysisException e)
            {
                // Sensitivity failure                
                string message = "Failure in SensitivityAnalysis with respect to variable: {0}\r\n"
                    .FormatWith(this.GetSensitivityVariableName());
                SetFailed(message + e.Message);
            }
            catch (Exception e)
            {
                // All other errors
                LogUtilities.WriteLine( "Warning: SensitivityException was handled as a general Exception.");
                string message = "Failure in Sensitivity Analysis with respect to variable: {0}\r\n"
                    .FormatWith(this.GetSensitivityVariableName());
                SetFailed(message + e.Message);
            }
            finally
            {
                stopwatch.Stop();
            }

            // The numerical cross-check only runs when requested and after analytic success. Its
            // result is logged only and never changes Succeeded.
            if (Succeeded && CheckAnalyticalWithNumerical)
            {
                double val = solver.GetVariableValue(SensitivityVariableGlobalIndex);
                if(TryCalculateSensitivityUsingFiniteDifference(out double[] perturbed))
                {
                    double cos = SimSciMath.CosineSimilarity(GetSensitivityAnalysisResults(), perturbed);
                    LogUtilities.WriteLine("General SA Check: Cosine Similarity at {0} of Analytical vs Perturbed = {1}"
                        .FormatWith(val, cos.ToString("G6", CultureInfo.InvariantCulture)));
                    // A cosine below 0.98 means the analytic and perturbed sensitivity vectors
                    // differ in direction, for example by more than about 11 degrees.
                    if (cos < 0.98)
                    {
                        LogUtilities.WriteLine("Slope mismatch at {0} analytical vs numerical: Cosine Similarity = {1}".FormatWith(val, cos));
                    }
                }
                else
                {
                    LogUtilities.WriteLine("SA Check: Cosine Similarity at {0} of Analytical vs Perturbed = NOT RUN DUE TO FAILURE of finite difference solve"
                        .FormatWith(val));
                }
            }

            return Succeeded;
        }

        /// <summary>
        /// For debugging, so that it can be compared to CalculateSensitivity
        /// </summary>
        /// <param name="perturbation">If null then defaults to some small epsilon.</param>
        /// <param name="getVariables">Allows user to work with inscribed values (like not using nextValue in IPOPT solution)</param>
        /// <param name="setVariables">Allows user to work with inscribed values </param>
        public bool TryCalculateSensitivityUsingFiniteDifference(out double[] sensitivity, double? perturbation = null,
            Func<double[]> getVariables = null, Action<double[]> setVariables = null,
            IReadOnlyDictionary<int,double> knownSensitivities = null, IReadOnlyList<int> knownVariables = null)
        {
            using (LogUtilities.DiagSolver.RunStopwatch(LogUtilities.DiagSolver.SensitivityFiniteDiff))
            {
                var val = solver.GetVariableValue(SensitivityVariableGlobalIndex);
                if (getVariables == null)
                {
                    getVariables = solver.GetValuesAsCopy;
                }
                if (setVariables == null)
                {
                    setVariables = solver.SetValues;
                }
                if (perturbation == null)
                {
                    // The default step is relative with an absolute floor. For a value of 100 this
                    // gives eps = 0.0100001, and for a value of 0 it gives eps = 1e-7. A negative
                    // value can give a negative step, which still divides consistently.
                    perturbation = 0.0001 * val + 0.0000001;
                }
                var eps = perturbation.Value;

                double[] initialValues = getVariables();
                var savedVal = new Dictionary<int,double>();
                // Each known variable is moved by its sensitivity times eps, with the main
                // variable moved by eps itself. The original values are saved here so they can be
                // put back.
                foreach (var kvp in KnownAndFixedSensitivityData(knownSensitivities, knownVariables))
                {
                    var index = kvp.Key;
                    var sensitivityValue = kvp.Value;
                    var v = solver.GetVariableValue(index);
                    savedVal[index] = v;

                    var nextV = v + sensitivityValue * eps;
                    solver.SetVariableValue(index, nextV);
                }

                // This is a static flag shared by every solver, and it is left set after this
                // call.
                SimSciMath.UsingTornSolver = UseTornSolver;
                bool success = solver.Solve(false);

                if (success)
                {
                    sensitivity = getVariables();
                    for (var i = 0; i < sensitivity.Length; i++)
                    {
                        // This is a forward difference: (x(v+eps) - x(v)) / eps, for each variable
                        // in getVariables order.
                        sensitivity[i] = (sensitivity[i] - initialValues[i])/eps;
                    }
                }
                else
                {
                    // A failed finite-difference solve also marks the whole analysis as failed
                    // through SetFailed.
                    SetFailed("Error calculating sensitivity analysis using finite difference.\r\n" + solver.ModelErrorMessage) ;
                    sensitivity = null;
                }

                // The full value vector is restored first. The saved individual values are then
                // reapplied, because setVariables may not cover them.
                setVariables(initialValues);
                foreach (var kvp in savedVal)
                {
                    solver.SetVariableValue(kvp.Key, kvp.Value);
                }
                
                // Restore tear tolerance and scaling (that was altered if using torn solvers).
                // Also possibly restore tear solution method (back to luValue method) that was altered above 
                // if using implicit differentiation and torn blocks.
                if (solver is SystemSolver systemSolver)
                {
                    systemSolver.UpdateTearing(false);
                }
                return success;
            }
        }

        /// <summary>
        /// The main variable is always yielded first with a sensitivity of 1. Extra entries need
        /// both arguments to be non-null, and indexes with no known sensitivity are skipped.
        /// </summary>
        IEnumerable<KeyValuePair<int,double>> KnownAndFixedSensitivityData(IReadOnlyDictionary<int,double> knownSensitivities, IReadOnlyList<int> knownVariables)
        {
            // Starting values. Req'd for this SA
            yield return new KeyValuePair<int, double>(SensitivityVariableGlobalIndex, 1);
            if (knownVariables != null && knownSensitivities != null)
            {
                foreach (var varIndex in knownVariables)
                {
                    // The main value has already been inscribed, so skip it.
                    if (varIndex == SensitivityVariableGlobalIndex) { continue; }
                    if (knownSensitivities.TryGetValue(varIndex, out double sensitivityValue))
                    {
                        yield return new KeyValuePair<int, double>(varIndex, sensitivityValue);
                    }
                }
            }
        }
    }
}
