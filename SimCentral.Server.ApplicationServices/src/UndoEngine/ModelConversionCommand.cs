/*
 * Makes a hide, show, make or remove model conversion undoable. The constructor builds a tooltip
 * from the action and logs a user command. Execute applies the recorded action to ModelIds, and
 * Unexecute applies the inverse action to ConvertedModelIds, both under the simulation's write
 * lock. After each conversion, ConvertModels stores the returned ids in the other list, so the two
 * lists stay paired across repeated undo and redo. The ModelConversionData object is changed in
 * place, and the same snapshot is passed to every flowsheet conversion.
 */
namespace SimCentral.Server.ApplicationServices.UndoEngine
{
    using System;
    using System.Collections.Generic;

    using NextGenServices.Contract.ISimSessionService.Messages;

    using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
    using SimCentral.Server.SimulationBuilding.Interfaces;

    using Ixvoto.Utilities;

    using JetBrains.Annotations;

    using NewCode;

    using SimCentral.Server.ApplicationServices.UoWProcessor;
    using SimCentral.Server.Shared;
    using SimCentral.Server.SimulationBuilding;
    using SimCentral.Server.SimulationBuilding.Managers;

    using Resources = SimCentral.Server.SimulationBuilding.Resources;

    public class ModelConversionCommand : SimCentral.Server.SimulationBuilding.UndoEngine.IUndoRedoCommand
    {
        public string Tooltip { get; set; }

        public string UserName { get; set; }

        public int SessionId { get; set; }

        public string CustomData { get; set; }

        /// <summary>
        /// Empty, because this command keeps no unit-of-work groups.
        /// </summary>
        public void UpdateUoWGroups(UnitOfWorkMsg unitOfWorkMsg)
        {
        }

        #region Constructor
        public ModelConversionCommand(ISimulationInternal simulation, ModelConversionData modelConversionData, IHintedSnapshot snapshot)
        {
            this.simulation = simulation;
            this.modelConversionData = modelConversionData;
            this.snapshot = snapshot;

            // More than one converted id gives a generic multi-model tooltip, which is also the
            // logged text; zero or one id takes the single-model path, where the log gets the
            // longer text built by the helper.
            if (this.modelConversionData.ConvertedModelIds.Count > 1)
            {
                Tooltip = GetTooltipWhenMultipleModelsConverted();
                SimManager.LogUserCommand((ISimulation)simulation, Tooltip, false);

            }
            else
            {
                string modelName = string.Empty;

                // modelName receives the helper's override text, not the bare model name; it stays
                // empty when the action is none of the four or the model is not found.
                Tooltip = GetTooltipWhenOneModelConverted(simulation, ref modelName);
                SimManager.LogUserCommand((ISimulation)simulation, modelName, false);
            }

            UserName = modelConversionData.UserName;
        }

