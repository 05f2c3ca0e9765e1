/*
 * Gives grid filters their comparisons for parameter values. A read-only map links each supported
 * comparison operator to a private method, and Evaluate looks the operator up and calls that
 * method with both operands. Equality compares numerically when both sides parse as doubles, and
 * otherwise does a case-insensitive substring match in the current culture. The ordering operators
 * hold only when both sides parse as numbers, and operators with no mapped method evaluate to
 * false.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using Infragistics.Windows.Controls;

namespace SimCentral.Client.View.PropertyInspector
{
    public class ParameterValueComparer : IFilterEvaluator
    {
        /// <summary>
        /// Filled once in the constructor and read-only afterwards, so exactly five operators are
        /// handled.
        /// </summary>
        private readonly ReadOnlyDictionary<ComparisonOperator, Func<object, object, bool>> operatorToMethodMapping;

        /// <summary>
        /// Sets up data map for comparison functions
        /// </summary>
        public ParameterValueComparer()
        {
            this.operatorToMethodMapping
                = new ReadOnlyDictionary<ComparisonOperator, Func<object, object, bool>>(
                    new System.Collections.Generic.Dictionary<ComparisonOperator, Func<object, object, bool>>
                    {
                        {
                            ComparisonOperator.Equals,
                            this.EqualOperators
                        },
                        {
                            ComparisonOperator.LessThan,
                            this.LessThan
                        },
                        {
                            ComparisonOperator.LessThanOrEqualTo,
                            this.LessThanOrEqualTo
                        },
                        {
                            ComparisonOperator.GreaterThan,
                            this.GreaterThan
                        },
                        {
                            ComparisonOperator.GreaterThanOrEqualTo,
                            this.GreaterThanOrEqualTo
                        }

                    });
        }

        /// <summary>
        /// Base interface method that will allow for custom comparisons
        /// </summary>
        /// <param name="comparisonOperator">operator we need to check with</param>
        /// <param name="lhs">lhs for comparison</param>
        /// <param name="rhs">rhs for comparison</param>
        /// <param name="context">context for comparison</param>
        /// <returns>Returns true if the parameter value matches</returns>
        public bool? Evaluate(ComparisonOperator comparisonOperator, ref object lhs, ref object rhs, ConditionEvaluationContext context)
        {
            Func<object, object, bool> func;
            if (this.operatorToMethodMapping.TryGetValue(comparisonOperator, out func))
            {
                return func(lhs, rhs);
            }
            // An operator missing from the map yields false rather than null.
            return false;
        }

        private bool EqualOperators(object left, object right)
        {
            if (left == null || right == null)
            {
                // Two nulls count as equal, and a null against any value counts as unequal.
                return left == right;
            }

            var leftString = left.ToString();
            var rightString = right.ToString();

            // Both strings must parse under the current culture for the numeric path, so "1.50"
            // and "1.5" both become 1.5 and compare equal.
            if (double.TryParse(leftString, out var leftAsDouble)
                && double.TryParse(rightString, out var rightAsDouble)
            )
            {
                return leftAsDouble.Equals(rightAsDouble);
            }

            // Matches when the right text occurs anywhere in the left text, ignoring case, so
            // "Pressure" equals "press" because IndexOf returns 0.
            return CultureInfo.CurrentCulture.CompareInfo.IndexOf(leftString, rightString, CompareOptions.IgnoreCase) >= 0;
        }

        private bool LessThan(object left, object right)
        {
            if (left == null || right == null)
            {
                // A null on either side never satisfies a strict comparison, even when both sides
                // are null.
                return false;
            }

            var leftString = left.ToString();
            var rightString = right.ToString();

            // There is no string-ordering fallback, so "abc" < "abd" is false, while "2" < "10" is
            // true because both parse as numbers.
            return double.TryParse(leftString, out var leftAsDouble)
                && double.TryParse(rightString, out var rightAsDouble)
                && leftAsDouble < rightAsDouble;
        }

        private bool LessThanOrEqualTo(object left, object right)
        {
            if (left == null || right == null)
            {
                // As in EqualOperators, two nulls satisfy the equality part of this operator and
                // give true.
                return left == right;
            }

            var leftString = left.ToString();
            var rightString = right.ToString();

            return double.TryParse(leftString, out var leftAsDouble)
                && double.TryParse(rightString, out var rightAsDouble)
                && leftAsDouble <= rightAsDouble;
        }

        private bool GreaterThan(object left, object right)
        {
            if (left == null || right == null)
            {
                // A null on either side never satisfies a strict comparison, even when both sides
                // are null.
                return false;
            }

            var leftString = left.ToString();
            var rightString = right.ToString();

            // Unparsable text on either side gives false, so "12" > "9" is true numerically, but
            // "b" > "a" is false.
            return double.TryParse(leftString, out var leftAsDouble)
                && double.TryParse(rightString, out var rightAsDouble)
                && leftAsDouble > rightAsDouble;
        }

        private bool GreaterThanOrEqualTo(object left, object right)
        {
            if (left == null || right == null)
            {
                // Two nulls give true, while a null against a value gives false.
                return left == right;
            }

            var leftString = left.ToString();
            var rightString = right.ToString();

            // "3.0" >= "3" is true, because both sides parse to the same double.
            return double.TryParse(leftString, out var leftAsDouble)
                && double.TryParse(rightString, out var rightAsDouble)
                && leftAsDouble >= rightAsDouble;
        }
    }
}
