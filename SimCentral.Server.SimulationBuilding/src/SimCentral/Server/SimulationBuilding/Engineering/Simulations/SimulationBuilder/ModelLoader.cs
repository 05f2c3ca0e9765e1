using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Xml.Linq;
using Ixvoto.Utilities;
using SimCentral.Server.LibraryManagement.Engineering.Models;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.SimulationBuilding.Engineering.Graphical;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.Shared;
using System.Xml.XPath;
using ValueTupleList = System.Collections.Generic.List<System.ValueTuple<SimCentral.Server.SimulationBuilding.Interfaces.IModelBase, System.Collections.Generic.List<System.Xml.Linq.XElement>, System.Collections.Generic.List<System.Xml.Linq.XElement>
    , System.Collections.Generic.List<System.Xml.Linq.XElement>>>;
using XMLParameterVariableList = System.Collections.Generic.List<System.Xml.Linq.XElement>;
using NewCode;
using ModelKernel = NewCode.ModelKernel;
using IModelType = SimCentral.Server.LibraryManagement.Engineering.Models.IModelType;

namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations.SimulationBuilder
{
    [Export(typeof(IModelLoader))]
    public class ModelLoader : IModelLoader
    {
        public IGlobalsContainer GVars { get; set; }

        public const string NamePath = "./x:Name";
        private const string DescriptionPath = "./x:Description";
        private const string TypePath = "./x:Type";
        private const string LibraryPath = "./x:Library";
        private const string VariableElementPath = "./x:Variables/x:Variable";
        public const string ReferenceNameFilter = "./x:Reference[x:Name='{0}']";
        public const string ModelElementPath = "./x:Models/x:Model";
        private const string ExtensionModelElementPath = "./x:ExtensionModels/x:ExtensionModel";
        private List<string> connectedSubModelPorts;

        public static readonly System.Xml.XmlNamespaceManager Namespaces;

        private readonly IGraphicalDataLoader graphicalDataLoader;
        private readonly IParameterReader parameterReader;
        private readonly IFluidTypeLoader fluidTypeLoader;
        private readonly IVariableReader variableReader;
        private readonly IModelInitializer modelInitializer;

        public IVariableReader VariableReader => variableReader;

        private Dictionary<string, List<string>> portConnectionsMap;
        private Dictionary<string, string> mapOfNewAndOldStreamNames;

        /// <summary>
        /// Registers the "x" prefix that all the XPath constants above use.
        /// </summary>
        static ModelLoader()
        {
            Namespaces = new System.Xml.XmlNamespaceManager(new System.Xml.NameTable());
            Namespaces.AddNamespace("x", OuterXml.Schema.Namespace);
        }

        public ModelLoader()
            : this(new ParameterReader(), new GraphicalDataLoader(), new FluidTypeLoader(), new VariableReader(), new ModelInitializer())
        {
        }

        public ModelLoader(IParameterReader parameterReader, IGraphicalDataLoader graphicalDataLoader, IFluidTypeLoader fluidTypeLoader, IVariableReader variableReader, IModelInitializer modelInitializer)
        {
            this.parameterReader = parameterReader;
            this.graphicalDataLoader = graphicalDataLoader;
            this.fluidTypeLoader = fluidTypeLoader;
            this.variableReader = variableReader;
            this.modelInitializer = modelInitializer;
        }

        /// <summary>
        /// Creates the instance, then upgrades its saved parameter and variable XML to the library
        /// version. It queues the upgraded lists for later application only when an override list
        /// is supplied and the source type is an LmModelBase.
        /// </summary>
        public IModelBase CreateModelsFromXml(int sessionId, ISimulation simulation, IInternalFlowsheet mainFlowsheet, XElement modelElement, ValueTupleList overrideParamVarValue, ISimLoadContext simLoadContext)
        {
            var modelInstanceName = (string)modelElement.XPathSelectElement(NamePath, Namespaces);
            var modelTypeName = GetModelType(mainFlowsheet, modelElement, out string version);
            GraphicalProperties iconInfo = GraphicalDataImportExportMethods.CreateGraphicalProperties(OuterXml.Schema.Namespace, modelElement);

            IModelBase modelInstance = (IModelBase)mainFlowsheet.AddModelInstance(modelTypeName.FullName, iconInfo, modelInstanceName, true);
            modelInstance.Description = (string)modelElement.XPathSelectElement(DescriptionPath, Namespaces);

            graphicalDataLoader.LoadIcons(modelInstance, modelElement);

            if (overrideParamVarValue != null)
            {
                var modelType = modelInstance.SourceModelType as LmModelBase;
                if (modelType != null)
                {
                    XMLParameterVariableList parameterList =
                        modelElement.Elements(OuterXml.Schema.Namespace + OuterXml.Tag.Parameters).Elements(OuterXml.Schema.Namespace + OuterXml.Tag.Parameter).ToList();
                    XMLParameterVariableList variableList =
                        modelElement.Elements(OuterXml.Schema.Namespace + OuterXml.Tag.Variables).Elements(OuterXml.Schema.Namespace + OuterXml.Tag.Variable).ToList();

                    IEnumerable<XElement> extensionElem = modelElement.XPathSelectElements(ExtensionModelElementPath, Namespaces);
                    // Null rather than empty when there are no extensions, so the tuple check and
                    // AfterPhaseZero can test for null alone.
                    XMLParameterVariableList extensionList = extensionElem.Any() ? extensionElem.ToList() : null;

                    string targetModelVersion = ((SimObject)modelType.Owner as ILibrary)?.Version;              // This pull the target modelInstance version from the library type.

                    // Now we need to apply an evolve for the Parameters and Variable list for this modelInstance using the version read
                    modelType.evolveParameters?.Invoke(parameterList, new EvolveArgs(version, targetModelVersion, simLoadContext));
                    // Order matters: parameters are upgraded first, then variables that became
                    // parameters are moved into the parameter list, then the remaining variables
                    // are upgraded. Each step sees the result of the one before.
                    modelType.evolveVariablesToParameters?.Invoke(variableList, parameterList, new EvolveArgs(version, targetModelVersion, simLoadContext));
                    modelType.evolveVariables?.Invoke(variableList, parameterList, new EvolveArgs(version, targetModelVersion, simLoadContext));

                    // A model with nothing to override and no extensions is not queued.
                    if (parameterList.Count > 0 || variableList.Count > 0 || extensionList != null)
                    {
                        overrideParamVarValue.Add((modelInstance, parameterList, variableList, extensionList));
                    }
                }
            }
            return modelInstance;
        }

        /// <summary>
        /// Get the model type; Also return the model type version of that model type.
        /// </summary>
        private PrimaryKey GetModelType(IInternalFlowsheet model, XElement modelElement, out String modelVersion)
        {
            // The version is the Version attribute of the Library element. It is null when either
            // the element or the attribute is absent, and it is passed to the evolve delegates as
            // the source version.
            var name = (string)modelElement.XPathSelectElement(TypePath, Namespaces);
            var libraryElement = modelElement.XPathSelectElement(LibraryPath, Namespaces);
            var library = libraryElement?.Value;

            var modelVersionAttribute = libraryElement?.Attribute(OuterXml.Library.Version);
            modelVersion = (string)modelVersionAttribute;

            return modelInitializer.GetModelType(model, library, name);
        }

        /// <summary>
        /// Resolves a saved variable name, possibly dotted and subscripted, to a live variable and
        /// loads its properties. Names that cannot be resolved are skipped without error.
        /// </summary>
        public void LoadVariablesEach(IModelBase modelInstance, XElement variableElement, bool isSubModel, ref Dictionary<string, ModelKernel> cache)
        {
            XNamespace ns = OuterXml.Schema.Namespace;

            string variableName = variableElement.Element(ns + OuterXml.Tag.Name).Value;

            // Some variables may be defined at parent or parent's parent models inside subModel
            if (isSubModel && !ExtractLocalVariableOrParameterOrSubModelNameOnModel(modelInstance, ref variableName))
            {
                return;
            }

            string targetVariableName = variableName;
            string targetVariableNameSub = null;

            if (StringUtilities.Contains(variableName, OuterXml.Value.IndexOpenMark))
            {
                SimObjectNameParser.ExtractNameAndSubscript(variableName, out targetVariableName, ref targetVariableNameSub);
            }

            IVariableInstance target = null;

            int lastSep = targetVariableName.LastIndexOf('.');
            string modelName = string.Empty;

            Submodel submodel = (Submodel)modelInstance;

            if (lastSep > -1)
            {
                modelName = targetVariableName.Substring(0, lastSep);

                // Same cache rule as for parameters: a cached kernel is used only if it belongs to
                // this submodel.
                if (cache.TryGetValue(modelName, out ModelKernel parentKernel))
                {
                    // For now, we make sure we are cheating in the right scenario.
                    // The reason is that I was getting too many weird errors, and was trying to make sure
                    // that we canhit all problematic scenarios, not only the one that needed it to avoid the perf hit
                    if (parentKernel.Equals(submodel.Arr.Element[0]) || submodel.GetModels().Contains(parentKernel) || submodel.GetPorts().Contains(parentKernel))
                    {
                        // ----- Strategy 0 (Instantiate / Connect / Copy Parameter From Library Definition / evolve Strategies )
                        if (parentKernel.Variables.Count > 0)
                        {
                            string targetVariableNameSub0 = targetVariableName.Substring(lastSep + 1);
                            // The search covers only the first Count slots of the backing array,
                            // and matching ignores case.
                            int index = Array.FindIndex(parentKernel.Variables.A, 0, parentKernel.Variables.Count, v => v.Name.
                                Equals(targetVariableNameSub0, StringComparison.OrdinalIgnoreCase));
                            if (index >= 0)
                            {
                                target = new VariableWrapper(parentKernel, index);
                            }
                        }
                    }
                }
            }

            if (target == null)
            {
                // ----- Strategy 1 (Connect / New Strategy)
                var xhandlerList = SubmodelSvc.FindVariables(submodel, targetVariableName, 0);
                // A variable that cannot be found anywhere is ignored.
                if (xhandlerList.Count == 0)
                {
                    return;
                }
                target = new VariableWrapper(xhandlerList[0].model, xhandlerList[0].varIndex);

                if (lastSep != -1) //caching
                {
                    cache[modelName] = xhandlerList[0].model;
                }
            }

            // Scalars load directly. Arrays first get any stream subscript renamed so the saved
            // element maps to the current stream.
            if (target.IsScalar)
            {
                variableReader.LoadVariableProperties(variableElement, target);
            }
            else // Array Variable
            {
                /// Check for streams and rename the simObject if its found.
                PossiblyModifySimObjectXElementWithNewStreamNameForSimObjectBasedOnStreams(variableElement, targetVariableName, targetVariableNameSub, target.VariableVectorType);
                variableReader.LoadArrayVariableProperties(variableElement, target as IVariableInstance);
            }
        }

        /// <summary>
        /// Callers remove entries whose isUsed comes back true, so a parameter whose name carries
        /// its ancestor prefix is applied once and not loaded again for another tuple.
        /// </summary>
        public void LoadParameterPropertiesFromXmlEach(ISimulation simulation, IModelBase model, bool onlyArrayOverFTorS, XElement parameterElement, XNamespace ns, bool isSubModel, out bool isUsed, ref Dictionary<string, ModelKernel> cache)
        {
            isUsed = false;
            string paramName = (string)parameterElement.Element(ns + OuterXml.Tag.Name);

            // Some parameters may be defined parent or parent's parent models inside subModel
            if (isSubModel)
            {
                // False means the name has no ancestor prefix matching this submodel, and the
                // entry is skipped here.
                if (!ExtractLocalVariableOrParameterOrSubModelNameOnModel(model, ref paramName))
                {
                    return; // local param, no need to do anything
                }
                isUsed = true;  // local param, mark it as used so that it won't be loaded again
            }

            string targetParamName = paramName;
            string targetParamNameSub = null;

            if (StringUtilities.Contains(paramName, OuterXml.Value.IndexOpenMark))
            {
                SimObjectNameParser.ExtractNameAndSubscript(paramName, out targetParamName, ref targetParamNameSub);
            }

            int lastIndex = targetParamName.LastIndexOf('.');
            string modelName = String.Empty;

            IInternalParameterInstance param = null;
            ModelKernel targetOwner = null;
            Submodel submodel = null;

            // If this is a flowsheet, we can have local parameters
            IInternalFlowsheet fs = model as IInternalFlowsheet;
            if (fs != null)
            {
                // The simulation time step is matched by name and bound to the simulation's own
                // parameter instead of being added as a new flowsheet parameter.
                if (paramName.Equals(simulation.Dt.Name, StringComparison.OrdinalIgnoreCase))
                {
                    param = (IInternalParameterInstance)simulation.Dt;
                    targetOwner = ((NewCode.Flowsheet)fs).Model;
                }
                else
                {
                    param = fs.AddParameter(paramName, parameterReader.GetParameterType(parameterElement));
                }
            }
            else // Submodel
            {
                submodel = (Submodel)model;
            }

            // ----- Strategy 0 (Instantiate / Connect / Copy Parameter From Library Definition / evolve Strategies )
            if (lastIndex > -1)
            {
                modelName = targetParamName.Substring(0, lastIndex);

                // The cache maps a dotted model path to the kernel found for it earlier. A hit is
                // used only when that kernel is this submodel's first element, one of its models
                // or one of its ports, because the same path text can name a kernel under a
                // different submodel.
                if (submodel != null && cache.TryGetValue(modelName, out targetOwner))
                {
                    // For now, we make sure we are cheating in the right scenario.
                    // The reason is that I was getting too many weird errors, and was trying to make sure
                    // that we canhit all problematic scenarios, not only the one that needed it to avoid the perf hit.
                    if (targetOwner.Equals(submodel.Arr.Element[0]) || submodel.GetModels().Contains(targetOwner) || submodel.GetPorts().Contains(targetOwner))
                    {
                        string targetParamNameSub0 = targetParamName.Substring(lastIndex + 1);
                        param = targetOwner.Parameters.FirstOrDefault(p => ((SimObject)p).Name.Equals(targetParamNameSub0, StringComparison.OrdinalIgnoreCase));
                    }
                }
            }

            // ----- Strategy 1 (Connect / New Strategy)
            if (param == null)
            {
                // Fallback search; only the first match is used. When the name is dotted, its
                // model path is cached so later entries with the same prefix skip this search.
                var xlist = SubmodelSvc.FindParameters(submodel, targetParamName, 0);
                if (xlist.Count == 0)
                {
                    return; //not a local param, not connected; so the given param should be ignored from submodel
                }
                targetOwner = xlist[0].Model;
                param = xlist[0].Param;
                if (lastIndex != -1) //caching
                {
                    cache[modelName] = xlist[0].Model;
                }
            }

            // Vector and stream parameters may have a renamed stream in their subscript; the new
            // name replaces the subscript before properties are loaded.
            if (!param.IsScalar)
            {
                // vector or stream
                AbstractParameter targetVector = (AbstractParameter)param;
                var newStreamName = PossiblyModifySimObjectXElementWithNewStreamNameForSimObjectBasedOnStreams(parameterElement, targetParamName, targetParamNameSub,
                    targetVector.GetParameterVectorType());
                if (!String.IsNullOrEmpty(newStreamName))
                {
                    targetParamNameSub = newStreamName;
                }
            }

            parameterReader.LoadParameterProperties(param, parameterElement, targetParamNameSub, simulation, targetOwner);
        }

        /// <summary>
        /// Checks that every dotted prefix of the name matches the model's owner chain, innermost
        /// first, and strips the prefix on success. For "Tank.T" on model Tank, "Tank" must equal
        /// the model name (ignoring case), and the owner of Tank's owner must be a Flowsheet; the
        /// name then becomes "T". A name with no dot, or with a dot only at position 0, returns
        /// false and is left unchanged.
        /// </summary>
        private static bool ExtractLocalVariableOrParameterOrSubModelNameOnModel(IModelBase m, ref string varOrParamName)
        {
            int index = varOrParamName.LastIndexOf('.');

            // Remove prefix for model name for Flowsheet Parameter
            // Or removed any of the parents in the heirarchy (5.57.2314 hack - convert global parameters into local parameters)
            int lastIndex = index;

            ISimObject owner = m;
            if (lastIndex > 0)
            {
                // Each pass compares one segment, from the last dot back to the previous dot (or
                // the start), with the current owner's name, then steps one owner up. Any mismatch
                // stops at once with false.
                while (lastIndex > 0)
                {
                    int nextLastIndex = varOrParamName.LastIndexOf('.', lastIndex - 1);
                    if (owner.Name.Length != lastIndex - nextLastIndex - 1 || String.Compare(owner.Name, 0, varOrParamName, nextLastIndex + 1, owner.Name.Length, StringComparison.OrdinalIgnoreCase) != 0)
                    {
                        // name is inconsistent; something must be wrong
                        return false;
                    }
                    else
                    {
                        lastIndex = nextLastIndex;
                        owner = owner.Owner; // continue check up
                    }
                }

                // The prefix is only stripped when the chain ends one level below a Flowsheet, so
                // a partial match never rewrites the name.
                if (owner.Owner is Engineering.Models.Flowsheet)
                {
                    varOrParamName = varOrParamName.Substring(index + 1);
                    return true;
                }
            }
            return false;
        }

        public void CreateExtensionModel(IInternalFlowsheet flowsheet, ISimulation simulation, IModelBase modelInstance, XElement extensionElement)
        {
            var extensionModelName = (string)extensionElement.XPathSelectElement(NamePath, Namespaces);
            var targetModel = modelInstance;
            var nameOfTargetSubModelToExtend = extensionModelName;
            // A dotted name extends a nested model. "A.B.Ext" extends "Ext" on the model found at
            // "A.B". An undotted name extends the instance itself.
            int index = extensionModelName.LastIndexOf('.');

            if (index != -1)
            {
                var targetModelName = extensionModelName.Substring(0, index);
                targetModel = modelInstance.FindModelKernel(targetModelName);
                nameOfTargetSubModelToExtend = extensionModelName.Substring(index + 1, extensionModelName.Length - (index + 1));
            }

            var modelTypeName = GetModelType(flowsheet, extensionElement, out string version);
            var modelType = (IModelType)simulation.MainFlowsheet.FindModelType(modelTypeName.FullName);
            targetModel.InstantiateExtendedSubModel((ISimulationInternal)simulation, modelType, nameOfTargetSubModelToExtend);
        }

        private static XMLParameterVariableList GetVariableElementsList(XElement modelElement)
        {
            return modelElement.XPathSelectElements(VariableElementPath, Namespaces).ToList();
        }

        /// <param name="simObjectElement">The XElement reference of the SimObject being examined.  If the name of the SimObject needs to be modified, it will also be done on the XElement here</param>
        /// <param name="targetSimObjectName">The name of the SimObject, which if the SimObject is a vector has already had the array string stripped from it.  </param>
        /// <param name="possiblyStreamName">The possibly stream name (which could just be null in our would be normal needed)</param>
        /// <param name="vectorType">The part of a stream the vectorSimObject represents (e.g., H for enthalpy)</param>
        /// <returns>A stream name string primarily used for logging purposes. But it is also used to pass the new stream name info to solver via simObjectElement</returns>
        private string PossiblyModifySimObjectXElementWithNewStreamNameForSimObjectBasedOnStreams(XElement simObjectElement, string targetSimObjectName, string possiblyStreamName, ArraySupportVectorType vectorType)
        {
            // The map key is the new stream name and the value is the old one. With map {"S2":
            // "S1"} and subscript "S1", the Name element "F[S1]" is rewritten to "F[S2]" and "S2"
            // is returned. Without a match, or for non-stream vectors, the element is left alone
            // and an empty string is returned.
            string debugStreamName = String.Empty;
            if (vectorType == ArraySupportVectorType.StreamVariable && mapOfNewAndOldStreamNames != null)
            {
                var matchingStreamEntry = mapOfNewAndOldStreamNames.FirstOrDefault(e => e.Value.Equals(possiblyStreamName, StringComparison.OrdinalIgnoreCase));
                // A default KeyValuePair has a null Key, which is how "not found" shows here.
                if (matchingStreamEntry.Key != null)
                {
                    debugStreamName = matchingStreamEntry.Key;
                    XNamespace ns = OuterXml.Schema.Namespace;
                    XElement varNameElement = simObjectElement.Element(ns + OuterXml.Tag.Name);
                    varNameElement?.SetValue(targetSimObjectName + "[" + debugStreamName + "]");
                    return debugStreamName;
                }
            }
            return debugStreamName;
        }

        /// <summary>
        /// <para>The flow sheet is used to create any connections between the models in the main flow sheet. Simulation contain
        /// information about Parameter/Variables, and any additional settings for the simulation like <c>bool ModelingUnitOperationRatings</c>.
        /// To initialize ports with FluidTypes that are vectors, The FluidTypes library needs to be loaded with the FluidLib.</para>
        /// <para>The modelElement has the data for the modelInstance being created. It has reference
        /// to the modelInstance and its instance name, description, optional graph data, and any Items,
        /// Variables, or Parameters contained in the model.</para>
        /// <para> The portConnectionsMap contain any connections need to connect modelInstance to modelInstance in the main modelInstance.</para>
        /// </summary>
        /// <param name="sessionId">The sessionId is used for caching individual Models being created.</param>
        /// <param name="simulation">The Simulation contains information about Variables/Parameters, and settings like bool ModelingUnitOperationRatings</param>
        /// <param name="mainFlowsheet">The main Flowsheet contains all of the connection info and the models being created.</param>
        /// <param name="modelElement">The Model to load.</param>
        /// <param name="portConnectionsMap">When calling load for each XDocument, this Dictionary should contain all of the Port connection for a specified Model.</param>
        /// <param name="mappingOfNewAndOldStreamNames">Mapping of the new stream names corresponding to the old stream names - used for array variables when they are streams.</param>
        /// <param name="overrideParamVarExSubValue">Tuple containing the model id, then a List<XElement> of the parameter child attributes.</XElement></param>
        public IModelBase Load(int sessionId, ISimulation simulation, IInternalFlowsheet mainFlowsheet, XElement modelElement, Dictionary<string, List<string>> portConnectionsMap, Dictionary<string, string> mappingOfNewAndOldStreamNames, ValueTupleList overrideParamVarExSubValue, ISimLoadContext simLoadContext)
        {
            // The stream rename map is kept in a field for later variable and parameter loads that
            // go through PossiblyModify... during this load.
            this.portConnectionsMap = portConnectionsMap;
            mapOfNewAndOldStreamNames = mappingOfNewAndOldStreamNames;

            GVars = ((ISimulationInternal)mainFlowsheet.Owner).GlobalsContainer;

            var modelInstance = CreateModelsFromXml(sessionId, simulation, mainFlowsheet, modelElement, overrideParamVarExSubValue, simLoadContext);

            // Parameters are applied before extension models are created.
            LoadOverriddenParameterValues(simulation, overrideParamVarExSubValue);
            AfterPhaseZero(mainFlowsheet, simulation, overrideParamVarExSubValue);

            return modelInstance;
        }

        /// <summary>
        /// <para>Loads the parameter values from the Parameter XElements (the first list) of each tuple.
        /// Parameters that are consumed are removed from that list.</para>
        /// </summary>
        /// <param name="simulation">The Simulation the parameters are loaded for.</param>
        /// <param name="overrideParamVarValue">Filled in by CreateModelsFromXml. The third list in each tuple is the ExtensionModel XElements.</param>
        public void LoadOverriddenParameterValues(ISimulation simulation, ValueTupleList overrideParamVarValue)
        {
            // IMPORTANT: Do NOT dispose this dictionary; caching reasons
            var cache = new Dictionary<string, ModelKernel>(StringComparer.OrdinalIgnoreCase);
            foreach (var v in overrideParamVarValue)
            {
                XNamespace ns = OuterXml.Schema.Namespace;
                // A model whose owner's owner is not the simulation sits inside a submodel, so
                // names may carry ancestor prefixes.
                bool isSubModel = !(v.Item1.Owner.Owner is ISimulation);
                for (int i = 0; i < v.Item2.Count; ++i)
                {
                    LoadParameterPropertiesFromXmlEach(simulation, v.Item1, false, v.Item2[i], ns, isSubModel, out bool used, ref cache);
                    if (used)
                    {
                        // Decrementing i after RemoveAt keeps the next element from being skipped.
                        v.Item2.RemoveAt(i);
                        --i;
                    }
                }
            }
        }

        public void LoadModelConnectorOverriddenParameterVariableValues(ISimulation simulation, ValueTupleList overrideParamVarValue)
        {
            // IMPORTANT: Do NOT dispose this dictionary; caching reasons
            var cache = new Dictionary<string, ModelKernel>(StringComparer.OrdinalIgnoreCase);
            foreach (var v in overrideParamVarValue)
            {
                // Used entries are removed on each pass, so repeated passes apply only what is
                // left. Item3 holds the variable XML.
                LoadOverriddenParameterValues(simulation, overrideParamVarValue);

                XNamespace ns = OuterXml.Schema.Namespace;
                bool isSubModel = !(v.Item1.Owner.Owner is ISimulation);
                foreach (var ve in v.Item3)
                {
                    LoadVariablesEach(v.Item1, ve, isSubModel, ref cache);
                }
            }
        }

        /// <summary>
        /// <para>The flow sheet is used to create any connections between the models in the main flow sheet. Simulation contain
        /// information about Parameter/Variables, and any additional settings for the simulation like <c>bool ModelingUnitOperationRatings</c>.
        /// To initialize ports with FluidTypes that are vectors, The FluidTypes library needs to be loaded with the FluidLib.</para>
        /// <para>The modelElement has the data for the modelInstance being created. It has reference
        /// to the modelInstance and its instance name, description, optional graph data, and any Items,
        /// Variables, or Parameters contained in the model.</para>
        /// </summary>
        /// <param name="sessionId">The sessionId is used for caching individual Models being created.</param>
        /// <param name="simulation">The Simulation contains information about Variables/Parameters, and settings like bool ModelingUnitOperationRatings</param>
        /// <param name="mainFlowsheet">The main Flowsheet contains all of the connection info and the models being created.</param>
        /// <param name="modelElement">The Model to load.</param>
        /// <param name="overrideParamVarExSubValue">Tuple containing the model id, then a List<XElement> of the parameter child attributes.</XElement></param>
        public IModelBase LoadNew(int sessionId, ISimulation simulation, IInternalFlowsheet mainFlowsheet, XElement modelElement, ValueTupleList overrideParamVarExSubValue,
            ISimLoadContext simLoadContext)
        {
            // The simulation is taken from the flowsheet's top object for creation, while the
            // simulation argument supplies the mode settings below.
            var modelInstance = CreateModelsFromXml(sessionId, (ISimulation)mainFlowsheet.TopObject, mainFlowsheet, modelElement, overrideParamVarExSubValue, simLoadContext);

            // We have to ensure that the current simulation value is set in the VariablePropertySetter for any graphical data updates
            variableReader.CurrentSimulationMode = ((ISimulationInternal)simulation).CurrentSimulationMode;
            variableReader.VariablePropertySetter.CurrentSimulation = simulation;

            // This path does not keep the globals container set by Load.
            GVars = null;

            return modelInstance;
        }

        /// <summary>
        /// Search through the model element for any variable attributes and load those values
        /// </summary>
        /// <param name="topModel"></param>
        /// <param name="modelElement"></param>
        public void ReloadVariableAttributesFromXml(IModelBase topModel, XElement modelElement)
        {
            foreach (var variableElement in GetVariableElementsList(modelElement))
            {
                XNamespace ns = OuterXml.Schema.Namespace;
                var variableNameElement = variableElement.Element(ns + OuterXml.Tag.Name);

                if (variableNameElement != null)
                {
                    var variableNameWithReferenceToTopModel = variableNameElement.Value;

                    // It is possible the variableName is hierarchial (ie Ipa.HoldingTank.T)
                    // Lets find the correct variable
                    var variable = DetermineVariableAndVariableElementName(topModel, variableNameWithReferenceToTopModel, out string vectorElementNameFromSimObjectNameElement);

                    if (variable != null)
                    {
                        if (variable.HasConnectedVariables || variable.VariableVectorType == ArraySupportVectorType.StreamVariable)
                        {
                            if (variable.IsScalar)
                            {
                                variableReader.LoadVariableSpecifications(variableElement, variable);
                                variableReader.LoadVariableValue(variableElement, variable);
                            }
                            else if (vectorElementNameFromSimObjectNameElement != null)
                            {
                                variableReader.LoadArrayVariableValue(variableElement, variable, vectorElementNameFromSimObjectNameElement);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Walks a dotted name such as "Ipa.HoldingTank.T" through models, then ports, at each
        /// level, ignoring case. A trailing subscript is split off: "F[S1]" gives variable "F" and
        /// element "S1". Any missing level returns null.
        /// </summary>
        private static IVariableInstance DetermineVariableAndVariableElementName(IModelBase topModel, string variableNameWithReferenceToTopModel, out String variableElementName)
        {
            IModelBase foundModel = topModel;
            var name = variableNameWithReferenceToTopModel;

            if (variableNameWithReferenceToTopModel.LastIndexOf('.') != -1)
            {
                var variableNameSegments = variableNameWithReferenceToTopModel.Split('.');
                var count = variableNameSegments.Length - 1;
                name = variableNameSegments[count];

                for (int i = 0; i < count; i++)
                {
                    if (!NextLevelModelOrPort(foundModel, variableNameSegments[i], out foundModel))
                    {
                        foundModel = null;
                        break;
                    }
                }
            }

            var openMarkIndex = name.IndexOf(OuterXml.Value.IndexOpenMark);
            variableElementName = null;

            // The subscript is only recognised when the open mark is not the first character and a
            // close mark follows it.
            if (openMarkIndex > 0)
            {
                var closeMarkIndex = name.IndexOf(OuterXml.Value.IndexCloseMark, openMarkIndex);
                if (closeMarkIndex > openMarkIndex)
                {
                    variableElementName = name.Substring(openMarkIndex + 1, closeMarkIndex - openMarkIndex - 1);
                    name = name.Substring(0, openMarkIndex);
                }
            }

            if (foundModel == null)
            {
                return null;
            }

            return foundModel.GetFirstOrDefaultVariable(name);
        }

        /// <summary>
        /// Child models are searched before ports, so a model wins when a model and a port share a
        /// name.
        /// </summary>
        private static bool NextLevelModelOrPort(IModelBase target, string name, out IModelBase nextModel)
        {
            nextModel = target.GetModels().FirstOrDefault(a => a.Name.Equals(name, StringComparison.OrdinalIgnoreCase));
            if (nextModel != null)
            {
                return true;
            }

            nextModel = target.GetPorts().FirstOrDefault(a => a.Name.Equals(name, StringComparison.OrdinalIgnoreCase));
            return nextModel != null;
        }

        /// <summary>
        /// After all Modules have been created and linked, we can go back and instantiate all of the
        /// ExtensionModels type. 
        /// </summary>
        /// <param name="mainFlowsheet">The MainFlowsheet where all of the data for the modelInstance is contained.</param>
        /// <param name="simulation">The Simulation used for instantiation.</param>
        /// <param name="overrideParamVarValue">List with the Extension Element</param>
        private void AfterPhaseZero(IInternalFlowsheet mainFlowsheet, ISimulation simulation, ValueTupleList overrideParamVarValue)
        {
            foreach (var v in overrideParamVarValue)
            {
                if (v.Item4 != null)
                {
                    foreach (var xElem in v.Item4)
                    {
                        CreateExtensionModel(mainFlowsheet, simulation, v.Item1, xElem);
                    }
                }
            }
        }
    }
}
