using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Utilities;

namespace Ixvoto.Math.ParseTreeVisitors
{
    /// <summary>
    /// Class ExpressionTools.
    /// </summary>
    public static class ExpressionTools
    {
        /// <summary>
        /// The 0 node
        /// </summary>
        private static readonly ConstantExpression Node0 = Expression.Constant(0.0, typeof(double));

        /// <summary>
        /// The 1 node
        /// </summary>
        private static readonly ConstantExpression Node1 = Expression.Constant(1.0, typeof(double));

        /// <summary>
        /// The -1 node
        /// </summary>
        private static readonly ConstantExpression NodeNegative1 = Expression.Constant(-1.0, typeof(double));

        /// <summary>
        /// The 2 node
        /// </summary>
        private static readonly ConstantExpression Node2 = Expression.Constant(2.0, typeof(double));

        /// <summary>
        /// The maximum node
        /// </summary>
        private static readonly ConstantExpression NodeMax = Expression.Constant(double.MaxValue, typeof(double));

        /// <summary>
        /// Gets the one node.
        /// </summary>
        /// <value>The one node.</value>
        public static ConstantExpression OneNode => Node1;

        /// <summary>
        /// Gets the negative one node.
        /// </summary>
        /// <value>The negative one node.</value>
        public static ConstantExpression NegativeOneNode => NodeNegative1;

        /// <summary>
        /// Gets the two node.
        /// </summary>
        /// <value>The two node.</value>
        public static ConstantExpression TwoNode => Node2;

        /// <summary>
        /// Gets the zero node.
        /// </summary>
        /// <value>The zero node.</value>
        public static ConstantExpression ZeroNode => Node0;

        /// <summary>
        /// Gets the not tear node.
        /// </summary>
        /// <value>The not tear node.</value>
        public static ConstantExpression NotTearNode => NodeMax;

        /// <summary>
        /// Sums the specified arguments.
        /// </summary>
        /// <param name="argumentsEnum">The arguments enum.</param>
        /// <returns>Expression.</returns>
        /// <exception cref="System.MissingMethodException">
        /// The Sum method was not found.
        /// </exception>
        public static Expression Sum(IEnumerable<Expression> argumentsEnum)
        {
            argumentsEnum.ThrowIfNullArgument(nameof(argumentsEnum), nameof(Sum));

            // The arguments are materialized once so that the count and the folding loop do not
            // enumerate the source twice.
            List<Expression> arguments = argumentsEnum.ToList();
            int count = arguments.Count;

            if (count == 0)
            {
                return Node0;
            }

            if (count == 1)
            {
                // A single argument is returned as is, even when it is a constant.
                return arguments.First();
            }

            double value = 0;
            bool found = false;
            List<Expression> notConstant = new List<Expression>();
            foreach (Expression exp in arguments)
            {
                if (exp.IsConstantDoubleNode(out double val))
                {
                    value += val;
                    found = true;
                }
                else
                {
                    notConstant.Add(exp);
                }
            }

            // Constants are folded into one trailing constant, and a zero sum is dropped. For
            // example, [x, 2, -2] becomes just x, and [2, 3] becomes 0.
            if (found && value != 0.0)
            {
                notConstant.Add(Expression.Constant(value, typeof(double)));
            }

            // This is reached only when every constant summed to zero, so the result is the
            // literal 0.
            if (notConstant.Count == 0)
            {
                return Node0;
            }

            if (notConstant.Count == 1)
            {
                return notConstant.First();
            }

            // The lookup is repeated as a null check because the cached MethodInfo can be null if
            // the reflection lookup failed.
            MethodInfo sumMethod = SimSciMath.SumEnumerableDouble;
            if (sumMethod == null)
            {
                throw new MissingMethodException("Method Sum({0}) was not found in the Enumerable library".FormatWith(typeof(double[])));
            }

            NewArrayExpression newArrayExpression = Expression.NewArrayInit(typeof(double), notConstant);
            return Expression.Call(sumMethod, newArrayExpression);
        }

