using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Ixvoto.RuleEngine;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Utilities;
using SimCentral.Server.LibraryManagement.Engineering;
using SimCentral.Server.LibraryManagement.Engineering.Fluids;
using SimCentral.Server.LibraryManagement.Engineering.Models;
using SimCentral.Server.LibraryManagement.Engineering.Visitors;
using SimCentral.Server.SimulationBuilding.Engineering.Connections;
using SimCentral.Server.SimulationBuilding.Engineering.Equations;
using SimCentral.Server.SimulationBuilding.Engineering.ExternalEquations;
using SimCentral.Server.SimulationBuilding.Engineering.Graphical;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Engineering.Parameters;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.Shared;
using JetBrains.Annotations;
using SubmodelsXmlInfo = SimCentral.Server.SimulationBuilding.Engineering.Models.SubmodelsXmlInfo;

namespace SimCentral.Server.SimulationBuilding.Engineering.Visitors {
    /// <summary>
    /// Visitor that loads the EMX (XML format) model into the model object.
    /// </summary>
    public class LoadFromXmlVisitor : SimObjectVisitor {
        private readonly XElement element;
        /// <summary>
        /// Prevents a default instance of the <see cref="LoadFromXmlVisitor" /> class from being created.
        /// </summary>
        /// <param name="element">The element.</param>
        private LoadFromXmlVisitor(XElement element) {
            this.element = element;
        }

        /// <summary>
        /// Loads the model from the specified <see cref="XElement" />.
        /// </summary>
        /// <param name="simObject">The xml object.</param>
        /// <param name="element">The element.</param>
        public static void LoadFrom(ISimObject simObject, XElement element) {
            LoadFromXmlVisitor visitor = new LoadFromXmlVisitor(element);
            simObject.Accept(visitor);
        }

        /// <summary>
        /// Visits the XML external dll interface.
        /// </summary>
        /// <param name="externalDllInterface">The XML external dll interface.</param>
        public override void VisitExternalDllInterface(ExternalDllInterface externalDllInterface) {

            XNamespace ns2 = "http://ZaldeLin.Com/NextGenSim/Schema2.0.0";
            string item = (string)element.Element(ns2 + "Description");
            if (item != null) {
                externalDllInterface.Description = item;
            }

            string item2 = (string)element.Element(ns2 + "Condition");
            if (item2 != null) {
                externalDllInterface.ConditionName = item2;
            }

            XElement xEleDllName = element.Element(ns2 + "DllName");
            externalDllInterface.DllName = (string)xEleDllName;

            XElement xEleClassName = element.Element(ns2 + "ClassName");
            externalDllInterface.ClassName = (string)xEleClassName;

            // Parameters are stored as one comma-joined string. Parameter values that contain
            // commas cannot be told apart later. No Parameter elements give an empty string.
            externalDllInterface.Parameters = string.Empty;
            List<string> listStr = (from modelXElement in element.Elements(ns2 + "Parameters").Elements(ns2 + "Parameter")
                select modelXElement.Value).ToList();

            externalDllInterface.Parameters = string.Join(",", listStr);
        }

        /// <summary>
        /// Visits the graphical container.
        /// </summary>
        /// <param name="graphicalContainer">The graphical container.</param>
        public override void VisitGraphicalContainer(GraphicalContainer graphicalContainer) {
            XNamespace ns = "http://ZaldeLin.Com/NextGenSim/Schema2.0.0";
            // This checks only the first GraphicData element. If that is missing, no graphics are
            // added, but LoadGraphicData still runs.
            if (((string)element.Element(ns + "GraphicData")) != null) {
                foreach (XElement xmlGraphicalObject in element.Elements(ns + "GraphicData")) {
                    GraphicalObject graphicalObject = GraphicalObject.CreateFromXml(graphicalContainer, xmlGraphicalObject);
                    AddToGraphicalContainer(graphicalContainer, graphicalObject);
                }
            }

            graphicalContainer.LoadGraphicData();
        }

        /// <summary>
        /// Adds to graphical container.
        /// </summary>
        /// <param name="graphicalContainer">The graphical container.</param>
        /// <param name="graphicalObject">The graphical object.</param>
        private static void AddToGraphicalContainer(GraphicalContainer graphicalContainer, GraphicalObject graphicalObject) {
            // Names must be unique within the container. A second GraphicData with the same name
            // makes Dictionary.Add throw.
            graphicalContainer.GraphicalObjectsDictionary.Add(graphicalObject.Name, graphicalObject);
        }

