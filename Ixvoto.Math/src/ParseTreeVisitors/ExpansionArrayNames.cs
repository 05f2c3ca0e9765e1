/*
 * Walks an expression tree to record which containers and variables it refers to, filling sets
 * that the caller owns. ArrayNames builds the visitor and runs it. Each array-index node is
 * resolved through variableMap to a name, and the container behind that name is added to
 * arraySets. Calls to the SimSciMath Sum, Min and Max overloads set a flag that is returned to the
 * caller. When such a call has a single binary operand, its indexed variables are checked against
 * horizontalVarmap and the name sets, and may be added to inValidVariables or vectorVariables. No
 * set is cleared here, so results build up across calls that share the same sets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace Ixvoto.Math.ParseTreeVisitors
{
    public class ExpansionArrayNames : ExpressionVisitor
    {
        /// <summary>
        /// These are the caller's own instances. Only arraySets, vectorVariables and
        /// inValidVariables are added to; the other sets and maps are only read.
        /// </summary>
        private readonly HashSet<string> containerVariableNames;
        private readonly HashSet<string> containerArrayVariableNames;
        private readonly HashSet<string> containerNames;
        private readonly HashSet<string> arraySets;
        private readonly HashSet<string> vectorVariables;
        private readonly HashSet<string> inValidVariables;
        private readonly HashSet<string> arrayVariables;
        private readonly Dictionary<int, string> variableMap;
        private readonly Dictionary<string, string> steamListPortNames;
        /// <summary>
        /// A key present here is what the code treats as "contains empty braces", and its value is
        /// the name tested for "[]" in its last dotted segment.
        /// </summary>
        private readonly Dictionary<int, string> horizontalVarmap;
        /// <summary>
        /// Set on the first visited Sum, Min or Max call and never reset.
        /// </summary>
        private bool hasSumOrMinOrMaxMethodInExpression;

        public ExpansionArrayNames(HashSet<string> containerVariableNames, HashSet<string> containerArrayVariableNames, HashSet<string> containerNames, HashSet<string> arraySet, HashSet<string> vectorVariables, Dictionary<int, string> variableMap, Dictionary<int, string> horizontalVarmap, Dictionary<string, string> steamListPortNames, HashSet<string> inValidVariables, HashSet<string> arrayVariables)
        {
            this.containerVariableNames = containerVariableNames;
            this.containerArrayVariableNames = containerArrayVariableNames;
            this.containerNames = containerNames;
            this.arraySets = arraySet;
            this.variableMap = variableMap;
            this.vectorVariables = vectorVariables;
            this.steamListPortNames = steamListPortNames;
            this.inValidVariables = inValidVariables;
            this.arrayVariables = arrayVariables;
            this.horizontalVarmap = horizontalVarmap;
            this.hasSumOrMinOrMaxMethodInExpression = false;
        }

        /// <summary>
        /// The parameter order differs from the constructor's, and the values are passed through by
        /// name. The result is true once any visited Sum, Min or Max call is met.
        /// </summary>
        public static bool ArrayNames(
            Expression expression,
            HashSet<string> containerVariableNames,
            HashSet<string> containerArrayVariableNames,
            HashSet<string> containerNames,
            HashSet<string> arrayVariables,
            Dictionary<int, string> variableMap,
            Dictionary<int, string> horizontalVarmap,
            Dictionary<string, string> steamListPortNames,
            HashSet<string> arraySet,
            HashSet<string> vectorVariables,
            HashSet<string> inValidVariables)
        {
            ExpansionArrayNames visitor = new ExpansionArrayNames(containerVariableNames, containerArrayVariableNames, containerNames, arraySet, vectorVariables, variableMap, horizontalVarmap, steamListPortNames, inValidVariables, arrayVariables);
            visitor.Visit(expression);
            return visitor.hasSumOrMinOrMaxMethodInExpression;
        }

        public override Expression Visit(Expression node)
        {
            if (node == null)
            {
                return node;
            }

            // Array-index nodes are diverted here so the base visitor never descends into the
            // array and its constant index.
            if (node.NodeType == ExpressionType.ArrayIndex)
            {
                return this.VisitIndex((BinaryExpression)node);
            }

            return base.Visit(node);
        }

        protected override Expression VisitMethodCall(MethodCallExpression node)
        {
            // The methods are compared by MethodInfo reference, so only these exact overloads
            // match.
            if (node.Method == SimSciMath.SumDouble || node.Method == SimSciMath.MinDoubleDouble || node.Method == SimSciMath.MaxDoubleDouble)
            {
                this.hasSumOrMinOrMaxMethodInExpression = true;
                var array = (NewArrayExpression)node.Arguments[0];
                BinaryExpression binary;
                // A single element that is not binary, or an array of two or more elements, falls
                // back to base visiting, which still reaches VisitIndex for each variable.
                if (array.Expressions.Count <= 1)
                {
                    binary = array.Expressions[0] as BinaryExpression;
                    if (binary == null)
                    {
                        return base.VisitMethodCall(node);
                    }
                }
                else
                {
                    return base.VisitMethodCall(node);
                }

                // For Sum(v[3]) the operand is itself an index node, so slot 3 is checked
                // directly.
                if (binary.NodeType == ExpressionType.ArrayIndex)
                {
                    var index = (int)((ConstantExpression)binary.Right).Value;
                    this.AddVectorVariables(index, node.Method);
                }
                else
                {
                    // Only direct index children of the binary are checked, so in (a * b) + c
                    // neither a nor b is inspected.
                    if (binary.Left.NodeType == ExpressionType.ArrayIndex)
                    {
                        var index = (int)((ConstantExpression)((BinaryExpression)binary.Left).Right).Value;
                        this.AddVectorVariables(index, node.Method);
                    }

                    if (binary.Right.NodeType == ExpressionType.ArrayIndex)
                    {
                        var index = (int)((ConstantExpression)((BinaryExpression)binary.Right).Right).Value;
                        this.AddVectorVariables(index, node.Method);
                    }
                }

                // Returning without visiting the children means VisitIndex never runs for these
                // operands, so they add nothing to arraySets.
                return node;
            }

            return base.VisitMethodCall(node);
        }

        private void AddVectorVariables(int index, MethodInfo method)
        {
            // The index must be a key of variableMap, because the indexer is used rather than
            // TryGetValue.
            string name = this.variableMap[index];
            bool containsEmptyBraces = this.horizontalVarmap.ContainsKey(index);
            // This LINQ Contains scans the set with a case-insensitive comparer instead of using
            // the set's own lookup.
            if (this.containerArrayVariableNames.Contains(name, StringComparer.OrdinalIgnoreCase))
            {
                this.SetErrorMessageForMultiPortArrayVariables(method, containsEmptyBraces, name);
            }
            else if (containsEmptyBraces)
            {
                this.SetErrorMessagesForEmptyBraces(index, name);
            }
        }

        private void SetErrorMessageForMultiPortArrayVariables(MethodInfo method, bool containsEmptyBraces, string name)
        {
            // A Sum over a multi-port array variable is recorded as invalid only when its index is
            // absent from horizontalVarmap. Min and Max always record the name in vectorVariables.
            if (method == SimSciMath.SumDouble)
            {
                if (!containsEmptyBraces)
                {
                    this.inValidVariables.Add(name);
                }
            }
            else
            {
                this.vectorVariables.Add(name);
            }
        }

        private void SetErrorMessagesForEmptyBraces(int index, string name)
        {
            // Container variables are invalid when the last segment has "[]", for example "a.b[]".
            // Array variables are invalid when it lacks "[]". Every other name is recorded as
            // invalid unconditionally.
            if (this.containerVariableNames.Contains(name, StringComparer.OrdinalIgnoreCase))
            {
                if (this.horizontalVarmap[index].Split('.').Last().Contains("[]"))
                {
                    this.inValidVariables.Add(this.horizontalVarmap[index]);
                }
            }
            else
            {
                if (this.arrayVariables.Contains(name, StringComparer.OrdinalIgnoreCase))
                {
                    if (!this.horizontalVarmap[index].Split('.').Last().Contains("[]"))
                    {
                        this.inValidVariables.Add(this.horizontalVarmap[index]);
                    }
                }
                else if (!this.arrayVariables.Contains(name, StringComparer.OrdinalIgnoreCase))
                {
                    this.inValidVariables.Add(this.horizontalVarmap[index]);
                }
            }
        }

        private Expression VisitIndex(BinaryExpression node)
        {
            int operandIndex = (int)((ConstantExpression)node.Right).Value;
            var name = this.variableMap[operandIndex];
            if (this.containerVariableNames.Contains(name, StringComparer.OrdinalIgnoreCase))
            {
                // For example "tank.level" gives "tank". This containerNames lookup uses the set's
                // own comparer, unlike the case-insensitive check above.
                var shortName = name.Split('.').First();
                if (this.containerNames.Contains(shortName))
                {
                    this.arraySets.Add(shortName);
                }
            }
            else
            {
                string containerName;
                // A name that is not a container variable can still map to a container through
                // steamListPortNames.
                if (this.steamListPortNames.TryGetValue(name, out containerName))
                {
                    this.arraySets.Add(containerName);
                }
            }

            return node;
        }
    }
}
