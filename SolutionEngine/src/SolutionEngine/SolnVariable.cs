/*
 * Wraps one solver variable: a named double or string value with bounds, a fixed or free flag, a
 * solved status and a set of error-state flags. When an ISolnVariableData is supplied, Value and
 * Fixed read from it, Value writes go through its SolverSetValue, and each change of the error
 * flags is pushed to it through SetError. Status changes enter through SolvedStatus or
 * SetSolvedStatus, which first move the error flags and then the Fixable and Freeable hints.
 * Setting Fixed or IsParameterType to true cascades into the CorrectlySpecified path.
 */
namespace SolutionEngine.SolutionEngine
{
    using System;
    using System.Diagnostics;
    using System.Globalization;
    using SimCentral.Server.Solver.Interfaces;
    using Ixvoto.Utilities.Errors;

    [DebuggerDisplay("{Name}={Value} Variable")]
    [Obsolete("Should not be used anymore in performance code")]
    public class SolnVariable : ISolnVariable
    {
        private bool isParameterType;
        private double val;
        private string stringValue;
        /// <summary>
        /// Set through the ValueChangedAfterConstruction property, the ParameterEnumValue setter
        /// and SetValueAndRestoreDefaultTracking, so neither constructor nor the Value setter marks
        /// a change.
        /// </summary>
        private bool valueChangedAfterConstruction;       

        private SolvedStatusReason solvedStatus;
        
        private string originalName;
        
        private IAnalyzeStatus notifyStatus;
        /// <summary>
        /// Bit flags combined from Stale, Unsolvable and Flagged; the transitions below keep Stale
        /// and Unsolvable from being set together.
        /// </summary>
        private SolutionEngineErrorState solutionEngineErrorState;
        private bool isfixed;
        private readonly ISolnVariableData solnVariableData;

        /// <summary>
        /// One shared instance whose setters are public, so a change made through it is seen by
        /// every holder of it.
        /// </summary>
        public static readonly SolnVariable NullSolnVariable = new SolnVariable("NULL: Not Assigned", -999999);

        public SolnVariable(double value)
            : this(null, value)
        {
        }

        public SolnVariable(string name, double value)
            : this(name, value, 0, 0, null)
        {
        }

        /// <summary>
        /// Builds a variable carrying a string value, stored directly in the field so
        /// ValueChangedAfterConstruction stays false; the numeric value, bounds and backing data
        /// keep their defaults.
        /// </summary>
        public SolnVariable(string name, string value)
        {
            this.Name = name;
            this.Precision = "Unknown";
            this.stringValue = value;
            this.Fixed = false;            
            this.SolvedStatus = SolvedStatusReason.Stale;
            this.Index = -10;
        }

        public SolnVariable(string name, double value, double minValue, double maxValue, ISolnVariableData solnVarData = null)
        {
            this.Name = name;
            this.Precision = "Unknown";
            this.val = value;
            // Assigning false has no status side effect, unlike true.
            this.Fixed = false;
            this.MinValue = minValue;
            this.MaxValue = maxValue;            
            // Assigning Stale through the property only stores it; the error flags are untouched,
            // because the setter forwards to SetSolvedStatus only for CorrectlySpecified.
            this.SolvedStatus = SolvedStatusReason.Stale;
            this.Index = -10;
            this.solnVariableData = solnVarData;
        }

        public int Index { get; set; }

        public IAnalyzeStatus NotifyStatus { get { return this.notifyStatus; } set { this.notifyStatus = value; } }

        /// <summary>
        /// Null is ignored, so a variable built with a null name keeps a null Name; Name and
        /// OriginalName share one field.
        /// </summary>
        public string Name { get { return this.originalName; } set { if (value != null) { this.originalName = value; } } }

        public string OriginalName { get { return this.originalName; } }

        public string PrimaryKey { get; set; }

        public bool Fixed
        {
            // With backing data the result comes from IsSpecified, so the setter's field write
            // does not change what is read, though its status cascade still runs.
            get { return this.solnVariableData == null ? this.isfixed : this.solnVariableData.IsSpecified; }
            set
            {
                // Fixing routes through SolvedStatus to SetSolvedStatus(CorrectlySpecified),
                // clearing all error flags and both hints; unfixing changes no status.
                if (value)
                {
                    this.SolvedStatus = SolvedStatusReason.CorrectlySpecified;
                }                
                this.isfixed = value;
            }
        }

        public bool Fixable { get; set; }

        public bool Freeable { get; set; }

        public string Precision { get; set; }

        public double Value
        {
            get { return this.solnVariableData == null ? this.val : this.solnVariableData.Value; }
            set
            {
                // With backing data the local field keeps its old value; neither branch marks
                // ValueChangedAfterConstruction.
                if (this.solnVariableData != null)
                {
                    this.solnVariableData.SolverSetValue(value);
                }
                else
                {
                    this.val = value;
                }                
            }
        }