        /// <summary>
        /// Visits the graphical object.
        /// </summary>
        /// <param name="graphicalObject">The graphical object.</param>
        public override void VisitGraphicalObject(GraphicalObject graphicalObject) {
            XNamespace ns = "http://ZaldeLin.Com/NextGenSim/Schema2.0.0";
            // Existing doubles and strings are cleared only when the XML has an Icon. Otherwise,
            // the current graphic values stay unchanged.
            if (((string)element.Element(ns + "Icon")) != null) {
                graphicalObject.DoublesDictionaryRaw.Clear();
                graphicalObject.StringsDictionary.Clear();
                foreach (XElement drawing in element.Elements(ns + "Icon").Elements(ns + "Images").Elements(ns + "Image").Elements(ns + "Rendering").Elements(ns + "Drawing")) {
                    // Drawing text is used when present. Otherwise, the child markup is
                    // serialized. Each Drawing overwrites "Default", so the last one found wins.
                    string str2 = !string.IsNullOrEmpty(drawing.Value) ? drawing.Value : ConvertInnerXml(drawing);
                    graphicalObject.SetSValue("Default", str2.Trim());
                }

                // If no Drawing supplied a value, the built-in XAML icon becomes "Default" so the
                // object always has something to render.
                if (graphicalObject.GetSValue("Default") == null) {
                    graphicalObject.SetSValue("Default", @"<?xml version=""1.0"" encoding=""UTF-8""?>
            <Viewbox xmlns=""http://schemas.microsoft.com/winfx/2006/xaml/presentation"" Stretch=""Uniform"">
            <Canvas Width=""100"" Height=""100"">
		            <Path StrokeThickness=""2.5"" Stroke=""#FF000000"" StrokeLineJoin=""Round"" StrokeStartLineCap=""Round"" StrokeEndLineCap=""Round"" Data=""m 10 15 c 0 -19 80 -20 80 0 0 22.6 0 44 0 70 0 20 -80 20 -80 0 0 -26 0 -47.6 0 -70 z"">
			            <Path.Fill>
				            <LinearGradientBrush MappingMode=""Absolute"" StartPoint=""302.354,-546.078"" EndPoint=""371.102,-546.078"">
					            <LinearGradientBrush.GradientStops>
						            <GradientStop Offset=""0.00"" Color=""#ff57585a""/>
						            <GradientStop Offset=""0.53"" Color=""#ffffffff""/>
						            <GradientStop Offset=""1.00"" Color=""#ff57585a""/>
					            </LinearGradientBrush.GradientStops>
					            <LinearGradientBrush.Transform>
						            <MatrixTransform Matrix=""1.000,0.000,-0.000,-1.000,-286.729,-485.000"" />
					            </LinearGradientBrush.Transform>
				            </LinearGradientBrush>
			            </Path.Fill>
		            </Path>
	            </Canvas>
            </Viewbox>");
                }
            }
        }

        /// <summary>
        /// Everything is loaded before compilation. Compile runs once over all children, after
        /// every model of the library exists.
        /// </summary>
        public void VisitLibrary(Library library) {
            // The element must be a Library element. Anything else fails the assertion before
            // anything is loaded.
            AssertUtilities.AreEqual("Library", element.Name.LocalName);

            // implementation of the XML format visitor
            LoadLibrarySequence(library);

            TimeRecorder.Instance.Timestamp("CreateFromXml");

            Compile(library);

            TimeRecorder.Instance.Timestamp("Compile");
        }

        /// <summary>
        /// Loads the library sequence.
        /// </summary>
        /// <param name="library">The library.</param>
        private void LoadLibrarySequence(Library library) {
            XNamespace ns = "http://ZaldeLin.Com/NextGenSim/Schema2.0.0";

            // Models and ports share one dictionary keyed by SequenceId. A duplicate SequenceId
            // makes Dictionary.Add throw and stops the library load.
            Dictionary<int, LmModelBase> libModels = new Dictionary<int, LmModelBase>();
            Dictionary<int, FluidType> libFluid = new Dictionary<int, FluidType>();
            int sequenceId = 0;

            // Models are numbered first, and sequenceId is passed by reference so ports continue
            // after the highest auto-assigned model number. Explicit SequenceIds do not advance
            // the counter.
            AddModels(library, ns, libModels, ref sequenceId);
            // sequenceId is passed by value here, so numbers given to ports are not seen by the
            // caller.
            AddPorts(library, ns, libModels, sequenceId);
            AddChildrenToLibrary(libModels, libFluid, library);
        }

        /// <summary>
        /// Adds the ports.
        /// </summary>
        /// <param name="library">The library.</param>
        /// <param name="ns">The ns.</param>
        /// <param name="libModels">The lib models.</param>
        /// <param name="sequenceId">The sequence id.</param>
        private void AddPorts(Library library, [NotNull] XNamespace ns, [NotNull] Dictionary<int, LmModelBase> libModels, int sequenceId) {
            foreach (XElement modelXElement in element.Elements(ns + "Port")) {
                sequenceId = AddPortsEach(library, libModels, sequenceId, modelXElement);
            }
        }

        /// <summary>
        /// Adds the ports each.
        /// </summary>
        /// <param name="library">The library.</param>
        /// <param name="libModels">The lib models.</param>
        /// <param name="sequenceId">The sequence id.</param>
        /// <param name="modelXElement">The model x element.</param>
        /// <returns></returns>
        private static int AddPortsEach(Library library, [NotNull] Dictionary<int, LmModelBase> libModels, int sequenceId, [NotNull] XElement modelXElement) {
            LmModelBase model = Models.ModelFactory.CreateFromXml(library, modelXElement, "Port");
            // A nonzero SequenceId from the XML is kept. A zero SequenceId gets the next counter
            // value. An auto-assigned number can still equal an explicit SequenceId met earlier or
            // later, and then Add throws.
            if (model.SequenceId != 0) {
                libModels.Add(model.SequenceId, model);
            } else {
                model.SequenceId = ++sequenceId;
                libModels.Add(sequenceId, model);
            }

            return sequenceId;
        }

        /// <summary>
        /// Adds the models.
        /// </summary>
        /// <param name="library">The library.</param>
        /// <param name="ns">The ns.</param>
        /// <param name="libModels">The lib models.</param>
        /// <param name="sequenceId">The sequence id.</param>
        private void AddModels(Library library, [NotNull] XNamespace ns, [NotNull] Dictionary<int, LmModelBase> libModels, ref int sequenceId) {
            foreach (XElement modelXElement in element.Elements(ns + "Model")) {
                AddModelsEach(library, libModels, ref sequenceId, modelXElement);
            }
        }

        /// <summary>
        /// Adds the models each.
        /// </summary>
        /// <param name="library">The library.</param>
        /// <param name="libModels">The lib models.</param>
        /// <param name="sequenceId">The sequence id.</param>
        /// <param name="modelXElement">The model x element.</param>
        private static void AddModelsEach(Library library, [NotNull] Dictionary<int, LmModelBase> libModels, ref int sequenceId, [NotNull] XElement modelXElement) {
            LmModelBase model = LibraryManagement.Engineering.Models.ModelFactory.CreateFromXml(library, modelXElement, "Model");
            if (model.SequenceId != 0) {
                libModels.Add(model.SequenceId, model);
            } else {
                model.SequenceId = ++sequenceId;
                libModels.Add(sequenceId, model);
            }
        }

        /// <summary>
        /// Adds the children to library.
        /// </summary>
        /// <param name="libModelPort">The lib model port.</param>
        /// <param name="libFluid">The lib fluid.</param>
        /// <param name="library">The library.</param>
        private static void AddChildrenToLibrary(Dictionary<int, LmModelBase> libModelPort, Dictionary<int, FluidType> libFluid, [NotNull] Library library) {
            // The keys from both dictionaries are merged and sorted, so children are added to the
            // library in SequenceId order. libFluid is always empty here, so only models and ports
            // are added.
            List<int> moduleCount = GetOrderedKeys(libModelPort).ToList();
            moduleCount.AddRange(GetOrderedKeys(libFluid).ToList());

            foreach (int item in ModuleInOrder(moduleCount)) {
                AddModelChildren(libModelPort, library, item);
                AddFluidChildren(libFluid, library, item);
            }
        }

        /// <summary>
        /// Moduleses the in order.
        /// </summary>
        /// <param name="moduleCount">The module count.</param>
        /// <returns></returns>
        private static IOrderedEnumerable<int> ModuleInOrder(List<int> moduleCount) {
            return moduleCount.OrderBy(item => item);
        }

        /// <summary>
        /// Adds the fluid children.
        /// </summary>
        /// <param name="libFluid">The lib fluid.</param>
        /// <param name="library">The library.</param>
        /// <param name="item">The item.</param>
        private static void AddFluidChildren(Dictionary<int, FluidType> libFluid, [NotNull] Library library, int item) {
            FluidType model;
            if (libFluid.TryGetValue(item, out model)) {
                if (!library.IsChildExists(model.Name)) {
                    library.AddChild(model);
                }
            }
        }

        /// <summary>
        /// Adds the model children.
        /// </summary>
        /// <param name="libModelPort">The lib model port.</param>
        /// <param name="library">The library.</param>
        /// <param name="item">The item.</param>
        private static void AddModelChildren(Dictionary<int, LmModelBase> libModelPort, [NotNull] Library library,
            int item) {
            LmModelBase model;
            if (libModelPort.TryGetValue(item, out model)) {
                // A child whose name already exists in the library is skipped, so the first one in
                // sequence order wins.
                if (!library.IsChildExists(model.Name)) {
                    library.AddChild(model);
                }
            }
        }

        /// <summary>
        /// Gets the ordered keys.
        /// </summary>
        /// <typeparam name="T">The value type.</typeparam>
        /// <param name="libModelPort">The lib model port.</param>
        /// <returns></returns>
        private static IEnumerable<int> GetOrderedKeys<T>(Dictionary<int, T> libModelPort) {
            return libModelPort.OrderBy(i => i.Key).Select(item => item.Key);
        }

        /// <summary>
        /// Visits the model.
        /// </summary>
        /// <param name="model">The model.</param>
        public override void VisitModel(ModelBase model) {
            // The keys are type plus position, such as "Model1" or "Port2", and lookups ignore
            // case. The values hold everything read from the XML for one submodel until
            // LoadSubmodels builds the actual child models.
            Dictionary<string, SubmodelsXmlInfo> modelPorts = new Dictionary<string, SubmodelsXmlInfo>(StringComparer.OrdinalIgnoreCase);
            XNamespace ns = "http://ZaldeLin.Com/NextGenSim/Schema2.0.0";

            SetModelBaseProperties(model, ns);

            CollectSubmodelsXmlInfo(model, modelPorts, element, ns);

            // The order is submodels first, then parameters, connections, equations and externals.
            // Connections and equations created later can then resolve the submodels and
            // parameters already added to the model.
            LoadFromXmlChildren1(model, modelPorts, element, ns);
        }

        /// <summary>
        /// Sets the model base properties.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="ns">The ns.</param>
        private void SetModelBaseProperties(ModelBase model, XNamespace ns) {
            // A missing Direction defaults to In. An unknown direction name makes Enum.Parse
            // throw.
            string valueDirection = (string)element.Element(ns + "Direction") ?? DirectionType.In.ToString();
            DirectionType directionType = (DirectionType)Enum.Parse(typeof(DirectionType), valueDirection);
            model.Direction = directionType;

            string portLineStyle = (string)element.Element(ns + "PortLineStyle") ?? string.Empty;
            model.PortLineStyle = portLineStyle;

            string portLineColor = (string)element.Element(ns + "PortLineColor") ?? string.Empty;
            model.PortLineColor = portLineColor;

            string portLineThickness = (string)element.Element(ns + "PortLineThickness") ?? string.Empty;
            model.PortLineThickness = portLineThickness;

            // HideLibraryObject takes precedence over the HideType element. If both are absent,
            // the value is false. A value other than true or false makes bool.Parse throw.
            string hideType = (string)(element.Element(ns + "HideLibraryObject") ?? element.Element(ns + "HideType")) ?? bool.FalseString;
            model.HideLibraryObject = bool.Parse(hideType);

            // Here a SequenceId of zero or less is still assigned, unlike in VisitSimObject, which
            // keeps only positive values.
            if (element.Element(ns + "SequenceId") != null) {
                int value = (int)element.Element(ns + "SequenceId");
                model.SequenceId = value;
            }
        }

        /// <summary>
        /// Visits the parameter.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        public override void VisitParameter(Parameter parameter) {
            XNamespace ns = "http://ZaldeLin.Com/NextGenSim/Schema2.0.0";
            string parameterTypeString = (string)element.Element(ns + "Type");
            if (parameterTypeString != null) {
                // Any type name other than FluidType, Enumeration, Integer or String is looked up
                // as a system variable type by display name. An unknown name gives a Variable
                // parameter with an empty type.
                switch (parameterTypeString) {
                    default:
                        if (SystemVariableTypes.GetVariableTypeObjectByDisplayName(parameterTypeString) is VariableType variableType) {
                            parameter.ParameterDataType = ParameterDataType.Variable;
                            parameter.ParameterType = variableType.VarType;
                        } else {
                            parameter.ParameterDataType = ParameterDataType.Variable;
                            parameter.ParameterType = string.Empty;
                        }

                        break;
                    case "FluidType":
                        parameter.ParameterType = "Fluid Type";
                        // Enum.Parse is given the XML string itself, so each case label must match
                        // a ParameterDataType member name exactly.
                        parameter.ParameterDataType = (ParameterDataType)Enum.Parse(typeof(ParameterDataType), parameterTypeString);
                        break;
                    case "Enumeration":
                    case "Integer":
                    case "String":
                        parameter.ParameterType = parameterTypeString;
                        parameter.ParameterDataType = (ParameterDataType)Enum.Parse(typeof(ParameterDataType), parameterTypeString);
                        break;
                }
            } else {
                // A parameter without a Type element is loaded as a Variable but is marked as
                // having an error.
                parameter.ParameterDataType = ParameterDataType.Variable;
                parameter.HasError = true;
            }

            // Assign Units and Default Value
            parameter.AssignParameterTypeDefaults();

            VisitParameterBool(parameter, ns);

            XElement defaultXml = element.Element(ns + "Default");
            XElement minXml = element.Element(ns + "Min");
            XElement maxXml = element.Element(ns + "Max");

            parameter.LoadFromXmlParameterDataType(element, defaultXml, ns, maxXml, minXml, false);

            parameter.UpdateBadgeColor();
            parameter.ValidateParameterMinMax();
        }

