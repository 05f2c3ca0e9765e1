using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace Ixvoto.Math.ParseTreeVisitors
{
    /// <summary>
    /// Convert a single model equation Xget("one"-1)+Xget("two"-1) into ((Xget(index[0])+Xget(index[1]))
    /// </summary>
    public class ConvertToIndexVisitor : ExpressionVisitor
    {
        private readonly ParameterExpression index;
        private readonly ParameterExpression values;
        private readonly List<ParameterExpression> parameters;
        private readonly Expression residExpression;

        /// <summary>
        /// A strongly type lambda expression must be passed in
        /// All the real work is done in Convert() below.
        /// </summary>
        /// <param name="residExpression"></param>
        public ConvertToIndexVisitor(Expression residExpression)
        {
            this.residExpression = residExpression;

            // extract the array variable
            var oldLambda = (LambdaExpression)residExpression;
            // The first lambda parameter is taken to be the values array, and it is kept so that
            // the new lambda still binds the same parameter.
            values = oldLambda.Parameters[0];

            // create one new parameter for the index array
            index = Expression.Parameter(typeof(int[]), "Index");

            // combine the old values parameter with the new index array that we're supplying
            parameters = new List<ParameterExpression> { this.values, this.index };
        }

        /// <summary>
        /// Convert the expression to Index instead of parameters
        /// </summary>
        public Expression<Func<double[], int[], double>> Convert()
        {
            // finally transform the lambda expression
            return Expression.Lambda<Func<double[], int[], double>>(((LambdaExpression)this.Visit(residExpression)).Body, parameters);
        }

        protected override Expression VisitBinary(BinaryExpression node)
        {
            // Convert a ArrayIndex to use an array lookup instead of the constant
            if (node.NodeType == ExpressionType.ArrayIndex)
            {
                // extract the parameter expression for the ArrayIndex node
                Expression array = node.Left;
                // The old constant position becomes a slot in Index, so values[k] turns into
                // values[Index[k]].
                Expression index1 = node.Right;

                // create an Index that uses the "index" object instead of a constant
                var newIndex2 = Expression.ArrayAccess( this.index, index1 );
                // new node for ArrayIndex that uses Values array with "newIndex2" as an index into the Values array.
                var newnode = Expression.ArrayIndex( array, newIndex2 );
                // Children are not visited, so ArrayIndex nodes nested inside the operands are not
                // rewritten.
                return newnode;
            }

            return base.VisitBinary(node);
        }

    }
}