        public string ParameterEnumValue
        {
            get { return this.stringValue; }
            set
            {
                this.ValueChangedAfterConstruction = true;
                this.stringValue = value;
            }
        }

        public double MinValue { get; set; }

        public double MaxValue { get; set; }

        /// <summary>
        /// Setting true also fixes the variable, with the cascade above; setting false leaves Fixed
        /// as it was.
        /// </summary>
        public bool IsParameterType { get { return this.isParameterType; } set { this.isParameterType = value; if (value) { this.Fixed = true; } } }

        /// <summary>
        /// For example, Value 9.99, MaxValue 10 and tolerance 0.05 give an absolute difference of
        /// 0.01, which is at most 0.05, so true; a NaN value never matches.
        /// </summary>
        public bool IsAtUpperLimit(double tolerance)
        {
            return Math.Abs(this.Value - this.MaxValue) <= tolerance;
        }

        public bool IsAtLowerLimit(double tolerance)
        {
            return Math.Abs(this.Value - this.MinValue) <= tolerance;
        }

        public SolverVariableType VarTypeAttribute { get; set; }

        public string ParameterDataType { get; set; }

        public bool ValueChangedAfterConstruction { get { return this.valueChangedAfterConstruction; } set { this.valueChangedAfterConstruction = value; } }

        public SolvedStatusReason SolvedStatus
        {
            get
            {
                return this.solvedStatus;
            }

            set 
            {
                this.solvedStatus = value;

                // Only CorrectlySpecified triggers the full transition; other values are stored
                // without updating the error flags or the Fixable and Freeable hints.
                if (value == SolvedStatusReason.CorrectlySpecified)
                {
                    this.SetSolvedStatus(SolvedStatusReason.CorrectlySpecified, string.Empty);
                }
            }
        }

        public string ErrorMessage { get; private set; }

        /// <summary>
        /// Writes the local field directly, bypassing any backing data, and clears the change flag
        /// so later edits are tracked from this value.
        /// </summary>
        public void SetValueAndRestoreDefaultTracking(double newValue)
        {
            this.val = newValue;
            this.ValueChangedAfterConstruction = false;
        }

        public void ResetStatus(SolvedStatusReason solvedStatusReason)
        {
            this.SolvedStatus = solvedStatusReason;
        }

        public SolutionEngineErrorState SolutionEngineErrorState { get { return this.solutionEngineErrorState; } }

        /// <summary>
        /// A null variable converts to positive infinity instead of throwing, the kind of value
        /// SolnVariables treats as uninitialized.
        /// </summary>
        public static implicit operator double(SolnVariable theVariable)
        {
            return ToDouble(theVariable);
        }
        public static double ToDouble(SolnVariable theVariable)
        {
            if (theVariable == null)
            {
                return double.PositiveInfinity;
            }

            return theVariable.Value;
        }

