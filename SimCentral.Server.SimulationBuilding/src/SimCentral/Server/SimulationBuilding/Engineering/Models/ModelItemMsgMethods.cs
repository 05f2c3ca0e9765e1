/*
 * Fills an ItemMsg's string, int and bool dictionaries, plus its ModelType, from a model's state:
 * type, classification, direction, port styling or connector endpoints, error flags, a
 * disconnected marker with its tooltip, degrees of freedom and permission flags. AssembleItemMsg
 * is the entry point; it first makes sure the three dictionaries exist and then runs the helpers
 * in a fixed order. Most helpers use Add, which throws if the key is already present, so the item
 * is expected to arrive without those keys. The port and connector helpers check ContainsKey first
 * and keep any value already set.
 */
using System;
using System.Collections.Generic;
using Ixvoto.Utilities;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.SimulationBuilding.Engineering.Exceptions;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.SimulationBuilding.Resources;

namespace SimCentral.Server.SimulationBuilding.Engineering.Models
{
    public static class ModelItemMsgMethods
    {
        /// <summary>
        /// Stored as the FromPort value when a connector has no FromPort.
        /// </summary>
        public const String DisconnectedFromPort = "<FromPath>";
        /// <summary>
        /// Stored as the ToPort value when a connector has no ToPort.
        /// </summary>
        public const String DisconnectedToPort = "<ToPath>";

        /// <summary>
        /// Mutates and returns the same item. Setup must run first because every later helper
        /// dereferences Strings, Ints or Bools. The cast of TopObject to ISimulation throws if
        /// TopObject is not null and is not an ISimulation.
        /// </summary>
        public static ItemMsg AssembleItemMsg(ModelBase model, ItemMsg item)
        {
            AssembleItemMsgSetup(item);

            item.ModelType = model.ModelType;

            AssembleItemMsgForStrings(model, item);
            AssembleItemMsgForPortAndConnector(model, item);
            AssembleErrorMessage(model,item);
            AssembleModelDeletedMessage(model, item, (ISimulation)model.TopObject);
            AssembleItemMsgForInts(model, item);
            AssembleItemMsgForBools(model, item);
            return item;
        }

        /// <summary>
        /// Adds the Disconnected flag and its tooltip only for models whose type is deleted or
        /// missing. Port connectors are skipped even in that case.
        /// </summary>
        private static void AssembleModelDeletedMessage(ModelBase model, ItemMsg item, ISimulation sim)
        {
            if (model.ModelTypeDeleted || model.ModelTypeMissing)
            {
                if (model is PortConnector)
                    return;

                item.AddString("Disconnected", "Disconnected");

                var disconnectedTooltip = GetDisconnectedTooltip(model, sim);
                item.AddString("DisconnectedTooltip", disconnectedTooltip);
            }
        }

        /// <summary>
        /// Picks one tooltip by priority, and the first non-empty choice wins. A non-empty
        /// fluid-mixed tooltip from a Flowsheet or ModelKernel beats everything else, even a
        /// deleted type. After that the order is deleted type, then missing type, then missing
        /// fluid types, then a missing curve type. If nothing matches, the result is empty.
        /// </summary>
        public static string GetDisconnectedTooltip(IModelBase model, ISimulation sim)
        {
            var disconnectedTooltip = string.Empty;
            var fsModel = model as NewCode.Flowsheet;
            if (fsModel != null)
                disconnectedTooltip = fsModel.Model.GetFluidMixedTooltip(sim);
            else
            {
                var modelKernel = model as NewCode.ModelKernel;
                if (modelKernel != null)
                    disconnectedTooltip = modelKernel.GetFluidMixedTooltip(sim);
            }

            if (!String.IsNullOrEmpty(disconnectedTooltip))
                return disconnectedTooltip;
            if (model.ModelTypeDeleted)
                disconnectedTooltip = model.GetModelTypeDeletedTooltip();
            else if (model.ModelTypeMissing)
                disconnectedTooltip = "Missing model types for one or more model instances.";
            else if (!HasFluidTypeTooltip(model, ref disconnectedTooltip))
                if (model.HasCurveTypeMissing)
                    disconnectedTooltip = model.MissingCurveTypeTooltip;
            return disconnectedTooltip;
        }

