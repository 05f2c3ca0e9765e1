/*
 * Presents one element of an owning equation, picked by its array index, to the solver as a
 * solution equation. Residual, derivative formulas, incidence and variable id/index pairs are
 * stored here as callers assign them. The name, flattened name and formula are read from the
 * owner. SetSolvedStatus is the path for status changes: it reports each error category the
 * element leaves or enters to the owner's error report, and only then stores the new status and
 * message.
 */
namespace NewCode
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq.Expressions;
    using Ixvoto.Utilities.Errors;
    using Ixvoto.Math.Parser;
    using SimCentral.Server.SimulationBuilding.Interfaces;
    using SimCentral.Server.Solver.Interfaces;

    public class EquationElement : ISolnEquationElement, ISolnEquation
    {
        private readonly IEquation owner;
        private readonly ushort arrayIndex;
        /// <summary>
        /// Holds int.MaxValue until a caller assigns a reference index.
        /// </summary>
        public int ReferenceEquationIndex { get; set; } = int.MaxValue;

        /// <summary>
        /// The owner is used as IErrorReport for status propagation and cast to Equation for names
        /// and formulas, so it must be both or those calls fail with an invalid cast. Residual
        /// starts unset and Derivative starts as an empty map keyed by int.
        /// </summary>
        public EquationElement(IEquation owner, ushort arrayIndex)
        {
            this.Residual = null;
            this.Derivative = new Dictionary<int, FunctionFormula>();
            this.owner = owner;
            this.arrayIndex = arrayIndex;
        }

        public bool IsPruned { get; set; }

        /// <summary>
        /// Every element of the same owner reports the owner's plain name, and assigning a name is
        /// refused. The per-element name with its index comes from GetFlattenName.
        /// </summary>
        string ISolnEquation.Name
        {
            get => this.owner.Name;
            set => throw new NotSupportedException("flatten name will be built by the equation owner on request");
        }

        public string ErrorMessage { get; private set; }

        public List<string> MissingVariablesCollection => throw new NotImplementedException();

        public List<string> InvalidParametersCollection => throw new NotImplementedException();

        public void SetMissingVariablesCollection(List<string> variables)
        {
            throw new NotImplementedException();
        }

        public void SetInvalidParametersCollection(List<string> parameters)
        {
            throw new NotImplementedException();
        }

        public ErrorType EquationErrorType { get; private set; }

        public bool HasStructuralError { get; set; }

        public HashSet<string> VarNamesInEquation
        {
            get => throw new NotSupportedException("Use ObjectId based property");
        }
        
        public SetInfo SetInfo => throw new NotSupportedException("this is not valid for an equation element");

        public IAnalyzeStatus NotifyStatus
        {
            get => null;
            set => throw new NotSupportedException();
        }

        public string Formula { get; set; }

        public HashSet<string> DerNamesInEquation => throw new NotImplementedException();

        public HashSet<string> TearNamesInEquation => throw new NotImplementedException();

        public HashSet<string> VariblesBothTearAndNonTear => throw new NotImplementedException();

        public HashSet<string> TotalizedVariableNames => throw new NotImplementedException();

        public IReadOnlyCollection<string> MissingVariables(ICollection<string> expectedVariableNames) => throw new NotImplementedException();

        public IClosedFormSolvableEquationSet ParentEquationSet => null;

        public void SetErrorOnOwners()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns early when both the status and the message are unchanged (ordinal compare), so
        /// repeated calls send the owner no extra notifications. A change of message alone still
        /// goes through propagation.
        /// </summary>
        public void SetSolvedStatus(ErrorType solvedStatus, string message)
        {
            if (this.NoChangeInSolvedStatus(solvedStatus, message))
            {
                return;
            }

            // Must run before the fields are overwritten, because the Raise methods compare the
            // stored old status with the new one to send their leave and enter notifications.
            this.PropagateErrorStatus(solvedStatus);
            this.EquationErrorType = solvedStatus;
            this.ErrorMessage = message;
        }

        /// <summary>
        /// Each category is handled on its own. Going from Solver to Parser sends
        /// ChildSolverErrorChanged(false) and then ChildParserErrorChanged(true). Going from Solver
        /// to Solver with a new message sends false then true for the solver category, a net of
        /// zero for it.
        /// </summary>
        private void PropagateErrorStatus(ErrorType newSolvedStatus)
        {
            this.RaiseSolvedErrorStatus(newSolvedStatus);
            this.RaiseSpecErrorStatus(newSolvedStatus);
            this.RaiseParserErrorStatus(newSolvedStatus);
        }

        /// <summary>
        /// Direct cast: an owner that does not implement IErrorReport throws InvalidCastException
        /// here.
        /// </summary>
        public IErrorReport GetOwnerErrorReport()
        {
            return (IErrorReport)this.owner;
        }

        private void RaiseSolvedErrorStatus(ErrorType newSolvedStatus)
        {
            if (this.EquationErrorType == ErrorType.Solver)
            {
                GetOwnerErrorReport().ChildSolverErrorChanged(false);
            }

            if (newSolvedStatus == ErrorType.Solver)
            {
                GetOwnerErrorReport().ChildSolverErrorChanged(true);
            }
        }

        private void RaiseSpecErrorStatus(ErrorType newSolvedStatus)
        {
            if (this.EquationErrorType == ErrorType.Specification)
            {
                GetOwnerErrorReport().ChildSpecificationErrorChanged(false);
            }

            if (newSolvedStatus == ErrorType.Specification)
            {
                GetOwnerErrorReport().ChildSpecificationErrorChanged(true);
            }
        }

        private void RaiseParserErrorStatus(ErrorType newSolvedStatus)
        {
            // Spec and Parser statuses share the parser category, so moving between the two sends
            // false and then true rather than nothing.
            if (this.EquationErrorType == ErrorType.Spec || this.EquationErrorType == ErrorType.Parser)
            {
                GetOwnerErrorReport().ChildParserErrorChanged(false);
            }

            if (newSolvedStatus == ErrorType.Spec || newSolvedStatus == ErrorType.Parser)
            {
                GetOwnerErrorReport().ChildParserErrorChanged(true);
            }
        }

        /// <summary>
        /// Two null messages count as equal, so clearing an already clear status with a null
        /// message is a no-op.
        /// </summary>
        private bool NoChangeInSolvedStatus(ErrorType solvedStatus, string message)
        {
            if (this.EquationErrorType == solvedStatus && string.Equals(message, this.ErrorMessage, StringComparison.Ordinal))
            {
                return true;
            }

            return false;
        }

        public void SetWarning(bool status, string message) => throw new NotImplementedException();

        public void PreDelete() => throw new NotImplementedException();

        public Expression<Func<double[], bool>> EqnExpression => throw new NotSupportedException("this is not required for solution equation");

        public Expression<Func<double[], double>> ResidExpression => throw new NotSupportedException("Only residual is required not residual expression");

        public FunctionFormula Residual { get; set; }

        public int Index { get; set; }

        public Dictionary<int, string> VariableMaps
        {
            get => throw new NotSupportedException("use VariableObjectIdMap");
            set => throw new NotSupportedException("use VariableObjectIdMap");
        }

        public IReadOnlyDictionary<int, long> VariableObjectIdMap => throw new NotImplementedException("Get from parent equation");

        public IEnumerable<string> UnderivableVariables => throw new NotImplementedException();

        public bool HasUnderivableVariable => throw new NotImplementedException();

        public bool ExpressionModified => throw new NotImplementedException();

        public Dictionary<int, FunctionFormula> Derivative { get; set; }

        public void ClearUnderivableVariables() => throw new NotImplementedException();

        public void AddUnderivableVariable(string variableName) => throw new NotImplementedException();

        public void UpdateVariableMap(KeyValuePair<string, string> pair)
        {
            throw new NotSupportedException();
        }

        public Action<SolutionEngineErrorState> ErrorStateChangedCallback
        {
            get => throw new NotImplementedException();
            set => throw new NotImplementedException();
        }

        public int EquationIndex
        {
            get => -1;
            set => throw new NotSupportedException();
        }

        public HashSet<string> OriginalVarNamesInEquation => throw new NotImplementedException("get from parent equation");

        public string AddPrefix(string v)
        {
            throw new NotSupportedException();
        }

        public int PrefixLength => throw new NotSupportedException();

        public Dictionary<int, string> HorizontalVarNamesMap => throw new NotSupportedException();

        public int[] ExternalVariableIndex => null;

        public int[] Incidence { get; set; }


        public void SetFormulaToAvoidDuplicateString(string formula) =>
            throw new NotSupportedException();

        public IList<(long VarId, int VarIndex)> VarIdsAndIndexes { get; set; }

        public Dictionary<string, (string, bool)> SetVariablesMap => throw new NotImplementedException();

        /// <summary>
        /// Starts from the owner's flattened name and appends the element's index name in brackets,
        /// giving N[I] for owner name N and index name I. Owners that are pseudo-parameters over a
        /// scalar variable use their pseudo-parameter index naming instead of the regular one.
        /// </summary>
        public string GetFlattenName()
        {
            var eq = (Equation)this.owner;
            var flattenName = eq.GetFlattenName();

            if (eq.VerticalInfo != null || this.arrayIndex >= 0)
            {
                var indexName = eq.IsPseudoParamWithScalarVariable ? 
                    eq.GetIndexNameForPseudoParameter(this.arrayIndex) : 
                    eq.GetIndexName(this.arrayIndex);
                flattenName += "[" + indexName + "]";
            }

            return flattenName;
        }

        /// <summary>
        /// The owner produces the formula text for this element's array index; the argument must be
        /// an ISimulationInternal or the cast throws.
        /// </summary>
        public string GetFormula(object simulation)
        {
            return ((Equation)this.owner).GetFormula(this.arrayIndex, (ISimulationInternal)simulation);
        }
    }


    
}
