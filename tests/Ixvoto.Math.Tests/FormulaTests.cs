/*
 * Checks the formula parser. An equation string becomes a lambda over a double array in which each
 * variable has a numbered slot. That lambda is then turned into a residual, differentiated
 * symbolically per variable, and written back as text. A malformed formula must raise a
 * ParserException that reports where matching failed. The Values helper places named values in the
 * slots the parser reports, so the tests do not depend on slot numbers.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using Ixvoto.Math.ParseTreeVisitors;
using Ixvoto.Math.Parser;
using Xunit;

namespace Ixvoto.Math.Tests
{
    public class FormulaTests
    {
        /// <summary>
        /// Values laid out in the slots the parser gave each name.
        /// </summary>
        private static double[] Values(ResponseData data, params (string name, double value)[] values)
        {
            // The array is sized by the map count; slots not named stay 0, and Single throws if a
            // name is absent or mapped twice.
            var result = new double[data.VariableMaps.Count];
            foreach (var (name, value) in values)
            {
                result[data.VariableMaps.Single(pair => pair.Value == name).Key] = value;
            }

            return result;
        }

        [Fact]
        public void FormulaParsesAndEvaluatesOnVariableValues()
        {
            var data = FormulaCompiler.BuildExpression("", "X*y = z + 2");

            // Names are lowercased and numbered in order of first appearance.
            Assert.Equal(new[] { "x", "y", "z" }, data.VariableMaps.OrderBy(pair => pair.Key).Select(pair => pair.Value));
            // The compiled lambda tells whether both sides are equal at the given values.
            var holds = data.Expression.Compile();
            Assert.True(holds(Values(data, ("x", 3), ("y", 4), ("z", 10))));   // 12 = 12
            Assert.False(holds(Values(data, ("x", 3), ("y", 4), ("z", 9))));   // 12 = 11
        }

        [Fact]
        public void ResidualAndSymbolicDerivativeEvaluate()
        {
            var data = FormulaCompiler.BuildExpression("", "ln(x)*y^2 = z");
            // The residual moves the right side over as left minus right, here ln(x)*y^2 - z.
            var body = new ConvertToResidVisitor().Visit(data.Expression.Body);
            var residual = Expression.Lambda<Func<double[], double>>(body, data.Expression.Parameters).Compile();
            // Builds a lambda for the residual's derivative with respect to one named variable. It
            // reuses the original parameter, so the same values array feeds the residual and every
            // derivative.
            Func<double[], double> Derivative(string name) => Expression.Lambda<Func<double[], double>>(
                new DerivativeExpressionVisitor(name, data.VariableMaps).Visit(body), data.Expression.Parameters).Compile();

            var values = Values(data, ("x", System.Math.E), ("y", 3), ("z", 5));
            Assert.Equal(4.0, residual(values), 12);                      // 1*9 - 5
            // With x = e and y = 3: y^2/x = 9/e.
            Assert.Equal(9.0 / System.Math.E, Derivative("x")(values), 12); // y^2/x
            Assert.Equal(6.0, Derivative("y")(values), 12);               // 2*y*ln(x)
            Assert.Equal(-1.0, Derivative("z")(values), 12);
        }

        [Fact]
        public void SyntaxErrorRaisesParserExceptionWithItsPosition()
        {
            var exception = Assert.Throws<ParserException>(() => FormulaCompiler.BuildExpression("", "x + * y = z"));

            // The position counts the characters read, up to and including the '*' (the 5th).
            Assert.Equal("Error while trying to match '*'.   Formula  = 'x + * y = z'.   Position = '5'", exception.ToSummaryString());
        }

        [Fact]
        public void NegatedDerivativeIsWrittenAsFormulaText()
        {
            var data = FormulaCompiler.BuildExpression("", "y = z*x");
            var body = new ConvertToResidVisitor().Visit(data.Expression.Body);

            // d(y - z*x)/dx = -z, built as a negation node.
            var derivative = new DerivativeExpressionVisitor("x", data.VariableMaps).Visit(body);
            // CreateFormula2 maps slots back to names and writes the negation as a minus before a
            // parenthesized operand.
            Assert.Equal("-(z)", EquationToStringVisitor.CreateFormula2(derivative, data.VariableMaps, false, out _));
        }
    }
}
