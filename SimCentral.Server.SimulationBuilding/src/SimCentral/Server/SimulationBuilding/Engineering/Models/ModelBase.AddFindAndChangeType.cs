/*
 * Adds, finds, renames and removes the children of a model, and validates their names. Most
 * creation and lookup calls are handed to the shared `kernel`; lookups fall back to the base
 * container when the kernel returns null. Variable references live in
 * `GraphicalObjectsDictionary`, and during a compile `AddVariableReferences` re-points them at
 * variables that a `WorkInProgress` reports as removed and added. Name validation maps an object's
 * exact runtime type to one naming rule from `INamingRuleFactory`. `ChangeChildModelType` must run
 * its steps in order: record totalized variables, swap the type key, rewrite submodel keys if the
 * library changed, snapshot connected ports and user-set variables, rebuild the model, repair its
 * connectors, rebind, then restore user values.
 */
using Ixvoto.RuleEngine.RulesFramework;
using Ixvoto.Utilities;
using Ixvoto.Utilities.DependencyContainer;
using NewCode;
using SimCentral.Server.LibraryManagement.Engineering.Models;
using SimCentral.Server.LibraryManagement.Managers;
using SimCentral.Server.Repository.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Collections;
using SimCentral.Server.SimulationBuilding.Engineering.Connections;
using SimCentral.Server.SimulationBuilding.Engineering.Equations;
using SimCentral.Server.SimulationBuilding.Engineering.ExternalEquations;
using SimCentral.Server.SimulationBuilding.Engineering.Graphical;
using SimCentral.Server.SimulationBuilding.Engineering.Parameters;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Engineering.Trends;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.Solver.Interfaces;
using SolutionEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using GraphicalContainer = SimCentral.Server.SimulationBuilding.Engineering.Graphical.GraphicalContainer;
using SystemVariableRecorder = SimCentral.Server.SimulationBuilding.Engineering.Parameters.SystemVariableRecorder;
using ModelKernel = SimCentral.Server.SimulationBuilding.Engineering.Models.ModelBaseKernel;
using FlowsheetEquation = SimCentral.Server.SimulationBuilding.Engineering.Equations.FlowsheetEquation;
using Equation = SimCentral.Server.SimulationBuilding.Engineering.Equations.Equation;

namespace SimCentral.Server.SimulationBuilding.Engineering.Models
{
    /// <summary>
    /// Interface to ModelInstance implementation
    /// </summary>
    public abstract partial class ModelBase : GraphicalContainer, IErrorReport, IIntModelBase
    {
        #region Model Creation and modification methods

        /// <summary>
        /// to remove port from port collection
        /// </summary>
        /// <param name="child"></param>
        /// <returns></returns>
        public void RemoveChild(ISimObject child)
        {
            // The kernel is asked to remove the child before any error state or dictionary entry
            // tied to it is cleared here.
            kernel.RemoveChild(child);

            // A child that reports errors has its error state cleared on this model, so its errors
            // stop showing after removal.
            if (child is IErrorReport errorObj)
            {
                ClearErrorState(errorObj);
            }

            // Ports are removed from `portInstanceDictionary` by Name and detached from their
            // connector; every other child goes to the else branch.
            if (child is PortInstance portObj)
            {
                kernel.portInstanceDictionary.Remove(portObj.Name);
                ModelKernel.RemovePortFromConnector(portObj);
            }
            else
            {
                // `TopObject` is cast to `ISimulation` for every non-port child, not only data
                // history points, so this throws `InvalidCastException` when the top object is not
                // a simulation.
                ISimulation simulation = (ISimulation)TopObject;

                if (child.ItemType == SimObject.ItemTypes.DataHistoryPointItem)
                {
                    // The data history point is removed by `ObjectId` while holding the
                    // simulation's `MainSimSync` lock, so it cannot change while a simulation step
                    // holds that lock.
                    lock (((ISimulationInternal)simulation).SimulationLock.MainSimSync)
                    {
                        ((ISimulationInternal)simulation).DataHistory.RemovePoint(child.ObjectId);
                    }
                }
                
               // Every non-port child, data history points included, is also removed from
               // `modelInstanceDictionary` by its Name.
               kernel.modelInstanceDictionary.Remove(child.Name);
            }
        }

        /// <summary>
        /// Create a new model and add it to the children dictionary
        /// </summary>
        /// <param name="name">the name to name it</param>
        /// <returns>the object if created</returns>
        public virtual ModelBase AddModel(string name)
        {
            return kernel.AddModel(name);
        }