        /// <summary>
        /// Sets tooltip only when it returns true. For example, a count of 1 gives the model's
        /// specific tooltip, 3 gives the generic multiple-types text, and 0 leaves tooltip
        /// untouched and returns false.
        /// </summary>
        private static bool HasFluidTypeTooltip(IModelBase model, ref string tooltip)
        {
            var missingFluidTypesCount = model.MissingFluidTypesCount;
            if (missingFluidTypesCount == 1)
            {
                tooltip = model.GetFluidTypeMissingTooltip();
                return true;
            }

            // The count of 1 was handled above, so this catches zero or less.
            if (missingFluidTypesCount <= 1)
                return false;

            tooltip = "Multiple fluid types are missing.";
            return true;
        }

        /// <summary>
        /// ErrorsUpdated is always added, so the receiver gets an error refresh even when no flag
        /// is set. The input-error check is independent of the other two, while a specification
        /// error takes precedence over a solver error.
        /// </summary>
        private static void AssembleErrorMessage(ModelBase model, ItemMsg item)
        {
            item.AddString("ErrorsUpdated", "Errors");

            if (model.ErrorState.HasInputError)
            {
                item.AddString("InputError", "InputError");
                item.AddString("InputErrorTooltip", StringResources.TooltipRequiredData);
            }
            if (model.ErrorState.HasSpecificationError)
            {
                item.AddString("NotSolved", "NotSolved");
                item.AddString("NotSolvedTooltip", "Model cannot solve because the simulation is not specified properly.");
            }
            else if (model.ErrorState.HasSolverError)
            {
                item.AddString("NotSolved", "NotSolved");

                var sim = model.TopObject as Simulation;
                // The solver's own message is used only when the top object is a Simulation with
                // solve-on-sufficiency enabled. If the top object is not a Simulation, the
                // solver-disabled text is shown as well.
                if (sim != null && !sim.IsSolveOnSufficiencyDisabled)
                    item.AddString("NotSolvedTooltip", model.FetchModelNotSolvedErrorMessage());
                else
                    item.AddString("NotSolvedTooltip", "The model could not be solved because the solver is disabled.");
            }
        }

        /// <summary>
        /// These keys are added with Add, so they must not already be on the item; the port
        /// helper's AllowLineStyles key is a separate name.
        /// </summary>
        private static void AssembleItemMsgForBools(ModelBase model, ItemMsg item)
        {
            item.Bools.Add("ModelTypeDeleted", model.ModelTypeDeleted);
            item.Bools.Add("AllowEquations", model.AllowEquations);
            item.Bools.Add("AllowExternals", model.AllowExternals);
            item.Bools.Add("AllowVariables", model.AllowVariables);
            item.Bools.Add("AllowSubmodels", model.AllowSubmodels);
            item.Bools.Add("AllowPorts", model.AllowPorts);
            item.Bools.Add("IsValidAsSubmodel", model.IsValidAsSubmodel);
            item.Bools.Add("HideLibraryObject", model.HideLibraryObject);
            item.Bools.Add("IsHiddenModel", model.IsHiddenModel);
        }

        private static void AssembleItemMsgForStrings(ModelBase model, ItemMsg item)
        {
            AssignModelType(model, item);
            // The enum name is stored here, and ClassificationTypes gives the receiver the list of
            // allowed values.
            item.Strings.Add("Classification", model.Implementation.ToString());
            item.Strings.Add("ClassificationTypes", ModelBase.ImplementationTypes);
            item.Strings.Add("Direction", model.Direction.ToDeclaredName());
            item.Strings.Add("DirectionTypes", ModelBase.DirectionTypes);
            item.Strings.Add("SubmodelValidationMsg", model.ValidationMsg);
            item.Strings.Add("CanvasBackgroundColor", model.CanvasBackgroundColor);
            AssignSubmodelName(model, item);
        }
        private static void AssignSubmodelName(ModelBase model, ItemMsg item)
        {
            // The comparison ignores case, so "Pump1" against "pump1" adds nothing, while "Pump1"
            // against "Mixer" adds SubmodelName as "Mixer".
            if (!model.Name.Equals(model.OriginalSubmodelLastName, StringComparison.OrdinalIgnoreCase))
                item.Strings.Add("SubmodelName", model.OriginalSubmodelLastName);
        }

        private static void AssignModelType(ModelBase model, ItemMsg item)
        {
            // The ModelType string is present only when a primary key exists. It is separate from
            // item.ModelType, which is always set from model.ModelType.
            if (model.ModelTypePrimaryKey != null)
                item.Strings.Add("ModelType", model.ModelTypePrimaryKey.FullName);
        }

