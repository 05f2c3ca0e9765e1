/*
 * Serializes simulation objects into LINQ to XML elements with the visitor pattern: each Visit
 * method called through an object's Accept either builds the root element in the shared field
 * `element` or appends children to the root an earlier visit built. Nested items such as library
 * children, model collections and icons are each serialized by a fresh visitor, and the caller
 * takes that visitor's `element` once Accept returns. Child collections are reordered by any
 * SequenceId they carry, and that marker is then stripped. Values that match defaults, such as
 * unchanged history settings or the fixed default icon XAML, are left out. Static entry points
 * pick the visitor or hand whole simulations and flowsheets to the import/export helpers.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using SimCentral.Server.LibraryManagement.Engineering;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Connections;
using SimCentral.Server.SimulationBuilding.Engineering.Conditions;
using SimCentral.Server.SimulationBuilding.Engineering.Equations;
using SimCentral.Server.SimulationBuilding.Engineering.ExternalEquations;
using SimCentral.Server.SimulationBuilding.Engineering.Graphical;
using SimCentral.Server.SimulationBuilding.Engineering.Historian;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Engineering.Parameters;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.SimulationBuilding.Engineering.Visitors
{
    /// <summary>
    /// Holds one output element per instance in `element`, so each visitor instance serializes one
    /// object tree root; the extra `elements` are passed on to every visitor it spawns.
    /// </summary>
    public class AssembleXmlMsgVisitor : SimObjectVisitor
    {
        /// <summary>
        /// Local names of the history child elements; the history methods below combine each one
        /// with `ns`.
        /// </summary>
        private const string MultipleElementPath = "Multiple";
        private const string PointsElementPath = "Points";
        private const string HistoryCollectionsElementName = "HistoryCollections";
        private const string VariablesHistoryElementName = "HistoryToHaveOnlyTrendedVariables";
        /// <summary>
        /// Exact icon text compared against an icon's "Default" string value; when they are equal,
        /// the icon drawing and the GraphicData block are left out.
        /// </summary>
        private const string OldDefaultComplexIconXaml = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\r\n            <Viewbox xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\" Stretch=\"Uniform\">\r\n            <Canvas Width=\"100\" Height=\"100\">\r\n\t\t            <Path StrokeThickness=\"2.5\" Stroke=\"#FF000000\" StrokeLineJoin=\"Round\" StrokeStartLineCap=\"Round\" StrokeEndLineCap=\"Round\" Data=\"m 10 15 c 0 -19 80 -20 80 0 0 22.6 0 44 0 70 0 20 -80 20 -80 0 0 -26 0 -47.6 0 -70 z\">\r\n\t\t\t            <Path.Fill>\r\n\t\t\t\t            <LinearGradientBrush MappingMode=\"Absolute\" StartPoint=\"302.354,-546.078\" EndPoint=\"371.102,-546.078\">\r\n\t\t\t\t\t            <LinearGradientBrush.GradientStops>\r\n\t\t\t\t\t\t            <GradientStop Offset=\"0.00\" Color=\"#ff57585a\"/>\r\n\t\t\t\t\t\t            <GradientStop Offset=\"0.53\" Color=\"#ffffffff\"/>\r\n\t\t\t\t\t\t            <GradientStop Offset=\"1.00\" Color=\"#ff57585a\"/>\r\n\t\t\t\t\t            </LinearGradientBrush.GradientStops>\r\n\t\t\t\t\t            <LinearGradientBrush.Transform>\r\n\t\t\t\t\t\t            <MatrixTransform Matrix=\"1.000,0.000,-0.000,-1.000,-286.729,-485.000\" />\r\n\t\t\t\t\t            </LinearGradientBrush.Transform>\r\n\t\t\t\t            </LinearGradientBrush>\r\n\t\t\t            </Path.Fill>\r\n\t\t            </Path>\r\n\t            </Canvas>\r\n            </Viewbox>";
        /// <summary>
        /// Extra content placed inside every element that a visit creates. LINQ to XML attaches an
        /// unparented XElement on first use and copies it when it already has a parent, so each
        /// output element gets its own instance.
        /// </summary>
        private readonly XElement[] elements;
        /// <summary>
        /// Namespace applied to every element name this visitor writes, including the names of
        /// nested visitors.
        /// </summary>
        private readonly XNamespace ns;
        /// <summary>
        /// Root element of the current visit. It is null until a creating visit (simulation, sim
        /// object, model, external, icon) runs, and methods that only append need it already set.
        /// </summary>
        private XElement element;

        /// <summary>
        /// Stores the namespace and the extra elements; the root element is built later, by the
        /// first creating Visit call.
        /// </summary>
        public AssembleXmlMsgVisitor(XNamespace ns, params XElement[] elements)
        {
            this.ns = ns;
            this.elements = elements;
        }

        /// <summary>
        /// Appends Type, From and To to the root element, so a creating visit must already have
        /// built it. Endpoints are written by their RelativePath, and null or empty parts are
        /// skipped.
        /// </summary>
        public override void VisitConnection(Connection connection)
        {
            if (!string.IsNullOrEmpty(connection.ConnectionType))
            {
                element.Add(new XElement(ns + "Type", connection.ConnectionType));
            }

            if (connection.ConnectionFrom != null)
            {
                element.Add(new XElement(ns + "From", connection.ConnectionFrom.RelativePath));
            }

            if (connection.ConnectionTo != null)
            {
                element.Add(new XElement(ns + "To", connection.ConnectionTo.RelativePath));
            }
        }

        /// <summary>
        /// Adds Formula only when it is non-empty; an equation with no formula adds nothing here.
        /// </summary>
        public override void VisitEquation(Equation equation)
        {
            if (!string.IsNullOrEmpty(equation.Formula))
            {
                element.Add(new XElement(ns + "Formula", equation.Formula));
            }
        }

        /// <summary>
        /// Builds an External root and fills it in a fixed order: Name, Description, Condition,
        /// DllName, ClassName, then Parameters.
        /// </summary>
        public override void VisitExternalDllInterface(ExternalDllInterface externalDllInterface)
        {
            element = new XElement(ns + "External", elements);
            
            if (!string.IsNullOrEmpty(externalDllInterface.Name))
            {
                var itemNameNode = new XElement(ns + "Name", externalDllInterface.Name);
                element.Add(itemNameNode);
            }

            // Writes Description and Condition between Name and DllName; moving this call changes
            // the child order in the output.
            AssembleXmlMsgBase(externalDllInterface);

            if (!string.IsNullOrEmpty(externalDllInterface.DllName))
            {
                element.Add(new XElement(ns + "DllName", externalDllInterface.DllName));
            }

            if (!string.IsNullOrEmpty(externalDllInterface.ClassName))
            {
                element.Add(new XElement(ns + "ClassName", externalDllInterface.ClassName));
            }

            // Adds the key/value parameters last, after the identifying fields.
            AssembleXmlMsgParameters(externalDllInterface);
        }

        /// <summary>
        /// Passes isPort as true, so a container visited directly emits its icon even when that
        /// icon is the fixed default XAML.
        /// </summary>
        public override void VisitGraphicalContainer(GraphicalContainer graphicalContainer)
        {
            AssembleXmlMsgGraphics(graphicalContainer, true);
        }

        /// <summary>
        /// Builds an Icon root with a single Image named "Default", and DefaultIcon points at it.
        /// The image gets a rendering only when its XAML differs from the fixed default.
        /// </summary>
        public override void VisitGraphicalObject(GraphicalObject graphicalObject)
        {
            element = new XElement(ns + "Icon", elements);

            var elementDefault = new XElement(ns + "DefaultIcon", "Default");
            element.Add(elementDefault);
            var images = new XElement(ns + "Images");
            var image = new XElement(ns + "Image");
            var name = new XElement(ns + "Name", "Default");
            image.Add(name);

            // When the icon's text equals the fixed default XAML, the Image keeps only its Name,
            // and the receiver is left to supply its own default.
            if (graphicalObject.GetSValue("Default") != OldDefaultComplexIconXaml)
            {
                var xmlRenderings = new XElement(ns + "Rendering");
                var drawing = new XElement(ns + "Drawing", new XAttribute("Format", "xaml"), elements);
                // The XAML is read through the item message's string values and added as a string.
                // LINQ to XML stores it as escaped text content inside Drawing, not as parsed
                // child elements.
                var xaml = ItemMessageUtilities.GetValue<string>(graphicalObject.AssembleItemMsg2().Strings, "Default");
                drawing.Add(xaml);
                xmlRenderings.Add(drawing);
                image.Add(xmlRenderings);
            }

            images.Add(image);
            element.Add(images);
        }

        /// <summary>
        /// Appends each library child in ascending SequenceId order to the existing root element.
        /// OrderBy is stable, so children with equal ids keep their collection order.
        /// </summary>
        public void VisitLibrary(Library library)
        {
            foreach (var item in library.Children.OrderBy(item => item.SequenceId))
            {
                // A fresh visitor per child keeps the child's creating visit from overwriting this
                // visitor's `element`.
                var subElementVisitor = new AssembleXmlMsgVisitor(ns, elements);
                item.Accept(subElementVisitor);

                var subElement = subElementVisitor.element;
                element.Add(subElement);
            }
        }

        /// <summary>
        /// Builds a model root named after its item type, or "Port" for ports. Children follow in
        /// this order: Type (holding model.Name), Description, HideType, Direction, SequenceId,
        /// line properties, the six collections and GraphicData.
        /// </summary>
        public override void VisitModel(ModelBase model)
        {
            var modelName = ns + model.ItemTypeString;
            XName modelType = ns + "Type";
            // Ports share a single element name whatever their item type string is.
            if (model.IsPort())
            {
                modelName = ns + "Port";
            }

            element = new XElement(modelName, elements);

            if (!string.IsNullOrEmpty(model.Name))
            {
                // The model name is written under the "Type" child, the name held in modelType.
                var itemTypeNode = new XElement(modelType, model.Name);
                element.Add(itemTypeNode);
            }

            if (!string.IsNullOrEmpty(model.Description))
            {
                var itemNameNode = new XElement(ns + "Description", model.Description);
                element.Add(itemNameNode);
            }

            // Adds an empty HideType marker on every model root, with no condition.
            ModelHideObjectPropertySet();

            ModelPortDirectionSet(model);

            ModelSequenceIdSet(model);

            AssembleXmlMsgProperties(model);

            // Collections are written only when the model reports sim objects. Each collection is
            // still skipped on its own when empty, so a model may emit any subset of the six
            // blocks.
            if (model.HaveSimObjects())
            {
                AssembleXmlMsgElement("Parameters", model.ParameterDictionary);
                AssembleXmlMsgElement("Conditions", model.ConditionDictionary);
                AssembleXmlMsgElement("Connections", model.ConnectionDictionary);
                AssembleXmlMsgElement("Variables", model.VariableDictionary);
                AssembleXmlMsgElement("Equations", model.EquationDictionary);
                AssembleXmlMsgElement("Externals", model.ExternalDllInterfaceDictionary);
            }

            // isPort is false here, so a model whose icon equals the fixed default XAML gets no
            // GraphicData.
            AssembleXmlMsgGraphics(model, isPort: false);
        }

        /// <summary>
        /// Adds the empty HideType element that every model root carries.
        /// </summary>
        private void ModelHideObjectPropertySet()
        {
            var hideTypeIcon = new XElement(ns + "HideType");
            element.Add(hideTypeIcon);
        }

        /// <summary>
        /// Writes SequenceId only for models owned directly by a Library and only for positive ids;
        /// other models get no SequenceId here.
        /// </summary>
        private void ModelSequenceIdSet(ModelBase model)
        {
            if (model.Owner is Library && model.SequenceId > 0)
            {
                var sequenceId = new XElement(ns + "SequenceId", model.SequenceId);
                element.Add(sequenceId);
            }
        }

        /// <summary>
        /// Direction is written only for ports with a direction other than None, as the enum
        /// value's text.
        /// </summary>
        private void ModelPortDirectionSet(ModelBase model)
        {
            if (model.IsPort() && model.Direction != DirectionType.None)
            {
                element.Add(new XElement(ns + "Direction", model.Direction));
            }
        }

        /// <summary>
        /// Appends to a root built earlier. Type is written in one of two ways: the enum name for
        /// Enumerated, Boolean and String, or the variable type's DisplayName for a Real whose
        /// ParameterType resolves. Whether a Type was written decides if a Real parameter may emit
        /// Max and Min.
        /// </summary>
        public override void VisitParameter(Parameter parameter)
        {
            var isTypedParameter = false;
            // For example, a Boolean parameter writes Type "Boolean", and isTypedParameter becomes
            // true.
            if (parameter.ParameterDataType == ParameterDataType.Enumerated
                || parameter.ParameterDataType == ParameterDataType.Boolean
                || parameter.ParameterDataType == ParameterDataType.String)
            {
                element.Add(new XElement(ns + "Type", parameter.ParameterDataType));
                isTypedParameter = true;
            }
            else if (parameter.ParameterDataType == ParameterDataType.Real && !string.IsNullOrEmpty(parameter.ParameterType))
            {
                // A Real whose ParameterType does not resolve to a known variable type writes no
                // Type and stays untyped, which later suppresses its Max and Min.
                var variableType = SystemVariableTypes.GetVariableTypeObject(parameter.ParameterType);
                if (variableType != null)
                {
                    var type = variableType.DisplayName;
                    element.Add(new XElement(ns + "Type", type));
                    isTypedParameter = true;
                }
            }

            // Default, Required and Favorite are written after Type and before the per-type
            // limits.
            VisitParameterBool(parameter);

            // Adds enum values, Real limits and error flags, or Boolean limits, depending on the
            // data type.
            AssembleXmlMsgParameterType(parameter, isTypedParameter);
        }

        /// <summary>
        /// Writes the user-set default value and the Required and Favorite markers; each depends
        /// only on its own flag.
        /// </summary>
        private void VisitParameterBool(Parameter parameter)
        {
            if (parameter.IsSetByUser)
            {
                // The default is written only when the user set it, so an unchanged parameter
                // carries no Default.
                element.Add(new XElement(ns + "Default", parameter.InstanceValueForXmlMessage));
            }

            if (parameter.IsChangeRequired)
            {
                element.Add(new XElement(ns + "Required"));
            }

            if (parameter.IsFavorite)
            {
                element.Add(new XElement(ns + "Favorite"));
            }
        }

        /// <summary>
        /// Builds a root named after the item type with Name, Description, Condition and an
        /// optional SequenceId. Later visits for the same object append their own fields to this
        /// root.
        /// </summary>
        public override void VisitSimObject(ISimObject simObject)
        {
            var itemName = ns + simObject.ItemTypeString;
            element = new XElement(itemName, elements);

            if (!string.IsNullOrEmpty(simObject.Name))
            {
                var itemNameNode = new XElement(ns + "Name", simObject.Name);
                element.Add(itemNameNode);
            }

            if (!string.IsNullOrEmpty(simObject.Description))
            {
                var itemNameNode = new XElement(ns + "Description", simObject.Description);
                element.Add(itemNameNode);
            }

            if (!string.IsNullOrEmpty(simObject.ConditionName))
            {
                var conditionName = new XElement(ns + "Condition", simObject.ConditionName);
                element.Add(conditionName);
            }

            // A zero or negative SequenceId is left out. That child then keeps its place in
            // AssembleXmlMsgElementBySequence only when no sibling has a SequenceId, and
            // otherwise comes before the siblings that have one.
            if (simObject.SequenceId > 0)
            {
                var sequenceId = new XElement(ns + "SequenceId", simObject.SequenceId);
                element.Add(sequenceId);
            }
        }

        /// <summary>
        /// Builds the simulation root with Name and Description and then adds the history settings,
        /// which share one HistoryCollections child.
        /// </summary>
        public override void VisitSimulation(ISimulation simulation)
        {
            var simulationName = ns + simulation.ItemTypeString;
            element = new XElement(simulationName, elements);

            if (!string.IsNullOrEmpty(simulation.Name))
            {
                var itemNameNode = new XElement(ns + "Name", simulation.Name);
                element.Add(itemNameNode);
            }

            if (!string.IsNullOrEmpty(simulation.Description))
            {
                var itemNameNode = new XElement(ns + "Description", simulation.Description);
                element.Add(itemNameNode);
            }

            // Writes the trended-variables flag before the collections, so the collections can
            // find and reuse the element the flag created.
            AssembleHistoryConfigurations(simulation);
        }

        /// <summary>
        /// The call order matters: AddHistoryConfigurationsElement finds the HistoryCollections
        /// element added first and appends to it, so the output holds one element and not two.
        /// </summary>
        private void AssembleHistoryConfigurations(ISimulation simulation)
        {
            AddHistoryToHaveOnlyTrendedVariables(simulation);
            AddHistoryConfigurationsElement(simulation);
        }

        /// <summary>
        /// Writes a Collection only for each known history rate whose settings differ from the
        /// defaults. The HistoryCollections element is added only when it gained children and was
        /// not already attached.
        /// </summary>
        private void AddHistoryConfigurationsElement(ISimulation simulation)
        {
            if (simulation.HistoryConfigurations.Any())
            {
                var iterateOrder = new List<string> { "Fast", "Medium", "Slow" };
                // Reuses a HistoryCollections element the trended-variables step already added, if
                // there is one; otherwise a detached one is created.
                var xmlHistoryConfigurations = element.Element(ns + HistoryCollectionsElementName)
                    ?? new XElement(ns + HistoryCollectionsElementName);
                AddHistoryElements(simulation, iterateOrder, xmlHistoryConfigurations);

                // A reused element already has a parent, and an empty new one is dropped, so an
                // unchanged history adds nothing.
                if (xmlHistoryConfigurations.HasElements && xmlHistoryConfigurations.Parent == null)
                {
                    element.Add(xmlHistoryConfigurations);
                }
            }
        }

        /// <summary>
        /// Creates HistoryCollections holding an empty marker element when the snapshot option is
        /// OnlyTrendedVariables.
        /// </summary>
        private void AddHistoryToHaveOnlyTrendedVariables(ISimulation simulation)
        {
            if (simulation.HistoryConfigurations.HistorySnapshotVariablesOption == HistorySnapshotVariablesOption.OnlyTrendedVariables)
            {
                var xmlHistoryConfigurations = new XElement(ns + HistoryCollectionsElementName);
                var xmlHistory = new XElement(ns + VariablesHistoryElementName);
                xmlHistoryConfigurations.Add(xmlHistory);
                element.Add(xmlHistoryConfigurations);
            }
        }

        /// <summary>
        /// Visits the configurations in the fixed rate order and adds a Collection for each one
        /// that differs from its defaults.
        /// </summary>
        private void AddHistoryElements(ISimulation simulation, IEnumerable<string> iterateOrder, XElement xmlHistoryConfigurations)
        {
            foreach (var historyConfiguration in IterateHistory(simulation, iterateOrder))
            {
                AddHistoryElement(historyConfiguration, xmlHistoryConfigurations);
            }
        }

        /// <summary>
        /// The Name attribute does not count toward HasElements, so a Collection whose points and
        /// multiple both match the defaults is dropped.
        /// </summary>
        private void AddHistoryElement(IHistoryConfiguration historyConfiguration, XElement xmlHistoryConfigurations)
        {
            var xmlHistory = new XElement(ns + "Collection");
            xmlHistory.SetAttributeValue("Name", historyConfiguration.Name);
            AddPointsToElement(historyConfiguration, xmlHistory);
            AddMultipleElement(historyConfiguration, xmlHistory);

            // For example, with defaults of points P and multiple M, a configuration with points P
            // and multiple M produces no Collection.
            if (xmlHistory.HasElements)
            {
                xmlHistoryConfigurations.Add(xmlHistory);
            }
        }

        /// <summary>
        /// Writes Points only when the count differs from Item1 of the defaults entry for this
        /// name; the name must be a key in those defaults.
        /// </summary>
        private void AddPointsToElement(IHistoryConfiguration historyConfiguration, XElement xmlHistory)
        {
            if (HistoryLoader.HistoryConfigurationDefaults[historyConfiguration.Name].Item1 != historyConfiguration.NumberOfPoints)
            {
                var xmlHistoryPoints = new XElement(ns + PointsElementPath, historyConfiguration.NumberOfPoints);
                xmlHistory.Add(xmlHistoryPoints);
            }
        }

        /// <summary>
        /// Writes Multiple only when it differs from Item2 of the defaults entry for this name.
        /// </summary>
        private void AddMultipleElement(IHistoryConfiguration historyConfiguration, XElement xmlHistory)
        {
            if (HistoryLoader.HistoryConfigurationDefaults[historyConfiguration.Name].Item2 != historyConfiguration.Multiple)
            {
                var xmlMultiple = new XElement(ns + MultipleElementPath, historyConfiguration.Multiple);
                xmlHistory.Add(xmlMultiple);
            }
        }

        /// <summary>
        /// Yields configurations in the order Fast, Medium, Slow, skipping any that are missing;
        /// configurations with other names are never yielded.
        /// </summary>
        private static IEnumerable<IHistoryConfiguration> IterateHistory(ISimulation simulation, IEnumerable<string> iterateOrder)
        {
            foreach (var historyName in iterateOrder)
            {
                if (simulation.HistoryConfigurations.Contains(historyName))
                    yield return simulation.HistoryConfigurations[historyName];
            }
        }

        /// <summary>
        /// Appends Type (the DisplayName, when the type resolves), Dimension for arrays, the
        /// Required and Favorite markers, Min, Max and Default to a root built earlier.
        /// </summary>
        public override void VisitVariableInstance(IVariableInstance variableInstance)
        {
            if (variableInstance.VarType != null)
            {
                var variableType = SystemVariableTypes.GetVariableTypeObject(variableInstance.VarType);
                if (variableType != null)
                {
                    var type = variableType.DisplayName;
                    element.Add(new XElement(ns + "Type", type));
                }
            }

            // Dimension is written only for array variables with a non-empty dimension; scalars
            // never carry it.
            if (variableInstance.VariableVectorType != ArraySupportVectorType.NotAnArray && !string.IsNullOrEmpty(variableInstance.Dimension))
            {
                element.Add(new XElement(ns + "Dimension", variableInstance.Dimension));
            }

            AssembleXmlMsgModes(variableInstance);

            AssembleXmlMsgValues(variableInstance);
        }

        /// <summary>
        /// Delegates whole-simulation serialization to the simulation import/export helpers.
        /// </summary>
        public static XElement AssembleSimulationXmlMsg(ISimulation simulation, XNamespace ns, params XElement[] elements)
        {
            return SimulationImportExportMethods.AssembleSimulationXmlMsg(simulation, ns, elements);
        }

        public static XElement AssembleSimulationXmlMsgWithReadLock(ISimulation simulation, XNamespace ns, bool needsReadLock, params XElement[] elements)
        {
            return SimulationImportExportMethods.AssembleSimulationXmlMsgWithReadLock(simulation, ns, needsReadLock, elements);
        }

        public static XElement AssembleSimulationXmlMsg(IFlowsheet flowsheet, XNamespace ns)
        {
            return ModelImportExportMethods.AssembleSimulationXmlMsg(flowsheet, ns);
        }

        /// <summary>
        /// Serializes one object and returns the root element its visit built. Objects in the
        /// library namespace go to the library visitor, and all others go to this visitor.
        /// </summary>
        public static XElement AssembleXmlMsg(ISimObject simObject, XNamespace ns, params XElement[] elements)
        {
            // Either the key namespace or the library namespace flag selects the library visitor.
            if (simObject.KeyNamespace == NamespaceKey.KeyNamespace.Library || simObject.IsLibraryNameSpace)
            {
                var simObjectVisitor = new SimCentral.Server.LibraryManagement.Engineering.Visitors.AssembleXmlMsgVisitor(ns, elements);
                simObject.Accept(simObjectVisitor);
                return simObjectVisitor.element;
            }

            var subElementVisitor = new AssembleXmlMsgVisitor(ns, elements);
            simObject.Accept(subElementVisitor);
            return subElementVisitor.element;
        }

        /// <summary>
        /// Builds a short reference element for a submodel without visiting it: Name, Description,
        /// Condition, Direction for ports, then Library and Type taken from the model type's key.
        /// </summary>
        public static XElement AssembleXmlMsgSubmodels(ModelBase model, XNamespace ns, params XElement[] subElements)
        {
            var modelName = ns + model.ItemTypeString;
            var modelType = ns + "Name";
            if (model.IsPort())
            {
                modelName = ns + "Port";
            }

            var element = new XElement(modelName, subElements);

            string instanceName = null;

            // The instance name is SubmodelName, or Name when SubmodelName is empty; when both are
            // empty, no Name child is written.
            if (!string.IsNullOrEmpty(model.SubmodelName))
            {
                instanceName = model.SubmodelName;
            }
            else if (!string.IsNullOrEmpty(model.Name))
            {
                instanceName = model.Name;
            }

            if (!string.IsNullOrEmpty(instanceName))
            {
                var itemNameNode = new XElement(modelType, instanceName);
                element.Add(itemNameNode);
            }

            if (!string.IsNullOrEmpty(model.Description))
            {
                var itemNameNode = new XElement(ns + "Description", model.Description);
                element.Add(itemNameNode);
            }

            if (!string.IsNullOrEmpty(model.ConditionName))
            {
                var conditionName = new XElement(ns + "Condition", model.ConditionName);
                element.Add(conditionName);
            }

            if (model.IsPort() && model.Direction != DirectionType.None)
            {
                var modelDirectionType = new XElement(ns + "Direction", model.Direction);
                element.Add(modelDirectionType);
            }

            AssembleXmlMsgSubmodelsType(model, ns, element);

            return element;
        }

        /// <summary>
        /// Writes Library and Type only when the model has a model type and its type key has more
        /// than one level.
        /// </summary>
        private static void AssembleXmlMsgSubmodelsType(ModelBase model, XNamespace ns, XElement element)
        {
            var levels = model.ModelTypePrimaryKey.OriginalLevels;
            if (model.ModelType != null && levels.Count > 1)
            {
                // Library is written only when the model's own key and its type key differ in
                // first name, so a type from the same library is given by Type alone.
                if (((NameKey)model.PrimaryKey).FirstName != model.ModelTypePrimaryKey.FirstName)
                {
                    var parentNameNode = new XElement(ns + "Library", levels[0]);
                    element.Add(parentNameNode);
                }

                // Type is the last name of the model type key.
                var typeNode = new XElement(ns + "Type", model.ModelTypePrimaryKey.LastName);
                element.Add(typeNode);
            }
        }

        /// <summary>
        /// Adds Description and Condition, each only when non-empty, to the root built by the
        /// caller.
        /// </summary>
        private void AssembleXmlMsgBase(ISimObject externalDllInterface)
        {
            if (!string.IsNullOrEmpty(externalDllInterface.Description))
            {
                var itemNameNode = new XElement(ns + "Description", externalDllInterface.Description);
                element.Add(itemNameNode);
            }

            if (!string.IsNullOrEmpty(externalDllInterface.ConditionName))
            {
                var conditionName = new XElement(ns + "Condition", externalDllInterface.ConditionName);
                element.Add(conditionName);
            }
        }

        /// <summary>
        /// Serializes each object of a collection with its own visitor into a wrapper named
        /// elementType, then orders it by SequenceId and appends it to the root. An empty
        /// collection adds nothing.
        /// </summary>
        private void AssembleXmlMsgElement<T>(string elementType, IEnumerable<T> elementList) where T : ISimObject
        {
            if (elementList.Any())
            {
                var varelement = new XElement(ns + elementType);

                foreach (var simObject in elementList)
                {
                    // A fresh visitor per object keeps each child's root from replacing this
                    // visitor's `element`.
                    var subElementVisitor = new AssembleXmlMsgVisitor(ns, elements);
                    simObject.Accept(subElementVisitor);

                    var subElement = subElementVisitor.element;
                    varelement.Add(subElement);
                }

                // The result is either the original wrapper or a new one holding the children in
                // order.
                var simelement = AssembleXmlMsgElementBySequence(varelement, ns, elementType);

                element.Add(simelement);
            }
        }

        /// <summary>
        /// Returns the children ordered by SequenceId in a new wrapper, with each SequenceId
        /// removed. When no child carries one, the original wrapper is returned unchanged.
        /// </summary>
        private static XElement AssembleXmlMsgElementBySequence(XElement varelement, XNamespace ns, string elementType)
        {
            var simelement = new XElement(ns + elementType);

            // For example, children A (id 2), B (no id) and C (id 1) sort to B, C, A, because a
            // missing id sorts as 0.
            if (varelement.Elements().Any(item => item.Element(ns + "SequenceId") != null))
            {
                foreach (var item in GetElementBySequence(varelement, ns))
                {
                    var sequenceElement = item.Element(ns + "SequenceId");

                    if (sequenceElement != null)
                    {
                        // SequenceId is only an ordering key and is removed before the child is
                        // emitted.
                        sequenceElement.Remove();
                    }

                    simelement.Add(item);
                }
            }
            else
            {
                // Without any SequenceId the original order is kept and no copy is built.
                simelement = varelement;
            }

            return simelement;
        }

        /// <summary>
        /// Sorts with a stable OrderBy that treats a missing SequenceId as 0; ties keep document
        /// order. The value is parsed with the invariant culture.
        /// </summary>
        private static IEnumerable<XElement> GetElementBySequence(XElement varelement, XNamespace ns)
        {
            return varelement.Elements().OrderBy(
                    item => item.Element(ns + "SequenceId") == null
                        ? 0
                        : int.Parse(item.Element(ns + "SequenceId").Value, CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Emits GraphicData wrapping the icon element built by a separate visitor, but only when
        /// an "Icons" entry exists and is non-null.
        /// </summary>
        private void AssembleXmlMsgGraphics(GraphicalContainer graphicalContainer, bool isPort)
        {
            ICanvasGraphicalObject icons;

            if (graphicalContainer.GraphicalObjectsDictionary.TryGetValue("Icons", out icons) && icons != null)
            {
                var defaultIcon = icons.GetSValue("Default");
                // The condition holds for a non-default, non-null Default icon, or whenever isPort
                // is true; the non-short-circuit `|` gives the same result as `||`.
                if ((defaultIcon != null
                    && defaultIcon != OldDefaultComplexIconXaml) | isPort) // this return value for attribute Default (icon)
                {
                    var elementIcon = new XElement(ns + "GraphicData");
                    var subElementVisitor = new AssembleXmlMsgVisitor(ns, elements);
                    icons.Accept(subElementVisitor);

                    var subElement = subElementVisitor.element;
                    elementIcon.Add(subElement);

                    element.Add(elementIcon);
                }
            }
        }

        /// <summary>
        /// Does nothing for a blank ParameterType. Otherwise it writes error details for
        /// TerminalImpl parameters with errors, or min/max tooltip details for
        /// TerminalImplUserDisplay parameters with invalid limits.
        /// </summary>
        private void AssembleXmlMsgMinMaxToolTip(Parameter parameter)
        {
            if (string.IsNullOrWhiteSpace(parameter.ParameterType))
            {
                return;
            }

            // The two cases exclude each other, and the error case wins for TerminalImpl.
            if (parameter.Implementation == ModelImplementationType.TerminalImpl && parameter.HasError)
            {
                element.Add(new XElement(ns + "HasError", parameter.HasError));
                element.Add(new XElement(ns + "ParameterErrorMessage", parameter.ParameterErrorMessage));
            }
            else if (parameter.Implementation == ModelImplementationType.TerminalImplUserDisplay &&
                     parameter.IsMinMaxInvalid)
            {
                element.Add(new XElement(ns + "IsMinMaxInvalid", parameter.IsMinMaxInvalid));
                element.Add(new XElement(ns + "InvalidMinMaxTooltip", parameter.InvalidMinMaxTooltip));
            }
        }

        private void AssembleXmlMsgModes(IVariableInstance variable)
        {
            if (variable.IsChangeRequired)
            {
                element.Add(new XElement(ns + "Required"));
            }

            if (variable.IsFavorite)
            {
                element.Add(new XElement(ns + "Favorite"));
            }
        }

        /// <summary>
        /// Dispatches by data type; String parameters add nothing here.
        /// </summary>
        private void AssembleXmlMsgParameterType(Parameter parameter, bool isTypeDefined)
        {
            switch (parameter.ParameterDataType)
            {
                case ParameterDataType.Enumerated:
                    AssembleXmlMsgParameterTypeEnum(parameter);
                    break;

                case ParameterDataType.Real:
                    AssembleXmlMsgParameterTypeReal(parameter, isTypeDefined);
                    break;

                case ParameterDataType.Boolean:
                    // Boolean limits are written only when present and their integer cast is
                    // non-zero, so a limit of 0 is left out.
                    if (!Validate.IsNullOrEmpty(parameter.MaxValue) && (int)parameter.MaxValue != 0)
                    {
                        element.Add(new XElement(ns + "Max", parameter.MaxValue));
                    }

                    if (!Validate.IsNullOrEmpty(parameter.MinValue) && (int)parameter.MinValue != 0)
                    {
                        element.Add(new XElement(ns + "Min", parameter.MinValue));
                    }

                    break;
            }
        }

        /// <summary>
        /// Splits the comma list into Value children. For example, "Low,High" yields two Values,
        /// "Low" and "High"; spaces after commas are kept, because Split does not trim.
        /// </summary>
        private void AssembleXmlMsgParameterTypeEnum(Parameter parameter)
        {
            if (!Validate.IsNullOrEmpty(parameter.ParameterEnumValues))
            {
                // String.Split never returns null, and an input with no comma yields one Value.
                string[] enumValues = parameter.ParameterEnumValues.Split(',');
                if (!Validate.IsNullOrEmpty(enumValues))
                {
                    var values = new XElement(ns + "Values");
                    foreach (var enumValue in enumValues)
                    {
                        values.Add(new XElement(ns + "Value", enumValue));
                    }

                    element.Add(values);
                }
            }
        }

        /// <summary>
        /// Max and Min are written only for Real parameters that have a type, a limit set by the
        /// user and a value present; the tooltip step follows.
        /// </summary>
        private void AssembleXmlMsgParameterTypeReal(Parameter parameter, bool isTypeDefined)
        {
            // The `&` evaluates both operands, but the result matches `&&` here.
            if (!Validate.IsNullOrEmpty(parameter.MaxValue) & isTypeDefined && parameter.IsMaxSetByUser)
            {
                element.Add(new XElement(ns + "Max", parameter.MaxValue));
            }

            if (!Validate.IsNullOrEmpty(parameter.MinValue) & isTypeDefined && parameter.IsMinSetByUser)
            {
                element.Add(new XElement(ns + "Min", parameter.MinValue));
            }

            AssembleXmlMsgMinMaxToolTip(parameter);
        }

        /// <summary>
        /// Writes each parameter as one string "key=value"; for example, key "Mode" with value "2"
        /// becomes "Mode=2". No Parameters element is written when the dictionary is empty.
        /// </summary>
        private void AssembleXmlMsgParameters(ExternalDllInterface externalDllInterface)
        {
            if (externalDllInterface.ParameterDictionary.Count > 0)
            {
                var elementParameters = new XElement(ns + "Parameters");
                foreach (var item in externalDllInterface.ParameterDictionary)
                {
                    // Neither the key nor the value is escaped, so an "=" inside either makes the
                    // split point ambiguous.
                    var parameterName = item.Key + "=" + item.Value;
                    elementParameters.Add(new XElement(ns + "Parameter", parameterName));
                }

                element.Add(elementParameters);
            }
        }

        /// <summary>
        /// Writes the port line style, thickness, color and the submodel name, each only when
        /// non-empty.
        /// </summary>
        private void AssembleXmlMsgProperties(ModelBase model)
        {
            if (!string.IsNullOrEmpty(model.PortLineStyle))
            {
                element.Add(new XElement(ns + "PortLineStyle", model.PortLineStyle));
            }

            if (!string.IsNullOrEmpty(model.PortLineThickness))
            {
                element.Add(new XElement(ns + "PortLineThickness", model.PortLineThickness));
            }

            if (!string.IsNullOrEmpty(model.PortLineColor))
            {
                element.Add(new XElement(ns + "PortLineColor", model.PortLineColor));
            }

            if (!string.IsNullOrEmpty(model.SubmodelName))
            {
                element.Add(new XElement(ns + "SubmodelName", model.SubmodelName));
            }
        }

        /// <summary>
        /// Min and Max follow the state's use-the-value flags. Default prefers the fluid type link
        /// over the plain value.
        /// </summary>
        private void AssembleXmlMsgValues(IVariableInstance variable)
        {
            if (variable.VariableState.MinUseTheValue)
            {
                element.Add(new XElement(ns + "Min", variable.MinValue));
            }

            if (variable.VariableState.MaxUseTheValue)
            {
                element.Add(new XElement(ns + "Max", variable.MaxValue));
            }

            // When a fluid type link is set, Value is never written, even if UsingValue is true.
            if (!string.IsNullOrEmpty(variable.FluidTypeLinkVariable))
            {
                element.Add(new XElement(ns + "Default", variable.FluidTypeLinkVariable));
            }
            else if (variable.UsingValue)
            {
                element.Add(new XElement(ns + "Default", variable.Value));
            }
        }
    }
}
