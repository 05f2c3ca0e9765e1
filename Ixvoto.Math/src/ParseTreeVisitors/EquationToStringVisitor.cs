using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using Ixvoto.Utilities;
using Ixvoto.WWTG.Objects;

namespace Ixvoto.Math.ParseTreeVisitors
{
    /// <summary>
    /// Renders a compiled equation tree as formula text. Each instance appends to one builder, so
    /// create a new instance per expression, as CreateFormula and CreateFormula2 do.
    /// </summary>
    public class EquationToStringVisitor : ExpressionVisitor
    {
        /// <summary>
        /// Names are matched case-sensitively against the method name. Output is lowercased, so
        /// "ArcSin" is written as "arcsin(...)".
        /// </summary>
        private static readonly string[] MethodNamesWithSingleOperand
            = new[] { "Der", "Sum", "Max", "Min", "Sqrt", "Tear", "Sign", "Exp", "Abs", "Cos", "Sin", "Tan", "ArcSin", "ArcCos", "ArcTan", "Ln", "Log10", "Totalize" };

        private readonly bool specialSumHandling;
        private StringBuilder builder = new StringBuilder();
        private readonly string prefix;
        private readonly Dictionary<int, string> variableMap;
        private readonly Dictionary<string, IVariableInfo> variableData;
        private readonly Dictionary<string, List<string>> multiPortConnectors;