        /// <summary>
        /// Visits the parameter bool.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <param name="ns">The ns.</param>
        private void VisitParameterBool(Parameter parameter, XNamespace ns) {
            XElement xRequired = element.Element(ns + "Required");
            if (xRequired != null) {
                // An element that is present but empty counts as true, so <Required/> means
                // required. A non-empty value other than a valid XML boolean makes the cast throw.
                if (string.IsNullOrEmpty(xRequired.Value)) {
                    parameter.IsChangeRequired = true;
                } else {
                    parameter.IsChangeRequired = (bool)xRequired;
                }
            }

            XElement xFavorite = element.Element(ns + "Favorite");
            if (xFavorite != null) {
                // The same rule applies here: an empty <Favorite/> means true.
                if (string.IsNullOrEmpty(xFavorite.Value)) {
                    parameter.IsFavorite = true;
                } else {
                    parameter.IsFavorite = (bool)xFavorite;
                }
            }
        }

        /// <summary>
        /// Visits the se sim object.
        /// </summary>
        /// <param name="simObject">The se sim object.</param>
        public override void VisitSimObject(ISimObject simObject) {
            XNamespace ns = "http://ZaldeLin.Com/NextGenSim/Schema2.0.0";
            string description = (string)element.Element(ns + "Description");
            if (description != null) {
                simObject.Description = description;
            }

            string conditionName = (string)element.Element(ns + "Condition");
            if (conditionName != null) {
                simObject.ConditionName = conditionName;
            }

            XElement xmlSequenceNumber = element.Element(ns + "SequenceId");
            if (xmlSequenceNumber != null) {
                int value = (int)xmlSequenceNumber;
                // SequenceId values of zero or less are ignored, so the object keeps its current
                // number.
                if (value > 0) {
                    simObject.SequenceId = value;
                }
            }
        }

