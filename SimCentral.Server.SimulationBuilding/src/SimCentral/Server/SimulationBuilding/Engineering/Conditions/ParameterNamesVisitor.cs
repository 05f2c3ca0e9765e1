/*
 * Walks an expression tree and records the constant name passed as the first argument to each
 * ParameterDictionary.ParameterDictionaryGet call, in first-seen order and without duplicates.
 * Clear empties the list so one visitor can be reused.
 */
using SimCentral.Server.SimulationBuilding.Engineering.Parser;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace SimCentral.Server.SimulationBuilding.Engineering.Conditions
{
    public class ParameterNamesVisitor : ExpressionVisitor
    {
        private readonly List<string> vectorParameters = [];

        public ReadOnlyCollection<string> VectorParameters
        {
            get
            {
                // The wrapper reads the live list, so names added after it is obtained still show
                // up in it.
                return new ReadOnlyCollection<string>(this.vectorParameters);
            }
        }

        public void Clear()
        {
            this.vectorParameters.Clear();
        }

        protected override Expression VisitMethodCall(MethodCallExpression node)
        {
            if (node == null)
            {
                return node;
            }
            
            if (node.Method == ParameterDictionary.ParameterDictionaryGet)
            {
                // Assumes the name argument is a constant; any other expression kind fails the
                // cast.
                string paramName = ((ConstantExpression)node.Arguments[0]).Value.ToString();
                if (!this.VectorParameters.Contains(paramName))
                {
                    this.vectorParameters.Add(paramName);
                }
            }
            return base.VisitMethodCall(node);
        }
    }
}
