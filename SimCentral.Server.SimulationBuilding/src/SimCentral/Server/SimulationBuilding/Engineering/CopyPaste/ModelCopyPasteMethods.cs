/*
 * Serializes a selection of flowsheet objects into one XML string for copying. Selected keys are
 * resolved to objects and normalized into (object, port name) pairs. Duplicate variable references
 * are then dropped, and the pairs are written under a single CopyObjects root. The XML is built in
 * a fixed order: models and connectors, shapes, variable references, flowsheet equations, then the
 * chart and table assemblers. All steps share one list and append to one element, so the calls
 * must run in the order CopySimObjectsToXml gives.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using SimCentral.Server.Repository.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.SimulationBuilding.Engineering;
using SimCentral.Server.SimulationBuilding.Engineering.Equations;
using SimCentral.Server.SimulationBuilding.Engineering.Graphical;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Engineering.Tables;
using SimCentral.Server.SimulationBuilding.Engineering.ThermoDiagrams;
using SimCentral.Server.SimulationBuilding.Engineering.Trends;

namespace SimCentral.Server.SimulationBuilding.Engineering.CopyPaste
{
    public static class ModelCopyPasteMethods
    {
        /// <summary>
        /// XML namespace used for every element name built in this class and handed to each helper
        /// assembler call.
        /// </summary>
        public static readonly XNamespace Ns = "http://ZaldeLin.Com/NextGenSim/Schema2.0.0";

        /// <summary>
        /// Keys with no matching object are skipped, so an empty or fully unknown key list still
        /// returns an empty CopyObjects element.
        /// </summary>
        internal static string CopySimObjectsToXml(IFlowsheet flowsheet, IEnumerable<string> simObjectKeys)
        {
            var copiedSimObjects = GetCopiedSimObjects(flowsheet, simObjectKeys);

            RemoveDuplicateReferences(copiedSimObjects);

            return AssembleSimObjectToXml(flowsheet, copiedSimObjects);
        }

        /// <summary>
        /// Only VariableReference entries are deduplicated, and the first occurrence is kept; other
        /// types may repeat. Example: [R, M, R] with R a reference gives removeList [2], leaving
        /// [R, M].
        /// </summary>
        internal static void RemoveDuplicateReferences(List<(ISimObject simObject, string portName)> copiedSimObjects)
        {
            var foundObjects = new HashSet<ISimObject>(copiedSimObjects.Count);
            var removeList = new List<int>();
            for (var i = 0; i < copiedSimObjects.Count; i++)
            {
                if (copiedSimObjects[i].simObject.ItemType != SimObject.ItemTypes.VariableReference) continue;
                if (!foundObjects.Add(copiedSimObjects[i].simObject))
                {
                    removeList.Add(i);
                }
            }

            // Removing the highest index first keeps lower indices valid. With [1, 3], removing 1
            // first would shift the entry at 3 down to 2.
            removeList.Reverse();
            foreach (var i in removeList)
            {
                copiedSimObjects.RemoveAt(i);
            }
        }

        /// <summary>
        /// Models and connectors receive the pairs so each port name travels with its model. The
        /// later steps only need the bare objects.
        /// </summary>
        static string AssembleSimObjectToXml(IFlowsheet flowsheet, List<(ISimObject simObject, string portName)> modelList)
        {
            var copiedElement = new XElement(Ns + "CopyObjects");

            var copiedSimObjects = modelList.Select(a => a.simObject).ToList();

            CopyModelsAndConnectors(flowsheet, modelList, copiedElement);
            CopyShapes(copiedSimObjects, copiedElement);
            CopyVariableReferences(copiedSimObjects, copiedElement);
            CopyFlowsheetEquations(copiedSimObjects, copiedElement);
            foreach (var copyAssembler in CopyFlowsheetChildrenAssemblers)
            {
                copyAssembler.CopyCollection(copiedSimObjects, copiedElement);
            }

            return copiedElement.ToString();
        }

        static void CopyShapes(IEnumerable<ISimObject> copiedSimObjects, XElement copiedElement)
        {
            // Shapes are picked out by type and passed on only when at least one is present.
            var graphicalObjects = copiedSimObjects.OfType<Shape>().ToList();
            if (graphicalObjects.Count > 0)
                ModelImportExportMethods.AssembleSelectedGraphicDataShapes(Ns, copiedElement, graphicalObjects);
        }

        static void CopyModelsAndConnectors(IFlowsheet flowsheet, IEnumerable<(ISimObject simObject, string portName)> copiedSimObjects, XElement copiedElement)
        {
            // Keeps only model entries, each paired with the port name it was selected through.
            var signalModelCel = copiedSimObjects
                .Where(a => a.simObject is IModelBase)
                .Select(a => ((IModelBase) a.simObject, a.portName))
                .ToList();
            var copiedModels = signalModelCel.Select(a => a.Item1).ToList();

            if (copiedModels.Count > 0)
            {
                // The flowsheet's owner is taken to be the simulation; the models are marked as copied.
                ModelImportExportMethods.AssembleSelectedModels(Ns, flowsheet, copiedElement, signalModelCel, isCopied: true, sim: (ISimulationInternal) ((ISimObject) flowsheet).Owner);
                // The snapshot runs after the models have been written into the same element.
                // Connectors are then assembled for those same models.
                ModelSnapshot.TakeSnapshot(copiedModels, copiedElement);
                ModelImportExportMethods.AssembleSelectedConnectors(Ns, copiedElement, copiedModels, (ISimulationInternal) ((ISimObject) flowsheet).Owner);
            }
        }

        static void CopyVariableReferences(IEnumerable<ISimObject> copiedSimObjects, XContainer copiedElement)
        {
            // Only VariableReference instances are serialized here; the step is skipped when there
            // are none.
            var graphicalObjects = copiedSimObjects.OfType<VariableReference>().ToList();
            if (graphicalObjects.Count > 0)
                GraphicalDataImportExportMethods.AssembleReferencesToXml(graphicalObjects, Ns, copiedElement);
        }

        static void CopyFlowsheetEquations(IEnumerable<ISimObject> copiedSimObjects, XContainer copiedElement)
        {
            var fsEquations = copiedSimObjects.OfType<IFlowsheetEquation>().ToList();
            foreach (var flowsheetEquation in fsEquations)
            {
                // Variable and parameter data is appended before the equation message. It
                // therefore stays in the output even when the message below is null and the
                // equation is skipped.
                GraphicalDataImportExportMethods.AssembleVarParamFromFlowsheetEquation(flowsheetEquation, Ns, copiedElement);
                var element = EquationImportExportMethods
                    .AssembleSimulationXmlMsg(flowsheetEquation, Ns, Array.Empty<XElement>());
                if (element == null)
                    continue;

                var equationTemplate = flowsheetEquation.GetTemplate();
                if (equationTemplate.SolnEquation != null)
                {
                    // Joins the template's mapped variable names with commas; map values "T" and
                    // "P" give "T,P".
                    var variableNames = string.Join(",", equationTemplate.SolnEquation.VariableMaps.Values);
                    var variables = new XElement(Ns + "VariableNames", variableNames);

                    element.Add(variables);
                }

                copiedElement.Add(element);
            }
        }

        /// <summary>
        /// Runs in array order after the equations. Each assembler receives the full object list
        /// and the shared root element.
        /// </summary>
        private static readonly IReadOnlyCollection<ISimObjectCopyCollection> CopyFlowsheetChildrenAssemblers = new ISimObjectCopyCollection[]
        {
            new TableImportExportMethods(),
            new TrendImportExportMethods(),
            new TrendReferenceCopyCollection(),
            new ProfileImportExportMethods(),
            new ProfileReferenceCopyCollection(),
            new HeatCurveImportExportMethods(),
            new PhaseEnvelopeImportExportMethods(),
            new BVLEImportExportMethods(),
            new TernaryPhaseDiagramImportExportMethods(),
        };

        /// <summary>
        /// Resolves each key by name through the flowsheet's primary key dictionary. Output follows
        /// key order, and models are routed to the container handler while everything else goes to
        /// the object handler.
        /// </summary>
        static List<(ISimObject simObject, string portName)> GetCopiedSimObjects(IFlowsheet flowsheet, IEnumerable<string> simObjectKeys)
        {
            var copiedSimObjects = new List<(ISimObject simObject, string portName)>();
            foreach (var simObjectKey in simObjectKeys)
            {
                if (!((ISimObject) flowsheet).PrimaryKeyDictionary.TryGetValueFromName(new NameKey(simObjectKey), out var simObject))
                    continue;

                switch (simObject)
                {
                    case IModelBase model:
                        GetCopiedObjectsForGraphicalContainer(flowsheet, model, simObject, copiedSimObjects);
                        break;
                    default:
                        GetCopiedObjectsForGraphicalObject(simObject, copiedSimObjects);
                        break;
                }
            }

            return copiedSimObjects;
        }

        private static void GetCopiedObjectsForGraphicalObject(ISimObject simObject, List<(ISimObject, string)> copiedEngineeringTypes)
        {
            switch (simObject)
            {
                case IFlowsheetEquation _:
                    copiedEngineeringTypes.Add((simObject, string.Empty));
                    return;
                // The owner is checked against IFlowsheet first because the flowsheet itself is
                // treated as an IModelBase elsewhere. A child of a model, such as port "Inlet" on
                // model M, is recorded as (M, "Inlet").
                case var _ when !(simObject.Owner is IFlowsheet) && simObject.Owner is IModelBase modelBase:
                    copiedEngineeringTypes.Add(((ISimObject) modelBase, simObject.Name));
                    return;
                default:
                    copiedEngineeringTypes.Add((simObject, string.Empty));
                    break;
            }
        }

        private static void GetCopiedObjectsForGraphicalContainer(IFlowsheet flowsheet, IModelBase model, ISimObject simObject, List<(ISimObject, string)> copiedEngineeringTypes)
        {
            IModelBase returnModel = null;

            // For a hidden model, the first element of the submodel's array is matched against the
            // flowsheet's connection models. A match replaces the model in the copy list;
            // otherwise the model itself is added.
            if (((IModelInstance) model).IsHiddenModel)
            {
                var hiddenModelKernel = ((NewCode.Submodel) model).Arr.Element[0];
                returnModel = (IModelBase) ((IModelBase) flowsheet).GetConnectors().OfType<IConnectionModel>()
                    .FirstOrDefault(c => c.ReferencedModelInstance.Equals(hiddenModelKernel));
            }
            copiedEngineeringTypes.Add(returnModel == null ? ((ISimObject) model, string.Empty) : ((ISimObject) returnModel, string.Empty));
        }
    }
}
