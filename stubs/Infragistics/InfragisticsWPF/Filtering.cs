// Stand-in for Infragistics WPF's record filtering contracts (InfragisticsWPF, commercial, not
// served here): the comparison operators and the evaluator a column's filter condition may use. The
// stand-in's grids do not filter records, so nothing here calls an evaluator.
namespace Infragistics.Windows.Controls
{
    public enum ComparisonOperator
    {
        Equals,
        NotEquals,
        LessThan,
        LessThanOrEqualTo,
        GreaterThan,
        GreaterThanOrEqualTo,
        Contains,
        DoesNotContain,
        StartsWith,
        EndsWith
    }

    /// <summary>What a filter condition is evaluated against (the value's culture).</summary>
    public class ConditionEvaluationContext
    {
        public System.Globalization.CultureInfo Culture { get; set; } = System.Globalization.CultureInfo.CurrentCulture;
    }

    public interface IFilterEvaluator
    {
        bool? Evaluate(ComparisonOperator comparisonOperator, ref object lhs, ref object rhs, ConditionEvaluationContext context);
    }
}