        /// <summary>
        /// Visits the simulation.
        /// </summary>
        /// <param name="simulation">The simulation.</param>
        public override void VisitSimulation(ISimulation simulation) {
            XNamespace ns = "http://ZaldeLin.Com/NextGenSim/Schema2.0.0";
            // Without a References element, the simulation is marked as referencing all libraries.
            // With one, only the listed names are kept, even when the list is empty.
            XElement xmlReferences = element.Element(ns + "References");
            if (xmlReferences != null) {
                UpdateLibraryReferences(simulation, xmlReferences, ns);
            } else {
                simulation.IsAllLibraryReferenced = true;
            }
        }

        /// <summary>
        /// Updates the library references.
        /// </summary>
        /// <param name="simulation">The simulation.</param>
        /// <param name="xmlReferences">The XML references.</param>
        /// <param name="ns">The ns.</param>
        private static void UpdateLibraryReferences(ISimulation simulation, [NotNull] XElement xmlReferences, XNamespace ns) {
            IEnumerable<XElement> xmlLibraries = xmlReferences.Elements(ns + "Library");
            // The existing names are replaced, not merged. A Library element without a Name adds a
            // null entry.
            simulation.AssociatedLibraryNames.Clear();
            foreach (XElement xmlLibrary in xmlLibraries) {
                string name = (string)xmlLibrary.Element(ns + "Name");
                simulation.AssociatedLibraryNames.Add(name);
            }

            simulation.IsAllLibraryReferenced = false;
        }

