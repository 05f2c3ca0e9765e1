/*
 * Handles renaming a flowsheet's children, looks up children and variables by name, and writes
 * submodels and connectors into XML. Most members pass straight through to the underlying Model,
 * and some lookups fall back to graphicalContainerObjects when the model has no match. Renaming a
 * flowsheet variable or parameter runs a fixed chain: validation, a rename in the source model
 * type, connection cleanup, renames in references, trends and profiles, an equation refresh,
 * optimization set updates, and finally analyze and solve. The private snapshot helpers build name
 * maps from converted models' connectors before a snapshot is reverted.
 */
using Ixvoto.Utilities;
using Ixvoto.Utilities.DependencyContainer;
using JetBrains.Annotations;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Engineering.Trends;
using SimCentral.Server.SimulationBuilding.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace NewCode
{
	public partial class Flowsheet : IInternalFlowsheet, IIntModelBase, IModelBase, IModelInstance, ISimObject, IDataExtension, IGraphicalContainer, IFlowsheet, ISystemObjectsContainer, IFlowSheetCopyPaste, IErrorState, IModelKernelProvider
	{
		/// <summary>
		/// Finds the first graphical object whose name matches currentName ignoring case, and does
		/// nothing if there is none. Validation runs before the name is changed.
		/// </summary>
		public void RenameGraphicalObject(string currentName, string newName)
		{
			ICanvasGraphicalObject canvasGraphicalObject = this.Model.GraphicalObjects.FirstOrDefault((ICanvasGraphicalObject go) => go.Name.Equals(currentName, StringComparison.OrdinalIgnoreCase));
			if (canvasGraphicalObject != null)
			{
				this.ValidateFlowsheetChildrenOnRename(currentName, newName, canvasGraphicalObject);
				canvasGraphicalObject.Name = newName;
				// The dictionary entry is moved from the old key to the new key so that lookups by
				// the new name find the same object. Assigning at newName overwrites any entry
				// already stored under that key.
				ICanvasGraphicalObject canvasGraphicalObject2 = this.Model.GraphicalObjectsDictionary[currentName];
				this.Model.GraphicalObjectsDictionary.Remove(currentName);
				this.Model.GraphicalObjectsDictionary[newName] = canvasGraphicalObject2;
			}
		}

		/// <summary>
		/// Passes this flowsheet to the model as the context for checking the new name against its
		/// siblings.
		/// </summary>
		private void ValidateFlowsheetChildrenOnRename(string currentName, string newName, ISimObject simObject)
		{
			this.Model.ValidateChildrenOnRename(currentName, newName, simObject, this);
		}

		/// <summary>
		/// Updates the graphical object of the given type on a connector. When no connector is
		/// passed in, one is searched for by name among GetConnectors, using ordinal,
		/// case-sensitive matching.
		/// </summary>
		public void SetPortConnectorPositions(string portConnectionName, string graphicalObjectType, Dictionary<string, double> positions, string fromReference, string toReference, Dictionary<string, string> strings = null, IModelBase connector = null)
		{
			if (connector == null)
			{
				connector = this.GetConnectors().FirstOrDefault(delegate(IModelBase d)
				{
					ConnectorModel connectorModel = d as ConnectorModel;
					// A ConnectorModel matches on its own name or on its referenced instance's
					// name. A ConnectorModel that matches neither falls through to the Connector
					// test, which it passes only if it is also a Connector with that name.
					if (connectorModel == null || (!(connectorModel.Name == portConnectionName) && !(connectorModel.ReferencedModelInstance.Name == portConnectionName)))
					{
						Connector connector2 = d as Connector;
						return connector2 != null && connector2.Name == portConnectionName;
					}
					return true;
				});
			}
			ICanvasGraphicalObject canvasGraphicalObject;
			// Without a connector, or without an entry keyed by graphicalObjectType, nothing is
			// changed and no revision is bumped.
			if (connector != null && ((IGraphicalContainer)connector).GraphicalObjectsDictionary.TryGetValue(graphicalObjectType, out canvasGraphicalObject))
			{
				canvasGraphicalObject.UpdateDoubles(positions);
				// A null or empty reference leaves the stored FromReference or ToReference value
				// as it is.
				if (!string.IsNullOrEmpty(fromReference))
				{
					canvasGraphicalObject.SetSValue("FromReference", fromReference);
				}
				if (!string.IsNullOrEmpty(toReference))
				{
					canvasGraphicalObject.SetSValue("ToReference", toReference);
				}
				if (strings != null)
				{
					canvasGraphicalObject.UpdateStrings(strings);
				}
				// Both the graphical object and its connector get a new revision, so each change
				// is visible at either level.
				canvasGraphicalObject.Revision++;
				connector.Revision++;
			}
		}

		/// <summary>
		/// Searches the model first, then graphicalContainerObjects by name ignoring case. The
		/// result is true only if one of the two finds a child.
		/// </summary>
		public bool TryGetChildByName(string childName, out ISimObject child)
		{
			bool flag = this.Model.TryGetChildByName(childName, out child);
			if (!flag)
			{
				child = this.graphicalContainerObjects.FirstOrDefault(item => item.Name.Equals(childName, StringComparison.OrdinalIgnoreCase));
				flag = (child != null);
			}
			return flag;
		}

		/// <summary>
		/// Unlike TryGetChildByName, this searches only the model and never the graphical container
		/// objects.
		/// </summary>
		public bool TryGetChildBySubmodelName(string childName, out ISimObject child)
		{
			return this.Model.TryGetChildByName(childName, out child);
		}

		public string GetUniqueNameFromExistingName(string oldName)
		{
			string text = oldName;
			// Trailing digits are stripped so that a name like "Pump12" becomes the root "Pump"
			// before a fresh suffix is chosen. A name made only of digits shrinks to empty, and
			// an empty root is then passed on; an empty oldName is passed on the same way.
			while (text.Length > 0 && char.IsDigit(text, text.Length - 1))
			{
				text = text.Remove(text.Length - 1, 1);
			}
			return this.UniqueName(text);
		}

		/// <summary>
		/// The set built by CreateAllValidNameHashset and a start value of 0 are passed to the
		/// model, which produces the final name from root.
		/// </summary>
		public string UniqueName(string root)
		{
			HashSet<string> invalidNamesAndKeywords = this.CreateAllValidNameHashset();
			return this.Model.UniqueName(invalidNamesAndKeywords, root, 0);
		}

		/// <summary>
		/// The outer loop is over handlers, so each handler is told about every model before the
		/// next handler runs.
		/// </summary>
		public void UpdateOnSimRename()
		{
			foreach (IModelEventHandler modelEventHandler in ModelHelpers.ModelEventHandlers)
			{
				foreach (IModelBase modelInstance in this.GetModels())
				{
					modelEventHandler.OnSimRenamed((IModelInstance)modelInstance, this);
				}
			}
		}

		/// <summary>
		/// Does nothing while dynamics are running. Otherwise each model validates its own messages
		/// in parallel, in no set order, and each item must be a ModelKernel for the cast to
		/// succeed.
		/// </summary>
		public void ValidateCustomMessages()
		{
			if (this.Simulation.IsDynamicsRunning)
			{
				return;
			}
			Parallel.ForEach<IModelBase>(this.GetAllModels(), delegate(IModelBase modelInstance)
			{
				((ModelKernel)modelInstance).ValidateCustomMessages();
			});
		}

		public void AssembleConnectionModelVariables(XNamespace ns, XElement pElement)
		{
			this.Model.AssembleConnectionModelVariables(ns, pElement);
		}

		public void AssembleVariables(XNamespace ns, XElement pElement)
		{
			this.Model.AssembleVariables(ns, pElement);
		}

		public IEnumerable<IConditionInstance> GetConditions()
		{
			return this.Model.GetConditions();
		}

		public IEnumerable<IInternalParameterInstance> GetParameters()
		{
			return this.Model.GetParameters();
		}

		/// <summary>
		/// The sequence is produced lazily: nothing is instantiated until it is enumerated, and
		/// then one wrapper is created per index.
		/// </summary>
		public IEnumerable<IVariableInstance> GetVariables()
		{
			// An empty model yields an empty sequence here, and GetFirstOrDefaultVariable
			// returns null in the same case.
			if (this.Model.VariableCount <= 0)
			{
				yield break;
			}
			for (int i = 0; i < this.VariableCount; i++)
			{
				yield return this.InstantiateIndexVariable(i);
			}
			yield break;
		}

		/// <summary>
		/// Throws InvalidOperationException, with no message, when no variable has that name.
		/// </summary>
		public IVariableInstance GetFirstVariable(string name)
		{
			IVariableInstance firstOrDefaultVariable = this.GetFirstOrDefaultVariable(name);
			if (firstOrDefaultVariable == null)
			{
				throw new InvalidOperationException();
			}
			return firstOrDefaultVariable;
		}

		/// <summary>
		/// Scans the model's variable array in index order, comparing names without regard to case.
		/// The first match wins.
		/// </summary>
		public IVariableInstance GetFirstOrDefaultVariable(string name)
		{
			if (this.Model.VariableCount <= 0)
			{
				return null;
			}
			for (int i = 0; i < this.VariableCount; i++)
			{
				// The array element is read in place through a ref local rather than copied out.
				ref Variable variable = ref this.Model.Variables.A[i];
				if (name.Equals(variable.Name, StringComparison.OrdinalIgnoreCase))
				{
					// System variables are wrapped as SystemVariable and all others as
					// VariableWrapper. Both wrappers refer to the variable by its index in Model.
					if (!this.IsSystemVariable(variable.ObjectId))
					{
						return new VariableWrapper(this.Model, variable.Index);
					}
					return new SystemVariable(this.Model, variable.Index, true);
				}
			}
			return null;
		}

		public IEnumerable<IEquation> GetEquations()
		{
			return this.Model.GetEquations();
		}

		public IEnumerable<IModelBase> GetPorts()
		{
			return this.Model.GetPorts();
		}

		public IEnumerable<IModelBase> GetConnectors()
		{
			return this.Model.GetConnectors();
		}

		/// <summary>
		/// Nothing is written when the model has no submodels. Otherwise one Model element is added
		/// for each non-hidden kernel in every submodel's array, collected under a single Models
		/// element.
		/// </summary>
		public void AssembleSubmodels(XNamespace ns, XElement element)
		{
			if (this.Model.SubmodelCount <= 0)
			{
				return;
			}
			XElement xelement = new XElement(ns + "Models");
			for (int i = 0; i < this.Model.SubmodelCount; i++)
			{
				foreach (ModelKernel modelKernel in this.Model.Models[i].Arr.Element)
				{
					if (!modelKernel.IsHiddenModel)
					{
						// A kernel with a type primary key passes its source type as LmModelBase,
						// which is null if the source is of another type, and AddPrefix is applied
						// after the element is added. Kernels without a key are written with no
						// library type.
						if (modelKernel.ModelTypePrimaryKey != null)
						{
							SimCentral.Server.LibraryManagement.Engineering.Models.LmModelBase lmModelBase = modelKernel.SourceModelType as SimCentral.Server.LibraryManagement.Engineering.Models.LmModelBase;
							object xelement2 = ModelImportExportMethods.AssembleModelXmlMsg<ModelKernel>(modelKernel, ns, "Model", lmModelBase, (ISimulationInternal)this.TopObject, "");
							xelement.Add(xelement2);
							ModelImportExportMethods.AddPrefix(ns, false, xelement2, lmModelBase);
						}
						else
						{
							object xelement3 = ModelImportExportMethods.AssembleModelXmlMsg<ModelKernel>(modelKernel, ns, "Model", null, (ISimulationInternal)this.TopObject, "");
							xelement.Add(xelement3);
						}
					}
				}
			}
			ModelImportExportMethods.AddXmlElements(element, xelement);
		}

		/// <summary>
		/// Nothing is written without connectors. Otherwise every connector becomes one child of a
		/// Connections element appended to the parent.
		/// </summary>
		public void AssembleConnectors(XNamespace ns, XElement element)
		{
			if (this.Model.ConnectorCount <= 0)
			{
				return;
			}
			XElement xelement = new XElement(ns + "Connections");
			foreach (Connector model in this.Model.Connectors)
			{
				XElement content = ModelConnectorImportExportMethods.AssembleConnectorXmlMsg(model, ns, this.Simulation);
				xelement.Add(content);
			}
			ModelImportExportMethods.AddXmlElements(element, xelement);
		}

		/// <summary>
		/// Always reports false for this flowsheet.
		/// </summary>
		public bool IsContainer()
		{
			return false;
		}

		public ICanvasGraphicalObject GetGraphicalObject(string name)
		{
			return this.graphicalContainer.GetGraphicalObject(name);
		}

		/// <summary>
		/// The setter casts to GraphicalContainer, so a value of any other IGraphicalContainer type
		/// throws InvalidCastException.
		/// </summary>
		public IGraphicalContainer GraphicalContainer
		{
			get
			{
				return this.graphicalContainer;
			}
			set
			{
				this.graphicalContainer = (GraphicalContainer)value;
			}
		}

		public int NumberOfOverSpecifications { get; set; }

		public int NumberOfUnderSpecifications { get; set; }

		public int DegreesOfFreedom { get; set; }

		public int DisplayDegreesOfFreedom { get; set; }

		public bool HasUnexpectedExceptionError { get; set; }

		/// <summary>
		/// Adds up the counts of every submodel. For example, submodels with 2, 0 and 1 missing
		/// give 3.
		/// </summary>
		public int MissingFluidTypesCount
		{
			get
			{
				return this.Model.Models.Sum((Submodel m) => m.MissingFluidTypesCount);
			}
		}

		/// <summary>
		/// Returns the first tooltip that is not null. An empty string counts as found here, unlike
		/// GetFluidTypeMissingTooltip, which skips empty ones.
		/// </summary>
		public string MissingCurveTypeTooltip
		{
			get
			{
				using (List<Submodel>.Enumerator enumerator = this.Model.Models.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						string missingCurveTypeTooltip = enumerator.Current.MissingCurveTypeTooltip;
						if (missingCurveTypeTooltip != null)
						{
							return missingCurveTypeTooltip;
						}
					}
				}
				return string.Empty;
			}
		}

		public bool HasFluidTypeMissing
		{
			get
			{
				return this.Model.Models.Exists((Submodel m) => m.HasFluidTypeMissing);
			}
		}

		public bool HasCurveTypeMissing
		{
			get
			{
				return this.Model.Models.Any((Submodel m) => m.HasCurveTypeMissing);
			}
		}

		public Simulation Simulation { get; private set; }

		/// <summary>
		/// Checks graphical container objects ignoring case first, then asks the model.
		/// </summary>
		public bool HaveSimObject(string name)
		{
			return this.graphicalContainerObjects.Any(m => m.Name.Equals(name, StringComparison.OrdinalIgnoreCase)) || this.Model.HaveSimObject(name);
		}

		/// <summary>
		/// The owner argument is ignored, and the flowsheet name is always returned.
		/// </summary>
		public string GetName(ISimObject optionalOwner)
		{
			return this.Name;
		}

		public string GetElementName(short index)
		{
			return this.Name;
		}

		/// <summary>
		/// Walks every entry in the simulation's PrimaryKeyVariableDictionary. Each entry gives an
		/// owning kernel and an index, and the variable at that position is updated in place by
		/// ref.
		/// </summary>
		public void UpdateMode(SimulationMode mode, IList<IVariableInstance> variables)
		{
			foreach (KeyValuePair<long, ValueTuple<ISimObject, int>> keyValuePair in this.Simulation.PrimaryKeyVariableDictionary)
			{
				ref Variable variable = ref ((ModelKernel)keyValuePair.Value.Item1).Variables.A[keyValuePair.Value.Item2];
				variable.UpdateMode(mode);
				variable.UpdateSolvedStatus();
			}
			// Switching to Process mode also resets simulation time to 0.0.
			if (mode == SimulationMode.Process)
			{
				this.Simulation.Time.UpdateValue(0.0, false, mode, null, false);
			}
		}

		/// <summary>
		/// Always returns null.
		/// </summary>
		public string GetCurrentIconNameFromConditions()
		{
			string result = null;
			return result;
		}

		/// <summary>
		/// Returns the first tooltip that is neither null nor empty, or an empty string when no
		/// submodel has one.
		/// </summary>
		public string GetFluidTypeMissingTooltip()
		{
			using (List<Submodel>.Enumerator enumerator = this.Model.Models.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					string fluidTypeMissingTooltip = enumerator.Current.GetFluidTypeMissingTooltip();
					if (!string.IsNullOrEmpty(fluidTypeMissingTooltip))
					{
						return fluidTypeMissingTooltip;
					}
				}
			}
			return string.Empty;
		}

		public void GetRollupOfCustomMessages(ref PooledStringBuilder custErrorStringBuilder, ref PooledStringBuilder custWarningStringBuilder)
		{
			this.Model.GetRollupOfCustomMessages(ref custErrorStringBuilder, ref custWarningStringBuilder);
		}

		public void RenameDefaultInTypeParameters(string oldSimName, string newSimName)
		{
			this.Model.RenameDefaultInTypeParameters(oldSimName, newSimName);
		}

		/// <summary>
		/// Always empty.
		/// </summary>
		public IEnumerable<Trend> GetTrends()
		{
			return Array.Empty<Trend>();
		}

		public IEnumerable<Profile> GetProfiles()
		{
			return Array.Empty<Profile>();
		}

		public bool HasCustomErrorMessage
		{
			get
			{
				return this.Model.HasCustomErrorMessage;
			}
		}

		public string CustomErrorMessage
		{
			get
			{
				return this.Model.CustomErrorMessage;
			}
		}

		public bool HasCustomWarningMessage
		{
			get
			{
				return this.Model.HasCustomWarningMessage;
			}
		}

		public string CustomWarningMessage
		{
			get
			{
				return this.Model.CustomWarningMessage;
			}
		}

		/// <summary>
		/// The flowsheet counts as a single element, its Model.
		/// </summary>
		public IEnumerable<IModelBase> AllArrayElements
		{
			get
			{
				return new IModelBase[]
				{
					this.Model
				};
			}
		}

		public IEquation AddEquation(string name, string formula)
		{
			return this.AddFlowsheetEquation(name, formula, null);
		}

		/// <summary>
		/// Renames the old name in every graphical object that is an IVariableReference, in every
		/// trend's time series and in every profile's variable items.
		/// </summary>
		private void RenameReferencesWhenFlowsheetVarParamIsRenamed(string existingName, string newName)
		{
			foreach (IVariableReference variableReference in from m in this.GraphicalObjectsDictionary.Values
			where m is IVariableReference
			select m)
			{
				variableReference.Rename(existingName, newName, false);
			}
			foreach (Trend trend in this.Trends)
			{
				trend.RenameTimeSeries(existingName, newName, false);
			}
			foreach (Profile profile in this.Profiles)
			{
				profile.RenameVariableItemsWhenVariableIsRenamed(existingName, newName);
			}
		}

		/// <summary>
		/// The old name is captured first, because the later connection, reference and optimization
		/// set updates still need it after the declaration has been renamed.
		/// </summary>
		public void RenameFlowsheetVarParam(ISimObject variableOrParameter, string newName)
		{
			string name = variableOrParameter.Name;
			this.ValidateFlowsheetChildrenOnRename(variableOrParameter.Name, newName, variableOrParameter);
			// Variables are renamed through their declaration and parameters through their library
			// parameter type. Both are renamed in the source model type, then their revision is
			// raised and their connections are updated through the removal paths.
			if (variableOrParameter.ItemType.Equals(SimCentral.Server.Shared.SimObject.ItemTypes.Variable))
			{
				IVariableInstance variableInstance = (IVariableInstance)variableOrParameter;
				SimCentral.Server.LibraryManagement.Interfaces.IVariable declaration = variableInstance.Declaration;
				this.Model.SourceModelType.RenameChild(declaration, newName);
				variableInstance.UpdateRevision();
				this.RemoveUpLevelVariableConnection(variableOrParameter, name);
			}
			else if (variableOrParameter.ItemType.Equals(SimCentral.Server.Shared.SimObject.ItemTypes.Parameter))
			{
				SimCentral.Server.LibraryManagement.Interfaces.IParameter lmParameterType = ((IParameterInstance)variableOrParameter).LmParameterType;
				this.Model.SourceModelType.RenameChild(lmParameterType, newName);
				variableOrParameter.Revision++;
				this.RemoveUpLevelParameterConnection(variableOrParameter, name);
			}
			this.RenameReferencesWhenFlowsheetVarParamIsRenamed(name, newName);
			this.Model.CheckEquationsWithMissingVariablesOrParameters(newName);
			this.UpdateVariableOrParameterReferencedByEquations(variableOrParameter);
			// Anything that is not a Variable is treated as a parameter here, and the cast to
			// IParameterInstance requires it to be one.
			if (variableOrParameter.ItemType.Equals(SimCentral.Server.Shared.SimObject.ItemTypes.Variable))
			{
				this.Model.UpdateTopLevelVariableConnectionsForMatchingVar(this.Simulation, variableOrParameter, true);
			}
			else
			{
				IParameterInstance parameterInstance = (IParameterInstance)variableOrParameter;
				// A pending top-level parameter is dropped from pending processing only when
				// CheckParameterConnections finds zero connections.
				if (this.IsTopLevelParameterPendingProcessing(parameterInstance) && this.CheckParameterConnections(this.Simulation, parameterInstance.LmParameterType) == 0)
				{
					this.RemoveFromTopLevelParameterPendingProcessing(parameterInstance.Name);
				}
			}
			this.Simulation.OptimizationSetManager.UpdateOptimizationSetsOnModelRename(name, newName);
			// Analyze and solve run last, after every name and connection update, so the solve
			// sees the renamed objects.
			this.Simulation.SetNeedsSolveAnalyzeForTopObject(true, true, true);
			this.Simulation.AnalyzeAndSolve(null, false, this);
		}

		/// <summary>
		/// Casts to VariableWrapper and passes the underlying variable by ref, so the connection
		/// update works on the stored variable rather than a copy.
		/// </summary>
		private void RemoveUpLevelVariableConnection(ISimObject variableOrParameter, string oldName)
		{
			ref Variable variableRef = ref ((VariableWrapper)variableOrParameter).VariableRef;
			ModelKernel.UpdateConnectionsOnRemovalOfVariable(this.Simulation, ref variableRef, this.Model);
		}

		private void RemoveUpLevelParameterConnection(ISimObject variableOrParameter, string oldName)
		{
			ModelKernel.UpdateConnectionsOnRemovalOfParameter(this.Simulation, (AbstractParameter)variableOrParameter, this.Model);
		}

		/// <summary>
		/// Parameters are tested first. Variable wrappers refresh their related equations, and any
		/// other object is left alone.
		/// </summary>
		private void UpdateVariableOrParameterReferencedByEquations(ISimObject variableOrParameter)
		{
			AbstractParameter abstractParameter = variableOrParameter as AbstractParameter;
			if (abstractParameter != null)
			{
				abstractParameter.UpdateReference(this.Model, this.Simulation, 0, false, null, null);
				return;
			}
			VariableWrapper variableWrapper = variableOrParameter as VariableWrapper;
			if (variableWrapper != null)
			{
				ref Variable variableRef = ref VariableSvc.GetVariableRef(variableWrapper);
				variableRef.UpdateRelatedEquation(this.Simulation, this.Model, variableRef.Name);
			}
		}

		/// <summary>
		/// A null snapshot is ignored. Otherwise the name map from the show or hide builder is
		/// handed to the snapshot before it is reverted.
		/// </summary>
		private void MapChangedNamesAndRevertSnapshot(IHintedSnapshot snapshot, IList<long> convertedModels, bool isShow = true)
		{
			if (snapshot == null)
			{
				return;
			}
			snapshot.BuildVarMap(isShow ? this.BuildConnectorMapForShow(convertedModels) : this.BuildConnectorMapForHide(convertedModels));
			snapshot.RevertSnapshot(true, true, true);
		}

		/// <summary>
		/// Each handle must resolve to an object that is both an IConnectionModel and an
		/// IPortConnector. The map is keyed by the referenced instance's name. When both ports are
		/// multiple, the output name is written last and replaces the input name.
		/// </summary>
		private IDictionary<string, string> BuildConnectorMapForHide(IList<long> convertedModels)
		{
			Dictionary<string, string> dictionary = new Dictionary<string, string>();
			foreach (long num in convertedModels)
			{
				ISimObject simObject;
				this.Simulation.PrimaryKeyDictionary.TryGetValueFromHandle(num, out simObject);
				IConnectionModel cm = (IConnectionModel)simObject;
				Port port;
				Port port2;
				Flowsheet.GetPortsFromConnector((IPortConnector)simObject, out port, out port2);
				if (port != null && port.IsMultiple)
				{
					dictionary[cm.ReferencedModelInstance.Name] = cm.OldInputConnectorName;
				}
				if (port2 != null && port2.IsMultiple)
				{
					dictionary[cm.ReferencedModelInstance.Name] = cm.OldOutputConnectorName;
				}
			}
			return dictionary;
		}

		/// <summary>
		/// For each converted model, every port's connector is found by id and mapped to the
		/// model's name when its other end is a multiple port.
		/// </summary>
		private IDictionary<string, string> BuildConnectorMapForShow(IList<long> convertedModels)
		{
			Dictionary<string, string> dictionary = new Dictionary<string, string>();
			foreach (long modelId in convertedModels)
			{
				IModelBase model = (IModelBase)this.FindModelWithModelId(modelId);
				foreach (IModelBase modelBase in model.GetPorts())
				{
					Port port = (Port)((ModelKernel)modelBase).container;
					IPortConnector connector = this.FindConnectorById(((ModelKernel)modelBase).ConnectorId);
					Port fromPort;
					Port toPort;
					Flowsheet.GetPortsFromConnector(connector, out fromPort, out toPort);
					Flowsheet.SetMappings(dictionary, port, fromPort, toPort, connector, model.Name);
				}
			}
			return dictionary;
		}

		private static void SetMappings(IDictionary<string, string> mappings, IModelBase port, Port fromPort, Port toPort, IPortConnector connector, string convertedModel)
		{
			// port != fromPort is a reference comparison that excludes the converted model's own
			// port. Both branches write the same value, so a second match just repeats the entry.
			if (fromPort != null && port != fromPort && fromPort.IsMultiple)
			{
				mappings[connector.Name] = convertedModel;
			}
			if (toPort != null && port != toPort && toPort.IsMultiple)
			{
				mappings[connector.Name] = convertedModel;
			}
		}

		private static void GetPortsFromConnector(IPortConnector connector, out Port fromPort, out Port toPort)
		{
			// Both outputs are cleared first, so a null connector or a missing end leaves that
			// port null.
			fromPort = (toPort = null);
			if (connector == null)
			{
				return;
			}
			if (connector.FromPortModel != null)
			{
				fromPort = (Port)((ModelKernel)connector.FromPortModel).container;
			}
			if (connector.ToPortModel != null)
			{
				toPort = (Port)((ModelKernel)connector.ToPortModel).container;
			}
		}

		/// <summary>
		/// Stops integration, then flags the solution for flattening, analyzing and solving while
		/// skipping flowsheet equation validation. The whole analyze, solve and save then runs
		/// through StartNew, and the returned task must be observed by the caller.
		/// </summary>
		[MustUseReturnValue]
		private Task<AnalyzeAndSolveResult> AnalyzeAndSolveSimulation()
		{
			this.Simulation.StopIntegrating();
			this.Simulation.SolnSimulation.NeedsValidateFlowsheetEquations = false;
			this.Simulation.SolnSimulation.NeedsFlattening = true;
			this.Simulation.SolnSimulation.NeedsAnalyzing = true;
			this.Simulation.SolnSimulation.NeedsSolving = true;
			return StartNew(() => this.AnalyzeAndSolveAndSaveEntire());
		}
	}
}
