using SimCentral.Server.LibraryManagement.Engineering.CustomMessages;
using SimCentral.Server.LibraryManagement.Engineering.ExternalEquations;
using SimCentral.Server.LibraryManagement.Engineering.Models;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;


namespace SimCentral.Server.LibraryManagement.Engineering.Visitors
{
    public static class MethodDataHelper
    {
        public static string GetXmlFromHeader(string header)
        {
            // This maps one display header to its XML form. Every other value, including null, is
            // returned unchanged.
            if (header == "Alpha Form")
                return "AlphaForm";
            return header;
        }

        public static string GetHeaderFromXml(string xml)
        {
            // This is the inverse of GetXmlFromHeader. Values that are not mapped, including null,
            // pass through.
            if (xml == "AlphaForm")
                return "Alpha Form";
            return xml;
        }
    }

    /// <summary>
    /// This is AcceptInteraction between the object that is being updated (object) and a simObject 
    /// that contains data that the object needs to be updated with.
    /// In addition, the Visit method asserts that the simObject is of the correct type.
    /// </summary>
    public class CompileUpdatesVisitor : LmSimObjectVisitor
    {

        /// <summary>
        /// The interface to the service
        /// </summary>
        public static SimCentral.Server.Shared.ICommunication SessionService { get; set; }

        /// <summary>
        /// The source object for the compilation.
        /// </summary>
        private readonly SimCentral.Server.Shared.ISimObject source;
       
        /// <summary>
        /// Constructs a CompileUpdatesVisitor for the source object.
        /// </summary>
        /// <param name="source">The source object that will update the target object.</param>
        public CompileUpdatesVisitor(SimCentral.Server.Shared.ISimObject source)
        {
            // The source is held for the visitor's lifetime, and every Visit method reads from it.
            this.source = source;
        }

        #region Overridden Visitors Methods

        public override void VisitConnection(IConnection connection)
        {
            // This will be the non-visited connection that was accepted by connection.
            if (source is IConnection sourceConnection)
            {
                // The connection type is copied before the endpoints are rebuilt.
                connection.ConnectionType = sourceConnection.ConnectionType;

                CompileConnectionUpdates(connection, sourceConnection);
            }

            // The error message and error state are refreshed even when the source is not a
            // connection, so a connection visit always re-evaluates its errors.
            connection.SetErrorMessage();

            connection.UpdateError();
        }

        /// <summary>
        /// Compile the equation updates.
        /// </summary>
        public override void VisitEquation(ILmEquation equation)
        {
            // A direct cast throws InvalidCastException if the source is not an ILmEquation.
            // Connections are the only visit here that tolerates a mismatched source.
            ILmEquation sourceEquation = (ILmEquation)source;

            equation.Formula = sourceEquation.Formula;
            equation.StartIteratorExpression = sourceEquation.StartIteratorExpression;
            equation.EndIteratorExpression = sourceEquation.EndIteratorExpression;
        }

        public override void VisitExternalDllInterface(IExternalDllInterface externalDllInterface)
        {
            // This throws if the source is not the concrete ExternalDllInterface class. Parameters
            // is assigned by reference from the source.
            ExternalDllInterface externalDllInterfaceSource = (ExternalDllInterface)source;

            externalDllInterface.DllName = externalDllInterfaceSource.DllName;
            externalDllInterface.ClassName = externalDllInterfaceSource.ClassName;
            externalDllInterface.Parameters = externalDllInterfaceSource.Parameters;
        }

        public override void VisitCustomMessageType(ICustomMessageType customMessageType)
        {
            // This throws if the source is not the concrete CustomMessageType class.
            CustomMessageType customMessageTypeSource = (CustomMessageType)source;

            customMessageType.Expression = customMessageTypeSource.Expression;
            customMessageType.Severity = customMessageTypeSource.Severity;
            customMessageType.Message = customMessageTypeSource.Message;
            customMessageType.Description = customMessageTypeSource.Description;
            customMessageType.ConditionName = customMessageTypeSource.ConditionName;
            customMessageType.SequenceId = customMessageTypeSource.SequenceId;
        }

