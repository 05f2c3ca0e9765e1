/*
 * Renames variable references in an expression tree by rewriting the constant name argument of
 * SimSciMath.IsZaldeLinGetValue calls. ParameterReplacer makes two passes over the same tree. The
 * first is a search pass, with source null, that sets tearFound when some call names "tear_" plus
 * the requested name. The second is a replace pass whose old and new names depend on what the
 * search found. The fields carry state from one pass to the next and are reset at the start of
 * each ParameterReplacer call, so one instance handles one replacement at a time.
 */
using System;
using System.Linq.Expressions;

namespace Ixvoto.Math.ParseTreeVisitors
{
    public class ParameterReplacerVisitor : ExpressionVisitor
    {
        /// <summary>
        /// Whether source is null selects the mode in VisitMethodCall: null means search, non-null
        /// means replace; only the Name of source and target is read.
        /// </summary>
        private ParameterExpression source;
        private ParameterExpression target;

        //These are used only when resolving Tears
        private string tearFind;
        private string tearReplace;
        private bool tearFound;

        /// <summary>
        /// Finds all argument expression parameters with a certain name, and replaces them.
        /// </summary>
        public Expression ParameterReplacer(Expression theExpression, string toFind, string toReplace)
        {
            if (theExpression == null)
                throw new ArgumentNullException("theExpression", "The expression is null");

            //First check for Tears
            tearFound = false;
            source = null;
            // Search pass: source is null here, so the visit just
            // looks for "tear_" plus the name.
            tearFind = "tear_" + toFind;
            Visit(theExpression);
            // When the tear-prefixed name occurs, only tear-prefixed references are renamed. For
            // example, with toFind "x" and toReplace "y", and "tear_x" present, "tear_x" becomes
            // "tear_y" and plain "x" is left unchanged.
            if (tearFound)
            {
                tearReplace = "tear_" + toReplace;

                // These parameters only carry names; their type is never used by the visit.
                source = Expression.Parameter(theExpression.Type, tearFind);
                target = Expression.Parameter(theExpression.Type, tearReplace);
            }
            else
            {
                source = Expression.Parameter(theExpression.Type, toFind);
                target = Expression.Parameter(theExpression.Type, toReplace);
            }
            return Visit(theExpression);
        }

        protected override Expression VisitMethodCall(MethodCallExpression node)
        {
            if (node == null)
                throw new ArgumentNullException("node", "node is null");

            //________________________________________________________
            // S  E  A  R  C  H  .
            //________________________________________________________
            if (source == null)
            {
                if (SimSciMath.IsZaldeLinGetValue(node.Method))
                {
                    // The first argument is cast to ConstantExpression, so a call whose name is
                    // not a constant throws InvalidCastException.
                    var argument = ((ConstantExpression)node.Arguments[0]).Value.ToString();
                    bool found = tearFind == argument;
                    if (found)
                        tearFound = true;
                }
            }
            //________________________________________________________
            // R  E  P  L  A  C  E  .
            //________________________________________________________
            else
            {
                if (SimSciMath.IsZaldeLinGetValue(node.Method))
                {
                    var argument = ((ConstantExpression)node.Arguments[0]).Value.ToString();
                    bool found = source.Name == argument;

                    if (found==true)
                    {
                        var a0 = Expression.Constant(target.Name);
                        var arguments = new Expression[] { a0 };
                        // The call is rebuilt on the same instance and method with the new name as
                        // its only argument.
                        node = Expression.Call(node.Object, node.Method, arguments);
                    }
                }
            }
            // The base visit then descends into the possibly rebuilt node, so nested calls are
            // also searched or renamed.
            return base.VisitMethodCall(node);
        }
    }
}
