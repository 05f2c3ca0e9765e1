/*
 * Represents a link between two port models in a simulation: an IConnection holds the relative
 * keys of the From and To ports, and the FromPortModel and ToPortModel properties hold the
 * resolved port kernels. Parameter, variable and child lookups are answered by the From port's
 * ModelKernel rather than by the connector itself. The constructor registers the connector in the
 * simulation's primary key dictionary and creates a graphical object named ParentCanvas. Position
 * and style messages arrive as colon-separated keys and are written to graphical objects, and
 * renames, style changes and restores bump Revision. Disconnect and PreDelete undo the
 * kernel-level port link before the connector is cleared or removed from the key dictionary.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml.Linq;
using SimCentral.Server.Shared;
using SimCentral.Server.LibraryManagement.Engineering.Graphical;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Interfaces;
using Ixvoto.Utilities;
using MoreLinq;
using Ixvoto.Utilities.DependencyContainer;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.LibraryManagement.Engineering.Fluids;
using SimCentral.Server.LibraryManagement.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Engineering;
using SimCentral.Server.SimulationBuilding.Engineering.Graphical;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using IModelType = SimCentral.Server.LibraryManagement.Engineering.Models.IModelType;
using IGraphicalContainer = SimCentral.Server.SimulationBuilding.Interfaces.IGraphicalContainer;
using IExternal = SimCentral.Server.SimulationBuilding.Interfaces.IExternal;



namespace NewCode
{
	/// <summary>
	/// The debugger view casts both port models to ModelKernel, so it shows their full names only
	/// once both ends are resolved to kernels.
	/// </summary>
	[System.Diagnostics.DebuggerDisplay("PortConnector {this.Name} From:{((ModelKernel)this.FromPortModel).OriginalFullName} To: {((ModelKernel)this.ToPortModel).OriginalFullName}")]
	public class Connector : IIntModelBase, IGraphicalContainer, IPortConnector, IModelKernelProvider
	{
		/// <summary>
		/// Drawn from the simulation's object counter in the constructor and never reassigned
		/// afterwards.
		/// </summary>
		private readonly long objectId;

		/// <summary>
		/// Holds the From and To relative keys. The explicit IPortConnector ToPort and FromPort
		/// properties, the relative path properties and Disconnect all read or write through it.
		/// </summary>
		protected IConnection connectionType;

		/// <summary>
		/// The object that created this connector. Connect casts it to ModelKernel, and PreDelete
		/// checks its own Owner to decide whether the connection object also leaves the key
		/// dictionary.
		/// </summary>
		protected readonly ISimObject owner;

		/// <summary>
		/// Provides access to graphical data such as start and end position, icon position etc, used by all base types like submodel, port connector, input/output, parameter, variable.
		/// </summary>
		private IGraphicalContainer graphicalContainer;

		/// <summary>
		/// Store behind GetExtension&lt;T&gt;. It is created empty in the constructor.
		/// </summary>
		private readonly IDataExtension modelDataExtension;

		/// <summary>
		/// Backing fields for the three line-style properties below. Each property setter bumps
		/// Revision.
		/// </summary>
		private string portLineColor;

		private string portLineThickness;

		private string portLineStyle;

	    /// <summary>
	    /// Disconnect compares its portValue with these two markers. Only on a match does it also
	    /// remove the port graphic.
	    /// </summary>
	    public const string EmptyToPath = "<ToPath>";
	    public const string EmptyFromPath = "<FromPath>";
	    /// <summary>
	    /// Disconnect matches portName against FromPortKey ignoring case. Any other name, ToPortKey
	    /// included, is handled as the To side.
	    /// </summary>
	    public const string ToPortKey = "ToPort";
	    public const string FromPortKey = "FromPort";


		/// <summary>
		/// Builds a connector with neither port resolved. FromPortModel and ToPortModel stay null
		/// until a caller sets them.
		/// </summary>
		public Connector(Simulation sim, IConnection connType, ISimObject o)
		{
			// Counts instances in the shared counter only when the shared flag is on.
			if (Common.FlagCountInstances)
				Common.GConnectorCount++;

			connectionType = connType;
			this.owner = o;
			// The container gets no parent objects. It then adds a graphical object named
			// ParentCanvas, which GetGraphicalDoubles, GetGraphicalStrings,
			// SetGraphicalPositionSize and both Restore methods look up by that name.
			graphicalContainer = new GraphicalContainer(this, null, null);
			graphicalContainer.AddGraphicalObject(graphicalContainer, "ParentCanvas");

			modelDataExtension = new DataExtension();

			// The id is taken before the connector is added to the simulation's primary key
			// dictionary. PreDelete removes this entry again.
			objectId = sim.GetNextObjectCount();
			sim.PrimaryKeyDictionary.AddWithoutCheckingTopObject(this);
		}

		public IConnection ConnectionType { get { return connectionType; } }

		/// <summary>
		/// A connector has no kernel of its own and lends its From port's kernel. The result is
		/// null when From is unset, and the cast throws if the From model is not a ModelKernel.
		/// </summary>
		public ModelKernel GetModelKernel()
		{
			return (ModelKernel)FromPortModel;
		}

		#region ITypeModelBase members

		public bool HasMultiplePortSwitch { get; set; }

		public bool ExtensionModel { get; set; }

		public double IconWidth { get { throw new NotImplementedException(); } }

		public double IconHeight { get { throw new NotImplementedException(); } }

		public bool HasCurveInTemplate { get { throw new NotImplementedException(); } }
		
		public int ConnectionCount { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }

		public IEnumerable<string> MissingModelTypes { get { throw new NotImplementedException(); } }
		public IList<NameKey> MissingFluidTypes { get; }

		public bool HasFluidInTemplate { get { throw new NotImplementedException(); } }

		public IReadOnlySimObjectDictionary<IVariableInstance> VariableDictionary {
			get;
		}

		public IReadOnlySimObjectDictionary<IParameterInstance> ParameterDictionary {
			get;
		}

		public IList<IParameterInstance> ParametersRecursive {
			get { throw new NotImplementedException("Note that stream connector parameters are the same as the 'From' port"); }
		}

		public IList<IVariableInstance> VariablesRecursive { get { throw new NotImplementedException(); } }

		public int NumberOfOverSpecifications { get; set; }
		public int NumberOfUnderSpecifications { get; set; }
		public int DegreesOfFreedom { get; set; }

		public void UpdateMode(SimulationMode mode, IList<IVariableInstance> variables)
		{
			throw new NotImplementedException();
		}

		#endregion

		#region IModelBase interface members

		/// <summary>
		/// Explicit interface form that forwards to the public GetParameters. It therefore yields
		/// the From port's parameters.
		/// </summary>
		IEnumerable<IParameterInstance> IModelBase.GetParameters()
		{
			return GetParameters();
		}

		/// <summary>
		/// A connector owns no ports, so the recursive port list is always an empty array.
		/// </summary>
		IList<IModelBase> IModelBase.AllPortInstancesRecursive => Array.Empty<IModelBase>();

		#endregion

		/// <summary>
		/// Unit tests are using this.
		/// </summary>
		public Dictionary<string, ICanvasGraphicalObject> GraphicalObjectsDictionary
		{
			get { return graphicalContainer.GraphicalObjectsDictionary; }
		}

		public int ParameterCount { get { throw new NotImplementedException(); } }

		public int VariableCount { get { throw new NotImplementedException(); } }

		public void UpdateChildrenModelTypeMissing()
		{
			throw new NotImplementedException();
		}

		public string CanvasBackgroundColor { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }

		/// <summary>
		/// Enumerates the Values view of the container's dictionary, so objects added later show up
		/// on the next enumeration.
		/// </summary>
		public IEnumerable<ICanvasGraphicalObject> GraphicalObjects => graphicalContainer.GraphicalObjectsDictionary.Values;

		/// <summary>
		/// Fixed tag that lets callers tell connectors apart from other implementation kinds.
		/// </summary>
		public ModelImplementationType Implementation
		{
			get { return ModelImplementationType.Connector; }
		}

		/// <summary>
		/// Connectors carry no model type. The name is an empty string rather than null, while
		/// ModelTypePrimaryKey below returns null.
		/// </summary>
		public string ModelType
		{
			get { return string.Empty; }
		}

		public bool ModelTypeDeleted { get; set; }

		public bool IsHiddenModel { get; set; }

		public NameKey ModelTypePrimaryKey
		{ 
			get { return null; }
		}

		public string GetName()
		{
			return Name;
		}

		public bool IsTopObjectLibraryNameSpace { get { throw new NotImplementedException(); } }

		public string ConditionName
		{
			get
			{
				throw new NotImplementedException();
			}
			set
			{
				throw new NotImplementedException();
			}
		}

		public long GetNextObjectCount()
		{
			throw new NotImplementedException();
		}

		#region ISimObject members

		private int sequenceId;
		public int SequenceId
		{
			get { return sequenceId; }
			set { sequenceId = value; }
		}

		public ISimObject Owner
		{
			get { return owner; }
		}

		public long OwnerObjectKey
		{
			get { throw new NotImplementedException(); }
		}

		/// <summary>
		/// Bumped by SetStreamName, the three line-style setters, both Restore methods, and by
		/// Disconnect when it removes a port graphic.
		/// </summary>
		public int Revision { get; set; }

		public long ObjectId
		{
			get { return objectId; }
		}

		public long ObjectKey
		{
			get { throw new NotImplementedException(); }
		}

		public PrimaryKey PrimaryKey
		{
			get { throw new NotImplementedException(); }
		}

		public ISimObject TopObject
		{
			get { throw new NotImplementedException(); }
		}

		public string OriginalSubmodelLastName
		{
			get { throw new NotImplementedException(); }
			set { throw new NotImplementedException(); }
		}

		public string OriginalFullName
		{
			get { throw new NotImplementedException(); }
		}

		public string OriginalSubmodelFullName
		{
			get { throw new NotImplementedException(); }
		}

		public SimObject.ItemTypes ItemType
		{
			get { return SimObject.ItemTypes.Connector; }
		}

		public NamespaceKey.KeyNamespace KeyNamespace
		{
			get { throw new NotImplementedException(); }
		}

		public bool IsLibraryNameSpace
		{
			get { return false; }
		}

		public KeyDictionary PrimaryKeyDictionary { get { throw new NotImplementedException(); } }

		public bool AllowDuplicates
		{
			get { throw new NotImplementedException(); }
		}

		public bool HasTemplateError
		{
			get { throw new NotImplementedException(); }
		}

		public NameKey SourceNameKey { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
		
		public string Description { get; set; }

		public long SourceObjectId { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }

		public int SourceRevision { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }

		public string ItemTypeString { get { return "Model"; } }

		public bool IsReplaceable {
			get { throw new NotImplementedException(); }
		}

		public bool SystemGenerated
		{
			get;
		}

		public IReadOnlyDictionary<Type, object> DataExtensions { get { throw new NotImplementedException(); } }

		public IReadOnlyDictionary<String, object> NamedDataExtensions { get { throw new NotImplementedException(); } }

		/// <summary>
		/// Written by SetStreamName. GetName, both GetName overloads, GetSubmodelFullName and
		/// StreamName all return this value.
		/// </summary>
		public string Name { get; set; }

		public void Accept(ISimObjectBaseVisitor visitor)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Naming rule: a connection between two multiple ports, when the owner is not the main
		/// flowsheet's model, is named after its connection type with the stream name as an index.
		/// For example, connection type P with cName S1 gives P[S1]; every other case uses cName as
		/// is. When the owner is not the main flowsheet's model, both port models must be set,
		/// because the condition dereferences them.
		/// </summary>
		public virtual void SetStreamName(Simulation sim, string cName)
		{
			if (Owner != ((Flowsheet)sim.MainFlowsheet).Model && ((ModelKernel)FromPortModel).IsMultiple &&
				((ModelKernel)ToPortModel).IsMultiple)
			{
				Name = connectionType.Name + "[" + cName + "]";
			}
			else
			{
				Name = cName;
			}

			#region update the references of Port on UI
			// If the owner of the port is a multi-port, then change the reference of the port to new stream.
			if (FromPortModel != null && ((ModelKernel)FromPortModel).IsMultiple)
			{
				// The kernel's container is cast to Port. The port then updates the reference at
				// this kernel's Index to cName, the plain stream name rather than the bracketed
				// Name.
				var portInstance = (Port)((ModelKernel)FromPortModel).container;
				portInstance.UpdateReferenceForStreamName(sim, ((ModelKernel)FromPortModel).Index, cName);
			}

			// If the owner of the port is a multi-port, then change the reference of the port to new stream.
			if (ToPortModel != null && ((ModelKernel)ToPortModel).IsMultiple)
			{
				var portInstance = (Port)((ModelKernel)ToPortModel).container;
				portInstance.UpdateReferenceForStreamName(sim, ((ModelKernel)ToPortModel).Index, cName);
			}
			#endregion

			// Bumped after the name and both port references have been updated.
			Revision++;
		}

		public void AddDirtyChild(WorkInProgress work)
		{
			throw new NotImplementedException();
		}

		public void AddDirtySimObject(ISimObject item, WorkInProgress work)
		{
			throw new NotImplementedException();
		}

		public void AddExtension<T>(T dataExtension) where T : class
		{
			throw new NotImplementedException();
		}

		public void AssembleConnectionModelVariables(XNamespace ns, XElement pElement)
		{
			throw new NotImplementedException();
		}

		public void AssembleConnectors(XNamespace ns, XElement element)
		{
			throw new NotImplementedException();
		}

		public void AssemblePorts(XNamespace ns, XElement element)
		{
			throw new NotImplementedException();
		}

		public void AssembleProfile(XNamespace ns, XElement element)
		{
			throw new NotImplementedException();
		}

		public void AssembleSubmodels(XNamespace ns, XElement element)
		{
			throw new NotImplementedException();
		}

		public void AssembleTrends(XNamespace ns, XElement element)
		{
			throw new NotImplementedException();
		}

		public void AssembleVariables(XNamespace ns, XElement pElement)
		{
			throw new NotImplementedException();
		}

		public void CheckVersionNumbers(int version)
		{
			throw new NotImplementedException();
		}

		public void ClearReference()
		{
			throw new NotImplementedException();
		}

		public ISimObject CopyItem(ISimObject parent, string newName)
		{
			throw new NotImplementedException();
		}

		public IPortConnector FindConnectorByName(string connectorName)
		{
			throw new NotImplementedException();
		}

		public bool IsArray()
		{
			throw new NotImplementedException();
		}

		public int ArraySize()
		{
			throw new NotImplementedException();
		}

		public FluidType FindFluidType(string fluidTypeName)
		{
			throw new NotImplementedException();
		}

		/// <summary>The fluid type by name, as the model's interface hands it out.</summary>
		IFluidType IModelBase.FindFluidType(string fluidTypeName) => FindFluidType(fluidTypeName);

		public long[] FindOwners()
		{
			throw new NotImplementedException();
		}

		public ISimObject GetChildByHandle(long handle)
		{
			throw new NotImplementedException();
		}

		public ISimObject GetChildByName(string childName)
		{
			throw new NotImplementedException();
		}

		public IEnumerable<IModelBase> GetConnectors()
		{
			// Connectors hold no child connectors, so this is always empty.
			return Array.Empty<IModelBase>();
		}

		public string GetDefaultIcon()
		{
			// Fixed XAML Viewbox markup, stretched uniformly over a 48 by 48 canvas. It is written
			// as a verbatim string, so inner quotes are doubled.
			return @"<?xml version=""1.0"" encoding=""UTF-8""?>
                <Viewbox xmlns=""http://schemas.microsoft.com/winfx/2006/xaml/presentation"" Stretch=""Uniform"">
                    <Canvas Name=""svg2"" Width=""48"" Height=""48"">
                        <Canvas Name=""layer1"">
                            <Canvas.RenderTransform>
                                <TranslateTransform X=""0"" Y=""-1004.3622"" />
                            </Canvas.RenderTransform>
                            <Path xmlns:x=""http://schemas.microsoft.com/winfx/2006/xaml"" Name=""path2985"" StrokeThickness=""4"" Stroke=""#FF000000"" StrokeMiterLimit=""4"" StrokeLineJoin=""Miter"" StrokeStartLineCap=""Flat"" StrokeEndLineCap=""Flat"">
                                <Path.Data>
                                    <PathGeometry Figures=""m 4.1108312 1047.5259 15.4760708 0 -0.120907 -35.6675 19.586902 0"" FillRule=""NonZero"" />
                                </Path.Data>
                            </Path>
                        </Canvas>
                    </Canvas>
                </Viewbox>";
		}

		/// <summary>
		/// A connector contributes no equations of its own.
		/// </summary>
		public IEnumerable<IEquation> GetEquations()
		{
			return Array.Empty<IEquation>();
		}

		public T GetExtension<T>() where T : class
		{
			// Looks up the extension by type in the store created in the constructor.
			return modelDataExtension.GetExtension<T>();
		}

		public IGraphicalContainer GraphicalContainer
		{
			get
			{
				return graphicalContainer;
			}

			set
			{
				// The setter casts to the concrete GraphicalContainer, so any other
				// IGraphicalContainer implementation throws InvalidCastException, while null
				// passes through.
				graphicalContainer = (GraphicalContainer) value;
			}
		}

		public ILmModelBase SourceModelType
		{
			get { return null; }
		}

		#endregion

		#region IPortConnector members

		/// <summary>
		/// Gets and sets go straight to the IConnection. Each set passes false, the same flag
		/// Disconnect passes when it clears a side.
		/// </summary>
		RelativeKey IPortConnector.ToPort
		{
			get { return connectionType.ConnectionTo; }
			set { connectionType.SetConnectionTo(value, false); }
		}

		RelativeKey IPortConnector.FromPort
		{
			get { return connectionType.ConnectionFrom; }
			set { connectionType.SetConnectionFrom(value, false); }
		}

		/// <summary>
		/// Resolved port models. Every member that reads them casts to ModelKernel, and either may
		/// be null while the connector is only half connected.
		/// </summary>
		public virtual ISimObject ToPortModel { get; set; }

		public virtual ISimObject FromPortModel { get; set; }

		//Identify if the style is updated by user
		//If true, then indentify whether the style should be persisted 
		//If false, user will get the port style decide by Simcentral.
		public bool IsLineStyleUpdateByUser { get; set; }

		/// <summary>
		/// Line style of the pipe
		/// </summary>
		public string PortLineStyle
		{
			get { return portLineStyle; }
			set
			{
				// Each style setter bumps Revision even when the new value equals the old one.
				portLineStyle = value; 
				Revision++;
			}
		}

		/// <summary>
		/// Varying line thickness of the pipe
		/// </summary>
		public string PortLineThickness
		{
			get { return portLineThickness; }
			set
			{
				portLineThickness = value;
				Revision++;
			}
		}

		/// <summary>
		/// Line color of the pipe
		/// </summary>
		public string PortLineColor
		{
			get { return portLineColor; }
			set
			{
				portLineColor = value;
				Revision++;
			}
		}

		/// <summary>
		/// Gets the relative path of 'From' port. Do not attempt to resolve the path, as it may be null. We want to be able to save a connector which is not connected at both ends
		/// </summary>
		public string FromPortRelativePath => connectionType.ConnectionFrom?.RelativePath;

		/// <summary>
		/// Gets the relative path of 'To' port. Do not attempt to resolve the path, as it may be null. We want to be able to save a connector which is not connected at both ends
		/// </summary>
		public string ToPortRelativePath => connectionType.ConnectionTo?.RelativePath;

		public bool HasDynamicConnectionError
		{
			get { throw new NotImplementedException(); }
		}

		public int MissingFluidTypesCount
		{
			get { throw new NotImplementedException(); }
		}

		public string MissingCurveTypeTooltip
		{
			get { throw new NotImplementedException(); }
		}

		public bool ModelTypeMissing
		{
			get { throw new NotImplementedException(); }
			set { throw new NotImplementedException(); }
		}

		public bool HasFluidMixed
		{
			get { throw new NotImplementedException(); }
		}

		public bool HasFluidTypeMissing
		{
			get { throw new NotImplementedException(); }
			set { throw new NotImplementedException(); }
		}

		public string ErrorDueToConnectedParameters
		{
			get { throw new NotImplementedException(); }
		}

		public bool HasCurveTypeMissing
		{
			get { throw new NotImplementedException(); }
		}

		public bool HasInternalPortConnectorWarning
		{
			get { throw new NotImplementedException(); }
		}

		public IEnumerable<IExternal> Externals
		{
			get { throw new NotImplementedException(); }
		}

		public void Compile(WorkInProgress work, ICompileOptions compileOptions)
		{
			throw new NotImplementedException();
		}

		public IErrorState ErrorState
		{
			get { throw new NotImplementedException(); }
		}

		public IEnumerable<IModelBase> AllSubmodels { get; }

		/// <summary>
		/// Virtual, and the base returns Name, which may carry the bracketed index set by
		/// SetStreamName.
		/// </summary>
		public virtual string StreamName
		{
			get { return Name; }
		}

		#endregion

		/// <summary>
		/// Reads the ParentCanvas object's doubles and returns null when that object is absent.
		/// </summary>
		public Dictionary<string, double> GetGraphicalDoubles()
		{
			var graphicObject = GetGraphicalObject("ParentCanvas");
			return graphicObject?.DoublesDictionary;
		}

		public ICanvasGraphicalObject FirstCanvasGraphicalObject()
		{
			return graphicalContainer.FirstCanvasGraphicalObject();
		}

		public ICanvasGraphicalObject GetGraphicalObject(string name)
		{
			return graphicalContainer.GetGraphicalObject(name);
		}

		public void LoadGraphicData()
		{
			throw new NotImplementedException();
		}

		public bool IsNameInUse(string name)
		{
			throw new NotImplementedException();
		}

		public Dictionary<string, string> GetGraphicalStrings()
		{
			var graphicObject = GetGraphicalObject("ParentCanvas");
			return graphicObject?.StringsDictionary;
		}

		/// <summary>
		/// Connectors have no model type, so no groups are returned.
		/// </summary>
		public ILmReadOnlySimObjectDictionary<IGroup> GetGroupsFromModelType()
		{
			return null;
		}

		public void LoadIcon()
		{
			throw new NotImplementedException();
		}

		public string GetSubmodelFullName()
		{
			return Name;
		}

		/// <summary>
		/// Always empty. GetAllModels and GetAllSubmodels both go through it, so they are empty as
		/// well.
		/// </summary>
		public IEnumerable<IModelBase> GetModels()
		{
			return Array.Empty<IModelBase>();
		}

		public IEnumerable<IModelBase> GetAllModels()
		{
			return GetModels();
		}

		public IEnumerable<IConditionInstance> GetConditions()
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// A connector's parameters are its From port's parameters, and the result is empty with no
		/// From port. Unlike the variable lookups below, only the From side needs to be set.
		/// </summary>
		public IEnumerable<IInternalParameterInstance> GetParameters()
		{
			if (FromPortModel == null)
				return Array.Empty<IInternalParameterInstance>();
			var fromPortKernel = (ModelKernel)FromPortModel;
			return fromPortKernel.GetParameters();
		}

		public IEnumerable<IModelBase> GetPorts()
		{
			return Array.Empty<IModelBase>();
		}

		/// <summary>
		/// Variables are served only when both ends are connected, and even then they come from the
		/// From port alone.
		/// </summary>
		public IEnumerable<IVariableInstance> GetVariables()
		{
			if (FromPortModel == null || ToPortModel == null)
				return Array.Empty<IVariableInstance>();
			var fromPortKernel = (ModelKernel)FromPortModel;
			return fromPortKernel.GetVariables();
		}

		/// <summary>
		/// Same rule as GetVariables: null unless both port models are set.
		/// </summary>
		public IVariableInstance GetFirstVariable(string name)
		{
			if (FromPortModel == null || ToPortModel == null)
				return null;
			var fromPortKernel = (ModelKernel)FromPortModel;
			return fromPortKernel.GetFirstVariable(name);
		}

		/// <summary>
		/// Same both-ends rule, forwarding to the From kernel's FirstOrDefault lookup.
		/// </summary>
		public IVariableInstance GetFirstOrDefaultVariable(string name)
		{
			if (FromPortModel == null || ToPortModel == null)
				return null;
			var fromPortKernel = (ModelKernel)FromPortModel;
			return fromPortKernel.GetFirstOrDefaultVariable(name);
		}

		public bool HaveSimObject(string name)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// When both ends exist, the kernel-level link between them is removed first and cached
		/// variable references are refreshed. The connector then always leaves the key dictionary.
		/// With only one end set, no port link is removed.
		/// </summary>
		public virtual void PreDelete(Simulation simulation)
		{
			//delete references to connectors
			if (FromPortModel != null && ToPortModel != null)
			{
				ModelKernel fromPort = (ModelKernel)FromPortModel;
				ModelKernel toPort = (ModelKernel) ToPortModel;
				ModelKernel.RemovePortConnectionInner(simulation, fromPort, toPort);

				//Delete variable references for connection on connectors
				if (!(this is IConnectionModel))
					UpdateVarReferencesOfConnectorVars(simulation, fromPort);
			}

			simulation.PrimaryKeyDictionary.RemoveItem(this);

			// The connection object is removed as well only when the owner sits directly under the
			// simulation.
			if (this.owner.Owner is ISimulation)
				simulation.PrimaryKeyDictionary.RemoveItem(connectionType);
		}

		/// <summary>
		/// Finds the variable-reference objects on the main flowsheet canvas that point at any of
		/// the From port's variables or parameters. It clears their cached referenced object id and
		/// bumps their revision, so they resolve again later.
		/// </summary>
		private static void UpdateVarReferencesOfConnectorVars(Simulation simulation, ModelKernel fromPort)
		{
			// The query is lazy and is re-evaluated on each call of the local function, once per
			// port variable and once per parameter.
			var varReferences =
				from a in simulation.MainFlowsheet.GraphicalObjects
				where a.ItemType == SimObject.ItemTypes.VariableReference
				select (IReference)a;

			void UpdateVarReferences(IEnumerable<IReference> varReferencesRef, long varParamObjectId)
			{
				var matchingReferences = varReferencesRef.Where(a => a.ReferencedObjectId.Equals(varParamObjectId));
				if (matchingReferences != null && matchingReferences.Any())
				{
					foreach (var varRef in matchingReferences)
					{
						varRef.ClearCachedReferenceObjectId();
						varRef.Revision++;
					}
				}
			}

			// Nothing to refresh when the canvas holds no variable references at all.
			if (!varReferences.Any())
				return;

			// Variables are read by index through Variables.A and parameters through Parameters,
			// each up to the kernel's own count.
			for (int i = 0; i < fromPort.VariableCount; i++)
				UpdateVarReferences(varReferences, fromPort.Variables.A[i].ObjectId);
			for (int i = 0; i < fromPort.ParameterCount; i++)
				UpdateVarReferences(varReferences, fromPort.Parameters[i].ObjectId);
		}

		public bool HaveSimObjects()
		{
			throw new NotImplementedException();
		}

		public bool IsAncestorOf(ISimObject value)
		{
			throw new NotImplementedException();
		}

		public bool HasItemTypeMismatch(string inputItemType)
		{
			throw new NotImplementedException();
		}

		public bool IsChildInSelfOrImmediateSubModels(string flattenName)
		{
			throw new NotImplementedException();
		}

		public bool IsContainer()
		{
			return false;
		}

		public void PreDelete()
		{
			throw new NotImplementedException();
		}

		public void ProcessRename(ISimObject originator)
		{
			throw new NotImplementedException();
		}

		public bool RemoveReference(string referenceName)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Every incoming entry lands on ParentCanvas, whatever the middle part of its key says.
		/// Nothing is applied when ParentCanvas is missing.
		/// </summary>
		public void SetGraphicalPositionSize(Dictionary<string, double> doubleProperties)
		{
			var positions = new Dictionary<string, double>();
			ParseEndPositions(positions, doubleProperties);
			if (GraphicalObjectsDictionary.TryGetValue("ParentCanvas", out var obj))
			{
				obj.UpdateDoubles(positions);
				obj.Revision++;
			}
		}

		/// <summary>
		/// Keeps only the third colon-separated part of each key; for example,
		/// A:B:StartPointPositionX becomes StartPointPositionX. A key with fewer than three parts
		/// throws IndexOutOfRangeException, later entries with the same third part overwrite
		/// earlier ones, and null input leaves positions empty.
		/// </summary>
		private static void ParseEndPositions(IDictionary<string, double> positions, IDictionary<string, double> msgDoubles)
		{
			if (msgDoubles != null)
			{
				foreach (var doubleProps in msgDoubles)
				{
					var typeName = doubleProps.Key.Split(':')[2];
					positions[typeName] = doubleProps.Value;
				}
			}
		}

		/// <summary>
		/// Keys without a colon are ignored. A colon key is split into a prefix, a graphical object
		/// name and a property name, and only the GD prefix is applied. For example, GD:Label:Color
		/// with value Red sets Color to Red on the object Label, adding that object first if it is
		/// missing. A colon key with fewer than three parts throws.
		/// </summary>
		public void SetGraphicalStyleColorLabel(Dictionary<string, string> stringProperties)
		{
			if (stringProperties != null)
			{
				foreach (var key in stringProperties.Keys)
				{
					string value = stringProperties[key];
				 	if (key.Contains(':'))
					{
						var keys = key.Split(':');
						var pKey = keys[0];
						var gKey = keys[1];
						var pName = keys[2];

						if (pKey == "GD")
						{
							var graphicalObject = GetGraphicalObject(gKey) ?? AddGraphicalObject(gKey);
							
							// Each property is sent in its own one-entry dictionary, so there is
							// one UpdateStrings call per key.
							var stringProps = new Dictionary<string, string>();
							stringProps[pName] = value;
							graphicalObject.UpdateStrings(stringProps);
						}
					}
				}
			}
		}

		public void SetNeedsSolveAnalyze(bool solveRequired, bool analyzeRequired, bool validateFlowsheetEquationsRequired)
		{
			throw new NotImplementedException();
		}

		public bool SourceRevisionOutOfDate(ISimObject simObject)
		{
			throw new NotImplementedException();
		}

		public bool StopIntegrating()
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// A connection model with a referenced model instance delegates the lookup to that
		/// instance. Otherwise the lookup goes to the From port kernel through GetModelKernel,
		/// which requires FromPortModel to be set.
		/// </summary>
		public bool TryGetChildByName(string childName, out ISimObject child)
		{
			var connection = InterpolateToConnectionModel();
			if (connection != null && connection.ReferencedModelInstance != null)
			{
				return connection.ReferencedModelInstance.TryGetChildByName(childName, out child);
			}
			
			return GetModelKernel().TryGetChildByName(childName, out child);
		}

		public bool TryGetChildBySubmodelName(string childName, out ISimObject child)
		{
			return TryGetChildByName(childName, out child);
		}

		public bool TryGetChildrenByName(string childName, out List<ISimObject> children)
		{
			throw new NotImplementedException();
		}

		public string UniqueName(string root)
		{
			throw new NotImplementedException();
		}

		public bool RemoveGraphicalObject(string name)
		{
			throw new NotImplementedException();
		}

		public ICanvasGraphicalObject AddGraphicalObject(IGraphicalContainer owner, string name)
		{
			throw new NotImplementedException();
		}

		public ICanvasGraphicalObject AddGraphicalObject(string name)
		{
			throw new NotImplementedException();
		}

		public string GetName(ISimObject optionalOwner)
		{
			return Name;
		}

		public string GetElementName(short index)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Connect the port using a back door. This should only be used in special cases such as generating BFDs where the components don't have ports
		/// </summary>
		/// <returns></returns>
		public virtual bool Connect(bool isBulkConnectInProgress = false, bool isForExpandingInternalPort = false)
		{
			// Create a connection manually from flowsheet items only
			var fromModelKernel = (ModelKernel)owner;
			return fromModelKernel.ProcessPortConnection(connectionType,
				((Flowsheet)fromModelKernel.container).Simulation, null, this, null, -1, true, null) > 0;
		}

		/// <summary>
		/// Returns this as IConnectionModel only when it implements that interface and has a
		/// referenced model instance; otherwise it returns null. Callers therefore need a single
		/// null check instead of two.
		/// </summary>
		public IConnectionModel InterpolateToConnectionModel()
		{
			var connection = this as IConnectionModel;

			if (connection?.ReferencedModelInstance != null)
			{
				return connection;
			}

			return null;
		}

		/// <summary>
		/// Named variant of GetGraphicalDoubles. It returns null when no graphical object has that
		/// name.
		/// </summary>
		public Dictionary<string, double> GetGraphicalDoubles(string graphicObjectName)
		{
			return GetGraphicalObject(graphicObjectName)?.DoublesDictionary;
		}

		/// <summary>
		/// Named variant of GetGraphicalStrings, also null for an unknown name.
		/// </summary>
		public Dictionary<string, string> GetGraphicalStrings(string graphicObjectName)
		{
			return GetGraphicalObject(graphicObjectName)?.StringsDictionary;
		}

		public IModelInstance AddModelInstance(string name, LmModelBase source)
		{
			throw new NotImplementedException();
		}

		public string GetCurrentIconNameFromConditions()
		{
			throw new NotImplementedException();
		}

		public string GetDynamicConnectionErrorForTooltip()
		{
			throw new NotImplementedException();
		}

		public string GetModelTypeDeletedTooltip()
		{
			throw new NotImplementedException();
		}

		public string GetFluidTypeMissingTooltip()
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Gets the custom messages (both error and warning) for this model and its submodels within the stuff that has been specified to come from this rule.
		/// </summary>
		/// <param name="custErrorStringBuilder">A builder to collect all the custom errors</param>
		/// <param name="custWarningStringBuilder">A builder to collect all the custom warnings</param>
		public void GetRollupOfCustomMessages(ref PooledStringBuilder custErrorStringBuilder, ref PooledStringBuilder custWarningStringBuilder)
		{
			// no-op
		}

		public string GetModelNotSolvedToolTip(string errorLevel, ISimulationInternal simulation)
		{
			throw new NotImplementedException();
		}

		public void RenameDefaultInTypeParameters(string oldSimName, string newSimName)
		{
			throw new NotImplementedException();
		}

		public IEnumerable<SimCentral.Server.SimulationBuilding.Engineering.Trends.Trend> GetTrends()
		{
			throw new NotImplementedException();
		}

		public IEnumerable<SimCentral.Server.SimulationBuilding.Engineering.Trends.Profile> GetProfiles()
		{
			throw new NotImplementedException();
		}

		public void AddMissingFluidType(string fluidTypeName)
		{
			throw new NotImplementedException();
		}

		public void RemoveMissingFluidType(string fluidTypeName)
		{
			throw new NotImplementedException();
		}

		public void UpdateDeleteModelType(ISimulation sim)
		{
			throw new NotImplementedException();
		}

		public bool HasCustomErrorMessage
		{
			// These four properties throw InvalidOperationException instead of answering false or
			// empty, so callers must not query custom messages on a connector.
			get { throw new InvalidOperationException("connectors do not support custom messages"); }
		}

		public string CustomErrorMessage
		{
			get { throw new InvalidOperationException("connectors do not support custom messages"); }
		}

		public bool HasCustomWarningMessage
		{
			get { throw new InvalidOperationException("connectors do not support custom messages"); }
		}

		public string CustomWarningMessage
		{
			get { throw new InvalidOperationException("connectors do not support custom messages"); }
		}

		public void AddChild(ISimObject simObject)
		{
			throw new NotImplementedException();
		}

		public void RemoveChild(ISimObject child)
		{
			throw new NotImplementedException();
		}

		public IEquation AddEquation(string name, string formula)
		{
			throw new NotImplementedException();
		}

		public IVariableInstance AddVariable(string name, string varType)
		{
			throw new NotImplementedException();
		}

		public bool IgnoreFirstSave { set; get; }
		
		public void UpdateSuppressedPropagationModelType(NameKey newSuppressedPropagationModelType)
		{
			throw new NotImplementedException();
		}

		public void CompileExternals()
		{
			throw new NotImplementedException();
		}

		public void UpdateInstanceWhenFluidComponentsChange()
		{
			throw new NotImplementedException();
		}

		public void ClearSuppressedPropagationFluidType()
		{
			throw new NotImplementedException();
		}

		public void UpdateSuppressedPropagationFluidType(NameKey newSuppressedPropagationFluidType)
		{
			throw new NotImplementedException();
		}

		public void ClearSuppressedPropagationCurveType()
		{
			throw new NotImplementedException();
		}

		public bool UpdateSuppressedPropagationCurveType(NameKey newSuppressedPropagationCurveType)
		{
			throw new NotImplementedException();
		}

		public void ClearSuppressedPropagationModelType()
		{
			throw new NotImplementedException();
		}

		public void AddVariableReferences(WorkInProgress work)
		{
			throw new NotImplementedException();
		}

		public IList<VariableReference> VariableReferences { get; }
		
		public IEnumerable<ModelBase> ImmediateSubmodels { get; }

		public IReadOnlySimObjectDictionary<ModelBase> ModelInstanceDictionary { get; }

		public IReadOnlySimObjectDictionary<PortConnector> ModelConnectorDictionary { get; }

		/// <summary>
		/// Null rather than an empty sequence, so callers must check before enumerating.
		/// </summary>
		public IEnumerable<IModelBase> AllArrayElements => null;

		#region WU7DMTEventQueries

		#region WU7DMTModelInstanceReport
		public string ModelInstanceReport(string header = "Nothing", bool showModelTooltip = false, bool showVariableValues = true,
			ISimulationInternal simulation = null)
		{
			throw new NotImplementedException();
		}

		public string ModelInstanceReportWithOptions(ISimulationInternal simulation, IModelInstanceReportStructureOptions options,
			string header = "Nothing")
		{
			throw new NotImplementedException();
		}
		#endregion
		#endregion



		/// <summary>
		/// Disconnects the 'From' or 'To' port from this connector
		/// </summary>
		/// <param name="sim"></param>
		/// <param name="portName">FromPort or ToPort</param>
		/// <param name="portValue">FromPort or ToPort</param>
		public virtual void Disconnect(Simulation sim, string portName, string portValue)
		{
			ModelKernel port1;
			ModelKernel otherPort;
			var fromPort = (ModelKernel)FromPortModel;
			var toPort = (ModelKernel)ToPortModel;

			// Runs before either side is cleared, so the removal receives both current kernels,
			// either of which may be null.
			RemovePortConnectionInner(sim, fromPort, toPort);

			if (String.Equals(portName, FromPortKey, StringComparison.OrdinalIgnoreCase))
			{
				port1 = fromPort;
				connectionType.SetConnectionFrom(null, false);
				FromPortModel = null;
				otherPort = toPort;
			}
			else
			{
				port1 = toPort;
				connectionType.SetConnectionTo(null, false);
				ToPortModel = null;
				otherPort = fromPort;
			}

			if (port1 != null && (portValue == EmptyToPath || portValue == EmptyFromPath))
			{
				// Passes the side that stays connected and this connector along with the port
				// being detached.
				port1.DisconnectPortGraphic(sim, true, otherPort, this); 
				Revision++;
			}
		}

		/// <summary>
		/// Virtual hook that lets subclasses change how Disconnect removes the link. PreDelete
		/// calls the static ModelKernel method directly and does not go through this hook.
		/// </summary>
		protected virtual void RemovePortConnectionInner(Simulation sim, ModelKernel fromPortModel, ModelKernel toPortModel)
		{
			ModelKernel.RemovePortConnectionInner(sim, fromPortModel, toPortModel);
		}

		/// <summary>
		/// Wrapper for GetModels for lean port iterator
		/// </summary>
		/// <returns>IEnumerable of all submodels</returns>
		public IEnumerable<IModelBase> GetAllSubmodels()
		{
			return this.GetModels();
		}

		/// <summary>
		/// Connectors hold no submodels, so lookup by flattened name and creation of extended
		/// submodels are refused with NotSupportedException.
		/// </summary>
		public IModelBase FindModelKernel(string flattenName)
		{
			throw new NotSupportedException();
		}

		public IModelBase InstantiateExtendedSubModel(ISimulationInternal simulation, IModelType modelType, string instanceName = null)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Copies the start end of a deleted connector's line onto this one: StartPoint, plus the
		/// start X, start Y and source port length doubles, each only if present in the old
		/// dictionary. Both connectors need a ParentCanvas object, and connectorDeleted must be a
		/// Connector.
		/// </summary>
		public void RestorePortStartPointFromOtherConnector(IPortConnector connectorDeleted)
		{
			var graphicalObject = GetGraphicalObject("ParentCanvas");
			var oldGraphicalObject = ((Connector)connectorDeleted).GetGraphicalObject("ParentCanvas");
			
			graphicalObject.StartPoint = oldGraphicalObject.StartPoint;
			SafeCopyDictionaryValue(graphicalObject.DoublesDictionary, oldGraphicalObject.DoublesDictionary, "StartPointPositionX");
			SafeCopyDictionaryValue(graphicalObject.DoublesDictionary, oldGraphicalObject.DoublesDictionary, "StartPointPositionY");
			SafeCopyDictionaryValue(graphicalObject.DoublesDictionary, oldGraphicalObject.DoublesDictionary, "SourcePortLength");
			graphicalObject.Revision++;
			Revision++;
		}

		/// <summary>
		/// Mirror of the start-point restore for the other end: EndPoint, plus the end X, end Y and
		/// target port length doubles.
		/// </summary>
		public void RestorePortEndPointFromOtherConnector(IPortConnector connectorDeleted)
		{
			var graphicalObject = GetGraphicalObject("ParentCanvas");
			var oldGraphicalObject = ((Connector)connectorDeleted).GetGraphicalObject("ParentCanvas");

			graphicalObject.EndPoint = oldGraphicalObject.EndPoint;
			SafeCopyDictionaryValue(graphicalObject.DoublesDictionary, oldGraphicalObject.DoublesDictionary, "EndPointPositionX");
			SafeCopyDictionaryValue(graphicalObject.DoublesDictionary, oldGraphicalObject.DoublesDictionary, "EndPointPositionY");
			SafeCopyDictionaryValue(graphicalObject.DoublesDictionary, oldGraphicalObject.DoublesDictionary, "TargetPortLength");
			graphicalObject.Revision++;
			Revision++;
		}
		
		/// <summary>
		/// A missing key leaves the target untouched rather than writing a default.
		/// </summary>
		private static void SafeCopyDictionaryValue(IDictionary<string, double> target, IDictionary<string, double> source, string key)
		{
			if (source.TryGetValue(key, out var value))
			{
				target[key] = value;
			}
		}

	    /// <summary>
	    /// Explicit interface form that casts the source to LmModelBase before forwarding.
	    /// </summary>
	    IModelInstance IModelInstance.AddModelInstance(string name, ILmModelBase source) => this.AddModelInstance(name, (LmModelBase)source);
	}
}