        public override void VisitModel(ILmModelBase model)
        {
            // This will be the non-visited model that was accepted by model.
            LmModelBase sourceModel = (LmModelBase)source;
            IGraphicalObject sourceParentCanvas = model.GetGraphicalObject("ParentCanvas");
            IGraphicalObject targetParentCanvas = sourceModel.GetGraphicalObject("ParentCanvas");

            // ConnectorType is already merged (since the model is a subtype of connector). 

            if (model.IsPort() && sourceModel.IsPort())
            {
                // Port line attributes are copied only when both sides are ports.
                model.PortLineColor = sourceModel.PortLineColor;
                model.PortLineStyle = sourceModel.PortLineStyle;
                model.PortLineThickness = sourceModel.PortLineThickness;

                // The model is a port. Check to see if the submodel name has changed. If so, we need to update the 
                // update latent flag so custom, validation will perform the needed conversion for the new submodel version
                // (all updates to all ports are done in one step).
                LmModelBase submodel = ((LmModelBase)model).FetchSubmodelFromLibrary();

                // Set the submodel last name to which we are merged
                if (submodel != null && model.OriginalSubmodelLastName != submodel.SubmodelName)
                {
                    // The name is assigned only when a library submodel exists and differs. With
                    // no submodel found, the last recorded name is kept.
                    model.OriginalSubmodelLastName = submodel.SubmodelName;
                } // end if

                // Only connector-implemented ports take their direction from the library submodel.
                if (model.Implementation == LmModelImplementationType.CONNECTOR && submodel != null)
                {
                    model.Direction = submodel.Direction;
                }

                // Update the location of the graphical object
                // This is should only apply to inner ports contained in a composite model.
                LmModelBase.UpdateCoordinates(targetParentCanvas, sourceParentCanvas);
            }

            // This runs for any model whose implementation is an internal connector, not just
            // ports.
            if (model.Implementation == LmModelImplementationType.INTERNAL_CONNECTOR)
            {
                // Style is taken from the model's from-port and written to the canvas as
                // ConnectorThickness, ConnectorColor and ConnectorStyle values.
                CompileUpdatesForConnector(model, sourceParentCanvas);
            }
        }

        public override void VisitParameter(IParameter parameter)
        {
            // Merge rules for parameters live in the parameter itself, and the cast throws if the
            // source is not an IParameter.
            parameter.CompileParameterUpdates((IParameter)source);
        }

        public override void VisitPortType(IPortType portType)
        {
            // This throws if the source is not the concrete PortType class.
            PortType portTypeSource = (PortType)source;

            // Merge the portType from the nonvisited object ... but this can change the NameKey (source id updates ... see MergeUpdates
            if (portTypeSource.ModelTypeKey != null)
            {
                portType.ModelTypeKey = portTypeSource.ModelTypeKey;
            }
            
            // Port declaration connections also must be merged since they define the flows in and out of the model and can be UI edited.
            // But you can only merge this item if he owner of the port is a model and not a flowsheet.
            if (portTypeSource.Owner is LmModelBase)
            {
                // Declaration connections are copied only when the source port is owned by a
                // model. Ports owned by anything else keep their own.
                portType.PortDeclarationConnections = portTypeSource.PortDeclarationConnections;
            }
        }

        /// <summary>
        /// This is the default visitor ... it should always be called at the end of any other visitor.
        /// </summary>
        /// <param name="simObject"></param>
        public override void VisitSimObject(ISimObject simObject)
        {
            // Merge the source revision info into the simObject
            simObject.SourceObjectId = source.ObjectId;
            // This cast throws if the source's primary key is not a NameKey.
            simObject.SourceNameKey = (NameKey)source.PrimaryKey;
            simObject.SourceRevision = source.Revision;

            // Update common items (important for blocks, models, messages, variables, graphics, functions, and 
            // macroEvents). 
            simObject.Description = source.Description;
            // The name is overwritten from the source, along with description, condition and
            // sequence id.
            simObject.Name = source.Name;
            simObject.ConditionName = source.ConditionName;
            simObject.SequenceId = source.SequenceId;
        }

        public override void VisitVariable(IVariable variable)
        {
            // This throws if the source is not an IVariable.
            IVariable sourceVariable = (IVariable)source;

            variable.VarType = sourceVariable.VarType;

            // Badge colour updates stay off while the type, default, limits and classification are
            // copied, so intermediate combinations do not recolour the badge. They are switched
            // back on before Group is copied, so only the Group change can trigger a recolour.
            variable.CanUpdateBadgeColor = false;

            // The source's current Value becomes this variable's default. The current value itself
            // is not copied.
            variable.DefaultValue = sourceVariable.Value;
            // Only the default of each limit is replaced. The limit objects themselves are kept.
            variable.MaximumValue.TheDefault = sourceVariable.MaxValue;
            variable.MinimumValue.TheDefault = sourceVariable.MinValue;

            variable.IsChangeRequired = sourceVariable.IsChangeRequired;

            variable.Process = sourceVariable.Process;
            variable.FluidFlow = sourceVariable.FluidFlow;
            variable.Dynamics = sourceVariable.Dynamics;
            variable.Dimension = sourceVariable.Dimension;
            variable.FluidTypeLinkVariable = sourceVariable.FluidTypeLinkVariable;

            variable.CanUpdateBadgeColor = true;
            variable.Group = sourceVariable.Group;
        }

        #endregion

        #region Private Methods

