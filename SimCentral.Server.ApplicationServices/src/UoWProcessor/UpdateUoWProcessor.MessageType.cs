/*
 * Kinds of unit-of-work message that the parsers return as their outcome. Unknown marks a message
 * that was not recognised, and two aliases give extra names to existing values.
 */
namespace SimCentral.Server.ApplicationServices.UoWProcessor
{
    public partial class UpdateUoWProcessor : IUpdateUoWProcessor
    {
        #region Declarations

        /// <summary>
        /// Members without explicit values are numbered from 0 in declaration order. Inserting one
        /// in the middle shifts every later value, which changes any stored or compared number.
        /// </summary>
        public enum MessageType
        {
            Generic,
            AddModelOrPortToSimulation,
            AddTrend,
            AddModelReference,
            AddTrendReference,
            AddProfileReference,
            AddVariableReference,
            AddShape,
            AddModelAndConnectorsToSimulation,
            ChangeModelGraphicalAttribute,
            ChangeModelPlotGraphicalAttribute,
            ChangeParameter,
            ChangeShapeGraphicalAttribute,
            ChangeTrendGraphicalAttribute,
            ChangeVariableReferenceGraphicalAttribute,
            ChangePlotReferenceGraphicalAttribute,
            ChangeVariable,
            ChangeFlowsheetEquation,
            ConnectTwoModels,
            DeleteItemsOnFlowsheet,
            DisconnectPortConnection,
            RenameModelInstance,
            SetPortConnectorPositions,
            ChangeModelType,
            Skip,
            LayoutChangeGraphicalAttributeData,
            ProcessSimulationReferencedLibrary,
            HideModel,
            ShowModel,
            MakeModel,
            RemoveModel,
            ExternalTagMappingData,
            /// <summary>
            /// The value the parsers return, with a null result, when a message does not match.
            /// </summary>
            Unknown,
            ProcessSimulationFlags,
            AddFlowsheetEquation,
            AddFlowsheetVariableOrParameter,
            AddMultipleItems,
            SetCanvasBackgroundColor,
            ResetToDefault,
            ChangeMultipleParameter,
            Snapshot,
            AddTimeSeries,
            DeleteTimeSeries,
            RenameGraphicalContainerObject,
            RenameGraphicalObject,
            ExtensionModel,
            AddProfileItem,
            UpdateProfileItem,
            DeleteProfileItem,
            AddProfileVariableItem,
            DeleteProfileVariableItem,
            UpdatePreferences,
            AddGraphicalObject,
            Description,
            AddModelAndModelReferences,
            ConnectionModelConfiguration,
            AddGraphicalFlowsheet,
            // The names the new-item decoder gives a trend plot and a trend plot by reference.
            AddPlot = AddTrend,
            /// <summary>
            /// An alias with the same value as AddTrendReference (4). ToString on that value may
            /// give either name. A member appended after this one without a value would get 5 and
            /// collide with AddProfileReference.
            /// </summary>
            AddProfilePlot = AddTrendReference,
        }
        #endregion Declarations
    }
}
