/*
 * Adapts one equation of an external equation set to the solver's equation interface. It reads the
 * equation's variable incidence, description and error information from the owning container's
 * external model. The constructor resolves the equation's variable indexes to external variable
 * names once. VarNamesInEquation then translates those names through the container's variable map
 * on every read. Error reporting goes through SetSolvedStatus, which skips calls that repeat the
 * current status and message, updates the error-state field and invokes ErrorStateChangedCallback.
 * Many other interface members return empty sets, null or fixed values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Ixvoto.Math.Parser;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Errors;
using Ixvoto.Utilities.Utilities;
using SimCentral.Server.Solver.Interfaces;
using SimSci.SimCentral.Interfaces;

namespace SolutionEngine.SolutionEngine
{
    public class ExternalEquation : ISolnEquation
    {
        /// <summary>
        /// Owning container; it supplies the Id, Name, variable map, external variable names and
        /// the external model, and it is asserted non-null in the constructor.
        /// </summary>
        private readonly ExternalEquationSetContainer ownerEes;
        private readonly string name;
        /// <summary>
        /// Error state last handed to ErrorStateChangedCallback; only RaiseSolvedStateChangeEvent
        /// changes it.
        /// </summary>
        private SolutionEngineErrorState solutionEngineErrorState;

        /// <summary>
        /// Returns an empty string for any input, and PrefixLength is zero, so no prefix is applied
        /// to this equation.
        /// </summary>
        public string AddPrefix(string v)
        {
            return string.Empty;
        }

        public int PrefixLength
        {
            get { return 0; }
        }

        /// <summary>
        /// Holds int.MaxValue until a caller assigns a reference index.
        /// </summary>
        public int ReferenceEquationIndex { get; set; } = int.MaxValue;

        /// <summary>
        /// An equationIndex of -1 marks a name the external model does not have; this check throws
        /// before the incidence lookup can use the index.
        /// </summary>
        public ExternalEquation(ExternalEquationSetContainer ownerExternalEquationSetContainer, string equationName, int equationIndex)
        {
            AssertUtilities.IsNotNull(ownerExternalEquationSetContainer);

            HasUnderivableVariable = false;
            this.VariableMaps = null;
            this.ownerEes = ownerExternalEquationSetContainer;
            EquationIndex = equationIndex;
            
            if (EquationIndex == -1)
            {
                throw new ArgumentException("The externalModel does not have an equation named '{0}'".FormatWith(equationName));
            }

            name = equationName;
            // Index starts at -1 and is left for callers to assign.
            this.Index = -1;
            var allVariables = this.ownerEes.ExternalVariableNames;
            int[] variableIndexes;
            // The returned indexes are positions in the container's ExternalVariableNames list.
            this.ExternalModel.GetVariableIncidence(EquationIndex, out variableIndexes);
            // Example: indexes {0, 2} with names [a, b, c] give {a, c}; a repeated index collapses
            // into one entry.
            this.ExternalVarNamesInEquation = new HashSet<string>(variableIndexes.Select(variableIndex => allVariables[variableIndex]));
        }

        /// <summary>
        /// Qualified as owner Id plus "." plus equation name, so Id "_TEST" and name "E1" give
        /// "_TEST.E1"; the setter discards its value.
        /// </summary>
        public string Name
        {
            get
            {
                if (this.ownerEes == null)
                {
                    return this.name;
                }

                return this.ownerEes.Id + "." + this.name;
            }

            set { }
        }

        public string ErrorMessage { get; private set; }

        public bool HasUnderivableVariable { get; }
        public bool ExpressionModified { get; set; }

        public Dictionary<int, FunctionFormula> Derivative { get; private set; }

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

        public Action<SolutionEngineErrorState> ErrorStateChangedCallback { get; set; }
        public List<string> MissingVariablesCollection { get; private set; }

        public List<string> InvalidParametersCollection { get; private set; }

        public void SetMissingVariablesCollection(List<string> variables)
        {
            this.MissingVariablesCollection = variables != null ? new List<string>(variables) : null;
        }

        public void SetInvalidParametersCollection(List<string> parameters)
        {
            this.InvalidParametersCollection = parameters != null ? new List<string>(parameters) : null;
        }
        public int[] Incidence { get; set; }

        public ErrorType EquationErrorType { get; private set; }

        public bool HasStructuralError { get; set; }

        public string EquationType { get; set; }

        /// <summary>
        /// Built anew on each read, so later changes to the container's variable map show up; names
        /// that map to NullSolnVariable are left out.
        /// </summary>
        public HashSet<string> VarNamesInEquation
        {
            get
            {
                HashSet<string> varNamesInEquation = new HashSet<string>();
                foreach (string name in this.ExternalVarNamesInEquation)
                {
                    var madeVariableName = this.ownerEes.VariableMap.GetValueWithLogging(name, "VarNamesInEquation");
                    if (madeVariableName != SolnVariable.NullSolnVariable)
                    {
                        // this will have name in the form of id.attribute i.e. "_TEST.V"
                        if (ownerEes.TestFlag)
                        {
                            varNamesInEquation.Add(madeVariableName.Name);
                        }
                        else
                        {
                            // Outside test mode the name is built from the owner Id and the
                            // external name, e.g. "_TEST" and "V" give "_TEST.V", instead of using
                            // the mapped variable's own name.
                            varNamesInEquation.Add(ownerEes.Id + "." + name);
                        }
                    }
                }
                return varNamesInEquation;
            }
        }


        // the variables in the external equation
        // this is not the name of the external equation for solution engine.
        public HashSet<string> ExternalVarNamesInEquation { get; }
        public IAnalyzeStatus NotifyStatus { get; set; }

    

        /// <summary>
        /// The description is fetched from the external model on every read and is not cached.
        /// </summary>
        public string Formula
        {
            get
            {
                string description;
                this.ExternalModel.GetEquationDescription(EquationIndex, out description);
                return description;
            }
        }

        /// <summary>
        /// Intentionally empty, because Formula always comes from the external model.
        /// </summary>
        public void SetFormulaToAvoidDuplicateString(string formula)
        {
        }

        public HashSet<string> DerNamesInEquation
        {
            get { return new HashSet<string>(); }
        }

        public HashSet<string> TearNamesInEquation
        {
            get { return new HashSet<string>(); }
        }

        public HashSet<string> VariblesBothTearAndNonTear { get { return null; } }

        public HashSet<string> TotalizedVariableNames { get { return null; } }

        /// <summary>
        /// Resolved through the owner on each access rather than stored.
        /// </summary>
        private IExternalEquationSet ExternalModel { get { return this.ownerEes.ExternalEquationSet; } }

        public Expression<Func<double[], bool>> EqnExpression
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        public Expression<Func<double[], double>> ResidExpression
        {
            get { throw new System.NotImplementedException(); }
        }

        public FunctionFormula Residual { get { return null; } }

        public int Index { get; set; }

        public Dictionary<int, string> VariableMaps { get; set; }

        public IReadOnlyDictionary<int, long> VariableObjectIdMap => null;

        public string GetFlattenName()
        {
            return this.Name;
        }

        public string GetFormula(object simulation)
        {
            return this.Formula;
        }

        public IEnumerable<string> UnderivableVariables => null;

        public SetInfo SetInfo => null;

        public Dictionary<string, ValueTuple<string, bool>> SetVariablesMap => null;

        /// <summary>
        /// The error query takes no equation index, so the severity and message describe the
        /// external set as reported by the model. A zero severity returns at once and leaves
        /// ErrorMessage untouched.
        /// </summary>
        public Severity SetErrorOnEquation()
        {
            Severity severity;
            string message;
            severity = this.ExternalModel.GetErrorInformation(out message);
            if (severity == 0)
            {
                return severity;
            }
            // ErrorMessage is stored before SetSolvedStatus runs, so the no-change check sees an
            // equal message; the callback then fires only when the error type differs from the
            // current one.
            this.ErrorMessage = message;

            // Error maps to EquationStructureError and Warning to EquationBoundsWarning; any other
            // non-zero severity only records the message.
            if (severity == Severity.Error)
            {
                this.SetSolvedStatus(ErrorType.EquationStructureError, message);
            }
            else if (severity == Severity.Warning)
            {
                this.SetSolvedStatus(ErrorType.EquationBoundsWarning, message);
            }

            return severity;
        }

        /// <summary>
        /// Lazily evaluated; it yields each external name whose map entry is NullSolnVariable.
        /// </summary>
        public IEnumerable<string> UnmappedVariables()
        {
            return this.ExternalVarNamesInEquation.Where(k => this.ownerEes.VariableMap[k] == (SolnVariable.NullSolnVariable));
        }

        /// <summary>
        /// Case-insensitive difference: {"_TEST.V", "_TEST.P"} minus {"_test.v"} gives {"_TEST.P"}.
        /// </summary>
        public IReadOnlyCollection<string> MissingVariables(ICollection<string> expectedVariableNames)
        {
            return VarNamesInEquation.Except(expectedVariableNames, StringComparer.OrdinalIgnoreCase).ToList();
        }

        /// <summary>
        /// expressionBody is ignored; the text is built from Name, the owner's Name and the model
        /// description.
        /// </summary>
        public string ToShortString(string expressionBody)
        {
            return "'{0}' from external model: '{1}'. Description: '{2}'".FormatWith(this.Name, this.ownerEes.Name, this.Formula);
        }

        public IClosedFormSolvableEquationSet ParentEquationSet
        {
            get { return this.ownerEes; }
        }

        public int EquationIndex { get; set; }

        /// <summary>
        /// Delegates to the parent set, so every equation of one container returns the same array.
        /// </summary>
        public int[] ExternalVariableIndex { get { return ParentEquationSet.ExternalVariableIndex; } }

        public HashSet<string> OriginalVarNamesInEquation
        {
            get { return this.VarNamesInEquation; }
        }

        public Dictionary<int, string> HorizontalVarNamesMap { get { return null; } }

        public bool IsPruned { get; set; }

        public override string ToString()
        {
            return "'{0}': '{1}'".FormatWith(this.Name, this.Formula);
        }

        /// <summary>
        /// Returns unless the current type counts as an error. For BoundsError, the generic message
        /// for that type replaces the stored message.
        /// </summary>
        public void SetErrorOnOwners()
        {
            if (!EquationErrorType.IsError())
            {
                return;
            }
            var message = ErrorMessage;
            if (EquationErrorType == ErrorType.BoundsError)
            {
                message = EquationErrorType.GenericMessage();
            }

            // Re-applying an unchanged type and message returns early inside SetSolvedStatus, so
            // nothing is raised in that case.
            SetSolvedStatus(EquationErrorType, message);
        }

        public string ToShortStringResid()
        {
            return ToShortString(string.Empty);
        }

        /// <summary>
        /// The event is raised before EquationErrorType and ErrorMessage are updated, so a callback
        /// that reads them sees the previous values.
        /// </summary>
        public void SetSolvedStatus(ErrorType solvedStatus, string message)
        {
            // inform subscribers if there is a change in the state
            if (NoChangeInSolvedStatus(solvedStatus, message))
            {
                return;
            }

            RaiseSolvedStateChangeEvent(solvedStatus);
            this.EquationErrorType = solvedStatus;
            this.ErrorMessage = message;
        }

        /// <summary>
        /// Requires both an equal type and a message that matches ignoring case; two null messages
        /// also count as equal.
        /// </summary>
        private bool NoChangeInSolvedStatus(ErrorType solvedStatus, string message)
        {
            if (this.EquationErrorType == solvedStatus
                && string.Equals(message, this.ErrorMessage, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Passing false clears the status to NoError with the given message.
        /// </summary>
        public void SetWarning(bool status, string message)
        {
            var errorType = status ? ErrorType.EquationBoundsWarning : ErrorType.NoError;
            this.SetSolvedStatus(errorType, message);
        }

        /// <summary>
        /// NoError resets the state. Otherwise the mapped state is assigned only if its bits are
        /// not already all present, so a state that already contains them is kept, including any
        /// extra bits.
        /// </summary>
        private void RaiseSolvedStateChangeEvent(ErrorType solvedStatus)
        {
            if (solvedStatus == ErrorType.NoError)
            {
                solutionEngineErrorState = SolutionEngineErrorState.NoError;
            }
            else
            {
                var equnErrorState = SolnEquationUtilities.ToSolutionEngineErrorState(solvedStatus);
                // we need to set the solutionEngineErrorState only when we dont already have it set. 
                // this is useful when we need to create a subscriber with error state that has been set before subscriber was created
                if ((this.solutionEngineErrorState & equnErrorState) != equnErrorState)
                {
                    // The mapped state is assigned, not OR-ed, so any other bits that were set are
                    // dropped.
                    this.solutionEngineErrorState = equnErrorState;
                }
            }

            // The callback is invoked whenever it is set, even if the state value did not change.
            if (this.ErrorStateChangedCallback != null)
            {
                this.ErrorStateChangedCallback.Invoke(solutionEngineErrorState);
            }
        }

        /// <summary>
        /// Empty; there is nothing for this equation to release before deletion.
        /// </summary>
        public void PreDelete()
        {
        }
    }
}
