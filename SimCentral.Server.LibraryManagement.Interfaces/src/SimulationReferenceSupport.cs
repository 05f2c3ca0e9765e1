/*
 * Keeps a list of (simulation id, model instance id, parameter index) entries for one library
 * object and, when that object changes, notifies each entry or the whole simulation through the
 * static UpdateReferenceHandler. UpdateReference picks a path by target type and then by reason.
 * Some paths only notify the listed entries, while others first notify with the object id and then
 * ask every referencing simulation to analyze and solve. Entries the handler rejects are dropped,
 * and a type delete empties the list. Both static handlers are shared by all instances and must be
 * set before any path that calls them runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SimCentral.Server.LibraryManagement.Interfaces
{

    public class SimulationReferenceSupport : ISimulationReferenceSupport, ISimulationReferenceCount
    {
        /// <summary>
        /// Each entry is (simulation id, model instance id, parameter index), with the short index
        /// widened to long. Duplicates are allowed, so a use added twice needs two removals.
        /// </summary>
        private List<(long, long, long)> referencedByList = new List<(long, long, long)>();
        /// <summary>
        /// Arguments are simulation id, model instance id, parameter index or object id, reason and
        /// target, with -1 for an id that does not apply. In UpdateAllReferences a false return
        /// removes that entry from the list.
        /// </summary>
        public static Func<long, long, long, PropagationReason, PropagationTarget, bool> UpdateReferenceHandler { get; set; }
        /// <summary>
        /// Called by IsFluidUsedInSimulation with the first entry's simulation id and this
        /// instance.
        /// </summary>
        public static Func<long, SimulationReferenceSupport, bool> IsFluidUsedInSimulationHandler { get; set; }

        /// <summary>
        /// The later members are aliases that share the value of their target, so switch cases on
        /// the primary names also catch them; for example ObjectRenamed is handled exactly as
        /// Rename.
        /// </summary>
        public enum PropagationReason
        {
            AnalyzeAndSolve,
            Add,
            Delete,
            Rename,
            Update,
            DeleteWithoutAnalyzeSolve,
            UpdateSimulationName,
            UpdateWithoutAnalyzeSolve,
            UpdateWithDelayedFlattening,
            ChangingTemplate,
            Compile,
            DeleteDerivativeVariable,
            DeletePropertyMethod,
            DeletedFromModel,
            DerivativeVariableChanged,
            EditingCustomMessage,
            FluidComponentAdded,
            FluidComponentDataChanged,
            FluidComponentRemoved,
            FluidComponentReordered,
            FluidTypeThermoType,
            Initialization,
            ItemPreUpdate,
            ItemRemoveItem,
            LibraryVersionUpdated,
            MeaningOfFluidTypeKeepConnectionsChanged,
            ModelCompile,
            ParameterAttributeChanged,
            ParameterValueChanged,
            PortPropertyChanged,
            SubModelNotAvailableInAReference,
            SwitchModelDefaultUnitsDomain,
            SwitchModelEngineeringUnits,
            SwitchModelSourceModelType,
            Test,
            UpdateCurve,

            Renaming = Rename,
            NameChanged = Rename,
            Deleted = Delete,
            DeletingItem = Delete,
            Remove = Delete,
            InsertingItem = Add,
            TypeAdded = Add,
            New = Add,
            Create = Add,
            Changed = Update,
            ObjectUpdate = Update,
            ObjectAdded = Add,
            ObjectDeleted = Delete,
            ObjectRenamed = Rename,
            ObjectUpdated = Update,
            SimulationRenamed = UpdateSimulationName,
            NameChange = Rename,
            /// <summary>
            /// The explicit value restarts numbering after UpdateCurve. Without it, this member
            /// would follow NameChange = Rename and take Update's value. The next four members get
            /// UpdateCurve + 2 to + 5.
            /// </summary>
            ElevatedGroupFluidTypeUpdated = UpdateCurve + 1,
            ReferenceUpdated,
            ExpressionUpdated,
            ScenarioUpdated,
            FluidTypeRemove,
            ReferenceableChanged = ReferenceUpdated
        }
        /// <summary>
        /// As with PropagationReason, aliases share values, so ModelTypeFluidType is dispatched as
        /// FluidType and ElevatedGroupFluidType as FluidTypeComponent.
        /// </summary>
        public enum PropagationTarget
        {
            Any,
            CurveType,
            FluidType,
            FluidTypeComponent,
            ModelType,
            ModelTypeVariable,
            ModelTypeParameter,
            ModelTypeCondition,
            ModelTypeEquation,
            ModelTypeConnection,
            ModelTypePort,
            ModelTypeSubmodel,
            PortType,
            ModelTypeCustomMessage,
            ModelTypeExternal,
            Called,
            CalledAndReferents,
            CalledOrReferenced,
            Children,
            ConditionTemplateDictionary,
            Connection,
            CustomMessage,
            DecendantModelTypes,
            Equations,
            ExternalDll,
            FlagsAndVars,
            FlagsOnly,
            ForwardOnly,
            Itself,
            Property,
            ReferenceAndOthersForModelTemplates,
            ReferenceAndOthersForPortTemplates,
            ReferenceForConditions,
            ReferenceForCustomMessages,
            ReferenceForEquations,
            ReferenceForExternalDllInterfaces,
            ReferenceForParameters,
            ReferenceForVariables,
            ReferenceInformation,
            ReferencedAndReferents,
            Simulation,
            UserVariable,
            Variable,
            ModelTypePortType = ModelTypePort,
            ModelTypeSubmodelType = ModelTypeSubmodel,
            ModelTypeModelType = ModelType,
            ModelTypeFluidType = FluidType,
            ModelTypeCurveType = CurveType,
            ModelTypePortInstance = PortType,
            ModelTypeExternalDllInterface = ModelTypeExternal,
            ElevatedGroupFluidType = FluidTypeComponent,
            /// <summary>
            /// Set explicitly because the previous member aliases FluidTypeComponent; implicit
            /// numbering would have given it ModelType's value.
            /// </summary>
            ScenarioDefinitions = Variable + 1,
            // The copy and paste of fluid data propagates to the library that holds the fluid.
            Library = ScenarioDefinitions + 1,
            Self = Itself,
        }

        /// <summary>
        /// Fluid, curve, model and port types go to their reason-specific paths, and model-type
        /// children go to theirs. A fluid component updates every entry and then re-solves. Any
        /// other target, including Self, only updates the entries without solving.
        /// </summary>
        public void UpdateReference(PropagationReason reason, PropagationTarget targetType, long objectId = -1)
        {
            switch (targetType)
            {
                case PropagationTarget.FluidType:
                case PropagationTarget.CurveType:
                    UpdateReferenceForFluidOrCurveTypeChange(reason, targetType, objectId);
                    break;
                case PropagationTarget.FluidTypeComponent:
                    UpdateReferencedByList(reason, targetType, objectId);
                    AnalyzeAndSolve();
                    break;
                case PropagationTarget.ModelType:
                case PropagationTarget.PortType:
                    UpdateReferenceForModelTypeChange(reason, targetType, objectId);
                    break;
                case PropagationTarget.ModelTypeVariable:
                case PropagationTarget.ModelTypeParameter:
                case PropagationTarget.ModelTypeCondition:
                case PropagationTarget.ModelTypeEquation:
                case PropagationTarget.ModelTypeConnection:
                case PropagationTarget.ModelTypePort:
                case PropagationTarget.ModelTypeSubmodel:
                case PropagationTarget.ModelTypeCustomMessage:
                case PropagationTarget.ModelTypeExternal:
                    UpdateReferenceForModelTypeChildrenChange(reason, targetType, objectId);
                    break;
                default:
                    UpdateReferencedByList(reason, targetType, objectId);
                    break;
            }
        }

        /// <summary>
        /// Returns the model instance ids of entries with this simulation id, in insertion order.
        /// Duplicates are kept, and an unknown id gives an empty list.
        /// </summary>
        public IList<long> GetModelInstancesId(long simulationId)
        {
            return referencedByList.Where(i => i.Item1 == simulationId).Select(i => i.Item2).ToList();
        }

        /// <summary>
        /// Counts entries, not distinct simulations, so each duplicate counts again.
        /// </summary>
        public int ReferenceCount => referencedByList.Count;

        /// <summary>
        /// Only the first entry's simulation is asked. On an empty list FirstOrDefault gives the
        /// default tuple, so the method returns false without calling the handler.
        /// </summary>
        public bool IsFluidUsedInSimulation()
        {
            var firstEntry = referencedByList.FirstOrDefault();
            return (firstEntry != default(ValueTuple<long, long, long>) && IsFluidUsedInSimulationHandler(firstEntry.Item1, this));
        }

        /// <summary>
        /// Every reason updates the list, but only Add, Delete, Rename and Update also re-solve.
        /// The list update acts only for the six reasons checked in
        /// UpdateReferenceByListForModelTypeChildrenChange, so any other reason here changes
        /// nothing.
        /// </summary>
        private void UpdateReferenceForModelTypeChildrenChange(PropagationReason reason, PropagationTarget targetType, long objectId)
        {
            switch (reason)
            {
                case PropagationReason.Add:
                case PropagationReason.Delete:
                case PropagationReason.Rename:
                case PropagationReason.Update:
                    UpdateReferencedByList(reason, targetType, objectId);
                    AnalyzeAndSolve();
                    break;
                case PropagationReason.UpdateWithoutAnalyzeSolve:
                    UpdateReferencedByList(reason, targetType, objectId);
                    break;
                case PropagationReason.DeleteWithoutAnalyzeSolve:
                    UpdateReferencedByList(reason, targetType, objectId);
                    break;
                default:
                    UpdateReferencedByList(reason, targetType, objectId);
                    break;
            }
        }

        /// <summary>
        /// Add and Rename pass the object id to the handler with -1 for simulation and parameter,
        /// then re-solve; other reasons only update the list. For a ModelType Delete the list is
        /// emptied. A PortType target goes through UpdateAllReferences instead, because
        /// UpdateReferencedByList does not group PortType with the types.
        /// </summary>
        private void UpdateReferenceForModelTypeChange(PropagationReason reason, PropagationTarget targetType, long objectId)
        {
            switch (reason)
            {
                case PropagationReason.Add:
                    UpdateReferenceHandler(-1, objectId, -1, reason, targetType);
                    AnalyzeAndSolve();
                    break;
                // The Delete notice goes out before the Rename one. For ModelType it empties the
                // list, so AnalyzeAndSolve afterwards reaches only entries present again by then,
                // such as any added during the handler calls. For PortType it keeps the entries
                // the handler returns true for.
                case PropagationReason.Rename:
                    UpdateReferencedByList(PropagationReason.Delete, targetType, objectId);
                    UpdateReferenceHandler(-1, objectId, -1, reason, targetType);
                    AnalyzeAndSolve();
                    break;
                default:
                    UpdateReferencedByList(reason, targetType, objectId);
                    break;
            }
        }

        /// <summary>
        /// Rename and Add work as on the model-type path. Here, though, the default case re-solves
        /// too, and the three listed update reasons update entries without re-solving.
        /// </summary>
        private void UpdateReferenceForFluidOrCurveTypeChange(PropagationReason reason, PropagationTarget targetType, long objectId)
        {
            switch (reason)
            {
                case PropagationReason.Rename:
                    UpdateReferencedByList(PropagationReason.Delete, targetType, objectId);
                    UpdateReferenceHandler(-1, objectId, -1, reason, targetType);
                    AnalyzeAndSolve();
                    break;
                case PropagationReason.Add:
                    UpdateReferenceHandler(-1, objectId, -1, reason, targetType);
                    AnalyzeAndSolve();
                    break;
                // For fluid and curve targets these reasons reach UpdateAllReferences, which keeps
                // the entries the handler accepts and sends no analyze-and-solve request.
                case PropagationReason.UpdateSimulationName:
                case PropagationReason.UpdateWithoutAnalyzeSolve:
                case PropagationReason.UpdateWithDelayedFlattening:
                    UpdateReferencedByList(reason, targetType, objectId);
                    break;
                // This includes Delete: the list is emptied and each old entry is notified first,
                // so the following AnalyzeAndSolve finds only entries added back in the meantime.
                default:
                    UpdateReferencedByList(reason, targetType, objectId);
                    AnalyzeAndSolve();
                    break;
            }
        }

        /// <summary>
        /// Sends one AnalyzeAndSolve request per distinct simulation id, with -1 for model instance
        /// and parameter. For entries (1,5,0), (1,6,2) and (2,5,0) the handler runs twice, once for
        /// simulation 1 and once for simulation 2.
        /// </summary>
        private void AnalyzeAndSolve()
        {
            foreach (var simId in referencedByList.Select(r => r.Item1).Distinct())
            {
                UpdateReferenceHandler((int)simId, -1, -1, PropagationReason.AnalyzeAndSolve, PropagationTarget.Any);
            }
        }

        /// <summary>
        /// The list-side counterpart of UpdateReference. Fluid components and unlisted targets
        /// update every entry, and fluid, curve and model types empty the list on Delete.
        /// Model-type children send the object id in place of the parameter index.
        /// </summary>
        private void UpdateReferencedByList(PropagationReason reason, PropagationTarget targetType, long objectId)
        {
            switch (targetType)
            {
                case PropagationTarget.FluidTypeComponent:
                    UpdateAllReferences(reason, targetType, objectId);
                    break;
                case PropagationTarget.CurveType:
                case PropagationTarget.FluidType:
                case PropagationTarget.ModelType:
                    UpdateReferenceByListForModelOrFluidOrCurveTypeChange(reason, targetType, objectId);
                    break;
                case PropagationTarget.ModelTypeVariable:
                case PropagationTarget.ModelTypeParameter:
                case PropagationTarget.ModelTypeCondition:
                case PropagationTarget.ModelTypeEquation:
                case PropagationTarget.ModelTypeConnection:
                case PropagationTarget.ModelTypePort:
                case PropagationTarget.ModelTypeSubmodel:
                case PropagationTarget.ModelTypeCustomMessage:
                case PropagationTarget.ModelTypeExternal:
                    UpdateReferenceByListForModelTypeChildrenChange(reason, targetType, objectId);
                    break;
                default:
                    UpdateAllReferences(reason, targetType, objectId);
                    break;
            }
        }

        /// <summary>
        /// For the six listed reasons, every entry is sent with objectId in place of its stored
        /// parameter index; for example, entry (3,7,2) with objectId 40 goes out as (3,7,40), and
        /// the stored entry is unchanged. Other reasons do nothing.
        /// </summary>
        private void UpdateReferenceByListForModelTypeChildrenChange(PropagationReason reason, PropagationTarget targetType, long objectId)
        {
            if (reason == PropagationReason.Add || reason == PropagationReason.Delete || reason == PropagationReason.Rename ||
                reason == PropagationReason.Update || reason == PropagationReason.DeleteWithoutAnalyzeSolve || reason == PropagationReason.UpdateWithoutAnalyzeSolve)
            {
                UpdateAllReferences(reason, targetType, objectId, true);
            }
        }

        private void UpdateReferenceByListForModelOrFluidOrCurveTypeChange(PropagationReason reason, PropagationTarget targetType, long objectId)
        {
            if (reason == PropagationReason.Delete)
                UpdateReferenceAndRemoveFromReferenceByList(reason, targetType);
            else
                UpdateAllReferences(reason, targetType, objectId);
        }

        /// <summary>
        /// The field is swapped for a new empty list before the loop. Anything added during handler
        /// calls lands in the new list, and the foreach over the old list is not disturbed, which
        /// would otherwise throw InvalidOperationException. Handler results are ignored, and every
        /// old entry is dropped.
        /// </summary>
        private void UpdateReferenceAndRemoveFromReferenceByList(PropagationReason reason, PropagationTarget targetType)
        {
            var currentList = referencedByList;
            referencedByList = new List<(long, long, long)>();
            foreach (var tuple in currentList)
            {
                UpdateReferenceHandler(tuple.Item1, tuple.Item2, tuple.Item3, reason, targetType);
            }
        }

        /// <summary>
        /// An index loop lets entries be removed mid-pass. After RemoveAt the index steps back:
        /// with [A,B,C] and B rejected, i returns to 0, then the increment to 1 reaches C. Count is
        /// re-read on each pass, so entries appended by the handler are visited too.
        /// </summary>
        private void UpdateAllReferences(PropagationReason reason, PropagationTarget targetType, long objectId, bool useObjectId = false)
        {
            for (int i = 0; i < referencedByList.Count; i++)
            {
                var tuple = referencedByList[i];
                if (!UpdateReferenceHandler(tuple.Item1, tuple.Item2, useObjectId ? objectId : tuple.Item3, reason, targetType))
                {
                    referencedByList.RemoveAt(i);
                    i--;
                }
            }
        }

        /// <summary>
        /// Appends without checking for duplicates.
        /// </summary>
        public void AddReferencedBy(long simId, long modelInstanceId, short paramIndex)
        {
            referencedByList.Add((simId, modelInstanceId, paramIndex));
        }

        /// <summary>
        /// Removes only the first equal entry, and a missing entry is ignored. When called through
        /// the interface, an omitted parameter index becomes -1.
        /// </summary>
        public void RemoveReferencedBy(long simId, long modelInstanceId, short paramIndex)
        {
            referencedByList.Remove((simId, modelInstanceId, paramIndex));
        }
    }
}
