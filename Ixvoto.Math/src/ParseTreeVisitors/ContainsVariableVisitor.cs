using System.Collections.Generic;
using System.Linq.Expressions;

namespace Ixvoto.Math.ParseTreeVisitors
{
    /// <summary>
    /// Visit each node in an expression and see if the given variable is there.
    /// </summary>
    public class ContainsVariableVisitor : ExpressionVisitor
    {
        private string VarName { get; set; }

        /// <summary>
        /// Maps an array position to a variable name. It is only set by the three-argument
        /// overload, and VisitIndex needs it.
        /// </summary>
        private Dictionary<int, string> VariableMaps { get; set; }

        private bool variableFound;

        /// <summary>
        /// Returns if the tree contains the variable
        /// </summary>
        /// <param name="theExpression">Expression to be parsed</param>
        /// <param name="varName">Name of the variable</param>
        /// <returns>true if expression contains the variable</returns>
        public bool ContainsVariable(Expression theExpression, string varName)
        {
            if (theExpression == null)
            {
                throw new System.ArgumentNullException(nameof(theExpression), "The expression is null");
            }
            // The flag is reset on every call, so one instance can be reused for several queries.
            variableFound = false;
            VarName = varName;
            VariableMaps = null;
            this.Visit(theExpression);
            return variableFound;
        }

        public bool ContainsVariable(Expression theExpression, string varName, Dictionary<int, string> variableMap)
        {
            if (theExpression == null)
            {
                throw new System.ArgumentNullException(nameof(theExpression), "The expression is null");
            }
            variableFound = false;
            VarName = varName;
            VariableMaps = variableMap;
            this.Visit(theExpression);
            return variableFound;
        }

        public override Expression Visit(Expression node)
        {
            if (node == null)
            {
                return node;
            }
            if (node.NodeType == ExpressionType.ArrayIndex)
            {
                // Array reads are handled here instead of by the base visitor, because the base
                // visitor has no separate hook for the ArrayIndex node type.
                return VisitIndex((BinaryExpression)node);
            }
            return base.Visit(node);
        }

        protected override Expression VisitMethodCall(MethodCallExpression node)
        {
            if (node == null)
            {
                throw new System.ArgumentNullException(nameof(node), "node is null");
            }
            if (SimSciMath.IsZaldeLinGetValue(node.Method))
            {
                // The first argument is assumed to be a constant holding the variable name.
                var nameOfVar = ((ConstantExpression)node.Arguments[0]).Value.ToString();
                if (VarName == nameOfVar)
                {
                    variableFound = true;
                }
            }
            return base.VisitMethodCall(node);
        }

        protected override Expression VisitParameter(ParameterExpression node)
        {
            if (node == null)
            {
                throw new System.ArgumentNullException(nameof(node), "node is null");
            }
            if (node.Name == VarName)
            {
                variableFound = true;
            }
            return base.VisitParameter(node);
        }

        private Expression VisitIndex(BinaryExpression node)
        {
            // Assumes the index is an int constant. The indexer throws when the index has no entry
            // in the map; without a map the array read matches no variable.
            if (VariableMaps == null)
            {
                return node;
            }
            int index = (int)((ConstantExpression)node.Right).Value;
            if (VariableMaps[index] == VarName)
            {
                variableFound = true;
            }
            // Returns without visiting the child nodes, so the array and index operands are not
            // searched any further.
            return node;
        }
    }
}