        /// <summary>
        /// Gets the each of the equations in Formula(horizontal expansion) string
        /// </summary>
        public List<string> HorizontalFormulaStringList { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="EquationToStringVisitor"/> class.
        /// </summary>
        private EquationToStringVisitor(string prefix, Dictionary<int, string> variableMap, Dictionary<string, IVariableInfo> varData, Dictionary<string, List<string>> multiPortConnectors, bool specialSumHandling)
        {
            this.prefix = prefix;
            this.variableMap = variableMap;
            this.variableData = varData;
            this.multiPortConnectors = multiPortConnectors;
            this.specialSumHandling = specialSumHandling;
        }

        /// <summary>
        /// Visits the Expression
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        public override Expression Visit(Expression node)
        {
            if (node == null)
            {
                return null;
            }
            
            // ArrayIndex nodes are variable reads into the value array. They are intercepted here
            // because the base visitor would visit the constant index and append the raw number
            // instead of the variable name.
            if (node.NodeType == ExpressionType.ArrayIndex)
            {
                return VisitIndex((BinaryExpression)node);
            }
            
            return base.Visit(node);
        }

        /// <summary>
        /// converts the index expression to string(formula), appends it to StringBuilder.
        /// </summary>
        /// <param name="node"> </param>
        /// <returns> Expression </returns>
        private Expression VisitIndex(BinaryExpression node)
        {
            // You've reached a variable
            var operandIndex = (int)((ConstantExpression)node.Right).Value;
            // An index with no entry in the map appends nothing, so the formula silently loses
            // that operand.
            if (!this.variableMap.ContainsKey(operandIndex))
            {
                return node;
            }

            // remove the prefix so that only the variable name is left.
            var name = RemovePrefix(this.prefix, this.variableMap[operandIndex]);

            if (this.variableData != null)
            {
                // Original names are only restored when variable data was supplied. CreateFormula2
                // passes none, so it keeps the stored names.
                name = GetOriginalName(name);
            }

            this.builder.Append(name);

            return node;
        }

        /// <summary>
        /// Removes the prefix from the name.
        /// </summary>
        /// <param name="prefix"> The prefix. </param>
        /// <param name="name"> The name. </param>
        /// <returns> The name. </returns>
        private static string RemovePrefix(string prefix, string name)
        {
            // Only "prefix." followed by the rest is stripped, ignoring case. With prefix "unit1",
            // "UNIT1.T" becomes "T", while "unit1T" stays unchanged.
            if (!name.StartsWith(prefix + ".", StringComparison.OrdinalIgnoreCase))
            {
                return name;
            }

            return name.Substring(prefix.Length + 1);
        }

        /// <summary>
        /// Converts the expression operand to string(mathmatical operand representation).
        /// </summary>
        /// <param name="type"> The type of the expression. </param>
        /// <returns> string representation of the operand. </returns>
        public static string ConvertOperand(ExpressionType type)
        {
            switch (type)
            {
                case ExpressionType.Add:
                    return " + ";

                case ExpressionType.Subtract:
                    return " - ";

                case ExpressionType.Multiply:
                    return " * ";

                case ExpressionType.Divide:
                    return " / ";

                case ExpressionType.Equal:
                    return " = ";

                default:
                    // Any other node type falls back to its enum name, for example "Power" or
                    // "GreaterThan", written without spaces around it.
                    return type.ToString();
            }
        }

        /// <summary>
        /// Converts the expression operand to string(mathmatical operand representation).
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns>
        /// string representation of the operand.
        /// </returns>
        public static string ConvertOperand(string name)
        {
            switch (name)
            {
                case "Add":
                    return " + ";

                case "Subtract":
                    return " - ";

                case "Multiply":
                    return " * ";

                case "Divide":
                    return " / ";

                case "Equal":
                    return " = ";

                default:
                    // Unmapped method names are written as they are between the two operands, for
                    // example "(a Foo b)".
                    return name;
            }
        }

        /// <summary>
        /// This method calls the EquationToStringVisitor which is overrided from Expression Visitor and gets the expression in string format.
        /// </summary>
        /// <param name="prefix">
        /// The prefix.
        /// </param>
        /// <param name="expression">
        /// The expression.
        /// </param>
        /// <param name="varData">
        /// The variable Data.
        /// </param>
        /// <param name="variableMap">
        /// The variable Map
        /// </param>
        /// <param name="multiPortConnectors"> Collection of multi port connectors</param>
        /// <param name="indName"> Index name</param>
        /// <returns>
        /// The return string.
        /// </returns>
        public static string CreateFormula(string prefix, Expression expression, Dictionary<string, IVariableInfo> varData, Dictionary<int, string> variableMap, Dictionary<string, List<string>> multiPortConnectors = null, string indName = null)
        {
            // The prefix is lowercased here, but every comparison against it ignores case, so this
            // only normalises the stored value.
            var varprefix = string.IsNullOrEmpty(prefix) ? string.Empty : prefix.ToLowerInvariant();
            // Sum/min splitting is always off on this path, so HorizontalFormulaStringList stays
            // null.
            var visitor = new EquationToStringVisitor(varprefix, variableMap, varData, multiPortConnectors, false);
            visitor.Visit(expression);
            return visitor.ToString();
        }


        /// <summary>
        /// This method calls the EquationToStringVisitor which is overrided from Expression Visitor and gets the expression in string format.
        /// </summary>
        /// <param name="expression">The expression.</param>
        /// <param name="variableMap">The variable map.</param>
        /// <param name="specialSumHandling">if set to <c>true</c> [special sum handling].</param>
        /// <param name="horizontalFormulaStringList">The horizontal formula string list.</param>
        /// <returns>Returns the string format of the expression</returns>
        public static string CreateFormula2(Expression expression,  Dictionary<int, string> variableMap, bool specialSumHandling, out List<string> horizontalFormulaStringList)
        {
                var equationToStringVisitor = new EquationToStringVisitor(String.Empty, variableMap, null , null, specialSumHandling);
                equationToStringVisitor.Visit(expression);
                // This is null when the expression contains no sum or min, or when
                // specialSumHandling is false.
                horizontalFormulaStringList = equationToStringVisitor.HorizontalFormulaStringList;
                return equationToStringVisitor.ToString();
        }

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            return this.builder.ToString();
        }

