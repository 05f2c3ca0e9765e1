using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text.RegularExpressions;
using Ixvoto.Math.Exceptions;
using Ixvoto.Math.ParseTreeVisitors;
using Ixvoto.Utilities;
using JetBrains.Annotations;

namespace Ixvoto.Math.Parser
{
	/// <summary>
	/// The formula parser.
	/// </summary>
	public class FormulaParser
	{
		/// <summary>
		/// The sigma character.
		/// </summary>
		public const char SigmaChar = 'Σ';

		/// <summary>
		/// The lowersigma character.
		/// </summary>
		public const char LowerSigmaChar = 'σ';

		/// <summary>
		/// The sigma string.
		/// </summary>
		public const string Sigma = "Σ";

		/// <summary>
		/// The lower sigma string.
		/// </summary>
		public const string LowerSigma = "σ";

		/// <summary>
		/// The regular expression for the variable name.
		/// </summary>
		private static readonly Regex VariableNameRegularExpression = new Regex("\\[\\]", RegexOptions.Compiled);

		/// <summary>
		/// The lexer.
		/// </summary>
		private readonly Lexer lex;

		/// <summary>
		/// The look.
		/// </summary>
		private Token look;

		/// <summary>
		/// The variable counter.
		/// </summary>
		private int variableCounter;

		/// <summary>
		/// The der flag.
		/// </summary>
		private bool derFlag;

		/// <summary>
		/// The tear flag.
		/// </summary>
		private bool tearFlag;

		/// <summary>
		/// Sets hasBrackets to True
		/// </summary>
		private bool allowBrackets;

		/// <summary>
		/// Contains set data
		/// </summary>
		private SetInfo setInfo;

		/// <summary>
		/// Gets the VariableMaps.
		/// </summary>
		public Dictionary<int, string> VariableMaps { get; private set; }

		/// <summary>
		/// Gets the HorizontalVarNamesMap if variable name contains brackets
		/// </summary>
		public Dictionary<int, string> HorizontalVarNamesMap { get; private set; }

		/// <summary>
		/// Map to hold the set variables
		/// </summary>
		public Dictionary<string, (string SetElements, bool IsComplementary)> SetVariablesMap { get; private set; }

		/// <summary>
		/// Gets or sets the DerVariables.
		/// </summary>
		public HashSet<string> DerVariables { get; private set; }

		/// <summary>
		/// Gets or sets the TearVariables.
		/// </summary>
		public HashSet<string> TearVariables { get; private set; }

		/// <summary>
		/// Gets or sets the Variables list of variables, which are both tear and non-tear varible.
		/// </summary>
		public HashSet<string> VariblesBothTearAndNonTear { get; private set; }

		/// <summary>
		/// Gets or sets the variables that used in the totalize function
		/// </summary>
		public HashSet<string> TotalizedVariables { get; private set; }

		/// <summary>
		/// Gets the variables names in the equation
		/// </summary>
		public HashSet<string> VarNamesInEquation { get; private set; }

		/// <summary>
		/// Gets set data
		/// </summary>
		public SetInfo SetInfo => setInfo;

		/// <summary>
		/// Initializes a new instance of the <see cref="FormulaParser" /> class.
		/// </summary>
		/// <param name="lexer">The lexer.</param>
		public FormulaParser(Lexer lexer)
		{
			lex = lexer;
			VariableMaps = new Dictionary<int, string>();
			VarNamesInEquation = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
			HorizontalVarNamesMap = new Dictionary<int, string>();
			// The first token is read eagerly, so a parse starts with look already set. A lexer
			// error on the first token therefore surfaces here, in the constructor.
			Move();
		}

