/*
 * Turns a flowsheet, or a selection of its models and connectors, into an XML export tree. The
 * public AssembleSimulationXmlMsg builds the FlowSheet element and its preference flags. The
 * private overload then appends parameters, variables, equations, sub-flowsheets, models,
 * connectors, connection-model settings and graphic data, in that order, and finishes with each
 * collection assembler in flowsheetAssembler. Most sections go through AddXmlElements, which drops
 * any element whose text content is empty, so sections with nothing to say disappear from the
 * output. The GetUniqueName overloads strip trailing digits from a name before asking the owner
 * for a free name.
 */
using Ixvoto.RuleEngine;
using NewCode;
using SimCentral.Server.LibraryManagement.Engineering.Models;
using SimCentral.Server.LibraryManagement.Engineering.Visitors;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Equations;
using SimCentral.Server.SimulationBuilding.Engineering.Graphical;
using SimCentral.Server.SimulationBuilding.Engineering.Parameters;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Engineering.Tables;
using SimCentral.Server.SimulationBuilding.Engineering.ThermoDiagrams;
using SimCentral.Server.SimulationBuilding.Engineering.Trends;
using SimCentral.Server.SimulationBuilding.Engineering.Variables;
using SimCentral.Server.SimulationBuilding.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using ModelKernel = NewCode.ModelKernel;
using GraphicalContainer = SimCentral.Server.SimulationBuilding.Engineering.Graphical.GraphicalContainer;

namespace SimCentral.Server.SimulationBuilding.Engineering.Models
{
    public static class ModelImportExportMethods
    {
        /// <summary>
        /// Shared, stateless assemblers run after the graphic data, in array order, so their
        /// sections appear in the export in exactly this sequence.
        /// </summary>
        private static readonly IReadOnlyCollection<ISimObjectImportExportCollection<IFlowsheet>> flowsheetAssembler = new ISimObjectImportExportCollection<IFlowsheet>[]
        {
            new TableImportExportMethods(),
            new HeatCurveImportExportMethods(),
            new PhaseEnvelopeImportExportMethods(),
            new BVLEImportExportMethods(),
            new TernaryPhaseDiagramImportExportMethods(),
            new TrendImportExportMethods(),
            new ProfileImportExportMethods()
        };

        /// <summary>
        /// Needs the Connections element that AssembleConnectors wrote earlier, so it must run
        /// after AssembleConnectors; otherwise it creates its own Connections element.
        /// </summary>
        private static void AssembleConnectionModelsConfiguration(XNamespace ns, IFlowsheet mod, XContainer element)
        {
            // Only connection models with a non-empty ConfiguredModel are exported; TopObject must
            // be an ISimulation or the cast throws.
            var connectionModelConfigurations = ((ISimulation)mod.TopObject).ConnectionModels.Where(item=> !string.IsNullOrEmpty(item.ConfiguredModel)).ToArray();
            if (connectionModelConfigurations.Length != 0)
            {
                XElement xmlElementConnectionModels = new XElement(ns + "ConnectionModels");
                AssembleConnectionModels(ns, connectionModelConfigurations, xmlElementConnectionModels);
                // Matching on LocalName finds the element whatever namespace it was written with.
                XElement xmlElementConnections = element.Elements().FirstOrDefault(a => a.Name.LocalName == "Connections");
                if (xmlElementConnections is null)
                {
                    // A new Connections wrapper is created only when the ConnectionModels content
                    // has text; when Connections already exists, ConnectionModels is appended
                    // without that check.
                    if (!string.IsNullOrEmpty(xmlElementConnectionModels.Value))
                    {
                        xmlElementConnections = new XElement(ns + "Connections");
                        xmlElementConnections.Add(xmlElementConnectionModels);
                        AddXmlElements(element, xmlElementConnections);
                    }
                }
                else
                {
                    xmlElementConnections.Add(xmlElementConnectionModels);
                }
            }
        }

        private static void AssembleConnectionModels(XNamespace ns, IEnumerable<ConnectionModelConfiguration> connectionModels,
            XElement xmlElement)
        {
            foreach (var instance in connectionModels)
            {
                ModelConnectorImportExportMethods.AssembleConnectionModelsConfiguration(instance, ns, xmlElement);
            }
        }