        /// <summary>
        /// Create a new model and add it to the children dictionary
        /// </summary>
        /// <param name="name">the name to name it</param>
        /// <returns>the object if created</returns>
        public ModelBase AddModel(string name, ModelImplementationType implementationType)
         {
            return kernel.AddModel(name, implementationType);

        }

        /// <summary>
        /// Create a new model and add it to the children dictionary
        /// </summary>
        /// <param name="name">the name to name it</param>
        /// <param name="newModelType">the type of model</param>
        /// <returns>the object if created</returns>
        public ModelBase AddModel(string name, PrimaryKey newModelType, ModelImplementationType implementationType)
        {
            return kernel.AddModel(name, newModelType, implementationType);

        }

        // This is Internal Member, For property use Connectors
        protected ModelBase AddConnector(LmModelBase portTemplate)
        {
            return kernel.AddConnector(portTemplate);
        }

        // Should be moved to flowsheet
        public PortConnector AddConnectionModel(string name, string usingModelTypeName, string hiddenModelName = null)
        {

           return kernel.AddConnectionModel(name, usingModelTypeName, hiddenModelName);

        }

        // Should be moved to flowsheet

        public PortConnector AddConnectionModel(string name, IModelBase usedModel)
        {

            return kernel.AddConnectionModel(name, usedModel);


        }

        // Should be moved to flowsheet
        public PortConnector AddConnectionModel(string name)
        {
            // `this` is cast to `Flowsheet`, so this overload throws `InvalidCastException` when
            // called on a model that is not a flowsheet; the new connection is registered with the
            // kernel as a `PortConnector`.
            ConnectionModel connection = new ConnectionModel((Flowsheet)this, name);
            kernel.AddConnector((PortConnector)connection);
            return connection;
        }

        // Not to be called from model library or elsewhere

        public ModelInstance AddModelInstance(string name, PrimaryKey newModelType)
        {
            return kernel.AddModelInstance(name, newModelType);
        }

        public IModelInstance AddModelInstance(string name, LmModelBase source)
        {
            return kernel.AddModelInstance(name, source);
        }

        public void AddModelInstance(ModelInstance modelInstance)
        {
            kernel.AddModelInstance(modelInstance);
        }

        /// <summary>
        /// To add a VariableInternal to the Model;
        /// </summary>
        /// <param name="name">Name of the Variable</param>
        /// <returns>Created Variable Instance </returns>
        public IVariableInstance AddVariable(string name)
        {
            return kernel.AddVariable(name);
            
        }
        public IVariableInstance AddVariable(string name, string varType)
        {
            return kernel.AddVariable(name, varType);
        }

        /// <remarks>
        /// name can be generated by passing Null as name and string which would be a base for name as prefix    
        /// </remarks>
        public VariableReference AddVariableReference(string name)
        {
            // Uses the model's `VariableReferencePrefix`, so passing a null name generates a
            // unique name from that prefix.
            return AddVariableReference(name, VariableReferencePrefix);
        }

        /// <remarks>
        /// name can be generated by passing Null as name and string which would be a base for name as prefix    
        /// </remarks>
        public VariableReference AddVariableReference(string name, string prefix)
        {
            // A generated name comes from the text after the last dot when that dot is past index
            // 1; for example prefix "Lib.Models.Pump" has its last dot at 10, becomes "Pump" and
            // is passed to `UniqueName`, while "a.Pump" has its dot at 1 and is kept whole.
            if (name == null && prefix != null)
            {
                if (prefix.LastIndexOf('.') > 1)
                {
                    prefix = prefix.Substring(prefix.LastIndexOf('.') + 1);
                }

                name = UniqueName(prefix); 
            }

            // Reached with a null name only when the prefix was null as well.
            if (name == null)
            {
                throw new ArgumentNullException("name", "name and prefix cannot be null in AddVariableReference");
            }

            // Uniqueness is checked only against `GraphicalObjectsDictionary`, and a clash throws
            // instead of renaming.
            if (GraphicalObjectsDictionary.ContainsKey(name))
            {
                throw new ArgumentException("VariableReference with this name already exists", "name");
            }

            // The new reference is keyed by its own Name, which is the key that
            // `RemoveGraphicalObject` is later given in `AddRenameVariableReference`.
            VariableReference child = new VariableReference(this, name);
            GraphicalObjectsDictionary.Add(child.Name, child);
            return child;
        }

        /// <summary>
        /// True only for `UnitTemplate` and `FlowsheetTemplate`; every other implementation type
        /// gives false.
        /// </summary>
        public static bool IsTemplateImplementationType(ModelImplementationType implementationType)
        {
            return (implementationType == ModelImplementationType.UnitTemplate ||
                     implementationType == ModelImplementationType.FlowsheetTemplate);
        }
        #endregion

