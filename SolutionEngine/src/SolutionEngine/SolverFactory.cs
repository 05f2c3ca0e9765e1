/*
 * Chooses and builds the solver for one model block, trying in turn a closed-form solver, a tear
 * solver, a one-equation solver and a general equation solver. The general solver's linear solver
 * comes from the first factory, in ascending Priority, that returns a non-null instance; factories
 * receive this object, whose LinearAlgebraType and DropTinyJacobianValues the Update methods set
 * from the name table's diagnostic attributes. The factory list and the thermo-diagram factory are
 * static, resolved once from the service provider and shared by every instance unless
 * InitializeFactories replaces them.
 */
namespace SolutionEngine.SolutionEngine
{
    using System;
    using System.ComponentModel.Composition.Hosting;
    using System.Linq;
    using Ixvoto.Math;
    using Ixvoto.Utilities;
    using Ixvoto.Utilities.DependencyContainer;
    using Ixvoto.Utilities.Logging;
    using SimCentral.Server.Solver.Interfaces;
    using global::SolutionEngine.Solvers;
    using static Ixvoto.Utilities.Logging.LogId;    

    public class SolverFactory : ISolverFactorySettings
    {
        private static ILinearSolverFactory[] factories;
        private static IThermoDiagramLinearSolverFactory thermoDiagramLinearSolverFactory;
        /// <summary>
        /// Resolved on first use and cached; a null result is not cached, so the next read asks the
        /// service provider again.
        /// </summary>
        public static IThermoDiagramLinearSolverFactory ThermoDiagramLinearSolverFactory => SolverFactory.thermoDiagramLinearSolverFactory ??
                (SolverFactory.thermoDiagramLinearSolverFactory = ServiceProvider.Instance.GetService<IThermoDiagramLinearSolverFactory>());

        /// <summary>
        /// Exported factories are sorted ascending by Priority, so the lowest value is tried first
        /// by RecommendAndCreateLinearSolver.
        /// </summary>
        private static ILinearSolverFactory[] Factories => SolverFactory.factories ??
                (SolverFactory.factories =
                    ServiceProvider.Instance
                        .GetService<CompositionContainer>()
                        .GetExportedValues<ILinearSolverFactory>()
                        .OrderBy(a => a.Priority)
                        .ToArray());

        /// <summary>
        /// Replaces the lazily resolved list; the thermo-diagram factory becomes the first given
        /// factory implementing that interface, or null, in which case the property above falls
        /// back to the service provider.
        /// </summary>
        internal static void InitializeFactories(params ILinearSolverFactory[] relatedFactories)
        {
            SolverFactory.factories = relatedFactories;
            SolverFactory.thermoDiagramLinearSolverFactory =
                SolverFactory.factories.OfType<IThermoDiagramLinearSolverFactory>().FirstOrDefault();
        }

        public SolverFactory()
        {
            LinearAlgebraType = SparseLinearSolverOption.Crout;
            DropTinyJacobianValues = 0.0;
        }

        public SparseLinearSolverOption LinearAlgebraType { get; set; }

        public double DropTinyJacobianValues { get; set; }

        public void UpdateDropTinyOption(IModelNameTable nameTable, bool isDiagnosticOptionAdded)
        {
            // Without diagnostics the option resets to 0.0; with diagnostics but a null table the
            // current value is kept.
            if (!isDiagnosticOptionAdded)
            {
                this.DropTinyJacobianValues = 0.0;
                return;
            }
            if (nameTable != null)
            {
                this.DropTinyJacobianValues = nameTable.GetSolverDiagnosticAttributeDouble("DropTinyJacobianValues");
            }
        }

        public void UpdateLinearSolverOption(IModelNameTable nameTable, bool isDiagnosticOptionAdded)
        {
            if (!isDiagnosticOptionAdded)
            {
                this.LinearAlgebraType = SparseLinearSolverOption.Crout;
                return;
            }

            if (nameTable != null)
            {
                // 1 selects Eigen, 2 selects Mkl, and any other number falls back to Crout; a null
                // table keeps the current choice.
                switch (nameTable.GetSolverDiagnosticAttributeInt("SparseLinearSolver"))
                {
                    case 1:
                    {
                        this.LinearAlgebraType = SparseLinearSolverOption.Eigen;
                        break;
                    }

                    case 2:
                    {
                        this.LinearAlgebraType = SparseLinearSolverOption.Mkl;
                        break;
                    }

                    default:
                    {
                        this.LinearAlgebraType = SparseLinearSolverOption.Crout;
                        break;
                    }
                }
            }
        }