        /// <summary>
        /// Each sub-flowsheet becomes a FlowSheet entry holding its Name and its GraphicData; the
        /// FlowSheets wrapper is dropped by AddXmlElements when none of that carries text.
        /// </summary>
        private static void AssembleFlowsheet(XNamespace ns, IFlowsheet flowsheet, XElement element)
        {
            if (flowsheet.SubFlowsheets.Any())
            {
                XElement xmlElementFlowsheets = new XElement(ns + "FlowSheets");
                foreach (var subflowSheet in flowsheet.SubFlowsheets)
                {
                    XElement subFlowsheetXmlFile = new XElement(ns + "FlowSheet",
                        new XElement(ns + "Name", subflowSheet.Name));
                    // writeName is false here because the sub-flowsheet's name is already written
                    // in the sibling Name element.
                    AssembleGraphicDataModel(ns, subflowSheet, subFlowsheetXmlFile, false);
                    xmlElementFlowsheets.Add(subFlowsheetXmlFile);
                }
                AddXmlElements(element, xmlElementFlowsheets);
            }
        }

        private static void AssembleGraphicDataModel(XNamespace ns, ICanvasGraphicalObject graphicalObject,
            XElement element, bool writeName = true)
        {
            XElement xmlElementGraphicData = new XElement(ns + "GraphicData");
            XElement xmlElementGraphicDataModels = GraphicalDataImportExportMethods.AssembleSimulationXmlMsgModels(graphicalObject,
                ns, writeName);
            if (xmlElementGraphicDataModels != null)
            {
                xmlElementGraphicData.Add(xmlElementGraphicDataModels);
            }
            // An empty GraphicData element, for example when the graphical assembler returned
            // null, is left out.
            AddXmlElements(element, xmlElementGraphicData);
        }

        /// <summary>
        /// Entry point for a whole flowsheet. The extra elements passed by the caller become the
        /// first children, ahead of Name and Description.
        /// </summary>
        public static XElement AssembleSimulationXmlMsg(IFlowsheet fs, XNamespace ns, params XElement[] elements)
        {
            // XElement ignores null content and adds every element of the array, so an empty
            // params array just gives an empty FlowSheet.
            XElement xmlFile = new XElement(ns + "FlowSheet", (object)null, (object?)elements);

            if (!string.IsNullOrEmpty(fs.Name))
            {
                XElement xmlElementName = new XElement(ns + "Name", fs.Name);
                xmlFile.Add(xmlElementName);
            }
            if (!string.IsNullOrEmpty(fs.Description))
            {
                XElement xmlElementDescription = new XElement(ns + "Description", fs.Description);
                xmlFile.Add(xmlElementDescription);
            }

            // Each display preference is written only when it is false, as an element with the
            // text "false"; a true preference produces no element.
            if (!fs.AvoidObstacles)
            {
                SetPreferenceValue(ns, xmlFile, "AvoidObstacles");
            }
            if (!fs.ShowConnectorLabel)
            {
                SetPreferenceValue(ns, xmlFile, "ShowConnectorLabel");

            }
            if (!fs.IsLabelPositionLocked)
            {
                SetPreferenceValue(ns, xmlFile, "IsLabelPositionLocked");
            }
            if (!fs.ShowModelLabel)
            {
                SetPreferenceValue(ns, xmlFile, "ShowModelLabel");
            }

            AssembleSimulationXmlMsg(fs, xmlFile, ns);
            return xmlFile;
        }

        /// <summary>
        /// The order of these calls is the order of the sections in the file.
        /// AssembleConnectionModelsConfiguration also relies on AssembleConnectors having run
        /// before it.
        /// </summary>
        private static void AssembleSimulationXmlMsg(IFlowsheet fs, XElement element, XNamespace ns)
        {
            AssembleFlowsheetParameters(ns, fs, element);
            AssembleVariables(ns, fs, element);
            AssembleEquations(ns, fs, element);

            AssembleFlowsheet(ns, fs, element);
            AssembleModels(ns, fs, element);
            AssembleConnectors(ns, fs, element);
            AssembleConnectionModelsConfiguration(ns, fs, element);
            // The flowsheet must also implement IInternalFlowsheet, because the graphic data reads
            // its Trends and Profiles.
            AssembleGraphicData(ns, (IInternalFlowsheet)fs, element);

            foreach (var iAssembler in flowsheetAssembler)
            {
                iAssembler.AssembleCollection(ns, fs, element);
            }
        }

        private static void SetPreferenceValue(XNamespace ns, XElement parentElement, string key)
        {
            var xmlElementPreference = new XElement(ns + key);
            xmlElementPreference.SetValue("false");
            parentElement.Add(xmlElementPreference);
        }

        private static void AssembleConnectors(XNamespace ns, IModelBase mod, XElement element)
        {
            mod.AssembleConnectors(ns, element);
        }

