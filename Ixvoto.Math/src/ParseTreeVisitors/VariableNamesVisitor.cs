/*
 * Collects variable names from an expression tree into four sets: derivatives, tear variables, all
 * variables, and variables seen outside a Tear call. Der and Tear calls are recorded without
 * visiting their insides. Other calls are recorded only when SimSciMath.IsZaldeLinGetValue accepts
 * their method, and are then visited further. The sets keep growing across visits until Clear is
 * called.
 */
using System.Collections.Generic;
using System.Linq.Expressions;

namespace Ixvoto.Math.ParseTreeVisitors
{
    /// <summary>
    /// A visitor to run through the Expression parse tree; pick out all variables.
    /// </summary>
    public class VariableNamesVisitor : ExpressionVisitor
    {
        private readonly HashSet<string> derivatives = new HashSet<string>();
        private readonly HashSet<string> tearVariables = new HashSet<string>();
        private readonly HashSet<string> variables = new HashSet<string>();
        /// <summary>
        /// Holds both sides of every Der and every plain read, so Variables minus NonTornVariables
        /// gives the names that appear only inside Tear.
        /// </summary>
        private readonly HashSet<string> nontearVariables = new HashSet<string>();

        public HashSet<string> Derivatives
        {
            get { return derivatives; }
        }
        public HashSet<string> TearVariables
        {
            get { return tearVariables; }
        }
        public HashSet<string> NonTornVariables
        {
            get { return this.nontearVariables; }
        }
        public HashSet<string> Variables
        {
            get { return variables; }
        }

        /// <summary>
        /// Empty all collections.
        /// </summary>
        public void Clear()
        {
            derivatives.Clear();
            tearVariables.Clear();
            variables.Clear();
            nontearVariables.Clear();
        }

        protected override Expression VisitMethodCall(MethodCallExpression node)
        {
            // Each Der argument must be a call whose first argument is a constant name. The left
            // name counts as a derivative and is not added to Variables. Returning node here keeps
            // the inner calls from being recorded a second time.
            if (node.Method.Name == "Der")
            {
                string left = ((ConstantExpression)((MethodCallExpression)node.Arguments[0]).Arguments[0]).Value.ToString();
                derivatives.Add(left);

                string right = ((ConstantExpression)((MethodCallExpression)node.Arguments[1]).Arguments[0]).Value.ToString();
                variables.Add(right);

                this.nontearVariables.Add(left);
                this.nontearVariables.Add(right);

                return node;
            }
            if (node.Method.Name == "Tear")
            {
                // Tear uses the same shape as Der: its first argument is a call whose first
                // argument is the constant name.
                var argument = ((ConstantExpression)((MethodCallExpression)node.Arguments[0]).Arguments[0]).Value.ToString();
                tearVariables.Add(argument);
                variables.Add(argument);
                return node;
            }

            if (SimSciMath.IsZaldeLinGetValue(node.Method))
            {
                var argument = ((ConstantExpression)node.Arguments[0]).Value.ToString();
                variables.Add(argument);
                this.nontearVariables.Add(argument);
            }

            return base.VisitMethodCall(node);
        }
    }
}
