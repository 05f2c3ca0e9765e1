using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.Solver.Interfaces;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Interfaces;
using Ixvoto.Math;
using Ixvoto.Utilities;
using NextGenServices.Contract.ISimSessionService.Messages;
using System;
using System.ComponentModel;
using System.Linq;

namespace NewCode
{
    /// <summary>
    /// Behavior of the SpecifiedOverridden flag.
    ///
    ///  When simulation state changes from [Process Simulation] to [Dynamic Simulation],
    ///     the SpecifiedOverridden flag purpose is to "remember" what the user’s settings were in Process
    ///     so that, when switching back to Process Simulation from Dynamic Simulation, the user
    ///     can [Undo the Overriding] (instead of taking the original active setting and override again / do design study again)
    ///
    ///  So if SpecifiedOverridden is true, this designates that the overriding
    ///     of the designates simulation state has been made.
    ///
    ///     However, after it is True the current value of IsSpecified (in either state) could be changed.
    ///     Which will mean that the overriding has been undone.
    ///     The flag is not cleared in such a case.
    /// </summary>
    public struct Specifications
    {
        public bool Process;
        public bool FluidFlow;
        public bool Dynamic;


        /// <summary>
        /// Exactly one mode flag is set for a known mode; any other mode value leaves all three
        /// false, the same as the default struct.
        /// </summary>
        public Specifications(SimulationMode simulationMode)
        {
            Process = false;
            FluidFlow = false;
            Dynamic = false;

            switch (simulationMode)
            {
                case SimulationMode.Process:
                    Process = true;
                    break;

                case SimulationMode.Dynamics:
                    Dynamic = true;
                    break;

                case SimulationMode.FluidFlow:
                    FluidFlow = true;
                    break;
            }
        }
    }

    /// <summary>
    /// Stored by value inside Variable arrays, so changes only persist when made through a ref to
    /// the array element, as the wrapper and callers do.
    /// </summary>
    [Serializable]
    public struct VariableData
    {
        public Specifications SpecifiedOverridden;

        private double varValue;

        private bool fixable;
        private bool freeable;
        private string errorMessage;
        private SolvedStatusReason solvedStatus;
        private bool isSetByUser;
        private bool isTrackingDefault;
        private double defaultValue;

        /// <summary>
        /// A specified variable starts NotSolved and a free one starts Solved; the override flags
        /// all start false.
        /// </summary>
        public VariableData(bool varIsSpecified)
        {
            SpecifiedOverridden = new Specifications();
            varValue = 0.0;
            fixable = false;
            freeable = false;
            errorMessage = null;
            solvedStatus = default(SolvedStatusReason);
            isSetByUser = false;
            isTrackingDefault = false;
            defaultValue = 0.0;

            // SolvedStatus is assigned through the property here, after every field is
            // initialised, as a struct constructor must assign all fields before using members.
            if (varIsSpecified)
            {
                SolvedStatus = SolvedStatusReason.NotSolved;
            }
            else
            {
                SolvedStatus = SolvedStatusReason.Solved;
            }
        }

        public double Value
        {
            get
            {
                // While IsTrackingDefault is set the stored varValue is ignored and DefaultValue
                // is returned, so writing Value alone does not change what callers read until
                // tracking is cleared.
                return !IsTrackingDefault ? varValue : DefaultValue;
            }
            set
            {
                varValue = value;
            }
        }

        public double GetValue()
        {
            return Value;
        }

        public void SetValue(double value, ref Variable variable, SimulationMode simulationMode
                                                        , bool isSetByUser, bool isSetBySolver = false)
        {
            bool wasTrackingDefault = IsTrackingDefault;
            bool wasSetByUser = IsSetByUser;

            if (isSetByUser)
            {
                IsSetByUser = true;
                IsTrackingDefault = false;

                // The clamp applies only to variables not specified in this mode; a specified
                // value is kept as typed even outside MinValue..MaxValue.
                bool specifiedInMode = this.IsSpecifiedInMode(simulationMode, variable);

                if (!specifiedInMode && IsValueOutOfRange(variable, value))
                {
                    // A value above MaxValue becomes MaxValue, and anything else out of range
                    // becomes MinValue, e.g. range 0..100 with 150 gives 100 and with -5 gives 0.
                    Value = (value > variable.MaxValue ? variable.MaxValue : variable.MinValue);
                }
                else
                {
                    Value = value;
                }
            }
            else if (isSetBySolver)
            {
                // Solver shouldn't set a variable as "set by user" and is "tracking default"

                // PSE-18282. Fix empty derived variable in a feed flow table.
                // For variables that are not tracking default,
                //  if the solver returns a result and IsSetByUser is true (derived variable),
                //  then set IsSetByUser as false.
                if (ValueUtilities.ValuesDiffer(value, Value))
                {
                    IsSetByUser = false;
                }

                IsTrackingDefault = false;
                Value = value;
            }
            else
            {
                IsSetByUser = false;

                // A non-user, non-solver write starts tracking the default again only when the new
                // value matches DefaultValue within ValueUtilities tolerance.
                bool tracking = !ValueUtilities.ValuesDiffer(value, this.DefaultValue);
                IsTrackingDefault = tracking;

                Value = value;
            }

            // Revision moves only when one of the two flags flips; a value change alone with the
            // same flags does not bump it.
            if (wasTrackingDefault != IsTrackingDefault || wasSetByUser != IsSetByUser)
            {
                variable.Revision++; //Revision Id which needs to be increased for Snapshot recorder to able to modify contributed parameter
            }
        }

