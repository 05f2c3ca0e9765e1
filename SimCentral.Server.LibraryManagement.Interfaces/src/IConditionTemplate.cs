using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using SimCentral.Server.Shared;

namespace SimCentral.Server.LibraryManagement.Interfaces
{
    /// <summary>
    /// Reusable condition whose expression is compiled into Function, with arguments resolved from
    /// ArgumentList.
    /// </summary>
    public interface IConditionTemplate: IAbstractCondition
    {
        // Define the list of (UniqueName, ArgumentType, TokenIndex) tuple.
        // ArgumentList.Item1: UniqueName: Name of the argument (with ":Boss1").
        // ArgumentList.Item2: Type of the argument as defined in above enumeration.
        // ArgumentList.Item3: Token index.
        List<(string symbol, ArgumentType argumentType, short index)> ArgumentList { get; set; }
        /// <summary>
        /// Evaluates the condition against the argument objects, looked up by unique name.
        /// </summary>
        Func<IDictionary<string, ISimObjectInConditionExpressions>, bool> Function { get; }
        /// <summary>
        /// Set when the expression refers back to itself through its dependencies.
        /// </summary>
        bool HasCircularDependency { get; set; }
        string Expression { get; set; }
        /// <summary>
        /// True when the expression could not be parsed or compiled.
        /// </summary>
        bool Error { get; }
    }
}