        /// <summary>
        /// Adds the specified left.
        /// </summary>
        /// <param name="left">The left.</param>
        /// <param name="right">The right.</param>
        /// <returns>Expression.</returns>
        public static Expression Add(Expression left, Expression right)
        {
            left.ThrowIfNullArgument(nameof(left), nameof(Add));
            right.ThrowIfNullArgument(nameof(right), nameof(Add));

            bool isLeftNode = left.IsConstantDoubleNode(out double leftValue);
            bool isRightNode = right.IsConstantDoubleNode(out double rightValue);

            if (isLeftNode && isRightNode)
            {
                return Expression.Constant(leftValue + rightValue, typeof(double));
            }

            // IsConstantDoubleNode reports +Infinity for non-constants, so these zero tests are
            // true only for actual constant 0 nodes.
            if (leftValue == 0)
            {
                return right;
            }

            if (rightValue == 0)
            {
                return left;
            }

            // This is reference equality on nodes: structurally equal but separate trees are not
            // merged into 2*x.
            if (right == left)
            {
                return Multiply(Node2, left);
            }

            // When present, a constant operand is placed first, so the output has the form c + x.
            return isRightNode ? Expression.Add(right, left) : Expression.Add(left, right);
        }

        /// <summary>
        /// Returns a value indicating whether the given expression contains a reference to the specified variable.
        /// </summary>
        /// <param name="exp">Expression to be analyzed.</param>
        /// <param name="variableName">Name of the variable.</param>
        /// <returns>True if the expression contains a reference to the variable; otherwise, false.</returns>
        public static bool ContainsVariable(this Expression exp, string variableName)
        {
            ContainsVariableVisitor visitor = new ContainsVariableVisitor();
            return visitor.ContainsVariable(exp, variableName);
        }

        /// <summary>
        /// Returns a value indicating whether the given expression contains a reference to the specified variable.
        /// </summary>
        /// <param name="exp">Expression to be analyzed.</param>
        /// <param name="variableName">Name of the variable.</param>
        /// <param name="variableMap">The variable map.</param>
        /// <returns>True if the expression contains a reference to the variable; otherwise, false.</returns>
        public static bool ContainsVariable(this Expression exp, string variableName, Dictionary<int, string> variableMap)
        {
            ContainsVariableVisitor visitor = new ContainsVariableVisitor();
            return visitor.ContainsVariable(exp, variableName, variableMap);
        }

        /// <summary>
        /// Returns a value indicating whether the given expression contains a reference to the specified index.
        /// </summary>
        /// <param name="exp">Expression to be analyzed.</param>
        /// <param name="index">The index.</param>
        /// <returns>Always true.</returns>
        public static bool ContainsIndex(this Expression exp, int index)
        {
            // This always returns true, whatever the expression or index.
            return true;
        }

        /// <summary>
        /// Divides the specified numerator.
        /// </summary>
        /// <param name="numerator">The numerator.</param>
        /// <param name="denominator">The denominator.</param>
        /// <returns>System.Linq.Expressions.Expression.</returns>
        /// <exception cref="System.DivideByZeroException">Divide by zero.</exception>
        /// <exception cref="Exception">Divide method not found in SimSciMath.</exception>
        public static Expression Divide(Expression numerator, Expression denominator)
        {
            numerator.ThrowIfNullArgument(nameof(numerator), nameof(Divide));
            denominator.ThrowIfNullArgument(nameof(denominator), nameof(Divide));

            bool isNumeratorNode = numerator.IsConstantDoubleNode(out double numeratorValue);
            bool isDenominatorNode = denominator.IsConstantDoubleNode(out double denominatorValue);

            // Two constants are folded through SimSciMath.Divide, so a constant zero denominator
            // follows that method's rules instead of the exception below.
            if (isNumeratorNode && isDenominatorNode)
            {
                return Expression.Constant(SimSciMath.Divide(numeratorValue, denominatorValue), typeof(double));
            }

            // A constant zero denominator with a non-constant numerator is rejected when the tree
            // is built.
            if (isDenominatorNode && denominatorValue == 0)
            {
                throw new DivideByZeroException("Divide by Zero");
            }

            // 0/x folds to 0 without any guard on x being zero.
            if (isNumeratorNode && numeratorValue == 0)
            {
                return Node0;
            }

            if (isDenominatorNode && denominatorValue == 1)
            {
                return numerator;
            }

            // The overload is chosen from the operand types, so non-double operands need a
            // matching SimSciMath.Divide or this throws.
            MethodInfo divideMethod = typeof(SimSciMath).GetMethod("Divide", new[] { numerator.Type, denominator.Type });
            if (divideMethod == null)
            {
                throw new Exception("Divide method not found in SimSciMath");
            }

            return Expression.Call(divideMethod, numerator, denominator);
        }