        // Internal connectors take their style from ports by default ... in the same flowsheet.
        //
        private static void CompileUpdatesForConnector(ILmModelBase model, IGraphicalObject targetParentCanvas)
        {
            if (model.FromPort != null)
            {
                LmModelBase portModel = GetMainFlowsheetChild(model, model.FromPort);

                // If the from-port cannot be resolved to a model, none of the three style keys is
                // changed.
                if (portModel == null)
                    return;

                // The canvas is touched only when the port defines a thickness and the canvas
                // holds a different one. A thickness set on the connector itself still wins over
                // the port's. For example, if the port says "2", the canvas says "1" and the
                // connector says "3", the canvas becomes "3".
                if (!string.IsNullOrEmpty(portModel.PortLineThickness) &&
                    targetParentCanvas.GetSValue("ConnectorThickness") != portModel.PortLineThickness)
                {
                    // If the connector defines one, the use it (fixes defect 43665 where Connector thickness was occasionally wiped out)
                    if (!string.IsNullOrEmpty(model.PortLineThickness))
                    {
                        targetParentCanvas.SetSValue("ConnectorThickness", model.PortLineThickness);
                    }
                    else if (!string.IsNullOrEmpty(portModel.PortLineThickness))  // else use what the port defines
                        targetParentCanvas.SetSValue("ConnectorThickness", portModel.PortLineThickness);
                } // end if

                // Same precedence as thickness: the connector's own colour first, then the port's
                // colour. This only happens when the port defines a colour and the canvas colour
                // differs from it.
                if (!string.IsNullOrEmpty(portModel.PortLineColor) &&
                    targetParentCanvas.GetSValue("ConnectorColor") != portModel.PortLineColor)
                {
                    // If the connector defines one, the use it
                    if (!string.IsNullOrEmpty(model.PortLineColor))
                    {
                        targetParentCanvas.SetSValue("ConnectorColor", model.PortLineColor);
                    }
                    else if (!string.IsNullOrEmpty(portModel.PortLineColor))  // else use what the port defines
                        targetParentCanvas.SetSValue("ConnectorColor", portModel.PortLineColor);
                } // end if

                // Same precedence as thickness and colour, applied to the line style.
                if (!string.IsNullOrEmpty(portModel.PortLineStyle) &&
                    targetParentCanvas.GetSValue("ConnectorStyle") != portModel.PortLineStyle)
                {
                    // If the connector defines one, the use it
                    if (!string.IsNullOrEmpty(model.PortLineStyle))
                    {
                        targetParentCanvas.SetSValue("ConnectorStyle", model.PortLineStyle);
                    }
                    else if (!string.IsNullOrEmpty(portModel.PortLineStyle))  // else use what the port defines
                        targetParentCanvas.SetSValue("ConnectorStyle", portModel.PortLineStyle);
                } // end if
            }
        }

        /// <summary>
        /// Get the child model in the main flowsheet using the partial primary key.
        /// </summary>
        /// <param name="model"></param>
        /// <param name="partialPrimaryKey"></param>
        private static LmModelBase GetMainFlowsheetChild(ILmModelBase model, RelativeKey partialPrimaryKey)
        {
            // Use the local submodel dictionary to fetch the object
            if (model.PrimaryKeyDictionary.TryGetValueFromSubmodelName(partialPrimaryKey.NameKey, out var simObject))
                return simObject as LmModelBase;

            // This is also reached when the name is found but the object is not an LmModelBase,
            // because the "as" cast yields null.
            return null;
        }


        /// <summary>
        /// Update the connection with the information in the section connection.  This 
        /// is the connection from a non-reference canvas.
        /// </summary>
        /// <param name="connection"></param>
        /// <param name="sourceConnection"></param>
        private static void CompileConnectionUpdates(IConnection connection, IConnection sourceConnection)
        {
            // Connection from 
            RelativeKey fromPrimaryKey = null;

            // A null source endpoint clears the target's endpoint instead of keeping the old one.
            if (sourceConnection.ConnectionFrom != null)
            {
                // Only keep the relative path
                string relativeName = sourceConnection.ConnectionFrom.RelativePath;

                // The key is rebuilt against the target's owner from the relative path alone, so
                // it resolves inside the target and not inside the source's owner.
                fromPrimaryKey = new RelativeKey(connection.Owner, relativeName);
            }

            connection.ConnectionFrom = fromPrimaryKey;

            // Connection to
            RelativeKey toPrimaryKey = null;

            if (sourceConnection.ConnectionTo != null)
            {
                // Only keep the relative path
                string relativeName = sourceConnection.ConnectionTo.RelativePath;

                toPrimaryKey = new RelativeKey(connection.Owner, relativeName);
            }

            // The iterator expressions are copied as-is, including null or empty values.
            connection.ConnectionTo = toPrimaryKey;
            connection.StartIteratorExpression = sourceConnection.StartIteratorExpression;
            connection.EndIteratorExpression = sourceConnection.EndIteratorExpression;
        }
        #endregion
    }
}