        /// <summary>
        /// Only items whose Implementation is Connector are written. The Connections element is
        /// added even when it ends up empty, because it bypasses AddXmlElements.
        /// </summary>
        public static void AssembleSelectedConnectors(XNamespace ns, XContainer element, IEnumerable<IModelBase> modelList, ISimulationInternal sim)
        {
            var xmlConnectors = new XElement(ns + "Connections");
            foreach (var item in modelList)
            {
                if (item.Implementation == ModelImplementationType.Connector)
                {
                    XElement assembleXmlMsg = ModelConnectorImportExportMethods.AssembleConnectorXmlMsg((IPortConnector)item, ns, sim);
                    // The connector takes its NameStartingNumber from the library type of the
                    // model on its from-port, when there is one.
                    AddConnectorNameStartingNumber(ns, (IPortConnector)item, assembleXmlMsg);

                    xmlConnectors.Add(assembleXmlMsg);
                }
            }
            element.Add(xmlConnectors);
        }
        private static void AddConnectorNameStartingNumber(XNamespace ns, IPortConnector model, XElement assembleXmlMsg)
        {
            if ((model.FromPortModel as IModelBase)?.SourceModelType is { } sourceModel)
            {
                AddNameStartingNumber(ns, sourceModel, assembleXmlMsg);
            }
        }

        private static void AssembleModels(XNamespace ns, IModelBase mod, XElement element)
        {
            mod.AssembleSubmodels(ns, element);
        }

        /// <summary>
        /// Writes the selected models into a Models element and port-like models into a Ports
        /// element, each added only if it has text. An empty list writes nothing at all.
        /// </summary>
        public static void AssembleSelectedModels(XNamespace ns, ISimObject mod, XContainer element, List<(IModelBase Model, string GraphicalObjects)> modelList,
            bool isCopied, ISimulationInternal sim)
        {
            if (modelList.Count == 0)
            {
                return;
            }

            var xmlModels = new XElement(ns + "Models");
            var xmlPorts = new XElement(ns + "Ports");
            // Hidden models are skipped; every model must be an IModelInstance, or the cast
            // throws.
            foreach (var (model, graphicalObject) in modelList.Where(m => !((IModelInstance)m.Model).IsHiddenModel))
            {
                // Models with a library type key are routed by AssembleXmlMsg according to the
                // type's own implementation. Models without a key are routed by their own
                // Implementation; any implementation other than Literal, InstanceModel or
                // ExtensionModel is not exported.
                if (((IModelInstance)model).ModelTypePrimaryKey != null)
                {
                    var sourceModel = model.SourceModelType as LmModelBase;

                    object assembleXmlMsg = AssembleXmlMsg(ns, sourceModel, model, xmlPorts, xmlModels,
                        sim, graphicalObject);

                    // Copied models also record the library type's NameStartingNumber.
                    AddPrefix(ns, isCopied, assembleXmlMsg, sourceModel);
                }
                else if (model.Implementation == ModelImplementationType.Literal)
                {
                    var assembleXmlMsg = AssembleModelXmlMsg((IModelBase)model, ns, "Port", null, sim, graphicalObject);
                    xmlPorts.Add(assembleXmlMsg);
                }
                else if (model.Implementation is ModelImplementationType.InstanceModel or ModelImplementationType.ExtensionModel)
                {
                    var assembleXmlMsg = AssembleModelXmlMsg((IModelBase)model, ns, "Model", null, sim, graphicalObject);
                    xmlModels.Add(assembleXmlMsg);
                }
            }
            AddXmlElements(element, xmlModels);
            AddXmlElements(element, xmlPorts);
        }

        /// <summary>
        /// Does nothing unless isCopied is set. assembleXmlMsg is expected to be an XElement.
        /// </summary>
        public static void AddPrefix(XNamespace ns, bool isCopied, object assembleXmlMsg, ILmModelBase sourceModel)
        {
            if (isCopied)
            {
                var xmlElementModel = assembleXmlMsg as XElement;
                AddNameStartingNumber(ns, sourceModel, xmlElementModel);
            }
        }

