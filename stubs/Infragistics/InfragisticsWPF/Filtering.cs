// Stand-in for Infragistics WPF's record filtering contracts (InfragisticsWPF, commercial, not
// served here): the comparison operators, a condition comparing a value with an operand (equality
// and ordering as values, the text operators as ordinal-ignore-case text), a group of conditions
// joined by And or Or (an empty group passes everything), and the evaluator a column's filter
// condition may use (nothing here calls an evaluator).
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

    public enum LogicalOperator
    {
        And,
        Or
    }

    public interface ICondition
    {
        bool IsMatch(object value, ConditionEvaluationContext context);
    }

    public class ComparisonCondition : ICondition
    {
        public ComparisonCondition(ComparisonOperator comparisonOperator, object value)
        {
            Operator = comparisonOperator;
            Value = value;
        }

        public ComparisonOperator Operator { get; set; }

        public object Value { get; set; }

        public bool IsMatch(object value, ConditionEvaluationContext context)
        {
            string text = System.Convert.ToString(value, context.Culture) ?? string.Empty, operand = System.Convert.ToString(Value, context.Culture) ?? string.Empty;
            int order = value is System.IComparable comparable && Value != null && value.GetType() == Value.GetType()
                ? comparable.CompareTo(Value) : string.Compare(text, operand, System.StringComparison.OrdinalIgnoreCase);
            switch (Operator)
            {
                case ComparisonOperator.Equals: return order == 0;
                case ComparisonOperator.NotEquals: return order != 0;
                case ComparisonOperator.LessThan: return order < 0;
                case ComparisonOperator.LessThanOrEqualTo: return order <= 0;
                case ComparisonOperator.GreaterThan: return order > 0;
                case ComparisonOperator.GreaterThanOrEqualTo: return order >= 0;
                case ComparisonOperator.Contains: return text.IndexOf(operand, System.StringComparison.OrdinalIgnoreCase) >= 0;
                case ComparisonOperator.DoesNotContain: return text.IndexOf(operand, System.StringComparison.OrdinalIgnoreCase) < 0;
                case ComparisonOperator.StartsWith: return text.StartsWith(operand, System.StringComparison.OrdinalIgnoreCase);
                default: return text.EndsWith(operand, System.StringComparison.OrdinalIgnoreCase);
            }
        }
    }

    public class ConditionGroup : System.Collections.ObjectModel.ObservableCollection<ICondition>, ICondition
    {
        public LogicalOperator LogicalOperator { get; set; }

        public bool IsMatch(object value, ConditionEvaluationContext context) => Count == 0
            || (LogicalOperator == LogicalOperator.Or ? System.Linq.Enumerable.Any(this, c => c.IsMatch(value, context)) : System.Linq.Enumerable.All(this, c => c.IsMatch(value, context)));
    }
}