        public Trend AddTrend(string name)
        {
            // A null or empty name becomes a generated "Trend" name; a supplied name is used as
            // given.
            if (string.IsNullOrEmpty(name))
            {
                name = UniqueName("Trend");
            }
        
            var trend = new Trend(this, name);
            kernel.AddChild(trend);

            return trend;
        }

        public Profile AddProfile(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                // A null or empty name becomes a generated "Profile" name; a supplied name is used
                // as given.
                name = UniqueName("Profile");
            }

            var profile = new Profile(this, name);
            kernel.AddChild(profile);


            return profile;
        }

        public TrendReference AddTrendReference(string name)
        {
            // Unlike `AddTrend` and `AddProfile`, a supplied name is also passed through
            // `UniqueName`, with itself as both arguments.
            if (string.IsNullOrEmpty(name))
            {
                name = UniqueName("TrendReference");
            }
            else
            {
                name = UniqueName(name, name);
            }

            var trendReference =  new TrendReference(this, name);
            kernel.AddChild(trendReference);

            return trendReference;
        }

        public override ISimObject CopyItem(ISimObject parent, string newName)
        { 
            // Without a new name, the copy's name is derived from this model's own Name through
            // `UniqueName`.
            if (string.IsNullOrEmpty(newName))
            {
                newName = UniqueName(this.Name);
            }
            // The copy is built by `ModelFactory` from this model and its current
            // `implementation`, under the given parent.
            return ModelFactory.CreateModel(parent, newName, this, this.implementation, false);
        }

        /// <summary>
        /// This method is for visitor implementation, Model is IAcceptSimObject
        /// which takes the ISimObjectBase Visitor. VisitModel is in ISimObjectBase visitor &
        /// it is implemented in ModelVisitor & CompileUpdatesVisitor
        /// </summary>
        public override void Accept(ISimObjectBaseVisitor visitor)
        {
            // A `CompileUpdatesVisitor` gets only `VisitModel` and skips `base.Accept`; any other
            // visitor gets `base.Accept` first, then `VisitModel` only if it is an
            // `ISimObjectVisitor`.
            if (visitor is Visitors.CompileUpdatesVisitor compileVisitor)
            {
                compileVisitor.VisitModel(this);
            }
            else
            {
                base.Accept(visitor);
                (visitor as Visitors.ISimObjectVisitor)?.VisitModel(this);
            }
        }

        #region Compile related Methods
        /// <summary>
        /// #26179 made this public as a workaround to refresh port variables in port pattern, but since there is no disposition handling,
        /// it will affect ref count and variable scope.   Variables created from dispositions need work to handle refresh and cleanup.
        /// Simply removing '-symbol' variables was causing all sorts of issues.
        /// </summary>
        public void AddVariableReferences(WorkInProgress work)
        {
            // A null work item makes this a no-op.
            if (work == null)
            {
                return;
            }

            // The references are gathered into a list before the loop, so the loop runs over that
            // list while `AddRenameVariableReference` removes and adds graphical objects on the
            // owner.
            var variableRefs = new List<VariableReference>();
            GetAllVariableReferences(variableRefs);
            foreach (var varRef in variableRefs)
            {
                AddRenameVariableReference(work, varRef);
            }
        }

        public void GetAllVariableReferences(List<VariableReference> variableRefs)
        {
            // exclude icons, which always have 'Name' property set to "_icon", with prior release user files.
            // See SimCentral.SchematicICONS.Layout.VectorIcon 
            var getVariableRefs =
                from graphicalObject in GraphicalObjectsDictionary.Values
                where graphicalObject.Name != "Icons" && graphicalObject.ItemType == ItemTypes.VariableReferenceItem
                select graphicalObject as VariableReference;
            // Results are appended, so a caller's existing list entries are kept; the `as` cast
            // yields null for any matching item that is not a `VariableReference`, which is why
            // callers check each entry for null.
            variableRefs.AddRange(getVariableRefs);
        }

        /// <summary>
        /// #26179 Workaround to refresh port variables with UserFaceplate, where user does not have 'Revision' property in faceplate.
        /// Increments the revision of every variable reference whose name contains one of the given model names.
        /// </summary>
        /// <param name="modleNames"></param>
        public void UpdateVariableReferencesRevision(List<string> modleNames)
        {
            // Matching uses ordinal substring search on the reference's "Name" value, so names
            // ["Pump1"] match "FS.Pump1.T" and also "FS.Pump10.T"; each matching reference gets
            // one increment however many names match, and a null list throws
            // `ArgumentNullException` from `Any`.
            var variableRefs = new List<VariableReference>();
            GetAllVariableReferences(variableRefs);
            foreach (var varRef in variableRefs)
            {
                if (varRef != null)
                {
                    var sValue = varRef.GetSValue("Name");
                    if (sValue != null && modleNames.Any(sValue.Contains))
                    {
                        varRef.Revision++;
                    }
                }
            }
        }