        /// <summary>
        /// Collects the submodels XML info.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="modelPorts">The model ports.</param>
        /// <param name="element">The element.</param>
        /// <param name="ns">The ns.</param>
        private static void CollectSubmodelsXmlInfo(ModelBase model, Dictionary<string, SubmodelsXmlInfo> modelPorts, XContainer element, XNamespace ns) {
            // Models and ports keep separate name scopes for generated names. The dictionary is
            // cleared between the two passes, so a port named "Model1" does not push model names
            // forward.
            Dictionary<string, SubmodelsXmlInfo> modelsUniqueName = new Dictionary<string, SubmodelsXmlInfo>(StringComparer.OrdinalIgnoreCase);

            UpdateModels(model, modelPorts, element, ns, modelsUniqueName);

            modelsUniqueName.Clear();
            UpdatePorts(model, modelPorts, element, ns, modelsUniqueName);

            // Read the port XY values from the xml
            LoadFromXmlPortXy(modelPorts, ns, element);
        }

        /// <summary>
        /// Updates the models.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="modelPorts">The model ports.</param>
        /// <param name="element">The element.</param>
        /// <param name="ns">The ns.</param>
        /// <param name="modelsUniqueName">Name of the models unique.</param>
        private static void UpdateModels(ModelBase model, Dictionary<string, SubmodelsXmlInfo> modelPorts, XContainer element, XNamespace ns, Dictionary<string, SubmodelsXmlInfo> modelsUniqueName) {
            int count = 0;
            foreach (XElement modelXElement in ModelXElements(element, ns)) {
                count++;
                UpdateSubmodels(model, modelPorts, modelXElement, ns, "Model", modelsUniqueName, count);
            }
        }

        /// <summary>
        /// Models the x elements.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="ns">The ns.</param>
        /// <returns></returns>
        private static IEnumerable<XElement> ModelXElements(XContainer element, XNamespace ns) {
            return element.Elements(ns + "Models").Elements(ns + "Model");
        }

        /// <summary>
        /// Updates the ports.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="modelPorts">The model ports.</param>
        /// <param name="element">The element.</param>
        /// <param name="ns">The ns.</param>
        /// <param name="modelsUniqueName">Name of the models unique.</param>
        private static void UpdatePorts(ModelBase model, Dictionary<string, SubmodelsXmlInfo> modelPorts, XContainer element, XNamespace ns, Dictionary<string, SubmodelsXmlInfo> modelsUniqueName) {
            int count = 0;
            foreach (XElement port in XElementsPorts(element, ns)) {
                count++;
                UpdateSubmodels(model, modelPorts, port, ns, "Port", modelsUniqueName, count);
            }
        }

        /// <summary>
        /// Xes the elements ports.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="ns">The ns.</param>
        /// <returns></returns>
        private static IEnumerable<XElement> XElementsPorts(XContainer element, XNamespace ns) {
            return element.Elements(ns + "Ports").Elements(ns + "Port");
        }

        /// <summary>
        /// Compiles the specified library.
        /// </summary>
        /// <param name="library">The library.</param>
        private static void Compile(Library library) {
            foreach (ISimObject child in library.Children) {
                // Each child is compiled with its own WorkInProgress. Children that are neither a
                // Library nor a ModelBase are not compiled.
                WorkInProgress wip = new WorkInProgress();
                if (child is Library lib) {
                    lib.Compile(wip);
                } else if (child is ModelBase model) {
                    model.Compile(wip);
                } else {
                    // not handle fluid type
                }
            }
        }

        // The inner xml should exactly reproduce the original xml:
        // <Drawing>
        //   <Path ...
        //   <Canvas ...
        //   </Canvas>
        //   </Path>
        // </Drawing>
        /// <summary>
        /// Converts the inner XML.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <returns></returns>
        private static string ConvertInnerXml(XContainer element) {
            // The child nodes are serialized one after another with no separator. The result must
            // be freed back to the pool, which ToStringAndFree does.
            PooledStringBuilder builderPool = PooledStringBuilder.GetInstance();
            StringBuilder builder = builderPool.Builder;
            foreach (XNode node in element.Nodes()) {
                builder.Append(node);
            }

            return builderPool.ToStringAndFree();
        }

        /// <summary>
        /// Loads from XML children1.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="modelPorts">The model ports.</param>
        /// <param name="element">The element.</param>
        /// <param name="ns">The ns.</param>
        private static void LoadFromXmlChildren1(ModelBase model, Dictionary<string, SubmodelsXmlInfo> modelPorts, [NotNull] XContainer element, [NotNull] XNamespace ns) {
            LoadSubmodels(model, modelPorts);

            AddParameters(model, element, ns);

            AddConnections(model, element, ns);

            AddEquations(model, element, ns);

            AddExternals(model, element, ns);
        }

        /// <summary>
        /// Adds the parameters.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="element">The element.</param>
        /// <param name="ns">The ns.</param>
        private static void AddParameters(ModelBase model, [NotNull] XContainer element, XNamespace ns) {
            foreach (XElement modelXElement in element.Elements(ns + "Parameters").Elements(ns + "Parameter")) {
                AddParametersEach(model, modelXElement);
            }
        }

