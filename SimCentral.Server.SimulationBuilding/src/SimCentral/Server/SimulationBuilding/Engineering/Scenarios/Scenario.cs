namespace SimCentral.Server.SimulationBuilding.Engineering.Scenarios
{
    using System;
    using System.Collections.Generic;
    using Errors;
    using Interfaces;
    using NextGenServices.Contract.ISimSessionService.Messages;
    using Shared;
    using Simulations;
    using Ixvoto.Utilities.Logging;
    using System.Linq;

    /// <summary>
    /// Scenario class
    /// </summary>
    public class Scenario : SimObject, IScenario, IErrorReport
    {
        public const string NamePrefix = "Scenario";
        
        /// <summary>
        /// The error state of container
        /// </summary>
        private readonly NonLeafErrorState errorState;
        private int nextUniqueId;

        /// <summary>
        /// initializes a new instance of the <see cref="Scenario"/> class using the specified owner and name.
        /// </summary>
        /// <param name="owner">Name of the owner.</param>
        /// <param name="name">The name.</param>
        public Scenario(ISimObject owner, string name)
            : this(owner, name, ItemTypes.Scenario)
        {
        }

        public List<ScenarioCommand> Commands { get; private set; } = new List<ScenarioCommand>();

        /// <summary>
        /// Initializes a new instance of the <see cref="Scenario"/> class using the specified owner, name and type
        /// </summary>
        /// <param name="owner">the owner</param>
        /// <param name="name">the name</param>
        /// <param name="type">the type</param>
        public Scenario(ISimObject owner, string name, ItemTypes type)
            : base(owner, name, type)
        {
            this.errorState = new NonLeafErrorState(this);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Scenario"/> class as a copy of the source scenario
        /// </summary>
        /// <param name="owner">the owner</param>
        /// <param name="name">the name</param>
        /// <param name="source">the source</param>
        public Scenario(ISimObject owner, string name, Scenario source)
            : base(owner, name, source, ItemTypes.Scenario)
        {
            this.errorState = new NonLeafErrorState(this);
            // The copy continues the source's counter, so names drawn from NextUniqueId after
            // copying never repeat the names of commands copied from the source.
            this.nextUniqueId = source.nextUniqueId;

            // Each command is copied with this scenario as its owner and keeps its name; CopyItem
            // also re-parses the copy, so error states are rebuilt rather than carried over.
            foreach (ScenarioCommand s in source.Commands)
            {
                ISimObject tempScenarioCommandCopy = s.CopyItem(this, s.Name);
                this.Commands.Add((ScenarioCommand)tempScenarioCommandCopy);
            }                  
        }
        
        /// <summary>
        /// Gets the error message.
        /// </summary>
        /// <value>The error message.</value>
        public string ErrorMessage
        {
            get
            {
                string message = string.Empty;
                // A parser error takes precedence over a stale error; with neither, the message is
                // the empty string.
                if (this.errorState.HasParserError)
                {
                    message = Resources.StringResources.ScenarioManagerParserErrorMessage;
                }
                else if (this.errorState.HasStaleError)
                {
                    message = Resources.StringResources.ScenarioManagerWarningMessage;
                }

                return message;
            }
        }

        /// <summary>
        /// Gets or sets the state of the run.
        /// </summary>
        /// <value>The state of the run.</value>
        public ScenarioRunState RunState { get; set; }
        
        /// <summary>
        /// Gets a value indicating whether is child run.
        /// </summary>
        public bool IsChildRun 
        { 
            get
            {
                // Assumes the owner is an ISimulationScenario; any other owner throws an invalid
                // cast. True whenever the last run scenario is named differently from this one.
                return ((ISimulationScenario)this.Owner).LastRunScenario != this.Name;
            }
        }

        public void ResetCommandBySequenceId()
        {
            // Replaces the list with a new sorted one, so a reference held to the old Commands
            // list no longer sees changes. OrderBy is stable: commands with equal SequenceId keep
            // their current order.
            this.Commands = this.Commands.OrderBy(x => x.SequenceId).ToList();
        }

        /// <summary>
        /// Clears the error state of the Scenario.
        /// </summary>
        public void ClearErrorState()
        {
            // Passes its own state as the argument, so the whole container state is cleared, not
            // one child's.
            this.errorState.ClearError(this.errorState);
        }

        /// <summary>
        /// Copy Item
        /// </summary>
        /// <param name="parent"> the parent </param>
        /// <param name="newName"> the new name</param>
        /// <returns> the copy</returns>
        public override ISimObject CopyItem(ISimObject parent, string newName)
        {
            return new Scenario(parent, newName, this);
        }

        /// <summary>
        /// update scenario command if variable or parameter has been renamed
        /// </summary>
        /// <param name="oldName">old name</param>
        /// <param name="newName">new name</param>
        public void UpdateOnModelRename(string oldName, string newName)
        {
            foreach (ScenarioCommand command in this.Commands)
            {
                // Commands without a second argument are skipped, so RenameVariableOrParameter
                // never sees a null arg2.
                if (!string.IsNullOrEmpty(command.Arg2))
                {
                    // Only VARIABLE and PARAMETER commands refer to a model object through Arg2;
                    // the command name must match exactly, including case.
                    if (command.CommandName.Equals("VARIABLE", StringComparison.Ordinal)
                     || command.CommandName.Equals("PARAMETER", StringComparison.Ordinal))
                    {
                        command.RenameVariableOrParameter(oldName, newName);
                    }
                }
            }
        }

        /// <summary>
        /// Parse the scenario
        /// </summary>
        /// <param name="canStopRecordingIfRunning">parameter defines whether or not a Record tool is allowed to stop recording</param>
        public void Parse(bool canStopRecordingIfRunning = true)
        {
            // Parsing while recording ends the recording first unless the caller forbids it;
            // SetRecordState then calls back into Parse with RunState already NeverRun, so the
            // commands get parsed there as well.
            if (this.RunState == ScenarioRunState.Recording && canStopRecordingIfRunning)
            {
                SetRecordState(ScenarioRunState.StopRecordingRequested);
            }

            // A running scenario is left untouched so its commands are not re-parsed mid-run.
            if (this.RunState == ScenarioRunState.Running)
            {
                return;
            }

            // Commands are parsed in list order; each catches and logs its own exceptions, so one
            // failing command does not stop the rest.
            this.Commands.ForEach(c => c.Parse(false));
        }

        /// <summary>
        /// Sets the record state of the scenario run.
        /// </summary>
        /// <param name="scenarioRunState">the scenario run state to set</param>
        public void SetRecordState(ScenarioRunState scenarioRunState)
        {
            // Only the two request states cause a change; any other value is ignored.
            if (scenarioRunState == ScenarioRunState.RecordingRequested)
            {
                this.RunState = ScenarioRunState.Recording;
                // Simulation time is tracked at the start of recording so that the later RUN FOR
                // entry spans the recorded period.
                this.RecordSimTime();
                this.Revision++;
            }
            else if (scenarioRunState == ScenarioRunState.StopRecordingRequested)
            {
                // The RUN FOR entry is tracked before RunState leaves Recording, and Parse runs
                // after it, so Parse does not hit the recording branch again.
                this.RecordRunFor();
                this.RunState = ScenarioRunState.NeverRun;
                this.Parse();
                this.Revision++;
            }
        }

        /// <summary>
        /// The RecordSimTime method begins the simulation model recording of the value of SIMTIME.
        /// </summary>
        private void RecordSimTime()
        {
            // Assumes the owner is an ISimulation; no tracking happens unless dynamics are active.
            ISimulation simulation = (ISimulation)this.Owner;
            if (simulation.CurrentDynamicsMode == DynamicsMode.DynamicsActive)
            {
                simulation.SimulationUndoRedo.TrackSimTime();
            }
        }

        /// <summary>
        /// The RecordRunFor method finishes the simulation model recording of the value of SIMTIME.
        /// </summary>
        private void RecordRunFor()
        {
            ISimulation simulation = (ISimulation)this.Owner;
            if (simulation.CurrentDynamicsMode == DynamicsMode.DynamicsActive)
            {
                simulation.SimulationUndoRedo.Track("RUN", "FOR", null, null, null);
            }
        }

        /// <summary>
        /// Process the rename operation.
        /// </summary>
        /// <param name="originator">The originating simulation object.</param>
        public override void ProcessRename(ISimObject originator)
        {
            // After a rename, cached primary keys in the commands may refer to the old names, so
            // every command's cache is dropped.
            base.ProcessRename(originator);
            this.Commands.ForEach(a =>
            {
                a.ClearPrimaryKeyCache();
            });
        }

        #region IErrorReport Members

        /// <summary>
        /// Gets the debug name of the object.
        /// </summary>
        public string DebugName
        {
            get
            {
                return this.Name;
            }
        }

        /// <summary>
        /// Gets the ErrorState of the object.
        /// </summary>
        public IErrorState ErrorState
        {
            get
            {
                return this.errorState;
            }
        }

        /// <summary>
        /// Gets the ErrorStateOwner of the object.
        /// </summary>
        public IErrorReport ErrorStateOwner
        {
            get
            {
                return this.Owner as IErrorReport;
            }
        }

        /// <summary>
        /// A child error state has changed
        /// </summary>
        /// <param name="hasError">The new input error state.</param>
        public void ChildInputErrorChanged(bool hasError)
        {
            this.errorState.ChildInputErrorChanged(hasError);
        }

        /// <summary>
        /// A child parser error state has changed
        /// </summary>
        /// <param name="hasError">The new input error state.</param>
        public void ChildParserErrorChanged(bool hasError)
        {
            this.errorState.ChildParserErrorChanged(hasError);
        }

        /// <summary>
        /// A child input out of range error state has changed.
        /// </summary>
        /// <param name="hasError">The new input out of range error state.</param>
        public void ChildInputOutOfRangeErrorChanged(bool hasError)
        {
        }

        /// <summary>
        /// A child correllation out of range error state has changed.
        /// </summary>
        /// <param name="hasError">The new correllation out of range error state.</param>
        public void ChildCorrOutOfRangeErrorChanged(bool hasError)
        {
        }

        /// <summary>
        /// A child specificaiton error state has changed.
        /// </summary>
        /// <param name="hasError">The new specification error state.</param>
        public void ChildSpecificationErrorChanged(bool hasError)
        {
        }

        /// <summary>
        /// A child stale error state has changed.
        /// </summary>
        /// <param name="hasError">The new stale error state.</param>
        public void ChildStaleErrorChanged(bool hasError)
        {
            this.errorState.ChildStaleErrorChanged(hasError);
        }

        /// <summary>
        /// A child Solver error state has changed.
        /// </summary>
        /// <param name="hasError">The new Solver error state.</param>
        public void ChildSolverErrorChanged(bool hasError)
        {
            this.errorState.ChildSolverErrorChanged(hasError);
        }

        #endregion IErrorReport Members

        public int NextUniqueId()
        {
            // Pre-increment: a fresh scenario hands out 1 first, so with GetUniqueName the first
            // name is "SC 1".
            return ++this.nextUniqueId;
        }
    }
}