        private ISolver MakeTearSolver(IModelBlock modelBlock, IEquationSystem eqnSystem, ISolutionLog logger, bool isDiagnosticOptionAdded, int timeIndex, IAnalyzable analyzable)
        {
            // An empty solvable set yields no tear solver, and RecommendAndCreateSolver returns
            // this null to its caller.
            if (modelBlock.AnalyzerResults.Solvable.Count == 0)
            {
                return null;
            }

            SystemSolver subSystemSolver = new SystemSolver(modelBlock.AnalyzerResults.Solvable, logger, this, isDiagnosticOptionAdded, analyzable);
            // The inner RecommendAndCreateSolver call would otherwise take the torn branch again
            // for the same block; clearing the static flag around it stops that recursion, and it
            // is set back to true because this method is reached only while it is true.
            SimSciMath.UsingTornSolver = false;
            ISolver torn = this.RecommendAndCreateSolver(modelBlock, logger, isDiagnosticOptionAdded, timeIndex, analyzable);
            SimSciMath.UsingTornSolver = true;
            AssertUtilities.IsNotNull(torn);

            return new TearSolver(modelBlock, eqnSystem, subSystemSolver, torn);
        }

        #region Solver selection
        public ISolver RecommendAndCreateSolver(IModelBlock modelBlock, ISolutionLog logger, bool isDiagnosticOptionAdded,
                                                int timeIndex, IAnalyzable analyzable)
        {
            using (LogUtilities.DiagSolver.RunStopwatch(BeginCreateSolver))
            {
                IEquationSystem equationSystem;
                using (LogUtilities.DiagSolver.RunStopwatch(GetEquationSystem))
                {
                    // Both branches get the system the same way; the single-equation case is only
                    // timed under its own stopwatch.
                    if (modelBlock.EquationCount == 1)
                    {
                        using (LogUtilities.DiagSolver.RunStopwatch(UnMapEquationSystem))
                        {
                            equationSystem = modelBlock.GetEquationSystem();
                        }
                    }
                    else
                    {
                        equationSystem = modelBlock.GetEquationSystem();
                    }
                }

                // Order of checks matters: closed form wins even for a torn block, and the torn
                // check precedes the size check, so a torn block of size one still goes to the
                // tear solver while the flag is set.
                if (modelBlock.SolvabilityClassification == SolvabilityClassification.ClosedForm)
                {
                    return new ClosedFormSolver(equationSystem, modelBlock.SolverStats);
                }

                if (equationSystem.IsBlockTorn() && SimSciMath.UsingTornSolver)
                {
                    return this.MakeTearSolver(modelBlock, equationSystem, logger, isDiagnosticOptionAdded, timeIndex, analyzable);
                }

                if (equationSystem.Size == 1)
                {
                    using (LogUtilities.DiagSolver.RunStopwatch(Create1X1Solver))
                    {
                        return new Solver1X1(equationSystem, modelBlock.SolverStats.IterationHistory);
                    }
                }

                using (LogUtilities.DiagSolver.RunStopwatch(CreateNonlinearSolver))
                {
                    // May be null when no factory accepts the system; EquationSolver receives it
                    // as is.
                    ILinearSolver linearSolver = this.RecommendAndCreateLinearSolver(equationSystem);
                    return new EquationSolver(equationSystem, linearSolver, modelBlock.SolverStats);
                }
            }
        }

        internal ILinearSolver RecommendAndCreateLinearSolver(IEquationSystem equationSystem)
        {
            // Lazy builds the sparse matrix at most once and only if some factory asks for it, so
            // factories that decline without it skip that work.
            Lazy<SparseMatrix> sparseStructureLazy = new Lazy<SparseMatrix>(equationSystem.GetSparseMatrix);
            foreach (ILinearSolverFactory factory in SolverFactory.Factories)
            {
                ILinearSolver linearSolver = factory.CreateLinearSolver(this, equationSystem, sparseStructureLazy);
                if (linearSolver != null)
                {
                    return linearSolver;
                }
            }

            return null;
        }
        #endregion
    }
}
