using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq.Expressions;

namespace SimCentral.Server.LibraryManagement.Engineering.Conditions
{
    /// <summary>
    /// ParameterNamesVisitor visits an expression tree and collects parameter names.
    /// </summary>
    public class ParameterNamesVisitor: ExpressionVisitor
    {
        private readonly List<string> vectorParameters = new List<string>();
        /// <summary>
        /// Returns a new wrapper on each call; the caller keeps a snapshot that still tracks later
        /// additions to the list.
        /// </summary>
        public ReadOnlyCollection<string> VectorParameters => new ReadOnlyCollection<string>(vectorParameters);

        /// <summary>
        /// Sets the vector parameters back to empty.
        /// </summary>
        public void Clear()
        {
            vectorParameters.Clear();
        }

        /// <summary>
        /// Visitor for a method call.
        /// </summary>
        /// <param name="node">Node is the method call node.</param>
        /// <returns>Node when done.</returns>
        protected override Expression VisitMethodCall(MethodCallExpression node)
        {
            if (node == null) return node;
            // Only parameter-dictionary get calls carry a referenced name; every other call is
            // just traversed.
            if (node.Method == Parser.ParameterDictionary.ParameterDictionaryGet)
            {
                //first argument is always the parameter name
                var projectParameter = ((ConstantExpression)node.Arguments[0]).Value.ToString();
                //add if list does not contain project parameter
                if (!VectorParameters.Contains(projectParameter))
                {
                    vectorParameters.Add(projectParameter);
                }
            }
            // Always recursing lets nested lookups inside arguments be collected too.
            return base.VisitMethodCall(node);
        }
    }
}