        //Rename the VariableReference if necessary
        private static void AddRenameVariableReference(WorkInProgress work, VariableReference varRef)
        {
            // For an array element such as "Pump1.T[2]", `variableArrayName` becomes "Pump1.T", so
            // a removed variable can match either the element or the whole array.
            var variableArrayName = string.Empty;
            var variableName = varRef.GetSValue("Name");
            if (variableName != null && variableName.Contains('['))
            {
                variableArrayName = varRef.GetSValue("Name").Split('[').First();
            }

            // A matching removed item means the referenced variable was replaced in this work;
            // when there is none, the reference is kept and only marked dirty.
            if (RemoveFlattenedNameItems(work, variableName, variableArrayName) != null)
            {
                // The replacement target is the first item in `work.AddedItems`; if there are
                // none, nothing is replaced and the reference is not marked dirty either.
                ISimObject replaceItem = work.AddedItems.FirstOrDefault();

                if (replaceItem != null)
                {
                    // The replacement copies `varRef`, and takes a temporary unique name made of
                    // the owner's Name and a new Guid.
                    var replacementVarRef = new VariableReference(varRef.Owner,
                                                                  varRef.Owner.Name + "." + Guid.NewGuid(), varRef);

                    // With owner "FS1", replacement item "Pump2" and old name "Pump1.T[3]", the
                    // array branch builds "FS1.Pump2[" + "3]" = "FS1.Pump2[3]"; a non-array
                    // reference becomes "FS1.Pump2".
                    if (string.IsNullOrEmpty(variableArrayName) || variableName == null)
                    {
                        replacementVarRef.SetSValue("Name", varRef.Owner.Name + "." + replaceItem.Name);
                    }
                    else
                    {
                        replacementVarRef.SetSValue("Name",
                                                    varRef.Owner.Name + "." + replaceItem.Name + "[" +
                                                    variableName.Split('[').Last());
                    }

                    // The replacement gets a fresh "UniqueId" so it is not confused with the
                    // reference it copied.
                    replacementVarRef.SetSValue("UniqueId", Guid.NewGuid().ToString());
                    // The work records the old reference as removed and the new one as added, so
                    // later compile steps see the swap.
                    work.AddRemovedItem(varRef);
                    work.AddNewItem(replacementVarRef);

                    // The swap in the owner happens only when the owner is a `ModelBase`; the old
                    // entry is removed by Name before the replacement is added.
                    if (varRef.Owner is ModelBase model)
                    {
                        model.RemoveGraphicalObject(varRef.Name);
                        model.AddChild(replacementVarRef);
                    }
                }
            }
            else
            {
                work.AddDirtyItem(varRef);
            }
        }

        // Remove Old and new varaible that are matched
        private static ISimObject RemoveFlattenedNameItems(WorkInProgress work, string variableName,
                                                         string variableArrayname)
        {
            // Returns the first removed item whose flattened name equals either the full variable
            // name or the array base name, or null if none matches.
            return work.RemovedItems.FirstOrDefault(v => v.FlattenName() == variableName || v.FlattenName() == variableArrayname);
        }
        #endregion

        #region  Find children methods
        /// <summary>
        /// Retrieves Child Item based on the name.  returns Null if not found
        /// </summary>
        /// <param name="childName"></param>
        /// <returns></returns>
        public override ISimObject GetChildByName(string childName)
        {
            // The kernel's children are searched first; the base container's lookup runs only when
            // the kernel finds nothing.
            ISimObject simObject = kernel.GetChildByName(childName);

            if (simObject == null)
            {
                return base.GetChildByName(childName);
            }

            return simObject;
        }

        public override ISimObject GetChildBySubmodelName(string childName)
        {
            ISimObject simObject = kernel.GetChildBySubmodelName(childName);

            if (simObject == null)
            {
                return base.GetChildBySubmodelName(childName);
            }

            return simObject;
        }

        /// <summary>
        /// An `ArgumentException` from either lookup yields false with a null child; any other
        /// exception propagates.
        /// </summary>
        public override bool TryGetChildByName(string childName, out ISimObject child)
        {
            try
            {
                child = kernel.GetChildByName(childName);

                // The base lookup runs only when the kernel returns null, and then its result
                // decides the return value.
                return child != null || base.TryGetChildByName(childName, out child);
            }
            catch (ArgumentException)
            {
                child = null;
                return false;
            }
        }

