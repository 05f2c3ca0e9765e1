using NextGenServices.Contract.ISimSessionService.Messages;
using System;
using System.Collections.Generic;
using System.Linq;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Engineering.Collections;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Engineering.Equations;
using SimCentral.Server.SimulationBuilding.Engineering.Parameters;
using SimCentral.Server.SimulationBuilding.Engineering.Variables;
using SimCentral.Server.SimulationBuilding.Engineering.Connections;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.SimulationBuilding.Engineering.ExternalEquations;
using SimCentral.Server.SimulationBuilding.Engineering.Graphical;
using SimCentral.Server.Shared;
using SimCentral.Server.LibraryManagement.Interfaces;
using LmEquation = SimCentral.Server.LibraryManagement.Engineering.Equations.LmEquation;
using EquationTemplate = SimCentral.Server.LibraryManagement.Engineering.Equations.EquationTemplate;
using SimCentral.Server.LibraryManagement.Engineering.Models;
using ModelUpdateMethods = SimCentral.Server.SimulationBuilding.Engineering.Models.ModelUpdateMethods;
using ModelCompileMethods = SimCentral.Server.SimulationBuilding.Engineering.Models.ModelCompileMethods;


namespace SimCentral.Server.SimulationBuilding.Engineering.Visitors
{
    /// <summary>
    /// Most Visit methods cast the source straight to the library type that matches the visited
    /// object, and such a cast throws if the pairing is wrong. VisitConnection and VisitModel use
    /// `as` instead, and skip their work when the source is of another kind.
    /// </summary>
    public class CompileUpdatesVisitor : SimObjectVisitor
    {
        /// <summary>
        /// The library object whose values are copied. It is set once and read by every Visit
        /// method.
        /// </summary>
        private readonly ISimObject source;
        /// <summary>
        /// May be null. It is read only in VisitVariableInstance, and a null value skips the
        /// totalized-flag handling there.
        /// </summary>
        private ICompileOptions compileOptions;

        /// <summary>
        /// compileOptions is optional, so a visitor built with only a source never touches
        /// totalized system variables.
        /// </summary>
        public CompileUpdatesVisitor(ISimObject source, ICompileOptions compileOptions = null)
        {
            this.source = source;
            this.compileOptions = compileOptions;
        }

        /// <summary>
        /// Written only by VisitConnection when the connection type is unchanged. Each such visit
        /// overwrites the value, and it can be null when neither SetConnectionFrom nor
        /// SetConnectionTo returned a list.
        /// </summary>
        public List<Connection> RebindList { get; set; }

        /// <summary>
        /// Re-links a simulation connection to its library source connection, either rebinding its
        /// endpoints, changing its type in place, or replacing it when it turns into a port
        /// connection.
        /// </summary>
        public override void VisitConnection(Connection connection)
        {
            IConnection sourceConnection = this.source as IConnection;
            // A source that is not a connection, or a connection with a template error, skips
            // every update; only the error message is refreshed at the end.
            if (sourceConnection != null && (!connection.HasTemplateError))
            {
                // Both removal steps run before any rebinding, so stale equation or variable links
                // are reset before new keys are resolved against the model.
                RemoveEquationConnectionTypeChange(connection, sourceConnection);
                RemoveVariableConnection(connection, sourceConnection);

                // With an unchanged type the endpoints are recomputed and the cleanup list is
                // kept. With a changed type, the connection is either converted in place or
                // replaced.
                if (connection.ConnectionType == sourceConnection.ConnectionType)
                { 
                    this.RebindList = CompileConnectionUpdates(connection, sourceConnection);
                }
                else
                {                    
                    // A parameter or variable connection whose source has become a port connection
                    // is not converted in place. It is deleted from its owner's dictionary and a
                    // new connection is built from the source.
                    if((connection.IsParameterConnection || connection.IsVariableConnection) && sourceConnection.IsPortConnection)
                    {
                        var containingModel = (ModelBase)connection.Owner;
                        // A fresh WorkInProgress is passed, so this deletion is not tied to any
                        // batch of work the caller may be tracking.
                        ModelCompileMethods.DeleteChildFromDictionary(containingModel, new WorkInProgress(), new List<ISimObject> { connection });

                        // The factory can return null. In that case the old connection is removed
                        // and nothing takes its place.
                        var newConnection = ConnectionFactory.Create(containingModel, sourceConnection);
                        if (newConnection != null)
                        {
                            containingModel.AddSimObject(newConnection);
                        }
                        // The method returns before SetErrorMessage because the visited connection
                        // is no longer part of its model.
                        return;
                    }
                    else
                        connection.ChangeConnectionType(sourceConnection);
                }                
            }
            // This runs on every path except the port-replacement path, including when the source
            // is not a connection.
            connection.SetErrorMessage();
        }
      