        /// <summary>
        /// Visits the binary.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <returns></returns>
        protected override Expression VisitBinary(BinaryExpression node)
        {
            // Only the top-level equality is left unparenthesised, giving "lhs = rhs". Every other
            // binary node is wrapped, so "a + b * c" comes out as "(a + (b * c))".
            if (node.NodeType != ExpressionType.Equal)
            {
                this.builder.Append('(');
            }

            this.Visit(node.Left);
            var expressionType = ConvertOperand(node.NodeType);
            this.builder.Append(expressionType);
            this.Visit(node.Right);

            if (node.NodeType != ExpressionType.Equal)
            {
                this.builder.Append(')');
            }

            return node;
        }

        /// <summary>
        /// Visits the constant.
        /// </summary>
        /// <param name="node"> The node.</param>
        /// <returns></returns>
        protected override Expression VisitConstant(ConstantExpression node)
        {
            // The value must not be null, because ToString is called on it directly.
            var formattable = node.Value as IFormattable;
            var value = formattable != null ? formattable.ToString(null, CultureInfo.InvariantCulture) : node.Value.ToString();
            // Unlike RemovePrefix, this strips the bare prefix without requiring a following dot.
            var filteredValue = value.StartsWith(this.prefix, StringComparison.OrdinalIgnoreCase) ?
                    value.Substring(this.prefix.Length) : value;

            if (this.variableData != null)
            {
                filteredValue = GetOriginalName(filteredValue);
            }

            this.builder.Append(filteredValue);
            return node;
        }

        /// <summary>
        /// Visits the method call expression.
        /// </summary>
        /// <param name="node"> The node.</param>
        /// <returns></returns>
        protected override Expression VisitMethodCall(MethodCallExpression node)
        {
            // The order matters. Listed single-operand functions are tried first, then
            // FSqrt/Select, then Pow. Anything else is printed as an infix operator between its
            // first two arguments.
            if (this.VisitMethodCallForFunctionsWithSingleOperand(node))
            {
                return node;
            }

            if (this.VisitMethodCallForFunctionWithMultipleArguments(node))
            {
                return node;
            }

            if (node.Method.Name == "Pow")
            {
                this.builder.Append('(');

                this.VisitOperand(node, 0);
                this.builder.Append(" ^ ");
                this.VisitOperand(node, 1);
                this.builder.Append(')');
                return node;
            }

            this.builder.Append('(');
            this.VisitOperand(node, 0);
            var operand = ConvertOperand(node.Method.Name);
            this.builder.Append(operand);
            this.VisitOperand(node, 1);
            this.builder.Append(')');

            return node;
        }

        private bool VisitMethodCallForFunctionWithMultipleArguments(MethodCallExpression node)
        {
            if (node.Method.Name == "FSqrt" || node.Method.Name == "Select")
            {
                // FSqrt keeps its casing, while Select is written as "select".
                string name = node.Method.Name == "FSqrt" ? node.Method.Name : node.Method.Name.ToLower(CultureInfo.InvariantCulture);
                this.builder.AppendFormat(CultureInfo.InvariantCulture, "{0}(", name);
                // The counter is advanced inside the loop so that a comma goes between arguments
                // but not after the last one, giving "f(a,b,c)".
                for (int i = 0; i < node.Arguments.Count;)
                {
                    this.VisitOperand(node, i);
                    i++;
                    if (i != node.Arguments.Count)
                        this.builder.Append(',');
                }

                this.builder.Append(')');
                return true;
            }

            return false;
        }

        /// <summary>
        /// Visits the unary expression.
        /// </summary>
        /// <param name="node"> The node.</param>
        /// <returns></returns>
        protected override Expression VisitUnary(UnaryExpression node)
        {
            // Implicit conversions and unary nodes without a method, other than negation, are
            // transparent and print only their operand. A negation without a method prints as
            // "-(...)". Any other unary node prints the MethodInfo's text form, which is its
            // signature rather than a bare name.
            if (node.Method != null ? node.Method.Name == "op_Implicit" : node.NodeType != ExpressionType.Negate)
            {
                this.Visit(node.Operand);
            }
            else
            {
                this.builder.Append(node.Method != null ? node.Method.ToString() : "-");
                this.builder.Append('(');
                this.Visit(node.Operand);
                this.builder.Append(')');
            }

            return node;
        }