        /// <summary>
        /// Adds the model element to the Ports element when the library type is a Literal, and to
        /// the Models element otherwise, including when sourceModel is null. It returns the added
        /// element so the caller can extend it.
        /// </summary>
        public static object AssembleXmlMsg(XNamespace ns,
            LmModelBase sourceModel,
            IModelBase child,
            XElement xmlPortElement,
            XElement xmlElement,
            ISimulationInternal sim,
            string graphicalObjects)
        {
            object assembleXmlMsg;
            if (sourceModel != null
                && sourceModel.Implementation == LibraryManagement.Interfaces.LmModelImplementationType.Literal)
            {
                assembleXmlMsg = AssembleModelXmlMsg((IModelBase)child, ns, "Port", sourceModel, sim, graphicalObjects);
                xmlPortElement.Add(assembleXmlMsg);
            }
            else
            {
                assembleXmlMsg = AssembleModelXmlMsg((IModelBase)child, ns, "Model", sourceModel, sim, graphicalObjects);
                xmlElement.Add(assembleXmlMsg);
            }

            return assembleXmlMsg;
        }

        /// <summary>
        /// Child order in the result is Name, Description, Type, Library, then ExtensionModels,
        /// Parameters, Variables, and finally GraphicData. graphicalObjects narrows GraphicData to
        /// one named object; an empty string keeps them all.
        /// </summary>
        internal static object AssembleModelXmlMsg<T>(T model,
            XNamespace ns,
            string modType,
            ILmModelBase sourceModel,
            ISimulationInternal sim,
            string graphicalObjects = "") where T : IModelBase
        {
            XElement xmlElementModel = new XElement(ns + modType);
            AddNameElement(model, ns, xmlElementModel);
            AddDescriptionElement(model, ns, xmlElementModel);

            AddModelTypeAndLibraryElements(model, ns, xmlElementModel, sourceModel);

            AssembleModelVariablesParameters(ns, model, xmlElementModel, sim);
            AssembleGraphicDataModels(ns, model, xmlElementModel, graphicalObjects);

            return xmlElementModel;
        }

        /// <summary>
        /// The library is the text before the first dot of the type's original key, and the type
        /// name is the text after the last dot. For example, "LibA.Group.Pump" gives library "LibA"
        /// and Type "Pump"; a key without dots gives the whole key for both.
        /// </summary>
        private static void AddModelTypeAndLibraryElements(IModelBase model, XNamespace ns, XElement element,
            ILmModelBase sourceModel)
        {
            if (((IModelInstance)model).ModelTypePrimaryKey != null)
            {
                string originalKey = ((IModelInstance)model).ModelTypePrimaryKey.OriginalKey;
                string library = originalKey.Split('.').First();
                AddTypeElement(ns, library, originalKey, element);

                string libraryVersion = AssembleXmlMsgVisitor.SetLibraryVersionFromSource(sourceModel);
                AddLibraryElement(model, ns, library, libraryVersion, element);
            }
        }

        private static void AddLibraryElement(IModelBase model, XNamespace ns, string library, string libraryVersion,
            XElement element)
        {
            // No Library tag is written for types that live in the simulation's own namespace; the
            // cast assumes the key is a NamespaceKey.
            if (!String.IsNullOrEmpty(library)
                && !((NamespaceKey)((IModelInstance)model).ModelTypePrimaryKey).InSimulationNamespace)
            {
                AssembleXmlMsgVisitor.AddLibraryTag(ns, library, libraryVersion, element);
            }
        }

        private static void AddTypeElement(XNamespace ns, string library, string originalKey, XElement element)
        {
            if (!string.IsNullOrEmpty(library))
            {
                string modelName = originalKey.Split('.').Last();
                XElement xmlElementModelType = new XElement(ns + "Type", modelName);
                element.Add(xmlElementModelType);
            }
        }

        /// <summary>
        /// sourceModel must not be null here; no element is written when the type has no
        /// NameStartingNumber.
        /// </summary>
        private static void AddNameStartingNumber(XNamespace ns, ILmModelBase sourceModel, XElement element)
        {
            if (sourceModel.NameStartingNumber != null)
            {
                XElement xmlElementModel = new XElement(ns + "NameStartingNumber",
                    sourceModel.NameStartingNumber);
                element.Add(xmlElementModel);
            }

        }

        private static void AddDescriptionElement(IModelBase model, XNamespace ns, XElement element)
        {
            if (!string.IsNullOrEmpty(model.Description))
            {
                XElement xmlElementDescription = new XElement(ns + "Description", model.Description);
                element.Add(xmlElementDescription);
            }
        }
        /// <summary>
        /// Whether a Name element is written depends on Name, but its text is
        /// OriginalSubmodelLastName.
        /// </summary>
        private static void AddNameElement(IModelBase model, XNamespace ns, XElement element)
        {
            if (!string.IsNullOrEmpty(model.Name))
            {
                XElement xmlElementName = new XElement(ns + "Name", model.OriginalSubmodelLastName);
                element.Add(xmlElementName);
            }
        }