        public override bool TryGetChildBySubmodelName(string childName, out ISimObject child)
        {
            try
            {
                child = kernel.GetChildBySubmodelName(childName);

                // Same rule as `TryGetChildByName`, using the kernel's submodel-name lookup before
                // the base one.
                return child != null || base.TryGetChildBySubmodelName(childName, out child);
            }
            catch (ArgumentException)
            {
                child = null;
                return false;
            }
        }

        public virtual bool TryGetSimObject(string name, out ISimObject simObject)
        {
            return kernel.TryGetSimObject(name, out simObject);
        }
        #endregion

        #region Name Rules Validation
        public static void ValidateNameRule(string newName, ISimObject oldChild)
        {
            // The runtime type of `oldChild` selects the rule, so `oldChild` is checked for null
            // before `GetType` is called.
            AssertUtilities.IsNotNull(oldChild);
            ValidateNameRuleByType(newName, oldChild.GetType());
        }

        private static bool EqualsDeprecated<T>(Type type)
        {
            // Exact type equality, so subclasses do not match; an interface type such as
            // `IVariableInstance` matches only when it is passed in directly, because `GetType`
            // never returns an interface.
            return type == typeof(T);
        }

        /// <summary>
        /// Validates the name of a component based on the type using the validation rule from the name.
        /// </summary>
        /// <param name="newName">new name being entered</param>
        /// <param name="type">object type</param>
        public static void ValidateNameRuleByType(string newName, Type type)
        {
            // Groups are tested in order (variables, models, model instances, equations, then
            // reference objects such as trends and diagrams), and the first match picks the rule;
            // a type in no group throws `DoesNotExecuteException`.
            if (IsValidateVariableNameRule(type))
            {
                // The naming rule factory is fetched from the service provider on every call, and
                // `RuleValidator` applies the chosen rule to `newName`.
                RuleValidator.ValidateNameRule(ServiceProvider.GetService<INamingRuleFactory>(ServiceProvider.Instance).GetModelComponentDeclarationNamingRule(), newName);
            }
            else if (IsValidateModelNameRule(type))
            {
                RuleValidator.ValidateNameRule(ServiceProvider.GetService<INamingRuleFactory>(ServiceProvider.Instance).GetModelNameRule(), newName);
            }
            else if (IsValidateModelInstanceNameRule(type))
            {
                RuleValidator.ValidateNameRule(ServiceProvider.GetService<INamingRuleFactory>(ServiceProvider.Instance).GetModelInstanceNameRule(), newName);
            }
            else if (IsValidateEquationNameRule(type))
            {
                RuleValidator.ValidateNameRule(ServiceProvider.GetService<INamingRuleFactory>(ServiceProvider.Instance).GetEquationNameRule(), newName);
            }
            else if (
                  EqualsDeprecated<Trend>(type) ||
                  EqualsDeprecated<Profile>(type) ||
                  EqualsDeprecated<Table>(type) ||
                  EqualsDeprecated<ThermoDiagrams.HeatCurve>(type) ||
                  EqualsDeprecated<ThermoDiagrams.PhaseEnvelope>(type) ||
                  EqualsDeprecated<ThermoDiagrams.BVLEDiagram>(type) ||
                  EqualsDeprecated<ThermoDiagrams.TernaryPhaseDiagram>(type))
            {
                RuleValidator.ValidateNameRule(ServiceProvider.GetService<INamingRuleFactory>(ServiceProvider.Instance).GetSimReferenceObjectNameRule(), newName);
            }
            else
            {
                throw new DoesNotExecuteException("Validation name rule not implemented for (" + type.Name + ").");
            }
        }

        private static bool IsValidateVariableNameRule(Type type)
        {
            // `IsSubclassOf` covers every type derived from `AbstractParameter`, but not
            // `AbstractParameter` itself.
            return EqualsDeprecated<IVariableInstance>(type) ||
                                    EqualsDeprecated<Parameter>(type) ||
                                    type.IsSubclassOf(typeof(AbstractParameter)) ||
                                    EqualsDeprecated<VariableWrapper>(type) ||
                                    EqualsDeprecated<Connection>(type);
        }

        internal static bool IsValidateModelNameRule(Type type)
        {
            // Only these exact types use the model name rule; a subclass not listed here falls
            // through to the later groups and may end in the exception.
            return EqualsDeprecated<PortInstance>(type) ||
                                    EqualsDeprecated<ModelInstance>(type) ||
                                    EqualsDeprecated<PortConnector>(type) ||
                                    EqualsDeprecated<ConnectionModel>(type) ||
                                    EqualsDeprecated<Flowsheet>(type) ||
                                    EqualsDeprecated<ModelBase>(type) ||
                                    EqualsDeprecated<GraphicalFlowsheet>(type);
        }

