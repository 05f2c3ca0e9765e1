/*
 * Presents one equation of an external equation set as a solver equation. Its formula is read from
 * the owning set by EquationIndex, and its flattened name joins the owning model's submodel full
 * name with Name. Status updates go through SetSolvedStatus. An update whose status and message
 * are both unchanged is ignored. Otherwise the owning ModelKernel is told, for each of three error
 * categories, to clear the category of the old status and raise the one of the new status, and
 * only then is the new status stored. The owner must be an ExternalInstance whose Owner is a
 * ModelKernel, or those casts throw InvalidCastException.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq.Expressions;
using Ixvoto.Math.Parser;
using Ixvoto.Utilities.Errors;
using SimCentral.Server.Solver.Interfaces;
using SimCentral.Server.SimulationBuilding.Interfaces;
using NewCode;

namespace SimCentral.Server.SimulationBuilding.Solver
{
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Low value on code")]
    public class ExternalSolnEquation : ISolnEquationElement, ISolnEquation
    {
        /// <summary>
        /// Serves as the parent equation set and the source of Formula. It is also cast to
        /// ExternalInstance to reach the model that is notified of status changes and that supplies
        /// the submodel name.
        /// </summary>
        private readonly IExternalEquationSetContainer ownerEes;

        /// <summary>
        /// Compared ordinally with each incoming message, so that a change in message alone still
        /// counts as a status change.
        /// </summary>
        public string ErrorMessage { get; private set; } = string.Empty;

        public int ReferenceEquationIndex { get; set; } = int.MaxValue;

        /// <summary>
        /// Index stays -1 until a caller assigns it. EquationIndex is the position inside the
        /// owner's external equation set that Formula queries.
        /// </summary>
        public ExternalSolnEquation(
            IExternalEquationSetContainer owner,
            string equationName,
            int equationIndex)
        {
            ownerEes = owner;
            EquationIndex = equationIndex;
            Name = equationName;
            Index = -1;
        }

        public string Name { get; set; }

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

        public bool HasStructuralError
        {
            get
            {
                throw new NotImplementedException();
            }
            set => throw new NotImplementedException();
        }

        public HashSet<string> VarNamesInEquation => throw new NotImplementedException();

        public SetInfo SetInfo => throw new NotImplementedException();

        /// <summary>
        /// Reading always yields null, and assigning is rejected with NotSupportedException.
        /// </summary>
        public IAnalyzeStatus NotifyStatus 
        { 
            get => null;

            set => throw new NotSupportedException();
        } 

        /// <summary>
        /// Recomputed on every read by asking the owner's external equation set to describe the
        /// equation at EquationIndex. Only the out string is used.
        /// </summary>
        public string Formula
        {
            get
            {
                ownerEes.ExternalEquationSet.GetEquationDescription(EquationIndex, out string rVar);
                return rVar;
            }
        }

        public HashSet<string> DerNamesInEquation => throw new NotImplementedException();

        public HashSet<string> TearNamesInEquation => throw new NotImplementedException();

        public HashSet<string> VariblesBothTearAndNonTear => throw new NotImplementedException();

        public HashSet<string> TotalizedVariableNames => throw new NotImplementedException();

        public IReadOnlyCollection<string> MissingVariables(ICollection<string> expectedVariableNames)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The owning container is itself the parent set, and ExternalVariableIndex forwards to it.
        /// </summary>
        public IClosedFormSolvableEquationSet ParentEquationSet => ownerEes;

        public void SetErrorOnOwners()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The order matters: the Update helpers read EquationErrorType as the previous status. If
        /// it were assigned first, a move from SolvedWithErrors to SpecificationError would clear
        /// and re-raise the specification error and never withdraw the solver error.
        /// </summary>
        public void SetSolvedStatus(
            ErrorType solvedStatus,
            string message)
        {
            if (NoChangeInSolvedStatus(solvedStatus, message))
            {
                return;
            }

            RaiseSolvedStateChangeEvent(solvedStatus);

            EquationErrorType = solvedStatus;
            ErrorMessage = message;
        }

        /// <summary>
        /// True maps to NoSolutionFoundWarning and false to None. Because the stored status is
        /// replaced, a false call also clears any other status, such as SolvedWithErrors.
        /// </summary>
        public void SetWarning(bool status, string message)
        {
            var errorType = status ? ErrorType.NoSolutionFoundWarning : ErrorType.None;
            SetSolvedStatus(errorType, message);
        }

        /// <summary>
        /// Nothing to do here.
        /// </summary>
        public void PreDelete()
        {
        }

        public Expression<Func<double[], bool>> EqnExpression => throw new NotImplementedException();

        public Expression<Func<double[], double>> ResidExpression => throw new NotImplementedException();

        public FunctionFormula Residual => null;

        public int Index { get; set; }

        public Dictionary<int, string> VariableMaps
        {
            get => throw new NotImplementedException();
            set => throw new NotImplementedException();
        }

        /// <summary>
        /// Callers are directed to VarIdsAndIndexes instead.
        /// </summary>
        public IReadOnlyDictionary<int, long> VariableObjectIdMap => throw new NotSupportedException("Use VarIdsAndIndexes property");

        public IEnumerable<string> UnderivableVariables => throw new NotImplementedException();

        public bool HasUnderivableVariable => throw new NotImplementedException();

        public bool ExpressionModified => throw new NotImplementedException();

        public Dictionary<int, FunctionFormula> Derivative => throw new NotImplementedException();

        public void ClearUnderivableVariables()
        {
            throw new NotImplementedException();
        }

        public void AddUnderivableVariable(string variableName)
        {
            throw new NotImplementedException();
        }

        public void UpdateVariableMap(KeyValuePair<string, string> pair)
        {
            throw new NotImplementedException();
        }

        public Action<SolutionEngineErrorState> ErrorStateChangedCallback
        {
            get => throw new NotImplementedException();
            set => throw new NotImplementedException();
        }

        public int EquationIndex { get; set; }

        public HashSet<string> OriginalVarNamesInEquation => throw new NotImplementedException();

        public string AddPrefix(string v) => throw new NotImplementedException();

        public int PrefixLength => throw new NotImplementedException();

        public Dictionary<int, string> HorizontalVarNamesMap => throw new NotImplementedException();

        public int[] ExternalVariableIndex => ParentEquationSet.ExternalVariableIndex;

        public int[] Incidence { get; set; }

        /// <summary>
        /// Sets the formula to avoid duplicates.
        /// </summary>
        /// <param name="formula">The formula.</param>
        /// <exception cref="NotImplementedException"></exception>
        public void SetFormulaToAvoidDuplicateString(string formula)
        {
            throw new NotImplementedException();
        }

        public IList<(long VarId, int VarIndex)> VarIdsAndIndexes { get; set; }

        public Dictionary<string, (string, bool)> SetVariablesMap => throw new NotImplementedException();

        public bool IsPruned { get; set; }

        /// <summary>
        /// For example, submodel "Plant.Pump1" and Name "Eq3" give "Plant.Pump1.Eq3".
        /// </summary>
        public string GetFlattenName()
        {
            var nameOfSubmodel = ((ModelKernel)((ExternalInstance)ownerEes).Owner).GetSubmodelFullName();
            return string.Join(".", nameOfSubmodel, Name);
        }

        /// <summary>
        /// The simulation argument is not used. The result is the same as reading Formula.
        /// </summary>
        public string GetFormula(object simulation)
        {
            return Formula;
        }

        #region Private

        /// <summary>
        /// Each of the three error categories is handled on its own, so a single change can clear
        /// one category on the model and raise another.
        /// </summary>
        private void RaiseSolvedStateChangeEvent(ErrorType solvedStatus)
        {
            var model = (ModelKernel)((ExternalInstance)ownerEes).Owner;
            UpdateSolvedErrorStatus(solvedStatus, model);
            UpdateSpecificationErrorStatus(solvedStatus, model);
            UpdateWarningErrorStatus(solvedStatus, model);
        }

        /// <summary>
        /// Withdraws the solver error if the old status had it, then reports it if the new one
        /// does. When the status stays SolvedWithErrors and only the message changes, false and
        /// then true are sent, so the model's tally stays balanced.
        /// </summary>
        private void UpdateSolvedErrorStatus(ErrorType newSolvedStatus, ModelKernel model)
        {
            if (EquationErrorType == ErrorType.SolvedWithErrors)
            {
                model.ChildSolverErrorChanged(false);
            }

            if (newSolvedStatus == ErrorType.SolvedWithErrors)
            {
                model.ChildSolverErrorChanged(true);
            }
        }

        /// <summary>
        /// Uses the same withdraw-then-report pattern as the solver error, applied to the
        /// specification error category.
        /// </summary>
        private void UpdateSpecificationErrorStatus(ErrorType newSolvedStatus, ModelKernel model)
        {
            if (EquationErrorType == ErrorType.SpecificationError)
            {
                model.ChildSpecificationErrorChanged(false);
            }

            if (newSolvedStatus == ErrorType.SpecificationError)
            {
                model.ChildSpecificationErrorChanged(true);
            }
        }

        /// <summary>
        /// NoSolutionFoundWarning is reported to the model through its correlation out-of-range
        /// channel, using the same withdraw-then-report pattern.
        /// </summary>
        private void UpdateWarningErrorStatus(ErrorType newSolvedStatus, ModelKernel model)
        {
            if (EquationErrorType == ErrorType.NoSolutionFoundWarning)
            {
                model.ChildCorrOutOfRangeErrorChanged(false);
            }

            if (newSolvedStatus == ErrorType.NoSolutionFoundWarning)
            {
                model.ChildCorrOutOfRangeErrorChanged(true);
            }
        }

        /// <summary>
        /// Returns true only when the status is equal and the message matches ordinally. A null
        /// message equals only a null ErrorMessage.
        /// </summary>
        private bool NoChangeInSolvedStatus(
            ErrorType solvedStatus,
            string message)
        {
            if (EquationErrorType == solvedStatus &&
                string.Equals(message, ErrorMessage, StringComparison.Ordinal))
            {
                return true;
            }
            return false;
        }
        #endregion
    }
}