        private static void AssembleGraphicDataModels(XNamespace ns, IModelBase model,
            XElement element, string graphicalObject)
        {
            if (model.GraphicalObjects.Any())
            {
                // The graphical object name is compared case-insensitively, and several objects
                // may share it.
                var graphicalModels = string.IsNullOrEmpty(graphicalObject)
                    ? model.GraphicalObjects
                    : model.GraphicalObjects.Where(a => a.Name.Equals(graphicalObject, StringComparison.OrdinalIgnoreCase));

                XElement xmlElementGraphicData = new XElement(ns + "GraphicData");
                foreach (var graphicalObject1 in graphicalModels)
                {
                    XElement xmlElementGraphicDataModels = GraphicalDataImportExportMethods.AssembleSimulationXmlMsgModels(graphicalObject1, ns);
                    if (xmlElementGraphicDataModels != null)
                    {
                        xmlElementGraphicData.Add(xmlElementGraphicDataModels);
                    }
                }
                AddXmlElements(element, xmlElementGraphicData);
            }
        }

        /// <summary>
        /// GraphicData holds Canvas, Shapes and References in that order. The whole element is
        /// omitted if none of them carries text.
        /// </summary>
        private static void AssembleGraphicData(XNamespace ns, IInternalFlowsheet mod, XElement element)
        {
            XElement xmlElementGraphicData = new XElement(ns + "GraphicData");
            AssembleGraphicDataCanvas(ns, mod, xmlElementGraphicData);
            AssembleGraphicDataShapes(ns, mod, xmlElementGraphicData);
            AssembleGraphicDataReferences(ns, mod, xmlElementGraphicData);
            AddXmlElements(element, xmlElementGraphicData);
        }

        private static void AssembleGraphicDataCanvas(XNamespace ns, IModelBase mod, XElement xmlElement)
        {
            XElement xmlElementCanvas = new XElement(ns + "Canvas");
            // Without a background color the Canvas element stays empty, so AddXmlElements leaves
            // it out.
            if (mod.CanvasBackgroundColor != null)
            {
                XElement xmlElementFill = new XElement(ns + "Fill");
                XElement xmlElementCanvasBgColor = new XElement(ns + "Color", mod.CanvasBackgroundColor);
                xmlElementFill.Add(xmlElementCanvasBgColor);
                xmlElementCanvas.Add(xmlElementFill);
            }

            AddXmlElements(xmlElement, xmlElementCanvas);
        }

        /// <summary>
        /// References are written with trend plots first, then profile plots, then variable
        /// references.
        /// </summary>
        private static void AssembleGraphicDataReferences(XNamespace ns, IInternalFlowsheet mod, XElement xmlElement)
        {
            XElement xmlElementReferences = new XElement(ns + "References");

            foreach (var item in mod.Trends)
            {
                AssembleTrendReferencesGraphicData(item, ns, xmlElementReferences);
            }

            foreach (var item in mod.Profiles)
            {
                AssembleProfileReferencesGraphicData(item, ns, xmlElementReferences);
            }

            AssembleVariableReferences(ns, mod, xmlElementReferences);

            AddXmlElements(xmlElement, xmlElementReferences);
        }

        private static void AssembleVariableReferences(XNamespace ns, IModelBase mod, XElement xmlElementReferences)
        {
            List<VariableReference> variableReferences = new List<VariableReference>();
            foreach (var item in mod.GraphicalObjects)
            {
                // Only graphical objects of item type Distillate that are VariableReference
                // instances and are not named "Icons" count as variable references.
                if (item.Name != "Icons" && item.ItemType == SimObject.ItemTypes.Distillate)
                {
                    if (item is VariableReference variableReference)
                    {
                        variableReferences.Add(variableReference);
                    }
                }
            }
            if (variableReferences.Count > 0)
            {
                foreach (var item in variableReferences)
                {
                    AssembleGraphicDataVariableReferences(item, ns, xmlElementReferences);
                }
            }
        }

        private static void AssembleGraphicDataShapes(XNamespace ns, IModelBase mod, XElement xmlElement)
        {
            // The list copy freezes the current set of graphical objects before shapes are
            // assembled.
            List<ICanvasGraphicalObject> graphicObjectsList = mod.GraphicalObjects.ToList();
            AssembleSelectedGraphicDataShapes(ns, xmlElement, graphicObjectsList);
        }