        internal static bool IsValidateModelInstanceNameRule(Type type)
        {
            // `Submodel` and `Connector` use the model instance rule, not the model rule.
            return EqualsDeprecated<Submodel>(type) ||
                                    EqualsDeprecated<Connector>(type);
        }

        private static bool IsValidateEquationNameRule(Type type)
        {
            // Any of these four equation-related types uses the equation naming rule.
            return EqualsDeprecated<Equation>(type) ||
                                    EqualsDeprecated<ExternalDllInterface>(type) ||
                                    EqualsDeprecated<EquationInstance>(type) ||
                                    EqualsDeprecated<FlowsheetEquation>(type);
        }
        #endregion

        /// <summary>
        /// Change the base model type for the child item
        /// </summary>
        /// <param name="handle">the handle to that item</param>
        /// <param name="targetModelType">the new model type</param>
        /// <returns>the new model instance</returns>
        public ISimObject ChangeModelType(long handle, NameKey targetModelType)
        {
            // A handle that is not found, or does not name a `ModelBase`, returns null and
            // compiles nothing.
            ModelBase childObject = GetChildByHandle(handle) as ModelBase;

            if (childObject != null)
            {
                // The type key is set before `Compile` runs on this parent model; the
                // `WorkInProgress` is local and not returned to the caller.
                childObject.ModelTypePrimaryKey = targetModelType;
                WorkInProgress work = new WorkInProgress();
                Compile(work);
            }

            return childObject;
        }

        /// <summary>
        /// Change the base model type for the child item
        /// </summary>
        /// <param name="sourceModelName">the name of the model</param>
        /// <param name="targetModelType">the new model type</param>
        /// <returns>the new model instance</returns>
        public ISimObject ChangeModelType(string sourceModelName, NameKey targetModelType)
        {
            if (string.IsNullOrEmpty(sourceModelName))
            {
                // An empty name also throws `ArgumentNullException`, not only a null one.
                throw new ArgumentNullException("sourceModelName", "ModelTypeChange: oldName is null");
            }

            // Looks the child up by submodel name, not by handle; when no `ModelBase` is found,
            // null is returned without compiling.
            ModelBase childObject = GetChildBySubmodelName(sourceModelName) as ModelBase;

            if (childObject != null)
            {
                childObject.ModelTypePrimaryKey = targetModelType;

                WorkInProgress work = new WorkInProgress();
                Compile(work);
            }

            return childObject;
        }

        #region Internal Support Methods

        public void RenameChildUpdatePorts(ModelBase newModel)
        {

            // Update Connections

            foreach (var portInstance in newModel.PortInstanceDictionary.OfType<PortInstance>())
            {
                // Ports that name a connector reconnect through that name; the others are matched
                // by `ConnectToConnector`, with this model passed as both parent and grandparent.
                if (!string.IsNullOrEmpty(portInstance.ConnectorName))
                {
                    ModelConnectorMethods.ConnectToConnectorFromConnectorName(this, portInstance, newModel);
                }
                else
                {


                    ModelBase grandParent = this;
                    ModelConnectorMethods.ConnectToConnector(this, portInstance, grandParent, newModel);
                }
            }
        }

        #region ChildModelInstance

