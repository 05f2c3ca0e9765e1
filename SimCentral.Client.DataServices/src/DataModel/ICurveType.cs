/*
 * Declares a curve type as a graphical container holding collections of independent, dependent and
 * parametric variables, curve sets and curve tables. A companion interface holds per-variable
 * display options. The three add methods are asynchronous and each returns a bool task. Scaled is
 * a settable flag, while IsError is read-only.
 */
using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.DataServices.DataModel
{
    public interface ICurveType : IGraphicalContainer
    {
        bool Scaled { get; set; }

        SimObjectCollection<CurveTypeVariable> IndependentVariables { get; }

        SimObjectCollection<CurveTypeVariable> DependentVariables { get; }

        SimObjectCollection<CurveTypeVariable> ParametricVariables { get; }

        SimObjectCollection<CurveTypeCurveSet> CurveSets { get; }

        SimObjectCollection<CurveTypeTable> CurveTables { get; }

        System.Threading.Tasks.Task<bool> AddDependentVariable();

        System.Threading.Tasks.Task<bool> AddParametricVariable();

        System.Threading.Tasks.Task<bool> AddCurveSet();

        bool IsError { get; }
    }

    public interface ICurveTypeVariable
    {
        /// <summary>
        /// Takes one of the InterpolationTypes values, Spline or Linear.
        /// </summary>
        InterpolationTypes InterpolationType { get; set; }

        bool CommonImage { get; set; }

        bool ShowCurveSet { get; set; }
    }
}