        private static void AssembleEquations(XNamespace ns, IModelBase mod, XElement element)
        {
            // The model must implement IIntModelBase; an Equations section is written only when
            // there is at least one equation.
            List<IEquation> equations = ((IIntModelBase)mod).GetEquations().ToList();
            if (equations.Count > 0)
            {
                XElement xmlElementEquations = new XElement(ns + "Equations");
                foreach (var equation in equations)
                {
                    XElement xmlElementEquation = equation.AssembleSimulationXmlMsg(ns);
                    xmlElementEquations.Add(xmlElementEquation);
                }
                AddXmlElements(element, xmlElementEquations);
            }
        }

        private static void AssembleVariables(XNamespace ns, IModelBase mod, XElement element)
        {
            mod.AssembleVariables(ns, element);
        }

        /// <summary>
        /// Models without a library type key get no Parameters, Variables or ExtensionModels.
        /// Parameters and variables of the whole nested submodel and port tree are flattened into
        /// one Parameters and one Variables element, and each is tagged with the top model's name.
        /// </summary>
        private static void AssembleModelVariablesParameters(XNamespace ns, IModelBase mod, XElement element, ISimulationInternal sim)
        {
            if (((IModelInstance)mod).ModelTypePrimaryKey == null)
            {
                return;
            }

            var xmlElementParameters = new XElement(ns + "Parameters");
            var xmlElementVariables = new XElement(ns + "Variables");
            // Created lazily through the ref parameter only when an extension model is found, so
            // the ExtensionModels section is absent otherwise.
            XElement? extensionsXElement = null;

            AssembleModelParameters(ns, mod, false, xmlElementParameters, mod.Name);

            // A model that is not itself a ModelKernel is taken as a Submodel, and its first array
            // element supplies the kernel for variables, submodels and ports.
            var model = mod as ModelKernel ?? ((Submodel)mod).Arr.Element[0];

            AssembleModelVariables(ns, model, false, xmlElementVariables, mod.Name, sim);
            AssembleSubmodelParametersVariablesExtensionModels(ns, model.Models, xmlElementParameters,
                xmlElementVariables, ref extensionsXElement, mod.Name, sim);
            AssemblePortParametersVariables(ns, model.Ports, xmlElementParameters,
                xmlElementVariables, mod.Name, sim);

            // The sections are appended as ExtensionModels, Parameters, Variables; AddXmlElements
            // skips the null or empty ones.
            AddXmlElements(element, extensionsXElement);
            AddXmlElements(element, xmlElementParameters);
            AddXmlElements(element, xmlElementVariables);
        }

        /// <summary>
        /// Walks submodels depth-first. For every array element it records an extension model if
        /// flagged, then its parameters and variables, then recurses into its own submodels.
        /// Submodels with a null element array are skipped.
        /// </summary>
        private static void AssembleSubmodelParametersVariablesExtensionModels(XNamespace ns,
            IEnumerable<Submodel> submodels, XElement xmlParElement, XElement xmlVarElement,
            ref XElement? extensionsXElement, in string topModelName, ISimulationInternal sim)
        {
            foreach (var submodel in submodels)
            {
                if (submodel.Arr.Element != null)
                {
                    foreach (var element in submodel.Arr.Element)
                    {
                        if (element.ExtensionModel)
                        {
                            // The ref parameter lets a wrapper created deep in the recursion be
                            // shared by every later call.
                            if (extensionsXElement is null)
                            {
                                extensionsXElement = new XElement(ns + "ExtensionModels");
                            }

                            AssembleExtensionModel(ns, element, extensionsXElement, element.SourceModelType);
                        }

                        AssembleModelParameters(ns, element, true, xmlParElement, topModelName);
                        AssembleModelVariables(ns, element, true, xmlVarElement, topModelName, sim);

                        AssembleSubmodelParametersVariablesExtensionModels(ns, element.Models, xmlParElement,
                            xmlVarElement, ref extensionsXElement, topModelName, sim);
                    }
                }
            }
        }

        private static void AssembleExtensionModel(XNamespace ns, IModelBase targetModel, XContainer xmlElement,
            ILmModelBase sourceModel)
        {
            XElement xmlElementExtensionModel = new XElement(ns + "ExtensionModel");

            // Drops the first dotted segment of the full name. For example, "Pump1.Motor.Ext"
            // becomes "Motor.Ext"; a name without a dot is kept whole.
            string name = targetModel.GetSubmodelFullName();
            int indexOf = name.IndexOf('.');
            if (indexOf != -1)
            {
                name = name[++indexOf..];
            }

            XElement xmlElementExtensionModelName = new XElement(ns + "Name", name);
            xmlElementExtensionModel.Add(xmlElementExtensionModelName);

            AddModelTypeAndLibraryElements(targetModel, ns, xmlElementExtensionModel, sourceModel);

            AddXmlElements(xmlElement, xmlElementExtensionModel);
        }

