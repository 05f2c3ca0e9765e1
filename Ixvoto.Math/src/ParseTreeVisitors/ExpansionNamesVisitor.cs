using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Ixvoto.Utilities.Utilities;
using Extensions = Ixvoto.Utilities.Utilities.Extensions;

namespace Ixvoto.Math.ParseTreeVisitors
{
    /// <summary>
    /// Finds the names of the variables that the summations run over and counts the number of points of the summations.
    /// </summary>
    /// <remarks>
    /// If/when we allow a variable to be summed over more than once, the count might need to be
    /// by position rather than by variable.
    /// </remarks>
    public class ExpansionNamesVisitor : ExpressionVisitor
    {
        /// <summary>
        /// Names are matched case-insensitively in this set and in the three result sets, so "Flow"
        /// and "FLOW" count as one expansion point.
        /// </summary>
        private readonly HashSet<string> vectorVariables;
        private readonly IReadOnlyDictionary<int, string> variableMap;
        private readonly Dictionary<int, string> horizontalVarMap;
        /// <summary>
        /// Maps an iterator suffix (the key) to the level text that appears inside square brackets
        /// in a variable name; when null, iterator stripping is skipped entirely.
        /// </summary>
        private readonly Dictionary<string, string> variablesWithIterator;
        /// <summary>
        /// True only while the single argument of a Sum or Totalize call is being visited; it tells
        /// VisitIndex to record a horizontal expansion rather than a vertical one.
        /// </summary>
        private bool checkExpansion;
        private readonly HashSet<string> vertical = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        private readonly HashSet<string> horizontal = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        private readonly HashSet<string> horizontalVertical = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// These lists keep the raw column indexes alongside the name sets, and may hold the same
        /// index more than once; lookups only use Contains, so duplicates do no harm.
        /// </summary>
        private readonly List<int> horizontalIndex = new List<int>();
        private readonly List<int> verticalIndex = new List<int>();

        /// <summary>
        /// Initializes a new instance of the ExpansionNamesVisitor class.
        /// </summary>
        public ExpansionNamesVisitor(IEnumerable<string> vectorVariables, IReadOnlyDictionary<int, string> variableMap, Dictionary<int, string> horizontalVarMap, Dictionary<string, string> variablesWithIterator = null)
        {
            // The caller's sequence is copied into a case-insensitive set, so later changes to it
            // have no effect and lookups ignore case.
            this.vectorVariables = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (string name in vectorVariables)
            {
                this.vectorVariables.Add(name);
            }

            this.variableMap = variableMap;
            this.horizontalVarMap = horizontalVarMap;
            this.variablesWithIterator = variablesWithIterator;
        }

        /// <summary>
        /// Visits the given node and all of its descendant nodes.
        /// </summary>
        public override Expression Visit(Expression node)
        {
            if (node == null)
            {
                return null;
            }

            // ArrayIndex nodes are routed to our own handler before the base visitor sees them,
            // because the base class has no dedicated override for this node type.
            if (node.NodeType == ExpressionType.ArrayIndex)
            {
                return this.VisitIndex((BinaryExpression)node);
            }

            return base.Visit(node);
        }

