/*
 * Holds one simulation's optimization sets and applies client commands to them by ObjectId: add,
 * delete, property updates, variable add/remove/update, and run or stop. Each command first looks
 * up the set, and the variable where one is named, and returns quietly if the id is not found.
 * Property updates go through switches on the property name, and names that match no case are
 * ignored. A change to the collection bumps the manager's Revision, while an edit bumps the
 * Revision of the set or variable that changed. The class also forwards child error changes to a
 * NonLeafErrorState and passes simulation and model renames on to every set.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;

using Ixvoto.Math;
using Ixvoto.Utilities.Logging;
using Ixvoto.Utilities.Tasks;

using SimCentral.Server.IConfig.NuGet.ASB.Entities.V1.Data;
using SimCentral.Server.SimulationBuilding.Engineering.Errors;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Engineering.Utilities;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.SimulationBuilding.Managers;
using SimCentral.Server.SimulationBuilding.Resources;
using SimCentral.Server.Shared;
using Ixvoto.Utilities;

namespace SimCentral.Server.SimulationBuilding.Engineering.Optimization
{
    public class OptimizationSetManager : SimObject, IOptimizationSetManager
    {
        /// <summary>
        /// Add does not insert into this collection itself; it only constructs the set with this
        /// manager as its owner.
        /// </summary>
        private readonly Collection<IOptimizationSet> optimizationSets = new Collection<IOptimizationSet>();
        private readonly ISimulation simulation;
        private readonly NonLeafErrorState errorState;

        #region Constructors
        /// <summary>
        /// The owner is kept both as the base owner and as simulation, which is used for logging,
        /// references, rename checks and mode checks.
        /// </summary>
        public OptimizationSetManager(IOptimizerFactory optimizerFactory, ISimulation owner) : base(owner, "OptimizationManager", ItemTypes.OptimizationManagerGroup)
        {
            OptimizerFactory = optimizerFactory;
            simulation = owner;
            errorState = new NonLeafErrorState(this);
        }
        #endregion

        #region Properties

        public IOptimizerFactory OptimizerFactory { get; }

        public Collection<IOptimizationSet> OptimizationSets => optimizationSets;

        #endregion

        #region Methods

        public void Add()
        {
            // The name is based on "Optimization" and made unique against the existing sets.
            OptimizationSet optimizationSet = new OptimizationSet(this, this.GetUniqueNameBasedOnName(OptimizationSets, "Optimization"));
            SimManager.LogUserCommand(simulation, "add optimization set " + optimizationSet.Name);
            Revision++;
        }

        /// <summary>
        /// Returns null when no set has the given id.
        /// </summary>
        public IOptimizationVariableData AddOptimizationVarData(long optimizationSetId, string variableKey)
        {
           IOptimizationSet optSet = OptimizationSets.FirstOrDefault(s => s.ObjectId == optimizationSetId);
            if (optSet == null)
            {
                return null;
            }

            //Remove the process simulation name
            string optVariableKey = variableKey.Substring(variableKey.IndexOf('.', variableKey.IndexOf('.')+1) + 1);

            // optVariableKey keeps whatever follows the second dot, so "A.B.C.D" becomes "C.D".
            // With fewer than two dots the second IndexOf returns -1, so the whole key is kept. A
            // null variableKey throws.
            IOptimizationVariableData optVarData  =  optSet.AddOptimizationVariableData(optVariableKey);
            optSet.Revision++;
            return optVarData;
        }
        /// <summary>
        /// Removes the set from the collection; an unknown id does nothing and logs nothing.
        /// </summary>
        public void Delete(long optimizationSetId)
        {
            IOptimizationSet optSet = OptimizationSets.FirstOrDefault(s => s.ObjectId == optimizationSetId);
            if (optSet != null)
            {
                SimManager.LogUserCommand(simulation, "delete optimization set " + optSet.Name);
                OptimizationSets.Remove(optSet);
                Revision++;
            }
        }

        /// <summary>
        /// Does nothing if either the set or the variable is not found. On success the set's
        /// Revision changes, not the manager's.
        /// </summary>
        public void Delete(long optimizationSetId, long variableId)
        {
            IOptimizationSet optSet = OptimizationSets.FirstOrDefault(s => s.ObjectId == optimizationSetId);
            if (optSet == null)
            {
                return;
            }

            IOptimizationVariableData variableData = optSet.OptimizationVariables.FirstOrDefault(c => c.ObjectId == variableId);
            if (variableData == null)
            {
                return;
            }

            optSet.RemoveOptimizationVariableData(variableData);

            optSet.Revision++;
        }
        /// <summary>
        /// Properties are applied in collection order, then the set's Revision is bumped once.
        /// </summary>
        public void Update(long optimizationSetId, PropertyCollection propertyCollection)
        {
	        IOptimizationSet optimizationSet = OptimizationSets.FirstOrDefault(s => s.ObjectId == optimizationSetId);

            if (optimizationSet == null)
            {
                return;
            }

            UpdateOptimizationSet(propertyCollection, optimizationSet);

            optimizationSet.Revision++;
        }

        /// <summary>
        /// Applies the properties to one variable, then resets the set's run state unconditionally,
        /// even if every property was skipped or ignored.
        /// </summary>
        public void Update(long optimizationSetId, long optimizerVariableDataId, PropertyCollection propertyCollection)
        {
            IOptimizationSet optimizationSet = OptimizationSets.FirstOrDefault(s => s.ObjectId == optimizationSetId);

            if (optimizationSet == null)
            {
                return;
            }

            IOptimizationVariableData optimizationVariableData = optimizationSet.OptimizationVariables.FirstOrDefault(c => c.ObjectId == optimizerVariableDataId);

            if (optimizationVariableData == null)
            {
                return;
            }

            UpdateOptimizerVariableData(propertyCollection, optimizationVariableData, optimizationSet);
            optimizationSet.ResetToNeverRun();
            optimizationVariableData.Revision++;
        }

        private void UpdateOptimizerVariableData(PropertyCollection propertyCollection, IOptimizationVariableData optimizationVariableData, IOptimizationSet optimizationSet)
        {
	        foreach (Property property in propertyCollection)
	        {
                switch (property.Name)
                {
                    case "VariablePrimaryKey":
                        // The new key is rejected if any other variable in the set already uses
                        // it, compared case-insensitively. Rejection is silent: no error is
                        // raised, but ResetToNeverRun and the Revision bump still happen.
                        string newPrimaryKeyValue = property.Value.GetString();
						// Check if key already exists
						if (optimizationSet.OptimizationVariables.Any(v => v.ObjectId != optimizationVariableData.ObjectId && String.Equals(v.CachedReferenceName, newPrimaryKeyValue, StringComparison.OrdinalIgnoreCase))) break;
                        UpdateOptimizerVariableDataVariablePrimaryKey(optimizationVariableData, property);
                        break;

                    case "IsActive":
                        VariablePrimaryKeyIsActive(optimizationVariableData, property);
                        break;

                    // SequenceId sets the order in which variables are exported to XML.
                    case "SequenceId":
                        UpdateOptimizerVariableDataSequenceId(optimizationVariableData, property);
                        break;

                    case "LowerBound":
                        UpdateOptimizerVariableDataLowerBound(optimizationVariableData, property);
                        break;

                    case "UpperBound":
                        UpdateOptimizerVariableDataUpperBound(optimizationVariableData, property);
                        break;
                }
	        }
        }

        private static void UpdateOptimizerVariableDataUpperBound(IOptimizationVariableData optimizationVariableData, Property property)
        {
            // A null item clears the bound; any other value is read as a double.
            if (property.Value.Item == null)
            {
                optimizationVariableData.UpperBound = null;
            }
            else
            {
                optimizationVariableData.UpperBound = property.Value.GetDouble();
            }
        }

        private static void UpdateOptimizerVariableDataLowerBound(IOptimizationVariableData optimizationVariableData, Property property)
        {
            if (property.Value.Item == null)
            {
                optimizationVariableData.LowerBound = null;
            }
            else
            {
                optimizationVariableData.LowerBound = property.Value.GetDouble();
            }
        }

        private static void VariablePrimaryKeyIsActive(IOptimizationVariableData optimizationVariableData, Property property)
        {
            optimizationVariableData.IsActive = property.Value.GetBoolean();
        }

        private void UpdateOptimizerVariableDataVariablePrimaryKey(IOptimizationVariableData optimizationVariableData, Property property)
        {
            // The key string is resolved against the simulation through CacheReferencedObjectId,
            // rather than stored as plain text.
            optimizationVariableData.CacheReferencedObjectId(simulation, property.Value.GetString());
        }

        private static void UpdateOptimizerVariableDataSequenceId(ISimObject optimizationVariableData, Property property)
        {
            optimizationVariableData.SequenceId = property.Value.GetInt();
        }

        public IOptimizationSet Get(long optimizationSetId)
        {
            return OptimizationSets.FirstOrDefault(s => s.ObjectId == optimizationSetId);
        }

        /// <summary>
        /// Assigned when a manual run is requested for a set.
        /// </summary>
        public IOptimizationSet LastRunOptimizationSet { get; set; }

        /// <summary>
        /// Lazy query: it is evaluated when enumerated, so it reflects the run states at that
        /// moment.
        /// </summary>
        public System.Collections.Generic.IEnumerable<IOptimizationSet> Get(OptimizationSetRunState optimizationSetRunState)
        {            
            return OptimizationSets.Where(s => s.RunState == optimizationSetRunState);
        }

        public bool IsAnyOptimizationRunning()
        {
            return OptimizationSets.Any(a => a.RunState == OptimizationSetRunState.Running);
        }

        private void UpdateOptimizationSet(System.Collections.Generic.IEnumerable<Property> propertyCollection, IOptimizationSet optimizationSet)
        {
            foreach (Property property in propertyCollection)
            {
                switch (property.Name)
                {
                    case "Name":
                        UpdateOptimizationSetName(optimizationSet, property);
                        break;

                    case "Description":
                        UpdateOptimizationSetDescription(optimizationSet, property);
                        break;

                    case "ObjectiveGoal":
                        UpdateOptimizationSetObjectiveGoal(optimizationSet, property);
                        break;

                    case "ObjectiveFunction":
                        UpdateOptimizationSetObjectiveFunction(optimizationSet, property);
                        break;

                    case "RunState":
                        UpdateOptimizationSetRunState(optimizationSet, property);
                        break;
                }
            }
        }

        private void UpdateOptimizationSetRunState(IOptimizationSet optimizationSet, Property property)
        {
            // Enum.Parse is case-sensitive and throws on a name that is not a member of
            // OptimizationSetRunState.
            OptimizationSetRunState runState = (OptimizationSetRunState)Enum.Parse(typeof(OptimizationSetRunState), property.Value.GetString());

            switch (runState)
            {
                case OptimizationSetRunState.ManualRunRequested :
                    LastRunOptimizationSet = optimizationSet;
                    SimManager.LogUserCommand(simulation, "run optimization set " + optimizationSet.Name);
                    // The run executes inside this scope, and the caller blocks in
                    // TaskHelper.WaitMax on the returned task before the scope is disposed.
                    using (new SuspendExtendedManualMode(simulation))
                    { TaskHelper.WaitMax(optimizationSet.Run()); }
                    break;

                case OptimizationSetRunState.StopRequested:
                    // A stop is only passed on for a set that is Running. Any other state just
                    // logs a warning, and requested states other than these two are ignored.
                    if (optimizationSet.RunState == OptimizationSetRunState.Running)
                    {
                        SimManager.LogUserCommand(simulation, "stop optimization set " + optimizationSet.Name);
                        optimizationSet.RequestStop();
                    }
                    else
                    {
                        LogUtilities.LogWarning("Stop was requested for {0} but it is not running", optimizationSet.Name);
                    }
                    break;

                default:
                    break;
            }
        }

        private void UpdateOptimizationSetObjectiveFunction(IOptimizationSet optimizationSet, Property property)
        {
            string objectiveFunctionString = property.Value.GetString();
            // A null or empty string clears the reference; any other string becomes a
            // GenericReference resolved within this simulation.
            if (string.IsNullOrEmpty(objectiveFunctionString))
            {
                optimizationSet.ObjectiveFunction = null;
            }
            else
            {
                optimizationSet.ObjectiveFunction = new GenericReference(simulation, objectiveFunctionString);
            }
        }

        private static void UpdateOptimizationSetObjectiveGoal(IOptimizationSet optimizationSet, Property property)
        {
            // Throws if the string is not an ObjectiveFunctionGoal name.
            ObjectiveFunctionGoal objectiveFunctionGoal = (ObjectiveFunctionGoal)Enum.Parse(typeof(ObjectiveFunctionGoal), property.Value.GetString());
            optimizationSet.ObjectiveGoal = objectiveFunctionGoal;
        }

        private static void UpdateOptimizationSetDescription(IOptimizationSet optimizationSet, Property property)
        {
            optimizationSet.Description = property.Value.GetString();
        }

        private void UpdateOptimizationSetName(IOptimizationSet optimizationSet, Property property)
        {            
            // The validation is given the current name, and the assignment that follows reads the
            // property value again.
            simulation.RenameValidation(OptimizationSets, optimizationSet.Name, property.Value.GetString());
            optimizationSet.Name = property.Value.GetString();

            // Only in Dynamics mode does a rename flag the next time step for analysis.
            if (simulation.CurrentSimulationMode == NextGenServices.Contract.ISimSessionService.Messages.SimulationMode.Dynamics)
            {
                simulation.IsNeedAnalyzeNextTimeStep = true;
            }
        }

        /// <summary>
        /// If any set has PruningOption true, only those sets are processed; otherwise every set
        /// is. For example, sets A (true) and B (false) process only A, while two sets with false
        /// both process.
        /// </summary>
        public void ParseOptimizationSets()
        {
            bool anySuffixSet = OptimizationSets.Any(a => a.PruningOption == true);
            foreach (IOptimizationSet set in OptimizationSets)
            {
                if (!anySuffixSet || set.PruningOption == true)
                {
                    set.ProcessObjectiveFunctionChange();
                    foreach (IOptimizationVariableData data in set.OptimizationVariables)
                    {
                        data.ValidateAndSetVariableDataError();
                    }
                }
            }
        }

        #endregion

        #region ErrorReport

        /// <summary>   Gets a message describing the error. </summary>
        ///
        /// <value>
        /// The error message.
        /// </value>
        public string ErrorMessage
        {
            // A parser error takes precedence over a stale error; with neither, the message is an
            // empty string.
            get
            {
                string errorMessage = string.Empty;

                if (errorState.HasParserError)
                {
                    errorMessage = StringResources.OptimizationSetManagerParserErrorMessage;
                }
                else if (errorState.HasStaleError)
                {
                    errorMessage = StringResources.OptimizationSetManagerWarningMessage;
                }

                return errorMessage;
            }
        }

        /// <summary>   Gets the debug name of the object. </summary>
        ///
        /// <value>
        /// The name of the debug.
        /// </value>
        public string DebugName
        {
            get { return Name; }
        }

        /// <summary>   Gets the current error state. </summary>
        ///
        /// <value>
        /// The error state.
        /// </value>
        public IErrorState ErrorState
        {
            get { return errorState; }
        }

        /// <summary>   Gets the error state owner. </summary>
        ///
        /// <value>
        /// The error state owner.
        /// </value>
        public IErrorReport ErrorStateOwner
        {
            // Null when the owner does not implement IErrorReport.
            get { return Owner as IErrorReport; }
        }

        /// <summary>   Child input error changed. </summary>
        ///
        /// <param name="hasError"> true if error. </param>
        public void ChildInputErrorChanged(bool hasError)
        {
            // Each Child*ErrorChanged method here forwards to the NonLeafErrorState, which
            // combines the state of all the children.
            errorState.ChildInputErrorChanged(hasError);
        }

        /// <summary>   Child parser error changed. </summary>
        ///
        /// <param name="hasError"> true if error. </param>
        public void ChildParserErrorChanged(bool hasError)
        {
            errorState.ChildParserErrorChanged(hasError);
        }

        public void ChildStaleErrorChanged(bool hasError)
        {
            errorState.ChildStaleErrorChanged(hasError);
        }

        public void ChildSolverErrorChanged(bool hasError)
        {
            errorState.ChildSolverErrorChanged(hasError);
        }

        public bool PruneOptimizationStop { get; set; }

        #endregion

        /// <summary>
        /// Skips the work when oldName is null or empty; newName is passed on unchecked.
        /// </summary>
        public void UpdateOptimizationSetsOnModelRename(string oldName, string newName)
        {
            if (string.IsNullOrEmpty(oldName))
            {
                return;
            }
            foreach (IOptimizationSet os in OptimizationSets)
            {
                os.UpdateOnModelRename(oldName, newName);
            }
        }

        public void UpdateOnSimRename()
        {
            foreach (IOptimizationSet os in OptimizationSets)
            {
                os.UpdateOnSimRename();
            }
        }

        /// <summary>
        /// Appends " - Copy" and then a counter until the name is free, compared
        /// case-insensitively: "Opt" gives "Opt - Copy", then "Opt - Copy1", then "Opt - Copy2".
        /// </summary>
        public string GetUniqueCopyOptimizationSetName(string optimizationSetName)
        {
            string copy = optimizationSetName + " - Copy";
            string testSetName = copy;
            var uniqueIndex = 0;

            while (OptimizationSets.Any(s => s.Name.Equals(testSetName, StringComparison.OrdinalIgnoreCase)))
            {
                testSetName = copy + (++uniqueIndex);
            }

            return testSetName;
        }

        /// <summary>
        /// A simulation keeps one optimization set manager; it is not copied (its sets are).
        /// </summary>
        public override ISimObject CopyItem(ISimObject parent, string newName)
        {
            // The message uses ItemTypeString, or ItemType's text when ItemTypeString is null.
            throw new NotSupportedException(StringUtilities.FormatWith("{0} '{1}' cannot be copied.", ItemTypeString ?? ItemType.ToString(), Name));
        }

        public void ChildInputOutOfRangeErrorChanged(bool hasError)
        {
            errorState.ChildInputOutOfRangeErrorChanged(hasError);
        }

        public void ChildCorrOutOfRangeErrorChanged(bool hasError)
        {
            errorState.ChildCorrOutOfRangeErrorChanged(hasError);
        }

        public void ChildSpecificationErrorChanged(bool hasError)
        {
            errorState.ChildSpecificationErrorChanged(hasError);
        }
    }
}
