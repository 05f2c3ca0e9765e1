/*
 * Represents an external-equation item in a host model: it holds a DLL interface description, owns
 * a disposable equation-set container, and reports errors through a notifier named after the item.
 * Changes to the DLL interface reach DllInfoChanged only after the handler is attached, either by
 * NotifyThermo or by the test factory. An error state disposes the container, while a clear state
 * removes the DLL error from ErrorList, and in both cases the owner's error status is refreshed.
 * Deletion detaches the handler and disposes the container, and static helpers map external
 * variable names to host-model solver variables by the last segment of each flattened name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixvoto.RuleEngine;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Errors;
using Ixvoto.Utilities.Logging;
using Ixvoto.Utilities.Utilities;
using SimCentral.Server.LibraryManagement.Engineering.Models;
using SimCentral.Server.LibraryManagement.Engineering.Visitors;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.Solver.Interfaces;
using SolutionEngine.Factory;
using SolutionEngine.SolutionEngine;

namespace SimCentral.Server.LibraryManagement.Engineering.ExternalEquations
{
    public class External : SimObject, IExternal
    {
        public ModelErrorCollection ErrorList { get; } = new ModelErrorCollection();

        /// <summary>
        /// Validates its inputs, resets the interface's error flag and tooltip, and builds the
        /// notifier; the change handler is not attached here, so NotifyThermo must be called before
        /// interface changes take effect.
        /// </summary>
        public External(LmModelBase owner, string name, IExternalDllInterface externalDllInterfaceInfo)
                   : base(owner, name, ItemTypes.External)
        {
            AssertUtilities.IsNotNull(owner);
            externalDllInterfaceInfo.ThrowIfNullArgument(nameof(externalDllInterfaceInfo));

            ExternalDllInterfaceInfo = externalDllInterfaceInfo;

            // This object's handler is not yet attached, so these resets do not run
            // DllInfoChanged.
            ExternalDllInterfaceInfo.SetError(false);
            ExternalDllInterfaceInfo.SetTooltip(string.Empty);

            // The container is still null at this point, so only ErrorList receives the notifier.
            SetupNotifier(owner);
        }

        //Copy constructor
        public External(LmModelBase owner, string newName, External source)
            : this(owner, newName, source.ExternalDllInterfaceInfo)
        {
        }


        #region private constructors
        /// <summary>
        /// Skips argument checks and notifier setup, leaving Notifier null; the test factory fills
        /// in the rest.
        /// </summary>
        private External(LmModelBase owner, string name)
            : base(owner, name, ItemTypes.External)
        {
        }

        //For testing only 
        public static External CreateExternalForTesting(LmModelBase owner, ExternalDllInterface externalDllInterfaceInfo,
        ExternalEquationSetContainer mockedExternalEquationSetContainer)
        {
            External externalObject = new External(owner, externalDllInterfaceInfo.Name);

            AssertUtilities.IsNotNull(externalDllInterfaceInfo);
            externalObject.ExternalDllInterfaceInfo = externalDllInterfaceInfo;

            externalObject.ExternalDllInterfaceInfo.SetError(false);
            externalObject.ExternalDllInterfaceInfo.SetTooltip(string.Empty);

            // Unlike the public constructor, this attaches the handler immediately and injects the
            // container directly.
            externalObject.ExternalDllInterfaceInfo.AttachEvent(externalObject.DllInfoChanged);
            externalObject.externalEquationSetContainer = mockedExternalEquationSetContainer;

            return externalObject;
        }

        #endregion

        /// <summary>
        /// Runs on each interface change once attached, keeping the container and ErrorList
        /// consistent with the interface's Error flag.
        /// </summary>
        private void DllInfoChanged(object sender, EventArgs e)
        {
            if (ExternalDllInterfaceInfo.Error)
            {
                // Once the container is null, ExternalEquations falls back to an empty set from
                // the factory.
                externalEquationSetContainer?.Dispose();
                externalEquationSetContainer = null;
            }
            else
                ErrorList.ClearError(ModelErrorType.ExternalDllInterfaceHasErrors);

            // Notifier is null for objects built by the test factory, hence the null-conditional
            // call.
            Notifier?.SetErrorStatusOnOwner();
        }
        #region Public Properties
        /// <summary>
        /// With no container, each access returns a new equation set from the factory rather than a
        /// cached one.
        /// </summary>
        public ISolnEquations ExternalEquations => ExternalEquationSetContainer == null ?
                    SolutionEngineFactory.Instance.GetSolnEquations() : ExternalEquationSetContainer.ExternalEquations;

        public IExternalDllInterface ExternalDllInterfaceInfo { get; private set; }

        public IExternalEquationSetContainer ExternalEquationSetContainer => externalEquationSetContainer;
        //since solution engine is not immutable, the calculations can be modified thereafter.
        //FYI ExternalEquationSetContainer = null ExternalCalculations = empty ISolnEquations
        private ExternalEquationSetContainer externalEquationSetContainer;
        #endregion
        #region implements ISimObject

        public ExternalEquationNotifier Notifier { get; set; }

        /// <summary>
        /// Calls Dispose(false), so SuppressFinalize is not reached; the disposed flag still
        /// prevents a later Dispose() from repeating the work.
        /// </summary>
        public override void PreDelete()
        {
            base.PreDelete();
            Dispose(false);
        }

        #endregion

        /// <summary>
        /// Runs the base visit first, then the external-specific visit.
        /// </summary>
        public override void Accept(ISimObjectBaseVisitor visitor)
        {
            base.Accept(visitor);
            VisitExternal(visitor as ILmSimObjectVisitor);
        }

        public void VisitExternal(ILmSimObjectVisitor visitor)
        {
            visitor.VisitExternal(this);
        }

        private void SetupNotifier(LmModelBase ownerModel)
        {
            // For example, an item named "E1" gets a notifier named "E1_notifier".
            string externalEquationNotifier = Name + "_notifier";
            Notifier = new ExternalEquationNotifier(externalEquationNotifier, ownerModel);

            ErrorList.NotifyStatus = Notifier;
            // Gives each existing equation the same notifier so that equation errors are reported
            // alongside ErrorList.
            if (externalEquationSetContainer?.ExternalEquations != null)
            {
                foreach (var equation in externalEquationSetContainer.ExternalEquations)
                {
                    equation.NotifyStatus = Notifier;
                }
            }
        }

        #region IDisposable
        private bool disposed;

        private void Dispose(bool disposing)
        {
            // Makes repeated calls, including one after PreDelete, a no-op.
            if (disposed) return;
            // The handler is detached first so that no further interface change can act on a
            // container being torn down.
            ExternalDllInterfaceInfo?.DetachEvent(DllInfoChanged);

            if (externalEquationSetContainer != null)
            {
                //Please don't skip this!The externalEquationSetContainer when deleted is the only place
                //that is calling EquationFactory.CloseAssemblies(dllInterfaceInfo).
                //This must not be skipped or errors will occur when trying to re-add external equation with same dll.
                externalEquationSetContainer.Dispose();
                externalEquationSetContainer = null;
            }
            // Set even when there was no container, so later calls skip detaching as well.
            disposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            // Finalization is suppressed only on this public path, not on the PreDelete path.
            GC.SuppressFinalize(this);
        }

        #endregion

        #region Object Utility Routines

        /// <summary>  Map external equation to the Thermo Variable so all its associated ILmVariableData will be mapped
        /// to the ISolnVariable in the external equation set. This allow solver to treat the solution variables residing in
        /// external equation and Thermo model as one set of variables.</summary>
        /// <param name="variableInitialValues">the initial values to use for the variables</param>
        /// <param name="variablesFromHostModel">the variables from the host model</param>
        public static Dictionary<string, ISolnVariable> MapExternalVariablesByName(
                                        IEnumerable<string> externalVariableNames, double[] variableInitialValues,
                                        List<IVariable> variablesFromHostModel, bool onChange)
        {
            AssertUtilities.IsNotNull(variablesFromHostModel);

            // Keyed by external variable name; a name with no host match maps to NullSolnVariable
            // rather than being omitted.
            var matchVariables = new Dictionary<string, ISolnVariable>();
            foreach (var name in externalVariableNames)
            {
                var varStatus = GetSolutionVariable(
                                                           GetMatchVariableData(variablesFromHostModel, name)
                                                           );

                // The indexer overwrites, so a repeated name simply stores the same lookup result
                // again.
                matchVariables[name] = varStatus; //is this a soln variable equal to that from external equation
            }
            return matchVariables;
        }

        private static ISolnVariable GetSolutionVariable(IEnumerable<ISolnVariable> varDataMatch)
        {
            // When several host variables share the same last name segment, the first one in host
            // order wins.
            var foundVar = varDataMatch.FirstOrDefault();
            if (foundVar == null)
            {
                foundVar = SolnVariable.NullSolnVariable;
                LogUtilities.WriteLine("Unusual:  GetSolutionVariable returned NullSolnVariable. VarDataMatch contains: "
                                       + varDataMatch?.ToString());
            }

            return foundVar;
        }

        private static IEnumerable<ISolnVariable> GetMatchVariableData(IEnumerable<IVariable> variablesFromHostModel,
                                                                string externalVarName)
        {
            // Matches on the text after the last dot: "Feed.Out.T" yields "T". A name without a
            // dot gives LastIndexOf = -1, so Substring(0) compares the whole name. The query is
            // deferred and runs when FirstOrDefault enumerates it.
            var varDataMatch = from var in variablesFromHostModel
                               from varData in var.VariableDataList
                               where varData.FlattenName.Substring(varData.FlattenName.LastIndexOf('.') + 1) == externalVarName
                               select varData.SolverVariable;
            return varDataMatch;
        }
        #endregion

        /// <summary>
        /// A delayed notification mechanism in case this kind of object is not initialized before 
        /// events are generated during serialization.
        /// </summary>

        public void NotifyThermo()
        {
            // Only after this call do interface changes run DllInfoChanged; Dispose detaches the
            // handler again.
            ExternalDllInterfaceInfo.AttachEvent(DllInfoChanged);
        }

        #region explicit interface implementation

        /// <summary>
        /// These explicit members expose protected base behavior through IExternal without adding
        /// any logic.
        /// </summary>
        string IExternal.ErrorHistory => base.ErrorHistory;

        void IExternal.SetNeedsSolveAnalyzeForTopObject(bool solveRequired, bool analyzeRequired, bool validateFlowsheetEquationsRequired) => base.SetNeedsSolveAnalyzeForTopObject(solveRequired, analyzeRequired, validateFlowsheetEquationsRequired);

        void IExternal.AddErrorMessage(string message) => base.AddErrorMessage(message);

        bool IExternal.StopIntegratingTopObject() => base.StopIntegratingTopObject();

        T IExternal.GetDescendent<T>(string path) => base.GetDescendent<T>(path);

        #endregion

        /// <summary>
        /// The parent must be an LmModelBase or the cast throws. The copy shares the same interface
        /// object and starts with no container and no attached handler.
        /// </summary>
        public override ISimObject CopyItem(ISimObject parent, string newName)
        {
            return new External((LmModelBase)parent, newName, this);
        }
    }
}