        internal static void ChangeChildModelType(ModelInstance modelInstance, NameKey newModelKey)
        {
            // The library name is read before the key changes, so a change of library can be
            // detected afterwards.
            var originalLibraryName = modelInstance.ModelTypePrimaryKey.FirstName;
            foreach (var sub in modelInstance.VariablesRecursive)
            {
                // Totalized variables are recorded with the old type still in place, before the
                // key is replaced.
                SystemVariableRecorder.RecordTotalizedVariable(sub, false);
            }
            modelInstance.ModelTypePrimaryKey = newModelKey;
            var newLibraryName = modelInstance.ModelTypePrimaryKey.FirstName;

            // The library names are compared ordinally and case-sensitively; only a real change of
            // library rewrites the submodels' keys.
            if (!originalLibraryName.Equals(newLibraryName, StringComparison.Ordinal))
            {
                ChangeModelTypePrimaryKeyInChildrenWhenMergingModels(modelInstance, originalLibraryName);
            }

            // Only ports that name a connector are captured, before `UpdateModels` rebuilds the
            // port set, so their connectors can be checked afterwards.
            var oldPorts = new List<PortInstance>();
            foreach (var port in modelInstance.PortInstanceDictionary.OfType<PortInstance>())
            {
                if (!string.IsNullOrEmpty(port.ConnectorName))
                {
                    oldPorts.Add(port);
                }
            }

            var modelsToProcessOnCompile = new SimObjectCollection();
            // The compile is limited to this single model instance, added with the value -1.
            modelsToProcessOnCompile.Add(modelInstance, -1);

            // User-set variables are copied to a list before the rebuild, so their old flags and
            // values can be restored afterwards.
            var setByUserVariables =
                modelInstance.VariableDictionary.Where(v => v.IsSetByUser).ToList();

            var options = new CompileOptions(modelInstance);

            ModelCompileMethods.UpdateModels(modelsToProcessOnCompile, modelInstance, options);


            // The connectors of the old ports are checked against the rebuilt ports, and any now
            // empty or mismatched are disconnected.
            modelInstance.UpdatePortsAndPortConnections(oldPorts, modelInstance);

            // Connections are bound again only after invalid connectors have been dropped.
            modelInstance.BindConnections(false);


            if (setByUserVariables != null)
            {
                foreach (var variable in setByUserVariables)
                {
                    IVariableInstance newVariable;

                    // Values are restored by variable name; a variable that the new model type no
                    // longer has is skipped, and `IsSetByUser`, `IsSpecified` and `Value` are
                    // copied in that order.
                    if (modelInstance.VariableDictionary.TryGetSimObject(variable.Name, out newVariable))
                    {
                        newVariable.IsSetByUser = variable.IsSetByUser;
                        newVariable.IsSpecified = variable.IsSpecified;
                        newVariable.Value = variable.Value;
                    }
                }
            }
        }

        protected static void DisconnectInvalidPort(PortConnector portConnector, PortInstance fromPortObj, PortInstance toPortObj, IModelBase modelInstance)
        {
            // A missing end clears that side and disconnects; if both ends are missing,
            // `Disconnect` is called twice. Ends of differing `ModelType` clear the side owned by
            // `modelInstance` and disconnect, and matching ends are left as they are.
            if (fromPortObj == null)
            {
                portConnector.FromPort = null;
                portConnector.Disconnect();
            }

            if (toPortObj == null)
            {
                portConnector.ToPort = null;
                portConnector.Disconnect();
            }

            if (fromPortObj != null && toPortObj != null &&
                fromPortObj.ModelType != toPortObj.ModelType)
            {
                DisconnectInCompatiblePort(portConnector, fromPortObj, toPortObj, modelInstance);
                portConnector.Disconnect();
            }
        }

        private static void DisconnectInCompatiblePort(PortConnector portConnector, PortInstance fromPortObj, PortInstance toPortObj, IModelBase modelInstance)
        {
            // The from side is tested first, so it is the side cleared when both ports belong to
            // `modelInstance`; if neither does, no side is cleared, though the caller still
            // disconnects.
            if (fromPortObj.Owner.Equals(modelInstance))
            {
                portConnector.FromPort = null;
            }
            else if (toPortObj.Owner.Equals(modelInstance))
            {
                portConnector.ToPort = null;
            }
        }

        private void UpdatePortsAndPortConnections(IEnumerable<PortInstance> oldPorts, ModelInstance modelInstance)
        {
            // Connectors are looked up by name in the simulation's main flowsheet, not in this
            // model.
            var connections = ((ISimulation)TopObject).MainFlowsheet; //#16155

            foreach (var value in oldPorts)
            {
                ISimObject child;
                // The return value is ignored, and `child` is checked for null below instead.
                connections.TryGetSimObject(value.ConnectorName, out child);

                if (child != null)
                {
                    var portConnector = child as PortConnector;

                    if (portConnector != null)
                    {
                        PortInstance toPortObj = null;
                        PortInstance fromPortObj = null;

                        if (portConnector.ToPort != null)
                        {
#pragma warning disable 618
                            portConnector.ToPort.PreviousSimObject = null;
#pragma warning restore 618
                            toPortObj = portConnector.ToPort.SimObject as PortInstance;
                        }

                        if (portConnector.FromPort != null)
                        {
#pragma warning disable 618
                            portConnector.FromPort.PreviousSimObject = null;
#pragma warning restore 618
                            fromPortObj = portConnector.FromPort.SimObject as PortInstance;
                        }

                        // Port elements are replaced by their container port, so the `ModelType`
                        // comparison is made between whole ports.
                        if (fromPortObj != null && fromPortObj.IsPortElement)
                        {
                            fromPortObj = fromPortObj.Container;
                        }
                        if (toPortObj != null && toPortObj.IsPortElement)
                        {
                            toPortObj = toPortObj.Container;
                        }
                        DisconnectInvalidPort(portConnector, fromPortObj, toPortObj, modelInstance);
                    }
                }
            }
        }
        #endregion
        /// <summary>
        /// Unlike `GetChildBySubmodelName`, a missing or non-model child throws `ArgumentException`
        /// instead of returning null.
        /// </summary>
        private ModelBase GetChildModel(string name)
        {
            var child = GetChildBySubmodelName(name) as ModelBase;
            if (child == null)
            {
                throw new ArgumentException(StringUtilities.FormatWith("Child {0} is was not found", name));
            }

            return child;
        }

