using System.Collections.Generic;

namespace Ixvoto.Math.Interpolation
{
    /// <summary>
    /// A curve y(x) built from points, evaluated with its slope.
    /// </summary>
    public interface IInterpolator
    {
        EvaluationErrorCodes Evaluate(double xValue, out double yValue, out double derivative);

        StructuralErrorCodes GetStructuralError(out int pointWithError);

        /// <summary>
        /// The independent and the dependent variable's names.
        /// </summary>
        string[] GetVariableNames();

        /// <summary>
        /// Each input point with the slope of the curve's normal there.
        /// </summary>
        IReadOnlyList<(double X, double Y, double M)> NormalVector { get; }
    }

    /// <summary>
    /// Faults in the input points, found when the interpolator is built.
    /// </summary>
    public enum StructuralErrorCodes
    {
        NoError,
        TooFewInputPoints,
        XValuesNotMonotonicIncreasing
    }

    public enum EvaluationErrorCodes
    {
        NoError,
        StructuralError,
        XValueOutOfRange,
        YValueOutOfRange
    }
}