        private static void AssembleItemMsgForPortAndConnector(ModelBase model, ItemMsg item)
        {
            // Only InPort, OutPort and Connector models get extra entries. A Connector is cast to
            // PortConnector directly, so a connector model of any other class would throw.
            if (model.Implementation == ModelImplementationType.InPort ||
                model.Implementation == ModelImplementationType.OutPort)
                AssembleItemMsgPort(model, item);
            else if (model.Implementation == ModelImplementationType.Connector)
                AssembleItemMsgConnector((PortConnector) model, item);
        }

        private static void AssembleItemMsgSetup(ItemMsg item)
        {
            if (item.Strings == null)
                item.Strings = new Dictionary<String, String>();
            if (item.Ints == null)
                item.Ints = new Dictionary<String, int>();
            if (item.Bools == null)
                item.Bools = new Dictionary<string, bool>();
        }

        /// <summary>
        /// Endpoint paths are relative paths, and a null end uses the placeholder constants.
        /// </summary>
        private static void AssembleItemMsgConnector(PortConnector model, ItemMsg item)
        {
            if (item.Strings.ContainsKey("FromPort") == false)
            {
                var fromPortValue = model.FromPort != null ? model.FromPort.RelativePath : DisconnectedFromPort;
                item.Strings.Add("FromPort", fromPortValue);
            }
            if (item.Strings.ContainsKey("ToPort") == false)
            {
                var toPortValue = model.ToPort != null ? model.ToPort.RelativePath : DisconnectedToPort;
                item.Strings.Add("ToPort", toPortValue);
            }
            if (!item.Strings.ContainsKey("Implementation"))
                item.Strings.Add("Implementation", ModelImplementationType.Connector.ToString());

            // Hidden-model entries use the indexer, so they overwrite values the caller set,
            // unlike the endpoint keys above.
            var connectionModel = model as IConnectionModel;
            if (connectionModel == null || connectionModel.ReferencedModelInstance == null)
                return;

            var hiddenModel = (ModelBase)connectionModel.ReferencedModelInstance;

            item.Strings["UsingModelTypeName"] = hiddenModel.ModelType;
            item.Strings["ConnModelCommand"] = "Connect";
            item.Strings["HiddenModelName"] = hiddenModel.Name;
        }

        /// <summary>
        /// Each entry is written only if the caller has not already supplied it.
        /// </summary>
        private static void AssembleItemMsgPort(ModelBase model, ItemMsg item)
        {
            if (!item.Strings.ContainsKey("PortLineThickness"))
                item.Strings.Add("PortLineThickness", model.PortLineThickness);
            if (!item.Strings.ContainsKey("PortLineColor"))
                item.Strings.Add("PortLineColor", model.PortLineColor);
            if (!item.Strings.ContainsKey("PortLineStyle"))
                item.Strings.Add("PortLineStyle", model.PortLineStyle);
            if (!item.Ints.ContainsKey("ConnectionCount"))
                item.Ints.Add("ConnectionCount", model.ConnectionCount);
            if(!item.Bools.ContainsKey("AllowLineStyles"))
                item.Bools.Add("AllowLineStyles", model.AllowLineStyles);
        }

        /// <summary>
        /// Without a specification error, all four counts are 0. With one, a Flowsheet reports real
        /// over- and under-specified counts from the analyzer results, and gets no int entries at
        /// all when those results are unavailable. Any other model gets 1 for each key.
        /// </summary>
        private static void AssembleItemMsgForInts(ModelBase model, ItemMsg item)
        {
            if (model.ErrorState.HasSpecificationError)
            {
                if (model is Flowsheet)
                {
                    var simulation = model.TopObject as Simulation;
                    var analyzerResults = simulation?.SolnSimulation.AnalyzerResults;
                    if (analyzerResults != null)
                    {
                        // The Flowsheet branch never adds DegreesOfFreedom or
                        // DisplayDegreesOfFreedom.
                        item.Ints.Add("NumberOfOverSpecifications", analyzerResults.CalculateTotalNumberOfOverSpecifiedVariables());
                        item.Ints.Add("NumberOfUnderSpecifications", analyzerResults.CalculateTotalNumberOfUnderspecifiedVariables());
                    }
                }
                else
                {
                    item.Ints.Add("DegreesOfFreedom", 1);
                    item.Ints.Add("DisplayDegreesOfFreedom", 1);
                    item.Ints.Add("NumberOfOverSpecifications", 1);
                    item.Ints.Add("NumberOfUnderSpecifications", 1);
                }
            }
            else
            {
                item.Ints.Add("DegreesOfFreedom", 0);
                item.Ints.Add("DisplayDegreesOfFreedom", 0);
                item.Ints.Add("NumberOfOverSpecifications", 0);
                item.Ints.Add("NumberOfUnderSpecifications", 0);
            }
        }
    }
}
