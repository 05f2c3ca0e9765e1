/*
 * These are lookup members of the simulation, and most of them resolve objects through the shared
 * PrimaryKeyDictionary, either by numeric handle or by dotted name. Library model and port types
 * are found by splitting a template path into a library name and a model name. Unlicensed models
 * are detected by parsing tab-separated entries in the main flowsheet's MissingModelTypes. A
 * variable-id map is rebuilt from the model kernels on each read. Name-based child lookup is tried
 * in order against the main flowsheet, then the snapshots, then the simulation's own library, then
 * the base class.
 */
using Ixvoto.Utilities.DependencyContainer;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.LibraryManagement.Engineering;
using SimCentral.Server.LibraryManagement.Engineering.Models;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.LibraryManagement.Managers;
using SimCentral.Server.Repository.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Engineering.Parameters;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.Solver.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using IExternal = SimCentral.Server.SimulationBuilding.Interfaces.IExternal;

namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations
{
    public partial class Simulation : SimObject, ISimulationProperties, ISystemModeParameter, ISimulation, ISimulationInternal, ISimObject, IDataExtension, IDisposable, ISimulationSlate, ISimulationScenario
    {
        /// <summary>
        /// A fixed set of three snapshot names, compared case-sensitively by the set's default
        /// string comparer.
        /// </summary>
        private static readonly HashSet<string> AutoSnapshotNames = new HashSet<string>()
        {
            "Auto Pro",
            "Auto FF",
            "Auto Dyn"
        };

        (ILmEquation, IEnumerable<ModelBase>) GetTargetEquationTypeAndModelInstances(UnitOfWorkMsg unitOfWork, string itemName)
        {
            // With no library model for the unit of work, both parts of the result are null.
            LmModelBase mainFlowsheetModel = LibManager.GetLibraryModel(unitOfWork);

            if (mainFlowsheetModel == null)
                return (null, null);

            // The return value is not checked, so equationType is whatever the call leaves in it
            // when the name is not found.
            mainFlowsheetModel.TryGetEquation(itemName, out var equationType);

            // A null list means the model type has no entry in the simulation, while an empty list
            // means it has an entry but no qualifying instances.
            List<ModelBase> modelInstancesOfTargetEquationType = null;
            // ModelTypesInSimulation is keyed by the library model's ObjectId, and each value
            // holds the object ids of its instances.
            if (ModelTypesInSimulation.TryGetValue(mainFlowsheetModel.ObjectId, out var modelTypesInSimulation))
            {
                modelInstancesOfTargetEquationType = new List<ModelBase>();
                foreach (var objectId in modelTypesInSimulation)
                {
                    // A handle that is not in the dictionary yields null, and null fails the
                    // pattern test below, so it is skipped.
                    PrimaryKeyDictionary.TryGetValueFromHandle(objectId, out var modelInstance);

                    // Container models are left out, so only leaf model instances are returned.
                    if (modelInstance is ModelBase modelBaseInstance && !modelBaseInstance.IsContainer())
                    {
                        modelInstancesOfTargetEquationType.Add(modelBaseInstance);
                    }
                }
            }

            return (equationType, modelInstancesOfTargetEquationType);
        }

        public bool ContainsObjectId (long objectId)
        {
            return PrimaryKeyDictionary.ContainsHandle(objectId);
        }

        public bool TryGetValueFromHandle(long objectId, out ISimObject simObject)
        {
            return PrimaryKeyDictionary.TryGetValueFromHandle(objectId, out simObject);
        }

        public bool HasUnlicensedModel
        {
            get
            {
                // Only entries that start with "Unlicensed" followed by a tab count here, and that
                // prefix is compared ignoring case.
                return ((IModelBase)MainFlowsheet).MissingModelTypes.Any(v => v.StartsWith("Unlicensed\t", System.StringComparison.OrdinalIgnoreCase));
            }
        }
        /// <summary>
        /// The regex is case-sensitive and unanchored, so it can match anywhere in an entry.
        /// Entries lacking a second tab fail the match and are dropped. Because the first group is
        /// greedy, "Unlicensed\ta\tb\tc" gives Path "a\tb" and Ppt "c". A match that runs longer
        /// than one second throws a timeout exception.
        /// </summary>
        public static System.Collections.Generic.IReadOnlyList<(string Path, string Ppt)> GetUnlicensedChildren(IModelBase parent)
        {
            return parent.MissingModelTypes
                .Select(v => System.Text.RegularExpressions.Regex.Match(v, @"Unlicensed\t(.*)\t(.*)",
                RegexOptions.None, System.TimeSpan.FromSeconds(1D)))
                .Where(m => m.Success)
                .Select(v => v.Groups)
                .Select(v => (v[1].Value, v[2].Value)).ToList();
        }

        /// <summary>
        /// Built on each call from the model kernels in PrimaryKeyDictionary.
        /// </summary>
        public Dictionary<long, (ISimObject, int)> PrimaryKeyVariableDictionary
        {
            get
            {
                // Each variable's id to its model kernel and index, from the kernels the key dictionary holds.
                var variables = new Dictionary<long, (ISimObject, int)>();
                // Each variable id maps to its owning kernel and its position in that kernel's
                // variable list. If two kernels list the same id, the later kernel overwrites the
                // earlier one. The cost grows with the total number of variables on every read.
                foreach (NewCode.ModelKernel kernel in PrimaryKeyDictionary.GetAllObjectOfType<NewCode.ModelKernel>())
                    for (int i = 0; i < kernel.Variables.Count; i++)
                        variables[kernel.Variables.A[i].ObjectId] = (kernel, i);
                return variables;
            }
        }

        public ILmModelBase FindModelType(string templatePath)
        {
            if (templatePath == null)
                return null;

            // Both '.' and ':' split the path. For example, "Sim:Sim 1.Models.Pump" gives ["Sim",
            // "Sim 1", "Models", "Pump"], so the model name is at index 3.
            var templatePaths = templatePath.Split('.', ':');
            Library library;
            string model;

            if (templatePaths[0] == "Sim")
            {
                // A "Sim" path refers to the simulation's own library, which is taken as the first
                // entry in Libraries.
                library = Libraries.First();
                model = templatePaths[3];
            }
            else
            {
                // For any other prefix, the second segment names the library and the third names
                // the model, so "X:Lib1.Pump" fetches library "Lib1" and model "Pump".
                library = LibManager.FetchLibrary(templatePaths[1]);
                model = templatePaths[2];
            }

            if (library == null)
                return null;

            library.TryGetChildByName(model, out var libraryChild);
            // The check compares the runtime type's simple name. A port type is returned as it is;
            // anything else is cast to ModelType, which gives null when the child is not a model
            // type or was not found.
            if (libraryChild != null && "PortType".Equals(libraryChild.GetType().Name))
            {
                return libraryChild as PortType;
            }

            return libraryChild as ModelType;
        }

        public IAnalyzable Flatten(ModelBase model)
        {
            throw new System.NotImplementedException();
        }

        public IList<IEquation> CheckFlowsheetEquations(bool checkValidEquations = false)
        {
            throw new System.NotImplementedException();
        }

        public void UpdateParametersDisplayUnit(IList<Parameter> parameters)
        {
            throw new System.NotImplementedException();
        }

        /// <summary>Puts the simulation back to its default snapshot, when it has one.</summary>
        public void ApplyDefaultSnapshot()
        {
            // When no snapshot has the persistence name, FindSnapshot's null result makes the
            // revert a no-op.
            Snapshots.Snapshot snapshot = this.FindSnapshot(this.PersistenceSnapshotName);
            snapshot?.RevertSnapshot(true, true, true);
        }

        public object MainSimSync { get; }

        public void NotifyClient(ItemMsg itemMsg)
        {
            // The item is wrapped in a unit-of-work message and sent to the clients of this
            // simulation.
            this.SimManager.Communication.NotifyClients(this, SimulationExtensionHelper.CreateUnitOfWorkMsg(itemMsg));
        }

        public bool TryGetVariableOrParameterByName(string varParamName, out ISimObject simObject)
        {
            // The name is walked from the simulation down (e.g. "Sim 1.Main.V1.DP"), or from the main flowsheet, as references
            // (a trend's series, a tag mapping, a variable reference) name their variable ("V1.DP"); only a variable or a parameter counts.
            if ((PrimaryKeyDictionary.TryGetValueFromName(new NameKey(varParamName), out simObject)
                 || PrimaryKeyDictionary.TryGetValueFromName(new NameKey(Name + "." + MainIFlowsheet?.Name + "." + varParamName), out simObject))
                && (simObject is IVariableInstance || simObject is IParameterInstance))
                return true;
            // The out value is cleared so that an object found by name but of another kind is not
            // handed back.
            simObject = null;
            return false;
        }

        /// <summary>
        /// The clients are given again the variables that the modes' specification sets hold (their
        /// specification goes with the mode): each one's revision moves on, so the browse sends it anew.
        /// </summary>
        public Task RefreshForSimModeChange()
        {
            // The refresh runs synchronously, and an already completed task is returned.
            this.GetSpecSetManager().RefreshVariablesOnModeChange();
            return Task.CompletedTask;
        }

        public object AnalyzeSolveLock { get; }

        public Dictionary<long, IParameterInstance> PrimaryKeyParameterDictionary => throw new System.NotImplementedException("Use PrimaryKeyDictionary");

        public Dictionary<long, IEquation> PrimaryKeyEquationDictionary => throw new System.NotImplementedException("Use PrimaryKeyDictionary");

        public Dictionary<long, IExternal> PrimaryKeyExternalDictionary => throw new System.NotImplementedException("Use PrimaryKeyDictionary");
        public bool HasUserInvokedChangeParameter
        {
            get => throw new System.NotImplementedException();
            set => throw new System.NotImplementedException();
        }

        public (IFluidType fluidType, bool isType) NewFluidTypeBeingApplied
        {
            get => throw new System.NotImplementedException();
            set => throw new System.NotImplementedException();
        }

        public IParameterInstance ParameterThatIsBeingChangedByUser
        {
            get => throw new System.NotImplementedException();
            set => throw new System.NotImplementedException();
        }

        public string DynamicStepSizeReductionInProgressMsg => throw new System.NotImplementedException();

        public bool TryGetChild(NameKey nameKey, out ISimObject simObject)
        {
            return PrimaryKeyDictionary.TryGetValueFromName(nameKey, out simObject);
        }

        public bool UpdateMissingTypes()
        {
            throw new System.NotImplementedException();
        }

        public void UpdateFlattenedModelForVariableChange(IVariableInstance resolvedVariable, IAnalyzable flattenedModel, string propertyName, string arrayIndexName = null)
        {           
        }

        void ISimulationInternal.SetNeedsSolveAnalyzeForTopObject(bool analyzeRequired, bool solveRequired, bool validateFlowsheetEquationsRequired)
        {
            // The explicit interface member exposes the base class's protected-level behavior
            // through ISimulationInternal.
            base.SetNeedsSolveAnalyzeForTopObject(analyzeRequired, solveRequired, validateFlowsheetEquationsRequired);
        }

        internal static void GetCancelSolveWaitSettings(out int maxIterations, out int waitPerIterationMs)
        {
            // The defaults give 60 waits of 1000 ms each, 60 seconds in total.
            maxIterations = 60;
            waitPerIterationMs = 1000;
            //use configuration for max wait time and update the iterations and wait time per iteration
            string timeoutSetting;
            timeoutSetting = System.Configuration.ConfigurationManager.AppSettings.Get("CancelSolve_Timeout");
            if (!string.IsNullOrEmpty(timeoutSetting))
            {
                // int.Parse throws on a non-numeric setting. The iteration count stays at 60 and the
                // wait per iteration is derived from the millisecond figure: 30000 gives 60
                // iterations of 500 ms, and 60000 gives 60 iterations of 1000 ms.
                int timeoutMs = int.Parse(timeoutSetting, System.Globalization.CultureInfo.InvariantCulture);
                // Integer division truncates: a setting of 1000 gives 16 ms per iteration, and any
                // value below 60 gives 0 ms.
                waitPerIterationMs = timeoutMs / 60;
            }
        }

        /// <summary>The simulation hands out its main flowsheet by name: the first step of a key's walk (Sim:&lt;simulation&gt;.Main.&lt;model&gt;); and its snapshots (Sim:&lt;simulation&gt;.&lt;snapshot&gt;, as a snapshot's change names it); and its own library (Sim:&lt;simulation&gt;.Models.&lt;type&gt;, the full name of a type copied into it, as a thermo diagram names its fluid's copy).</summary>
        public override bool TryGetChildByName(string childName, out ISimObject child)
        {
            // Each failed step reassigns child, so the out value always comes from the last lookup
            // tried. The flowsheet and library names are compared ignoring case. If the library
            // name matches but GetLibrary returns null, the lookup falls through to the base
            // class.
            child = MainFlowsheet as ISimObject;
            return (child != null && child.Name.Equals(childName, StringComparison.OrdinalIgnoreCase)) || (child = this.FindSnapshot(childName)) != null
                || (SimulationLibraryName.Equals(childName, StringComparison.OrdinalIgnoreCase) && (child = this.GetLibrary(SimulationLibraryName)) != null) || base.TryGetChildByName(childName, out child);
        }
    }
}