        /// <summary>
        /// Adds the parameters each.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="modelXElement">The model x element.</param>
        private static void AddParametersEach(ModelBase model, [NotNull] XElement modelXElement) {
            IParameterInstance parameter = ParameterFactory.CreateFromXml(model, modelXElement);
            if (!model.HaveSimObject(parameter.Name)) {
                model.AddSimObject(parameter);
            }
        }

        /// <summary>
        /// Adds the connections.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="element">The element.</param>
        /// <param name="ns">The ns.</param>
        private static void AddConnections(ModelBase model, XContainer element, [NotNull] XNamespace ns) {
            foreach (XElement modelXElement in element.Elements(ns + "Connections").Elements(ns + "Connection")) {
                AddConnectionsEach(model, modelXElement);
            }
        }

        /// <summary>
        /// Adds the connections each.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="modelXElement">The model x element.</param>
        private static void AddConnectionsEach(ModelBase model, [NotNull] XElement modelXElement) {
            Connection connection = ConnectionFactory.CreateFromXml(model, modelXElement);
            if (!model.HaveSimObject(connection.Name)) {
                connection.ClearErrorMessage();
                model.AddSimObject(connection);
            }
        }

        /// <summary>
        /// Adds the equations.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="element">The element.</param>
        /// <param name="ns">The ns.</param>
        private static void AddEquations(ModelBase model, XContainer element, [NotNull] XNamespace ns) {
            foreach (XElement modelXElement in XElementsEquations(element, ns)) {
                AddEquationsEach(model, modelXElement);
            }
        }

        /// <summary>
        /// Adds the equations each.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="modelXElement">The model x element.</param>
        private static void AddEquationsEach(ModelBase model, [NotNull] XElement modelXElement) {
            IEquation equation = EquationFactory.CreateFromXml(model, modelXElement);
            if (!model.HaveSimObject(equation.Name)) {
                model.AddSimObject(equation);
            }
        }

        /// <summary>
        /// Xes the elements equations.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="ns">The ns.</param>
        /// <returns></returns>
        private static IEnumerable<XElement> XElementsEquations(XContainer element, XNamespace ns) {
            return element.Elements(ns + "Equations").Elements(ns + "Equation");
        }

        /// <summary>
        /// Adds the externals.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="element">The element.</param>
        /// <param name="ns">The ns.</param>
        private static void AddExternals(ModelBase model, XContainer element, [NotNull] XNamespace ns) {
            foreach (XElement modelXElement in element.Elements(ns + "Externals").Elements(ns + "External")) {
                AddExternalsSim(model, modelXElement);
            }
        }

        /// <summary>
        /// Adds the externals sim.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="modelXElement">The model x element.</param>
        private static void AddExternalsSim(ModelBase model, [NotNull] XElement modelXElement) {
            ExternalDllInterface externalDllInterface = ExternalDllInterface.CreateFromXml(model, modelXElement);
            if (!model.HaveSimObject(externalDllInterface.Name)) {
                model.AddSimObject(externalDllInterface);
            }
        }

        /// <summary>
        /// Loads from XML port xy.
        /// </summary>
        /// <param name="modelPorts">The model ports.</param>
        /// <param name="ns">The ns.</param>
        /// <param name="element">The element.</param>
        private static void LoadFromXmlPortXy(Dictionary<string, SubmodelsXmlInfo> modelPorts, XNamespace ns, XContainer element) {
            // When the model declares no submodels, the icon port lookup is skipped entirely.
            if (HasAny(modelPorts)) {
                foreach (XElement modelXElement in GetXElements(ns, element)) {
                    LoadFromXmlPortXyForEach(modelPorts, ns, modelXElement);
                }
            }
        }

        /// <summary>
        /// Determines whether [has any] [the specified model ports].
        /// </summary>
        /// <param name="modelPorts">The model ports.</param>
        /// <returns></returns>
        private static bool HasAny(Dictionary<string, SubmodelsXmlInfo> modelPorts) {
            return modelPorts.Count > 0;
        }

