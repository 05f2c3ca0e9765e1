using JetBrains.Annotations;

using SimCentral.Server.LibraryManagement.Engineering.ExternalEquations;
using SimCentral.Server.LibraryManagement.Engineering.Visitors;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.Solver.Interfaces;
using SimSci.SimCentral.Interfaces;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;
using static Ixvoto.Utilities.Logging.LogUtilities;
using static Ixvoto.Utilities.Logging.Stopwatches;
using static Ixvoto.Utilities.StringUtilities;
using static SimCentral.Server.LibraryManagement.Shared.SimObjectHelperMethods;
using static Ixvoto.Utilities.CollectionUtilities;
using ZaldeLinDllLoadException = Ixvoto.Utilities.ZaldeLinDllLoadException;
using IExternal = SimCentral.Server.SimulationBuilding.Interfaces.IExternal;
using ExternalSolnEquation = SimCentral.Server.SimulationBuilding.Solver.ExternalSolnEquation;

namespace NewCode
{
	/// <summary>
	/// Many of the simulation-object and error-report members throw; the working ones forward to
	/// the stored type, to the owner kernel, or to the loaded external equation set.
	/// </summary>
	public class ExternalInstance : IExternal, IExternalDllInterface, IExternalEquationSetContainer, IClosedFormSolvableEquationSet
	{
		/// <summary>
		/// Takes the next object count from the simulation as objectId and registers this instance
		/// under it in the simulation's external primary-key dictionary. The same number, formatted
		/// with the invariant culture, becomes Id, so the two identifiers always agree.
		/// </summary>
		public ExternalInstance(Simulation sim)
        {
            objectId = sim.GetNextObjectCount();
            sim.PrimaryKeyExternalDictionary.Add(objectId, this);
            Id = objectId.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Finalizer path: runs the shared Dispose logic with disposing false, which still disposes
        /// the external set if one exists and the instance is not already marked disposed.
        /// </summary>
        ~ExternalInstance() { Dispose(false); }

		/// <summary>
		/// Stores the library type and the owning model kernel; the simulation argument is not used
		/// here. Name, Description, Error, Config and the other type-backed members, as well as
		/// every lookup through owner, depend on this call having been made.
		/// </summary>
		public void SetType([NotNull] ILmExternalDllInterface externalType, ModelKernel m, Simulation s)
		{
			type = externalType;
            owner = m;
        }

        /// <summary>
        /// MapVariables sets this when it finds an external variable name the owner cannot resolve.
        /// While it is true, CanSolve refuses and ValidateMapVariables remaps.
        /// </summary>
        public bool MappingVariableNeedUpdates { get; set; }

		private SimCentral.Server.LibraryManagement.Interfaces.ILmExternalDllInterface type;

		private ModelKernel owner;

		#region ISimObject

		public string Name
		{
			get => type.Name;
			set => throw new NotImplementedException();
		}

		public string GetName() => Name;

		public bool IsTopObjectLibraryNameSpace => throw new NotImplementedException();

		public string ConditionName
		{
			get => type.ConditionName;
			set => throw new NotImplementedException();
		}

		public long GetNextObjectCount() => throw new NotImplementedException();
		public int SequenceId { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
		public ISimObject Owner => owner;
		public long OwnerObjectKey => throw new NotImplementedException();
		public int Revision { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }

		private readonly long objectId;
		public long ObjectId => objectId;

		public long ObjectKey => throw new NotImplementedException();
		public PrimaryKey PrimaryKey => throw new NotImplementedException();
		public ISimObject TopObject => throw new NotImplementedException();
		public void AddDirtyChild(WorkInProgress work) => throw new NotImplementedException();
		public void Accept(ISimObjectBaseVisitor visitor) => throw new NotImplementedException();
		public string OriginalSubmodelLastName { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
		public string OriginalFullName => throw new NotImplementedException();
		public string OriginalSubmodelFullName => throw new NotImplementedException();
		public bool TryGetChildBySubmodelName(string childName, out ISimObject child) => throw new NotImplementedException();
		public SimObject.ItemTypes ItemType => throw new NotImplementedException();
		public long[] FindOwners() => throw new NotImplementedException();
		public NamespaceKey.KeyNamespace KeyNamespace => throw new NotImplementedException();
		public bool IsLibraryNameSpace => throw new NotImplementedException();
		public void ProcessRename(ISimObject originator) => throw new NotImplementedException();
		public bool TryGetChildrenByName(string childName, out List<ISimObject> children) => throw new NotImplementedException();
		public bool TryGetChildByName(string childName, out ISimObject child) => throw new NotImplementedException();
		public ISimObject GetChildByName(string childName) => throw new NotImplementedException();
		/// <summary>
		/// Keys for external instances are kept in the simulation's external dictionary, where the
		/// constructor registers this instance.
		/// </summary>
		public KeyDictionary PrimaryKeyDictionary => throw new NotSupportedException("Use PrimaryKeyExternalDictionary of Simulation");
		public void SetNeedsSolveAnalyze(bool solveRequired, bool analyzeRequired, bool validateFlowsheetEquationsRequired) => throw new NotImplementedException();
		public bool StopIntegrating() => throw new NotImplementedException();
		public ISimObject CopyItem(ISimObject parent, string newName) => throw new NotImplementedException();
		public void ClearReference() => throw new NotImplementedException();

		/// <summary>
		/// Disposes the external set and clears errors on any existing solution equations. It then
		/// asks the lifetime manager to update the reference count for the current external key and
		/// to release the set type.
		/// </summary>
		public void PreDelete()
        {
            Dispose(false);
            externalEquations?.ClearAllErrors();
            ExternalDllLifetimeManager.UpdateReferenceCountAndReleaseExternalEquationSetType(externalKey);
        }

		public bool AllowDuplicates => throw new NotImplementedException();
		public bool SourceRevisionOutOfDate(ISimObject simObject) => throw new NotImplementedException();
		/// <summary>
		/// A template error on the type makes CreateExternalEquationSetFromDll return without
		/// loading anything.
		/// </summary>
		public bool HasTemplateError => type.Error;
		public bool RemoveReference(string referenceName) => throw new NotImplementedException();
		public void AddDirtySimObject(ISimObject item, WorkInProgress work) => throw new NotImplementedException();
		public void CheckVersionNumbers(int version) => throw new NotImplementedException();
		public NameKey SourceNameKey { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
		public string Description { get => type.Description; set => throw new NotImplementedException(); }
		public long SourceObjectId { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
		public int SourceRevision { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
		public string ItemTypeString => throw new NotImplementedException();
		public bool IsReplaceable => throw new NotSupportedException();
		public bool SystemGenerated => throw new NotSupportedException();
		public ISimObject GetChildByHandle(long handle) => throw new NotImplementedException();
		public bool IsAncestorOf(ISimObject value) => throw new NotImplementedException();
		public bool HasItemTypeMismatch(string inputItemType) => throw new NotImplementedException();
		public string GetName(ISimObject optionalOwner) => throw new NotImplementedException();
		public string DebugName => Name;
		#endregion

		#region IErrorReport
		public IErrorState ErrorState => throw new NotImplementedException();
		public IErrorReport ErrorStateOwner => throw new NotImplementedException();

		public void ChildInputErrorChanged(bool hasError) => throw new NotImplementedException();
		public void ChildParserErrorChanged(bool hasError) => throw new NotImplementedException();
		public void ChildInputOutOfRangeErrorChanged(bool hasError) => throw new NotImplementedException();
		public void ChildCorrOutOfRangeErrorChanged(bool hasError) => throw new NotImplementedException();
		public void ChildSpecificationErrorChanged(bool hasError) => throw new NotImplementedException();
		public void ChildStaleErrorChanged(bool hasError) => throw new NotImplementedException();
		public void ChildSolverErrorChanged(bool hasError) => throw new NotImplementedException();
		#endregion

		/// <summary>
		/// Reading this triggers lazy creation through ExternalEquationSet; it is null when
		/// creation did not produce a set.
		/// </summary>
		public IReadOnlyList<string> ExternalParameterNames => ExternalEquationSet?.ParameterNames;

		/// <summary>
		/// A Fatal severity leaves the equation's warning untouched. A Warning severity refreshes
		/// SolverErrorMessage from the external set and flags the equation at eqnIndex, while any
		/// other severity clears both the message and the flag. externalEquations must already
		/// exist.
		/// </summary>
		public void UpdateEquationWarning(Severity severity, int eqnIndex)
		{
			if (severity == Severity.Fatal)
				return;

			bool hasWarning = false;
			if (severity == Severity.Warning)
			{
				GetErrorInformation();
				hasWarning = true;
			}
			else
			{
				SolverErrorMessage = string.Empty;
			}

			externalEquations[eqnIndex].SetWarning(hasWarning, SolverErrorMessage);
		}

		public IExternalDllInterface ExternalDllInterfaceInfo => type;

		/// <summary>
		/// Filled by MapParameters: maps each parameter name to its position in the external set's
		/// ParameterNames list.
		/// </summary>
		public Dictionary<string, int> ExternalParameterNameToIndex { get; private set; }

		/// <summary>
		/// Creates the set on the first read. If creation fails or is skipped, the getter returns
		/// null and a later read tries again.
		/// </summary>
		public IExternalEquationSet ExternalEquationSet
		{
			get
			{
				if (externalEquationSet == null)
				{
					CreateExternalEquationSet();
				}

				return externalEquationSet;
			}
		}

		/// <summary>
		/// Unlike ExternalEquationSet, this reads the field directly, so it does not trigger
		/// creation.
		/// </summary>
		public int VariableCount => externalEquationSet.VariableCount;
		public string[] VariableNames => throw new NotImplementedException();
		/// <summary>
		/// Holds the last fatal or warning message from the external set, or the text of an
		/// exception caught in Solve. It is cleared on a successful solve and on non-warning
		/// equation updates.
		/// </summary>
		public string SolverErrorMessage { get; private set; }

        /// <summary>
        /// Makes sure the external set, and with it the solution equations, exists before returning
        /// them.
        /// </summary>
        public ISolnEquations ExternalEquations
		{
			get
			{
				EnsureExternalEquationsAreCreated();
				return externalEquations;
			}
		}

        /// <summary>
        /// Returns the current solution equations without triggering creation, so the result may be
        /// null.
        /// </summary>
        public ISolnEquations ExistingExternalEquations => externalEquations;

        public void EnsureExternalEquationsAreCreated()
		{
			if (externalEquationSet == null)
			{
				CreateExternalEquationSet();
			}
		}

        /// <summary>
        /// Creation entry point: clears errors on any existing solution equations, then loads the
        /// set. Any exception is logged as a warning and reported through the lifetime manager as a
        /// fatal set-type error, naming the config object when a config parameter is specified. For
        /// the DLL-load exception type, its raw message is reported instead of Message.
        /// </summary>
        public void CreateExternalEquationSet()
        {
            try
            {
                externalEquations?.ClearAllErrors();
                CreateExternalEquationSetFromDll();
            }
            catch (Exception e)
            {
                LogWarning(e);

                string configObjectName = IsConfigParameterSpecified
                    ? ExternalDllLifetimeManager.GetConfigObjectName(GetConfigSimObject())
                    : string.Empty;

                string message = e is ZaldeLinDllLoadException loadException ? loadException.RawMessage : e.Message;

                ExternalDllLifetimeManager.RaiseExternalSetTypeError(ExternalDllInterfaceInfo,
                                                                        configObjectName,
                                                                        Severity.Fatal,
                                                                        message);
            }
        }

        /// <summary>
        /// Returns early, leaving externalEquationSet as it was, when the type has a template error
        /// or when a config parameter is specified but its object cannot be found. The steps after
        /// loading depend on their order: MapVariables sizes the value buffer and builds the index
        /// map that CreateSolnEquations reads, and MapParameters and the two copy steps need the
        /// new set's parameter list.
        /// </summary>
        private void CreateExternalEquationSetFromDll()
        {
            if (HasTemplateError)
                return;

            // Resets the disposed flag so that a later Dispose will dispose the newly created set.
            this.isDisposed = false;

            ISimObject configSimObject = null;
            if (IsConfigParameterSpecified)
            {
                configSimObject = GetConfigSimObject();
                if (configSimObject == null)
                {
                    return;
                }
            }

            // The lifetime manager supplies the class and then returns the set together with its
            // key. The previous externalKey is passed in, and the returned key replaces it.
            IExternalClass externalClass = ExternalDllLifetimeManager.GetExternalClass(this);

            string configObjectName = IsConfigParameterSpecified
                ? ExternalDllLifetimeManager.GetConfigObjectName(configSimObject)
                : string.Empty;

            (externalEquationSet, externalKey) = ExternalDllLifetimeManager.CreateExternalEquationSetFromDll(
                this, externalClass, externalKey, configObjectName);

            MapVariables();
            MapParameters();
            // The push comes first so that the set holds the owner's values; only afterwards are
            // its values compared back and copied to the owner where they differ.
            CopyParameterValuesToExternal();
            CopyParameterValuesFromExternal();
            CreateSolnEquations();
        }

        /// <summary>
        /// Builds one ExternalSolnEquation per external equation name, numbered from 0 in list
        /// order, and reuses an existing SolnEquations container by clearing it. The derivative
        /// cache is emptied at the end because its entries are keyed by equation index, which this
        /// rebuild may change.
        /// </summary>
        private void CreateSolnEquations()
        {
            var equationNames = ExternalEquationSet.EquationNames;
            if (equationNames == null)
                return;

            if (externalEquations == null)
            {
                externalEquations = new SolutionEngine.SolutionEngine.SolnEquations(equationNames.Count);
            }
            else
            {
                externalEquations.Clear();
            }

            // Starts at -1 so that the increment at the top of the loop numbers the first equation
            // 0.
            int eqnno = -1;
            int[] vars = null;
            foreach (var equationName in equationNames)
            {
                eqnno++;
                var eqnObj = new ExternalSolnEquation(this, equationName, eqnno);

                // The external set hands back a new incidence array for each equation.
                externalEquationSet.GetVariableIncidence(eqnno, out vars);

                // for each var, also store the id and index associated with it
                eqnObj.VarIdsAndIndexes = new List<(long varId, int)>(vars.Length);
                for (int i = 0; i < vars.Length; i++)
                {
                    // Each incidence entry is an external variable index, which the map turns into
                    // an owner (variable id, local offset) pair; an index missing from the map
                    // throws KeyNotFoundException. For example, incidence {0, 2} with map 0→(17,0)
                    // and 2→(17,1) yields (17,0) and (17,1).
                    eqnObj.VarIdsAndIndexes.Add(ExternalIndexVariableObjectIdMap[vars[i]]);
                }
                externalEquations.Add(eqnObj);
            }

            if (derivativeValuesCache != null)
            {
                derivativeValuesCache.Clear();
            }
            else
            {
                derivativeValuesCache = new Dictionary<int, EquationStatus>();
            }
        }

        /// <summary>
        /// A single lock shared by every instance, so Solve calls on any external sets run one at a
        /// time.
        /// </summary>
        private static readonly object LockSolve = new object();

        /// <summary>
        /// Static cache shared by all instances: maps each config object to the XML generated for
        /// it and the revision at which it was generated. ExternalParameters reads and writes it,
        /// and Dispose on any instance empties it completely.
        /// </summary>
        private static readonly ConcurrentDictionary<ISimObject, (string configXMl, int configRevision)> MapOfConfigObjToConfigXml =
            new ConcurrentDictionary<ISimObject, (string, int)>();

        /// <summary>
        /// Maps each external variable index to (variable object id, local index within that
        /// variable) in the owner. An entry with -1 in either part marks a name the owner could not
        /// resolve.
        /// </summary>
        public Dictionary<int, (long, int)> ExternalIndexVariableObjectIdMap { get; set; }

        /// <summary>
        /// Remaps the variables and rebuilds the solution equations only when the last mapping left
        /// an unresolved name. The flag is cleared first so that MapVariables can set it again if
        /// names still fail to resolve.
        /// </summary>
        public void ValidateMapVariables()
        {
            if (MappingVariableNeedUpdates)
            {
                MappingVariableNeedUpdates = false;
                MapVariables();
                CreateSolnEquations();
            }
        }

        /// <summary>
        /// Allocates a fresh value buffer sized to the external variable count and rebuilds the
        /// index map, with one entry per external variable in list order. MapVariables sets
        /// MappingVariableNeedUpdates but never clears it.
        /// </summary>
        private void MapVariables()
        {
            var extVarNames = externalEquationSet.VariableNames;
            if (extVarNames == null) return;

            variableValuesToExternalModel = new double[extVarNames.Count];

            if (ExternalIndexVariableObjectIdMap != null)
            {
                ExternalIndexVariableObjectIdMap.Clear();
            }
            else
            {
                ExternalIndexVariableObjectIdMap = new Dictionary<int, (long, int)>(extVarNames.Count);
            }

            for (int i = 0; i < extVarNames.Count; i++)
            {
                (long mapVarId, int localIndex) = owner.FindVariableData(extVarNames[i]);
                // Unresolved names are still recorded, keeping their -1 parts, so that every
                // external index has an entry.
                if (mapVarId == -1 || localIndex == -1)
                {
                    MappingVariableNeedUpdates = true;
                }
                ExternalIndexVariableObjectIdMap.Add(i, (mapVarId, localIndex));
            }
        }

        /// <summary>
        /// Rebuilds the parameter name-to-position map. Dictionary.Add throws ArgumentException if
        /// the external set lists the same parameter name twice.
        /// </summary>
        private void MapParameters()
        {
            var extParameterNames = externalEquationSet.ParameterNames;
            if (extParameterNames == null) return;

            if (ExternalParameterNameToIndex != null)
            {
                ExternalParameterNameToIndex.Clear();
            }
            else
            {
                ExternalParameterNameToIndex = new Dictionary<string, int>(extParameterNames.Count);
            }

            for (int i = 0; i < extParameterNames.Count; i++)
            {
                ExternalParameterNameToIndex.Add(extParameterNames[i], i);
            }
        }

        /// <summary>
        /// Pushes owner parameter values into the external set by position. A name the owner does
        /// not know directly is looked up in the type's ParameterDictionary, and the mapped name is
        /// tried instead; if neither resolves, that position keeps whatever value the set already
        /// has.
        /// </summary>
        private void CopyParameterValuesToExternal()
        {
            var extParameterNames = externalEquationSet.ParameterNames;
            if (extParameterNames == null) return;

            int pidx = 0;
            foreach (var extModelParameter in extParameterNames)
            {
                IInternalParameterInstance mainParamInstance = owner.FindParameter(extModelParameter);

                if (mainParamInstance != null)
                {
                    externalEquationSet.SetParameterValue(pidx, mainParamInstance.InstanceValue);
                }
                else if (ExternalDllInterfaceInfo.ParameterDictionary.TryGetValue(extModelParameter, out string currentParamName))
                {
                    mainParamInstance = owner.FindParameter(currentParamName);
                    if (mainParamInstance != null)
                    {
                        externalEquationSet.SetParameterValue(pidx, mainParamInstance.InstanceValue);
                    }
                }
                // pidx advances for every name, resolved or not, so positions stay aligned with
                // ParameterNames.
                ++pidx;
            }
        }

        /// <summary>
        /// Pulls values back from the set into the owner. Only names the owner resolves directly
        /// are considered, with no ParameterDictionary fallback, and UpdateInstanceValue is called
        /// only when the value differs according to Equals.
        /// </summary>
        private void CopyParameterValuesFromExternal()
        {
            var extParameterNames = externalEquationSet.ParameterNames;
            if (extParameterNames == null) return;

            int pidx = 0;
            object epv = null;
            foreach (var extModelParameter in extParameterNames)
            {
                var mainParamInstance = owner.FindParameter(extModelParameter);

                if (mainParamInstance != null)
                {
                    ExternalEquationSet.GetParameterValue(pidx, out epv);
                    if (!mainParamInstance.InstanceValue.Equals(epv))
                    {
                        mainParamInstance.UpdateInstanceValue(epv, owner.GetSimulation(), owner);
                    }
                }
                ++pidx;
            }
        }

        /// <summary>
        /// Memo read and written by Solve: once it is Failed or Solved, further Solve calls return
        /// at once until it is reset from outside.
        /// </summary>
        public SimCentral.Server.Solver.Interfaces.ClosedFormSolvedStatus AlreadySolved { get; set; }

        public string GetExternalEquationSetType() => externalEquationSet?.GetType().Name;

        /// <summary>
        /// Callback supplied from outside that returns the known and fixed variables for a block.
        /// TryInitialize calls it, and Dispose sets it to null.
        /// </summary>
        public Func<BlockId, IClosedFormSolvableEquationSet, ExternalVarInfo> GetKnownVariablesForInitialize { get; set; }

        /// <summary>
        /// Set in TryInitialize's finally block; once it is true, TryInitialize returns false
        /// without doing any work unless forced.
        /// </summary>
        public bool AlreadyInitialized { get; set; }
        
        public List<int> OrderedClosedFormVariables { get; set; }
        
        public string Id { get; }

        #region IClosedFormSolvableEquationSet

        public Dictionary<string, string> VariableMapName
        {
            get => throw new NotSupportedException("Use ExternalIndexVariableObjectIdMap");
            set => throw new NotSupportedException("Use ExternalIndexVariableObjectIdMap");
        }

        public Dictionary<string, int> ExternalVariableNameToIndex =>
            throw new NotSupportedException("Use ExternalIndexVariableObjectIdMap");

        public int[] ExternalVariableIndex { get; set; }

        /// <summary>
        /// Clearing the stored indexes lets the next CanSolve accept any known set instead of
        /// requiring the same one as before.
        /// </summary>
        public void ResetKnownAndFixedVarIndexes()
        {
            knownAndFixedVarIndexes = null;
        }

        /// <summary>
        /// Null before the first successful CanSolve and after ResetKnownAndFixedVarIndexes.
        /// </summary>
        public IReadOnlyList<int> GetKnownAndFixedVarIndexes() => knownAndFixedVarIndexes;

        public void GetVariableValues(double[] outValues)
        {
            ExternalEquationSet.GetAllVariableValues(outValues);
        }

        public void GetVariableLimits(int index, out double? min, out double? max)
        {
            externalEquationSet.GetVariableLimits(index, out min, out max);
        }

        /// <summary>
        /// The name-keyed overload is not supported; callers use the overload keyed by object id
        /// below.
        /// </summary>
        public bool CanSolve(IReadOnlyList<int> knownVariables,
                            IReadOnlyDictionary<string, int> variableNameToGlobalIndexMap,
                            IReadOnlyList<VariableStatus> allVariableStatus)
        {
            throw new NotSupportedException("use the other variant for Perf NewCode");
        }

        /// <summary>
        /// Refuses while the variable mapping is incomplete. Otherwise it translates the known
        /// global indices to external indices and asks the external set. If the set can solve but a
        /// previous successful call stored a different set of indexes (compared ignoring order), it
        /// logs and refuses rather than overwrite them; otherwise it stores the new set for Solve
        /// to use.
        /// </summary>
        public bool CanSolve(IReadOnlyList<int> knownVariables,
                            IReadOnlyDictionary<long, int> variableObjectIdToGlobalIndexMap,
                            IReadOnlyList<VariableStatus> allVariableStatus)
        {
            if (MappingVariableNeedUpdates)
            {
                return false;
            }

            var possibleKnownAndFixed = GetKnownAndFixedVariables(knownVariables,
                variableObjectIdToGlobalIndexMap, allVariableStatus);

            if (externalEquationSet.CanSolve(possibleKnownAndFixed))
            {
                if (knownAndFixedVarIndexes != null &&
                    !Ixvoto.Utilities.CollectionUtilities.HasSameItemsAnyOrder(knownAndFixedVarIndexes, possibleKnownAndFixed))
                {
                    WriteLine(Ixvoto.Utilities.StringUtilities.FormatWith("{0} UNUSUAL: CanSolve({1}) wants to change this.knownAndFixedVarIndexes:",
                        Id, string.Join(", ", knownVariables)));
                    return false;
                }
                knownAndFixedVarIndexes = possibleKnownAndFixed;
				return true;
            }

            return false;
        }

        /// <summary>
        /// For each mapped external variable, the global index is the owner variable's global start
        /// plus its local index. The external index is collected when that global slot is
        /// equation-fixed or listed in knownVariables. Example: with map 3→(42,2) and variable 42
        /// starting at global 100, slot 102 is tested, and 3 is added if it is fixed or known. A
        /// variable id absent from the global map throws KeyNotFoundException; CanSolve checks
        /// MappingVariableNeedUpdates before calling this.
        /// </summary>
        private int[] GetKnownAndFixedVariables(IReadOnlyList<int> knownVariables,
            IReadOnlyDictionary<long, int> variableObjectIdToGlobalIndexMap,
            IReadOnlyList<VariableStatus> allVariableStatus)
        {
            var knownAndFixed = new HashSet<int>();

            foreach (var kvp in ExternalIndexVariableObjectIdMap)
            {
                if (!variableObjectIdToGlobalIndexMap.TryGetValue(kvp.Value.Item1, out int globalIdx))
                    throw new KeyNotFoundException("An expected variable is not found in the flattened model");

                globalIdx += kvp.Value.Item2;

                if (allVariableStatus[globalIdx] ==
                    VariableStatus.EquationFixed || knownVariables.Contains(globalIdx))
                {
                    var externalModelIdx = kvp.Key;
                    knownAndFixed.Add(externalModelIdx);
                }
            }

            return knownAndFixed.ToArray();
        }

        public void SetFixedVariables(IReadOnlyDictionary<string, int> variableNameToGlobalIndexMap,
            IReadOnlyList<VariableStatus> allVariableStatus)
        {
            throw new NotSupportedException("use the other variant for Perf NewCode");
        }

        /// <summary>
        /// Tells the external set which of its variables are equation-fixed; nothing is sent when
        /// there are none.
        /// </summary>
        public void SetFixedVariables(IReadOnlyDictionary<long, int> variableIdToGlobalIndexMap,
            IReadOnlyList<VariableStatus> allVariableStatus)
        {
            var fixedVariables = GetFixedVariables(variableIdToGlobalIndexMap, allVariableStatus);
            if (fixedVariables.Length != 0)
            {
                ExternalEquationSet.SetKnownVariables(fixedVariables);
            }
        }

        /// <summary>
        /// Uses the same global-index arithmetic as GetKnownAndFixedVariables but tests only for
        /// EquationFixed. The loop stops at the first unresolved entry and returns what it has
        /// collected so far, and a variable id missing from the map throws from the indexer.
        /// </summary>
        private int[] GetFixedVariables(IReadOnlyDictionary<long, int> variableIdToGlobalIndexMap,
            IReadOnlyList<VariableStatus> allVariableStatus)
        {
            var fixedVariables = new List<int>();
            foreach (var kvp in ExternalIndexVariableObjectIdMap)
            {
                (long varId, int localIdx) = kvp.Value;
                if (varId == -1 || localIdx == -1) return fixedVariables.ToArray();

                var shiftedIdx = variableIdToGlobalIndexMap[varId] + localIdx;
                if (allVariableStatus[shiftedIdx] == VariableStatus.EquationFixed)
                {
                    fixedVariables.Add(kvp.Key);
                }
            }
            return fixedVariables.ToArray();
        }

        /// <summary>
        /// Copies the values at the given global indices, in order, into the reusable buffer built
        /// by MapVariables, so position i of variableIndices must correspond to external variable
        /// i. If variableIndices is longer than the buffer, the copy throws
        /// IndexOutOfRangeException; if it is shorter, the remaining positions keep their earlier
        /// values.
        /// </summary>
        public bool SetValues(double[] allVariables, IReadOnlyList<int> variableIndices)
        {
            var sendCount = variableIndices.Count;
            for (int i = 0; i < sendCount; i++)
            {
                variableValuesToExternalModel[i] = allVariables[variableIndices[i]];
            }

            var setStatus = ExternalEquationSet.SetAllVariableValues(variableValuesToExternalModel);

            if (setStatus == Severity.Success)
            {
                return true;
            }

            // not equal to success, we need to get the error information.
            return GetErrorInfoAndSetSolvedStatus();
        }

        /// <summary>
        /// A fatal result marks the solution equations with an equation error and returns false.
        /// Any other result records no error but still passes on the current message, so warnings
        /// are reported without failing the call.
        /// </summary>
        private bool GetErrorInfoAndSetSolvedStatus()
        {
            var severity = GetErrorInformation();

            if (severity == Severity.Fatal)
            {
               ExternalEquations.SetSolvedStatus(SimCentral.Server.Solver.Interfaces.ErrorType.Equation, SolverErrorMessage);
                return false;
            }

            ExternalEquations.SetSolvedStatus(SimCentral.Server.Solver.Interfaces.ErrorType.None, SolverErrorMessage);
            return true;
        }

        /// <summary>
        /// Only fatal and warning results overwrite SolverErrorMessage; other severities leave the
        /// previous message in place.
        /// </summary>
        private Severity GetErrorInformation()
        {
            var severity = ExternalEquationSet.GetErrorInformation(out string userMsg);
            if (severity == Severity.Fatal || severity == Severity.Warning)
            {
                SolverErrorMessage = userMsg;
            }

            return severity;
        }

        /// <summary>
        /// Holds a derivative buffer and the last severity for each equation, so repeated calls for
        /// the same equation reuse one array. It is emptied whenever the solution equations are
        /// rebuilt.
        /// </summary>
        private Dictionary<int, EquationStatus> derivativeValuesCache;

        /// <summary>
        /// The first call for an equation allocates a buffer of length derivativeLength. Later
        /// calls reuse that buffer and ignore derivativeLength, so a different length on a later
        /// call still gets the array sized the first time. The returned array is the cached one, so
        /// its contents change on the next call for that equation. derivativeValuesCache must
        /// already exist, which CreateSolnEquations ensures.
        /// </summary>
        public Severity GetEquationDerivatives(int equationIdx, int derivativeLength, out double[] derivatives)
        {
            if (!derivativeValuesCache.TryGetValue(equationIdx, out var derivativeStatus))
            {
                derivativeStatus = new EquationStatus
                {
                    Derivatives = new double[derivativeLength],
                };
            }

            // The external set writes the derivatives into the cached array in place.
            derivativeStatus.Severity = ExternalEquationSet.GetEquationDerivatives(equationIdx, derivativeStatus.Derivatives);
            derivativeValuesCache[equationIdx] = derivativeStatus;
            derivatives = derivativeStatus.Derivatives;
            return derivativeStatus.Severity;
        }

        /// <summary>
        /// Mutable holder, so the cached entry's buffer and severity are updated in place.
        /// </summary>
        private class EquationStatus
        {
            public Severity Severity;
            public double[] Derivatives;
        }

        /// <summary>
        /// Holds the static lock for the whole call, so only one external set solves at a time
        /// across all instances. A stored Failed or Solved status returns at once; otherwise the
        /// set is solved with the indexes stored by CanSolve, and any result other than Fatal
        /// counts as success. An exception records its message and returns false without changing
        /// AlreadySolved, so a later call tries again.
        /// </summary>
        public bool Solve()
        {
            var success = false;
            lock (LockSolve)
            {
                switch (AlreadySolved)
                {
                    case ClosedFormSolvedStatus.Failed:
                        return false;
                    case ClosedFormSolvedStatus.Solved:
                        return true;
                }

                try
                {
                    success = ExternalEquationSet.Solve(knownAndFixedVarIndexes) != Severity.Fatal;
                }
                catch (Exception e)
                {
                    SolverErrorMessage = Ixvoto.Utilities.StringUtilities.FormatWith("Error: Exception while trying to solve External Equations. Message: {0}", e.Message);
                    return false;
                }

                if (success)
                {
                    SolverErrorMessage = string.Empty;
                    AlreadySolved = ClosedFormSolvedStatus.Solved;
                }
                else
                {
                    AlreadySolved = ClosedFormSolvedStatus.Failed;
                }
            }

            return success;
        }

        public string GetVariableFlattenName(string variableName)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns (-1, -1) for an index with no map entry, the same shape MapVariables stores for
        /// unresolved names.
        /// </summary>
        public (long VariableId, int VariableIndex) GetVariableObjectId(int index)
        {
            if (ExternalIndexVariableObjectIdMap.TryGetValue(index, out var tuple))
            {
                return tuple;
            }
            return (-1, -1);
        }

        /// <summary>
        /// Returns false without doing any work when already initialized, unless forced. It
        /// initializes only when the external set asks for it or the caller forces it, using the
        /// known variables returned by the callback, and returns true unless the result is fatal.
        /// When initialization was not needed, or an exception was caught, it returns false with an
        /// ExternalVarInfo whose contents are null.
        /// </summary>
        public bool TryInitialize(BlockId blockId, out ExternalVarInfo externalVarInfoResult, bool forceInitialize = false)
        {
            if(AlreadyInitialized && !forceInitialize)
            {
                externalVarInfoResult = default;
                return false;
            }

            var severity = Severity.Success;
            var sw = Stopwatch.StartNew();
            try
            {
                if (ExternalEquationSet.NeedsInitialization() || forceInitialize)
                {
                    externalVarInfoResult = GetKnownVariablesForInitialize(blockId, this);
                    var knownVarsLocalIdx = externalVarInfoResult.KnownAndFixedVarsLocalIndex.ToArray();
                    Cnts[9]++;
                    severity = this.ExternalEquationSet.Initialize(knownVarsLocalIdx);
                    return severity != Severity.Fatal;
                }
            }
            catch (Exception ex)
            {
                severity = Severity.Fatal;
                WriteLine(Ixvoto.Utilities.StringUtilities.FormatWith("Initialize failed for block {0}.  Message is: {1}",
                    Name, ex.Message));
            }
            finally
            {
                sw.Stop();
                // Every outcome except a Warning result marks the block initialized, including the
                // case where nothing was needed and an exception that set severity to Fatal. So
                // only a warning leaves initialization to be retried.
                AlreadyInitialized = severity != Severity.Warning;
            }

            externalVarInfoResult = new ExternalVarInfo(null, null);
            return false;
        }

        /// <summary>
        /// Builds a comma-separated report comparing each external variable's current value with
        /// the value last sent by SetValues. A threshold of zero (within 1e-16) disables the
        /// report. A positive threshold sets the lower limit to 0, so any change is reported, while
        /// a negative threshold uses its magnitude as the minimum total absolute change; any NaN
        /// forces the report. Example: threshold -0.5 with changes of 0.2 and 0.1 gives a total of
        /// 0.3, which is below 0.5, so an empty string is returned.
        /// </summary>
        public string InitializationReport(IList<int> knownAndFixed, double thresholdToShow)
        {
            if (Math.Abs(thresholdToShow) < 1e-16)
            {
                return string.Empty;
            }

            var lowerLimitTotalChange = thresholdToShow > 0 ? 0 : Math.Abs(thresholdToShow);
            var totalChange = 0.0;

            // variableValuesToExternalModel, sized by MapVariables from the same set's variable
            // names, is read at the same indices as this buffer.
            double[] curVars = new double[VariableCount];

            this.GetVariableValues(curVars);

            bool anyNaNs = false;
            var modelFullName = owner.GetSubmodelFullName();

            for (int i = 0; i < ExternalEquationSet.VariableCount; i++)
            {
                var curVal = curVars[i];
                if (double.IsNaN(curVal))
                {
                    anyNaNs = true;
                }

                var original = variableValuesToExternalModel[i];
                totalChange += Math.Abs(curVal - original);
            }

            if ((totalChange < lowerLimitTotalChange) && !anyNaNs)
            {
                return string.Empty;
            }

            var sb = new StringBuilder();

            sb.AppendLine(CultureInfo.InvariantCulture, string.Format("Initialization of EES {0} " +
                                                                       "with {1} known values.  ||Change|| = {2:G4}", modelFullName, knownAndFixed.Count, totalChange));

            sb.AppendLine(Ixvoto.Utilities.StringUtilities.FormatWith("{0},{1},{2},{3},{4},{5}",
                                string.Empty, "Name", "Before", "After", "|delta|", "Known"));

            for (int ndx = 0; ndx < ExternalEquationSet.VariableCount; ndx++)
            {
                var currentInExternalModel = curVars[ndx];
                var previousInMainModel = variableValuesToExternalModel[ndx];

                // Known is decided by external index, matching the indexes collected by CanSolve.
                var wasKnown = knownAndFixed.Contains(ndx) ? "Known" : string.Empty;

                sb.AppendLine(Ixvoto.Utilities.StringUtilities.FormatWith("{0},{1},{2},{3},{4},{5}",
                    ndx, ExternalEquationSet.VariableNames[ndx], previousInMainModel, currentInExternalModel,
                    Math.Abs(currentInExternalModel - previousInMainModel), wasKnown));
            }

            return sb.ToString();
        }

        /// <summary>
        /// Set by CanSolve, passed to the external set by Solve, and read by
        /// GetKnownAndFixedVarIndexes.
        /// </summary>
        private int[] knownAndFixedVarIndexes;
        /// <summary>
        /// Values last sent to the external set, indexed by external variable; they also form the
        /// Before column of InitializationReport.
        /// </summary>
        private double[] variableValuesToExternalModel;


        #endregion IClosedFormSolvableEquationSet

        public void UpdateErrorInformation()
        {
            GetErrorInformation();
        }

        /// <summary>
        /// Uses the field directly, so the set must already have been created.
        /// </summary>
        public Severity SetParameterValue(int parameterNumber, object value)
        {
            return externalEquationSet.SetParameterValue(parameterNumber, value);
        }

        /// <summary>
        /// Disposes the set and drops the solution equations, but externalEquationSet itself stays
        /// referenced.
        /// </summary>
        private void NotifyExternalClear()
        {
            Dispose(true);
            externalEquations?.ClearAllErrors();
            externalEquations = null;
        }

        /// <summary>
        /// Also forgets the set, so the next ExternalEquationSet read recreates both it and the
        /// solution equations.
        /// </summary>
        public void NotifyExternal()
        {
            NotifyExternalClear();
            externalEquationSet = null; 
        }
        
        /// <summary>
        /// Recreates the set immediately only if one had been created, because NotifyExternalClear
        /// keeps the reference. CreateExternalEquationSetFromDll clears the disposed flag set by
        /// the clear step.
        /// </summary>
        public void NotifyExternalWithCreateExternalEquationSet()
        {
            NotifyExternalClear();
            if (externalEquationSet != null)
            {
                CreateExternalEquationSet();
            }
        }

        public IExternalEquationSetContainer ExternalEquationSetContainer => this;

        public bool Error => type.Error;

        public string DllName { get => type.DllName; set => throw new NotImplementedException(); }

        public string ClassName { get => type.ClassName; set => throw new NotImplementedException(); }

        public string Parameters { get => type.Parameters; set => throw new NotImplementedException(); }

        public Dictionary<string, string> ParameterDictionary => type.ParameterDictionary;

        public string ToolTip => type.ToolTip;

        public int ListenerCount => throw new NotImplementedException();

        public string Config => type.Config;
        public ISimObject ConfigSimObject { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public bool CanNotifyThermo { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }

        public string ErrorHistory => string.Empty;

        public DuplicatesContainer DuplicateParameters => type.DuplicateParameters;

        public bool ExternalParametersDirty { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }

        /// <summary>
        /// Decides whether GetConfigSimObject looks anything up and whether creation requires a
        /// config object.
        /// </summary>
        public bool IsConfigParameterSpecified => type.IsConfigParameterSpecified;

        public void SetTooltip(string message) => throw new NotImplementedException();
		public void SetError(bool status) => throw new NotImplementedException();
		public void Validate() => throw new NotImplementedException();
		public string[] ThermoParameters() => throw new NotImplementedException();

		/// <summary>
		/// Builds the name=value strings handed to the external set: one for each
		/// ParameterDictionary entry (keys matched without regard to case) plus a config entry,
		/// followed by one for each duplicate value. Config XML is taken from the static cache when
		/// it was cached at a revision no older than the object's current one; otherwise it is
		/// regenerated by visiting the object, and the cache is updated after the array is built.
		/// The array is sized from KeyValueCache.Count, while the duplicate values are written from
		/// Duplicates.
		/// </summary>
		public string[] ExternalParameters()
		{
			Dictionary<string, string> expandedDictionary = new Dictionary<string, string>(ParameterDictionary, StringComparer.OrdinalIgnoreCase);
			var configSimObject = GetConfigSimObject();

			string configXml = string.Empty;
			bool xmlIsRecent = false;

			if (configSimObject != null)
			{
				// and only regenerate the XmlElement, if the Revision is changed, so we keep caching
				if (MapOfConfigObjToConfigXml.TryGetValue(configSimObject, out var tuple))
				{
					if (tuple.configRevision >= configSimObject.Revision)
					{
						configXml = tuple.configXMl; // assume we cached it successfully at this revision
					}
				}

				if (string.IsNullOrEmpty(configXml)) // was not cached OR cached under old version
				{
					var visitor = new AssembleXmlMsgVisitor("http://ZaldeLin.Com/NextGenSim/Schema2.0.0")
					{
						FilterComponentsWithIncludedTrue = true,
					};
					configSimObject.Accept(visitor);
					var xmlEIconfig = visitor.element;
					configXml = xmlEIconfig.ToString();
					xmlIsRecent = true;
				}

				// Adds or replaces the config entry; because the dictionary ignores case, an
				// existing key that differs only in case is overwritten.
				expandedDictionary["config"] = configXml;
			}

			var countExtraParameters = DuplicateParameters?.KeyValueCache.Count ?? 0;
			var externalParameters = new string[expandedDictionary.Count + countExtraParameters];
			
			StringifyParameterValuesDictionary(expandedDictionary, externalParameters);
			if (countExtraParameters > 0)
				StringifyDuplicateParameterValuesDictionary(DuplicateParameters.Duplicates, externalParameters, expandedDictionary.Count);
			
			if (xmlIsRecent)
			{ // cache it for this revision
				MapOfConfigObjToConfigXml.AddOrUpdate(configSimObject, (configXml, configSimObject.Revision), 
					(_, tuple) => (configXml, configSimObject.Revision)); // always update it
			}

			return externalParameters;
		}

		public void AttachEvent(EventHandler dllInfoChanged) => throw new NotImplementedException();
		public void DetachEvent(EventHandler dllInfoChanged) => throw new NotImplementedException();
        public void SetNeedsSolveAnalyzeForTopObject(bool solveRequired, bool analyzeRequired, bool validateFlowsheetEquationsRequired) => throw new NotImplementedException();
        public void AddErrorMessage(string message) => throw new NotImplementedException();
        public bool StopIntegratingTopObject() => throw new NotImplementedException();
        public List<ISimObject> GetChildrenByName(string childName) => throw new NotImplementedException();
        public ISimObject GetChildBySubmodelName(string childName) => throw new NotImplementedException();
        public void ProcessNameChange(string oldName) => throw new NotImplementedException();
        public T GetDescendent<T>(string path) where T : class, ISimObject => throw new NotImplementedException();

		/// <summary>
		/// Resolves the config object named by the type's Config parameter on the owner. A
		/// fluid-type parameter yields its fluid type, and a string parameter is read as a relative
		/// path to a curve type found through the owner's simulation. Any other data type, a
		/// missing parameter, or no config parameter gives null.
		/// </summary>
		internal ISimObject GetConfigSimObject()
		{
			ISimObject configObject = null;
			if (IsConfigParameterSpecified)
			{
				var configParameterName = Config;
				var levelUpInstance = owner.FindParameter(configParameterName);

				switch (levelUpInstance?.LmParameterDataType)
				{
					case LmParameterDataType.FluidType:
						configObject = ((FluidTypeParameter) levelUpInstance).FluidType;
						break;
					case LmParameterDataType.String:
					{
						// The parameter instance's owner is cast to ModelKernel to reach the
						// simulation; an owner of any other type throws InvalidCastException.
						var sim = ((ModelKernel) ((IParameterInstance) levelUpInstance).Owner).GetSimulation();
						configObject =
							SimCentral.Server.LibraryManagement.Shared.SimObjectHelperMethods.FindLibrarySimObjectTypeFromRelativePath<ICurveType>(levelUpInstance,
								((IParameterInstance) levelUpInstance).InstanceValue as string, sim);
						break;
					}
				}
			}

			return configObject;
		}


		#region StringifyParameterValues Methods

        /// <summary>
        /// Writes entries from index 0 in dictionary enumeration order; the duplicate entries then
        /// start at the dictionary count.
        /// </summary>
        private void StringifyParameterValuesDictionary(Dictionary<string, string> expandedDictionary, string[] externalParameters)
		{
			var accumulatedStringWithName = 0;
			foreach (var paramEntry in expandedDictionary)
			{
				var pName = paramEntry.Key;
				var pValue = paramEntry.Value;
				StringifyParameterValuesDictionary(pValue, pName, externalParameters, accumulatedStringWithName++);
			}
		}

		/// <summary>
		/// Each duplicate name gets one slot per value, in list order, continuing from startIndex.
		/// </summary>
		private void StringifyDuplicateParameterValuesDictionary(Dictionary<string, List<string>> duplicateParametersDictionary, 
			string[] externalParameters, int startIndex)
		{
			var accumulatedStringWithName = startIndex;
			foreach (var dupEntry in duplicateParametersDictionary)
			{
				var pDupName = dupEntry.Key;
				var pDupValues = dupEntry.Value;
				foreach (var pValue in pDupValues)
				{
					StringifyParameterValuesDictionary(pValue, pDupName, externalParameters, accumulatedStringWithName++);
				}
			}
		}

		/// <summary>
		/// Resolves the value string in order: first as an owner parameter name (giving its
		/// instance value), then as a condition name (giving its value), and otherwise as a literal
		/// with surrounding double quotes trimmed. For example, a literal written in double quotes
		/// with no match is passed without them.
		/// </summary>
		private void StringifyParameterValuesDictionary(string value, string name, 
			string[] externalParameters, int index)
		{
			var mainParam = owner.FindParameter(value);
			if (mainParam != null)
			{
				var pValue = mainParam.InstanceValue.ToString();
				externalParameters[index] = name + "=" + pValue;
			}
			else
			{
				var conditionInstance = owner.FindConditionInstance(value);
				if (conditionInstance != null)
				{
					var pValue = conditionInstance.Value.ToString();
					externalParameters[index] = name + "=" + pValue;
				}
				else
				{
					externalParameters[index] = name + "=" + value.Trim('\"');
				}
			}
		}
		#endregion

		#region Implementation of IDisposable

		/// <summary>
		/// Suppresses finalization after the explicit dispose.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Runs once until CreateExternalEquationSetFromDll resets isDisposed. Both the disposing
		/// and finalizer paths dispose the external set and drop the initialization callback. It
		/// also empties the static config-XML cache, which every instance shares.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (isDisposed)
			{
				return;
			}
			externalEquationSet?.Dispose();
			GetKnownVariablesForInitialize = null;
			isDisposed = true;
			MapOfConfigObjToConfigXml.Clear();
		}

		private bool isDisposed;

		#endregion Implementation of IDisposable
		/// <summary>
		/// Reference comparison against the stored type.
		/// </summary>
		public bool IsAlreadyInstantiated(ISimObject externalDllType)
		{
			return type == externalDllType;
		}

		/// <summary>
		/// Key returned by the lifetime manager for the loaded set; it is passed back on reload and
		/// used by PreDelete to release the set type.
		/// </summary>
		private SimCentral.Server.LibraryManagement.Interfaces.ExternalEqnSetTypeKey externalKey;
		/// <summary>Variable to hold the external equation set object</summary>
		private IExternalEquationSet externalEquationSet;
		/// <summary>
		/// Created by CreateSolnEquations and set to null by NotifyExternalClear.
		/// </summary>
		private SolutionEngine.SolutionEngine.SolnEquations externalEquations;
	}
}
