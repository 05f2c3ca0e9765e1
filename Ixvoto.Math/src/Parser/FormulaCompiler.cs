/*
 * Compiles a formula string into a ResponseData. It rejects empty input and unequal parenthesis
 * counts, then runs Lexer and FormulaParser with the given prefix and case option. It copies the
 * built expression and the parser's variable collections into the result. NullReferenceException
 * and OverflowException raised while parsing are rewrapped as ParserException together with the
 * formula; other exceptions pass through unchanged.
 */
using System;
using System.Globalization;
using System.Linq;
using Ixvoto.Math.ParseTreeVisitors;

namespace Ixvoto.Math.Parser
{
    public static class FormulaCompiler
    {
        public static ResponseData BuildExpression(string prefix, string formula, bool preservedCase = false)
        {
            if (String.IsNullOrEmpty(formula))
            {
                throw new ParserException("Equation formula is empty", null, formula);
            }
            // Only the counts are compared, so "a)(b" passes with 1 and 1, and misordered
            // parentheses are left to the parser.
            int open = formula.Count(f => f=='(');
            int close = formula.Count(f => f == ')');
            if (open != close)
            {
                throw new ParserException(string.Format(CultureInfo.InvariantCulture, "Unbalanced parenthesis: {0}( ){1}", open, close), null, formula);
            }
            var responseData = new ResponseData();
            try
            {
                var lexer = new Lexer(formula);
                var parser = new FormulaParser(lexer) { Prefix = prefix, PreservedCase = preservedCase };
                var expr = parser.BuildExpression();
                responseData.VariableMaps = parser.VariableMaps;
                responseData.VariableNames = parser.VarNamesInEquation;
                responseData.DerVariableNames = parser.DerVariables;
                responseData.TearVariableNames = parser.TearVariables;
                responseData.NonTornVariableNames = parser.VariblesBothTearAndNonTear;
                responseData.HorizontalVarNamesMap = parser.HorizontalVarNamesMap;
                responseData.SetInfo = parser.SetInfo;
                responseData.TotalizedVariableNames = parser.TotalizedVariables;
                responseData.SetVariablesMap = parser.SetVariablesMap;
                responseData.Expression = expr;
            }
            catch (NullReferenceException e)
            {
                throw new ParserException(e.Message, e, formula);
            }
            catch (OverflowException e)
            {
                throw new ParserException(e.Message, e, formula);
            }
            return responseData;
        }
    }
}