        public override string ToString()
        {
            // Invariant culture keeps the decimal point fixed, e.g. 1.5 gives "1.5" under any
            // machine culture.
            return this.Value.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Order matters: error flags move first, and an unknown reason throws there before
        /// ErrorMessage or the status change; then the tooltip is stored, then the hints are set.
        /// For Unfeasible a fixed variable becomes Freeable and a free one Fixable; every other
        /// listed reason clears both hints and the Flagged bit.
        /// </summary>
        public void SetSolvedStatus(SolvedStatusReason solvedStatusReason, string tooltip)
        {
            this.RaiseSolvedStateChangeEvent(solvedStatusReason);
            this.ErrorMessage = tooltip;

            switch (solvedStatusReason)
            {
                case SolvedStatusReason.OverSpecified:
                case SolvedStatusReason.UnderSpecified:
                case SolvedStatusReason.CorrectlySpecified:
                case SolvedStatusReason.Uninitialized:
                case SolvedStatusReason.Stale:
                case SolvedStatusReason.Singular:
                    this.SetCorrectlySpecified();
                    break;
                case SolvedStatusReason.Unfeasible:
                    if (this.Fixed)
                    {
                        this.SetFreeable();
                    }
                    else
                    {
                        this.SetFixable();
                    }
                    break;
                default:
                    throw new ArgumentException("Invalid SolvedStatusReason:  " + solvedStatusReason.ToString());
            }

            // Assigned to the field rather than the property, so CorrectlySpecified does not
            // re-enter this method.
            this.solvedStatus = solvedStatusReason;
        }

        public bool IsStale()
        {
            return this.solvedStatus == SolvedStatusReason.Stale;
        }

        #region Invalid Algorithm Error Codes State
        /// <summary>
        /// OverSpecified, UnderSpecified and Singular add Unsolvable; Unfeasible replaces all flags
        /// with Flagged unless Flagged is already set; Stale adds Stale; Uninitialized and
        /// CorrectlySpecified clear all flags. Each branch pushes to the backing data only when the
        /// flags actually change.
        /// </summary>
        private void RaiseSolvedStateChangeEvent(SolvedStatusReason reason)
        {
            switch (reason)
            {
                case SolvedStatusReason.OverSpecified:
                case SolvedStatusReason.UnderSpecified:
                case SolvedStatusReason.Singular:
                    {
                        this.SetSolverErrorStateAsUnSolvable();
                        break;
                    }

                case SolvedStatusReason.Unfeasible:
                    {
                        // When Flagged is already set nothing changes, so earlier Stale or
                        // Unsolvable bits survive. Otherwise a non-empty state is first pushed as
                        // None and then pushed again with Flagged, so the backing data may see two
                        // SetError calls.
                        if ((this.solutionEngineErrorState & SolutionEngineErrorState.Flagged) != SolutionEngineErrorState.Flagged)
                        {
                            this.ClearSolutionEngineErrorState();
                            this.solutionEngineErrorState = this.solutionEngineErrorState | SolutionEngineErrorState.Flagged;
                            this.RaiseSolvedStateChangeEvent();
                        }

                        break;
                    }

                case SolvedStatusReason.Stale:
                    {
                        if ((this.solutionEngineErrorState & SolutionEngineErrorState.Stale) != SolutionEngineErrorState.Stale)
                        {
                            this.solutionEngineErrorState = this.solutionEngineErrorState | SolutionEngineErrorState.Stale;
                            // Becoming stale drops Unsolvable, mirroring
                            // SetSolverErrorStateAsUnSolvable, which drops Stale.
                            if ((this.solutionEngineErrorState & SolutionEngineErrorState.Unsolvable) == SolutionEngineErrorState.Unsolvable)
                            {
                                this.solutionEngineErrorState = this.solutionEngineErrorState & ~SolutionEngineErrorState.Unsolvable;
                            }

                            this.RaiseSolvedStateChangeEvent();
                        }

                        break;
                    }

                case SolvedStatusReason.Uninitialized:
                case SolvedStatusReason.CorrectlySpecified:
                    {
                        this.ClearSolutionEngineErrorState();
                        break;
                    }

                default:
                    {
                        throw new ArgumentException("Invalid SolvedStatusReason:  " + reason.ToString());
                    }
            }
        }

        private void SetSolverErrorStateAsUnSolvable()
        {
            if ((this.solutionEngineErrorState & SolutionEngineErrorState.Unsolvable) != SolutionEngineErrorState.Unsolvable)
            {
                this.solutionEngineErrorState = this.solutionEngineErrorState | SolutionEngineErrorState.Unsolvable;

                if ((this.solutionEngineErrorState & SolutionEngineErrorState.Stale) == SolutionEngineErrorState.Stale)
                {
                    this.solutionEngineErrorState = this.solutionEngineErrorState & ~SolutionEngineErrorState.Stale;
                }

                this.RaiseSolvedStateChangeEvent();
            }
        }
        private void ClearSolutionEngineErrorState()
        {
            if (this.solutionEngineErrorState != SolutionEngineErrorState.None)
            {
                this.solutionEngineErrorState = SolutionEngineErrorState.None;
                this.RaiseSolvedStateChangeEvent();
            }
        }
        #endregion

        /// <summary>
        /// Adds Flagged without clearing Freeable or other bits; the backing data is notified only
        /// if Flagged was newly set.
        /// </summary>
        public void SetFixable()
        {
            this.Fixable = true;
            if ((this.solutionEngineErrorState & SolutionEngineErrorState.Flagged) != SolutionEngineErrorState.Flagged)
            {
                this.solutionEngineErrorState = this.solutionEngineErrorState | SolutionEngineErrorState.Flagged;
                this.RaiseSolvedStateChangeEvent();
            }
        }

        public void SetFreeable()
        {
            this.Freeable = true;
            if ((this.solutionEngineErrorState & SolutionEngineErrorState.Flagged) != SolutionEngineErrorState.Flagged)
            {
                this.solutionEngineErrorState = this.solutionEngineErrorState | SolutionEngineErrorState.Flagged;
                this.RaiseSolvedStateChangeEvent();
            }
        }

        /// <summary>
        /// Clears only Flagged and both hints; Stale and Unsolvable are left to
        /// RaiseSolvedStateChangeEvent(reason). E.g. SetSolvedStatus(Stale) on a Flagged variable
        /// ends with Stale alone.
        /// </summary>
        public void SetCorrectlySpecified()
        {
            this.Fixable = false;
            this.Freeable = false;
            if ((this.solutionEngineErrorState & SolutionEngineErrorState.Flagged) == SolutionEngineErrorState.Flagged)
            {
                this.solutionEngineErrorState = this.solutionEngineErrorState & ~SolutionEngineErrorState.Flagged;
                this.RaiseSolvedStateChangeEvent();
            }
        }

        private void RaiseSolvedStateChangeEvent()
        {
            // With no backing data this does nothing, so the flags live only in the field.
            this.solnVariableData?.SetError(this.solutionEngineErrorState);
        }
    }
}