        /// <summary>
        /// The source must be both an EquationTemplate for BaseSetUp and an LmEquation for the
        /// formula, because it is cast to each type in turn.
        /// </summary>
        public override void VisitEquationInstance(EquationInstance equationInstance)
        {
            var template = (EquationTemplate)this.source;
            equationInstance.BaseSetUp(template);
            equationInstance.Formula = ((LmEquation)template).Formula;
            // Revision is raised after the formula is replaced, so the new revision number always
            // goes with the new formula.
            equationInstance.Revision++;
        }

        public override void VisitExternalDllInterface(ExternalDllInterface externalDllInterface)
        {            
            // Only the DLL name, class name and parameters are taken from the source; no other
            // member of the interface changes.
            var sourceInterface = (LibraryManagement.Engineering.ExternalEquations.ExternalDllInterface)this.source;
            externalDllInterface.DllName = sourceInterface.DllName;
            externalDllInterface.ClassName = sourceInterface.ClassName;
            externalDllInterface.Parameters = sourceInterface.Parameters;           
        }

        /// <summary>
        /// Only library model sources are handled. Ports get their line styling, submodel name,
        /// direction or multiplicity from the library, and connectors get their canvas styling from
        /// the model they start at.
        /// </summary>
        public override void VisitModel(ModelBase model)
        {
            // Because we call Compile() on the top level flowsheet, where the submodels are called
            // by name and not the full primary key, we sometimes end up with objects losing track
            // of their source.

            var sourceModelBase = this.source as LibraryManagement.Engineering.Models.LmModelBase;
            
            // A source that is not a library model leaves the target untouched, without even the
            // degrees-of-freedom reset below.
            if (sourceModelBase == null)
            {
                return;
            }

            // Every model with a library model source has its degrees of freedom reset, before any
            // of the port or connector handling runs.
            model.DegreesOfFreedom = 0;

            // Throws if the library model is not a GraphicalContainer; its ParentCanvas is needed
            // for the coordinate copy further down.
            var sgo = (LibraryManagement.Engineering.Graphical.GraphicalContainer)sourceModelBase;

            // Target and source canvases are read before the port branch so UpdateCoordinates can
            // copy between them at the end of it.
            ICanvasGraphicalObject targetParentCanvas = model.GetGraphicalObject("ParentCanvas");
            IGraphicalObject sourceParentCanvas = sgo.GetGraphicalObject("ParentCanvas");

            // Styling is copied only when both the simulation model and the library model are
            // ports.
            if (model.IsPort() && sourceModelBase.IsPort())
            {  
                model.PortLineColor = sourceModelBase.PortLineColor;
                model.PortLineStyle = sourceModelBase.PortLineStyle;
                model.PortLineThickness = sourceModelBase.PortLineThickness;
                // The library lookup may return null. The name sync and the direction and
                // multiplicity updates below are each guarded against that.
                ILmModelBase libraryModel = model.FetchSubmodelFromLibrary();

                var portInstance = (PortInstance)model;
                // Connector graphics are refreshed from the new port styling before direction or
                // multiplicity can change.
                UpdateAndNotifyConnectorGraphicalProperty(portInstance);
   
                    // Keeps the stored submodel name in line with the library's current name.
                    if (libraryModel != null && model.OriginalSubmodelLastName != libraryModel.SubmodelName)
                    {
                 
                    model.OriginalSubmodelLastName = libraryModel.SubmodelName;
                }

                // Direction and multiplicity are handled as alternatives. When the direction
                // differs, only the direction is fixed in this pass and the multiplicity check is
                // not reached.
                if (model.Implementation == ModelImplementationType.Port && libraryModel != null)
                {                   
                    // The two directions belong to different enum types, so they are compared by
                    // their names.
                    if (model.Direction.ToString() != libraryModel.Direction.ToString())
                    {  
                        // The library direction's name is parsed as the library enum and the boxed
                        // result is unboxed as DirectionType. This relies on the two enums having
                        // the same underlying values for matching names.
                        DirectionType oldDirection = (DirectionType)Enum.Parse(typeof(LmModelDirectionType), libraryModel.Direction.ToString());
                        model.Direction = oldDirection;
                    }
                    else if (portInstance.IsMultiple != libraryModel.IsMultiple)
                    {
                        // The instance list is read before IsMultiple and PortType change. That
                        // earlier list is what the multiple-to-single path disconnects.
                        var portInstances = portInstance.Instances;
                        portInstance.IsMultiple = libraryModel.IsMultiple;
                        portInstance.PortType = libraryModel;

                        // True means the switch stopped early, so the coordinate copy and
                        // connector handling for this model are skipped.
                        if (UpdateConnectorOnSwitchToFromMultiple(model, portInstance, portInstances))
                        {
                            return;
                        }
                    }
                }  
                // Runs for every port that did not return early, copying canvas coordinates from
                // the library port onto the simulation port.
                ModelBase.UpdateCoordinates(sourceParentCanvas, targetParentCanvas);    
            }

            // This check is separate from the port branch and runs for any connector model,
            // whatever its source.
            if(model.Implementation == ModelImplementationType.Connector)
            {
                CompileUpdatesForConnector((PortConnector)model, targetParentCanvas);
            }                              
        }