        /// <summary>
        /// Modes outside the three handled ones report false instead of throwing, unlike
        /// IsSpecifiedInMode.
        /// </summary>
        public bool IsSpecifiedOverridden(SimulationMode simulationMode)
        {
            switch (simulationMode)
            {
                case SimulationMode.Process:
                    return SpecifiedOverridden.Process;

                case SimulationMode.FluidFlow:
                    return SpecifiedOverridden.FluidFlow;

                case SimulationMode.Dynamics:
                    return SpecifiedOverridden.Dynamic;

                default:
                    return false;       // no variable return value
            }
        }

        /// <summary>
        /// Row 0 holds the effective specified state and row 1 the raw override flags; columns are
        /// Process, FluidFlow, Dynamic in that order.
        /// </summary>
        public bool[,] GetSpecifiedAndOverriddenAllModes(ref Variable variable)
        {
            var valArr = new bool[2, 3];

            valArr[0, 0] = this.IsSpecifiedInMode(SimulationMode.Process, variable);
            valArr[0, 1] = this.IsSpecifiedInMode(SimulationMode.FluidFlow, variable);
            valArr[0, 2] = this.IsSpecifiedInMode(SimulationMode.Dynamics, variable);

            valArr[1, 0] = SpecifiedOverridden.Process;
            valArr[1, 1] = SpecifiedOverridden.FluidFlow;
            valArr[1, 2] = SpecifiedOverridden.Dynamic;

            return valArr;
        }

        public bool IsSpecificationWrong
        {
            get { return Fixable || Freeable; }
        }

        public bool Fixable
        {
            get { return fixable; }
            private set { fixable = value; }
        }

        public bool Freeable
        {
            get { return freeable; }
            private set { freeable = value; }
        }

        public string ErrorMessage
        {
            get { return errorMessage; }
            set { errorMessage = value; }
        }

        public SolvedStatusReason SolvedStatus
        {
            get { return solvedStatus; }
            private set { solvedStatus = value; }
        }

        public bool IsSetByUser
        {
            get { return isSetByUser; }
            set { isSetByUser = value; }
        }

        public bool IsTrackingDefault
        {
            get { return isTrackingDefault; }
            set { isTrackingDefault = value; }
        }

        public double DefaultValue
        {
            get { return defaultValue; }
            set { defaultValue = value; }
        }



        public void SetDefaultValue(double defaultValue, bool isTrackingDefault = true, bool isSetByUser = false)
        {
            DefaultValue = defaultValue;
            IsSetByUser = isSetByUser;
            IsTrackingDefault = isTrackingDefault;
        }

        /// <summary>
        /// The effective state is the override flag XOR the base specification, taken from the
        /// state's merged specification when State is set and from the declaration otherwise.
        /// Example: base true with override true gives false.
        /// </summary>
        public bool IsSpecifiedInMode(SimulationMode simulationMode, in Variable variable)
        {
            bool result;

            switch (simulationMode)
            {
                case SimulationMode.Process:
                    result = SpecifiedOverridden.Process ^ (variable.State?.MergedSpecification.Process ?? variable.Declaration.Process);
                    break;

                case SimulationMode.FluidFlow:
                    result = SpecifiedOverridden.FluidFlow ^ (variable.State?.MergedSpecification.FluidFlow ?? variable.Declaration.FluidFlow);
                    break;

                case SimulationMode.Dynamics:
                    result = SpecifiedOverridden.Dynamic ^ (variable.State?.MergedSpecification.Dynamic ?? variable.Declaration.Dynamics);
                    break;

                default:
                    throw new InvalidEnumArgumentException
                        ("simulationMode", (int)simulationMode, typeof(SimulationMode));
            }

            return result;
        }