        /// <summary>
        /// Visits the method call expression for specific functions, the functions to be handled by this methods are 
        /// defined in the MethodNamesWithSingleOperand variable.
        /// </summary>
        /// <param name="node"> The node.</param>
        /// <returns> True if the node represents one of the methods to be
        /// handled by this method, false otherwise.</returns>
        private bool VisitMethodCallForFunctionsWithSingleOperand(MethodCallExpression node)
        {
            if (!MethodNamesWithSingleOperand.Contains(node.Method.Name))
            {
                return false;
            }

            string name = node.Method.Name.ToLower(CultureInfo.InvariantCulture);

            this.builder.AppendFormat(CultureInfo.InvariantCulture, "{0}(", name);
            // In special-sum mode, each sum or min is replaced by a "{n}" placeholder and its
            // operand text is collected separately in HorizontalFormulaStringList.
            if (this.specialSumHandling)
            {
                if (name.Equals("Sum", StringComparison.OrdinalIgnoreCase) || name.Equals("Min", StringComparison.OrdinalIgnoreCase))
                {
                    if (this.HorizontalFormulaStringList == null)
                    {
                        this.HorizontalFormulaStringList = new List<string>();
                    }

                    // The placeholder numbers continue after the variable indices. With 10 mapped
                    // variables, the first sum gets {10} and the second gets {11}. Entry n -
                    // variableMap.Count of the list holds the text for {n}.
                    var slot = this.HorizontalFormulaStringList.Count;
                    this.HorizontalFormulaStringList.Add(null);
                    this.builder.Append('{').Append(this.variableMap.Count + slot).Append('}');

                    // The builder is swapped so that the operand text goes into its own string. It
                    // must be restored afterwards, or the rest of the formula would be written
                    // into the list entry.
                    var temp = this.builder;
                    this.builder = new StringBuilder();
                    this.VisitOperand2(node, 0);
                    this.HorizontalFormulaStringList[slot] = this.builder.ToString();
                    this.builder = temp;
                }
                else
                {
                    // Other functions, such as max, keep their operand inline even in special-sum
                    // mode.
                    this.VisitOperand(node, 0);
                }
            }
            else
            {
                this.VisitOperand(node, 0);
            }
            
            this.builder.Append(')');
            return true;
        }