        /// <summary>
        /// Returns a value indicating whether the specified expression is a node and if so, its value.
        /// </summary>
        /// <param name="exp">The specified expression.</param>
        /// <param name="value">The value returned if this is a node.</param>
        /// <returns>True if the specified expression is a node; otherwise, false.</returns>
        public static bool IsConstantDoubleNode(this Expression exp, out double value)
        {
            if (exp != null)
            {
                if (exp.NodeType == ExpressionType.Constant && exp.Type == typeof(double))
                {
                    ConstantExpression node = (ConstantExpression)exp;
                    value = (double)node.Value;
                    return true;
                }
            }

            // A non-constant reports +Infinity rather than 0, so callers comparing the value with
            // 0, 1 or -1 do not match non-constants.
            value = double.PositiveInfinity;
            return false;
        }

        /// <summary>
        /// Returns a value indicating whether the specified expression is a double node.
        /// </summary>
        /// <param name="exp">The specified expression.</param>
        /// <returns>True if the specified expression is a node; otherwise, false.</returns>
        public static bool IsDoubleFunctionNode(this Expression exp)
        {
            if (exp == null)
            {
                return false;
            }

            if (exp.NodeType == ExpressionType.Negate && exp.Type == typeof(double))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Multiplies the specified left.
        /// </summary>
        /// <param name="left">The left.</param>
        /// <param name="right">The right.</param>
        /// <returns>Expression.</returns>
        /// <remarks>
        /// Multiplication by 1 is simplified.
        /// </remarks>
        public static Expression Multiply(Expression left, Expression right)
        {
            left.ThrowIfNullArgument(nameof(left), nameof(Multiply));
            right.ThrowIfNullArgument(nameof(right), nameof(Multiply));

            bool isLeftNode = left.IsConstantDoubleNode(out double leftValue);
            bool isRightNode = right.IsConstantDoubleNode(out double rightValue);

            if (isLeftNode && isRightNode)
            {
                return Expression.Constant(leftValue * rightValue, typeof(double));
            }

            // 0*x folds to 0 even if x could be infinite or NaN at run time.
            if (leftValue == 0 || rightValue == 0)
            {
                return Node0;
            }

            if (leftValue == 1)
            {
                return right;
            }

            if (rightValue == 1)
            {
                return left;
            }

            if (leftValue == -1)
            {
                return Expression.Negate(right);
            }

            if (rightValue == -1)
            {
                return Expression.Negate(left);
            }

            // When present, a constant operand is placed first, so the output has the form c * x.
            return isRightNode ? Expression.Multiply(right, left) : Expression.Multiply(left, right);
        }

        /// <summary>
        /// Simplifies the specified exp.
        /// </summary>
        /// <param name="exp">The expression to be simplified.</param>
        /// <returns>The simplified expression.</returns>
        /// <remarks>
        /// The expression is returned unchanged.
        /// </remarks>
        public static Expression Simplify(this Expression exp)
        {
            return exp;
        }

        /// <summary>
        /// Subtracts the specified left.
        /// </summary>
        /// <param name="left">The left.</param>
        /// <param name="right">The right.</param>
        /// <returns>Expression.</returns>
        /// <remarks>
        /// Subtraction by 0 is simplified.
        /// </remarks>
        public static Expression Subtract(Expression left, Expression right)
        {
            left.ThrowIfNullArgument(nameof(left), nameof(Subtract));
            right.ThrowIfNullArgument(nameof(right), nameof(Subtract));

            bool isLeftNode = left.IsConstantDoubleNode(out double leftValue);
            bool isRightNode = right.IsConstantDoubleNode(out double rightValue);

            if (isLeftNode && isRightNode)
            {
                return Expression.Constant(leftValue - rightValue, typeof(double));
            }

            // The same node on both sides gives 0; this is a reference check, so equal subtrees
            // built separately are not folded.
            if (left == right)
            {
                return Node0;
            }

            if (rightValue == 0)
            {
                return left;
            }

            // A constant zero on the left turns 0 - x into -x; the !isRightNode check is redundant
            // here, since two constants were already folded above.
            if (leftValue == 0 && !isRightNode)
            {
                return Expression.Negate(right);
            }

            return Expression.Subtract(left, right);
        }

        /// <summary>
        /// Gets a sign node from the specified argument.
        /// </summary>
        /// <param name="arg">The argument.</param>
        /// <returns>Expression.</returns>
        public static Expression Sign(Expression arg)
        {
            arg.ThrowIfNullArgument(nameof(arg), nameof(Sign));
            return Expression.Call(typeof(SimSciMath).GetMethod("Sign", new[] { arg.Type }), arg);
        }

        /// <summary>
        /// Gets a natural log node from the specified argument.
        /// </summary>
        /// <param name="arg">The argument.</param>
        /// <returns>Expression.</returns>
        public static Expression Ln(Expression arg)
        {
            arg.ThrowIfNullArgument(nameof(arg), nameof(Ln));

            // If this is a ConstantNode and the value is greater than 0, return the value of the natural log.
            if (arg.IsConstantDoubleNode(out double value) && value > 0)
            {
                return Expression.Constant(SimSciMath.Ln(value));
            }

            return Expression.Call(typeof(SimSciMath).GetMethod("Ln", new[] { arg.Type }), arg);
        }

        /// <summary>
        /// Gets a power node from the specified arguments.
        /// </summary>
        /// <param name="arg">The argument.</param>
        /// <param name="exponent">The exponent.</param>
        /// <returns>Expression.</returns>
        public static Expression Power(Expression arg, Expression exponent)
        {
            arg.ThrowIfNullArgument(nameof(arg), nameof(Power));
            exponent.ThrowIfNullArgument(nameof(exponent), nameof(Power));

            bool isNodeExponent = exponent.IsConstantDoubleNode(out double valueExponent);
            bool isNodeBase = arg.IsConstantDoubleNode(out double value);

            // x^0 becomes 1 even when x is zero, and this is checked before folding a constant
            // base.
            if (isNodeExponent)
            {
                if (valueExponent == 0)
                {
                    return OneNode;
                }

                if (valueExponent == 1)
                {
                    return arg;
                }

                if (isNodeBase)
                {
                    return Expression.Constant(SimSciMath.Pow(value, valueExponent));
                }
            }

            return Expression.Call(typeof(SimSciMath).GetMethod("Pow", new[] { arg.Type, exponent.Type }), arg, exponent);
        }

        /// <summary>
        /// Gets a square root node from the specified argument.
        /// </summary>
        /// <param name="arg">The argument.</param>
        /// <returns>Expression.</returns>
        public static Expression Sqrt(Expression arg)
        {
            arg.ThrowIfNullArgument(nameof(arg), nameof(Sqrt));

            if (arg.IsConstantDoubleNode(out double value))
            {
                if (value == 0)
                {
                    return ZeroNode;
                }

                if (value == 1)
                {
                    return OneNode;
                }

                // Negative constants are not folded; they fall through to the runtime call to
                // SimSciMath.Sqrt.
                if (value > 0)
                {
                    return Expression.Constant(System.Math.Sqrt(value));
                }
            }

            return Expression.Call(typeof(SimSciMath).GetMethod("Sqrt", new[] { arg.Type }), arg);
        }

        /// <summary>
        /// Returns the absolute value of the specified argument.
        /// </summary>
        /// <param name="arg">The argument.</param>
        /// <returns>System.Linq.Expressions.Expression.</returns>
        public static Expression Abs(Expression arg)
        {
            // Abs has no null guard, so a null argument throws when the method lookup reads
            // arg.Type.
            if (arg.IsConstantDoubleNode(out double value))
            {
                return Expression.Constant(System.Math.Abs(value), typeof(double));
            }

            return Expression.Call(typeof(SimSciMath).GetMethod("Abs", new[] { arg.Type }), arg);
        }

        /// <summary>
        /// Gets the sin from the specified argument.
        /// </summary>
        /// <param name="arg">The argument.</param>
        /// <returns>System.Linq.Expressions.Expression.</returns>
        public static Expression Sin(Expression arg)
        {
            return Expression.Call(typeof(SimSciMath).GetMethod("Sin", new[] { arg.Type }), arg);
        }

        /// <summary>
        /// Gets the cos from the specified argument.
        /// </summary>
        /// <param name="arg">The argument.</param>
        /// <returns>System.Linq.Expressions.Expression.</returns>
        public static Expression Cos(Expression arg)
        {
            return Expression.Call(typeof(SimSciMath).GetMethod("Cos", new[] { arg.Type }), arg);
        }

        /// <summary>
        /// Gets the tan from the specified argument.
        /// </summary>
        /// <param name="arg">The argument.</param>
        /// <returns>System.Linq.Expressions.Expression.</returns>
        public static Expression Tan(Expression arg)
        {
            return Expression.Call(typeof(SimSciMath).GetMethod("Tan", new[] { arg.Type }), arg);
        }
    }
}
