/*
 * Builds a new LINQ expression tree that is the derivative of a given tree with respect to one
 * named variable, by overriding ExpressionVisitor so that each node kind returns its derivative
 * instead of a copy of itself. The variable can appear as a parameter matched by name, as an array
 * element whose constant index maps to a name through VariableMaps, or as a GetValue call whose
 * first argument is a constant name. Binary nodes use the sum, difference and product rules, and
 * method calls use chain-rule formulas for the library's functions; Visit is re-entered
 * recursively for each inner argument. Where the right branch depends on run-time values (min,
 * max, flow square root, select, tear), the result contains Condition or Loop nodes that pick the
 * branch when the tree runs. Zero derivatives are recognised by reference identity with the shared
 * ExpressionTools.ZeroNode, and operators or calls without a rule throw ArgumentException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Utilities;
using ZaldeLinMath = Ixvoto.Math.SimSciMath;
using MathExpression = System.Linq.Expressions.Expression;

namespace Ixvoto.Math.ParseTreeVisitors
{
    /// <summary>
    /// Creates derivative expression tree for a specified variable.
    /// </summary>
    public class DerivativeExpressionVisitor : ExpressionVisitor
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DerivativeExpressionVisitor"/> class.
        /// </summary>
        public DerivativeExpressionVisitor()
        {
            // This constructor leaves VariableMaps unset (null), so the array-index path in
            // ContainsVariable, which indexes the map, cannot be used with an instance built here.
            VarToDifferentiate = string.Empty;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DerivativeExpressionVisitor"/> class.
        /// </summary>
        /// <param name="varName">
        /// The name of the variable to differentiate.
        /// </param> 
        /// <param name="variableMaps">
        /// The variable maps.
        /// </param> 
        public DerivativeExpressionVisitor(string varName, Dictionary<int, string> variableMaps)
        {
            // Both values stay fixed for the visitor's lifetime; every recursive call compares
            // names against VarToDifferentiate, and VariableMaps turns the constant index of an
            // array access into the name it is compared with.
            VarToDifferentiate = varName;
            VariableMaps = variableMaps;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the variable to differentiate.
        /// </summary>
        private string VarToDifferentiate { get; }

        /// <summary>
        /// Gets the variable indices and variable names.
        /// </summary>
        private Dictionary<int, string> VariableMaps { get; }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Visit the specified expression.
        /// </summary>
        /// <param name="node">
        /// The node to visit.
        /// </param>
        /// <returns>
        /// A <see cref="MathExpression"/>.
        /// </returns>
        public override MathExpression Visit(MathExpression node)
        {
            // Nothing to do, nothing to derive
            if (node == null)
            {
                return null;
            }

            // For array indices, we just visit the left, and right should
            // contain the index number as a Constant
            if (node.NodeType == ExpressionType.ArrayIndex)
            {
                // ArrayIndex is a BinaryExpression, so without this check base.Visit would route
                // it to VisitBinary, whose switch has no ArrayIndex case; intercepting it here
                // also means the array operand is never visited.
                return VisitIndex((BinaryExpression)node);
            }

            // The base dispatcher calls back into the overrides below for binary, constant,
            // parameter and method-call nodes.
            return base.Visit(node);
        }

        /// <summary>
        /// Visits the binary.
        /// </summary>
        /// <param name="node">
        /// The node.
        /// </param>
        /// <returns>
        /// A <see cref="MathExpression"/>.
        /// </returns>
        /// <exception cref="ArgumentException">
        /// The derivative logic for this operator has not been implemented
        /// </exception>
        protected override MathExpression VisitBinary(BinaryExpression node)
        {
            node.ThrowIfNullArgument(nameof(node), nameof(VisitBinary));

            MathExpression resultNode = null;
            // A side that does not contain the variable is not visited at all and gets the shared
            // ZeroNode instance, which is what makes the reference comparison just below work.
            var leftDerived = ExpressionTools.ContainsVariable(node.Left, VarToDifferentiate, VariableMaps) ? Visit(node.Left) : ExpressionTools.ZeroNode;

            var rightDerived = ExpressionTools.ContainsVariable(node.Right, VarToDifferentiate, VariableMaps) ? Visit(node.Right) : ExpressionTools.ZeroNode;

            // This early return comes before the operator switch, so any binary operator whose
            // operands both lack the variable yields zero, including operators the switch would
            // reject.
            if (ReferenceEquals(leftDerived, ExpressionTools.ZeroNode) && ReferenceEquals(rightDerived, ExpressionTools.ZeroNode))
            {
                return ExpressionTools.ZeroNode;
            }

            switch (node.NodeType)
            {
                case ExpressionType.Add:
                    resultNode = ExpressionTools.Add(leftDerived, rightDerived);
                    break;

                case ExpressionType.Subtract:
                    resultNode = ExpressionTools.Subtract(leftDerived, rightDerived);
                    break;

                case ExpressionType.Multiply:
                    // Product rule d(u*v) = du*v + u*dv; for 3*x the two terms combine du = 0 with
                    // x and 3 with dv = 1.
                    var left = ExpressionTools.Multiply(leftDerived, node.Right);
                    var right = ExpressionTools.Multiply(node.Left, rightDerived);

                    resultNode = ExpressionTools.Add(left, right);
                    break;

                case ExpressionType.Divide:
                    // Division has to arrive as a call to the library's Divide method, handled by
                    // the Divide helper below; a raw binary Divide with the variable on either
                    // side throws here.
                    throw new ArgumentException("Binary operator Divide is Deprecated. Call the Divide() method");
                default:
                    break;
            }

            if (resultNode != null)
            {
                return ExpressionTools.Simplify(resultNode);
            }

            // Reached for any other operator, such as Power or Modulo, when at least one side
            // contains the variable.
            throw new ArgumentException(StringUtilities.FormatWith("The derivative logic for this operator has not been implemented: {0}", node.NodeType));
        }

        private bool ContainsVariable(BinaryExpression node)
        {
            // The right operand of an ArrayIndex must be a constant int or the cast throws, and an
            // index missing from VariableMaps makes the dictionary indexer throw
            // KeyNotFoundException.
            var variableIndex = (int)((ConstantExpression)node.Right).Value;
            var variableName = VariableMaps[variableIndex];
            bool equal = VarToDifferentiate == variableName;
            return equal;
        }

        /// <summary>
        /// Visits the constant.
        /// </summary>
        /// <param name="node">
        /// The node.
        /// </param>
        /// <returns>
        /// A <see cref="MathExpression"/>.
        /// </returns>
        protected override MathExpression VisitConstant(ConstantExpression node)
        {
            // Every constant, whatever its type, differentiates to the shared ZeroNode instance.
            return ExpressionTools.ZeroNode;
        }

        /// <summary>
        /// Visits the parameter.
        /// </summary>
        /// <param name="node">
        /// The node.
        /// </param>
        /// <returns>
        /// A <see cref="MathExpression"/>.
        /// </returns>
        protected override MathExpression VisitParameter(ParameterExpression node)
        {
            node.ThrowIfNullArgument(nameof(node), nameof(VisitParameter));

            // The match is an exact, case-sensitive string comparison; a parameter named x gives 1
            // when differentiating by x and 0 when differentiating by X or y.
            if (node.Name == VarToDifferentiate)
            {
                return ExpressionTools.OneNode;
            }

            return ExpressionTools.ZeroNode;
        }

        private MathExpression VisitIndex(BinaryExpression node)
        {
            // With a map {0: "a", 1: "b"} and variable b, the access x[1] gives 1 and x[0] gives
            // 0.
            if (ContainsVariable(node))
            {
                return ExpressionTools.OneNode;
            }
            else
            {
                return ExpressionTools.ZeroNode;
            }
        }

        /// <summary>
        /// Visits the method call.
        /// </summary>
        /// <param name="node">
        /// The node.
        /// </param>
        /// <returns>
        /// A <see cref="MathExpression"/>.
        /// </returns>
        /// <exception cref="ArgumentException">
        /// The derivative of method call 'Name' is not implemented.
        /// </exception>
        protected override MathExpression VisitMethodCall(MethodCallExpression node)
        {
            node.ThrowIfNullArgument(nameof(node), nameof(VisitMethodCall));

            // GetValue names its variable by a constant string in its first argument; the cast
            // requires that constant, its ToString form decides 1 or 0, and nothing inside the
            // call is visited.
            if (node.Method.IsZaldeLinGetValue())
            {
                var name = ((ConstantExpression)node.Arguments[0]).Value.ToString();
                if (name == VarToDifferentiate)
                {
                    return ExpressionTools.OneNode;
                }
                else
                {
                    return ExpressionTools.ZeroNode;
                }
            }

            // If the variable to differentiate is not present, entire function derivative is 0.
            var containsVariableToDifferentiate = ExpressionTools.ContainsVariable(node, VarToDifferentiate, VariableMaps);
            // Running this check before any function rule means a function of constants returns
            // zero even when no rule below exists for it.
            if (!containsVariableToDifferentiate)
            {
                return ExpressionTools.ZeroNode;
            }

            MathExpression result;
            // The families are tried in a fixed order and the first match wins; each helper leaves
            // its out value null when it returns false.
            if (TrignometricFunction(node, out result))
            {
                return result;
            }

            MathExpression logDerivNode;
            if (LogDerivative(node, out logDerivNode))
            {
                return logDerivNode;
            }

            MathExpression innerResult;
            if (ZaldeLinMathDerivative(node, out innerResult))
            {
                return innerResult;
            }

            MathExpression derivNode;
            if (RootDerivative(node, out derivNode))
            {
                return derivNode;
            }

            if (node.Method.IsZaldeLinDer())
            {
                return DerDerivative(node);
            }

            if (node.Method.IsZaldeLinTear())
            {
                return TearDerivative(node);
            }

            if (node.Method.IsZaldeLinSelect())
            {
                return SelectDerivative(node);
            }

            if (node.Method.IsZaldeLinTotalize())
            {
                // Totalize shares SumDerivative with Sum, so both require their first argument to
                // be an inline array expression.
                return SumDerivative(node);
            }

            // Only a call that contains the variable and matches none of the rules above ends
            // here.
            throw new ArgumentException(StringUtilities.FormatWith("The derivative of method call '{0}' is not implemented.", node.Method.Name));
        }

        private bool RootDerivative(MethodCallExpression node, out MathExpression squareRootDerivative)
        {
            squareRootDerivative = null;
            // FSqrt and plain Sqrt get separate rules because FSqrt carries a second, coefficient
            // argument that enters its derivative.
            if (node.Method.IsZaldeLinFlowSquareRoot())
            {
                squareRootDerivative = FlowSquareRootDerivative(node);
                return true;
            }
            if (node.Method.IsZaldeLinSquareRoot())
            {
                squareRootDerivative = SquareRootDerivative(node);
                return true;
            }
            return false;
        }

        private bool ZaldeLinMathDerivative(MethodCallExpression node, out MathExpression mathFunctionDerivative)
        {
            mathFunctionDerivative = null;
            // Both constant and variable exponents take this path; PowerDerivGeneral chooses
            // between the power rule and the logarithmic form.
            if (node.Method.IsZaldeLinPowerVariableExponent())
            {
                mathFunctionDerivative = PowerDerivGeneral(node);
                return true;
            }
            if (node.Method.IsZaldeLinAbs())
            {
                mathFunctionDerivative = AbsoluteValueDerivative(node);
                return true;
            }

            if (node.Method.IsZaldeLinSign())
            {
                // Sign is treated as piecewise constant, so its derivative is 0 everywhere,
                // including at the jump.
                mathFunctionDerivative = ExpressionTools.ZeroNode;
                return true;
            }

            if (node.Method.IsZaldeLinMin())
            {
                mathFunctionDerivative = MinDeriv(node);
                return true;
            }
            if (node.Method.IsZaldeLinMax())
            {
                mathFunctionDerivative = MaxDeriv(node);
                return true;
            }

            if (node.Method.IsZaldeLinDivide())
            {
                // This is the method-call form of division, the one VisitBinary points to; the
                // helper applies the quotient rule.
                mathFunctionDerivative = Divide(node);
                return true;
            }
            if (node.Method.IsZaldeLinSum())
            {
                mathFunctionDerivative = SumDerivative(node);
                return true;
            }
            if (node.Method.IsZaldeLinExp())
            {
                mathFunctionDerivative = ExponentialDerivative(node);
                return true;
            }
            return false;
        }

        private bool LogDerivative(MethodCallExpression node, out MathExpression commonLogarithmDerivative)
        {
            commonLogarithmDerivative = null;
            if (node.Method.IsZaldeLinNaturalLogarithm())
            {
                commonLogarithmDerivative = NatualLogarithmDerivative(node);
                return true;
            }
            if (node.Method.IsZaldeLinCommonLogarithm())
            {
                commonLogarithmDerivative = CommonLogarithmDerivative(node);
                return true;
            }
            return false;
        }

        private bool TrignometricFunction(MethodCallExpression node, out MathExpression trignometricDerivative)
        {
            trignometricDerivative = null;
            if (node.Method.IsZaldeLinSin())
            {
                trignometricDerivative = SinDerivative(node);
                return true;
            }
            if (node.Method.IsZaldeLinCos())
            {
                trignometricDerivative = CosDerivative(node);
                return true;
            }
            if (node.Method.IsZaldeLinTan())
            {
                trignometricDerivative = TanDerivative(node);
                return true;
            }
            if (node.Method.IsZaldeLinArcSin())
            {
                trignometricDerivative = ArcSinDerivative(node);
                return true;
            }
            if (node.Method.IsZaldeLinArcCos())
            {
                trignometricDerivative = ArcCosDerivative(node);
                return true;
            }
            if (node.Method.IsZaldeLinArcTan())
            {
                trignometricDerivative = ArcTanDerivative(node);
                return true;
            }
            return false;
        }

        private MathExpression SinDerivative(MethodCallExpression node)
        {
            // D(u) * Cos(u)
            var method = node.Arguments[0];

            // Chain rule: the argument's derivative is built by visiting it, while the argument
            // itself is reused unchanged inside Cos, so sin(2x) gives d(2x) * cos(2x).
            var leftSide = Visit(method);

            var rightSide = ExpressionTools.Cos(method);

            return ExpressionTools.Multiply(leftSide, rightSide);
        }

        private MathExpression CosDerivative(MethodCallExpression node)
        {
            // -D(u) * Sin(u)
            var method = node.Arguments[0];

            var leftSide = Visit(method);

            var rightSide = ExpressionTools.Sin(method);

            // Negation is done by multiplying with -1; for cos(x) at x = pi/2 the value is -1 * 1
            // * sin(pi/2) = -1.
            return ExpressionTools.Multiply(ExpressionTools.Multiply(ExpressionTools.NegativeOneNode, leftSide), rightSide);
        }

        private MathExpression TanDerivative(MethodCallExpression node)
        {
            var method = node.Arguments[0];

            var leftSide = Visit(method);

            // Uses d tan(u) = du / cos(u)^2; at u = 0 the factor 1/cos(0)^2 is 1.
            var rightSide = ExpressionTools.Power(ExpressionTools.Cos(method), ExpressionTools.TwoNode);

            var divide = ExpressionTools.Divide(ExpressionTools.OneNode, rightSide);

            return ExpressionTools.Multiply(leftSide, divide);
        }

        private MathExpression ArcSinDerivative(MethodCallExpression node)
        {
            // D(u) / Sqrt(1 - pow(u,2))
            var method = node.Arguments[0];

            var leftSide = Visit(method);

            var pow = ExpressionTools.Power(method, ExpressionTools.TwoNode);

            // At u = 0.6 the factor is 1/sqrt(1 - 0.36) = 1/0.8 = 1.25.
            var sqrt = ExpressionTools.Sqrt(ExpressionTools.Subtract(ExpressionTools.OneNode, pow));

            var divide = ExpressionTools.Divide(ExpressionTools.OneNode, sqrt);

            return ExpressionTools.Multiply(leftSide, divide);
        }

        private MathExpression ArcCosDerivative(MethodCallExpression node)
        {
            // -D(u) / Sqrt(1 - pow(u,2))
            var method = node.Arguments[0];

            var leftSide = Visit(method);

            var pow = ExpressionTools.Power(method, ExpressionTools.TwoNode);

            var sqrt = ExpressionTools.Sqrt(ExpressionTools.Subtract(ExpressionTools.OneNode, pow));

            var divide = ExpressionTools.Divide(ExpressionTools.OneNode, sqrt);

            var result = ExpressionTools.Multiply(leftSide, divide);
            // Same magnitude as the arcsine derivative, with the sign applied last; at u = 0.6 the
            // factor is -1.25.
            return ExpressionTools.Multiply(ExpressionTools.NegativeOneNode, result);
        }

        private MathExpression ArcTanDerivative(MethodCallExpression node)
        {
            //D(u) / (1 + pow(u,2))
            var method = node.Arguments[0];

            var leftSide = Visit(method);

            var pow = ExpressionTools.Power(method, ExpressionTools.TwoNode);

            var addNode = ExpressionTools.Add(ExpressionTools.OneNode, pow);

            // At u = 1 the factor is 1/(1 + 1) = 0.5.
            var divide = ExpressionTools.Divide(ExpressionTools.OneNode, addNode);

            return ExpressionTools.Multiply(leftSide, divide);
        }

        private MathExpression Divide(MethodCallExpression node)
        {
            // (du - (u/v)*dv) / v
            var numerator = node.Arguments[0];
            var denominator = node.Arguments[1];

            // Both sides are visited unconditionally, so the zero tests below rely on Visit
            // returning the shared ZeroNode instance for parts without the variable.
            var derivativeNum = Visit(numerator);
            var derivativeDen = Visit(denominator);

            if (ReferenceEquals(derivativeNum, ExpressionTools.ZeroNode) && ReferenceEquals(derivativeDen, ExpressionTools.ZeroNode))
            {
                return ExpressionTools.ZeroNode;
            }

            // With a denominator free of the variable the quotient rule reduces to du/v; for x/4
            // that is 1/4.
            if (ReferenceEquals(derivativeDen, ExpressionTools.ZeroNode))
            {
                return ExpressionTools.Divide(derivativeNum, denominator);
            }

            // The original call u/v is reused as the quotient in (du - dv*(u/v))/v, which equals
            // (du*v - u*dv)/v^2; for x/x at x = 2 it gives (1 - 1*1)/2 = 0.
            var multiplyNumerator = ExpressionTools.Multiply(derivativeDen, node);
            return ExpressionTools.Divide(ExpressionTools.Subtract(derivativeNum, multiplyNumerator), denominator);
        }

        private MathExpression MinDeriv(MethodCallExpression node)
        {
            // The minimum's derivative is that of whichever element is smallest when the tree
            // runs, so a loop is built instead of a fixed formula: element 0 seeds both the
            // running value and the result, so the array must be non-empty, the length is the
            // element count fixed at build time, and the break returns the result; strict
            // less-than keeps the first minimum, so values [3, 1, 1] return the derivative of
            // element 1.
            var arrayExpr = InitializeTheExpression(node, out ParameterExpression arrayLength, out MathExpression arrayExpressionDerivatives, out ParameterExpression index, out ParameterExpression result, out ParameterExpression lowestValue, out LabelTarget label);
            // Creates the following expression
            // this expression loop over the construct array and derivative of the construct array
            return MathExpression.Block(
                            new[] { result, lowestValue, index, arrayLength },
                            MathExpression.Assign(index, MathExpression.Constant(0)),
                            MathExpression.Assign(result, ((NewArrayExpression)arrayExpressionDerivatives).Expressions[0]),
                            MathExpression.Assign(lowestValue, arrayExpr.Expressions[0]),
                            MathExpression.Assign(arrayLength, MathExpression.Constant(arrayExpr.Expressions.Count)),
                            MathExpression.Loop(
                                                MathExpression.Block(
                                                                    MathExpression.IfThenElse(
                                                                        MathExpression.LessThan(index, arrayLength),
                                                                        MathExpression.IfThen(
                                                                            MathExpression.LessThan(
                                                                                MathExpression.ArrayAccess(arrayExpr, index),
                                                                                lowestValue),
                                                                            MathExpression.Block(
                                                                                MathExpression.Assign(lowestValue, MathExpression.ArrayAccess(arrayExpr, index)),
                                                                                MathExpression.Assign(result, MathExpression.ArrayAccess(arrayExpressionDerivatives, index)))),
                                                                    MathExpression.Break(label, result)),
                                                                    MathExpression.PostIncrementAssign(index)),
                                                                    label));
        }

        private MathExpression MaxDeriv(MethodCallExpression node)
        {
            // Same loop as MinDeriv, but lowestValue holds the running maximum and
            // GreaterThanOrEqual moves the result on ties, so values [2, 5, 5] return the
            // derivative of element 2, the last maximum.
            var arrayExpr = InitializeTheExpression(node, out ParameterExpression arrayLength, out MathExpression arrayExpressionDerivatives, out ParameterExpression index, out ParameterExpression result, out ParameterExpression lowestValue, out LabelTarget label);
            return MathExpression.Block(                            new[] { result, lowestValue, index, arrayLength },
                            MathExpression.Assign(index, MathExpression.Constant(0)),
                            MathExpression.Assign(result, ((NewArrayExpression)arrayExpressionDerivatives).Expressions[0]),
                            MathExpression.Assign(lowestValue, arrayExpr.Expressions[0]),
                            MathExpression.Assign(arrayLength, MathExpression.Constant(arrayExpr.Expressions.Count)),
                            MathExpression.Loop(
                                                MathExpression.Block(
                                                                    MathExpression.IfThenElse(
                                                                        MathExpression.LessThan(index, arrayLength),
                                                                        MathExpression.IfThen(
                                                                            MathExpression.GreaterThanOrEqual(
                                                                                MathExpression.ArrayAccess(arrayExpr, index),
                                                                                lowestValue),
                                                                            MathExpression.Block(
                                                                                MathExpression.Assign(lowestValue, MathExpression.ArrayAccess(arrayExpr, index)),
                                                                                MathExpression.Assign(result, MathExpression.ArrayAccess(arrayExpressionDerivatives, index)))),
                                                                    MathExpression.Break(label, result)),
                                                                    MathExpression.PostIncrementAssign(index)),
                                                                    label));
        }

        private NewArrayExpression InitializeTheExpression(MethodCallExpression node, out ParameterExpression arrayLength, out MathExpression arrayExpressionDerivatives, out ParameterExpression index, out ParameterExpression result, out ParameterExpression lowestValue, out LabelTarget label)
        {
            // Both MinDeriv and MaxDeriv need the first argument to be an inline array expression,
            // or this cast throws.
            var arrayExpr = (NewArrayExpression)node.Arguments[0];
            arrayLength = MathExpression.Parameter(typeof(int), "arrayLength");
            // Visiting a NewArrayExpression goes through the base visitor, which visits each
            // element with this class's overrides and returns a NewArrayExpression of the
            // derivatives, so callers can cast it back and index it in step with the original
            // array.
            arrayExpressionDerivatives = Visit(arrayExpr);
            index = MathExpression.Parameter(typeof(int), "index");
            result = MathExpression.Parameter(typeof(double), "result");
            lowestValue = MathExpression.Parameter(typeof(double), "lowestValue");
            // The label is typed double so that the value passed to Break becomes the value of the
            // loop and of the enclosing block.
            label = MathExpression.Label(typeof(double));
            return arrayExpr;
        }

        private MathExpression ExponentialDerivative(MethodCallExpression node)
        {
            // D(U) * node
            var left = node.Arguments[0];
            // d exp(u) = du * exp(u), so the original call is reused as the second factor; exp(3x)
            // gives d(3x) * exp(3x).
            return ExpressionTools.Multiply(Visit(left), node);
        }

        private MathExpression NatualLogarithmDerivative(MethodCallExpression node)
        {
            // D(u)/u
            var method = node.Arguments[0];
            // For ln(x) at x = 4 this yields 1/4.
            return ExpressionTools.Divide(Visit(method), method);
        }

        /// <summary>
        /// log10(u) = ln(u)/ln(10), so the natural-log derivative is scaled by 1/ln(10), about
        /// 0.4343; for log10(x) at x = 10 that is 0.1 * 0.4343, about 0.0434.
        /// </summary>
        private MathExpression CommonLogarithmDerivative(MethodCallExpression node)
        {
            // Divide through by ln(10).
            return ExpressionTools.Multiply(Expression.Constant(1 / System.Math.Log(10)), NatualLogarithmDerivative(node));
        }

        private MathExpression AbsoluteValueDerivative(MethodCallExpression node)
        {
            var method = node.Arguments[0];
            var left = Visit(method);
            // Uses d|u| = sign(u) * du, reusing the argument inside Sign.
            return ExpressionTools.Multiply(ExpressionTools.Sign(method), left);
        }

        private MathExpression PowerDerivativeConstantExponent(MethodCallExpression node)
        {
            // D(U) U^(n-1) * N
            var method = node.Arguments[0];
            var num = node.Arguments[1];

            var left = Visit(method);
            // Power rule n * u^(n-1) * du with n the exponent expression; for u = x and n = 3 it
            // builds 3 * x^(3-1) * dx.
            var subtractNode = ExpressionTools.Subtract(num, Expression.Constant(1d));
            var powerNode = ExpressionTools.Power(method, subtractNode);
            return ExpressionTools.Multiply(ExpressionTools.Multiply(num, powerNode), left);
        }

        private MathExpression PowerDerivGeneral(MethodCallExpression node)
        {
            // Exponent is a constant
            var baseValue = node.Arguments[0];
            var exponent = node.Arguments[1];
            // Only a constant double exponent takes the power rule; any other exponent, even one
            // free of the variable, goes through the logarithmic form below.
            if (ExpressionTools.IsConstantDoubleNode(exponent, out _))
            {
                return PowerDerivativeConstantExponent(node);
            }

            // D(U,N) = Exp(N * Ln(U)) * D(N*Ln(U))
            var ln = ExpressionTools.Ln(baseValue);
            var multi = ExpressionTools.Multiply(exponent, ln);
            // Visiting the built product n*ln(u) applies this visitor's rules to it, giving
            // d(n*ln(u)); multiplying that by the original u^n call completes d(u^n).
            var result = Visit(multi);
            return ExpressionTools.Multiply(node, result);
        }

        private MathExpression SquareRootDerivative(MethodCallExpression node)
        {
            var method = node.Arguments[0];

            // For sqrt(x) at x = 9 the result is 1/(2*3), about 0.1667; because the call itself
            // stands in for sqrt(u), FlowSquareRootDerivative can pass an FSqrt call here and get
            // du / (2 * FSqrt(...)).
            var left = Visit(method);

            // If our argument is X, we are calculating the derivative as follows:
            // OriginalFunc = sqrt(X).
            // Derivative of OriginalFunc is 
            // DX/sqrt(X) / 2
            // OriginalFunc == sqrt(X), so our derivative is:
            // Derivative(X)/ 2 * OriginalFunc
            var right = ExpressionTools.Multiply(ExpressionTools.TwoNode, node);

            // Divide through
            return ExpressionTools.Divide(left, right);
        }


        private MathExpression FlowSquareRootDerivative(MethodCallExpression node)
        {
            MathExpression result;

            var number = node.Arguments[0];
            var coefficient = node.Arguments[1];
            // The absolute coefficient sets the band |X| < |c| tested below and the base of the
            // three-halves power.
            var coefficient2 = ExpressionTools.Abs(coefficient);

            var numer = Visit(number);
            // denom is the coefficient's derivative, not a denominator; comparing it by reference
            // with ZeroNode picks the simpler formula when the coefficient does not involve the
            // variable.
            var denom = Visit(coefficient);
            // When calculating the FSqrt(X, dP) function result,
            // We need to incorporate the coefficient into the derivative.

            // If the coefficient has derivative 0, the calculation is sqrt(num/coeff)

            if (ReferenceEquals(denom, ExpressionTools.ZeroNode))
            {
                // For FSqrt(x, 4) inside the band this gives dx / sqrt(4) = 0.5.
                result = ExpressionTools.Divide(numer, ExpressionTools.Sqrt(coefficient));
            }
            else
            {// if the coefficient has a non-zero derivative, the calculation is more complex.  
                var exponentNode = Expression.Constant(1.5);

                // Builds (c*dX - 0.5*X*dc) / |c|^1.5, which for positive c equals the quotient
                // rule applied to X / sqrt(c).
                result = ExpressionTools.Multiply(Expression.Constant(0.5), ExpressionTools.Multiply(number, denom));
                result = ExpressionTools.Subtract(ExpressionTools.Multiply(coefficient, numer), result);
                result = ExpressionTools.Divide(result, ExpressionTools.Power(coefficient2, exponentNode));
            }

            // Outside the band with X >= 0 the general square-root rule is applied to the FSqrt
            // call itself, giving dX / (2 * FSqrt(X, c)).
            var derivNoAbsResult = SquareRootDerivative(node);

            // Find the derivative if we have (+) flow.
            // Abs with the absolute value
            var absNumber = ExpressionTools.Abs(number);
            // All three candidates are built up front and the choice happens when the tree runs:
            // inside the band the first form is used, otherwise the sign of X selects between the
            // other two.
            var numberGreaterThanEqualToZero = Expression.GreaterThanOrEqual(number, ExpressionTools.ZeroNode);

            // The overload is looked up by the types of |X| and the coefficient; if no FSqrt
            // matches, building the derivative throws InvalidOperationException.
            var flowSquareRoot = typeof(ZaldeLinMath).GetMethod(nameof(ZaldeLinMath.FSqrt), new[] { absNumber.Type, coefficient.Type }) ?? throw new System.InvalidOperationException();
            var expFlowNeg = Expression.Call(flowSquareRoot, absNumber, coefficient);

            // For negative X the rule is applied to FSqrt(|X|, c) and negated, with the derivative
            // of |X| coming from visiting it as the inner argument.
            var derivNoAbsResultFlowNeg = Expression.Negate(SquareRootDerivative(expFlowNeg));

            // Yields the result of comparing the absNumber
            // with the absolute value of the coefficient.
            return
                Expression.Condition(
                    Expression.LessThan(absNumber, coefficient2),
                    result,
                    Expression.Condition(
                        numberGreaterThanEqualToZero,
                        derivNoAbsResult,
                        derivNoAbsResultFlowNeg));
        }

        /// <summary>
        /// Sqrt and Density derivative.
        /// </summary>
        /// <param name="node">
        /// The node.
        /// </param>
        /// <returns>
        /// A <see cref="MathExpression"/>.
        /// </returns>
        private MathExpression DerDerivative(MethodCallExpression node)
        {
            // Density with a fixed density and variable X.
            var visit = node.Arguments[1];

            // Only the second argument is differentiated; the first contributes nothing to the
            // result.
            return Visit(visit);
        }

        /// <summary>
        /// Tear returns a value of 1 unless there is a tear,
        /// and then returns a value of 0.
        /// </summary>
        /// <param name="node">
        /// The node.
        /// </param>
        /// <returns>
        /// A <see cref="MathExpression"/>.
        /// </returns>
        private static MathExpression TearDerivative(MethodCallExpression node)
        {
            // The flag argument is the second argument. 
            // The Tear function always has 2 arguments. 
            // The second argument is needed only for this function 
            // or other expression analysis. 
            var flag = node.Arguments[1];

            // No argument is visited; when the tree runs the result is 0 for any flag other than
            // NotTearNode and 1 when the flag equals it.
            return Expression.Condition(Expression.NotEqual(flag, ExpressionTools.NotTearNode), ExpressionTools.ZeroNode, ExpressionTools.OneNode);
        }

        /// <summary>
        /// Adds the elements in a collection.
        /// </summary>
        /// <param name="node">
        /// The node.
        /// </param>
        /// <returns>
        /// A <see cref="MathExpression"/>.
        /// </returns>
        private MathExpression SumDerivative(MethodCallExpression node)
        {
            var expressions = node.Arguments[0];
            var arrays = ((NewArrayExpression)expressions).Expressions;
            // Each element is differentiated on its own and the results summed, since the
            // derivative of a sum is the sum of the derivatives; the cast requires an inline
            // array.
            var expression = arrays.Select(Visit).ToList();
            return ExpressionTools.Sum(expression);
        }

        /// <summary>
        /// Selects the specified expression.
        /// </summary>
        /// <param name="node">
        /// The node.
        /// </param>
        /// <returns>
        /// A <see cref="MathExpression"/>.
        /// </returns>
        private MathExpression SelectDerivative(MethodCallExpression node)
        {
            var arg = node.Arguments[0];
            var arg1 = node.Arguments[1];
            var arg2 = node.Arguments[2];
            var arg3 = node.Arguments[3];

            // These two derivatives are built once and shared by every branch of the conditionals
            // below.
            var value1Derivative = Visit(arg1);
            var value2Derivative = Visit(arg2);

            // The return value is ignored. If arg3 is not a constant double, hardWire comes back
            // as +Infinity and the blended form below is used.
            ExpressionTools.IsConstantDoubleNode(arg3, out var hardWire);

            // if the hardWire is 0.0 then return
            // if arg >= arg3 value1 else value2)
            if (System.Math.Abs(hardWire) == 0.0)
            {
                // A constant zero width gives a hard switch: when the tree runs, arg >= 0 selects
                // dv1 and anything lower selects dv2.
                return Expression.Condition(Expression.GreaterThanOrEqual(arg, arg3), value1Derivative, value2Derivative);
            }

            // Value 3 expression is not Zero/Constant
            // vNewExp = (1 + parm1 / arg3) * v1New + (1 - parm1 / arg3) * v2New) / 2;
            var expression1 = ExpressionTools.Multiply(ExpressionTools.Add(ExpressionTools.OneNode, ExpressionTools.Divide(arg, arg3)), arg1);
            var expression2 = ExpressionTools.Multiply(ExpressionTools.Subtract(ExpressionTools.OneNode, ExpressionTools.Divide(arg, arg3)), arg2);
            // At arg = arg3 the blend is (2*v1 + 0*v2)/2 = v1 and at arg = -arg3 it is v2, so it
            // meets both outer branches; at arg = 0 it is the average (v1 + v2)/2.
            var expressionNew = ExpressionTools.Divide(ExpressionTools.Add(expression1, expression2), ExpressionTools.TwoNode);

            // The whole blend is differentiated, so the result includes terms from arg and arg3
            // varying as well as from v1 and v2.
            var derivativeWholeExpression = Visit(expressionNew);

            // Create the conditional expression
            var condition1 = Expression.Equal(arg3, ExpressionTools.ZeroNode);
            // condition1 and condition2 keep the hard switch for a width that is zero only when
            // the tree runs, and test it before the blend would divide by that width.
            var condition2 = Expression.GreaterThanOrEqual(arg, arg3);
            var condition3 = Expression.GreaterThan(arg, arg3);
            var negativeArg3 = ExpressionTools.Multiply(ExpressionTools.NegativeOneNode, arg3);
            var negativeCondition = Expression.LessThan(arg, negativeArg3);

            // With a non-zero width w, arg < -w gives dv2, arg > w gives dv1, and otherwise the
            // blend's derivative is used; for w = 2, arg = 1 uses the blend, arg = 3 gives dv1 and
            // arg = -3 gives dv2.
            var conditionalExpression = Expression.Condition(negativeCondition, value2Derivative, Expression.Condition(condition3, value1Derivative, derivativeWholeExpression));
            var resultingExpression = Expression.Condition(condition1, Expression.Condition(condition2, value1Derivative, value2Derivative), conditionalExpression);

            return resultingExpression;
        }

        #endregion
    }
}