        /// <summary>
        /// visits the operands of the method call (like Sum, Min and Max)
        /// </summary>
        /// <param name="node">The method call expression.</param>
        /// <param name="index">The index of the current operand</param>
        private void VisitOperand2(MethodCallExpression node, int index)
        {
            // Used to remove the prefix from the variables name.
            string pre = this.prefix + ".";

            // It means that there are a lot of operands in this argument (like Sum( A / 2, B / 3, C^2, D & 4)
            var newArray = node.Arguments[index] as NewArrayExpression;
            // An inline argument list such as Sum(a, b, 3) is written comma-separated. After the
            // loop, the argument is still the NewArrayExpression, so none of the later checks
            // match and nothing more is appended.
            if (newArray != null)
            {
                for (int i = 0; i < newArray.Expressions.Count; i++)
                {
                    // If the current operand is a ConstantExpression (like Sum(100, 200, 300)) or Binary Expression (like Sum(A/2, B/3, C^2, D)).
                    if (newArray.Expressions[i].NodeType == ExpressionType.Constant)
                    {
                        // Append the value to the string builder.
                        object value = ((ConstantExpression)newArray.Expressions[i]).Value;
                        // Separators come before every element except the first. This keeps the
                        // list free of trailing commas even when an element is skipped.
                        if (i != 0)
                        {
                            this.builder.Append(", ");
                        }

                        // Array constants must box a double. Any other boxed type makes this cast
                        // throw.
                        this.builder.Append((double)value);
                    }
                    else
                    {
                        var binaryExpressison = newArray.Expressions[i] as BinaryExpression;
                        if (binaryExpressison == null)
                        {
                            if (i != 0)
                            {
                                this.builder.Append(", ");
                            }

                            // This goes through base.Visit rather than this.Visit. An element that
                            // is itself a method call is still dispatched to the overridden
                            // VisitMethodCall.
                            base.Visit(newArray.Expressions[i]);
                            continue;
                        }
                        
                        // If it's an array index expression, just append the variable name.
                        if (binaryExpressison.NodeType == ExpressionType.ArrayIndex)
                        {
                            // here we have another Index(probably in a Van concept)
                            object value = ((ConstantExpression)binaryExpressison.Right).Value;
                            string variableName;
                            // An index missing from the map drops the element and its separator.
                            if (this.variableMap.TryGetValue((int)value, out variableName))
                            {
                                string filteredValue = variableName.StartsWith(pre, StringComparison.OrdinalIgnoreCase) ?
                                variableName.Substring(pre.Length) : variableName;
                                if (this.variableData != null)
                                {
                                    filteredValue = GetOriginalName(filteredValue);
                                }

                                if (i != 0)
                                {
                                    this.builder.Append(", ");
                                }

                                this.builder.Append(filteredValue);
                            }
                        }
                        else
                        {
                            // It's a binary expression, visit it
                            if (i != 0)
                            {
                                this.builder.Append(", ");
                            }

                            this.VisitBinary(binaryExpressison);
                        }
                    }
                }
            }

            // Get the argument at the current index
            var argument = node.Arguments[index];

            // If it's a binary expression, visit it.
            var binaryExpression = argument as BinaryExpression;
            // A single non-array argument is handled here. A plain binary expression keeps its
            // parentheses, while a direct variable read prints only the name.
            if (binaryExpression != null)
            {
                // Visit the left and right operands.
                if (binaryExpression.NodeType != ExpressionType.ArrayIndex)
                {
                    this.VisitBinary(binaryExpression);
                }
                else
                {
                    // If it's an array index expression, just append the variable name.
                    var value = (int)((ConstantExpression)binaryExpression.Right).Value;
                    string variableName;
                    if (this.variableMap.TryGetValue(value, out variableName))
                    {
                        string filteredValue = variableName.StartsWith(pre, StringComparison.OrdinalIgnoreCase) ?
                            variableName.Substring(pre.Length) : variableName;
                        if (this.variableData != null)
                        {
                            filteredValue = GetOriginalName(filteredValue);
                        }

                        this.builder.Append(filteredValue);
                    }
                }

                return;
            }

            // Or it's a constant expression, visit it.
            var constArgument = argument as ConstantExpression;
            if (constArgument != null)
            {
                this.VisitConstant(constArgument);
                return;
            }

            // Or it's another method call (it can only be a function like the aligned ones above, as they should be returning an array of values)
            // Visit it.
            var methodArgument = argument as MethodCallExpression;

            // Nested function calls, for example sum(max(...)), recurse through the full
            // method-call dispatch.
            if (methodArgument != null)
            {
                this.VisitMethodCall(methodArgument);
            }

            // Other expression types are not used in algorithms.
        }

