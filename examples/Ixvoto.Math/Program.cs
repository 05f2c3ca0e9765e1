/*
 * Parses the equation given as the first argument, or a built-in default, and assigns the
 * remaining name=value arguments to the variable slots the parser reports. It then prints the
 * residual and one partial derivative per variable, each as a formula and as a number. The parser
 * returns a lambda over a double array. The residual and derivatives are rebuilt from its body and
 * recompiled with the same parameters, so one values array feeds all of them. Exit code 1 means a
 * parse error or an unknown name.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using Ixvoto.Math.ParseTreeVisitors;
using Ixvoto.Math.Parser;

namespace Ixvoto.Math.Example
{
    /// <summary>
    /// Parses one equation, turns it into its residual, differentiates that by each variable and
    /// evaluates both at the given values: Ixvoto.Math.Example.exe ["equation" name=value ...]
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            args = args.Length > 0 ? args : new[] { "ln(x)*y^2 = z", "x=2", "y=3", "z=5" };
            ResponseData data;
            try
            {
                data = FormulaCompiler.BuildExpression(string.Empty, args[0]);
            }
            catch (ParserException e)
            {
                Console.Error.WriteLine(e.Message);
                return 1;
            }

            // One entry per variable; any slot left unassigned keeps 0.
            var values = new double[data.VariableMaps.Count];
            foreach (var assignment in args.Skip(1).Select(arg => arg.Split('=')))
            {
                if (!data.VariableMaps.ContainsValue(assignment[0].ToLowerInvariant()))
                {
                    Console.Error.WriteLine("'{0}' is not a variable of the equation", assignment[0]);
                    return 1;
                }

                // Names are matched in lower case, so X=2 fills the slot of x; with the default
                // arguments x, y and z receive 2, 3 and 5.
                var slot = data.VariableMaps.Single(pair => pair.Value == assignment[0].ToLowerInvariant()).Key;
                // The decimal separator is always '.', whatever the machine's culture.
                values[slot] = double.Parse(assignment[1], CultureInfo.InvariantCulture);
            }

            var parameters = data.Expression.Parameters;
            var residual = new ConvertToResidVisitor().Visit(data.Expression.Body);
            Console.WriteLine("residual {0} = {1}", EquationToStringVisitor.CreateFormula2(residual, data.VariableMaps, false, out _),
                Expression.Lambda<Func<double[], double>>(residual, parameters).Compile()(values).ToString(CultureInfo.InvariantCulture));

            // Derivatives are printed in slot order, not in the order the arguments were given.
            foreach (var name in data.VariableMaps.OrderBy(pair => pair.Key).Select(pair => pair.Value))
            {
                var derivative = new DerivativeExpressionVisitor(name, data.VariableMaps).Visit(residual);
                Console.WriteLine("d/d{0} {1} = {2}", name, EquationToStringVisitor.CreateFormula2(derivative, data.VariableMaps, false, out _),
                    Expression.Lambda<Func<double[], double>>(derivative, parameters).Compile()(values).ToString(CultureInfo.InvariantCulture));
            }

            return 0;
        }
    }
}
