/*
 * Rewrites LINQ expression trees whose variable references are ArrayIndex nodes keyed into a base
 * name map, so that each reference points at a concrete variable for one current index. Every new
 * name is registered in a shared output map under the next counter value. Plain references go
 * through Visit and VisitIndex, which append the current index to the name or, for fluid
 * properties, put in a numeric constant. Sum, Min and Max calls go through ExpandExpression
 * instead, which turns each element into a list of per-element expressions and combines lists
 * element by element, reusing single-item lists against longer ones. The fields counter, isMinMax,
 * hasEmptyBraces, type and args are state written during a visit, and the static CreateExpression
 * methods build a fresh visitor for each expression they rewrite.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using Ixvoto.Utilities;
using Ixvoto.WWTG.Objects;

namespace Ixvoto.Math.ParseTreeVisitors
{
    /// <summary>
    /// Resolves a parse tree containing variables with indexes to variables with numeric
    /// indexes for the index specified in the constructor. Replacing {#CL.Flow[x]}
    /// with CL.Flow[2], etc.  Models CL and MA are defined with x an indexed set from 1 to 2.
    /// Used for expanding equations during simulation.
    /// </summary>
    public class IndexBasedVariableNamesVisitor : ExpressionVisitor
    {
        /// <summary>
        /// Says how two expanded argument lists line up: Equal pairs element j with element j,
        /// VarOneArray pairs each element of the first list with the single element of the second,
        /// and VarTwoArray does the reverse. SetArgumentsType chooses the value.
        /// </summary>
        private enum VariableComparison
        {
            Equal,
            VarOneArray,
            VarTwoArray
        }

        /// <summary>
        /// Kind of expansion applied to a base variable name in AddArgumentsFromIndexNames.
        /// UpdateVariableMapFromBaseVariableMap picks it from where the "[]" marker sits in the
        /// name and from whether the variable has indices. VisitMethodCall also stores one in the
        /// type field for the duration of a Sum, Min or Max expansion.
        /// </summary>
        private enum ExpansionType
        {
            None,
            HorizontalContainerElements,
            HorizontalElems,
            HorizontalContainerElementsVerticalComps,
            VerticalPortsHorizontalComps
        }

        /// <summary>
        /// Scratch list filled by ExpressionListForMinMaxVerticalExpansion with one two-operand Min
        /// or Max call per element. VisitMethodCall and ExpandMethodCallExpression read it right
        /// after it is filled, and ExpandMethodCallExpression hands out a copy because the next
        /// vertical expansion clears it.
        /// </summary>
        private readonly List<Expression> args = new List<Expression>();

        /// <summary>
        /// Variable info keyed by name, case-insensitive in this initializer; the two data-taking
        /// constructors replace it with the caller's dictionary, so lookups then follow that
        /// dictionary's comparer.
        /// </summary>
        private readonly Dictionary<string, IVariableInfo> varData = new Dictionary<string, IVariableInfo>(StringComparer.OrdinalIgnoreCase);

        // Dictionary(varname, list of index names)
        private readonly Dictionary<string, List<string>> containerElementsIndexNames = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Current index, lowercased by the private constructor. VisitIndex appends it to variable
        /// names, and the expansion code substitutes it when only the current element is wanted. It
        /// stays null with the internal constructors.
        /// </summary>
        private readonly string indexName;
        /// <summary>
        /// Output map from emitted array index to fully resolved name. It is the caller's
        /// dictionary and grows as VisitIndex and AddArguments register names; a known name is
        /// found by exact, case-sensitive value and its key reused, so each name is stored once.
        /// </summary>
        private readonly Dictionary<int, string> variableMap;
        /// <summary>
        /// Input map from the integer constants in the incoming ArrayIndex nodes to the base
        /// variable names they stand for; the shown code reads it but never changes it.
        /// </summary>
        private readonly Dictionary<int, string> basevariableMap;
        /// <summary>
        /// Optional alternative names for some base keys, carrying "[]" markers where a part is to
        /// be expanded horizontally. When it has an entry for a key, ExpandExpression uses it
        /// instead of basevariableMap. Null when built through the internal constructors.
        /// </summary>
        private readonly Dictionary<int, string> horizontalvariableMap;
        /// <summary>
        /// Next key to hand out in variableMap. It starts at zero in each instance and is
        /// incremented only when a new name is registered.
        /// </summary>
        private int counter;
        /// <summary>
        /// Set at the start of each Sum, Min or Max call in VisitMethodCall, true for Min and Max
        /// and false for Sum, so after a visit it describes the most recently started such call.
        /// ExpandMethodCallExpression and the Sign result read it.
        /// </summary>
        private bool isMinMax;
        /// <summary>
        /// Set together with type in VisitMethodCall when a Sum, Min or Max refers to a
        /// horizontally mapped variable, and cleared once its array has been expanded.
        /// GetExpansionIndices reads both to expand only the current index instead of all elements.
        /// </summary>
        private bool hasEmptyBraces;
        /// <summary>
        /// Expansion mode recorded by VisitMethodCall for the enclosing Sum, Min or Max, and None
        /// outside one. It is distinct from the local expansionType values worked out per name.
        /// </summary>
        private ExpansionType type = ExpansionType.None;
        /// <summary>
        /// Union of the VariableIndices of every entry in varData, without duplicates.
        /// VisitMethodCall uses the position of indexName in this list to pick one of the
        /// vertically expanded Min or Max calls.
        /// </summary>
        private readonly List<string> indexNames = new List<string>();
        private readonly Dictionary<string, Tuple<string, bool>> iteratorVarNames;  // name in expression -> <fully qualified name, is the fully qualified variable a model id variable>
        /// <summary>
        /// Set when a Min or Max array expanded to nothing and received the cushion value. Nothing
        /// in a visit clears it, so it reports whether that happened anywhere in the tree.
        /// </summary>
        private bool zeroArgumentsToFunction;
        /// <summary>
        /// Handed to TotalizedVariableNamesVisitor when a Totalize rate argument is resolved; may
        /// be null.
        /// </summary>
        private readonly IList<string> systemVariableNames;

        /// <summary>
        /// For each name that AddArguments newly registers during a horizontal element expansion,
        /// records the basevariableMap key of its base name and the element's position in that
        /// expansion. The static factories may replace the list with the caller's list or with
        /// null, and null turns the recording off.
        /// </summary>
        public IList<(int variableIndex, int currentElementIndex)> VarIndexes { get; private set; } = new List<(int variableIndex, int currentElementIndex)>();

        /// <summary>
        /// Builds the full visitor used by the static factories. The maps are kept by reference, so
        /// names registered during the visit land in the caller's variableMap. Variables whose
        /// VariableIndices is null add nothing to indexNames.
        /// </summary>
        private IndexBasedVariableNamesVisitor(Dictionary<string, IVariableInfo> variableData,
                                               string index,
                                               Dictionary<int, string> variableMap,
                                               Dictionary<int, string> basevariableMap,
                                               Dictionary<int, string> horizontalvariableMap,
                                               Dictionary<string, List<string>> containerElementsIndexNamesData,
                                               Dictionary<string, Tuple<string, bool>> iteratorVarNames = null,
                                               IList<string> systemVariableNames = null)
        {
            this.indexName = index.ToLowerInvariant();
            this.varData = variableData;
            this.variableMap = variableMap;
            this.basevariableMap = basevariableMap;
            this.horizontalvariableMap = horizontalvariableMap;
            // A null container map becomes an empty case-insensitive one, so
            // AddArgumentsFromIndexNames and GetExpansionIndices can look names up in it directly.
            this.containerElementsIndexNames = containerElementsIndexNamesData ??
                                               new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
            var indexes = variableData.Values.Select(x => x.VariableIndices).Where(x => x != null).ToArray();
            this.iteratorVarNames = iteratorVarNames;
            this.systemVariableNames = systemVariableNames;

            // Add all variable indexes uniquely.
            foreach (var item in indexes)
            {
                indexNames.AddRange(item);
            }

            // Index names shared by several variables are kept once; two variables both indexed by
            // 1 and 2 give the list 1, 2.
            indexNames = indexNames.Distinct().ToList();
        }

        /// <summary>
        /// Variant with no current index, horizontal map, iterator names or system names. It starts
        /// its own empty variableMap, so any names it registers are kept only inside this instance.
        /// </summary>
        internal IndexBasedVariableNamesVisitor(Dictionary<string, IVariableInfo> variableData,
            Dictionary<int, string> basevariableMap,
            Dictionary<string, List<string>> containerElementsIndexNamesData)
        {
            this.varData = variableData;
            this.variableMap = new Dictionary<int, string>();
            this.basevariableMap = basevariableMap;
            this.containerElementsIndexNames = containerElementsIndexNamesData ??
                                               new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
            var indexes = variableData.Values.Select(x => x.VariableIndices).Where(x => x != null).ToArray();

            // Add all variable indexes uniquely.
            foreach (var item in indexes)
            {
                indexNames.AddRange(item);
            }

            indexNames = indexNames.Distinct().ToList();
        }

        /// <summary>
        /// Leaves the maps without inline initializers null; only varData,
        /// containerElementsIndexNames, indexNames, args and VarIndexes start as empty collections.
        /// </summary>
        internal IndexBasedVariableNamesVisitor()
        {

        }

        /// <summary>
        /// Sends ArrayIndex nodes, which are the variable references, to VisitIndex before the base
        /// visitor sees them, so their index constant is replaced. Every other node follows the
        /// normal ExpressionVisitor dispatch, which reaches VisitMethodCall for calls.
        /// </summary>
        public override Expression Visit(Expression node)
        {
            if (node == null)
            {
                return null;
            }

            if (node.NodeType == ExpressionType.ArrayIndex)
            {
                return VisitIndex((BinaryExpression)node);
            }

            return base.Visit(node);
        }

        /// <summary>
        /// Turns one element of a Sum, Min or Max array into the list of expressions it stands for.
        /// A variable reference becomes one ArrayIndex per element it expands to, a constant stays
        /// a single item, and a call goes to ExpandMethodCallExpression. Any other node is read as
        /// a binary Add, Subtract or Multiply whose two sides are expanded and then combined
        /// element by element. A variable that matches no base entry yields an empty list.
        /// </summary>
        internal List<Expression> ExpandExpression(Expression node)
        {
            var binaryExpression = node as BinaryExpression;
            switch (node.NodeType)
            {
                case ExpressionType.ArrayIndex:
                    var left = binaryExpression.Left;
                    // The right operand of a variable reference is the integer key into the base
                    // maps.
                    var variableIndex = (int)(((ConstantExpression)binaryExpression.Right).Value);
                    string name;
                    // The horizontal map wins when it has the key, so the name carries the "[]"
                    // markers that UpdateVariableMapFromBaseVariableMap uses to choose the
                    // expansion.
                    if (horizontalvariableMap != null && horizontalvariableMap.ContainsKey(variableIndex))
                    {
                        name = horizontalvariableMap[variableIndex];
                    }
                    else
                    {
                        name = basevariableMap[variableIndex];
                    }
                    var arguments = new List<Expression>();

                    // Since we had passed map of vector name to index and number of elements lets use this to determine
                    // if array index node has to be expanded.
                    UpdateVariableMapFromBaseVariableMap(name, arguments, left);

                    return arguments;

                case ExpressionType.Constant:
                    var constant = (ConstantExpression)node;
                    // A constant is one value; SetArgumentsType later reuses it against every
                    // element of a longer list.
                    return new List<Expression> { constant };
            }

            // Calls nested in an element, such as Abs(x) inside a Sum, are expanded argument by
            // argument.
            var methodCallExparg = node as MethodCallExpression;
            if (methodCallExparg != null)
            {
                return ExpandMethodCallExpression(methodCallExparg);
            }

            // Both sides are expanded first. For example, a + b where a expands to three items and
            // b to one gives three Add nodes, a1 + b, a2 + b and a3 + b.
            var arg1 = ExpandExpression(binaryExpression.Left);
            var arg2 = ExpandExpression(binaryExpression.Right);

            // In the case of length 1 variables we create a copy of it so that the resulting
            // array has uniform length.
            var expressions = new List<Expression>();
            var count = 0;
            var type = VariableComparison.Equal;
            // If the two counts are neither equal nor one of them 1, count comes back as zero and
            // the result is an empty list.
            SetArgumentsType(arg1, arg2, out count, out type);
            ListOfArgumentsBasedOnNodeType(node, count, type, arg1, arg2, expressions);
            return expressions;
        }

        /// <summary>
        /// Expands a call nested inside a Sum, Min or Max element. Calls whose first argument is an
        /// array are rewritten whole by VisitMethodCall; other calls have each argument expanded
        /// separately and are then rebuilt once per element by the ListOfExpressions helpers.
        /// </summary>
        private List<Expression> ExpandMethodCallExpression(MethodCallExpression argCall)
        {
            if (argCall.Arguments[0].NodeType == ExpressionType.NewArrayInit)
            {
                var expression1 = VisitMethodCall(argCall);
                var a1 = (NewArrayExpression)argCall.Arguments[0];
                // When isMinMax is set and the array has two elements, VisitMethodCall has
                // expanded the call vertically into args, one call per element, and a copy of
                // those calls is returned.
                if (isMinMax && a1.Expressions.Count == 2)
                {
                    return new List<Expression>(args);
                }
                return new List<Expression> { expression1 };
            }

            // The width of all the inner arrays has to be same, else the code is going to break.
            var listOfArgs = new List<List<Expression>>();
            for (var i = 0; i < argCall.Arguments.Count; i++)
            {
                var arguments = ExpandExpression(argCall.Arguments[i]);
                // An argument that expanded to nothing becomes the single constant 0.0, so every
                // list has at least one item and the rebuilding helpers always have an element 0
                // to fall back on.
                if (arguments.Count == 0)
                {
                    var arg = new List<Expression>();

                    // Appending a zero to a empty argument list.
                    arg.Add(Expression.Constant(0.0, typeof(double)));
                    listOfArgs.Add(arg);
                }
                else
                {
                    listOfArgs.Add(arguments);
                }
            }

            var expressions = ListOfExpressionBasedOnMethod(argCall, listOfArgs);
            return expressions;
        }

        /// <summary>
        /// Dispatches on arity: one, two and four argument calls are rebuilt, and any other arity
        /// yields an empty list.
        /// </summary>
        private static List<Expression> ListOfExpressionBasedOnMethod(MethodCallExpression argCall, List<List<Expression>> arguments)
        {
            var expressions = new List<Expression>();
            switch (argCall.Arguments.Count)
            {
                case 1:
                    ListOfExpressionsWithOneArguments(argCall, arguments, expressions);
                    break;
                case 2:
                    ListOfExpressionsWithTwoArgument(argCall, arguments, expressions);
                    break;
                case 4:
                    ListOfExpressionsWithFourArgument(argCall, arguments, expressions);
                    break;
            }

            return expressions;
        }

        /// <summary>
        /// Rebuilds Select once per element. count is the length of the longest argument list; for
        /// each j, a list of that length contributes element j and any other list its element 0.
        /// Counts 3, 1, 3 and 1 therefore give three Select calls. Any method other than Select
        /// throws.
        /// </summary>
        private static void ListOfExpressionsWithFourArgument(MethodCallExpression argCall, List<List<Expression>> arguments, List<Expression> expressions)
        {
            if (argCall.Method == SimSciMath.SelectDouble)
            {
                var selectArguments = new List<Expression>();
                var arg1 = arguments[0];
                var arg2 = arguments[1];
                var arg3 = arguments[2];
                var arg4 = arguments[3];
                // Select is looked up by name with four double parameters, the overload used for
                // every rebuilt call.
                var selectMethod = typeof(SimSciMath).GetMethod("Select", new[] { typeof(double), typeof(double), typeof(double), typeof(double) });
                var count1 = arg1.Count;
                var count2 = arg2.Count;
                var count3 = arg3.Count;
                var count4 = arg4.Count;
                var count = System.Math.Max(System.Math.Max(System.Math.Max(count1, count2), count3), count4);
                // If any list is empty, the call is rebuilt once from the original, unexpanded
                // arguments.
                if (count1 == 0 || count2 == 0 || count3 == 0 || count4 == 0)
                {
                    expressions.Add(Expression.Call(selectMethod, argCall.Arguments));
                    return;
                }
                selectArguments.Add(arg1[0]);
                selectArguments.Add(arg2[0]);
                selectArguments.Add(arg3[0]);
                selectArguments.Add(arg4[0]);
                expressions.Add(Expression.Call(selectMethod, selectArguments));

                // Element 0 was built just above, so j starts at 1 for the remaining elements.
                for (var j = 1; j < count; j++)
                {
                    selectArguments.Clear();
                    selectArguments.Add(count1 == count ? arg1[j] : arg1[0]);
                    selectArguments.Add(count2 == count ? arg2[j] : arg2[0]);
                    selectArguments.Add(count3 == count ? arg3[j] : arg3[0]);
                    selectArguments.Add(count4 == count ? arg4[j] : arg4[0]);
                    expressions.Add(Expression.Call(selectMethod, selectArguments));
                }
                return;
            }
            throw new NotImplementedException("Method not exported while expanding things like Sum(...)");
        }

        /// <summary>
        /// Rebuilds Divide or Power element by element with the same pairing as SetArgumentsType:
        /// equal lengths pair up, and a single-item side is reused for every element of the other.
        /// Counts that fit none of these cases add nothing, and any other method throws.
        /// </summary>
        private static void ListOfExpressionsWithTwoArgument(MethodCallExpression argCall, List<List<Expression>> arguments, List<Expression> expressions)
        {
            var arg1 = arguments[0];
            var arg2 = arguments[1];
            var count = System.Math.Max(arg1.Count, arg2.Count);
            if (argCall.Method == SimSciMath.DivideDouble)
            {
                if (arg1.Count == arg2.Count)
                {
                    for (var j = 0; j < count; j++)
                    {
                        expressions.Add(ExpressionTools.Divide(arg1[j], arg2[j]));
                    }
                    return;
                }
                if (arg1.Count > 1 && arg2.Count == 1)
                {
                    for (var j = 0; j < count; j++)
                    {
                        expressions.Add(ExpressionTools.Divide(arg1[j], arg2[0]));
                    }
                    return;
                }

                if (arg1.Count == 1 && arg2.Count > 1)
                {
                    for (var j = 0; j < count; j++)
                    {
                        expressions.Add(ExpressionTools.Divide(arg1[0], arg2[j]));
                    }

                    return;
                }
            }
            else if (argCall.Method == SimSciMath.PowerDouble)
            {
                if (arg1.Count == arg2.Count)
                {
                    for (var j = 0; j < count; j++)
                    {
                        expressions.Add(ExpressionTools.Power(arg1[j], arg2[j]));
                    }
                    return;
                }
                if (arg1.Count > 1 && arg2.Count == 1)
                {
                    for (var j = 0; j < count; j++)
                    {
                        expressions.Add(ExpressionTools.Power(arg1[j], arg2[0]));
                    }
                    return;
                }

                if (arg1.Count == 1 && arg2.Count > 1)
                {
                    for (var j = 0; j < count; j++)
                    {
                        expressions.Add(ExpressionTools.Power(arg1[0], arg2[j]));
                    }
                    return;
                }
            }
            else
            {
                throw new NotImplementedException("Method not exported while expanding things like Sum(...)");
            }
        }
        /// <summary>
        /// Rebuilds a supported one-argument function once per element, so Abs over a1, a2 gives
        /// Abs(a1) and Abs(a2); Log maps to Ln. An unsupported method throws on the first element.
        /// FlowSquareRoot, the arc functions, Exp and Log10 are handled by SetUpExpression but not
        /// here.
        /// </summary>
        private static void ListOfExpressionsWithOneArguments(MethodCallExpression argCall, List<List<Expression>> arguments, List<Expression> expressions)
        {
            var arg = arguments[0];
            for (var j = 0; j < arg.Count; j++)
            {
                if (argCall.Method == SimSciMath.AbsDouble)
                {
                    expressions.Add(ExpressionTools.Abs(arg[j]));
                }
                else if (argCall.Method == SimSciMath.SignDouble)
                {
                    expressions.Add(ExpressionTools.Sign(arg[j]));
                }
                else if (argCall.Method == SimSciMath.SquareRootDouble)
                {
                    expressions.Add(ExpressionTools.Sqrt(arg[j]));
                }
                else if (argCall.Method == SimSciMath.SinDouble)
                {
                    expressions.Add(ExpressionTools.Sin(arg[j]));
                }
                else if (argCall.Method == SimSciMath.CosDouble)
                {
                    expressions.Add(ExpressionTools.Cos(arg[j]));
                }
                else if (argCall.Method == SimSciMath.TanDouble)
                {
                    expressions.Add(ExpressionTools.Tan(arg[j]));
                }
                else if (argCall.Method == SimSciMath.LogDouble)
                {
                    expressions.Add(ExpressionTools.Ln(arg[j]));
                }
                else
                {
                    throw new NotImplementedException("Method not exported while expanding things like Sum(...)");
                }
            }
        }

        /// <summary>
        /// Builds arraySize results for an Add, Subtract or Multiply node using the pairing from
        /// SetArgumentsType; any other node type throws an exception that names the type.
        /// </summary>
        private static void ListOfArgumentsBasedOnNodeType(Expression node, int arraySize, VariableComparison type,
            List<Expression> arg1, List<Expression> arg2, List<Expression> arguments)
        {
            for (int j = 0; j < arraySize; j++)
            {
                switch (node.NodeType)
                {
                    case ExpressionType.Multiply:
                        var expressionMul = ExpressionListForMutiply(type, arg1, arg2, j);
                        arguments.Add(expressionMul);
                        break;
                    case ExpressionType.Add:
                        var expressionAdd = ExpressionListForAdd(type, arg1, arg2, j);
                        arguments.Add(expressionAdd);
                        break;
                    case ExpressionType.Subtract:
                        var expressionSub = ExpressionListForSubtract(type, arg1, arg2, j);
                        arguments.Add(expressionSub);
                        break;
                    default:
                        throw new NotImplementedException(String.Format(CultureInfo.InvariantCulture, "Expression {0} not supported while expanding", node.NodeType));
                }
            }
        }

        /// <summary>
        /// Combines element j of the first list with element j of the second (Equal), element j
        /// with the only element of the second (VarOneArray), or the only element of the first with
        /// element j (VarTwoArray).
        /// </summary>
        private static Expression ExpressionListForSubtract(VariableComparison type , List<Expression> arg1, List<Expression> arg2, int j)
        {
            Expression expressionSub = null;
            switch (type)
            {
                case VariableComparison.Equal:
                    expressionSub = ExpressionTools.Subtract(arg1[j], arg2[j]);
                    break;
                case VariableComparison.VarOneArray:
                    expressionSub = ExpressionTools.Subtract(arg1[j], arg2[0]);
                    break;
                case VariableComparison.VarTwoArray:
                    expressionSub = ExpressionTools.Subtract(arg1[0], arg2[j]);
                    break;
            }

            return expressionSub;
        }

        /// <summary>
        /// Same three pairings as the Subtract helper above, building an Add.
        /// </summary>
        private static Expression ExpressionListForAdd(VariableComparison type, List<Expression> arg1, List<Expression> arg2, int j)
        {
            Expression expressionAdd = null;
            switch (type)
            {
                case VariableComparison.Equal:
                    expressionAdd = ExpressionTools.Add(arg1[j], arg2[j]);
                    break;
                case VariableComparison.VarOneArray:
                    expressionAdd = ExpressionTools.Add(arg1[j], arg2[0]);
                    break;
                case VariableComparison.VarTwoArray:
                    expressionAdd = ExpressionTools.Add(arg1[0], arg2[j]);
                    break;
            }

            return expressionAdd;
        }

        /// <summary>
        /// Same three pairings as the Subtract helper above, building a Multiply.
        /// </summary>
        private static Expression ExpressionListForMutiply(VariableComparison type, List<Expression> arg1, List<Expression> arg2, int j)
        {
            Expression expressionMul = null;
            switch (type)
            {
                case VariableComparison.Equal:
                    expressionMul = ExpressionTools.Multiply(arg1[j], arg2[j]);
                    break;
                case VariableComparison.VarOneArray:
                    expressionMul = ExpressionTools.Multiply(arg1[j], arg2[0]);
                    break;
                case VariableComparison.VarTwoArray:
                    expressionMul = ExpressionTools.Multiply(arg1[0], arg2[j]);
                    break;
            }

            return expressionMul;
        }

        /// <summary>
        /// Chooses how two expanded lists line up and how many results to build. Equal counts give
        /// Equal with that count, zero included; a1, a2, a3 against b gives VarOneArray with count
        /// 3; a against b1, b2 gives VarTwoArray with count 2. Any other pair, such as counts 3 and
        /// 2 or 0 and 2, leaves count at zero.
        /// </summary>
        private static void SetArgumentsType(List<Expression> arg1, List<Expression> arg2,
            out int count, out VariableComparison type)
        {
            count = 0;
            type = VariableComparison.Equal;
            if (arg1.Count == arg2.Count)
            {
                count = arg1.Count;
                type = VariableComparison.Equal;
                return;
            }
            if (arg1.Count > 1 && arg2.Count == 1)
            {
                count = arg1.Count;
                type = VariableComparison.VarOneArray;
                return;
            }
            if (arg1.Count == 1 && arg2.Count > 1)
            {
                count = arg2.Count;
                type = VariableComparison.VarTwoArray;
            }
        }

        /// <summary>
        /// Rewrites one expression for the given index and also returns Sign. varIndexes replaces
        /// the visitor's VarIndexes: a caller's list receives the base-key and position pairs of
        /// newly registered horizontal names, while null turns that recording off.
        /// </summary>
        public static (Expression Expression, bool Sign) CreateExpression3(Expression expression, Dictionary<string, IVariableInfo> varData, string index,
            Dictionary<int, string> variableMap, Dictionary<int, string> baseVariableMap, Dictionary<int, string> horizontalVariableMap,
            Dictionary<string, List<string>> containerElementsIndexNames = null,
            Dictionary<string, Tuple<string, bool>> iteratorVarNames = null, IList<(int variableIndex, int currentElementIndex)> varIndexes = null, IList<string> systemVariableNames = null)
        {
            var visitor = new IndexBasedVariableNamesVisitor(varData, index, variableMap, baseVariableMap, horizontalVariableMap, containerElementsIndexNames, iteratorVarNames, systemVariableNames);
            visitor.VarIndexes = varIndexes;
            var expr = visitor.Visit(expression);
            // Sign is false only when the most recently started Sum, Min or Max was a Min or Max
            // and some Min or Max in the tree expanded to an empty array and was given the cushion
            // value.
            var sign = !visitor.isMinMax || !visitor.zeroArgumentsToFunction;
            return (expr, sign);
        }

        /// <summary>
        /// Same rewrite as CreateExpression3, returning only the rewritten expression and not the
        /// Sign flag.
        /// </summary>
        public static Expression CreateExpression(Expression expression, Dictionary<string, IVariableInfo> varData, string index,
            Dictionary<int, string> variableMap, Dictionary<int, string> baseVariableMap, Dictionary<int, string> horizontalVariableMap,
            Dictionary<string, List<string>> containerElementsIndexNames = null,
            Dictionary<string, Tuple<string, bool>> iteratorVarNames = null, IList<(int variableIndex, int currentElementIndex)> varIndexes = null, IList<string> systemVariableNames = null)
        {
            return new IndexBasedVariableNamesVisitor(varData, index, variableMap, baseVariableMap, horizontalVariableMap, containerElementsIndexNames, iteratorVarNames, systemVariableNames)
            {
                VarIndexes = varIndexes
            }.Visit(expression);
        }

        /// <summary>
        /// Like CreateExpression3 but without system variable names or a VarIndexes list; the
        /// visitor keeps its own default list, which is not returned.
        /// </summary>
        public static (Expression Expression, bool Sign) CreateExpression1(Expression expression, Dictionary<string, IVariableInfo> varData, string index,
            Dictionary<int, string> variableMap, Dictionary<int, string> baseVariableMap, Dictionary<int, string> horizontalVariableMap,
            Dictionary<string, List<string>> containerElementsIndexNames = null,
            Dictionary<string, Tuple<string, bool>> iteratorVarNames = null)
        {
            var visitor = new IndexBasedVariableNamesVisitor(varData, index, variableMap, baseVariableMap, horizontalVariableMap, containerElementsIndexNames, iteratorVarNames);
            var expr = visitor.Visit(expression);
            var sign = !visitor.isMinMax || !visitor.zeroArgumentsToFunction;
            return (expr, sign);
        }

        #region overrides

        /// <summary>
        /// Sum, Min and Max keep their array as a list of variable references rather than
        /// collapsing to one index: every element is expanded with ExpandExpression and the call is
        /// rebuilt over the double[] overload of the same name. A two-element Min or Max is instead
        /// expanded vertically and one resulting call is chosen. Every other call goes to
        /// CheckNodeMethodAndSetUpExpression.
        /// </summary>
        protected override Expression VisitMethodCall(MethodCallExpression node)
        {
            // In the case of sum expression keeps the rename of variables i.e. don't convert Cl.m[1], to some number, keep the variable names as it was.
            if (node.Method == SimSciMath.SumDouble || node.Method == SimSciMath.MinDoubleDouble || node.Method == SimSciMath.MaxDoubleDouble)
            {
                MethodInfo methodInfo = null;
                // Reset for each Sum, Min or Max so the flag describes the call being processed.
                isMinMax = false;
                bool isSum = false;
                // The cushion goes into the array when expansion yields no elements: 0.0 for Sum,
                // a large positive constant for Min and the matching negative one for Max.
                Expression cushionExpression = Expression.Constant(0.0);
                if (node.Method == SimSciMath.SumDouble)
                {
                    methodInfo = typeof(SimSciMath).GetMethod("Sum", new[] { typeof(double[]) });
                    isSum = true;
                }
                else if (node.Method == SimSciMath.MinDoubleDouble)
                {
                    methodInfo = typeof(SimSciMath).GetMethod("Min", new[] { typeof(double[]) });
                    isMinMax = true;
                    cushionExpression = Expression.Constant(1.7976931348623158e+307);
                }
                else if (node.Method == SimSciMath.MaxDoubleDouble)
                {
                    methodInfo = typeof(SimSciMath).GetMethod("Max", new[] { typeof(double[]) });
                    isMinMax = true;
                    cushionExpression = Expression.Constant(-1.7976931348623158e+307);
                }

                if (methodInfo == null)
                {
                    throw new ArgumentException(node.Method.Name + " is not supported");
                }

                // The operands of these methods are read from a single array argument.
                NewArrayExpression argument = (NewArrayExpression)node.Arguments[0];

                // If the method call isMin or isMax and has only 2 arguments then let's treat it as vertical expansion that we still need to continue to use Min(...) or Max(...), ensuring it is consistent
                // with UpdvarsHelper (see PopulateVariablesInfo method)
                if (isMinMax && (argument.Expressions.Count == 2))
                {
                    // For example Min over the operands a1, a2 and b, where the first expands to
                    // two items and the second to one, fills args with Min(a1, b) and Min(a2, b).
                    ExpressionListForMinMaxVerticalExpansion(argument, methodInfo, cushionExpression);

                    // A single result replaces the node. When there is one result per known index
                    // name, the one at the position of indexName is used. With no match, or any
                    // other count, the original call is returned unchanged.
                    if (args.Count == 1)
                    {
                        node = args[0] as MethodCallExpression;
                    }
                    else if (args.Count == indexNames.Count)
                    {
                        var idx = indexNames.FindIndex(a => a.Equals(indexName, StringComparison.OrdinalIgnoreCase));
                        if (idx >= 0)
                        {
                            node = args[idx] as MethodCallExpression;
                        }
                    }
                }
                else
                {
                    // This is clumsy, but we need to get the attribute type (if exists) before expanding the variable
                    if (horizontalvariableMap != null && horizontalvariableMap.Count > 0)
                    {
                        // Finds the first base variable that also has a horizontal name and occurs
                        // in this call, as judged by ExpressionTools.ContainsVariable. The
                        // second-to-last dotted part of the horizontal name decides the mode: with
                        // "[]" there, as in "SIM1.Ports[].FeedIn", it is
                        // HorizontalContainerElementsVerticalComps, otherwise
                        // VerticalPortsHorizontalComps.
                        foreach (var item in basevariableMap)
                        {
                            if (horizontalvariableMap.TryGetValue(item.Key, out string value))
                            {
                                // We need to evaluate all the elements in the Sum or Min or Max expression, e.g. SIM1.Components.Sum(i, (-SIM1.Ports.FeedIn[1][i]) + (-SIM1.Ports.FeedOut[1][i]))
                                if (ExpressionTools.ContainsVariable(node, item.Value, basevariableMap))
                                {
                                    hasEmptyBraces = true;
                                    string[] parts = value.Split('.');
                                    type = parts[parts.Length - 2].Contains("[]") ? ExpansionType.HorizontalContainerElementsVerticalComps : ExpansionType.VerticalPortsHorizontalComps;
                                    break;
                                }
                            }
                        }
                    }

                    // Now we don't convert anything to number since the method argument already contains the variable expanded.
                    var newArrayExpression = SetUpNewArrayExpression(argument, cushionExpression, isSum);
                    // The rebuilt call targets the double[] overload found above, with the fully
                    // expanded array.
                    node = Expression.Call(methodInfo, newArrayExpression);

                    // Must ensure that we don't leave this in a state that would alter subsequent expression expansion logic
                    hasEmptyBraces = false;
                    type = ExpansionType.None;
                }
            }
            else
            {
                // Calls other than Sum, Min and Max keep their shape, and the recognised ones have
                // their arguments visited.
                node = CheckNodeMethodAndSetUpExpression(node);
            }

            return node;
        }

        /// <summary>
        /// Flattens the expansion of every array element into one double array; elements x and y
        /// expanding to x1, x2 and y1 give the array x1, x2, y1. An empty result gets the cushion,
        /// and for Min or Max zeroArgumentsToFunction is set, which can make Sign false.
        /// </summary>
        private NewArrayExpression SetUpNewArrayExpression(NewArrayExpression argument, Expression cushionExpression, bool isSum)
        {
            var arguments = new List<Expression>();
            foreach (Expression expression in argument.Expressions)
            {
                var args = ExpandExpression(expression);
                arguments.AddRange(args);
            }

            if (cushionExpression != null && arguments.Count == 0)
            {
                arguments.Add(cushionExpression); // Avoid having no elements in the array when calling one of the min/max/sum methods
                if (!isSum)
                {
                    zeroArgumentsToFunction = true;
                }
            }

            var newArrayExpression = Expression.NewArrayInit(typeof(double), arguments);
            return newArrayExpression;
        }

        /// <summary>
        /// Expands both operands of a two-element Min or Max and builds one call per aligned pair
        /// into args, using the pairing from SetArgumentsType. If the lengths cannot be aligned,
        /// args ends up empty.
        /// </summary>
        private void ExpressionListForMinMaxVerticalExpansion(NewArrayExpression argument, MethodInfo mi, Expression cushionExpression)
        {
            args.Clear();
            var firstArguments = ExpandExpression(argument.Expressions[0]);
            var secondArguments = ExpandExpression(argument.Expressions[1]);
            SetArgumentsType(firstArguments, secondArguments, out int count, out VariableComparison type);
            // Expanding an operand can run a nested vertical Min or Max that fills args, and
            // ExpandMethodCallExpression has already copied those calls out, so args is cleared
            // again before this call's pairs are added.
            args.Clear();
            for (var i = 0; i < count; i++)
            {
                var arguments = new List<Expression>();
                switch (type)
                {
                    case VariableComparison.Equal:
                        arguments.Add(firstArguments[i]);
                        arguments.Add(secondArguments[i]);
                        break;
                    case VariableComparison.VarOneArray:
                        arguments.Add(firstArguments[i]);
                        arguments.Add(secondArguments[0]);
                        break;
                    case VariableComparison.VarTwoArray:
                        arguments.Add(firstArguments[0]);
                        arguments.Add(secondArguments[i]);
                        break;
                }

                if (cushionExpression != null && arguments.Count == 0)
                {
                    arguments.Add(cushionExpression); // Avoid having no elements in the array when calling one of the min/max/sum methods
                }
                var newArrayExpression = Expression.NewArrayInit(typeof(double), arguments);
                var methodCallArg = Expression.Call(mi, newArrayExpression);
                args.Add(methodCallArg);
            }
        }

        /// <summary>
        /// Rebuilds recognised calls over SimSciMath overloads found by name and visits their
        /// arguments so the variable references inside are resolved. Der, Tear, Pow and Divide take
        /// two doubles, Select takes four, and the listed one-argument functions go through
        /// SetUpExpression. Totalize gets its single rate argument replaced by the system variables
        /// it resolves to. Any other call is returned unchanged, without its arguments being
        /// visited.
        /// </summary>
        private MethodCallExpression CheckNodeMethodAndSetUpExpression(MethodCallExpression node)
        {
            if (node.Method == SimSciMath.DerDouble ||
                node.Method == SimSciMath.TearDouble ||
                node.Method == SimSciMath.PowerDouble ||
                node.Method == SimSciMath.DivideDouble)
            {
                MethodInfo methodInfo;
                if (node.Method == SimSciMath.DerDouble)
                {
                    methodInfo = typeof(SimSciMath).GetMethod("Der", new[] { typeof(double), typeof(double) });
                }
                else if (node.Method == SimSciMath.TearDouble)
                {
                    methodInfo = typeof(SimSciMath).GetMethod("Tear", new[] { typeof(double), typeof(double) });
                }
                else if (node.Method == SimSciMath.PowerDouble)
                {
                    methodInfo = typeof(SimSciMath).GetMethod("Pow", new[] { typeof(double), typeof(double) });
                }
                else
                {
                    methodInfo = typeof(SimSciMath).GetMethod("Divide", new[] { typeof(double), typeof(double) });
                }

                // Arguments go through Visit rather than ExpandExpression, so each resolves to the
                // single variable for the current index.
                var arg1 = Visit(node.Arguments[0]);
                var arg2 = Visit(node.Arguments[1]);

                node = Expression.Call(methodInfo, arg1, arg2);
            }
            else if (node.Method == SimSciMath.SelectDouble)
            {
                var methodInfo = typeof(SimSciMath).GetMethod("Select", new[] { typeof(double), typeof(double), typeof(double), typeof(double) });
                var arg1 = Visit(node.Arguments[0]);
                var arg2 = Visit(node.Arguments[1]);
                var arg3 = Visit(node.Arguments[2]);
                var arg4 = Visit(node.Arguments[3]);

                node = Expression.Call(methodInfo, arg1, arg2, arg3, arg4);
            }
            else if (node.Method == SimSciMath.AbsDouble ||
                node.Method == SimSciMath.SignDouble ||
                node.Method == SimSciMath.SquareRootDouble ||
                node.Method == SimSciMath.FlowSquareRootDouble ||
                node.Method == SimSciMath.SinDouble ||
                node.Method == SimSciMath.CosDouble ||
                node.Method == SimSciMath.TanDouble ||
                node.Method == SimSciMath.ArcSinDouble ||
                node.Method == SimSciMath.ArcCosDouble ||
                node.Method == SimSciMath.ArcTanDouble ||
                node.Method == SimSciMath.ExpDouble ||
                node.Method == SimSciMath.LogDouble ||
                node.Method == SimSciMath.Log10Double)
            {
                node = SetUpExpression(node);
            }
            else if (node.Method == SimSciMath.TotalizeDouble)
            {
                var argument = (NewArrayExpression)node.Arguments[0];
                // Only a Totalize whose array has exactly one element is rewritten; others are
                // returned as they are.
                if (argument.Expressions.Count == 1)
                {
                    var arguments = new List<Expression>();
                    var arrayNode = argument.Expressions[0] as BinaryExpression;
                    if (arrayNode != null && arrayNode.NodeType == ExpressionType.ArrayIndex)
                    {
                        // The rate argument is a model in one of the following formats:
                        // ModelName.QueryVar
                        // ModelName.Ports[zz].QueryVari
                        // ModelName.Ports.PortName.QueryVari
                        var index = (int)(((ConstantExpression)arrayNode.Right).Value);
                        // The rate argument's base name is resolved through
                        // TotalizedVariableNamesVisitor into system variable names, and each
                        // becomes one array element registered in variableMap.
                        var alias = basevariableMap[index];
                        var queryResults = TotalizedVariableNamesVisitor.ResolveTotalizationArgToSystemVariables(alias, this.systemVariableNames);
                        if (queryResults.Count > 0)
                        {
                            // AddArguments either reuses a name's existing key or registers it
                            // under the current counter value, which is the index passed in, so
                            // the emitted index always matches the stored key.
                            foreach (var variableName in queryResults)
                            {
                                // Note that we don't pass the counter or the base variable name ("basename" argument) here since totalize method isn't supposed to use numbered variables like min or sum method
                                AddArguments(arguments, arrayNode.Left, counter, variableName);
                            }
                        }
                        else
                        {
                            // When nothing resolves, the array holds 0.0 so that it is not empty.
                            arguments.Add(Expression.Constant(0.0));
                        }
                    }

                    // If the single element is not a variable reference, arguments stays empty and
                    // Totalize is rebuilt over an empty array.
                    var newArrayExpression = Expression.NewArrayInit(typeof(double), arguments);
                    node = Expression.Call(node.Method, newArrayExpression);
                }
            }

            return node;
        }

        /// <summary>
        /// Maps each supported one-argument function to the SimSciMath overload with one double
        /// parameter of the listed name, then visits the argument. Log becomes Ln, and an unmatched
        /// method throws ArgumentException.
        /// </summary>
        private MethodCallExpression SetUpExpression(MethodCallExpression node)
        {
            MethodInfo methodInfo = null;
            if (node.Method == SimSciMath.AbsDouble)
            {
                methodInfo = typeof(SimSciMath).GetMethod("Abs", new[] { typeof(double) });
            }
            else if (node.Method == SimSciMath.SignDouble)
            {
                methodInfo = typeof(SimSciMath).GetMethod("Sign", new[] { typeof(double) });
            }
            else if (node.Method == SimSciMath.SquareRootDouble)
            {
                methodInfo = typeof(SimSciMath).GetMethod("Sqrt", new[] { typeof(double) });
            }
            else if (node.Method == SimSciMath.FlowSquareRootDouble)
            {
                methodInfo = typeof(SimSciMath).GetMethod("FSqrt", new[] { typeof(double) });
            }
            else if (node.Method == SimSciMath.SinDouble)
            {
                methodInfo = typeof(SimSciMath).GetMethod("Sin", new[] { typeof(double) });
            }
            else if (node.Method == SimSciMath.CosDouble)
            {
                methodInfo = typeof(SimSciMath).GetMethod("Cos", new[] { typeof(double) });
            }
            else if (node.Method == SimSciMath.TanDouble)
            {
                methodInfo = typeof(SimSciMath).GetMethod("Tan", new[] { typeof(double) });
            }
            else if (node.Method == SimSciMath.ArcSinDouble)
            {
                methodInfo = typeof(SimSciMath).GetMethod("ArcSin", new[] { typeof(double) });
            }
            else if (node.Method == SimSciMath.ArcCosDouble)
            {
                methodInfo = typeof(SimSciMath).GetMethod("ArcCos", new[] { typeof(double) });
            }
            else if (node.Method == SimSciMath.ArcTanDouble)
            {
                methodInfo = typeof(SimSciMath).GetMethod("ArcTan", new[] { typeof(double) });
            }
            else if (node.Method == SimSciMath.ExpDouble)
            {
                methodInfo = typeof(SimSciMath).GetMethod("Exp", new[] { typeof(double) });
            }
            else if (node.Method == SimSciMath.LogDouble)
            {
                methodInfo = typeof(SimSciMath).GetMethod("Ln", new[] { typeof(double) });
            }
            else if (node.Method == SimSciMath.Log10Double)
            {
                methodInfo = typeof(SimSciMath).GetMethod("Log10", new[] { typeof(double) });
            }

            if (methodInfo == null)
            {
                throw new ArgumentException(node.Method.Name + " is not supported");
            }

            var argument = Visit(node.Arguments[0]);
            node = Expression.Call(methodInfo, argument);
            return node;
        }

        #endregion

        /// <summary>
        /// Finds the base entry for name and fills arguments with one reference per element. A name
        /// with "[]" markers is stripped first, so "CL.Ports[].Flow" becomes "CL.Ports.Flow", and
        /// matched ignoring case. A marker in the second-to-last part means container elements and
        /// one in the last part means components, and whether the variable has indices chooses the
        /// plain or the mixed mode. Otherwise an exact match selects container elements, plain
        /// elements or no expansion. With no match at all, arguments stays empty.
        /// </summary>
        private void UpdateVariableMapFromBaseVariableMap(string name, List<Expression> arguments, Expression arrayNode)
        {
            string checkedName = string.Empty;
            if (name.Contains("[]"))
            {
                checkedName = name.Replace("[]", string.Empty);
            }

            foreach (var kvp in basevariableMap)
            {
                ExpansionType expansionType = ExpansionType.None;

                // This portion is for behaviour for both horizontal and vertical expansion.
                if (!string.IsNullOrEmpty(checkedName) && string.Equals(kvp.Value, checkedName, StringComparison.OrdinalIgnoreCase))
                {
                    // The stripped name must also be a known variable; otherwise the loop falls
                    // through to the exact comparison, which the marked name does not pass.
                    if (varData.ContainsKey(checkedName))
                    {
                        var parts = name.Split('.');
                        var length = parts.Length;
                        if (parts[length - 2].Contains("[]"))
                        {
                            // The base variable is a stream
                            expansionType = varData[checkedName].VariableIndices == null ? ExpansionType.HorizontalContainerElements : ExpansionType.HorizontalContainerElementsVerticalComps;
                        }
                        else if (parts[length - 1].Contains("[]"))
                        {
                            // The base variable is a property of a stream
                            expansionType = varData[checkedName].VariableIndices == null ? ExpansionType.HorizontalElems : ExpansionType.VerticalPortsHorizontalComps;
                        }

                        AddArgumentsFromIndexNames(name: checkedName, arguments: arguments, arrayNode: arrayNode, expansionType: expansionType);
                        return;
                    }
                }

                // Exact, case-sensitive comparison, unlike the stripped-name check above.
                if (kvp.Value != name)
                {
                    continue;
                }

                // The above logic of expanding the name if it is same as the one in the basevariableMap. The code below deals with cases where its different.
                if (IsHorizontalContainerElements(name))
                {
                    // A submodel container, possibly reached through an iterator variable, expands
                    // over its elements, and any other known variable over its indices. An unknown
                    // name gets no expansion and is registered as it is.
                    expansionType = ExpansionType.HorizontalContainerElements;
                }
                else if (varData.ContainsKey(name))
                {
                    expansionType = ExpansionType.HorizontalElems;
                }

                AddArgumentsFromIndexNames(name, arguments, arrayNode, expansionType);
                return;
            }
        }

        /// <summary>
        /// True when the name, after trimming, is a known variable of type SubModel. When the name
        /// is the fully qualified target of some iterator variable, everything from the first '['
        /// in its last dotted part onwards is cut off first, so "SIM1.Components.@w[1]" becomes
        /// "SIM1.Components.@w".
        /// </summary>
        private bool IsHorizontalContainerElements(string varName)
        {
            // Replace fully qualified name by default or expanded expression with the fully qualified name set in Elements (...) since this dictionary is populated under those circumstances
            //
            // That is, e.g. SIM1.Components.Sum(SIM1.Components.@w, ...) should be resolved as SIM1.Components[..].@w rather than SIM1.Components[..].Sim1.Components.@w since in this case the iterator dictionary
            // is populated because we are processing the expression within an Elements (...) call
            //
            // Note that at this point varName would be fully qualified variable, regardless of whether it is a model
            // id variable or namespace variable
            if (iteratorVarNames?.Values.FirstOrDefault(a => a.Item1.Equals(varName, StringComparison.Ordinal)) != null)
            {
                int lastIndexOfDot = varName.LastIndexOf('.');
                if (lastIndexOfDot > 0)
                {
                    int indexOfFirstSquareBracket = varName.IndexOf('[', lastIndexOfDot);
                    if (indexOfFirstSquareBracket > 0)
                    {
                        varName = varName.Substring(0, indexOfFirstSquareBracket);
                    }
                }
            }

            return varData.TryGetValue(varName, out var value) && value.VarType == VariableVectorType.SubModel;
        }

        /// <summary>
        /// This function adds arguments to the expression
        /// </summary>
        /// <remarks>
        /// In case of base variable being: CL.Inputs, we need to expand the same to CL.Inputs[1] and CL.Inputs[2] // CL.Inputs is same in the whole expression.
        /// CL.Inputs[1] and CL.Inputs[2] are the variables we are supposed to load into our expression. The piece of code below, adds both of them
        /// to the expression.
        ///
        /// In the case of a base variable being: MA.Components.m, we need to expand MA.Components[1].m and MA.Components[2].m, MA.Components[1].m being
        /// stored as variableValueNonWritable -> 1 and MA.Components[2].m being stored in variableValueNonWritable -> 2, and infoWithSpecifiedIndex holds the indexes of the variable name.
        /// This piece of code adds both the expressions CL.Inputs[1] and CL.Inputs[2] to the expression or MA.Components[1].m and MA.Components[2].m to the expression.
        /// </remarks>
        private void AddArgumentsFromIndexNames(string name, List<Expression> arguments, Expression arrayNode, ExpansionType expansionType)
        {
            // partout holds the dotted parts of the base name; "MA.Components.m" gives MA,
            // Components and m, and the second-to-last part is taken as the container.
            var partout = name.Split('.');
            switch (expansionType)
            {
                case ExpansionType.HorizontalContainerElementsVerticalComps:
                    // Container elements with a per-component value: one reference per element id
                    // listed for the container, each also carrying the current index. With
                    // "MA.Components.m", ids a and b and indexName 2, containerIndex is 1, so the
                    // names are "Components[a].m[2]" and "Components[b].m[2]".
                    if (containerElementsIndexNames.Count > 0)
                    {
                        var containerIndex = partout.Length - 2;
                        containerElementsIndexNames.TryGetValue(partout[containerIndex], out var itemsIds);

                        // ContainerElement var type is SubModel for variables within the container (e.g. MA.Components.m) and will not be in this dictionary if the container has no elements
                        if (itemsIds != null)
                        {
                            foreach (var indexName1 in itemsIds)
                            {
                                var index = this.counter;
                                var container = partout[containerIndex] + "[" + indexName1.ToLowerInvariant() + "]";
                                var outputName = string.Empty;
                                if (containerIndex <= 2)
                                {
                                    // Containers might be used with the rigorous UA models, the MODSS API modules can create and manipulate these
                                    // rigorous UAs and reference their variables within the containers, e.g. UA1.Components.m
                                    outputName = (container + "." + partout[partout.Length - 1]) + "[" + indexName + "]";
                                }
                                else
                                {
                                    // For deeper names the parts before the container are kept:
                                    // "A.B.C.Components.m" with id a and index 2 gives
                                    // "A.B.C.Components[a].m[2]".
                                    var qualifiedModelName = String.Join(".", JoinPartsUpto(partout, containerIndex), container, partout[partout.Length - 1] + "[" + indexName + "]");
                                    outputName = qualifiedModelName;
                                }

                                AddArguments(arguments: arguments, arrayNode: arrayNode, index: index, name: outputName);
                            }
                        }
                    }

                    break;
                case ExpansionType.VerticalPortsHorizontalComps:
                    {
                        // Ports over components: the container gets the current index and the last
                        // part gets each of the variable's own index names. "SIM1.Ports.FeedIn"
                        // with indices x and y and indexName 2 gives "Ports[2].FeedIn[x]" and
                        // "Ports[2].FeedIn[y]". name must be a key of varData, as the indexer
                        // requires.
                        var numberIndexNames = varData[name].VariableIndices;

                        // This portion is when we arrive here by passing down the base variable name. (name = CL.Inputs)
                        if (numberIndexNames != null)
                        {
                            // The loop variable hides the indexName field, which is read as
                            // this.indexName for the container.
                            foreach (var indexName in numberIndexNames)
                            {
                                var index = this.counter;
                                var containerIndex = partout.Length - 2;

                                // containers with variables, e.g. Sim1.Components.@c
                                // In order for the container to be visited in the expression, an if or for loop must be used ("where" and "forall" functions don't resolve their iterator variables)
                                var container = partout[containerIndex] + "[" + this.indexName + "]";
                                var qualifiedModelName = string.Empty;
                                if (containerIndex <= 2)
                                {
                                    // Containers might be used with the rigorous UA models, the MODSS API modules can create and manipulate these
                                    // rigorous UAs and reference their variables within the containers, e.g. UA1.Components.m
                                    qualifiedModelName = (container + "." + partout[partout.Length - 1]) + "[" + indexName + "]";
                                }
                                else
                                {
                                    qualifiedModelName = String.Join(".", JoinPartsUpto(partout, containerIndex), container, partout[partout.Length - 1] + "[" + indexName + "]");
                                }
                                AddArguments(arguments: arguments, arrayNode: arrayNode, index: index, name: qualifiedModelName);
                            }
                        }

                        break;
                    }
                default:
                    {
                        if (expansionType == ExpansionType.None)
                        {
                            // This portion is when we arrive here by passing down the base variable name along with index. (name = CL.Inputs[2] or CL.Inputs[1])
                            var index = counter;
                            AddArguments(arguments, arrayNode, index, name);
                        }
                        else
                        {
                            // The horizontal modes go through GetExpansionIndices to decide which
                            // elements to emit.
                            AddArgumentsForHorizontalOnContainerElementsOrComps(name, arguments, arrayNode, expansionType, partout);
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Emits one entry per element chosen by GetExpansionIndices. When the variable is a fluid
        /// property with values these are numeric constants; otherwise they are references to the
        /// per-element names, each registered with its base name and position so that VarIndexes
        /// can map it back.
        /// </summary>
        private void AddArgumentsForHorizontalOnContainerElementsOrComps(string name, List<Expression> arguments, Expression arrayNode, ExpansionType expansionType, string[] partout)
        {
            List<string> indexNames1 = new List<string>();
            List<double> values = new List<double>();
            // containerIndex is the second-to-last part, or 0 for a one-part name.
            int containerIndex = partout.Length < 2 ? 0 : partout.Length - 2;
            // true means the container has no element list, so nothing is emitted and the caller's
            // list stays empty.
            if (GetExpansionIndices(name, expansionType, partout, containerIndex, ref indexNames1, ref values))
            {
                return;
            }

            // VariableIndices may be null for a variable without indices, and then nothing is
            // emitted either.
            if (indexNames1 == null)
            {
                return;
            }

            if (values.Count > 0)
            {
                foreach (var variableValue in values)
                {
                    arguments.Add(Expression.Constant(variableValue));
                }
            }
            else
            {
                // index3 numbers the positions within this expansion, 0, 1, 2 and so on, and is
                // the value VarIndexes records.
                var index3 = 0;
                foreach (string item in indexNames1)
                {
                    var index = this.counter;
                    string itemName;
                    // Container elements become names such as "MA.Components[a].m", and plain
                    // elements get the lowercased index appended, as in "CL.Inputs[1]"; the other
                    // modes reuse the name unchanged for every index.
                    switch (expansionType)
                    {
                        case ExpansionType.HorizontalContainerElements:
                            itemName = HorizontalContainerElementName(partout, containerIndex, item);
                            break;
                        case ExpansionType.HorizontalElems:
                            itemName = name + "[" + (item.ToLowerInvariant()) + "]";
                            break;
                        default:
                            itemName = name;
                            break;
                    }

                    AddArguments(arguments: arguments, arrayNode: arrayNode, index: index, name: itemName, baseName: name, currentIndexInTheArray: index3++);
                }
            }
        }

        /// <summary>
        /// Decides which indices a horizontal expansion covers, writing them to indicies and, for
        /// fluid properties, the matching numeric values to values. Inside a Sum, Min or Max that
        /// VisitMethodCall marked with hasEmptyBraces and a mode, container elements, streams and
        /// the mixed case use only the current indexName; otherwise the full element list of the
        /// container or variable is used. Returns true only when a container has no entry in
        /// containerElementsIndexNames.
        /// </summary>
        private bool GetExpansionIndices(string name, ExpansionType expansionType, string[] partout, int containerIndex, ref List<string> indicies, ref List<double> values)
        {
            if (expansionType == ExpansionType.HorizontalContainerElements)
            {
                // May be vertical over a container or set of streams (i.e., stream over array or streams over set), but if the base vector is sepecified with indicies (even empty braces) we want to avoid expanding that
                if (hasEmptyBraces && type == ExpansionType.VerticalPortsHorizontalComps)
                {
                    // Use the variable value corresponding to indexName since this is the current index over which we are expanding
                    indicies.Add(indexName);
                }
                else
                {
                    // TryGetValue writes null into indicies when the container is not listed, and
                    // the check below turns that into the early stop.
                    containerElementsIndexNames.TryGetValue(partout[containerIndex], out indicies);

                    // ContainerElement var type is SubModel for variables within the container (e.g., MA.Components.m) and will not be in this dictionary if the container has no elements
                    if (indicies == null)
                    {
                        return true;
                    }
                }
            }
            else if (varData.TryGetValue(name, out var value) && value.VarType == VariableVectorType.Stream)
            {
                /* In the case we reach here due ResolveVariable function in Formula class with a base variable that is horizontal, we need to treat it differently.
                   Example: FC1.FeedProducts or FC1.Reactant[FC1.FeedReactants].Rate, where FC1.FeedProducts or FC1.Reactant variable is expanded horizontal. */
                if (type == ExpansionType.VerticalPortsHorizontalComps)
                {
                    // Use the variable value corresponding to indexName since this is the current index over which we are expanding
                    indicies.Add(indexName);
                }
                else
                {
                    // Outside that mode a stream expands over all its indices.
                    indicies = value.VariableIndices;
                }
            }
            else if (hasEmptyBraces && type == ExpansionType.HorizontalContainerElementsVerticalComps)
            {
                indicies.Add(indexName);
            }
            else if (value != null)
            {
                // Any other known variable uses its own indices, and a fluid property also
                // supplies its values, which the caller then emits as constants instead of
                // references. An unknown name that reaches neither branch leaves indicies as the
                // caller's empty list.
                indicies = value.VariableIndices;
                if (varData[name].VarType == VariableVectorType.FluidProperty)
                {
                    values = value.VariableValues;
                }
            }

            return false;
        }

        /// <summary>
        /// Builds the name of one container element: the container part gets the lowercased id in
        /// brackets and the parts before it are kept. "MA.Components.m" with id A gives
        /// "MA.Components[a].m", and a two-part "UA.m" gives "UA[a].m".
        /// </summary>
        private static string HorizontalContainerElementName(string[] partout, int containerIndex, string indexName1)
        {
            string currentname = null;
            currentname = partout[0];
            string containerName = partout[containerIndex] + "[" + (indexName1.ToLowerInvariant()) + "]";
            for (int i = 1; i < containerIndex; i++)
            {
                currentname = String.Join(".", new string[] { currentname, partout[i] });
            }

            if (partout.Length <= 2)
            {
                // UA.m
                currentname = containerName + "." + partout[partout.Length - 1];
            }
            else
            {
                // UA.Comps.m
                currentname = currentname + "." + containerName + "." + partout[partout.Length - 1];
            }

            return currentname;
        }

        /// <summary>
        /// Joins parts 0 to index-1 with dots, so index 3 over A, B, C, D gives "A.B.C"; index 0 or
        /// 1 gives only the first part.
        /// </summary>
        private static string JoinPartsUpto(string[] partout, int index)
        {
            var mergedNames = partout[0];
            for (int i = 1; i < index; i++)
            {
                mergedNames = String.Join(".", mergedNames, partout[i]);
            }

            return mergedNames;
        }

        /// <summary>
        /// This function adds arguments to the expression
        /// </summary>
        /// <remarks>
        /// In case of base variable being: CL.Inputs, we need to expand the same to CL.Inputs[1] and CL.Inputs[2] // CL.Inputs is same in the whole expression.
        /// CL.Inputs[1] and CL.Inputs[2] are the variables we are supposed to load into our expression. The piece of code below, adds both of them
        /// to the expression.
        ///
        /// In the case of a base variable being: MA.Components.m, we need to expand MA.Components[1].m and MA.Components[2].m, MA.Components[1].m being
        /// stored as variableValueNonWritable -> 1 and MA.Components[2].m being stored in variableValueNonWritable -> 2, and infoWithSpecifiedIndex holds the indexes of the variable name.
        /// This piece of code adds both the expressions CL.Inputs[1] and CL.Inputs[2] to the expression or MA.Components[1].m and MA.Components[2].m to the expression.
        /// </remarks>
        private void AddArguments(List<Expression> arguments, Expression arrayNode, object index, string name, string baseName = null, int currentIndexInTheArray = 0)
        {
            // Registers name in variableMap if it is new and adds an ArrayIndex on arrayNode to
            // arguments. Callers pass the current counter as index, so a new name is emitted under
            // the key it is stored with, while a known name is emitted under its existing key.
            // Names are compared exactly.
            var varIndex = -1;
            // baseName must be a value in basevariableMap, compared ignoring case, because First
            // has no fallback; the callers pass names taken from that map.
            if(baseName != null)
            {
                // This index will be used to correspond the location of specified variables.
                varIndex = basevariableMap.First(a => a.Value.Equals(baseName, StringComparison.OrdinalIgnoreCase)).Key;
            }

            var match = variableMap.FirstOrDefault(x => x.Value == name);
            if (match.Value != null)
            {
                index = match.Key;
            }
            else
            {
                variableMap.Add(counter++, name);
                // VarIndexes is updated only for names registered here for the first time, and
                // only when a base name was given.
                if (this.VarIndexes != null && varIndex != -1)
                {
                    this.VarIndexes.Add((varIndex, currentIndexInTheArray));

                }
            }

            // index is an object holding an int, so Expression.Constant produces an Int32
            // constant, the type ArrayIndex needs.
            arguments.Add(Expression.ArrayIndex(arrayNode, Expression.Constant(index)));
        }

        /// <summary>
        /// Rewrites one variable reference for the current index. Fluid properties become numeric
        /// constants: a name with a bracket takes the value of the component named inside it,
        /// otherwise the value at indexName, and a missing index throws. Other known variables,
        /// except submodels and names already ending in ']', get "[indexName]" appended, so
        /// "CL.Flow" with index 2 becomes "CL.Flow[2]". The name is then found in or added to
        /// variableMap, and the reference points at its key.
        /// </summary>
        private Expression VisitIndex(BinaryExpression node)
        {
            var value = (int)(((ConstantExpression)node.Right).Value);
            var name = basevariableMap[value];

            if (varData.TryGetValue(name, out var value1) && value1.VarType == VariableVectorType.FluidProperty)
            {
                int specificComponentIndex = name.IndexOf('[');
                if (specificComponentIndex != -1)
                {
                    // The component name is the text between the first '[' and the last character;
                    // for "S.Density[h2o]", '[' is at 9 and the length is 14, giving Substring(10,
                    // 3), which is "h2o". The match ignores case.
                    var indexOfComponentName = value1.VariableIndices.FindIndex(a => a.Equals(name.Substring(specificComponentIndex + 1, name.Length - specificComponentIndex - 2), StringComparison.OrdinalIgnoreCase));
                    if (indexOfComponentName != -1)
                    {
                        return Expression.Constant(value1.VariableValues[indexOfComponentName]);
                    }

                    throw new MissingVariableException(name, value1?.ToString() + " does not have " + name + " index");
                }

                // Without a bracket the current index selects the value, again matched ignoring
                // case.
                var indexOfIndexingVariable = value1.VariableIndices.FindIndex(a => a.Equals(indexName, StringComparison.OrdinalIgnoreCase));
                if (indexOfIndexingVariable != -1)
                {
                    return Expression.Constant(value1.VariableValues[indexOfIndexingVariable]);
                }

                throw new VariableIndexException(name, value1?.ToString() + " does not have index specified");
            }

            if (varData.TryGetValue(name, out var value2) && value2.VarType != VariableVectorType.SubModel && !name.EndsWith(']'))
            {
                name = name + "[" + indexName + "]";
            }

            // Check if this index is already present for this variable
            int index;
            // Linear search by exact value: the first registration fixes the key and later
            // references to the same name reuse it, so starting from an empty map, two occurrences
            // of "CL.Flow[2]" both get key 0.
            var match = variableMap.FirstOrDefault(x => x.Value == name);
            if (match.Value != null)
            {
                index = match.Key;
            }
            else
            {
                // counter advances only for new names, so within one instance the keys run
                // consecutively from zero.
                index = counter++;
                variableMap.Add(index, name);
            }

            var constantExpression = Expression.Constant(index);
            return Expression.ArrayIndex(node.Left, constantExpression);
        }
    }
}
