/*
 * Builds the ItemMsg that describes one simulation library object to the client, as string,
 * double, int and bool dictionaries under key names the client reads. GenerateItemMsg makes a
 * fresh visitor, lets the object Accept it, and returns the ItemMsg that the Visit methods filled.
 * Several Visit methods hand that same ItemMsg to unit-of-work processors, and the rest add keys
 * directly. Static helpers build standalone port messages, starting from CreateEmptyItemMsg so
 * that each one carries the object's name, type, revision and id. Port geometry is flattened into
 * keys of the form Port.icon.port.field by the shared AddPositionMessage overloads.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.LibraryManagement.Engineering.Conditions;
using SimCentral.Server.LibraryManagement.Engineering.CustomMessages;
using SimCentral.Server.LibraryManagement.Engineering.Fluids;
using SimCentral.Server.LibraryManagement.Engineering.Models;
using SimCentral.Server.LibraryManagement.Engineering.Visitors.UnitOfWorkProcessors;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;
using Ixvoto.Utilities;
using static SimCentral.Server.Shared.SimObject;

namespace SimCentral.Server.LibraryManagement.Engineering.Visitors
{
    /// <summary>
    /// This class implements the visitor pattern.  That is, it takes a sim object and determines what
    /// it would need to be instantiated in the client and asks the sim object to add its properties to the
    /// bucket of stuff.  Once this is done the bucket of stuff and be retrieved and sent to the client which
    /// will then construct a UI object that corresponds to the sim object, which represents the data.
    /// </summary>
    public class GenerateItemMsgVisitor : LmSimObjectVisitor
    {
        /// <summary>
        /// Gets the item message.
        /// </summary>
        /// <value>
        /// The item message.
        /// </value>
        public ItemMsg ItemMsg { get; } = new ItemMsg();

        /// <summary>
        /// Creates an empty item message.
        /// </summary>
        /// <param name="simObject">The sim object.</param>
        /// <returns></returns>
        public static ItemMsg CreateEmptyItemMsg(ISimObject simObject)
        {
            // Builds only the identity header that every message shares; callers fill the value
            // dictionaries afterwards.
            ItemMsg retval = new ItemMsg();

            retval.Name = simObject.Name;
            // Null when ItemType has no named member.
            retval.ItemType = SimObject.ItemTypeName(simObject.ItemType);
            // Revision and ObjectId are copied so the message names the exact object and revision
            // it describes.
            retval.ObjectRevision = simObject.Revision;
            retval.ObjectId = simObject.ObjectId;

            // ModelType exists only on LmModelBase, so for any other kind of object it keeps the
            // default it has in a new ItemMsg.
            if (simObject is LmModelBase)
            {
                retval.ModelType = (simObject as LmModelBase).ModelType;
            }

            return retval;
        }

        /// <summary>
        /// Creates an item message to remove a port
        /// </summary>
        /// <param name="simObject">The sim object.</param>
        /// <param name="portKey">The key.</param>
        public static ItemMsg CreateGraphicalObjectRemovePortMsg(ISimObject simObject, string portKey)
        {
            // Replaces the Strings dictionary with one that holds only the port key, so the
            // message names a single port; lookups ignore case, so "port" finds the same entry as
            // "Port".
            ItemMsg retval = CreateEmptyItemMsg(simObject);

            retval.Strings = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
            {
                {"Port", portKey},
            };

            return retval;
        }

        /// <summary>
        /// Creates an item message to rename a port
        /// </summary>
        /// <param name="simObject">The sim object.</param>
        /// <param name="portKey">The port key.</param>
        /// <param name="newName">The new name.</param>
        public static ItemMsg CreateGraphicalObjectRenamePortMsg(ISimObject simObject, string portKey, string newName)
        {
            ItemMsg retval = CreateEmptyItemMsg(simObject);
            // Carries the port key and its new name under "Port" and "NewName" in a
            // case-insensitive dictionary that replaces any Strings set on the header.
            retval.Strings = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
            {
                {"Port", portKey},
                {"NewName", newName },
            };

            return retval;
        }

        /// <summary>
        /// Add ports to the message
        /// </summary>
        /// <param name="simObject">The sim object.</param>
        /// <param name="iconKey">The icon key.</param>
        /// <param name="namedPoint">The named point.</param>
        /// <returns></returns>
        internal static ItemMsg CreatePortsMessage(ISimObject simObject, string iconKey, NamedPoint namedPoint)
        {
            // Starts from the header and then makes sure all three dictionaries exist, because
            // AddPositionMessage writes into each of them without a null check.
            ItemMsg retval = CreateEmptyItemMsg(simObject);
            retval.Doubles = retval.Doubles ?? new Dictionary<string, double>();
            retval.Bools = retval.Bools ?? new Dictionary<string, bool>();
            retval.Strings = retval.Strings ?? new Dictionary<string, string>();
            // isUpdate is true here, so the Orientation string is written even when the point's
            // Orientation is None, unlike the full item message.
            AddPositionMessage(retval.Doubles, retval.Bools, retval.Strings, iconKey, namedPoint, isUpdate: true);
            return retval;
        }

        /// <summary>
        /// Creates a sim object based message.
        /// </summary>
        /// <param name="simObject">The sim object.</param>
        /// <returns></returns>
        public static ItemMsg GenerateItemMsg(ISimObject simObject)
        {
            // A new visitor is needed for each call because ItemMsg is created once with the
            // visitor and never reset; a reused visitor would mix keys from different objects.
            GenerateItemMsgVisitor generateItemMsgVisitor = new GenerateItemMsgVisitor();
            // The object's Accept decides which Visit methods run against this visitor, and each
            // of them writes into the same ItemMsg that is returned next.
            simObject.Accept(generateItemMsgVisitor);
            return generateItemMsgVisitor.ItemMsg;
        }

        /// <summary>
        /// Processes the ports related to a graphical object
        /// </summary>
        /// <param name="graphicalObject">The graphical object.</param>
        /// <param name="doubles">The doubles.</param>
        /// <param name="booleans">The booleans.</param>
        /// <param name="strings">The strings.</param>
        private static void CreatePortsMessage(IGraphicalObject graphicalObject, IDictionary<string, double> doubles,
            IDictionary<string, bool> booleans, IDictionary<string, string> strings)
        {
            // Walks every icon and every named point under it, so an icon with three ports yields
            // three groups of position keys; isUpdate keeps its default of false, so points with
            // Orientation None get no Orientation key.
            foreach (string iconKey in graphicalObject.PortsData.Keys)
            {
                foreach (NamedPoint namedPoint in graphicalObject.PortsData[iconKey])
                {
                    AddPositionMessage(doubles, booleans, strings, iconKey, namedPoint);
                }
            }
        }

        /// <summary>
        /// Adds a position message to the item message
        /// </summary>
        /// <param name="doubles">The doubles.</param>
        /// <param name="iconKey">The icon key.</param>
        /// <param name="portName">Name of the port.</param>
        /// <param name="positionName">Name of the position.</param>
        /// <param name="position">The position.</param>
        private static void AddPositionMessage(IDictionary<string, double> doubles, string iconKey, string portName, string positionName, double position)
        {
            // Example: icon "Main", port "Inlet" and field "X" give the key "Port.Main.Inlet.X".
            // The indexer overwrites an earlier value for the same key rather than throwing.
            string lookupKey = $"Port.{iconKey}.{portName}.{positionName}";
            doubles[lookupKey] = position;
        }

        /// <summary>
        /// Adds the position message.
        /// </summary>
        /// <param name="doubles">The doubles.</param>
        /// <param name="booleans">The booleans.</param>
        /// <param name="strings">The strings.</param>
        /// <param name="iconKey">The icon key.</param>
        /// <param name="namedPoint">The named point.</param>
        /// <param name="isUpdate">True if this is an update message, and we're sending informational data.
        /// </param>
        private static void AddPositionMessage(IDictionary<string, double> doubles, IDictionary<string, bool> booleans,
            IDictionary<string, string> strings,
            string iconKey, NamedPoint namedPoint, bool isUpdate = false)
        {
            // The four coordinates are each written as a separate double key, so one point yields
            // the X, Y, X2 and Y2 entries under the same port prefix.
            string portName = namedPoint.Name;
            double x = namedPoint.X;
            double y = namedPoint.Y;
            double x2 = namedPoint.X2;
            double y2 = namedPoint.Y2;
            AddPositionMessage(doubles, iconKey, portName, "X", x);
            AddPositionMessage(doubles, iconKey, portName, "Y", y);
            AddPositionMessage(doubles, iconKey, portName, "X2", x2);
            AddPositionMessage(doubles, iconKey, portName, "Y2", y2);
            // The interpolated literal yields keys such as "Port.Main.Inlet.IsPointPort", kept in
            // the bool dictionary beside the coordinate doubles.
            string lookupKey = $"Port.{iconKey}.{portName}.{"IsPointPort"}";
            booleans[lookupKey] = namedPoint.IsPointPort;
            // Outside update messages a point with Orientation None gets no Orientation key at
            // all. Any other value is sent as its enum name through ToString.
            if (isUpdate || namedPoint.Orientation != Orientation.None)
            {
                lookupKey = $"Port.{iconKey}.{portName}.{"Orientation"}";
                strings[lookupKey] = namedPoint.Orientation.ToString();
            }
        }

        /// <summary>
        /// Creates the icons message.
        /// </summary>
        /// <param name="graphicalObject">The graphical object.</param>
        private void CreateIconsMessage(IGraphicalObject graphicalObject)
        {
            // Indexer assignments overwrite earlier entries, so icon data from the object replaces
            // same-named entries copied from its StringsDictionary. Icon keys take the form
            // "Icon.iconKey".
            ItemMsg.Strings["DefaultIcon"] = graphicalObject.DefaultIcon;
            foreach (string iconKey in graphicalObject.Icons.Keys)
            {
                ItemMsg.Strings[$"Icon.{iconKey}"] = graphicalObject.Icons[iconKey];
            }

            // Unlike the string keys, a SequenceId key already present in Ints, for example one
            // copied from IntsDictionary, is kept, and the icon's own value is skipped.
            foreach (string iconKey in graphicalObject.SequenceIds.Keys)
            {
                string key = $"SequenceId.{iconKey}";
                if (!ItemMsg.Ints.ContainsKey(key))
                {
                    ItemMsg.Ints.Add(key, graphicalObject.SequenceIds[iconKey]);
                }
            }

            // Conditions use the same "Kind.iconKey" pattern as icons, for example
            // "Condition.Main", and overwrite any earlier entry.
            foreach (string iconKey in graphicalObject.Conditions.Keys)
            {
                ItemMsg.Strings[$"Condition.{iconKey}"] = graphicalObject.Conditions[iconKey];
            }

            // Descriptions follow the same pattern, for example "Description.Main".
            foreach (string iconKey in graphicalObject.Descriptions.Keys)
            {
                ItemMsg.Strings[$"Description.{iconKey}"] = graphicalObject.Descriptions[iconKey];
            }


            // Add Ports data
            {
                // The bool dictionary is created when missing because the port step writes an
                // IsPointPort flag for every port into it.
                ItemMsg.Bools ??= new Dictionary<string, bool>();
                CreatePortsMessage(graphicalObject, ItemMsg.Doubles, ItemMsg.Bools, ItemMsg.Strings);
            }
        }

        /// <summary>
        /// Adds the curve table's data axes limits, where they are set, to the ItemMsg as strings.
        /// </summary>
        /// <param name="curveTable">The curve table.</param>
        private void AddCurveTableDataAxesLimitsToItemMsg(ICurveTypeTable curveTable)
        {
            // Each limit is sent only when it is non-empty, so an unset limit shows up on the
            // client as a missing key rather than as an empty string.
            if (!string.IsNullOrEmpty(curveTable.ClipRectangleMinX))
            {
                ItemMsg.AddString("ClipRectangleMinX", curveTable.ClipRectangleMinX);
            }

            if (!string.IsNullOrEmpty(curveTable.ClipRectangleMaxX))
            {
                ItemMsg.AddString("ClipRectangleMaxX", curveTable.ClipRectangleMaxX);
            }

            if (!string.IsNullOrEmpty(curveTable.ClipRectangleMinY))
            {
                ItemMsg.AddString("ClipRectangleMinY", curveTable.ClipRectangleMinY);
            }

            if (!string.IsNullOrEmpty(curveTable.ClipRectangleMaxY))
            {
                ItemMsg.AddString("ClipRectangleMaxY", curveTable.ClipRectangleMaxY);
            }
        }

        /// <summary>
        /// Adds the error message, if any, to the ItemMsg
        /// </summary>
        /// <param name="distillation">The distillation item to which the error data is added</param>
        private void AddErrorMessage(IDistillation distillation)
        {
            // IsError comes from HasTemplateError, not from whether Error has text, while
            // IsWarning is derived from Warning being non-empty. Both texts are sent even when
            // null or empty.
            ItemMsg.AddBool("IsError", distillation.HasTemplateError);
            ItemMsg.AddString("Error", distillation.Error);
            ItemMsg.AddBool("IsWarning", !string.IsNullOrEmpty(distillation.Warning));
            ItemMsg.AddString("Warning", distillation.Warning);
        }

        /// <summary>
        /// Adds the percent distilled to the item message.
        /// </summary>
        /// <param name="distillation">
        /// The distillation from which the PercentDistilled property value is read,
        /// and added to the item message.
        /// </param>
        private void AddPercentDistilled(IDistillation distillation)
        {
            // A null PercentDistilled adds no key at all, rather than sending zero.
            if (distillation.PercentDistilled != null)
            {
                ItemMsg.AddDouble("PercentDistilled", (double)distillation.PercentDistilled);
            }
        }

        #region ILmVisitor methods

        /// <summary>
        /// Visits a condition.
        /// </summary>
        /// <param name="abstractCondition">The abstract condition.</param>
        public override void VisitCondition(IAbstractCondition abstractCondition)
        {
            // Only ConditionTemplate instances contribute; any other condition leaves the message
            // unchanged.
            if (abstractCondition is ConditionTemplate conditionTemplate)
            {
                ItemMsg.AddString("Expression", conditionTemplate.Expression);
                ItemMsg.AddString("ToolTip", conditionTemplate.ToolTip);
                ItemMsg.AddBool("Error", conditionTemplate.Error);
            }
        }

        /// <summary>
        /// Visits a connection.
        /// </summary>
        /// <param name="connection">The connection.</param>
        public override void VisitConnection(IConnection connection)
        {
            // The connection's content is assembled by ConnectionUnitOfWorkProcessor into the
            // shared ItemMsg; this visitor adds nothing of its own.
            ConnectionUnitOfWorkProcessor.AssembleItemMsg(connection, ItemMsg);
        }

        /// <summary>
        /// Visits an equation.
        /// </summary>
        /// <param name="equation">The equation.</param>
        public override void VisitEquation(ILmEquation equation)
        {
            // The equation's keys are written by EquationUnitOfWorkProcessor into the same
            // ItemMsg.
            EquationUnitOfWorkProcessor.AssembleItemMsg(equation, ItemMsg);
        }

        /// <summary>
        /// Visits an external dll interface.
        /// </summary>
        /// <param name="externalDllInterface">The external dll interface.</param>
        public override void VisitExternalDllInterface(IExternalDllInterface externalDllInterface)
        {
            // The external DLL interface's keys are written by ExternalUnitOfWorkProcessor into
            // the same ItemMsg.
            ExternalUnitOfWorkProcessor.AssembleItemMsg(externalDllInterface, ItemMsg);
        }

        /// <summary>
        /// Visits a fluid component.
        /// </summary>
        /// <param name="fluidComponent">The fluid component.</param>
        public override void VisitFluidComponent(IFluidComponent fluidComponent)
        {
            // The fluid component's keys are written by FluidComponentUnitOfWorkProcessor into the
            // same ItemMsg.
            FluidComponentUnitOfWorkProcessor.AssembleItemMsg(fluidComponent, ItemMsg);
        }

        /// <summary>
        /// Visits a FluidDisplayItem.
        /// </summary>
        /// <param name="fluidDisplayItem">The FluidDisplayItem.</param>
        public override void VisitFluidDisplayItem(IFluidDisplayItem fluidDisplayItem)
        {
            // Control and Visibility go out as integer enum codes, so the client must use the same
            // numbering for these enums.
            ItemMsg.AddInt("Control", (int)fluidDisplayItem.Control);
            ItemMsg.AddInt("Visibility", (int)fluidDisplayItem.Visibility);
            ItemMsg.AddString("Section", fluidDisplayItem.Section);
            ItemMsg.AddString("VarName", fluidDisplayItem.VarName);
            ItemMsg.AddString("Label", fluidDisplayItem.Label);
            ItemMsg.AddString("Tooltip", fluidDisplayItem.Tooltip);
            ItemMsg.AddString("UomClass", fluidDisplayItem.UomClass);
            ItemMsg.AddString("UomUnit", fluidDisplayItem.UomUnit);
            ItemMsg.AddString("FixedUom", fluidDisplayItem.FixedUom);
            ItemMsg.AddString("ErrorText", fluidDisplayItem.ErrorText);
            // ComboOptions are sent as one string joined with commas, for example a list Low, High
            // becomes "Low,High". A null or empty list sends no key.
            if (fluidDisplayItem.ComboOptions != null && fluidDisplayItem.ComboOptions.Count > 0)
            {
                ItemMsg.AddString("ComboOptions", fluidDisplayItem.ComboOptions.JoinWith(","));
            }
            
            ItemMsg.AddBool("Indent", fluidDisplayItem.Indent);

            // A missing numeric value is sent as the flag NoValue = true instead of a number, so
            // each display item carries exactly one of NumericValue or NoValue.
            if (fluidDisplayItem.NumericValue != null)
            {
                ItemMsg.AddDouble("NumericValue", (double)fluidDisplayItem.NumericValue);
            }
            else
                ItemMsg.AddBool("NoValue", true);

            // For a SingleSelect control the text value is sent as the selected entry under
            // "SelectedList", together with Bank. Every other control sends it under "TextValue"
            // and sends no Bank.
            if (fluidDisplayItem.Control == FluidDisplayItemTemplateControlType.SingleSelect)
            {
                ItemMsg.AddString("SelectedList", fluidDisplayItem.TextValue);
                ItemMsg.AddString("Bank", fluidDisplayItem.Bank);
            }
            else
                ItemMsg.AddString("TextValue", fluidDisplayItem.TextValue);
        }

        /// <summary>
        /// Visits a fluid type.
        /// </summary>
        /// <param name="fluidType">The fluid type.</param>
        public override void VisitFluidType(IFluidType fluidType)
        {
            // ThermoTypeChoices is read from the FluidType class, not from the visited instance,
            // so it is the same for every fluid type. The instance's ThermoType goes out under
            // "FluidClass".
            ItemMsg.AddString("ThermoTypeChoices", FluidType.ThermoTypeChoices);
            ItemMsg.AddString("FluidClass", fluidType.ThermoType);
            ItemMsg.AddBool("HideLibraryObject", fluidType.HideLibraryObject);
            ItemMsg.AddBool("ComponentVisibility", fluidType.ComponentVisibility);
            ItemMsg.AddBool("HenrySoluteVisibility", fluidType.HenrySoluteVisibility);
            ItemMsg.AddBool("HenryActivityVisibility", fluidType.HenryActivityVisibility);
            ItemMsg.AddBool("KeyComponentVisibility", fluidType.KeyComponentVisibility);
            ItemMsg.AddBool("EnthalpyRouteVisibility", fluidType.EnthalpyRouteVisibility);
            ItemMsg.AddBool("RefTVisibility", fluidType.RefTVisibility);
            ItemMsg.AddBool("RefHVisibility", fluidType.RefHVisibility);
            ItemMsg.AddBool("PhaseChangeTVisibility", fluidType.PhaseChangeTVisibility);
            ItemMsg.AddBool("UserAddedThermoFieldVisibility", fluidType.UserAddedThermoFieldVisibility);
            ItemMsg.AddBool("SolidVisibility", fluidType.SolidVisibility);
            ItemMsg.AddBool("HasSystemSectionError", fluidType.HasSystemSectionError);
            ItemMsg.AddBool("HasSystemSectionWarning", fluidType.HasSystemSectionWarning);
            ItemMsg.AddBool("HasEquilibriumSectionError", fluidType.HasEquilibriumSectionError);
            ItemMsg.AddBool("HasEquilibriumSectionWarning", fluidType.HasEquilibriumSectionWarning);
            ItemMsg.AddBool("HasPropertySectionError", fluidType.HasPropertySectionError);
            ItemMsg.AddBool("HasPropertySectionWarning", fluidType.HasPropertySectionWarning);
            ItemMsg.AddBool("HasModelsSectionError", fluidType.HasModelsSectionError);
            ItemMsg.AddBool("HasModelsSectionWarning", fluidType.HasModelsSectionWarning);
            ItemMsg.AddBool("HasComponentSectionError", fluidType.HasComponentSectionError);
            ItemMsg.AddBool("HasComponentSectionWarning", fluidType.HasComponentSectionWarning);
            ItemMsg.AddBool("HasParametersSectionError", fluidType.HasParametersSectionError);
            ItemMsg.AddBool("HasParametersSectionWarning", fluidType.HasParametersSectionWarning);
            ItemMsg.AddBool("HasBlendSectionWarning", fluidType.HasBlendSectionWarning);
            // The template error is sent under the generic key "IsError", the same key that the
            // curve type, cut set, assay and distillation visits use.
            ItemMsg.AddBool("IsError", fluidType.HasTemplateError);
            ItemMsg.AddBool("HasTemplateWarning", fluidType.HasTemplateWarning);
            ItemMsg.AddDouble("ComponentSum", fluidType.ComponentSum);
            ItemMsg.AddBool("MethodDataVisibility", fluidType.MethodDataVisibility);
            ItemMsg.AddString("MethodDataSectionMethods", fluidType.MethodDataSectionMethods);

            ItemMsg.AddString("SelectedNBPUnit", fluidType.SelectedNBPUnit);
            ItemMsg.AddString("SelectedSGUnit", fluidType.SelectedSGUnit);

            // Called last, so AllComponentsIncluded is handled by its own three-way rule after all
            // the fixed keys.
            ProcessAllComponentsIncluded(fluidType);
        }

        /// <summary>
        /// Three cases: true sends nothing, false sends AllComponentsIncluded = false, and null
        /// sends an empty AllComponentsIncludedString instead of a bool.
        /// </summary>
        private void ProcessAllComponentsIncluded(IFluidType fluidType)
        {
            if (fluidType.AllComponentsIncluded != null)
            {
                if (!fluidType.AllComponentsIncluded.Value)
                {
                    ItemMsg.AddBool("AllComponentsIncluded", fluidType.AllComponentsIncluded.Value);
                }
            }
            else
                ItemMsg.AddString("AllComponentsIncludedString", string.Empty);
        }


        /// <summary>
        /// Visits a curve type.
        /// </summary>
        /// <param name="curveType">Type of the curve.</param>
        public override void VisitCurveType(ICurveType curveType)
        {
            // Only the visibility, error and scaling flags are sent for a curve type; its
            // variables, tables and curve sets are handled by their own visits.
            ItemMsg.AddBool("HideLibraryObject", curveType.HideLibraryObject);
            ItemMsg.AddBool("IsError", curveType.HasTemplateError);
            ItemMsg.AddBool("Scaled", curveType.Scaled);
        }

        /// <summary>
        /// Visits a cut set type.
        /// </summary>
        /// <param name="cutSetType">Type of the cut set.</param>
        public override void VisitCutSetType(ICutSetType cutSetType)
        {
            // TemperatureCutType is sent as its integer code, while the unit, prefix and
            // component-name JSON go out as strings.
            ItemMsg.AddString("TemperatureUnit", cutSetType.TemperatureUnit);
            ItemMsg.AddString("NamePrefix", cutSetType.NamePrefix);
            ItemMsg.AddString("ComponentNamesJsonString", cutSetType.ComponentNamesJsonString);
            ItemMsg.AddInt("TemperatureCutType", (int)cutSetType.TemperatureCutType);
            ItemMsg.AddBool("HideLibraryObject", cutSetType.HideLibraryObject);
            ItemMsg.AddBool("IsError", cutSetType.HasTemplateError);
            ItemMsg.AddDouble("InitialTemperature", cutSetType.InitialTemperature);
        }

        /// <summary>
        /// Visits an assay type.
        /// </summary>
        /// <param name="assayType">Type of the assay.</param>
        public override void VisitAssayType(IAssayType assayType)
        {
            ItemMsg.AddBool("HideLibraryObject", assayType.HideLibraryObject);
            ItemMsg.AddDouble("ComponentSum", assayType.ComponentSum);
            ItemMsg.AddDouble("LightEndsPercentInAssayValue", assayType.LightEndsPercentInAssayValue);
            ItemMsg.AddDouble("DistillationPressure", assayType.DistillationPressure);
            // Nullable averages are sent as NaN when unset, so these keys are always present,
            // unlike the distillation points, which leave out null values.
            ItemMsg.AddDouble("GravityAverageValue", assayType.GravityAverageValue ?? Double.NaN);
            ItemMsg.AddDouble("MolecularWeightAverageValue", assayType.MolecularWeightAverageValue ?? Double.NaN);
            ItemMsg.AddDouble("MaximumTemperatureValue", assayType.MaximumTemperatureValue);
            ItemMsg.AddDouble("MaximumGravityValue", assayType.MaximumGravityValue);
            ItemMsg.AddDouble("MaximumMolecularWeightValue", assayType.MaximumMolecularWeightValue);
            ItemMsg.AddDouble("InspectionPropertiesAverageValue", assayType.InspectionPropertiesAverageValue ?? Double.NaN);
            // The basis and option enums are sent as integer codes.
            ItemMsg.AddInt("LightEndsBasisTypes", (int)assayType.LightEndsBasisTypes);
            ItemMsg.AddInt("DistillationBasisTypes", (int)assayType.DistillationBasisTypes);
            ItemMsg.AddInt("GravityOptions", (int)assayType.GravityOptions);
            ItemMsg.AddInt("InspectionPropertiesBasisTypes", (int)assayType.InspectionPropertiesBasisTypes);
            ItemMsg.AddString("LightEndsFractionType", assayType.LightEndsFractionType);
            ItemMsg.AddString("DistillationType", assayType.DistillationType);
            ItemMsg.AddString("DistillationPressureUom", assayType.DistillationPressureUom);
            ItemMsg.AddString("DistillationTemperatureUom", assayType.DistillationTemperatureUom);
            ItemMsg.AddString("DistillationGravityUom", assayType.DistillationGravityUom);
            ItemMsg.AddString("InspectionPropertiesTemperatureUom", assayType.InspectionPropertiesTemperatureUom);
            ItemMsg.AddBool("HasDistillationError", assayType.HasDistillationError);
            ItemMsg.AddBool("HasGravityError", assayType.HasGravityError);
            ItemMsg.AddBool("HasMolecularWeightError", assayType.HasMolecularWeightError);
            ItemMsg.AddBool("IsError", assayType.HasTemplateError);
            ItemMsg.AddBool("HasDistillationSectionError", assayType.HasDistillationSectionError);
            ItemMsg.AddString("DistillationError", assayType.DistillationError);
            ItemMsg.AddString("GravityError", assayType.GravityError);
            ItemMsg.AddString("GravityWarning", assayType.GravityWarning);
            // HasGravityWarning is derived from the warning text being non-empty, and the text
            // itself is sent as well.
            ItemMsg.AddBool("HasGravityWarning", !string.IsNullOrEmpty(assayType.GravityWarning));
            ItemMsg.AddString("MolecularWeightError", assayType.MolecularWeightError);
            ItemMsg.AddString("CutSetTypeStr", assayType.CutSetTypeStr);
            ItemMsg.AddString("AssayPreviewPlotDataJsonString", assayType.AssayPreviewPlotDataJsonString);
            ItemMsg.AddString("AssayPreviewTableJsonString", assayType.AssayPreviewTableJsonString);
            ItemMsg.AddString("PreviewError", assayType.PreviewError);
            ItemMsg.AddBool("IsCutSetTypeMissing", assayType.IsCutSetTypeMissing);
            // HasProcessingError is likewise derived from AssayProcessingError being non-empty,
            // and the error text follows.
            ItemMsg.AddBool("HasProcessingError", !string.IsNullOrEmpty(assayType.AssayProcessingError));
            ItemMsg.AddString("AssayProcessingError", assayType.AssayProcessingError);
        }

        /// <summary>
        /// Visits a CurveTypeVariable.
        /// </summary>
        /// <param name="curveTypeVariable">The curveTypeVariable.</param>
        public override void VisitCurveTypeVariable(ICurveTypeVariable curveTypeVariable)
        {
            // DisplayUnits and DataType are sent as ServerDisplayUnits and ServerVarType. The two
            // enums below are sent as names through ToString, unlike the integer codes the fluid
            // and assay visits use.
            ItemMsg.AddString("ServerDisplayUnits", curveTypeVariable.DisplayUnits);
            ItemMsg.AddString("InternalUnit", curveTypeVariable.InternalUnit);
            ItemMsg.AddString("ServerVarType", curveTypeVariable.DataType);
            ItemMsg.AddString("VarTypeStatusToolTip", curveTypeVariable.VarTypeStatusToolTip);
            ItemMsg.AddString("CurveVariableType", curveTypeVariable.CurveVariableType.ToString());
            ItemMsg.AddString("InterpolationType", curveTypeVariable.InterpolationType.ToString());
            ItemMsg.AddBool("VarTypeError", curveTypeVariable.VarTypeError);
            ItemMsg.AddBool("CommonImage", curveTypeVariable.CommonImage);
            ItemMsg.AddBool("ShowCurveSet", curveTypeVariable.ShowCurveSet);
        }

        /// <summary>
        /// Visits a distillation temperature
        /// </summary>
        /// <param name="distillationTemperature">The distillation temperature</param>
        public override void VisitDistillationTemperature(IDistillationTemperature distillationTemperature)
        {
            // PercentDistilled and Temperature are each left out when null. The error keys and
            // SequenceId are always sent.
            AddPercentDistilled(distillationTemperature);

            if (distillationTemperature.Temperature != null)
            {
                ItemMsg.AddDouble("Temperature", (double)distillationTemperature.Temperature);
            }

            AddErrorMessage(distillationTemperature);
            ItemMsg.AddInt("SequenceId", distillationTemperature.SequenceId);
        }

        /// <summary>
        /// Visits a distillation gravity
        /// </summary>
        /// <param name="distillationGravity">The distillation gravity</param>
        public override void VisitDistillationGravity(IDistillationGravity distillationGravity)
        {
            // Same pattern as the temperature point: percent and gravity only when set, and
            // SequenceId and error keys always.
            AddPercentDistilled(distillationGravity);

            if (distillationGravity.Gravity != null)
            {
                ItemMsg.AddDouble("Gravity", (double)distillationGravity.Gravity);
            }

            ItemMsg.AddInt("SequenceId", distillationGravity.SequenceId);
            AddErrorMessage(distillationGravity);
        }

        /// <summary>
        /// Visits a distillation MolecularWeight
        /// </summary>
        /// <param name="distillationMolecularWeight">The distillation MolecularWeight</param>
        public override void VisitDistillationMolecularWeight(IDistillationMolecularWeight distillationMolecularWeight)
        {
            // Same pattern again for molecular weight: the value is left out when null, and
            // SequenceId and error keys are always sent.
            AddPercentDistilled(distillationMolecularWeight);

            if (distillationMolecularWeight.MolecularWeight != null)
            {
                ItemMsg.AddDouble("MolecularWeight", (double)distillationMolecularWeight.MolecularWeight);
            }

            ItemMsg.AddInt("SequenceId", distillationMolecularWeight.SequenceId);
            AddErrorMessage(distillationMolecularWeight);
        }

        /// <summary>
        /// Visits a CutSet Temperature
        /// </summary>
        /// <param name="cutSetTypeTemperature">The CutSet Temperature</param>
        public override void VisitCutSetTypeTemperature(ICutSetTypeTemperature cutSetTypeTemperature)
        {
            // All four values are sent unconditionally.
            ItemMsg.AddDouble("EndTemperature", cutSetTypeTemperature.EndTemperature);
            ItemMsg.AddInt("NumberOfCuts", cutSetTypeTemperature.NumberOfCuts);
            ItemMsg.AddDouble("TemperatureIncrement", cutSetTypeTemperature.TemperatureIncrement);
            ItemMsg.AddInt("SequenceId", cutSetTypeTemperature.SequenceId);
        }
        
        /// <summary>
        /// Visits a CurveSet.
        /// </summary>
        /// <param name="curveSet">The curveSet.</param>
        public override void VisitCurveTypeCurveSet(ICurveTypeCurveSet curveSet)
        {
            // Each parameter goes in as a double under its own name, beside the set's Name string.
            ItemMsg.AddString("Name", curveSet.Name);
            foreach (KeyValuePair<string, double> parameter in curveSet.Parameters)
            {
                ItemMsg.AddDouble(parameter.Key, parameter.Value);
            }
        }

        /// <summary>
        /// Visits a Curve Table.
        /// </summary>
        /// <param name="curveTable">The curveTable.</param>
        public override void VisitCurveTypeTable(ICurveTypeTable curveTable)
        {
            // The dependent variable name goes out under "Dependent".
            ItemMsg.AddString("Dependent", curveTable.DependentVariableName);

            // Points are flattened into consecutive numeric keys, pair i going to 2i and 2i+1.
            // Trace: i=0 writes "0" and "1" and sets key to 2; i=1 writes "2" and "3" and sets key
            // to 4. The invariant culture keeps the digits plain.
            for (int i = 0, key = 0; i < curveTable.CurveTableItems.Count; i++)
            {
                ItemMsg.AddDouble(key.ToString(CultureInfo.InvariantCulture),
                    curveTable.CurveTableItems[i].Item1);
                ItemMsg.AddDouble((key + 1).ToString(CultureInfo.InvariantCulture),
                    curveTable.CurveTableItems[i].Item2);
                key = (i + 1) * 2;
            }

            // Only the curve set's name is sent, and a null set leaves the key out.
            if (curveTable.CurveSet != null)
            {
                ItemMsg.AddString("CurveSet", curveTable.CurveSet.Name);
            }

            // The background image is sent even when empty, and the axis limits that follow are
            // left out when empty.
            ItemMsg.AddString("CurveBackgroundImage", curveTable.CurveBackgroundImage);
            AddCurveTableDataAxesLimitsToItemMsg(curveTable);
            // The clip rectangle's location and size are always sent, even when empty, unlike the
            // axis limits added just above.
            ItemMsg.AddString("ClipRectangleLocationX", curveTable.ClipRectangleLocationX);
            ItemMsg.AddString("ClipRectangleLocationY", curveTable.ClipRectangleLocationY);
            ItemMsg.AddString("ClipRectangleWidth", curveTable.ClipRectangleWidth);
            ItemMsg.AddString("ClipRectangleHeight", curveTable.ClipRectangleHeight);
        }

        #endregion ILmVisitor methods

        /// <summary>
        /// Visits the blend type.
        /// </summary>
        /// <param name="blend">The blend.</param>
        public override void VisitBlendType(IBlend blend)
        {
            // The blend's cut set, basis and status details are all sent as plain strings and
            // bools.
            ItemMsg.AddString("CutSetTypeStr", blend.CutSetTypeStr);
            ItemMsg.AddString("BlendBasis", blend.BlendBasis);
            ItemMsg.AddBool("Status", blend.Status);
            ItemMsg.AddString("StatusTooltip", blend.StatusTooltip);
            ItemMsg.AddBool("IsMismatchWithLastBlendProcess", blend.IsMismatchWithLastBlendProcess);
            ItemMsg.AddBool("HasProcessingError", blend.HasProcessingError);
        }

        /// <summary>
        /// Visits the blend assay type.
        /// </summary>
        /// <param name="blendAssay">The blend assay.</param>
        public override void VisitBlendAssayType(IBlendAssay blendAssay)
        {
            // Each assay in a blend sends its assay name, its ratio as a double, and its status
            // with tooltip.
            ItemMsg.AddString("AssayTypeStr", blendAssay.AssayTypeStr);
            ItemMsg.AddDouble("BlendRatio", blendAssay.BlendRatio);
            ItemMsg.AddBool("Status", blendAssay.Status);
            ItemMsg.AddString("StatusTooltip", blendAssay.StatusTooltip);
        }

        /// <summary>
        /// Visits the custom message type.
        /// </summary>
        /// <param name="customMessageType">Custom message type.</param>
        public override void VisitCustomMessageType(ICustomMessageType customMessageType)
        {
            // A null argument leaves the message unchanged. SeverityChoices is read from the
            // CustomMessageType class, so it is the same for every message type.
            if (customMessageType != null)
            {
                ItemMsg.AddString("ConditionName", customMessageType.ConditionName);
                ItemMsg.AddString("SeverityChoices", CustomMessageType.SeverityChoices);
                ItemMsg.AddString("Severity", customMessageType.Severity);
                ItemMsg.AddString("Message", customMessageType.Message);
            }
        }

        /// <summary>
        /// Visits the group.
        /// </summary>
        /// <param name="group">The group.</param>
        public override void VisitGroup(IGroup group)
        {
            // A group contributes only its default expansion flag.
            ItemMsg.AddBool("IsExpandedByDefault", group.IsExpandedByDefault);
        }

        /// <summary>
        /// Visits the graphical container.
        /// </summary>
        /// <param name="graphicalContainer">The graphical container.</param>
        public override void VisitGraphicalContainer(IGraphicalContainer graphicalContainer)
        {
            // For each child, its raw doubles are copied under "GD:name:key", for example child
            // "Pump1" with "Width" gives "GD:Pump1:Width". ToList takes a snapshot of the pairs
            // before iterating.
            foreach (IGraphicalObject iconObject in graphicalContainer.GraphicalObjects)
            {
                foreach (KeyValuePair<string, double> kvp in iconObject.DoublesDictionaryRaw.ToList())
                {
                    string key = "GD:{0}:{1}".FormatWith(iconObject.Name, kvp.Key);
                    ItemMsg.AddDouble(key, kvp.Value);
                }

                // Only the IsPointPort entry is forwarded from each child's strings, under
                // "GD:name:IsPointPort".
                if (iconObject.StringsDictionary.TryGetValue("IsPointPort", out string isPointPort))
                {
                    string key = "GD:{0}:{1}".FormatWith(iconObject.Name, "IsPointPort");
                    ItemMsg.AddString(key, isPointPort);
                }
            }
        }

        /// <summary>
        /// Visits the graphical object.
        /// </summary>
        /// <param name="graphicalObject">The graphical object.</param>
        public override void VisitGraphicalObject(IGraphicalObject graphicalObject)
        {
            // Only write out the graphical object data that has been set.

            if (graphicalObject.IntsDictionary.Count > 0)
            {
                // A new case-insensitive copy, so later additions to ItemMsg.Ints do not touch the
                // graphical object's own dictionary.
                ItemMsg.Ints = new Dictionary<string, int>(graphicalObject.IntsDictionary, StringComparer.OrdinalIgnoreCase);
            }

            // When the object has no ints but has sequence ids, an empty case-insensitive Ints
            // dictionary is still set, so CreateIconsMessage has a dictionary to add SequenceId
            // entries to.
            if (graphicalObject.IntsDictionary.Count == 0 && graphicalObject.SequenceIds.Count > 0)
            {
                ItemMsg.Ints = new Dictionary<string, int>(graphicalObject.IntsDictionary, StringComparer.OrdinalIgnoreCase);
            }

            // Doubles are also set when there is port data alone, because the icons step writes
            // port coordinates into ItemMsg.Doubles.
            if (graphicalObject.DoublesDictionaryRaw.Count>0 || graphicalObject.PortsData.Count > 0)
            {
                ItemMsg.Doubles=new Dictionary<string, double>(graphicalObject.DoublesDictionaryRaw, StringComparer.OrdinalIgnoreCase);
            }

            if (graphicalObject.StringsDictionary.Count > 0)
            {
                // A case-insensitive copy of the object's strings, which the icon step and the
                // defaults below then extend.
                ItemMsg.Strings = new Dictionary<string, string>(graphicalObject.StringsDictionary, StringComparer.OrdinalIgnoreCase);
            }

            // Populate data before we finish with boolean values
            CreateIconsMessage(graphicalObject);

            // Apply defaults is these values are not set anywhere else
            Dictionary<string, string> defaultIconData = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
            {
                {"ShapeBrush", @"<LinearGradientBrush xmlns=""http://schemas.microsoft.com/winfx/2006/xaml/presentation"" EndPoint=""0,1"" StartPoint=""0,0"">
                   <LinearGradientBrush.GradientStops>
                     <GradientStop Color=""#FFFAFBE9"" Offset=""0"" />
                     <GradientStop Color=""#FF6495ED"" Offset=""1"" />
                  </LinearGradientBrush.GradientStops>
              </LinearGradientBrush>"},
                {"ShapeDefaultBorderColor","Black" },
                {"ShapeDefaultBorderSize","1" }
            };

            // bool.ToString gives "True", so these defaults go out as text in the string
            // dictionary, not as bools.
            defaultIconData.Add("ShowModelLabel", true.ToString());
            defaultIconData.Add("ShowConnectorLabel", true.ToString());
            defaultIconData.Add("IsLabelPositionLocked", true.ToString());

            //setting default values in case graphical objects don't have these attributes
            foreach (KeyValuePair<string, string> kvp in defaultIconData)
            {
                // A default is added only when the key is missing, so values from the object win.
                // When the case-insensitive copy was made, an object key "showmodellabel" also
                // blocks the "ShowModelLabel" default.
                if (!ItemMsg.Strings.ContainsKey(kvp.Key))
                {
                    ItemMsg.AddString(kvp.Key, kvp.Value);
                }
            }
        }

        /// <summary>
        /// Visits the model.
        /// </summary>
        /// <param name="model">The model.</param>
        public override void VisitModel(ILmModelBase model)
        {
            // The model's keys are assembled by ModelItemMsgMethods into the shared ItemMsg.
            ModelItemMsgMethods.AssembleItemMsg(model, ItemMsg);
        }

        /// <summary>
        /// Visits the parameter.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        public override void VisitParameter(IParameter parameter)
        {
            // The parameter's keys are written by ParameterUnitOfWorkProcessor into the same
            // ItemMsg.
            ParameterUnitOfWorkProcessor.AssembleItemMsg(parameter, ItemMsg);
        }

        /// <summary>
        /// Visits the sim object.
        /// </summary>
        /// <param name="simObject">The sim object.</param>
        public override void VisitSimObject(ISimObject simObject)
        {
            // The keys common to sim objects are written by SimObjectUnitOfWorkProcessor into the
            // same ItemMsg.
            SimObjectUnitOfWorkProcessor.AssembleItemMsg(simObject, ItemMsg);
        }

        /// <summary>
        /// Visits the variable.
        /// </summary>
        /// <param name="variable">The variable.</param>
        public override void VisitVariable(IVariable variable)
        {
            // The variable's keys are written by VariableUnitOfWorkProcessor into the same
            // ItemMsg.
            VariableUnitOfWorkProcessor.AssembleItemMsg(variable, ItemMsg);
        }
    }
}