        /// <summary>
        /// Same walk as for submodels, but it recurses through each element's Ports only, and
        /// extension models are not collected.
        /// </summary>
        private static void AssemblePortParametersVariables(XNamespace ns, IEnumerable<Port> ports,
            XElement xmlParElement, XElement xmlVarElement, in string topModelName, ISimulationInternal sim)
        {
            foreach (var port in ports)
            {
                if (port.Arr.Element != null)
                {
                    foreach (var element in port.Arr.Element)
                    {
                        AssembleModelParameters(ns, element, true, xmlParElement, topModelName);
                        AssembleModelVariables(ns, element, true, xmlVarElement, topModelName, sim);
                        AssemblePortParametersVariables(ns, element.Ports, xmlParElement, xmlVarElement, topModelName, sim);
                    }
                }
            }
        }

        /// <summary>
        /// A flowsheet with at least one parameter gets its parameters wrapped in a nested
        /// Parameters element, which is added only if it received children. For any other model,
        /// the parameter elements go straight into xmlElement, which is then the caller's
        /// Parameters container.
        /// </summary>
        private static void AssembleModelParameters(XNamespace ns, IModelBase model, bool isSubmodel, XElement xmlElement, in string topModelName)
        {
            var strFmtName = string.Empty;
            var isFlowsheet = model is IFlowsheet && model.ParameterCount > 0;
            XElement xmlElementFlowsheetPar = null;
            if (isFlowsheet)
            {
                xmlElementFlowsheetPar = new XElement(ns + "Parameters");
            }

            foreach (var rule in model.GetParameters())
            {
                // Parameters without a library parameter type are not exported.
                if (rule.LmParameterType is not null)
                {
                    // One element is written per array index, from 0 to ArraySize minus 1, so an
                    // ArraySize of 0 writes nothing. strFmtName is passed by ref and carried
                    // across all parameters of this model.
                    for (int i = rule.ArraySize, i1 = 0; i1 < i; i1++)
                    {
                        var xmlElementParameter = ((IInternalParameterInstance)rule).AssembleParameterXmlMsg(model, isSubmodel, ns, i1, ref strFmtName, topModelName, isFlowsheet);
                        if (isFlowsheet)
                        {
                            AddXmlElements(xmlElementFlowsheetPar, xmlElementParameter);
                        }
                        else
                        {
                            AddXmlElements(xmlElement, xmlElementParameter);
                        }
                    }
                }
            }

            if (isFlowsheet && xmlElementFlowsheetPar.HasElements)
            {
                xmlElement.Add(xmlElementFlowsheetPar);
            }
        }

        private static void AssembleModelVariables(XNamespace ns, ModelKernel model, bool isSubmodel,
            XElement xmlElementContainer, in string topModelName, ISimulationInternal sim)
        {
            string strFmtName = String.Empty;
            int count = model.Variables.Count;
            for (int i = 0; i < count; ++i)
            {
                // A ref local reads the variable's slot in the backing array in place and passes
                // it on by reference.
                ref Variable varia = ref model.Variables.A[i];

                // Entries without a declaration are not exported.
                if (varia.Declaration is null)
                {
                    continue;
                }

                // A scalar with array data is written once; every other variable is written once
                // per index up to ArraySize.
                var limitValue = IsScalarVariable(varia) ? 1 : varia.ArraySize;
                for (int i3 = 0; i3 < limitValue; i3++)
                {
                    VariableImportExportMethods.AssembleVariableXmlMsg(ref varia, model, isSubmodel, ns, i3, ref strFmtName, topModelName, xmlElementContainer, sim);
                }
            }
        }

        /// <summary>
        /// True only for a scalar whose own array data, or whose State's array data, is present.
        /// </summary>
        private static bool IsScalarVariable(in Variable variable)
        {
            return variable.IsScalar && (variable.Arr.Element != null || variable.State?.Arr.Element != null);
        }

        /// <summary>
        /// Flowsheet-level parameters use the flowsheet's own name as the top model name and are
        /// not treated as submodel parameters.
        /// </summary>
        private static void AssembleFlowsheetParameters(XNamespace ns, IModelBase mod, XElement element)
        {
            AssembleModelParameters(ns, mod, false, element, mod.Name);
        }

