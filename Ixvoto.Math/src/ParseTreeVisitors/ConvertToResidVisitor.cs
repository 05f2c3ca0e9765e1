using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq.Expressions;

namespace Ixvoto.Math.ParseTreeVisitors
{
    /// <summary>
    /// For model equations of the form "left == right", convert to the residual "left - right"
    /// </summary>
    public class ConvertToResidVisitor : ExpressionVisitor
    {
        /// <summary>
        /// Convert an equality to a residual. Original expression tree is not modified. (this is a copy)
        /// Example:  V[0] == S[0] - A*S[1] is converted to V[0] - (S[0] - A*S[1])
        /// Example: S[0] - ... == 0.0 is converted to S[0] - ...
        /// </summary>
        protected override Expression VisitBinary(BinaryExpression node)
        {
            if (node == null)
            {
                throw new System.ArgumentNullException(nameof(node), "node is null");
            }
            if (node.NodeType == ExpressionType.Equal)
            {
                double val;
                var left = node.Left;
                var right = node.Right;
                if ((left.NodeType) == ExpressionType.Convert)
                {
                    // Convert wrappers are removed so that the residual subtracts the underlying
                    // operands.
                    left = ((UnaryExpression)node.Left).Operand;
                }
                if ((right.NodeType) == ExpressionType.Convert)
                {
                    right = ((UnaryExpression)node.Right).Operand;
                }

                // if right side is constant zero, then just return the left side
                if (ExpressionTools.IsConstantDoubleNode(node.Right, out val))
                {
                    if (val == 0.0)
                    {
                        // Comparing with "== 0.0" is deliberately exact, so only a literal zero
                        // drops the subtraction.
                        return left;
                    }
                }
                if (ExpressionTools.IsConstantDoubleNode(node.Left, out val))
                {
                    if (val == 0.0)
                    {
                        return right;
                    }
                }
                // The operands are not visited again, so Equal nodes nested inside them are left
                // as they are.
                return Expression.Subtract(left, right);
            }
                // always recurse these
            else
            {
                return base.VisitBinary(node);
            }
        }
    }
}