        /// <summary>
        /// Gets the name of the original.
        /// </summary>
        /// <param name="input">Input name</param>
        /// <returns>Returns the original name</returns>
        private string GetOriginalName(string input)
        {
            // Splits a dotted path into segments and removes one bracketed index from each, so the
            // bare path can be looked up. For example, "pump[1].flow" gives path "pump.flow" with
            // index texts "1" and an empty string.
            var names = input.Split('.');
            List<string> finalNames = new List<string>();
            List<string> listOfIndexText = new List<string>();
            foreach (string name in names)
            {
                var indexText = StringBetween(name, "[", "]");
                listOfIndexText.Add(indexText);
                finalNames.Add(name.Replace('[' + indexText + ']', string.Empty));
            }

            var path = string.Join(".", finalNames);
            List<string> listOfIndexes;
            var originalName = this.FindOriginalVariableName(path, out listOfIndexes);

            // The original name is expected to have the same number of segments as the input.
            // listOfIndexText is indexed per segment of the result.
            var vars = originalName.Split('.');
            for (var i = 0; i < vars.Length; i++)
            {
                var originalIndexName = this.FindOriginalIndexName(listOfIndexes, listOfIndexText[i]);
                // A segment with no index text gets no brackets back.
                if (!originalIndexName.IsNullOrEmpty())
                {
                    vars[i] += '[' + originalIndexName + ']';
                }
            }

            return string.Join(".", vars);
        }