        /// <summary>
        /// Returns true only when the multiple-to-single path stops early. The single-to-multiple
        /// path always ends with false.
        /// </summary>
        private static bool UpdateConnectorOnSwitchToFromMultiple(
            ModelBase model,
            PortInstance portInstance,
            IEnumerable<PortInstance> portInstances)
        {
            if (portInstance.IsMultiple)
            {
                UpdateSingleToMultiple(model, portInstance);
            }
            else
            {
                if (UpdateMultipleToSingle(model, portInstance, portInstances))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Moves a port from one connector to a multiple-port arrangement. The in-progress flag
        /// stays set for the whole switch, and it is cleared on both the found and not-found paths.
        /// </summary>
        private static void UpdateSingleToMultiple(
            ModelBase model,
            PortInstance portInstance)
        {
            portInstance.SwitchFromSingleToMultipleInProgress = true;
            var connector = (PortConnector)null;
            // Without a connector on the main flowsheet, only the port's own type is switched and
            // no connections are rebuilt.
            if (GetConnectorFromName(model, portInstance.ConnectorName, out connector))
            {
                // The end of the connector that touches this port is zeroed before the port is
                // disconnected and reconnected as a multiple port.
                SetPortElementLength(connector, portInstance.RelativePath);
                portInstance.DisConnect(connector);
                SwitchSingleToMultiple(connector, portInstance);

                // The flag is toggled rather than set, so its value flips on every switch made
                // through this connector.
                connector.HasMultiplePortSwitch = !connector.HasMultiplePortSwitch;
            }
            else
                portInstance.SwitchSingleToMultipleType();

            portInstance.SwitchFromSingleToMultipleInProgress = false;
        }

        /// <summary>
        /// Zeroes the drawn port length at whichever end of the connector matches the given path,
        /// comparing case-sensitively. Both ends are zeroed if both match; for example, a connector
        /// from "A.P" to "B.Q" with path "A.P" has only SourcePortLength cleared.
        /// </summary>
        private static void SetPortElementLength(PortConnector portConnector, string relativePath)
        {
            var connectorGraphicalData = (GraphicalObject)portConnector.GetGraphicalObject("ParentCanvas");

            if (portConnector.FromPort != null && portConnector.FromPort.RelativePath.Equals(relativePath, StringComparison.Ordinal))
            {
                connectorGraphicalData.SourcePortLength = 0.0;
            }

            if (portConnector.ToPort != null && portConnector.ToPort.RelativePath.Equals(relativePath, StringComparison.Ordinal))
            {
                connectorGraphicalData.TargetPortLength = 0.0;
            }
        }

        /// <summary>
        /// Folds a multiple port back to a single port. The connector of the first listed instance
        /// becomes the single connector, and all listed instances are disconnected first.
        /// </summary>
        private static bool UpdateMultipleToSingle(
            ModelBase model,
            PortInstance portInstance,
            IEnumerable<PortInstance> portInstances)
        {
            // An empty instance list leaves nothing to reconnect. The port is only recompiled, and
            // true tells the caller to stop.
            if (portInstances.Any())            
            {
                PortInstance portInstanceToConnect = portInstances.First();
                PortConnector newConnector = null;
                // If the first instance's connector cannot be found, nothing is disconnected and
                // the switch stops.
                if (!GetConnectorFromName(model, portInstanceToConnect.ConnectorName, out newConnector))
                {
                    return true;
                }
                PortConnector existingConnector = null;

                // The loop walks a copy of the instances. If a connector is missing partway
                // through, it returns true with the earlier instances already disconnected.
                foreach (var instance in portInstances.ToList())               
                {
                    var name = instance.ConnectorName;
                    if (!GetConnectorFromName(model, name, out existingConnector))
                    {
                        return true;
                    }
                    instance.DisConnect(existingConnector);
                }

                // The port is attached to the chosen connector only after every listed instance
                // has been disconnected.
                SwitchMultipleToSingle(portInstance, newConnector);
                newConnector.HasMultiplePortSwitch = !newConnector.HasMultiplePortSwitch;
            }
            else
            {
                ModelCompileMethods.StepTwo(portInstance, new WorkInProgress(), new SimObjectCollection());
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reattaches a single port to whichever end of the connector is empty, checking the from
        /// end first. Connectors not owned by a Flowsheet are left alone.
        /// </summary>
        private static void SwitchMultipleToSingle(
            PortInstance portInstance,
            PortConnector portConnector)
        {
            var instance = portInstance;
            var name = portConnector.Name;
            var flowsheet = portConnector.Owner as Flowsheet;
            if (flowsheet == null)
            {
                return;
            }
            if (portConnector.FromPort == null)
            {
                // The port is recompiled and its owner's equation array elements are realized
                // before it is connected, so the new port connection has compiled equations to
                // join.
                ModelCompileMethods.StepTwo(instance, new WorkInProgress(), new SimObjectCollection());
                RealizeEquationArrayElementsForModel(instance.Owner as ModelBase);
                // The key is made relative to the connector's owner from the owning model's name
                // and the port name. The name is passed by ref so the flowsheet can change it.
                var fromKey = new RelativeKey(portConnector.Owner, instance.Owner.Name, instance.Name);
                flowsheet.AddPortConnectionWithoutAnalyze(fromKey.RelativePath, null, ref name);
            }
            else if (portConnector.ToPort == null)
            {
                ModelCompileMethods.StepTwo(instance, new WorkInProgress(), new SimObjectCollection());
                RealizeEquationArrayElementsForModel(instance.Owner as ModelBase);
                var toKey = new RelativeKey(portConnector.Owner, instance.Owner.Name, instance.Name);
                flowsheet.AddPortConnectionWithoutAnalyze(null, toKey.RelativePath, ref name);
            }
        }

        /// <summary>
        /// Only EquationInstance entries are realized; any other equation types in the dictionary
        /// are skipped.
        /// </summary>
        private static void RealizeEquationArrayElementsForModel(ModelBase model)
        {
            foreach (EquationInstance equationInstance in model.EquationDictionary.OfType<EquationInstance>())
            {
                equationInstance.RealizeEquationArrayElementsForModel();
            }
        }

        /// <summary>
        /// For each end of the connector that holds a port instance whose path text equals the
        /// switched port's original full submodel name, that end is switched to the multiple type.
        /// A port connection is then re-added on the same side with the switched port's key, and
        /// both ends are handled if both match.
        /// </summary>
        public static void SwitchSingleToMultiple(
           PortConnector portConnector,
           PortInstance portInstance)
        {
            var flowsheet = portConnector.Owner as Flowsheet;
            if (flowsheet == null)
            {
                return;
            }
            var name = portConnector.Name;
            var newToKey = new RelativeKey(portConnector.Owner, portInstance.Owner.Name, portInstance.Name);
            if (portConnector.FromPort != null && portConnector.FromPort.SimObject != null)
            {
                var portInstanceFrom = portConnector.FromPort.SimObject as PortInstance;
                if (portInstanceFrom != null && portConnector.FromPort.ToString() == portInstance.OriginalSubmodelFullName)
                {
                    portInstanceFrom.SwitchSingleToMultipleType();
                    flowsheet.AddPortConnectionWithoutAnalyze(newToKey.RelativePath, null, ref name);
                }
            }
            if (portConnector.ToPort != null && portConnector.ToPort.SimObject != null)
            {
                var portInstanceTo = portConnector.ToPort.SimObject as PortInstance;
                if (portInstanceTo != null && portConnector.ToPort.ToString() == portInstance.OriginalSubmodelFullName)
                {
                    portInstanceTo.SwitchSingleToMultipleType();
                    flowsheet.AddPortConnectionWithoutAnalyze(null, newToKey.RelativePath, ref name);
                }
            }
        }
     
        /// <summary>
        /// All parameter updates are delegated to the parameter, which receives the source as an
        /// IParameter.
        /// </summary>
        public override void VisitParameter(Parameter parameter)
        {
            parameter.CompileParameterUpdates((IParameter)source);
        }

        /// <summary>
        /// Copies identity and bookkeeping fields from the source, including its name. The cast
        /// throws if the source's primary key is not a NameKey.
        /// </summary>
        public override void VisitSimObject(ISimObject simObject)
        {
            simObject.SourceObjectId = this.source.ObjectId;
            simObject.SourceNameKey = (NameKey)this.source.PrimaryKey;
            simObject.SourceRevision = this.source.Revision;
            simObject.Description = this.source.Description;
            simObject.Name = this.source.Name;
            simObject.ConditionName = this.source.ConditionName;
            simObject.SequenceId = this.source.SequenceId;
        }

        /// <summary>
        /// Updates a variable instance from its library variable. The steps run in a set order
        /// because the input-error check, display units, merged declaration and solved status each
        /// read values set in earlier steps.
        /// </summary>
        public override void VisitVariableInstance(IVariableInstance variableInstance)
        {
            var variable = (IVariable)this.source;

            // HasInputError must be calculated before any properties that affect it are changed.
            var hadInputError = variableInstance.HasInputError();

            variableInstance.VarType = variable.VarType;

            // must happen after VarType assignment
            VariableUnitOfMeasureMethods.ApplyDisplayUnits(variableInstance, variableInstance.Owner,
                variableInstance.VarType);

            // Declaration is set before the system name is parsed from the instance and before the
            // input-error recheck below.
            variableInstance.Declaration = variable;

            // The parsed name is used only as the key into the main flowsheet's system-variable
            // equation map.
            string parsedVariableName = SystemVariableInstance.ParseNameFromVariableInstance(variableInstance);
            // Skipped when there are no options or when TotalizedFlag has no value.
            if (compileOptions?.TotalizedFlag != null)
            {
                HandleTotalizedFlag(variableInstance, parsedVariableName, compileOptions.TotalizedFlag.Value);
            }

            // The parent is told the new state only if it changed: false when an error was cleared
            // and true when one appeared. For example, true before and false after calls
            // ChildInputErrorChanged(false), while no change means no call.
            if (hadInputError && hadInputError != variableInstance.HasInputError())
            {
                ((ModelBase)variableInstance.Owner).ChildInputErrorChanged(false);
            }
            else if (!hadInputError && hadInputError != variableInstance.HasInputError())
            {
                ((ModelBase)variableInstance.Owner).ChildInputErrorChanged(true);
            }

            // Connected variables take their declaration from the merge of their connections, so
            // the source's defaults, limits and change flag are not copied onto them.
            if (variableInstance.HasConnectedVariables)
            {
                variableInstance.UpdateMergedDeclaration();
            }
            else
            {
                variableInstance.DefaultValue = variable.Value;
                variableInstance.VariableState.MergedDeclaration.CopyFromSourceVariable(variable);
                variableInstance.VariableState.MaxDefault = variable.MaxValue;
                variableInstance.VariableState.MinDefault = variable.MinValue;
                variableInstance.IsChangeRequired = variable.IsChangeRequired;
            }

            // Needed when changing global array tolerance or the resolution parameter.
            variableInstance.Dimension = ((ILmArraySupport)variable).Dimension;

            // The HasInputError method depends on the IsSolved property, so we do this now and
            // check immediately after to see if we need to change parents.

            variableInstance.UpdateSolvedStatus();

            // This must run after the other stuff above because the testssteadystatematerialbalance compile unit test
            // verifies that all these calls happen in a certain order.

            CompileUpdateForVariableData(variableInstance, variable);           

            // This must run after the other stuff above because the compile visitor test verifies that all these calls
            // happen in a certain order.

            variableInstance.UpdateRevision();
        }          

        /// <summary>
        /// Acts only when the instance's top object is a simulation. With the flag false and the
        /// name in the map, the system equation collects the variable with false. With the flag
        /// true, the variable is recorded as totalized whether or not the name is in the map. With
        /// the flag false and the name absent, nothing happens.
        /// </summary>
        private static void HandleTotalizedFlag(IVariableInstance variableInstance, string systemVariableName, bool totalizedFlag)
        {
            var simulation = variableInstance.TopObject as ISimulation;
            if (simulation != null)
            {
                if (simulation.MainFlowsheet.SystemVariableEquationsMap.TryGetValue(systemVariableName,
                            out ISystemEquation systemEquation) && !totalizedFlag)
                {
                    systemEquation.Collect(variableInstance, false);
                }
                else if (totalizedFlag)
                {
                    SystemVariableRecorder.RecordTotalizedVariable(variableInstance, true);
                }
            }
        }
        
        /// <summary>
        /// Styles the connector's canvas from the model its from port resolves to. Each of
        /// thickness, colour and style changes only when that model has a value that differs from
        /// the canvas, and then the connector's own non-empty value wins. For example, a from-model
        /// colour "red", canvas "blue" and an empty connector colour gives "red", while a connector
        /// colour "green" gives "green".
        /// </summary>
        private static void CompileUpdatesForConnector(PortConnector model, ICanvasGraphicalObject targetParentCanvas)
        {
            if (model.FromPort != null)
            {
                // If the from end cannot be resolved to a model, no styling changes.
                ModelBase fromMainFlowsheetChild = GetMainFlowsheetChild(model, model.FromPort);
                if (fromMainFlowsheetChild == null)
                {
                    return;
                }
                //Connector Width
                if (!string.IsNullOrEmpty(fromMainFlowsheetChild.PortLineThickness))
                {
                    if (targetParentCanvas.GetSValue("ConnectorThickness") != fromMainFlowsheetChild.PortLineThickness)
                    {
                        if (!string.IsNullOrEmpty(model.PortLineThickness))
                        {
                            targetParentCanvas.SetSValue("ConnectorThickness", model.PortLineThickness);
                        }
                        else if (!string.IsNullOrEmpty(fromMainFlowsheetChild.PortLineThickness))
                        {
                            targetParentCanvas.SetSValue("ConnectorThickness", fromMainFlowsheetChild.PortLineThickness);                            
                        }
                    }
                }
                //Connector Color
                if (!string.IsNullOrEmpty(fromMainFlowsheetChild.PortLineColor))
                {
                    if (targetParentCanvas.GetSValue("ConnectorColor") != fromMainFlowsheetChild.PortLineColor)
                    {
                        if (!string.IsNullOrEmpty(model.PortLineColor))
                        {
                            targetParentCanvas.SetSValue("ConnectorColor", model.PortLineColor);
                        }
                        else if (!string.IsNullOrEmpty(fromMainFlowsheetChild.PortLineColor))
                        {
                            targetParentCanvas.SetSValue("ConnectorColor", fromMainFlowsheetChild.PortLineColor);
                        }
                    }
                }
                //Connector Line Style
                if (!string.IsNullOrEmpty(fromMainFlowsheetChild.PortLineStyle))
                {
                    if (targetParentCanvas.GetSValue("ConnectorStyle") != fromMainFlowsheetChild.PortLineStyle)
                    {
                        if (!string.IsNullOrEmpty(model.PortLineStyle))
                        {
                            targetParentCanvas.SetSValue("ConnectorStyle", model.PortLineStyle);
                        }
                        else if (!string.IsNullOrEmpty(fromMainFlowsheetChild.PortLineStyle))
                        {
                            targetParentCanvas.SetSValue("ConnectorStyle", fromMainFlowsheetChild.PortLineStyle);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Refreshes a port's connector graphics. A blank connector name or a connector that cannot
        /// be found on the main flowsheet does nothing.
        /// </summary>
        private static void UpdateAndNotifyConnectorGraphicalProperty(PortInstance portInstance)
        {
            var thisConnectorName = portInstance.ConnectorName;

            if (string.IsNullOrWhiteSpace(thisConnectorName))
            {
                return;
            }

            var connector = (PortConnector)null;
            if (!GetConnectorFromName(portInstance, thisConnectorName, out connector))
            {
                return;
            }
            // The canvas data is taken from the port first, so the dirty item queued next carries
            // the updated values.
            ModelUpdateMethods.UpdateConnectorParentCanvasGraphicalDataFromPort(connector);  // update Connector
            UpdateConnectorGraphicalData(connector);
        }

        /// <summary>
        /// Finds a connector by name on the main flowsheet. It returns true only when the top
        /// object is a Simulation, the name is in the connector dictionary, and the child found is
        /// a PortConnector with a from port. When the from port is null, connector is set but false
        /// is returned, so callers must check the return value.
        /// </summary>
        public static bool GetConnectorFromName(ModelBase model, string childName, out PortConnector connector)
        {
            var simulation = model.TopObject as Simulation;

            if (simulation == null ||   !IsConnectorExists(childName, simulation))
           {
                connector = null;
                return false;
            }
            var mainFlowsheet = simulation.MainFlowsheet;

            connector = ((ISimObject)mainFlowsheet).GetChildByName(childName) as PortConnector;
            if (connector == null || connector.FromPort == null)
                return false;

            return true;
          
        }

        /// <summary>
        /// Only checks that the name is present in the connector dictionary; the object found there
        /// is discarded.
        /// </summary>
        private static bool IsConnectorExists(
         string childName,
         Simulation simulation)
        {
            
                if (!((IIntModelBase)simulation.MainFlowsheet).ModelConnectorDictionary.TryGetSimObject(childName,
                        out PortConnector connector))
                {
                    return false;
                }
             
            return true;
        }

        // This method exists purely to trigger the sub model panel to update it's tool state when ports change
        // This is a hack to ensure that the isCompositionType flag that was introduced in 9.4
        // is correctly updated with the sub model panel tool state. This is the only way to update
        // the subModel panel when a port is changed.  
        private static void UpdateConnectorGraphicalData(ModelBase connector)
        {
            // Does nothing when the connector has no ParentCanvas. Otherwise it starts an empty
            // unit of work for the connector and marks the canvas item dirty in it.
            if (connector.GraphicalObjectsDictionary.TryGetValue("ParentCanvas", out ICanvasGraphicalObject cwgo))
            {
                var unitOfWork = AssembleChildItemMsgVisitor.CreateEmptyUnitOfWorkMsg(connector);
                ItemMsg itemMsg = GenerateItemMsgVisitor.GenerateItemMsg(cwgo);
                unitOfWork.AddDirtyItem(itemMsg);
            }
        }

        /// <summary>
        /// Resolves the key's name key by submodel name in the model's primary key dictionary. It
        /// returns null when nothing is found or when the object found is not a ModelBase.
        /// </summary>
        private static ModelBase GetMainFlowsheetChild(ModelBase model, RelativeKey partialPrimaryKey)
        {
            if (model.PrimaryKeyDictionary.TryGetValueFromSubmodelName(partialPrimaryKey.NameKey, out ISimObject simObjectFromMFS))
            {
                return simObjectFromMFS as ModelBase;
            }
            return null;
        }

        /// <summary>
        /// Resets an equation-namespace connection that is not a parameter connection when its
        /// source has become one. The reset happens only when both ends are set, and it passes the
        /// owning model.
        /// </summary>
        private static void RemoveEquationConnectionTypeChange(Connection connection, IConnection sourceConnection)
        {           
            if (connection.KeyNamespace == NamespaceKey.KeyNamespace.Equation &&
                        !connection.IsParameterConnection &&
                        sourceConnection.IsParameterConnection
                            && connection.ConnectionFrom != null
                            && connection.ConnectionTo != null)
            {
                connection.ResetConnection((ModelBase)connection.Owner);
            }
        }

        /// <summary>
        /// Resets the connection without a model and then deletes its elements from the owner, when
        /// the removal test passes.
        /// </summary>
        private static void RemoveVariableConnection(Connection connection, IConnection sourceConnection)
        {
            if (CanRemoveVariableConnection(connection, sourceConnection))
            {
                connection.ResetConnection(null);
                ModelCompileMethods.DeleteConnectionElements(
                    connection.Owner as ModelBase,
                    connection);
            }
        }

        /// <summary>
        /// True for user-made variable connections whose revision differs from the source, or whose
        /// set ends point to other paths than the source's, unless the two are simply swapped. For
        /// example, equal revisions, the same from path and a different to path mean removal,
        /// unless the swap test holds.
        /// </summary>
        private static bool CanRemoveVariableConnection(Connection connection, IConnection sourceConnection)
        {
            return connection.IsVariableConnection
                && !connection.SourceType.SystemGenerated
                && (connection.SourceRevision != connection.Revision
                    // Flipping a connection in the library updates both the connectors revision, and
                    // the connections revision.
                    || ((connection.ConnectionFrom != null
                        && sourceConnection.ConnectionFrom.RelativePath != connection.ConnectionFrom.RelativePath)
                        || (connection.ConnectionTo != null
                            && sourceConnection.ConnectionTo.RelativePath != connection.ConnectionTo.RelativePath)))
                    // Make sure we don't delete just because name key resolution happened in bind.
                    && !IsVariableConnectionSwapped(connection, sourceConnection);
        }

        /// <summary>
        /// The comparison ignores case. For example, a connection from "A.x" to "B.y" against a
        /// source from "b.y" to "a.x" counts as swapped, so it is kept.
        /// </summary>
        private static bool IsVariableConnectionSwapped(Connection connection, IConnection sourceConnection)
            => connection.ConnectionFrom.RelativePath.Equals(sourceConnection.ConnectionTo.RelativePath, StringComparison.OrdinalIgnoreCase)
               && connection.ConnectionTo.RelativePath.Equals(sourceConnection.ConnectionFrom.RelativePath, StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// Recomputes both endpoint keys from the source, relative to the connection's owner, and
        /// applies them from end first. It returns the two cleanup lists joined, the one that is
        /// not null, or null.
        /// </summary>
        public static List<Connection> CompileConnectionUpdates(Connection connection, IConnection sourceConnection)
        {
            Shared.RelativeKey fromKey = null;
            RelativeKey toKey = null;
            List<Connection> cleanUpList1, cleanUpList2;
            // A source without a from end leaves fromKey null, so SetConnectionFrom receives null.
            if (sourceConnection.ConnectionFrom != null)
            {
                if (sourceConnection.SystemGenerated)
                {
                    // The helper also fills toKey, and that value is kept because the
                    // non-generated to-key step below is skipped for system-generated sources.
                    fromKey = CompileUpdateSystemGeneratedConnection(connection, sourceConnection, out toKey);
                }

                // To is where the connection starts, and From is where the connection ends!
                else
                {
                    // System generated connections go in evaluation order between what they're on so we can
                    // keep the same path.
                    var sourceConnectionFromRelativePath
                        = Connection.GenerateFromRelativePath(
                            sourceConnection,
                            (ModelBase)connection.Owner);
                    // The from path is generated against the owning model, so the key resolves
                    // within that model.
                    fromKey = new RelativeKey(connection.Owner, sourceConnectionFromRelativePath);
                }
            }

            // This has to run before SetConnectionTo because ConnectionType is used in
            // the OverrideConnectionType property, which is called from SetConnectionTo.
            // If connection types were different from being changed in the library, then
            // that would happen in CompileUpdates for a connection.

            cleanUpList1 = connection.SetConnectionFrom(fromKey);

            // System generated connections only have the from connected, to stays null
            // and is resolved when connections are made on other side.

            if (!sourceConnection.SystemGenerated && sourceConnection.ConnectionTo != null)
            {
                // Only user-made sources with a to end replace toKey here; otherwise toKey stays
                // null or keeps the helper's value.
                var sourceConnectionToRelativePath =
                       Connection.GenerateToRelativePath(
                           sourceConnection,
                           (ModelBase)connection.Owner);
                toKey = new RelativeKey(connection.Owner, sourceConnectionToRelativePath);
            }

            // For parameter connections, the old to key is removed from the relative key graph
            // when it will be replaced by a different key or by null. This happens before
            // SetConnectionTo runs.
            if (connection.IsParameterConnection)
            {
                if ((toKey != null && connection.ConnectionTo != null && !connection.ConnectionTo.Equals(toKey))
                    || (toKey == null && connection.ConnectionTo != null))
                    connection.MainFlowsheet().RelativeKeyGraph.RemoveVertexByValue(connection.ConnectionTo);
            }
            cleanUpList2 = connection.SetConnectionTo(toKey);

            if(cleanUpList1 != null && cleanUpList2 != null)
            {
                // Both lists are joined, the from list first and then the to list.
                return cleanUpList1.Concat(cleanUpList2).ToList();
            }
            else
            {
                // When at most one list exists, that list is returned, or null when neither does.
                return cleanUpList2 ?? cleanUpList1;
            }
            
        }


        /// <summary>
        /// Connections can be renamed by users within extensions. continuously connected to main flowsheet with
        /// Partial keys, because of which the name key compatibility check fails to resolve connections. 
        /// Because of this extra compared is added to check for the source containing object name and revision.
        /// </summary>
        /// <param name="connection"></param>
        /// <param name="sourceConnection"></param>
        public static void CompileConnectionOnExtensionSubmodelRename(Connection connection, IConnection sourceConnection)
        {
            // Only the to end is rebound, to the child found under the parent resolved from the
            // source. The from end is untouched, and nothing changes when no parent is found.
            var parent = connection.FindParent(sourceConnection, out string childName);
            if (parent != null)
            {
                Shared.RelativeKey toKey = new Shared.RelativeKey(parent, childName);
                connection.SetConnectionTo(toKey);
            }
        }

        /// <summary>
        /// Builds keys for a system-generated connection. Keys are kept when there is no error and
        /// the parent is unchanged, rebuilt on a newly found parent, or set from the current to key
        /// and marked as an error when no parent is found.
        /// </summary>
        private static Shared.RelativeKey CompileUpdateSystemGeneratedConnection(Connection connection, IConnection sourceConnection, out RelativeKey toKey)
        {
            RelativeKey fromKey;
            // The source's to path becomes the child name of the new from key.
            var sourceConnectorTo = sourceConnection.ConnectionTo.RelativePath;
            var firstReferencedParent = connection.FindParent(sourceConnection, out string childName);
            // The current from parent is read before any reset, so it can be compared with the
            // newly resolved parent.
            var oldFromParent = connection.ConnectionFrom.Parent;

            if (firstReferencedParent != null)
            {
                // Check equality of previous Parent and new one
                if (!connection.ConnectionError && oldFromParent == firstReferencedParent)
                {
                    // The connection is already on the right parent, so its existing keys are
                    // reused unchanged.
                    fromKey = connection.ConnectionFrom;
                    toKey = connection.ConnectionTo;
                }
                else
                {
                    // Changing for loaded files.
                    connection.ResetConnection(null);
                    // The previous object is cleared after the reset, so the rebuilt from key
                    // starts without a cached target.
                    connection.ConnectionFrom.PreviousSimObject = null;

                    // Drives cannot have a portName connected so we make it the default child name (which is ".value")
                    if (connection.IsVariableConnection)
                    {
                        // For variable connections, the path is looked up in the parent's variable
                        // dictionary and replaced by that variable's name.
                        sourceConnectorTo = firstReferencedParent.VariableDictionary[sourceConnectorTo].Name;
                    }

                    // Both new keys hang off the same resolved parent: from uses the source's to
                    // path, and to uses the child name that FindParent returned.
                    fromKey = new RelativeKey(firstReferencedParent, sourceConnectorTo);
                    toKey = new RelativeKey(firstReferencedParent, childName);
                }
                // Any earlier error is cleared once a parent has been resolved, on both the keep
                // and the rebuild paths.
                connection.SetError(false);
            }
            else
            {
                connection.ResetConnection(null);
                connection.ConnectionFrom.PreviousSimObject = null;
                // With no parent, both ends point at the current to key and the connection is
                // flagged as an error.
                fromKey = connection.ConnectionTo;
                toKey = connection.ConnectionTo;
                connection.SetError(true);
            }

            return fromKey;
        }

        /// <summary>
        /// For each data entry, a user-set entry stops tracking the default. Otherwise a tracking
        /// entry on a non-scalar variable takes its default from the fluid composition of the
        /// source value, and tracking entries on scalars stay as they are.
        /// </summary>
        private static void CompileUpdateForVariableData(IVariableInstance variable, IVariable sourceVariable )    
        {
            foreach(var variableData in variable.VariableDataList)
            {
                if(variableData.IsSetByUser  && variableData.IsTrackingDefault)
                { 
                    variableData.IsTrackingDefault = false;
                }
                else if (variableData.IsTrackingDefault && !variable.IsScalar)
                {                       
                    variableData.DefaultValue = variableData.GetFluidComposition(sourceVariable.Value);                   
                }
            }
           
            // When the variable is not using its value, every data entry has its modified state
            // set by SetIsModifiedWhenSolveSufficiencyModeOff.
            if (!variable.UsingValue)
            {
                variable.VariableDataList.ForEach(VariableLoadMethods.SetIsModifiedWhenSolveSufficiencyModeOff);
            }
        }
    }
}