        /// <summary>
        /// Strips trailing digits to get the name stem and lets the container pick a free name from
        /// it. For example, "Pump12" gives the stem "Pump", and an all-digit name gives an empty
        /// stem.
        /// </summary>
        public static string GetUniqueName(IGraphicalContainer owner, string oldName)
        {
            string str = oldName;
            while (str.Length > 0 && char.IsDigit(str, str.Length - 1))
                str = str.Remove(str.Length - 1, 1);
            return ((GraphicalContainer)owner).UniqueName(str, oldName);
        }

        private static void AssembleGraphicDataVariableReferences(VariableReference variableReference, XNamespace ns, XElement xmlElementReferences)
        {
            GraphicalDataImportExportMethods.AssembleVariableReferencesGraphicalData(variableReference, ns, xmlElementReferences);
        }

        private static void AssembleTrendReferencesGraphicData(Trend trend, XNamespace ns, XElement xmlElement)
        {
            foreach (var item in trend.TrendReferenceList)
            {
                GraphicalDataImportExportMethods.AssemblePlotReferencesGraphicData(item, ns, xmlElement);
            }
        }

        private static void AssembleProfileReferencesGraphicData(Profile profile, XNamespace ns, XElement xmlElement)
        {
            foreach (var item in profile.ProfileReferenceList)
            {
                GraphicalDataImportExportMethods.AssemblePlotReferencesGraphicData(item, ns, xmlElement);
            }
        }

        /// <summary>
        /// Null results from the shape assembler add nothing, because XElement ignores null
        /// content. Shapes is attached only if at least one shape was produced, and it is added
        /// directly rather than through AddXmlElements.
        /// </summary>
        internal static void AssembleSelectedGraphicDataShapes(XNamespace ns, XElement xmlElement,
            IEnumerable<ICanvasGraphicalObject> graphicObjectsList)
        {
            var xmlElementShapesExits = false;
            XElement xmlElementShapes = new XElement(ns + "Shapes");
            foreach (ICanvasGraphicalObject graphicObjects1 in graphicObjectsList)
            {
                XElement xmlElementShape = GraphicalDataImportExportMethods.AssembleSimulationXmlMsgShapes(graphicObjects1, ns);
                if (xmlElementShape != null)
                {
                    xmlElementShapesExits = true;
                }
                xmlElementShapes.Add(xmlElementShape);
            }

            if (xmlElementShapesExits)
            {
                xmlElement.Add(xmlElementShapes);
            }
        }

        /// <summary>
        /// Same digit stripping as the container overload, but the starting number is passed to
        /// UniqueName reduced by one.
        /// </summary>
        public static string GetUniqueName(ModelBase owner, string oldName, int nameStatingNumber)
        {
            string str = oldName;
            while (str.Length > 0 && char.IsDigit(str, str.Length - 1))
                str = str.Remove(str.Length - 1, 1);

            return owner.UniqueName(str, oldName, nameStatingNumber - 1);
        }

        /// <summary>
        /// Keeps oldName when no child of the main flowsheet's model already uses it. Otherwise it
        /// strips trailing digits, so "Valve7" becomes "Valve", while an all-digit name such as
        /// "42" is kept whole. It then asks for a free name based on the model's library type, with
        /// the starting number reduced by one.
        /// </summary>
        public static string GetUniqueName(ISimulation sim, IModelBase owner, string oldName, int nameStatingNumber)
        {
            ModelKernel flowsheet = ((NewCode.Flowsheet)sim.MainFlowsheet).Model;

            if (!flowsheet.TryGetChildByName(oldName, out _))
            {
                return oldName;
            }

            var nameChecking = oldName;
            int i = nameChecking.Length - 1;
            for (; i >= 0 && char.IsDigit(nameChecking[i]); --i) { }

            if (i >= 0)
            {
                nameChecking = nameChecking[..(i + 1)];
            }

            return flowsheet.GetUniqueName(owner.SourceModelType, nameChecking, nameStatingNumber - 1);
        }

        /// <summary>
        /// XElement.Value joins the text of all descendant text nodes. An element with only empty
        /// children or attributes, such as an empty Canvas, therefore has Value "" and is not
        /// added; null is ignored too.
        /// </summary>
        public static void AddXmlElements(XContainer element, XElement xmlElementAdd)
        {
            if (xmlElementAdd != null && !string.IsNullOrEmpty(xmlElementAdd.Value))
            {
                element.Add(xmlElementAdd);
            }
        }
    }
}