        /// <summary>
        /// Loads from XML port xy for each.
        /// </summary>
        /// <param name="modelPorts">The model ports.</param>
        /// <param name="ns">The ns.</param>
        /// <param name="modelXElement">The model x element.</param>
        private static void LoadFromXmlPortXyForEach(Dictionary<string, SubmodelsXmlInfo> modelPorts, [NotNull] XNamespace ns, [NotNull] XElement modelXElement) {
            // Icon ports without a Name element are skipped.
            string name = (string)modelXElement.Element(ns + "Name");
            if (name != null) {
                string condition = (string)modelXElement.Element(ns + "Condition");
                foreach (var submodelsXmlInfo in modelPorts.Values) {
                    // Names and conditions are matched without regard to case. An icon port with a
                    // condition updates only infos with the same non-empty condition. An icon port
                    // without a condition updates every port info with that name, whatever the
                    // info's condition.
                    if (submodelsXmlInfo.IsPort && submodelsXmlInfo.SubName.ToUpperInvariant() == name.ToUpperInvariant()) {
                        if (!string.IsNullOrEmpty(condition) && !string.IsNullOrEmpty(submodelsXmlInfo.ConditionName) && submodelsXmlInfo.ConditionName.ToUpperInvariant() == condition.ToUpperInvariant()) {
                            submodelsXmlInfo.LoadFromXmlPortCoordinate(modelXElement);
                        } else if (string.IsNullOrEmpty(condition)) {
                            submodelsXmlInfo.LoadFromXmlPortCoordinate(modelXElement);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets the x elements.
        /// </summary>
        /// <param name="ns">The ns.</param>
        /// <param name="element">The element.</param>
        /// <returns></returns>
        private static IEnumerable<XElement> GetXElements(XNamespace ns, XContainer element) {
            return element.Elements(ns + "GraphicData").Elements(ns + "Icon").Elements(ns + "Images").Elements(ns + "Image").Elements(ns + "Ports").Elements(ns + "Port");
        }

        /// <summary>
        /// Loads the submodels.
        /// </summary>
        /// <param name="model1">The model1.</param>
        /// <param name="modelPorts">The model ports.</param>
        private static void LoadSubmodels(ModelBase model1, Dictionary<string, SubmodelsXmlInfo> modelPorts) {
            // This dictionary is keyed by each submodel's identify name. Submodel infos with the
            // same identify name update the same child model instead of creating a new one.
            SimObjectDictionary<ModelBase> modelsUniqueName = new SimObjectDictionary<ModelBase>();

            foreach (SubmodelsXmlInfo submodel in modelPorts.Values) {
                LoadSubmodelsEach(model1, submodel, modelsUniqueName);
            }
        }

        /// <summary>
        /// Loads the submodels each.
        /// </summary>
        /// <param name="model1">The model1.</param>
        /// <param name="submodel">The submodel.</param>
        /// <param name="modelsUniqueName">Name of the models unique.</param>
        private static void LoadSubmodelsEach(ModelBase model1, SubmodelsXmlInfo submodel, SimObjectDictionary<ModelBase> modelsUniqueName) {
            ModelImplementationType xmlImplementation = ModelImplementationType.Unknown;
            if (submodel.IsPort) {
                xmlImplementation = ModelImplementationType.Port;
            }

            string identifyName = submodel.ModelIdentifyName;
            string libraryName = submodel.LibraryName;
            string subType = submodel.Subtype;
            PrimaryKey newCreatedModelType = null;

            // get lib object
            Library currentLib = model1.Owner as Library;
            // When the owner is not a Library, newCreatedModelType stays null and the factory path
            // below is used.
            if (currentLib != null) {
                newCreatedModelType = GetNewCreatedModelType(model1, libraryName, subType);
            }

            UpdateSubmodels(model1, modelsUniqueName, identifyName, submodel, newCreatedModelType, currentLib, xmlImplementation);
        }

        /// <summary>
        /// Gets the new created model type.
        /// </summary>
        /// <param name="model1">The model1.</param>
        /// <param name="libraryName">Name of the library.</param>
        /// <param name="type">The type.</param>
        /// <returns></returns>
        private static PrimaryKey GetNewCreatedModelType(ModelBase model1, string libraryName, string type) {
            PrimaryKey retVal = null;
            PrimaryKey pkModelType = model1.Owner.PrimaryKey;
            // A submodel of an owner in the simulation namespace, with no library or the library
            // "Models", is keyed under the owner's key. Otherwise, a library and a type are both
            // needed for a model-family key. If one is missing, the result is null.
            if (pkModelType.InSimulationNamespace && (string.IsNullOrEmpty(libraryName) || libraryName == "Models")) {
                retVal = new PrimaryKey(pkModelType, type);
            } else if (libraryName != null && type != null) {
                retVal = new PrimaryKey(PrimaryKey.KeyNamespace.ModelFamily, libraryName, type);
            }

            return retVal;
        }

        /// <summary>
        /// Updates the submodels.
        /// </summary>
        /// <param name="model1">The model1.</param>
        /// <param name="modelsUniqueName">Name of the models unique.</param>
        /// <param name="identifyName">Name of the identify.</param>
        /// <param name="submodel">The submodel.</param>
        /// <param name="newCreatedModelType">Type of the new created model.</param>
        /// <param name="currentLib">The current lib.</param>
        /// <param name="xmlImplementation">The XML implementation.</param>
        private static void UpdateSubmodels(ModelBase model1, SimObjectDictionary<ModelBase> modelsUniqueName, string identifyName, SubmodelsXmlInfo submodel, PrimaryKey newCreatedModelType, Library currentLib, ModelImplementationType xmlImplementation) {
            // A child already created for this identify name is reused. Its condition, direction
            // and graphics are refreshed from this info, and its type key is replaced only when it
            // differs from the key computed now.
            if (modelsUniqueName.TryGetSimObject(identifyName, out ModelBase mb)) {
                if (mb != null) {
                    UpdateSubmodels(mb, submodel);
                    // currentLib != null for SE
                    if (mb.ModelType != null && !Equals(mb.ModelTypePrimaryKey, newCreatedModelType)) {
                        mb.ModelTypePrimaryKey = newCreatedModelType;
                    }
                }
            } else {
                // Inside a library, the child is created by AddModel from the computed type key.
                // Outside a library, the factory creates it from the identify name with the
                // parent's implementation and adds it directly.
                if (currentLib != null) {
                    mb = model1.AddModel(null, newCreatedModelType, xmlImplementation);
                    mb.SubmodelName = submodel.SubName;
                } else {
                    mb = Models.ModelFactory.CreateModel(model1.Owner, identifyName, model1.Implementation, null);
                    mb.SubmodelName = submodel.SubName;
                    model1.AddSimObject(mb);
                }

                modelsUniqueName.Add(identifyName, mb);

                // The child's graphics must exist before the "ParentCanvas" object can be looked
                // up for port coordinates.
                UpdateSubmodels(mb, submodel);
            }
        }

        /// <summary>
        /// Submodels the unique name.
        /// </summary>
        /// <param name="submodelType">Type of the submodel.</param>
        /// <param name="modelsUniqueName">Name of the models unique.</param>
        /// <returns></returns>
        private static string SubModelUniqueName(string submodelType, Dictionary<string, SubmodelsXmlInfo> modelsUniqueName) {
            // The counter starts at 1 and increases until the candidate is not a key of
            // modelsUniqueName, compared case-insensitively. With "Model1" and "model2" already
            // present, the result is "Model3". Only this dictionary is checked, not the model's
            // existing children.
            int j = 0;
            string uniqueSubName = null;
            do {
                j++;
                string defaultName = string.Format(CultureInfo.InvariantCulture, "{0}{1}", submodelType, j);
                if (!modelsUniqueName.Keys.Contains(defaultName, StringComparer.OrdinalIgnoreCase)) {
                    uniqueSubName = defaultName;
                }
            } while (uniqueSubName == null);

            return uniqueSubName;
        }

        /// <summary>
        /// Updates the submodels.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="modelPorts">The model ports.</param>
        /// <param name="modelXElement">The model x element.</param>
        /// <param name="ns">The ns.</param>
        /// <param name="submodelType">Type of the submodel.</param>
        /// <param name="modelsUniqueName">Name of the models unique.</param>
        /// <param name="index">The index.</param>
        private static void UpdateSubmodels(ModelBase model, Dictionary<string, SubmodelsXmlInfo> modelPorts, XContainer modelXElement, XNamespace ns, string submodelType, Dictionary<string, SubmodelsXmlInfo> modelsUniqueName, int index) {
            // Pick the submodel name from the XML Name. A missing, empty or clashing name, or one
            // that fails validation, is replaced by the submodel type plus the first free counter,
            // such as "Model1", "Model2" or "Port1".
            string subName = (string)modelXElement.Element(ns + "Name");
            string defaultName = string.IsNullOrEmpty(subName) ? SubModelUniqueName(submodelType, modelsUniqueName) : subName;
            // A name already used by a child of the parent model is replaced, so the later
            // AddModel or AddSimObject cannot collide with an existing object.
            if (model.TryGetSimObject(defaultName, out ISimObject _)) {
                defaultName = SubModelUniqueName(submodelType, modelsUniqueName);
            }

            // An invalid name throws RulesValidationException. The name is then swapped for a
            // generated one instead of failing the whole load.
            try {
                // currently names can only begin with a letter and have no spaces or special characters
                ModelBase.ValidateNameRuleByType(defaultName, typeof(ModelBase));
            } catch (RulesValidationException) {
                defaultName = SubModelUniqueName(submodelType, modelsUniqueName);
            }

            AddUnique(model, modelPorts, modelXElement, ns, submodelType, modelsUniqueName, index, defaultName);
        }

        /// <summary>
        /// Adds the unique.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="modelPorts">The model ports.</param>
        /// <param name="modelXElement">The model x element.</param>
        /// <param name="ns">The ns.</param>
        /// <param name="submodelType">Type of the submodel.</param>
        /// <param name="modelsUniqueName">Name of the models unique.</param>
        /// <param name="index">The index.</param>
        /// <param name="subName">Name of the sub.</param>
        private static void AddUnique(ModelBase model, Dictionary<string, SubmodelsXmlInfo> modelPorts, XContainer modelXElement, XNamespace ns, string submodelType, Dictionary<string, SubmodelsXmlInfo> modelsUniqueName, int index, string subName) {
            // subName is always non-empty here, because the caller either takes a non-empty XML
            // name or generates one.
            if (!string.IsNullOrEmpty(subName)) {
                SubmodelsXmlInfo portInfo = new SubmodelsXmlInfo(subName, ns);
                portInfo.CreateFromXml(model, modelXElement, submodelType);
                // The key is the submodel type plus the 1-based position in its XML list, for
                // example "Port3". It is not the submodel name, so two entries with the same name
                // still get separate entries. Models and ports use different prefixes, so their
                // keys never clash.
                string key = submodelType + index.ToString(CultureInfo.InvariantCulture);
                modelPorts.Add(key, portInfo);
                // Only the first info registered under a name is recorded. This dictionary exists
                // only to keep generated names distinct.
                if (!modelsUniqueName.Keys.Contains(subName, StringComparer.OrdinalIgnoreCase)) {
                    modelsUniqueName.Add(subName, portInfo);
                }
            }
        }

        /// <summary>
        /// Updates the submodels.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="submodel">The submodel.</param>
        private static void UpdateSubmodels(ModelBase model, SubmodelsXmlInfo submodel) {
            if (model != null) {
                // An empty condition in the XML keeps the child's current condition.
                if (!string.IsNullOrEmpty(submodel.ConditionName)) {
                    model.ConditionName = submodel.ConditionName;
                }

                // Direction is copied only onto ports. Models keep their own direction.
                if (model.IsPort()) {
                    model.Direction = submodel.Direction;
                }

                // Graphic data is loaded only when the child has no graphical objects yet, so
                // graphics already present are not reloaded.
                if (!model.GraphicalObjects.Any()) {
                    model.LoadGraphicData();
                }

                if (model.GetGraphicalObject("ParentCanvas") is ICanvasGraphicalObject parentOb) {
                    submodel.LoadFromXmlPortCoordinate2(parentOb);
                }
            }
        }
    }
}
