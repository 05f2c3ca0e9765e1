/*
 * Renumbers the array-index slots used by an expression tree and expands totalization groups into
 * the system variables they match. Each ArrayIndex node's constant index is looked up in
 * baseVariableMap and given the next counter value, which VariableMap records. The rewritten tree
 * therefore reads from a compact array laid out by VariableMap. Method calls are rebuilt around a
 * new double array of their rewritten arguments. The static helpers split "library:group" names
 * and decide which system variable names match a group, producing the group-to-variables
 * dictionary that the constructor takes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Ixvoto.Math.Parser;
using Ixvoto.Utilities;

namespace Ixvoto.Math.ParseTreeVisitors
{
    public class TotalizedVariableNamesVisitor : ExpressionVisitor
    {
        private readonly string prefix;
        /// <summary>
        /// Maps original array indices to names. Every index reached in the tree must be a key, or
        /// the indexer throws KeyNotFoundException.
        /// </summary>
        private readonly IDictionary<int, string> baseVariableMap;
        private readonly IDictionary<string, IList<string>> totalizedVarNames;

        /// <summary>
        /// Next free slot in VariableMap. It starts at 0 and only increases, so slots follow visit
        /// order and keys never repeat.
        /// </summary>
        private int counter;

        public TotalizedVariableNamesVisitor(string prefix, IDictionary<int,string> baseVariableMap, IDictionary<string, IList<string>> totalizedVarNames)
        {
            this.prefix = prefix;
            this.baseVariableMap = baseVariableMap;
            this.totalizedVarNames = totalizedVarNames;
        }

        public IDictionary<int, string> VariableMap { get; } = new Dictionary<int, string>();

        public override Expression Visit(Expression node)
        {
            if (node == null)
            {
                return null;
            }
            // ArrayIndex nodes are sent to VisitIndex so each one gets a fresh slot; the base
            // visitor would keep the old index.
            if (node.NodeType == ExpressionType.ArrayIndex)
            {
                return VisitIndex((BinaryExpression)node);
            }
            return base.Visit(node);
        }

        protected override Expression VisitMethodCall(MethodCallExpression node)
        {
            var newArguments = new List<Expression>();

            // Every visited call is assumed to take an array initializer as its first argument;
            // any other call throws InvalidCastException here.
            var arg = (NewArrayExpression) node.Arguments[0];
            // Only a TotalizeDouble over a single array-index element is expanded: a group
            // matching three system variables yields slots n, n+1 and n+2, all indexing the same
            // array. If that single element is not an array index, newArguments stays empty and
            // the call is returned unchanged.
            if (node.Method == SimSciMath.TotalizeDouble && arg.Expressions.Count == 1)
            {
                if(arg.Expressions[0] is BinaryExpression exp && exp.NodeType == ExpressionType.ArrayIndex)
                {
                    var vname = ResolveGroupTokens(exp, out var v);
                    // If the group matches system variables, each one gets its own slot. If none
                    // match, the group name gets a single slot.
                    if(v.Count > 0) {
                        foreach (var s in v) {
                            VariableMap.Add(this.counter, s);
                            newArguments.Add(Expression.ArrayIndex(exp.Left, Expression.Constant(this.counter++)));
                        }
                    }
                    else {
                        this.VariableMap.Add(this.counter, vname);
                        newArguments.Add(Expression.ArrayIndex(exp.Left, Expression.Constant(this.counter++)));
                    }
                }
            }
            else
            {
                // Array-index elements get new slots; any other element of the argument
                // array is visited and kept in the rebuilt call.
                foreach (var t in arg.Expressions) {
                    if (t is BinaryExpression exp && exp.NodeType == ExpressionType.ArrayIndex)
                        newArguments.Add(VisitIndex(exp));
                    else
                        newArguments.Add(Visit(t));
                }
            }

            node = MakeMethodCallExpression(node, newArguments);
            return node;
        }

        /// <summary>
        /// With no arguments the original call is returned as it is; otherwise it is rebuilt as a
        /// static call taking one new double[].
        /// </summary>
        private static MethodCallExpression MakeMethodCallExpression(MethodCallExpression node, List<Expression> arguments)
        {
            if (arguments.Count > 0)
            {
                var newArray = Expression.NewArrayInit(typeof(double), arguments);
                node = Expression.Call(node.Method, newArray);
            }
            return node;
        }

        private string ResolveGroupTokens(BinaryExpression arg, out ISet<string> mapOfSystemVars)
        {
            // The right operand must be an int constant.
            var index = (int) ((ConstantExpression) arg.Right).Value;
            var name = this.baseVariableMap[index];
            // The sanitized name is both the key into totalizedVarNames and the slot name used
            // when no system variable matches.
            var toLower = FormulaParser.SanitizeModelPrefix(prefix, name);

            mapOfSystemVars = new HashSet<string>();
            // The set drops duplicate entries, so each matched system variable gets only one slot.
            if (this.totalizedVarNames.TryGetValue(toLower, out var list))
            {
                foreach (var item in list) {
                    mapOfSystemVars.Add(item);
                }

            }

            return toLower;
        }

        private Expression VisitIndex(BinaryExpression node)
        {
            var index = (int) ((ConstantExpression) node.Right).Value;
            var name = this.baseVariableMap[index];
            this.VariableMap.Add(this.counter, name);
            var constantExpression = Expression.Constant(this.counter++);
            return Expression.ArrayIndex(node.Left, constantExpression);
        }

        /// <summary>
        /// Returns the system variable names matching the argument; the list is empty when the
        /// argument has no group part or the collection is null.
        /// </summary>
        public static IList<string> ResolveTotalizationArgToSystemVariables(string totalizeArgument,
            ICollection<string> systemVariableNames)
        {
            var result = new List<string>();
            var (item1, item2) = SplitName(totalizeArgument);
            // item2 is empty for an empty group or for an argument with two or more colons.
            if (!string.IsNullOrEmpty(item2) && systemVariableNames != null)
            {
                foreach (var systemVarName in systemVariableNames)
                {
                    if (IsExpressionValid(systemVarName, (item1, item2)))
                    {
                        result.Add(systemVarName);
                    }
                }
            }

            return result;
        }

        public static bool IsTotalizationArgMatching(string totalizeArgument, string systemVariableName)
        {
            var (item1, item2) = SplitName(totalizeArgument);
            return IsExpressionValid(systemVariableName, (item1, item2));
        }

        public static IDictionary<string, IList<string>> ResolveTotalizationGroupsToSystemVariables(ISet<string> groupNames,
            ICollection<string> systemVariableNames)
        {
            // Keys are compared ignoring case, and matched names are stored lowercased. A group
            // with no match gets no entry, which is why ResolveGroupTokens falls back to the group
            // name.
            var result = new Dictionary<string, IList<string>>(StringComparer.OrdinalIgnoreCase);

            foreach (var groupName in groupNames)
            {
                var (item1, item2) = SplitName(groupName);
                if (!string.IsNullOrEmpty(item2))
                {
                    foreach (var systemVarName in systemVariableNames)
                    {
                        if (IsExpressionValid(systemVarName, (item1, item2)))
                        {
                            if (!result.TryGetValue(groupName, out var items))
                            {
                                items = new List<string>();
                                result.Add(groupName, items);
                            }

                            items.Add(systemVarName.ToLowerInvariant());
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Matches by substring. For example, group ("", "flow") matches "tank1.flow", but also any
        /// name containing "flow", such as "tank1.flowrate".
        /// </summary>
        private static bool IsExpressionValid(string systemVarName, (string groupLibrary, string groupName) groupArguments)
        {
            var systemGroups = SplitName(systemVarName);
            
            // A non-empty library on the argument must equal the system variable's library.
            // SplitName lowercases both, so this ordinal compare ignores case in effect. The one
            // exception is the case IsSimSpecificLibQualifier allows.
            if (!string.IsNullOrEmpty(groupArguments.groupLibrary) &&
                !groupArguments.groupLibrary.Equals(systemGroups.groupLibrary, StringComparison.Ordinal) && 
                !IsSimSpecificLibQualifier(systemGroups, groupArguments))
            {
                return false;
            }

            bool isNameValid;
            string groupNameWithDot = "." + groupArguments.groupName;
            isNameValid = systemGroups.groupName.Contains(groupNameWithDot)
                          || systemGroups.groupName.Contains(groupArguments.groupName);

            if (!isNameValid)
            {
                // Fallback for a dotted group. "parent.child" matches a name containing both
                // "parent." and ".child", such as "parent.x.child". A group starting with a dot
                // gives lastIndex 0, so it is skipped.
                int lastIndex = groupArguments.groupName.LastIndexOf('.');

                if (lastIndex > 0)
                {
                    string groupPrefix = groupArguments.groupName.Substring(0, lastIndex + 1); //πParent.Child --> πParent.
                    string groupSuffix = groupArguments.groupName.Substring(lastIndex); //πParent.Child --> .Child

                    isNameValid = systemGroups.groupName.Contains(groupPrefix)
                                  && systemGroups.groupName.Contains(groupSuffix);
                }

                if (!isNameValid)
                {
                    return false;
                }
            }

            return true;
        }

        private static bool IsSimSpecificLibQualifier((string groupLibrary, string groupName) systemGroups,
            (string groupLibrary, string groupName) groupArguments)
        {
            // A "models" library on the argument matches system names that have no library part.
            return string.IsNullOrEmpty(systemGroups.groupLibrary) && 
                   !string.IsNullOrEmpty(groupArguments.groupLibrary) && 
                   groupArguments.groupLibrary.Equals("Models", StringComparison.OrdinalIgnoreCase);
        }

        private static (string groupLibrary, string groupName) SplitName(string totalizeArgument)
        {
            // Examples: "AI:Text" becomes ("ai", "text"), "Text" becomes ("", "text"), and two or
            // more colons give both parts empty. A leading σ is stripped from the library part.
            var split = totalizeArgument.Split(':');
            var libraryTag = string.Empty;
            var groupTag = string.Empty;
            if (split.Length == 2)
            {
                //AI:Text
                libraryTag = split[0].ToLowerInvariant();
                groupTag = split[1].ToLowerInvariant();

                // remove prefix starting char, σ
                if (StringUtilities.StartsWith(libraryTag, 'σ'))
                {
                    libraryTag = libraryTag.Substring(1);
                }
            }
            else if (split.Length == 1)
            {
                groupTag = split[0].ToLowerInvariant();
            }

            return (libraryTag, groupTag);
        }
    }
}
