/*
 * Holds a connection's iterator and token expression text, along with the argument names and token
 * indices taken from each. It also holds compiled forms of these expressions. Each lambda property
 * pairs an expression tree with a delegate of the same signature. The delegates are evaluated
 * against a dictionary that maps strings to condition-expression objects.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;


namespace SimCentral.Server.LibraryManagement.Interfaces
{
    public interface IConnectionState
    {
        string StartIteratorExpression { get; set; }
        string EndIteratorExpression { get; set; }

        string ConnectionFromIteratorTokenExpression { get; set; }
        string ConnectionToIteratorTokenExpression { get; set; }
        

        /// <summary>
        /// Each entry pairs an argument name with its short token index, in the same shape as
        /// IConditionTemplate.ArgumentList without the type.
        /// </summary>
        IReadOnlyList<(string argumentParameterName, short argumentParameterIndex)> FromArgumentList { get; }
        IReadOnlyList<(string argumentParameterName, short argumentParameterIndex)> ToArgumentList { get; }
        IReadOnlyList<(string argumentParameterName, short argumentParameterIndex)> StartArgumentList { get; }
        IReadOnlyList<(string argumentParameterName, short argumentParameterIndex)> EndArgumentList { get; }

        /// <summary>
        /// Item1 is the expression tree and Item2 the callable delegate. Start and end take only
        /// the dictionary and yield an int.
        /// </summary>
        Tuple<Expression<Func<IDictionary<string, ISimObjectInConditionExpressions>, int>>, Func<IDictionary<string, ISimObjectInConditionExpressions>, int>> StartIteratorLambdaExpression { get; }
        Tuple<Expression<Func<IDictionary<string, ISimObjectInConditionExpressions>, int>>, Func<IDictionary<string, ISimObjectInConditionExpressions>, int>> EndIteratorLambdaExpression { get; }
        /// <summary>
        /// The from and to token lambdas take an extra int besides the dictionary and return an
        /// int.
        /// </summary>
        Tuple<Expression<Func<IDictionary<string, ISimObjectInConditionExpressions>, int, int>>, Func<IDictionary<string, ISimObjectInConditionExpressions>, int, int>> ConnectionFromIteratorTokenLambdaExpression { get; }
        Tuple<Expression<Func<IDictionary<string, ISimObjectInConditionExpressions>, int, int>>, Func<IDictionary<string, ISimObjectInConditionExpressions>, int, int>> ConnectionToIteratorTokenLambdaExpression { get; } 
        string ConnectionErrorMessage { get; set; }
        string GetConnFromIteratorExpressionJoined();

        string GetConnToIteratorExpressionJoined();
        void SetConnectionExistsError();


        bool RequiresRuntimeCheck { get; }

       
    }
}