        /// <summary>
        /// Returns the action's tooltip followed by the model name, and through the ref parameter a
        /// longer text that adds a third part. For example, hiding a model named M1 with using type
        /// T returns the hide tooltip plus " M1" and sets the override to the tooltip plus " M1 T".
        /// If the lookup fails, the name and override stay empty and the result is the tooltip with
        /// a trailing space.
        /// </summary>
        private string GetTooltipWhenOneModelConverted(ISimulationInternal simulation, ref string overrideTooltip)
        {
            var modelName = string.Empty;
            var tooltip = string.Empty;

            overrideTooltip = string.Empty;

            switch (modelConversionData.Action)
            {
                case UpdateUoWProcessor.MessageType.HideModel:
                    tooltip = Resources.StringResources.TooltipHideModelChange;

                    // Hide reads the first entry of ModelIds, while the other three actions read
                    // the first entry of ConvertedModelIds.
                    if (modelConversionData.ModelIds.Count > 0)
                    {
                        // get model name to overrite the logform
                        if (simulation.PrimaryKeyDictionary.TryGetValueFromHandle(modelConversionData.ModelIds[0],
                            out ISimObject simobj))
                        {
                            modelName = simobj.Name;
                            overrideTooltip = string.Format(System.Globalization.CultureInfo.InvariantCulture,
                                                            "{0} {1} {2}", tooltip, modelName, modelConversionData.UsingModelTypeName);

                        }
                    }

                    break;
                case UpdateUoWProcessor.MessageType.ShowModel:
                    tooltip = Resources.StringResources.TooltipShowModelChange;

                    if (modelConversionData.ConvertedModelIds.Count > 0)
                    {
                        // get model name to overrite the logform
                        if (simulation.PrimaryKeyDictionary.TryGetValueFromHandle(modelConversionData.ConvertedModelIds[0],
                            out ISimObject simobj))
                        {
                            modelName = simobj.Name;

                            // For show, the third part is the primary key of the kernel's source
                            // model type rather than the using model type name.
                            var modelKernel = ModelExtensionHelper.GetModelKernel((IModelBase)simobj);

                            overrideTooltip = string.Format(System.Globalization.CultureInfo.InvariantCulture,
                                                            "{0} {1} {2}", tooltip, modelName, modelKernel.SourceModelType.PrimaryKey.ToString());
                        }
                    }

                    break;
                case UpdateUoWProcessor.MessageType.MakeModel:
                    tooltip = Resources.StringResources.TooltipMakeModelChange;

                    if (modelConversionData.ConvertedModelIds.Count > 0)
                    {
                        // get model name to overrite the logform
                        if (simulation.PrimaryKeyDictionary.TryGetValueFromHandle(modelConversionData.ConvertedModelIds[0],
                            out ISimObject simobj))
                        {
                            // For make, the name is the converted connector model's old input
                            // connector name; the cast throws if the object is not a
                            // ConnectorModel.
                            modelName = ((ConnectorModel)simobj).OldInputConnectorName;
                            overrideTooltip = string.Format(System.Globalization.CultureInfo.InvariantCulture,
                                                            "{0} {1} {2}", tooltip, modelName, modelConversionData.UsingModelTypeName);
                        }
                    }

                    break;
                case UpdateUoWProcessor.MessageType.RemoveModel:
                    tooltip = Resources.StringResources.TooltipRemoveModelChange;

                    if (modelConversionData.ConvertedModelIds.Count > 0)
                    {
                        // get model name to overrite the logform
                        if (simulation.PrimaryKeyDictionary.TryGetValueFromHandle(modelConversionData.ConvertedModelIds[0], 
                            out ISimObject simobj))
                        {
                            modelName = simobj.Name;

                            overrideTooltip = string.Format(System.Globalization.CultureInfo.InvariantCulture,
                                                            "{0} {1} {2}", tooltip, modelName, modelConversionData.UsingModelTypeName);
                        }
                    }
                    break;
            }

            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} {1}", tooltip, modelName);
        }

        /// <summary>
        /// Only the action picks the text; an action outside the four leaves it empty.
        /// </summary>
        private string GetTooltipWhenMultipleModelsConverted()
        {
            var tooltip = string.Empty;
            switch (modelConversionData.Action)
            {
                case UpdateUoWProcessor.MessageType.HideModel:
                    tooltip = Resources.StringResources.TooltipHideMultipleModelChange;
                    break;
                case UpdateUoWProcessor.MessageType.ShowModel:
                    tooltip = Resources.StringResources.TooltipShowMultipleModelChange;
                    break;
                case UpdateUoWProcessor.MessageType.MakeModel:
                    tooltip = Resources.StringResources.TooltipMakeMultipleModelChange;
                    break;
                case UpdateUoWProcessor.MessageType.RemoveModel:
                    tooltip = Resources.StringResources.TooltipRemoveMultipleModelChange;
                    break;
            }

            return tooltip;
        }

        #endregion Constructor

        #region Public Methods

        [MustUseReturnValue, NotNull]
        public System.Threading.Tasks.Task<AnalyzeAndSolveResult> Execute(int sessionId)
        {
            try
            {
                // The finally block releases the write lock whether the conversion returns or
                // throws.
                simulation.SimulationLock.EnterWrite();

                return ConvertModels(modelConversionData.Action, modelConversionData.ModelIds);
            }
            finally
            {
                simulation.SimulationLock.ExitWrite();
            }
        }