        /// <summary>
        /// Gets the list of names of the variables that need to be expanded vertically.
        /// </summary>
        public HashSet<string> Vertical => new HashSet<string>(this.vertical, StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Gets the count of the number of points of vertical expansion.
        /// </summary>
        public int VerticalCount => this.vertical.Count;

        /// <summary>
        /// Gets the list of names of the variables that need to be expanded horizontally.
        /// </summary>
        public HashSet<string> Horizontal => new HashSet<string>(this.horizontal, StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Gets the count of the number of points of horizontal expansion.
        /// </summary>
        public int HorizontalCount => this.horizontal.Count;

        /// <summary>
        /// Gets the list of names of the variables that need to be expanded horizontally and vertically.
        /// </summary>
        public HashSet<string> HorizontalVertical => new HashSet<string>(this.horizontalVertical, StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Gets the count of the number of points of horizontal vertical expansion.
        /// </summary>
        public int HorizontalVerticalCount => this.horizontalVertical.Count;

        /// <inheritdoc />
        protected override Expression VisitMethodCall(MethodCallExpression node)
        {
            // Max and Min are included so that their single argument is still inspected, but only
            // Sum and Totalize set checkExpansion; for Max or Min a lone indexed column is
            // horizontal, while a nested index is classified as vertical.
            if (node.Method == SimSciMath.SumDouble || node.Method == SimSciMath.MaxDoubleDouble || node.Method == SimSciMath.MinDoubleDouble || node.Method == SimSciMath.TotalizeDouble)
            {
                bool outerCheckExpansion = this.checkExpansion;
                if (node.Method == SimSciMath.SumDouble || node.Method == SimSciMath.TotalizeDouble)
                {
                    this.checkExpansion = true;
                }

                // The first argument is assumed to be an array-initializer expression; any other
                // shape throws an InvalidCastException here.
                NewArrayExpression arguments = (NewArrayExpression)node.Arguments[0];
                // Only a single-argument call means an expansion; with several arguments the row
                // is already explicit, so the call is visited normally, and checkExpansion then
                // gets back its value from outside the call.
                if (arguments.Expressions.Count == 1)
                {
                    this.UpdateList(arguments.Expressions[0]);
                    // The flag is reset so that indexes outside this call are classified as
                    // vertical again.
                    this.checkExpansion = false;
                    // The original node is returned without descending further, so nested calls
                    // inside the argument are not visited through the base visitor.
                    return node;
                }

                Expression result = base.VisitMethodCall(node);
                this.checkExpansion = outerCheckExpansion;
                return result;
            }

            return base.VisitMethodCall(node);
        }

        private void UpdateList(Expression argument)
        {
            // A bare column reference such as x[3] inside Sum(...) is taken as a horizontal
            // expansion directly, without consulting checkExpansion.
            if (argument is BinaryExpression bin && bin.NodeType == ExpressionType.ArrayIndex)
            {
                // only one column and the column is an index
                int index = (int)((ConstantExpression)bin.Right).Value;
                // The index must be a constant int; a computed index throws an
                // InvalidCastException.
                this.UpdateHorizontalList(index);
            }
            else
            {
                // this is just to trigger VisitIndex
                this.Visit(argument);
            }
        }

        private void UpdateHorizontalList(int index)
        {
            // A missing index in variableMap throws KeyNotFoundException.
            string name = this.variableMap[index];
            if (this.variablesWithIterator != null)
            {
                string variableNameWithoutIterator = this.GetVariableNameWithoutIterator(name);
                // An iterated name that reduces to a known vector variable records only the base
                // name; the horizontalVarMap lookup below is skipped in this case.
                if (variableNameWithoutIterator != null)
                {
                    this.horizontal.Add(variableNameWithoutIterator);
                    this.horizontalIndex.Add(index);
                    return;
                }
            }

            this.horizontal.Add(name);
            this.horizontalIndex.Add(index);

            // A column that also has a mapped vertical name counts as both horizontal and
            // vertical.
            if (this.horizontalVarMap != null && this.horizontalVarMap.TryGetValue(index, out string verticalName))
            {
                this.horizontalVertical.Add(verticalName);
            }
        }

        private Expression VisitIndex(BinaryExpression node)
        {
            int index = (int)((ConstantExpression)node.Right).Value;
            if (this.checkExpansion)
            {
                // when there are multiple columns, the order of those columns is set,
                // so our best guess is that it is horizontal
                this.UpdateHorizontalList(index);
            }
            else
            {
                string name = this.variableMap[index];
                // Outside a Sum or Totalize argument, only indexes naming a vector variable, or an
                // iterated form of one, are recorded; any other index is ignored.
                if (this.vectorVariables.Contains(name))
                {
                    // the expansion must be vertical
                    this.vertical.Add(name);
                    this.verticalIndex.Add(index);
                }
                else if (this.variablesWithIterator != null)
                {
                    string nameWithoutIterno = this.GetVariableNameWithoutIterator(name);
                    if (nameWithoutIterno != null)
                    {
                        this.vertical.Add(nameWithoutIterno);
                        this.verticalIndex.Add(index);
                    }
                }
            }

            return node;
        }

        private string GetVariableNameWithoutIterator(string name)
        {
            string iterator = null;
            // When several keys are suffixes of the name, the last one found in dictionary
            // enumeration order wins, and that order is not guaranteed.
            foreach (string key in this.variablesWithIterator.Keys)
            {
                if (name.EndsWith(key, StringComparison.Ordinal))
                {
                    iterator = key;
                }
            }

            if (iterator != null)
            {
                string iteratorLevel = this.variablesWithIterator[iterator];
                // Every occurrence of "[level]" is removed. For example, with iterator key "i"
                // mapped to level "i", the name "T[i]" would become "T".
                string nameWithoutIterno = name.Replace("[" + iteratorLevel + "]", "");
                // A stripped name counts only if it is itself a registered vector variable;
                // otherwise null is returned and the caller falls back.
                if (this.vectorVariables.Contains(nameWithoutIterno))
                {
                    return nameWithoutIterno;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns a value indicating whether the equation needs to be expanded vertically using the specified index.
        /// </summary>
        /// <param name="i">The index of the variable being checked.</param>
        /// <returns>True if the equation to be expanded contains a summation that requires vertical expansion,
        /// and if this variable is one of those that need to be expanded; otherwise, False.</returns>
        public bool VariableNeedsVerticalExpansion(int i)
        {
            // The index form uses the raw column indexes, while the name form below uses the
            // reduced names, so the two can disagree for iterated variables.
            return this.verticalIndex.Contains(i);
        }

        /// <summary>
        /// Returns a value indicating whether the equation needs to be expanded vertically using the specified name.
        /// </summary>
        /// <param name="name">The name of the variable being checked.</param>
        /// <returns>True if the equation to be expanded contains a summation that requires vertical expansion,
        /// and if this variable is one of those that need to be expanded; otherwise, False.</returns>
        public bool VariableNeedsVerticalExpansion(string name)
        {
            return this.vertical.Contains(name);
        }

        /// <summary>
        /// Returns a value indicating whether the equation needs to be expanded horizontally using the specified index.
        /// </summary>
        /// <param name="i">The index of the variable being checked.</param>
        /// <returns>True if the equation to be expanded contains a summation that requires horizontal expansion,
        /// and if this variable is one of those that need to be expanded; otherwise, False.</returns>
        public bool VariableNeedsHorizontalExpansion(int i)
        {
            return this.horizontalIndex.Contains(i);
        }

        /// <summary>
        /// Returns a value indicating whether the equation needs to be expanded horizontally using the specified name.
        /// </summary>
        /// <param name="name">The name of the variable being checked.</param>
        /// <returns>True if the equation to be expanded contains a summation that requires horizontal expansion,
        /// and if this variable is one of those that need to be expanded; otherwise, False.</returns>
        public bool VariableNeedsHorizontalExpansion(string name)
        {
            return this.horizontal.Contains(name);
        }
    }
}