        /// <summary>
        /// Set the value that determines whether the variable is specified (either Used as specified or Not).
        /// </summary>
        /// <param name="simulationMode">The active simulation mode of the variable.</param>
        /// <param name="isSpecifiedInMode">The variable is specified in the active simulation mode.</param>
        public void SetIsSpecifiedInMode(SimulationMode simulationMode, bool isSpecifiedInMode, ref Variable variable, ISimulation simulation)
        {
            switch (simulationMode)
            {
                case SimulationMode.Process:
                    SpecifiedOverridden.Process = isSpecifiedInMode ^
                        (variable.State?.MergedSpecification.Process ?? variable.Declaration.Process);
                    break;

                case SimulationMode.FluidFlow:
                    SpecifiedOverridden.FluidFlow = isSpecifiedInMode ^
                        (variable.State?.MergedSpecification.FluidFlow ?? variable.Declaration.FluidFlow);
                    break;

                case SimulationMode.Dynamics:
                    SpecifiedOverridden.Dynamic = isSpecifiedInMode ^
                        (variable.State?.MergedSpecification.Dynamic ?? variable.Declaration.Dynamics);
                    break;

                default:
                    throw new InvalidEnumArgumentException("simulationMode",
                        (int)simulationMode, typeof(SimulationMode));
            }

            // PSE 18269
            // Fixes issue where a solve error is still present after a goal seek value is applied and the associated variable is set to specified.
            // Since a goal seek value is applied based on specification then setting a variable to specified clears the error.
            if (isSpecifiedInMode)
            {
                SetSolvedStatus(SolvedStatusReason.NotSolved, string.Empty, simulation, variable);
            }
        }

        public void ClearIsSpecifiedOverridden()
        {
            SpecifiedOverridden.Process = false;
            SpecifiedOverridden.FluidFlow = false;
            SpecifiedOverridden.Dynamic = false;
        }


        /// <summary>
        /// Clear the specifiedOverridden flag for the active simulation mode.
        /// </summary>
        /// <param name="simMode">The active simulation mode.</param>
        internal void ClearIsSpecifiedOverridden(SimulationMode simMode)
        {
            switch (simMode)
            {
                case SimulationMode.Process:
                    SpecifiedOverridden.Process = false;
                    break;

                case SimulationMode.FluidFlow:
                    SpecifiedOverridden.FluidFlow = false;
                    break;

                case SimulationMode.Dynamics:
                    SpecifiedOverridden.Dynamic = false;
                    break;
            }
        }

        /// <summary>
        /// Clear the special results error message.
        /// </summary>
        public void ClearSolveError(ISimulation simulation, in Variable variable)
        {
            // Only the three warning statuses count here, so Unsolvable or error statuses are left
            // as they are.
            if (IsCurrentlyNotSolved())
            {
                // The owner is told the error is gone before the status is reset.
                RaiseSolvedStatusChangeEvent(simulation, in variable, false);
                SolvedStatus = SolvedStatusReason.NotSolved;
                ErrorMessage = string.Empty;
            }
        }

        /// <summary>
        /// Set the special result error message.
        /// </summary>
        public void SetSolvedStatus(SolvedStatusReason solvedStatusReason,
            string tooltip, ISimulation simulation, in Variable variable)
        {
            ErrorMessage = tooltip;
            switch (solvedStatusReason)
            {
                // A specified variable that cannot be solved is marked freeable; an unspecified
                // one is marked fixable. The two marks are kept exclusive.
                case SolvedStatusReason.Unsolvable:
                    if (IsSpecifiedInMode(((ISimulationInternal)simulation).CurrentSimulationMode, in variable))
                    {
                        SetFreeable(simulation, in variable);
                    }
                    else
                    {
                        SetFixable(simulation, in variable);
                    }

                    if (IsCurrentlyNotSolved())
                    {
                        RaiseSolvedStatusChangeEvent(simulation, in variable, false);
                    }
                    break;

                case SolvedStatusReason.WarningOutOfRange:
                case SolvedStatusReason.WarningClosestValidSolution:
                case SolvedStatusReason.WarningOverridden:
                    SetCorrectlySpecified(simulation, in variable);
                    // The solve-error event is raised only when the previous status was not
                    // already a warning, so repeated warnings notify once.
                    if (!IsCurrentlyNotSolved())
                    {
                        RaiseSolvedStatusChangeEvent(simulation, in variable, true);
                    }
                    break;

                case SolvedStatusReason.NotSolved:
                case SolvedStatusReason.ErrorInvalidEquation:
                case SolvedStatusReason.Solved:
                    SetCorrectlySpecified(simulation, in variable);
                    // Leaving a warning status for one of these reasons sends a single
                    // cleared-error event.
                    if (IsCurrentlyNotSolved())
                    {
                        RaiseSolvedStatusChangeEvent(simulation, in variable, false);
                    }
                    break;

                default:
                    throw new ArgumentException("Invalid SolvedStatusReason:  " +
                        solvedStatusReason.ToString(), nameof(solvedStatusReason));
            }

            SolvedStatus = solvedStatusReason;
        }