        [MustUseReturnValue, NotNull]
        public System.Threading.Tasks.Task<AnalyzeAndSolveResult> Unexecute(int sessionId)
        {
            try
            {
                simulation.SimulationLock.EnterWrite();

                // An action outside the four maps to Unknown, which ConvertModels answers with a
                // completed result without touching either id list.
                UpdateUoWProcessor.MessageType unexecuteModelConversionAction =
                    GetUnexecuteModelConversionAction();

                return ConvertModels(unexecuteModelConversionAction,
                                     modelConversionData.ConvertedModelIds);
            }
            finally
            {
                simulation.SimulationLock.ExitWrite();
            }
        }

        #endregion Public Methods
        /// <summary>
        /// Empty, like PreDelete: model conversions have no new-item tooltip and nothing to release
        /// before deletion.
        /// </summary>
        public void SetTooltipForNewItem()
        {
        }

        public void PreDelete()
        {
        }

        #region Private Methods
        [MustUseReturnValue,NotNull]
        private System.Threading.Tasks.Task<AnalyzeAndSolveResult> ConvertModels(UpdateUoWProcessor.MessageType messageType, IList<long> modelIds)
        {
            // Each flowsheet call fills convertedModelIds with the ids after conversion; hide also
            // returns two further outputs, which are discarded.
            IList<long> convertedModelIds;
            System.Threading.Tasks.Task<AnalyzeAndSolveResult> analyzeSolveTask;
            switch (messageType)
            {
              
                case UpdateUoWProcessor.MessageType.HideModel:
                    analyzeSolveTask = simulation.MainIFlowsheet.HideModelById(
                        modelIds, snapshot, out convertedModelIds, out _, out _);
                    break;
                case UpdateUoWProcessor.MessageType.ShowModel:
                    analyzeSolveTask = simulation.MainIFlowsheet.ShowModelById(
                        modelIds, snapshot, out convertedModelIds);
                    break;
                case UpdateUoWProcessor.MessageType.MakeModel:
                    analyzeSolveTask = simulation.MainIFlowsheet.MakeModelById(
                        modelIds, modelConversionData.UsingModelTypeName, snapshot, out convertedModelIds);
                    break;
                case UpdateUoWProcessor.MessageType.RemoveModel:
                    analyzeSolveTask = simulation.MainIFlowsheet.RemoveModelById(
                        modelIds, snapshot, out convertedModelIds);
                    break;
                default:
                    return AnalyzeAndSolveResult.CompletedTask;
            }

            // in redo case, ModelIds contains the converted Ids as ModelIds are never modified by Unexecute()
            // so update the appropriate id lists after redo convert op
            if (modelIds == modelConversionData.ConvertedModelIds)
            {
                // The comparison is by reference. Unexecute passes the ConvertedModelIds list
                // itself, so its result replaces ModelIds; Execute passes ModelIds, so its result
                // replaces ConvertedModelIds. For example, hiding list A stores the result B in
                // ConvertedModelIds, undo shows B and stores its result C in ModelIds, and redo
                // then hides C.
                modelConversionData.ModelIds = convertedModelIds;
            }
            else
            {
                modelConversionData.ConvertedModelIds = convertedModelIds;
            }

            return analyzeSolveTask;
        }
        private UpdateUoWProcessor.MessageType GetUnexecuteModelConversionAction()
        {
            // Hide and show invert each other, as do make and remove; any other action stays
            // Unknown.
            var revertAction = UpdateUoWProcessor.MessageType.Unknown;
            switch (modelConversionData.Action)
            {
                case UpdateUoWProcessor.MessageType.HideModel:
                    revertAction = UpdateUoWProcessor.MessageType.ShowModel;
                    break;
                case UpdateUoWProcessor.MessageType.ShowModel:
                    revertAction = UpdateUoWProcessor.MessageType.HideModel;
                    break;
                case UpdateUoWProcessor.MessageType.MakeModel:
                    revertAction = UpdateUoWProcessor.MessageType.RemoveModel;
                    break;
                case UpdateUoWProcessor.MessageType.RemoveModel:
                    revertAction = UpdateUoWProcessor.MessageType.MakeModel;
                    break;
            }

            return revertAction;
        }
        #endregion Private Methods

        readonly ISimulationInternal simulation;
        /// <summary>
        /// This is the caller's object, and every conversion reassigns one of its id lists.
        /// </summary>
        readonly ModelConversionData modelConversionData;
        readonly IHintedSnapshot snapshot;
    }
}