        /// <summary>
        /// Strings the between.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="start">The start.</param>
        /// <param name="end">The end.</param>
        /// <returns>Returns indext text for the given name</returns>
        private static string StringBetween(string name, string start, string end)
        {
            // Takes the text from the first '[' to the last ']'. "a[b][c]" yields "b][c", which is
            // then removed as a single block.
            int indStart = name.IndexOf(start, StringComparison.Ordinal);
            if (indStart != -1)
            {
                int indEnd = name.LastIndexOf(end, StringComparison.Ordinal);
                if (indEnd != -1)
                {
                    // When ']' comes before '[', the length here is negative and Substring throws.
                    return name.Substring(indStart + 1, indEnd - indStart - 1);
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// visits the method call
        /// </summary>
        /// <param name="node">The method call expression.</param>
        /// <param name="index">The index of the current operand</param>
        private void VisitOperand(MethodCallExpression node, int index)
        {
            // Used to remove the prefix from the variables name.
            string pre = this.prefix + ".";

            // It means that there are a lot of operands in this argument (like Sum( A / 2, B / 3, C^2, D & 4)
            var newArray = node.Arguments[index] as NewArrayExpression;
            // Same walk as VisitOperand2, but it writes into whichever builder is current and
            // collects nothing.
            if (newArray != null)
            {
                for (int i = 0; i < newArray.Expressions.Count; i++)
                {
                    // If the current operand is a ConstantExpression (like Sum(100, 200, 300)) or Binary Expression (like Sum(A/2, B/3, C^2, D)).
                    if (newArray.Expressions[i].NodeType == ExpressionType.Constant)
                    {
                        // Append the value to the string builder.
                        object value = ((ConstantExpression)newArray.Expressions[i]).Value;
                        if (i != 0)
                        {
                            this.builder.Append(", ");
                        }

                        this.builder.Append((double)value);
                    }
                    else
                    {
                        var binaryExpressison = newArray.Expressions[i] as BinaryExpression;
                        if (binaryExpressison == null)
                        {
                            if (i != 0)
                            {
                                this.builder.Append(", ");
                            }

                            base.Visit(newArray.Expressions[i]);
                            continue;
                        }

                        // If it's an array index expression, just append the variable name.
                        if (binaryExpressison.NodeType == ExpressionType.ArrayIndex)
                        {
                            // here we have another Index(probably in a Van concept)
                            object value = ((ConstantExpression)binaryExpressison.Right).Value;
                            string variableName;
                            if (this.variableMap.TryGetValue((int)value, out variableName))
                            {
                                string filteredValue = variableName.StartsWith(pre, StringComparison.OrdinalIgnoreCase) ?
                                    variableName.Substring(pre.Length) : variableName;
                                if (this.variableData != null)
                                {
                                    filteredValue = GetOriginalName(filteredValue);
                                }

                                if (i != 0)
                                {
                                    this.builder.Append(", ");
                                }

                                this.builder.Append(filteredValue);
                            }
                        }
                        else
                        {
                            // It's a binary expression, visit it
                            if (i != 0)
                            {
                                this.builder.Append(", ");
                            }

                            this.VisitBinary(binaryExpressison);
                        }
                    }
                }
            }
            
            // Get the argument at the current index
            var argument = node.Arguments[index];

            // If it's a binary expression, visit it.
            var binaryExpression = argument as BinaryExpression;
            if (binaryExpression != null)
            {
                // Visit the left and right operands.
                if (binaryExpression.NodeType != ExpressionType.ArrayIndex)
                {
                    this.VisitBinary(binaryExpression);
                }
                else
                {
                    // If it's an array index expression, just append the variable name.
                    var value = (int)((ConstantExpression)binaryExpression.Right).Value;
                    string variableName;
                    if (this.variableMap.TryGetValue(value, out variableName))
                    {
                        string filteredValue = variableName.StartsWith(pre, StringComparison.OrdinalIgnoreCase) ?
                            variableName.Substring(pre.Length) : variableName;
                        if (this.variableData != null)
                        {
                            filteredValue = GetOriginalName(filteredValue);
                        }

                        this.builder.Append(filteredValue);
                    }
                }

                return;
            }

            // Or it's a constant expression, visit it.
            var constArgument = argument as ConstantExpression;
            if (constArgument != null)
            {
                this.VisitConstant(constArgument);
                return;
            }

            // Or it's another method call (it can only be a function like the aligned ones above, as they should be returning an array of values)
            // Visit it.
            var methodArgument = argument as MethodCallExpression;

            if (methodArgument != null)
            {
                this.VisitMethodCall(methodArgument);
            }

            // Other expression types are not used in algorithms.
        }

        /// <summary>
        /// Finds the name of the original index.
        /// </summary>
        /// <param name="indexes">The variable information indexes.</param>
        /// <param name="name">The index name.</param>
        /// <returns>The original variable Name.</returns>
        private string FindOriginalIndexName(List<string> indexes, string name)
        {
            string originalIndexName = null;
            if (indexes != null)
            {
                // The declared indices of the matched variable take priority, and the match
                // ignores case. Multi-port connector lists are searched only when the variable has
                // none.
                originalIndexName = indexes.FirstOrDefault(n => n.Equals(name, StringComparison.OrdinalIgnoreCase));
            }
            else if (multiPortConnectors != null)
            {
                foreach (var varInfo in multiPortConnectors)            
                {
                    originalIndexName = varInfo.Value.FirstOrDefault(n => n.Equals(name, StringComparison.OrdinalIgnoreCase));
                    if (originalIndexName != null)
                    {
                        break;
                    }
                }
            }

            // When nothing matches, the index text is returned as written in the input.
            return originalIndexName ?? name;
        }

        /// <summary>
        /// Finds the name of the original variable.
        /// </summary>
        /// <param name="name">The variable name.</param>
        /// <param name="indexes">The variable information indexes.</param>
        /// <returns>The original variable Name.</returns>
        private string FindOriginalVariableName(string name, out List<string> indexes)
        {
            // Keys are expected to start with the prefix plus one separator character, and only
            // the part after that is compared. For example, with prefix "u1", the key "U1.Flow"
            // matches name "flow" and returns "Flow". The leading part of the key is not checked.
            int prefixLength = this.prefix.Length + 1;
            int len = name.Length;
            // This requires variableData to be non-null. Callers only reach it when variable data
            // was supplied. The first matching key wins.
            foreach (var kvp in this.variableData)
            {
                if (kvp.Key.Length - prefixLength == len)
                {
                    if (string.Compare(kvp.Key, prefixLength, name, 0, len, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        indexes = kvp.Value.VariableIndices;
                        return kvp.Key.Substring(prefixLength);
                    }
                }
            }

            indexes = null;
            return name;
        }
    }
}