        /// <summary>
        /// Method to determine if the variable has a solve error in the active simulation mode.
        /// </summary>
        /// <returns>True, if the variable has a solve error in the active simulation mode; otherwise, false.</returns>
        private bool IsCurrentlyNotSolved()
        {
            return (SolvedStatus == SolvedStatusReason.WarningOutOfRange
                || SolvedStatus == SolvedStatusReason.WarningClosestValidSolution
                || SolvedStatus == SolvedStatusReason.WarningOverridden);
        }

        private void SetFixable(ISimulation simulation, in Variable variable)
        {
            if (this.Fixable == false)
            {
                this.Fixable = true;
                // Switching from freeable to fixable raises no event, because the spec-error state
                // as seen by owners stays true.
                if (this.Freeable == true)
                {
                    // can't be both?
                    this.Freeable = false;
                }
                else
                {
                    RaiseSpecStatusChangeEvent(simulation, in variable, true);
                }
            }
        }

        private void SetFreeable(ISimulation simulation, in Variable variable)
        {
            if (this.Freeable == false)
            {
                this.Freeable = true;
                if (this.Fixable == true)
                {
                    // can't be both?
                    this.Fixable = false;
                }
                else
                {
                    RaiseSpecStatusChangeEvent(simulation, in variable, true);
                }
            }
        }

        /// <summary>
        /// The event fires only when a mark was actually cleared, so owners are not notified twice.
        /// </summary>
        private void SetCorrectlySpecified(ISimulation simulation, in Variable variable)
        {
            if (this.Freeable == true || this.Fixable == true)
            {
                this.Fixable = false;
                this.Freeable = false;
                RaiseSpecStatusChangeEvent(simulation, in variable, false);
            }
        }

        /// <summary>
        /// Method to raise the SpecificationStatusChanged event.
        /// </summary>
        /// <param name="simulation">The simulation holding the variable.</param>
        /// <param name="variable">The underlying variable.</param>
        /// <param name="hasSpecError">True, if the variable has a special result error; otherwise, false.</param>
        /// <remarks>
        /// For a CTM (i.e. CrossTieMember), raise all its CVs.
        /// For a non-CTM (i.e. non CrossTieMember), raise the variable itself.
        /// </remarks>
        private void RaiseSpecStatusChangeEvent(ISimulation simulation, in Variable variable, bool hasSpecError)
        {
            if (((ISimulationInternal)simulation).PrimaryKeyVariableDictionary.TryGetValue(variable.ObjectId, out (ISimObject simObject, int varIndex) outTuple))
            {
                if (variable.HasConnectedVariables)
                {
                    foreach (var id in variable.ConnectedVariableGroup)
                    {
                        if (((ISimulationInternal)simulation).PrimaryKeyVariableDictionary.TryGetValue(id, out (ISimObject simObject, int varIndex) member))
                        {
                            ((IErrorReport)member.simObject).ChildSpecificationErrorChanged(hasSpecError);
                        }
                    }
                }
                else
                {
                    ((IErrorReport)outTuple.simObject).ChildSpecificationErrorChanged(hasSpecError);
                }
            }
        }

        /// <summary>
        /// Method to raise the SolvedStatus event.
        /// </summary>
        /// <param name="simulation">The simulation holding the variable.</param>
        /// <param name="variable">The underlying variable.</param>
        /// <param name="hasSolveError">True, if the variable does not solve; otherwise, false.</param>
        /// <remarks>
        /// For a CTM (i.e. CrossTieMember), raise all its CVs.
        /// For a non-CTM (i.e. non CrossTieMember), raise the variable itself.
        /// </remarks>
        private void RaiseSolvedStatusChangeEvent(ISimulation simulation, in Variable variable, bool hasSolveError)
        {
            if (((ISimulationInternal)simulation).PrimaryKeyVariableDictionary.TryGetValue(variable.ObjectId, out (ISimObject simObject, int varIndex) outTuple))
            {
                if (variable.HasConnectedVariables)
                {
                    foreach (var id in variable.ConnectedVariableGroup)
                    {
                        if (((ISimulationInternal)simulation).PrimaryKeyVariableDictionary.TryGetValue(id, out (ISimObject simObject, int varIndex) member))
                        {
                            ((IErrorReport)member.simObject).ChildSolverErrorChanged(hasSolveError);
                        }
                    }
                }
                else
                {
                    ((IErrorReport)outTuple.simObject).ChildSolverErrorChanged(hasSolveError);
                }
            }
        }

        private bool IsValueOutOfRange(in Variable variable, double value)
        {
            // A range of 0..0 means no range is defined, so no value is ever out of range.
            if (variable.MinValue == 0 && variable.MaxValue == 0)
            {
                return false;
            }
            else
            {
                return MathUtilities.IsOutOfRange(value, variable.MinValue, variable.MaxValue);
            }
        }
    }
}
