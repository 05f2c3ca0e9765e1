using System;
using System.Collections.Generic;
using System.Linq;
using Ixvoto.Utilities.Errors;
using System.Linq.Expressions;
using SimCentral.Server.Shared;

namespace SimCentral.Server.LibraryManagement.Interfaces
{
    /// <summary>
    /// Equation template that can be expanded over iterators and variable sets.
    /// </summary>
    public interface IEquationTemplate : ILmEquation, IAnalyzeStatus
    {
        bool HasIteratorError { get; }

        /// <summary>
        /// Each tuple holds the expression tree and its compiled delegate for the iterator bound.
        /// </summary>
        Tuple<Expression<Func<IDictionary<string, ISimObjectInConditionExpressions>, int>>, Func<IDictionary<string, ISimObjectInConditionExpressions>, int>> StartIteratorInfo { get; }
        Tuple<Expression<Func<IDictionary<string, ISimObjectInConditionExpressions>, int>>, Func<IDictionary<string, ISimObjectInConditionExpressions>, int>> EndIteratorInfo { get; }

        /// <summary>
        /// This is the Set of all the container variable names. 
        /// Eg. If the Variable is Theq.AllQ then this set conatins only Theq as it is the container.
        /// </summary>
        HashSet<string> ContainerVariableNames { get; }

        /// <summary>
        /// Subset of the container names that refer to arrays.
        /// </summary>
        HashSet<string> ContainerArrayVariableNames { get; }
        
        /// <summary>
        /// List of all the container names (vars/ports etc) used in the RHS and LHS of the equation.
        /// </summary>
        HashSet<string> ContainerNames { get; }

        /// <summary>
        /// Returns whether any variable is defined with a container names. This specificially used from CMO for array support.
        /// </summary>
        bool HasVariablesBasedOnStreamList { get; }

        HashSet<string> ParameterNames { get; }

        /// <summary>
        /// Returns whether any variable is defined with Constant/Parameter/SystemParameter etc. This specificially used from CMO for array support.
        /// </summary>
        bool HasVariablesBasedOnParameters { get; }

        /// <summary>
        /// Dictionary for Variable Name and Upper Lower Iterator Lambda Expression
        /// </summary>
        Dictionary<string, Tuple<Expression<Func<IDictionary<string, ISimObjectInConditionExpressions>, int, int>>, Func<IDictionary<string, ISimObjectInConditionExpressions>, int, int>>> VariableIteratorExpressionCompiledCode { get; }

        /// <summary>
        /// Names of vector variables that are indexed by an iterator.
        /// </summary>
        HashSet<string> IteratorVectorVariable { get; }

        /// <summary>
        /// Maps a variable name to its iterator expression.
        /// </summary>
        Dictionary<string, string> VariablesWithIterator { get; }

        bool IsDifferentSets { get; }

        bool IsSubsetSpecified { get; }

        /// <summary>
        /// Sets the name and prepares the template.
        /// </summary>
        void Initialize(string name);

        /// <summary>
        /// Sets the variable specific expansion information.
        /// </summary>
        /// <param name="vars">List of all the variables sorted by the order in which they have to be shown.</param>
        void SetVariableExpansionInfo(string[] vars);

        bool NeedsVerticalExpansion();

        bool NeedsHorizontalExpansion();

        /// <summary>
        /// Index-based overload that looks up the variable by position in the order given to
        /// SetVariableExpansionInfo.
        /// </summary>
        bool VariableNeedsVerticalExpansion(int i);
        
        bool VariableNeedsVerticalExpansion(string variableName);

        bool VariableNeedsHorizontalExpansion(int i);

        /// <summary>
        /// Helper method to tell if a variable requires horizontal expansion
        /// </summary>
        bool VariableNeedsHorizontalExpansion(string variableName);

        /// <summary>
        /// get the number of horizontal rows of variables for this equation
        /// </summary>
        int HorizontalVariableSetCount { get; }

        /// <summary>
        /// get the number of vertical columns of variables for this equation
        /// </summary>
        int VerticalVariableSetCount { get; }

        IReadOnlyCollection<string> IteratorParameters { get; }

        /// <summary>
        /// Format string for the formula, filled in during expansion.
        /// </summary>
        string FormulaFormatString { get; }

        List<string> HorizontalFormulaStringList { get; }

        /// <summary>
        /// Returns a dictionary of all the variable names their names, the pseudo place holder and the char code of pseudo namings 
        /// which are multiple char long. This is done because in ITP if they find a variable multiple times with the same place holder then
        /// it is sloppy. So they add the char code at the end to make them different. Hence we need to check that as well apart from vairable name and place holder.
        /// </summary>
        Dictionary<string, System.Tuple<string, string>> ParameterNamesWithPseudoAttribute { get; }
    }
}