        public void ChangeFluidType(string name, string newValue)
        {
            // The first string-typed parameter of the child is treated as its fluid type; if the
            // child has none, nothing changes.
            var parameter = GetChildModel(name).ParameterDictionary.FirstOrDefault(item => item.ParameterDataType == ParameterDataType.String);

            // store the new fluid type value
            if (parameter != null)
            {
                parameter.UpdateInstanceValue(newValue, null, null);
            }
        }

        /// <summary>
        /// When migration from one library to another library is successful, the SimAlgorithmModel also do have the new modelType.
        /// We need to change the OriginalLevel of the new modelType otherwise submodel metadata model was not found during
        /// compile; it is looking reference at the old type library
        /// </summary>
        private static void ChangeModelTypePrimaryKeyInChildrenWhenMergingModels(ModelBase model,
                                                                                 string oldLibraryName)
        {
            // The same `path` list is passed for every submodel, and `SetSubModelTypePrimaryKey`
            // writes `path[1]` in place, so each key is built from the list as the latest write
            // left it.
            var path = model.modelType.OriginalLevels;

            // Model instances, then ports, then connectors are rewritten; only those whose key's
            // first name equals the old library name, ignoring case, are included.
            foreach (var sm in LocalModeInstancedDictionary(model, oldLibraryName))
            {
                SetSubModelTypePrimaryKey(path, sm);
            }

            foreach (var sm in LocalPortInstanceDictionary(model, oldLibraryName))
            {
                SetSubModelTypePrimaryKey(path, sm);
            }

            foreach (var sm in LocalModelConnectorDictionary(model, oldLibraryName))
            {
                SetSubModelTypePrimaryKey(path, sm);
            }
        }

        // by using Linq we are unable to use lock statement, but since model dictionary is not changing while processing, it should be safe
        private static IEnumerable<PortConnector> LocalModelConnectorDictionary(ModelBase model,
                                                                                string oldLibraryName)
        {
            return model.ModelConnectorDictionary.Where(sm => InTheSameLibraryAsParent(oldLibraryName, sm));
        }

        // by using Linq we are unable to use lock statement, but since model dictionary is not changing while processing, it should be safe
        private static IEnumerable<ModelBase> LocalPortInstanceDictionary(ModelBase model,
                                                                          string oldLibraryName)
        {
            return model.PortInstanceDictionary.Where(sm => InTheSameLibraryAsParent(oldLibraryName, sm));
        }

        // by using Linq we are unable to use lock statement, but since model dictionary is not changing while processing, it should be safe
        private static IEnumerable<ModelBase> LocalModeInstancedDictionary(ModelBase model,
                                                                           string oldLibraryName)
        {
            return model.ModelInstanceDictionary.Where(sm => InTheSameLibraryAsParent(oldLibraryName, sm));
        }

        // TFS #28179. SetSubModelTypePrmaryKey should work on the original path, not the new path.
        private static void SetSubModelTypePrimaryKey(IList<string> path, ModelBase submodel)
        {
            // A key is rewritten only when `path` is non-empty and `LibManager` finds a library
            // named by the submodel key's last name.
            if (path != null && path.Count > 0 && LibManager.FetchLibrary(submodel.ModelTypePrimaryKey.LastName) != null)
            {
                // TFS #28179 - The path should contain the Originallevel in this case, not the new path
                path[1] = submodel.ModelTypePrimaryKey.LastName;
                // With path ["A","B","C"] and a submodel key whose last name is "Lib2", `path`
                // becomes ["A","Lib2","C"] and the new library key is "A.Lib2.C".
                submodel.ModelTypePrimaryKey = new NameKey(NamespaceKey.KeyNamespace.Library,
                                                           string.Join(".", path));
            }
        }

        private static bool InTheSameLibraryAsParent(string libraryName, ModelBase child)
        {
            // A submodel without a type key is never counted as being in the library; the name
            // comparison ignores case.
            return child.ModelTypePrimaryKey != null && libraryName.Equals(child.ModelTypePrimaryKey.FirstName, StringComparison.OrdinalIgnoreCase);
        }
        #endregion
    }
}
