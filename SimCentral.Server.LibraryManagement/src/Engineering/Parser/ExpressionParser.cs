/*
 * Recursive-descent parser that pulls tokens from an ExpressionLexer and builds LINQ expression
 * trees over a dictionary of named simulation objects. Conditions become a bool lambda in which
 * each name is looked up in the dictionary and tested through Test methods of
 * ISimObjectInConditionExpressions. Arithmetic becomes an int lambda over GetIntValue results and
 * constants. The current token sits in look: the constructor loads the first one, each Move or
 * Match advances by one, and each Build method requires the whole input to be consumed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq.Expressions;
using Ixvoto.Math.Parser;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Logging;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.LibraryManagement.Resources;
using SimCentral.Server.Shared;

namespace SimCentral.Server.LibraryManagement.Engineering.Parser
{
    // BNF (ISO/IEC 14977 EBNF) for the grammar:
    // Condition = Bool_xprs ["="|"!="|"<"|"<="|">"|">="] ArithXPRS
    // Bool_xprs = Join_XPRS|Join_XPRS Bool_XPRS "OR" Bool_XPRS|"(" Bool_XPRS ")"
    // Join_xprs = Unary_XPRS|Unary_XPRS "AND" Join_XPRS
    // Unary_xprs = Parentheses_XPRS|"NOT" Unary_XPRS
    // Parentheses_XPRS = "(" Bool_XPRS ")"|Constant(TRUE|FALSE)|(PARAMETER_NAME Condition)
    // Ares_xprs = Term_XPRS ("+"|"-")*
    // Term_xprs = Constant|PARAMETER_NAME|"("ArithXPRS")"

    public class ExpressionParser
    {
        /// <summary>
        /// Same value the lexer puts in peek at end of input. A token with this tag means nothing
        /// is left to parse.
        /// </summary>
        private const int EndMarker = UInt16.MaxValue;
        private readonly ExpressionLexer lex;
        private Token look;

        public ExpressionParser(ExpressionLexer conditionLexer)
        {
            lex = conditionLexer;
            // Loads the first token so that every parsing method can start by inspecting look.
            Move();
        }

        public Expression<Func<IDictionary<string, ISimObjectInConditionExpressions>, bool>> BuildConditionExpression()
        {
            // The dictionary parameter is passed through every parsing method, so each identifier
            // becomes a lookup on it.
            var p1 = Expression.Parameter(typeof(IDictionary<string, ISimObjectInConditionExpressions>));
            var expression = BoolExpr(p1);

            // BoolExpr can return before the input ends, for example at a stray ')', so leftover
            // tokens are rejected here rather than ignored.
            if(look.TokenTag != EndMarker) {
                throw new ParserException(StringUtilities.FormatWith("Error while trying to match '{0}'", (char)look.TokenTag), null, lex.Expression, lex.Index);
            }

            // For "Level > 5" the body is d[name].TestGreaterThan(name, 5), where name is the
            // identifier token's string form.
            return Expression.Lambda<Func<IDictionary<string, ISimObjectInConditionExpressions>, bool>>(expression, new[] { p1 });
        }

        public Expression<Func<IDictionary<string, ISimObjectInConditionExpressions>, int>> BuildArithExpression()
        {
            var p1 = Expression.Parameter(typeof(IDictionary<string, ISimObjectInConditionExpressions>));
            // Only '+', '-', parentheses, constants and identifiers are accepted; there is no
            // multiplication or division.
            var expression = ArithExpr(p1);
            if(look.TokenTag != EndMarker) {
                throw new ParserException(StringUtilities.FormatWith("Error while trying to match '{0}'", (char)look.TokenTag), null, lex.Expression, lex.Index);
            }

            return Expression.Lambda<Func<IDictionary<string, ISimObjectInConditionExpressions>, int>>(expression, new[] { p1 });
        }

        public Expression<Func<IDictionary<string, ISimObjectInConditionExpressions>, int, int>> BuildArithExpression2()
        {
            var p1 = Expression.Parameter(typeof(IDictionary<string, ISimObjectInConditionExpressions>));
            // Makes the delegate take an int as well; the body is the same arithmetic tree that
            // BuildArithExpression builds.
            var p2 = Expression.Parameter(typeof(int));
            var expression = ArithExpr(p1);

            if(look.TokenTag != EndMarker) {
                throw new ParserException(StringUtilities.FormatWith("Error while trying to match '{0}'", (char)look.TokenTag), null, lex.Expression, lex.Index);
            }

            return Expression.Lambda<Func<IDictionary<string, ISimObjectInConditionExpressions>, int, int>>(expression, new[] { p1, p2 });
        }

        private void Match(int t)
        {
            // On a mismatch, the ParserException carries the source text and the lexer's cursor
            // position.
            if (look.TokenTag == t) {
                Move();
            } else {
                throw new ParserException(StringUtilities.FormatWith("Error while trying to match '{0}'", (char)t), null, lex.Expression, lex.Index);
            }
        }

        private void Move()
        {
            try {
                // The previous tag is passed so the lexer can decide whether a '-' is a sign; the
                // first call passes 0.
                look = lex.Scan(look == null ? 0 : look.TokenTag);
            }
            catch(FormatException e) {
                LogUtilities.LogError(e, String.Format(CultureInfo.InvariantCulture, "Expression: {0}", lex?.Expression ?? String.Empty));
                throw;
            } 
        }

        private Expression ArithTerm(ParameterExpression p1)
        {
            Expression x;
            // A leading '+', as in "+3" or "a + +3", is refused. A '-' in these positions is
            // normally scanned by the lexer as part of a negative number.
            if (look.TokenTag == '+' || look.TokenTag == '-') {
                throw new ParserException("leading sign + or - is not supported", null, lex.Expression, lex.Index);
            }
            var tag = look.TokenTag;
            switch (tag) {
                case '(':
                    Move();
                    x = ArithExpr(p1);
                    Match(')');
                    break;

                default:
                    // ConstantExpr returns an identifier as its name string, which then serves as
                    // the dictionary key.
                    x = ConstantExpr();
                    if (tag == Tag.ID) {
                        // "Count + 2" becomes d[name].GetIntValue() + 2, with each name read as an
                        // int through the cached GetIntValue handle.
                        x = Expression.Call(p1, ParameterDictionary.ParameterDictionaryGet, x);
                        x = Expression.Call(x, ParameterDictionary.ParameterValueGet);
                    }
                    break;
            }
            return x;
        }

        private Expression ArithExpr(ParameterExpression p1)
        {
            var x = ArithTerm(p1);

            // Each right operand is parsed as a single term, so "a-b+c" becomes (a-b)+c.
            while (look.TokenTag == '+' || look.TokenTag == '-') {
                var t = look;
                Move();
                if (t.TokenTag == '+') {
                    x = Expression.Add(x, ArithTerm(p1));
                } else if (t.TokenTag == '-') {
                    x = Expression.Subtract(x, ArithTerm(p1));
                }
            }
            return x;
        }

        private Expression BoolExpr(ParameterExpression p1)
        {
            // isFinished records whether the token after the first JoinExpr may legally follow a
            // boolean operand; the check runs once, before the OR loop. In "a b", the comparison
            // for a stops at identifier b, so parsing fails here and reports b.
            var isFinished = true;
            var expr = JoinExpr(p1);
            switch (look.TokenTag) {
                case Tag.OR:
                case Tag.AND:
                case EndMarker:
                case ')':
                case Tag.TRUE:
                case Tag.FALSE:
                    break;

                default:
                    isFinished = false;
                    break;
            }

            while (look.TokenTag == Tag.OR) {
                Move();
                // Expression.Or on bool operands evaluates both sides, unlike OrElse. OR binds
                // looser than AND because each operand is a full JoinExpr.
                expr = Expression.Or(expr, JoinExpr(p1));
            }
            if (isFinished) {
                return expr;
            }

            throw new ParserException(StringUtilities.FormatWith("Error while trying to match '{0}'", look), null, lex.Expression, lex.Index);
        }

        private Expression JoinExpr(ParameterExpression p1)
        {
            var x = UnaryExpr(p1);
            while (look.TokenTag == Tag.AND) {
                Move();
                // Expression.And likewise evaluates both sides. Chains associate to the left, so
                // "a AND b AND c" is (a AND b) AND c.
                x = Expression.And(x, UnaryExpr(p1));
            }
            return x;
        }

        private Expression UnaryExpr(ParameterExpression p1)
        {
            // The NOT word and '!' produce the same negation.
            if (look.TokenTag == Tag.NOT || look.TokenTag == Tag.NEGATE) {
                Move();
                // NOT binds to a single bracket group, constant, comparison or further NOT, never
                // to a whole AND chain.
                return Expression.Not(UnaryExpr(p1));
            }

            return ParenthsesExpr(p1);
        }

        private Expression ParenthsesExpr(ParameterExpression p1)
        {
            switch (look.TokenTag) {
                case '(':
                    Move();
                    // A bracketed group is a full boolean expression, so an OR inside brackets can
                    // be grouped under AND or NOT.
                    var expr = BoolExpr(p1);
                    Match(')');
                    return expr;

                case Tag.TRUE:
                    var trueExpression = Expression.Constant(true);
                    Move();
                    return trueExpression;

                case Tag.FALSE:
                    var falseExpression = Expression.Constant(false);
                    Move();
                    return falseExpression;

                // An identifier in boolean position starts a comparison or a bare boolean test.
                // Numbers and strings in this position fall to the default branch and are
                // rejected.
                case Tag.ID:
                    return ComparisonExpr(p1);

                default:
                    throw new ParserException(StringUtilities.FormatWith("Error while trying to match '{0}'", (char)look.TokenTag), null, lex.Expression, lex.Index);
            }
        }
        
        private Expression ComparisonExpr(ParameterExpression p1)
        {
            // Captured before ParameterExpr consumes the identifier. The same text serves as the
            // dictionary key and as the first argument of each Test method.
            var comparisonMethodArgument = Expression.Constant(look.ToString());
            var x = ParameterExpr(p1);

            // Both '=' and "==" map to TestEqual, and "<>" maps to TestNotEqual. The right side is
            // one ConstantExpr, so a bare word there, as in MODE = Process, is passed as the
            // string "Process".
            switch (look.TokenTag) {
                case '=':
                case Tag.EQ:
                    Move();
                    return Func3Args("TestEqual", x, comparisonMethodArgument, ConstantExpr());

                case Tag.NE:
                    Move();
                    return Func3Args("TestNotEqual", x, comparisonMethodArgument, ConstantExpr());

                case '<':
                    Move();
                    return Func3Args("TestLessThan", x, comparisonMethodArgument, ConstantExpr());

                case Tag.LE:
                    Move();
                    return Func3Args("TestLessThanOrEqual", x, comparisonMethodArgument, ConstantExpr());

                case '>':
                    Move();
                    return Func3Args("TestGreaterThan", x, comparisonMethodArgument, ConstantExpr());

                case Tag.GE:
                    Move();
                    return Func3Args("TestGreaterThanOrEqual", x, comparisonMethodArgument, ConstantExpr());

                case ')':
                case Tag.AND:
                case Tag.OR:
                case EndMarker:
                    // A name with no operator, followed by ')', AND, OR or the end, becomes
                    // TestBoolean(name).
                    return Func2Args("TestBoolean", x, comparisonMethodArgument);
            }

            // Any other following token leaves a lookup that is not bool. BoolExpr's follow check
            // then reports that token.
            return x;
        }

        private static Expression Func3Args(string funcName, Expression argument1, Expression argument2, Expression argument3)
        {
            // Find which method to apply base on the given argument information
            var methodInfo = typeof(ISimObjectInConditionExpressions).GetMethod(funcName, new[] { argument2.Type, argument3.Type });

            if(methodInfo == null) {
                // The lookup runs while parsing, so an unsupported constant type fails when the
                // tree is built, not when the delegate runs.
                throw new MissingMethodException(StringUtilities.FormatWith("Method {0}({1}{2}) was not found in the Parameter class", funcName, argument2.Type, argument3.Type));
            }

            return Expression.Call(argument1, methodInfo, argument2, argument3);
        }

        private static Expression Func2Args(string funcName, Expression argument1, Expression argument2)
        {
            // Find which method to apply base on the given argument information
            var methodInfo = typeof(ISimObjectInConditionExpressions).GetMethod(funcName, new[] { argument2.Type });

            if(methodInfo == null) {
                throw new MissingMethodException(StringUtilities.FormatWith(StringResources.MethodNotFound, funcName, argument2.Type));
            }

            return Expression.Call(argument1, methodInfo, argument2);
        }

        private Expression ParameterExpr(ParameterExpression p1)
        {
            if (look.TokenTag == Tag.ID) {
                var parameterNameConstant = Expression.Constant(look.ToString());
                // Only the dictionary lookup is built here, so comparison methods run on the
                // stored object itself rather than on a converted value.
                var condition = Expression.Call(p1, ParameterDictionary.ParameterDictionaryGet, parameterNameConstant);

                Move();
                return condition;
            }

            throw new ParserException(StringUtilities.FormatWith("Error while trying to match '{0}'", (char)look.TokenTag), null, lex.Expression, lex.Index);
        }
        
        private Expression ConstantExpr()
        {
            switch (look.TokenTag) {
                case Tag.INTEGER: {
                    // The constant's CLR type (int here, double for REAL, string for STRING and
                    // ID, bool for TRUE and FALSE) is what Func3Args uses to pick an overload.
                    var constantNumExpression = Expression.Constant(((IntegerToken)look).Value);
                    Move();
                    return constantNumExpression;
                }

                case Tag.REAL: {
                    var constantRedalExpression = Expression.Constant(((RealToken)look).Value);
                    Move();
                    return constantRedalExpression;
                }

                case Tag.STRING: {
                    var constantStringExpression = Expression.Constant(((StringToken)look).Value);
                    Move();
                    return constantStringExpression;
                }

                case Tag.ID: {
                    // This is because string in simple form
                    var constantStringExpression = Expression.Constant(look.ToString());
                    Move();
                    return constantStringExpression;
                }

                case Tag.TRUE: {
                    var constantBoolExpression = Expression.Constant(true);
                    Move();
                    return constantBoolExpression;
                }

                case Tag.FALSE: {
                    var constantBoolExpression = Expression.Constant(false);
                    Move();
                    return constantBoolExpression;
                }

                default: {
                    var errorMsg = StringUtilities.FormatWith("Error while trying to match '{0}'", (char)look.TokenTag);
                    // An unquoted AND, OR or NOT lexes as the keyword rather than as a text value,
                    // so these get a specific message. Quoting the word makes it a string literal.
                    if (look.TokenTag == Tag.OR || look.TokenTag == Tag.AND || look.TokenTag == Tag.NOT) {
                        errorMsg = StringUtilities.FormatWith("Constant Expression cannot be a reserved key word '{0}'. Give the constant with in quotes to accept it as string ", look); 
                    }
                    throw new ParserException(errorMsg, null, lex.Expression, lex.Index);
                }
            }
        }
    }
}