		/// <summary>
		/// Gets or sets the prefix.
		/// </summary>
		/// <value>
		/// The prefix.
		/// </value>
		public string Prefix { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether [preserved case].
		/// </summary>
		/// <value>
		/// <c>true</c> if [preserved case]; otherwise, <c>false</c>.
		/// </value>
		public bool PreservedCase { get; set; }

		/// <summary>
		/// The build expression.
		/// </summary>
		/// <returns>
		/// The <see cref="Expression" />.
		/// </returns>
		public Expression<Func<double[], bool>> BuildExpression()
		{
			// Set data is reset on each build, but the variable maps and the counter are not, so
			// building twice on one instance keeps extending the same slots.
			setInfo = new SetInfo();
			var p1 = Expression.Parameter(typeof(double[]));
			return Expression.Lambda<Func<double[], bool>>(AssignExpr(p1), p1);
		}

		/// <summary>
		/// Prepares <paramref name="ins"/> to be compiled in the scope of the <paramref name="prefix"/>,
		/// by stripping the prefix, if it appears at the beginning of the variable
		/// </summary>
		/// <param name="prefix">Model name</param>
		/// <param name="ins">Source code to compile</param>
		/// <returns>
		/// Sanitized source code
		/// </returns>
		public static string SanitizeModelPrefix(string prefix, string ins)
		{
			var result = ins;
			if (!string.IsNullOrEmpty(prefix))
			{
				// Only a prefix followed by a dot is stripped, compared without regard to case.
				// With prefix "crude", "CRUDE.flow" becomes "flow", while "crudeflow" is left
				// unchanged.
				var tmpPrefix = prefix + '.';
				if (ins.StartsWith(tmpPrefix, StringComparison.OrdinalIgnoreCase))
				{
					result = ins.Substring(tmpPrefix.Length);
				}
			}

			return result;
		}

		/// <summary>
		/// The move.
		/// </summary>
		private void Move()
		{
			look = lex.Scan();
		}

		/// <summary>
		/// The match.
		/// </summary>
		/// <param name="t">
		/// The t.
		/// </param>
		/// <exception cref="ParserException">
		/// </exception>
		private void Match(int t, Token prevToken = null)
		{
			if (look.TokenTag == t)
			{
				Move();
			}
			else
			{
				// The expected tag is printed as a char. This reads correctly only for
				// single-character tags.
				var exceptionString = prevToken == null
					? StringUtilities.FormatWith("Error while trying to match '{0}'", (char)t)
					: StringUtilities.FormatWith("Error while trying to match '{0}' for the reserved word '{1}'", (char)t, prevToken);

				throw new ParserException(exceptionString, null, lex.Formula, lex.Index);
			}
		}

		/// <summary>
		/// The peek.
		/// </summary>
		/// <param name="t">
		/// The t.
		/// </param>
		/// <returns>
		/// The <see cref="bool" />.
		/// </returns>
		private bool Peek(int t)
		{
			if (look.TokenTag == t)
			{
				Move();
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// The assign expr.
		/// </summary>
		/// <param name="p1">The p 1.</param>
		/// <returns>
		/// The operator or operand
		/// </returns>
		/// <exception cref="ParserException">
		/// String indicating that there is a syntax error within the formula.
		/// </exception>
		private Expression AssignExpr(ParameterExpression p1)
		{
			var leftExpression = RelationExpr(p1);
			Match('=');
			var rightExpression = RelationExpr(p1);
			// The '=' that separates the two sides becomes an equality test, so the compiled
			// delegate reports whether the equation holds for the given values.
			var returnExpression = Expression.Equal(leftExpression, rightExpression);
			// A single trailing ';' is allowed. Any other token left over after the right-hand
			// side is an error.
			if (look.TokenTag == ';')
			{
				Move();
			}

			if (look.TokenTag != Tag.EOF)
			{
				throw new ParserException(StringUtilities.FormatWith("Error while trying to match '{0}'", look), null, lex.Formula, lex.Index);
			}

			return returnExpression;
		}

		/// <summary>
		/// Provides a test to see if two terms are equal.  This method is used when comparing the results of an equation; such as a == b.
		/// </summary>
		/// <param name="p1">The p 1.</param>
		/// <returns>
		/// The <see cref="Expression" />.
		/// </returns>
		private Expression RelationExpr(ParameterExpression p1)
		{
			var x = ArithExpr(p1);
			switch (look.TokenTag)
			{
				case '<':
					throw new ParserException("Operator '<' is not supported", null, lex.Formula, lex.Index);
				case Tag.LE:
					throw new ParserException("Operator '<=' is not supported", null, lex.Formula, lex.Index);
				case '>':
					throw new ParserException("Operator '>' is not supported", null, lex.Formula, lex.Index);
				case Tag.GE:
					throw new ParserException("Operator '>=' is not supported", null, lex.Formula, lex.Index);
				case Tag.EQ:
					Move();
					return Expression.Equal(x, ArithExpr(p1));
				case Tag.NE:
					Move();
					return Expression.NotEqual(x, ArithExpr(p1));
				default:
					return x;
			}
		}

		/// <summary>
		/// The arith expr.
		/// </summary>
		/// <param name="p1">The p 1.</param>
		/// <returns>
		/// The operator or operand.
		/// </returns>
		private Expression ArithExpr(ParameterExpression p1)
		{
			var tag = -1;
			if (look.TokenTag == '+' || look.TokenTag == '-')
			{
				tag = look.TokenTag;
				Move();
			}

			var x = MultExpr(p1);
			switch (tag)
			{
				case '-':
					{
						// Precompute the *-1 for constant Doubles to avoid them being 
						// computed inside the method every iteration and to avoid compromising
						// our ability to perform caching of constants
						if (x.NodeType == ExpressionType.Constant && x.Type == typeof(double))
						{
							var value = (double)((ConstantExpression)x).Value * -1;
							x = Expression.Constant(value);
						}
						else
						{
							// The minus applies to the first MultExpr only, so "-a^2" parses as
							// -(a^2) and "-a+b" as (-a)+b.
							x = Expression.Multiply(Expression.Constant(-1.0), x);
						}

						break;
					}
			}

			// Addition and subtraction are folded from left to right, so "a-b-c" becomes (a-b)-c.
			while (look.TokenTag == '+' || look.TokenTag == '-')
			{
				var prevToken = look;
				Move();

				switch (prevToken.TokenTag)
				{
					case '+':
						x = Expression.Add(x, MultExpr(p1));
						break;
					case '-':
						x = Expression.Subtract(x, MultExpr(p1));
						break;
				}
			}

			return x;
		}

		/// <summary>
		/// The mult expr.
		/// </summary>
		/// <param name="p1">The p 1.</param>
		/// <returns>
		/// The operator or operand.
		/// </returns>
		private Expression MultExpr(ParameterExpression p1)
		{
			var x = ExponentExpr(p1);
			while (look.TokenTag == '*' || look.TokenTag == '/')
			{
				var prevToken = look;
				Move();
				if (prevToken.TokenTag == '*')
				{
					x = Expression.Multiply(x, ExponentExpr(p1));
				}
				else if (prevToken.TokenTag == '/')
				{
					var exponentExpr = ExponentExpr(p1);

					// Division is delegated to our Divide method, if one exists for the argument types.
					MethodInfo mi_Divide = typeof(SimSciMath).GetMethod("Divide", new[] { x.Type, exponentExpr.Type });
					if (mi_Divide != null)
					{
						x = Expression.Call(mi_Divide, x, exponentExpr);
					}
					else
					{
						x = Expression.Divide(x, exponentExpr);
					}
				}
			}

			return x;
		}

		/// <summary>
		/// The exponent expr.
		/// </summary>
		/// <param name="p1">The p 1.</param>
		/// <returns>
		/// The operator or operand.
		/// </returns>
		private Expression ExponentExpr(ParameterExpression p1)
		{
			var x = PrimaryExpr(p1);
			// There is no loop, so only one '^' is taken. In "a^b^c" the second '^' is left
			// unparsed and causes a syntax error further up.
			if (look.TokenTag == '^')
			{
				Move();
				// The exponent is a primary expression, so "a^-1" fails to parse and "a^(-1)" must
				// be written instead.
				var powExpr = PrimaryExpr(p1);

				// Exponentiation is delegated to our Pow method, if one exists for the argument types.
				var mi_pow = typeof(SimSciMath).GetMethod("Pow", new[] { x.Type, powExpr.Type });
				if (mi_pow != null)
				{
					x = Expression.Call(mi_pow, x, powExpr);
				}
				else
				{
					x = Expression.Power(x, powExpr);
				}
			}

			return x;
		}

		/// <summary>
		/// The primary expr.
		/// </summary>
		/// <param name="p1">The p 1.</param>
		/// <returns>
		/// The <see cref="Expression" />.
		/// </returns>
		/// <exception cref="ParserException">
		/// String indicating that there is a syntax error within the formula.
		/// </exception>
		private Expression PrimaryExpr(ParameterExpression p1)
		{
			switch (look.TokenTag)
			{
				case '(':
					{
						Move();
						var x = RelationExpr(p1);
						Match(')');
						return x;
					}

				// literal or constant
				case Tag.NUM:
					{
						var x = Expression.Constant(((RealToken)look).Value);
						Move();
						return x;
					}

				// variable name
				case Tag.VARIABLENAME:
					{
						return PrimaryExprForVariableName(p1);
					}

				// Set notation
				case Tag.SET:
					{
						return PrimaryExprForSetNotation(p1);
					}

				// abs
				case Tag.ABS:
					{
						return MathFunc(p1, "Abs");
					}

				// sign
				case Tag.SIGN:
					{
						return MathFunc(p1, "Sign");
					}

				// sqrt
				case Tag.SQRT:
					{
						return MathFunc(p1, "Sqrt");
					}

				// FSqrt (DensityCorrectedFlowSquareRoot)
				case Tag.FSQRT:
					{
						return MathFunc2Args(p1, "FSqrt");
					}

				// min
				case Tag.MIN:
					{
						return MathArrayFunc(p1, "Min");
					}

				// max
				case Tag.MAX:
					{
						return MathArrayFunc(p1, "Max");
					}

				// der
				case Tag.DER:
					{
						return MathDerFunc(p1, "Der");
					}

				// Sum
				case Tag.SUM:
					{
						// Bracketed names are accepted only while Sum's arguments are being
						// parsed. The flag is not restored if parsing throws, so that instance
						// should not be reused after a failure.
						allowBrackets = true;
						var result = MathArrayFunc(p1, "Sum");
						allowBrackets = false;
						return result;
					}

				// Totalize
				case Tag.TOTALIZE:
					{
						return TotalizeExpression(p1, "Totalize");
					}

				// tear
				case Tag.TEAR:
					{
						return MathTearFunc(p1, "Tear");
					}

				// sin
				case Tag.SIN:
					{
						return MathFunc(p1, "Sin");
					}

				// cos
				case Tag.COS:
					{
						return MathFunc(p1, "Cos");
					}

				// tan
				case Tag.TAN:
					{
						return MathFunc(p1, "Tan");
					}

				// arcsin
				case Tag.ARCSIN:
					{
						return MathFunc(p1, "ArcSin");
					}

				// arccos
				case Tag.ARCCOS:
					{
						return MathFunc(p1, "ArcCos");
					}

				// arctan
				case Tag.ARCTAN:
					{
						return MathFunc(p1, "ArcTan");
					}

				// exp
				case Tag.EXP:
					{
						return MathFunc(p1, "Exp");
					}

				// ln
				case Tag.LN:
					{
						return MathFunc(p1, "Ln");
					}

				// log10
				case Tag.LOG10:
					{
						return MathFunc(p1, "Log10");
					}

				// Select
				case Tag.SELECT:
					{
						return MathFunc4Args(p1, "Select");
					}

				// Any token that cannot start an operand ends up here, including a closing
				// parenthesis or an operator appearing where an operand is expected.
				default:
					{
						// Currently the only way to get here is if the compiled formula has an operator without any operands.
						throw new ParserException(
							StringUtilities.FormatWith("Error while trying to match '{0}'", (char)look.TokenTag), null, lex.Formula, lex.Index);
					}
			}
		}

		/// <summary>
		/// The getVariableName method is used by PrimaryExpr to handle a single variable name.
		/// </summary>
		/// <param name="p1">The p 1.</param>
		/// <returns>
		/// The <see cref="Expression" />.
		/// </returns>
		private Expression PrimaryExprForVariableName(ParameterExpression p1)
		{
			var variableName = RemoveDoubleQuotesAroundIndexNameInTheNextVariable();

			// add the Prefix, if any
			var nameWithPrefix = GetVariableName(variableName);

			// Check if the nameWithPrefix contains Brackets. If yes, then check if it contains 'Sum'
			// prefix with brackets. If yes, it means the variable name is horizontal var name for
			// 'Sum' method. In this case set 'hasBrackets' variable to true. If the variable name does
			// not contain 'Sum' then just throw exception stating invalid syntax with brackets.
			CheckVariableName(nameWithPrefix);

			// Get the index of the variable
			var mapVariableName = GetVariableIndex(nameWithPrefix);

			// Create index
			var index = Expression.Constant(mapVariableName, typeof(int));
			// Variables compile to a direct read from the values array at the mapped slot, so
			// callers must fill the array using VariableMaps.
			var variableValue = Expression.ArrayIndex(p1, index);

			// Move to the next token. For example - while building expression for '([A]+[B]+i)' the first method called is AssignExpr.
			// AssignExpr in turn calls RelationExpr. RelationExpr calls ArithExpr which calls MultExpr. MultExpr call ExponentExpr. ExponentExpr call PrimaryExpr.
			// When PrimaryExpr is hit, the token could be '(', '[A]' etc. PrimaryExpr method needs to move one token ahead for every case handled. Because once it returns
			// back to ArithExpr, the control expects that it is the next token. To build complex expression like '([A]+[B]+i)', all these functions are called
			// recursively and the token needs to be moved accordingly.
			Move();

			// Return
			return variableValue;
		}

		/// <summary>
		/// The PrimaryExprForSetNotation handles the Set notation.
		/// </summary>
		/// <param name="p1">The p 1.</param>
		/// <returns>
		/// The <see cref="Expression" />.
		/// </returns>
		private Expression PrimaryExprForSetNotation(ParameterExpression p1)
		{
			var variableName = GetVariableNameForSetTokenElement();
			var setToken = (SetToken)look;
			// A set value containing a dot refers to an existing set variable; it is recorded in
			// SetVariablesMap and no new set is built. Any other value is parsed as a list of
			// elements.
			if (!string.IsNullOrEmpty(setToken.Value) &&
				StringUtilities.Contains(setToken.Value, '.'))
			{
				CheckVariableName(variableName);
			}

			var mapVariableName = GetVariableIndex(variableName);

			// Create index
			var index = Expression.Constant(mapVariableName, typeof(int));
			Expression variableValue = Expression.ArrayIndex(p1, index);

			if (!string.IsNullOrEmpty(setToken.Value) &&
				StringUtilities.Contains(setToken.Value, '.'))
			{
				SetDataForSetVariableMap(setToken);
				Move();
				return variableValue;
			}

			setInfo.CreateSetFromCommaSeparatedElements(lex, setToken);
			Move();

			return variableValue;
		}

		/// <summary>
		/// SetDataForSetVariableMap values. This for the existing variable
		/// </summary>
		/// <param name="newSetToken"></param>
		private void SetDataForSetVariableMap(SetToken newSetToken)
		{
			// get the existing set data and set the new values to the existing set variable.
			if (SetVariablesMap == null)
			{
				SetVariablesMap =
					new Dictionary<string, (string SetElements, bool IsComplementary)>(StringComparer.OrdinalIgnoreCase);
			}

			// Keys and elements are stored lowercased, whatever PreservedCase says.
			var identifier = newSetToken.Identifier.ToLowerInvariant();
			var setElements = newSetToken.Value.Trim().ToLowerInvariant();

			var items = identifier.Split('.');
			if (items.Length == 1)
			{
				// Stand alone variable. set the values to the map
				SetVariablesMap[identifier] = (setElements, newSetToken.IsComplementary);
			}
			else if (items.Length == 2)
			{
				// the variable can be a property of a UOM model, such as: G[ex].Booleans.
				var index = items[0].IndexOf('[');
				// Any index on the model part is dropped, so "G[ex].Booleans" is stored under
				// "g.booleans". Identifiers with three or more dotted parts are not recorded at
				// all.
				if (index > 0)
				{
					identifier = items[0].Substring(0, index) + "." + items[1];
				}

				// set the values to the map
				SetVariablesMap[identifier] = (setElements, newSetToken.IsComplementary);
			}
		}

		/// <summary>
		/// RemoveDoubleQuotesAroundIndexNameInTheNextVariable: RemoveDoubleQuotesAroundIndexNameInTheNextVariable removes the double quotes around the index name.
		/// This needs to be done for variables having array index. The function handles only one index. If there are multiple index, it will be successful on the first index
		/// pair. The second index pair would error out. However, this also means that the double quotes should remain for the rest of the indexes and that is why we don't
		/// remove it.
		/// </summary>
		/// <returns>The <see cref="string"/>.</returns>
		private string RemoveDoubleQuotesAroundIndexNameInTheNextVariable()
		{
			var variableName = look.ToString();
			// Quotes are removed only where the exact pairs ["  and "] both occur, so [x"] is left
			// unchanged.
			if (StringUtilities.Contains(variableName, "[\"", StringComparison.Ordinal) && StringUtilities.Contains(variableName, "\"]", StringComparison.Ordinal))
			{
				variableName = variableName.Replace("[\"", "[");
				variableName = variableName.Replace("\"]", "]");
			}

			return variableName;
		}

		/// <summary>
		/// The GetVariableName method returns variableName where the prefix is added, if any.
		/// If the prefix is identified, the variableName changes to prefix.variableName.
		/// Also, take care of the PreservedCase setting.
		/// example: variableName "crudeflow" to "crude.crudeflow" (with the preservedCase flag false)
		/// </summary>
		/// <param name="variableName">The variable name.</param>
		/// <returns>The variable name with prefix added, if any.</returns>
		private string GetVariableName(string variableName)
		{
			if (!string.IsNullOrEmpty(Prefix))
			{
				variableName = Prefix + "." + variableName;
			}

			// When PreservedCase is off, names are lowercased after the prefix is added, so the
			// prefix is lowercased too.
			variableName = PreservedCase ? variableName : variableName.ToLowerInvariant();

			return variableName;
		}

		/// <summary>
		/// The GetVariableName method returns variableName where the prefix is added, if any for Set Token.
		/// If the prefix is identified, the variableName changes to prefix.variableName.
		/// Also, take care of the PreservedCase setting.
		/// example: variableName "crudeflow" to "crude.crudeflow" (with the preservedCase flag false)
		/// </summary>
		/// <returns>The variable name with prefix added, if any.</returns>
		private string GetVariableNameForSetTokenElement()
		{
			var setToken = (SetToken)look;
			var variableName = setToken.Identifier;
			if (!string.IsNullOrEmpty(Prefix))
			{
				variableName = Prefix + "." + setToken.Identifier;
			}

			variableName = PreservedCase ? variableName : variableName.ToLowerInvariant();

			return variableName;
		}

		/// <summary>
		/// CheckVariableName checks if the variable name contains '[]'.
		/// If yes, it should be a horizontal espression, else it should error out. This happens because we remove any '[' or ']'
		/// pattern from the variable names. Except for the tokens '[]' a variable name cannot contain '[' or ']'.
		/// </summary>
		/// <param name="variableName">The variable name to check.</param>
		/// <exception cref="ParserException">Invalid syntax [].</exception>
		private void CheckVariableName(string variableName)
		{
			if (variableName.Contains("[]"))
			{
				var hasBrackets = false;
				// Exactly one "[]" pair is allowed, and only inside Sum. A name with two or more
				// pairs, or one used outside Sum, is rejected.
				if (allowBrackets && VariableNameRegularExpression.Matches(variableName).Count == 1)
				{
					hasBrackets = true;
					var horName = variableName.ToLowerInvariant();
					// This is a linear search for an existing entry. The first occurrence is
					// stored under the counter value current at that time, which GetVariableIndex
					// then assigns when the name is new.
					var existingHorizontalVarName = HorizontalVarNamesMap.FirstOrDefault(x => x.Value == horName).Value;

					// if it does not contain horizontal variable name add to the map.
					if (existingHorizontalVarName == null)
					{
						HorizontalVarNamesMap[variableCounter] = horName;
					}
				}

				if (!hasBrackets)
				{
					throw new ParserException("Invalid syntax []", null, lex.Formula, lex.Index);
				}
			}
		}

		/// <summary>
		/// The getVariableIndex method, if needed, inserts a new variable into the VariableMaps and VariablesValues hash
		/// and then returns the appropriate index for the variable.
		/// </summary>
		/// <param name="variableName">The variable name.</param>
		/// <returns>The integer index.</returns>
		private int GetVariableIndex(string variableName)
		{
			// The "[]" marker is removed before mapping, so "x[]" inside Sum and a plain "x" share
			// one array slot.
			var name = variableName.Replace("[]", string.Empty);

			if (!derFlag)
			{
				// A name is recorded as both tear and non-tear in two cases: it is used plainly
				// after having been torn, or it is torn after having been used plainly. Variables
				// inside der are left out of this check and out of VarNamesInEquation.
				if ((TearVariables != null && !tearFlag && TearVariables.Contains(name)) || (tearFlag && VarNamesInEquation.Contains(name)))
				{
					if (VariblesBothTearAndNonTear == null)
					{
						VariblesBothTearAndNonTear = new HashSet<string>();
					}

					VariblesBothTearAndNonTear.Add(name);
				}

				VarNamesInEquation.Add(name);
			}

			// Both flags are cleared on every lookup, so der and tear affect only the first
			// variable index resolved after they are set, which is the variable inside their
			// parentheses.
			derFlag = false;
			tearFlag = false;

			// Linear search over the whole map on every variable reference, so lookup cost grows
			// with the number of distinct variables. Names compare case-insensitively here, so "A"
			// and "a" share one slot even when PreservedCase is on.
			var kvp = VariableMaps.FirstOrDefault(x => x.Value.Equals(name, StringComparison.OrdinalIgnoreCase));
			if (kvp.Value != null)
			{
				return kvp.Key;
			}

			// A new name takes the current counter value as its array slot and the counter then
			// advances, so slots are handed out densely in order of first appearance: the first
			// three distinct names get 0, 1 and 2.
			VariableMaps[variableCounter] = name;
			return variableCounter++;
		}

		/// <summary>
		/// The MathFunc method handles all the single parameter math functions.
		/// It first matches the name of the function and then calls the ArithExpr function and encapsulates the
		/// expression within a Function class.
		/// </summary>
		/// <param name="p1">The expression with already calculated Variable Index.</param>
		/// <param name="funcName">The function name.</param>
		/// <returns>The expression encapsulated within a Function.</returns>
		private Expression MathFunc(ParameterExpression p1, string funcName)
		{
			var prevToken = look;
			Move();
			Match('(', prevToken);
			var argument = ArithExpr(p1);
			Match(')');

			// first search for ZaldeLinMath function with right argument type, then System.Math
			var mi = typeof(SimSciMath).GetMethod(funcName, new[] { argument.Type }) ?? typeof(System.Math).GetMethod(funcName, new[] { typeof(double) });
			if (mi == null)
			{
				MethodInZaldeLinMathNotFound(funcName, argument);
			}

			// A constant argument is evaluated once, here. This is safe only because every
			// argument of MathFunc is a value and not a variable slot.
			if (argument.NodeType == ExpressionType.Constant)
			{
				return Expression.Constant(InvokeMethodHandleMathException(argument, mi));
			}

			return Expression.Call(mi, argument);
		}

		/// <summary>
		/// Final step when building a method call expression whose arguments are all constant. Each argument expression has to be evaluated to its constant value before
		/// Method call/invoke. This method also handles the zaldeLinMath exception ParserException. This is only for method information.
		/// Logically, this method catches the zaldeLinMath exception and in turn throws a ParserException if it is a zaldeLinMath exception.
		/// MethodInfo.Invoke method always throws a TargetInvocation Exception which is not informative to the user. As a result this method was created
		/// that checks if our ZaldeLinException has occurred and re-throws a ParserException.
		/// </summary>
		/// <param name="argument">The argument expression.</param>
		/// <param name="mi">The method information.</param>
		/// <returns>A constant expression.</returns>
		private static object InvokeMethodHandleMathException(Expression argument, MethodInfo mi)
		{
			var constant = (ConstantExpression)argument;
			try
			{
				return mi.Invoke(null, new[] { constant.Value });
			}
			catch (Exception ex)
			{
				// Invoke wraps whatever the target throws in a TargetInvocationException. Only
				// math-library errors are turned into a parser error; anything else is rethrown
				// wrapped.
				if (ex.InnerException is SimSciMathException)
				{
					// The rebuilt exception carries no formula or position, unlike the ones the
					// syntax errors raise.
					throw new ParserException(ex.InnerException.Message);
				}

				throw;
			}
		}

		/// <summary>
		/// Handles all der math functions.
		/// </summary>
		/// <param name="p1">The p1.</param>
		/// <param name="funcName">The function name.</param>
		/// <returns>The <see cref="Expression"/>.</returns>
		private Expression MathDerFunc(ParameterExpression p1, string funcName)
		{
			var prevToken = look;
			derFlag = true;
			Move();
			Match('(', prevToken);

			var argument1 = ArithExpr(p1);
			Match(')');

			double value;
			if (argument1.Type == typeof(double))
			{
				var isConstantDouble = ExpressionTools.IsConstantDoubleNode(argument1, out value);

				if (isConstantDouble)
				{
					DerConstantDoubleNotSupported(value);
				}
			}

			// der(Not Enough Params0 + Not Enough Params1)
			// Currently, the Der function contains two parameters: The arithmetic expression in the parenthesis, followed by the backing field.
			// For example, Der(3x) will generate the Der method with two parameters like below:
			// Ixvoto.Math.ZaldeLinMath.Der(3x, z[1])
			// But Der(Param_0[0]+ Param_0[1])(OR Der(Param_0[0]- Param_0[1])/ Der(Param_0[0]*Param_0[1] OR Der(Param_0[0]/Param_0[1])) will generate the error that is invalid.
			if (IsComplexExpression(argument1))
			{
				DerInvalidArguments(argument1);
			}

			var mi = typeof(SimSciMath).GetMethod(funcName, new[] { argument1.Type, argument1.Type });
			if (mi == null)
			{
				MethodInZaldeLinMathNotFoundEx(funcName, argument1);
			}

			// This reads the slot number back out of the argument's printed form. It relies on the
			// argument being a plain array access, which IsComplexExpression has just enforced.
			var varName = GetNameFromValue(argument1);
			DerVariablesAdd(varName);
			// This must run before the counter is read and advanced below, because it stores the
			// dxdt name under the current counter value.
			DerHandleDxDt(varName);
			// The backing slot is the counter value that DerHandleDxDt has just registered under
			// the dxdt name. It must be read before the increment, or the call would index a slot
			// with no name in VariableMaps.
			var index2 = Expression.Constant(variableCounter);
			variableCounter++;
			var expr2 = Expression.ArrayIndex(p1, index2);
			return Expression.Call(mi, argument1, expr2);
		}

		/// <summary>
		/// Checks if the Dictionary DerVariables for an arithmetic expression exists.
		/// If it does not exist, create a new one and add it. This function will only be used if expression contains der.
		/// </summary>
		/// <param name="argument1">der expression name.</param>
		private void DerVariablesAdd(string argument1)
		{
			if (DerVariables == null)
			{
				DerVariables = new HashSet<string>();
			}

			DerVariables.Add(argument1);
		}

		/// <summary>
		/// Adds dxdt variable that will be used for "der".
		/// </summary>
		/// <param name="argument1"> The name of the variable to be used in der.</param>
		private void DerHandleDxDt(string argument1)
		{
			// Name to be used for backing field.
			var dxdtname = BuildDxdtName(argument1);
			// Dictionary.Add throws if this counter value is already a key. Each der call
			// therefore always takes a fresh slot, even when the same derivative appears twice in
			// one equation.
			VariableMaps.Add(variableCounter, dxdtname);
			VarNamesInEquation.Add(dxdtname);
		}

		/// <summary>
		/// Method to throw an exception when the method is not found in ZaldeLinMath.
		/// </summary>
		/// <param name="funcName">The program is trying to match this function.</param>
		/// <param name="argument">The arguments being worked with.</param>
		[ContractAnnotation("=> halt")]
		private static void MethodInZaldeLinMathNotFound(string funcName, Expression argument)
		{
			throw new MissingMethodException(StringUtilities.FormatWith("Method {0}({1}) was not found in the ZaldeLinMath library", funcName, argument.Type));
		}

		/// <summary>
		/// Method to throw an exception when the method is not found in ZaldeLinMath.
		/// </summary>
		/// <param name="funcName">The program is trying to match this function.</param>
		/// <param name="argument">The arguments being worked with.</param>
		[ContractAnnotation("=> halt")]
		private static void MethodInZaldeLinMathNotFoundEx(string funcName, Expression argument)
		{
			throw new MissingMethodException(StringUtilities.FormatWith("Method {0}({1}, {2}) was not found in the ZaldeLinMath library", funcName, argument.Type, argument.Type));
		}

		/// <summary>
		/// Method to throw an exception when der function is defined with an invalid arguments.
		/// </summary>
		/// <param name="argument">The complex expression the program is taking as an argument.</param>
		[ContractAnnotation("=> halt")]
		private void DerInvalidArguments(Expression argument)
		{
			var ind = argument.ToString();

			foreach (var kvp in VariableMaps)
			{
				var stringToReplace = "Param_0[" + kvp.Key.ToString(CultureInfo.InvariantCulture) + "]";
				ind = ind.Replace(stringToReplace, kvp.Value);
			}

			throw new ParserException("Invalid arguments to 'der' function " + ind);
		}

		/// <summary>
		/// Method to throw an exception when Derivative of Constant Double is not supported.
		/// </summary>
		/// <param name="value">The constant double value.</param>
		[ContractAnnotation("=> halt")]
		private static void DerConstantDoubleNotSupported(double value)
		{
			throw new ParserException(StringUtilities.FormatWith("Derivative of Constant Double ({0}) is not supported", value));
		}

		/// <summary>
		/// The build dxdt name.
		/// </summary>
		/// <param name="argument1">
		/// The argument 1.
		/// </param>
		/// <returns>
		/// The <see cref="string"/>.
		/// </returns>
		private static string BuildDxdtName(string argument1)
		{
			var lastDot = argument1.LastIndexOf('.');

			string result;
			if (lastDot >= 0)
			{
				var first = argument1.Substring(0, lastDot);
				var rest = argument1.Substring(lastDot + 1);

				var int1 = rest.IndexOf('[') + 1;

				if (int1 > 0)
				{
					var int2 = rest.IndexOf(']', int1);

					// For "m.x[a]", rest is "x[a]", int1 is 2 and int2 is 3, so name1 is "a",
					// name0 is "x", and the result is "m.dxdt[a]".
					var name1 = rest.Substring(int1, int2 - int1);

					var name0 = rest.Substring(0, int1 - 1);

					result = first + ".d" + name0 + "dt[" + name1 + "]";
				}
				else
				{
					// A name such as "m.x" becomes "m.dxdt". Only the part after the last dot
					// takes the d and dt.
					result = first + ".d" + rest + "dt";
				}
			}
			else
			{
				// A name with no dot, such as "x", becomes "dxdt".
				result = "d" + argument1 + "dt";
			}

			return result;
		}

		/// <summary>
		/// The method GetNameFromValue returns the variable name part from the whole value expression.
		/// </summary>
		/// <param name="argument">
		/// The argument Expression.
		/// </param>
		/// <returns>
		/// <see cref="string"/>.
		/// </returns>
		private string GetNameFromValue(Expression argument)
		{
			var argumentValue = argument.ToString();

			// example: the value expression has the format Param_0[2], where 2 is the variable index
			var int1 = argumentValue.IndexOf('[') + 1;
			var int2 = argumentValue.IndexOf(']', int1);

			var indexValue = argumentValue.Substring(int1, int2 - int1);
			var varIndex = int.Parse(indexValue, CultureInfo.InvariantCulture);

			// This returns null when the slot has no name in the map.
			return VariableMaps.FirstOrDefault(x => x.Key == varIndex).Value;
		}

		/// <summary>
		/// The MathTearFunc method handles all the math Tear functions.
		/// It first matches the name of the function and then calls the ArithExpr function and encapsulates the
		/// expression within a Function class.
		/// </summary>
		/// <param name="p1">The expression with already calculated Variable Index.</param>
		/// <param name="funcName">The function name.</param>
		/// <returns>The <see cref="Expression"/>.</returns>
		private Expression MathTearFunc(ParameterExpression p1, string funcName)
		{
			var prevToken = look;
			tearFlag = true;
			Move();
			Match('(', prevToken);

			var argument1 = ArithExpr(p1);
			Match(')');

			ProcessArgumentsForTear(argument1);

			var mi = typeof(SimSciMath).GetMethod(funcName, new[] { argument1.Type, argument1.Type });

			if (mi == null)
			{
				throw new MissingMethodException(StringUtilities.FormatWith("Method {0}{1} was not found in the ZaldeLinMath library", funcName, argument1.Type));
			}

			return TearExpression(p1, argument1, mi);
		}

		/// <summary>
		/// The tear expression.
		/// </summary>
		/// <param name="p1">
		/// The p 1.
		/// </param>
		/// <param name="argument">
		/// The argument.
		/// </param>
		/// <param name="mi">
		/// The mi.
		/// </param>
		/// <returns>
		/// The <see cref="Expression"/>.
		/// </returns>
		private Expression TearExpression(ParameterExpression p1, Expression argument, MethodInfo mi)
		{
			// We check if the argument is a constant and return constant right way. Calculate constants:
			if (argument.NodeType == ExpressionType.Constant)
			{
				// A double constant never reaches here, because ProcessArgumentsForTear rejects
				// it. This branch only handles constants of other types.
				var constant = (ConstantExpression)argument;

				// Invoke
				return Expression.Constant(mi.Invoke(null, new[] { constant.Value }));
			}

			// non-constant expression:
			var varName = GetNameFromValue(argument);

			// Tear Variables
			if (TearVariables == null)
			{
				TearVariables = new HashSet<string>();
			}

			TearVariables.Add(varName);

			// Name to be used for backing field.
			var dxdtname = "tear_" + varName;
			// As with der, each tear takes a fresh slot named "tear_" plus the variable name. Add
			// throws if this counter key already exists.
			VariableMaps.Add(variableCounter, dxdtname);
			var index2 = Expression.Constant(variableCounter);
			variableCounter++;
			var expr2 = Expression.ArrayIndex(p1, index2);

			return Expression.Call(mi, argument, expr2);
		}

		/// <summary>
		/// Process the arguments for Tear function.
		/// </summary>
		/// <param name="argument">The argument expression.</param>
		private void ProcessArgumentsForTear(Expression argument)
		{
			// tear function with constant double is not required.
			double value;
			if (argument.Type == typeof(double))
			{
				var isConstantDouble = ExpressionTools.IsConstantDoubleNode(argument, out value);

				if (isConstantDouble)
				{
					throw new ParserException(StringUtilities.FormatWith("Tear of Constant Double ({0}) is not supported", value));
				}
			}

			// tear(Not Enough Params0 + Not Enough Params1)
			// Currently, the Tear function contains two parameters: The arithmetic expression in the parenthesis, followed by the backing field.
			// For example, Tear(3x) will generate the Tear method with two parameters like below:
			// Ixvoto.Math.ZaldeLinMath.Tear(3x, z[1])
			// But Tear(Param_0[0]+ Param_0[1])(OR Tear(Param_0[0]- Param_0[1])/ Tear(Param_0[0]*Param_0[1] OR Tear(Param_0[0]/Param_0[1])) will generate the error that is invalid.
			if (IsComplexExpression(argument))
			{
				var ind = argument.ToString();

				foreach (var kvp in VariableMaps)
				{
					var stringToReplace = "Param_0[" + kvp.Key.ToString(CultureInfo.InvariantCulture) + "]";
					ind = ind.Replace(stringToReplace, kvp.Value);
				}

				throw new ParserException("Invalid arguments to 'tear' function " + ind);
			}
		}

		/// <summary>
		/// The TotalizeExpression method handles all 'Totalize' math functions.
		/// It first matches the name of the function and then calls the ArithExpr function and encapsulates the
		/// expression within a Function class.
		/// </summary>
		/// <param name="p1">The expression with already calculated Variable Index.</param>
		/// <param name="funcName">The function name.</param>
		/// <returns>The expression encapsulated within a Function.</returns>
		private Expression TotalizeExpression(ParameterExpression p1, string funcName)
		{
			var prevToken = look;
			Move();
			Match('(', prevToken);
			// Totalize requires its argument to be wrapped in double quotes inside the
			// parentheses.
			Match('"', prevToken);

			var argument1 = ArithExpr(p1);
			if (argument1.Type != typeof(double))
			{
				throw new ParserException(StringUtilities.FormatWith("{0} of type {1} is not supported", funcName, argument1.Type));
			}

			Match('"');
			Match(')');

			// The argument must be a plain variable read for its name to be recovered. No
			// complexity check is made here, unlike der and tear.
			var varName = GetNameFromValue(argument1);
			if (TotalizedVariables == null)
			{
				TotalizedVariables = new HashSet<string>();
			}

			TotalizedVariables.Add(varName);

			var mi = typeof(SimSciMath).GetMethod(funcName, new[] { typeof(double[]) });

			if (mi == null)
			{
				throw new MissingMethodException(StringUtilities.FormatWith("Method {0}{1} was not found in the ZaldeLinMath library", funcName, argument1.Type));
			}

			var argArray = Expression.NewArrayInit(typeof(double), new[] { argument1 });
			return Expression.Call(mi, argArray);
		}

		/// <summary>
		/// The MathArrayFunc method handles all the array math functions (such as 'Min', 'Max').
		/// It first matches the name of the function and then calls the ArithExpr function and encapsulates the
		/// expression within a Function class.
		/// </summary>
		/// <param name="p1">The expression with already calculated Variable Index.</param>
		/// <param name="funcName">The function name.</param>
		/// <returns>The expression encapsulated within a Function.</returns>
		private Expression MathArrayFunc(ParameterExpression p1, string funcName)
		{
			var prevToken = look;
			var arguments = new List<Expression>();
			Move();
			Match('(', prevToken);
			ProcessArgumentForArray(p1, arguments, funcName);

			// The comma-separated arguments are packed into one double array. At least one
			// argument is required.
			while (Peek(','))
			{
				ProcessArgumentForArray(p1, arguments, funcName);
			}

			Match(')');

			var mi = typeof(SimSciMath).GetMethod(funcName, new[] { typeof(double[]) });

			if (mi == null)
			{
				throw new MissingMethodException(StringUtilities.FormatWith("Method{0}({1}) was not found in the ZaldeLinMath library", funcName, typeof(double[])));
			}

			var argArray = Expression.NewArrayInit(typeof(double), arguments);
			return Expression.Call(mi, argArray);
		}

		/// <summary>
		/// The process argument for array.
		/// </summary>
		/// <param name="p1">
		/// The p 1.
		/// </param>
		/// <param name="arguments">
		/// The arguments, a list of arguments.
		/// </param>
		/// <param name="funcName">
		/// The func name.
		/// </param>
		private void ProcessArgumentForArray(ParameterExpression p1, ICollection<Expression> arguments, string funcName)
		{
			var argument = ArithExpr(p1);

			// Only numbers are taken as an argument to the array functions.
			if (argument.Type != typeof(double))
			{
				throw new ParserException(StringUtilities.FormatWith("{0} of type {1} is not supported", funcName, argument.Type));
			}

			arguments.Add(argument);
		}

		/// <summary>
		/// The is complex expression.
		/// </summary>
		/// <param name="argument">
		/// The argument.
		/// </param>
		/// <returns>
		/// The <see cref="bool"/>.
		/// </returns>
		private static bool IsComplexExpression(Expression argument)
		{
			// The Expression 'Argument1' is always going to be either of type Call (means a method call) or of type Multiply
			// In the case 'der(Param_0[0])' 'Argument1' is going to be of type MethodCall. This MethodCall would be 'ZaldeLinGetValue'
			// in all the cases that follow. In the case of 'der(Param_0[0]*Param_0[1]' 'Argument1' would be of type 'Multiply'.
			// So a simple check for MethodCallExpression cast and then an 'IsZaldeLinGetValue' will take care of everything.
			if (argument.NodeType == ExpressionType.Call)
			{
				var methodCall = (MethodCallExpression)argument;
				if (SimSciMath.IsZaldeLinGetValue(methodCall.Method))
				{
					return false;
				}
			}
			else if (argument.NodeType == ExpressionType.Constant || argument.NodeType == ExpressionType.ArrayIndex)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// The MathFunc2Args method handles all the double parameter math functions.
		/// It first matches the name of the function and then calls the ArithExpr function and encapsulates the
		/// expression within a Function class.
		/// </summary>
		/// <param name="p1">The expression with already calculated Variable Index.</param>
		/// <param name="funcName">The function name.</param>
		/// <returns>The expression encapsulated within a Function.</returns>
		private Expression MathFunc2Args(ParameterExpression p1, string funcName)
		{
			var prevToken = look;
			Move();
			Match('(', prevToken);
			var expression1 = ArithExpr(p1);
			Match(',');
			var expression2 = ArithExpr(p1);
			Match(')');

			// search for ZaldeLinMath function with right argument types
			var mi = typeof(SimSciMath).GetMethod(funcName, new[] { expression1.Type, expression2.Type });
			if (mi == null)
			{
				throw new MissingMethodException(StringUtilities.FormatWith("Method {0}({1}, {2}) was not found in the ZaldeLinMath library", funcName, expression1.Type, expression2.Type));
			}

			// A clip that is zero or negative is rejected while parsing only when it is a literal
			// constant. A clip computed at run time goes through unchecked.
			if (mi == SimSciMath.FlowSquareRootDouble && expression2.NodeType == ExpressionType.Constant && (double)((ConstantExpression)expression2).Value <= 0)
			{
				throw new ParserInvalidArgumentException("The value of clip must be > 0");
			}

			// When both arguments are constant, the call is folded into a constant now. Exceptions
			// from this Invoke come out wrapped in TargetInvocationException, because
			// InvokeMethodHandleMathException is not used here.
			if (expression1.NodeType == ExpressionType.Constant && expression2.NodeType == ExpressionType.Constant)
			{
				// We check if the arguments are constants and return constant right way. Calculate constants:
				var constant1 = (ConstantExpression)expression1;
				var constant2 = (ConstantExpression)expression2;

				// Invoke
				return Expression.Constant(mi.Invoke(null, new[] { constant1.Value, constant2.Value }));
			}

			return Expression.Call(mi, expression1, expression2);
		}

		/// <summary>
		/// The MathFunc4Args method handles all the four parameter math functions.
		/// It first matches the name of the function and then calls the ArithExpr function and encapsulates the
		/// expression within a Function class.
		/// </summary>
		/// <param name="p1">The expression with already calculated Variable Index.</param>
		/// <param name="funcName">The function name.</param>
		/// <returns>The expression encapsulated within a Function.</returns>
		private Expression MathFunc4Args(ParameterExpression p1, string funcName)
		{
			var prevToken = look;
			Move();
			Match('(', prevToken);

			var argument1 = ArithExpr(p1);
			Match(',');

			var argument2 = ArithExpr(p1);
			Match(',');

			var argument3 = ArithExpr(p1);

			Expression argument4;

			// Add ability to handle 3 args or 4 args
			if (Peek(','))
			{
				argument4 = ArithExpr(p1);
			}
			else
			{
				// The constant is typed double so that the method lookup below finds the double
				// overload.
				argument4 = Expression.Constant(0.0, typeof(double));
			}

			Match(')');

			var mi = typeof(SimSciMath).GetMethod(funcName, new[] { argument1.Type, argument2.Type, argument3.Type, argument4.Type });
			if (mi == null)
			{
				throw new MissingMethodException(
					StringUtilities.FormatWith("Method {0}({1}, {2}, {3}, {4}) was not found in the ZaldeLinMath library", funcName, argument1.Type, argument2.Type, argument3.Type, argument4.Type));
			}

			if (argument1.NodeType == ExpressionType.Constant &&
				argument2.NodeType == ExpressionType.Constant &&
				argument3.NodeType == ExpressionType.Constant &&
				argument4.NodeType == ExpressionType.Constant)
			{
				// We check if the arguments are constants and return constant right way. Calculate constants:
				var constant1 = (ConstantExpression)argument1;
				var constant2 = (ConstantExpression)argument2;
				var constant3 = (ConstantExpression)argument3;
				var constant4 = (ConstantExpression)argument4;

				// Invoke
				return Expression.Constant(mi.Invoke(null, new[] { constant1.Value, constant2.Value, constant3.Value, constant4.Value }));
			}

			return Expression.Call(mi, argument1, argument2, argument3, argument4);
		}
	}
}
