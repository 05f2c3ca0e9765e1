using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Ixvoto.Utilities;
using Ixvoto.Utilities.DependencyContainer;
using MoreLinq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SimCentral.Server.LibraryManagement.Engineering.ExternalEquations;
using SimCentral.Server.LibraryManagement.Engineering.Graphical;
using SimCentral.Server.LibraryManagement.Engineering.Models;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Repository.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding;
using SimCentral.Server.SimulationBuilding.Engineering.Errors;
using SimCentral.Server.SimulationBuilding.Engineering.ExternalEquations;
using SimCentral.Server.SimulationBuilding.Engineering.Graphical;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Engineering.Trends;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.SimulationBuilding.Resources;
using SimSci.SimCentral.Interfaces;
using IGraphicalContainer = SimCentral.Server.SimulationBuilding.Interfaces.IGraphicalContainer;

namespace NewCode
{
	/// <summary>
	/// An object of type flowsheet.
	/// </summary>
	public partial class Flowsheet : IInternalFlowsheet, IIntModelBase, IModelBase, IModelInstance, ISimObject, IDataExtension, IGraphicalContainer, IFlowsheet, ISystemObjectsContainer, IFlowSheetCopyPaste, IErrorState, IModelKernelProvider
	{
		#region Private Methods

		private void FillModels(IList<long> convertedModels, IList<string> modelsInSeries, IModelBase modelInstance, string modelName, IEnumerable<long> modelIds)
		{
			// HideModel gets the full id list, so it can see the other models chosen in the same
			// request.
			ModelConversionError error = HideModel(modelInstance, out var modelId, modelIds);

			if (error != ModelConversionError.NoError)
			{
				// A model that fails is reported by name and its id is not added to the converted
				// list.
				modelsInSeries.Add(modelName);
				return;
			}
			convertedModels.Add(modelId);
		}

		private void FillModels(IList<long> modelIds, IList<long> convertedModels, IList<string> modelsInSeries)
		{
			foreach (var modelId in modelIds)
			{
				// Ids that do not resolve are skipped without any report.
				if (Simulation.PrimaryKeyDictionary.TryGetValueFromHandleWithoutLock(modelId, out var target))
				{
					FillModels(convertedModels, modelsInSeries, (IModelBase)target, target.Name, modelIds);
				}
			}
		}

		/// <summary>
		/// Hides the model.
		/// </summary>
		/// <param name="modelIds">The model ids.</param>
		/// <param name="snapshot"> </param>
		/// <param name="convertedModels">The converted connectors.</param>
		/// <param name="modelsInSeries">The models in series.</param>
		/// <param name="modelConversionError">The Model conversion error status.</param>
		/// <returns>AnalyzeAndSolveResult.</returns>
		public Task<AnalyzeAndSolveResult> HideModelById(IList<long> modelIds, IHintedSnapshot snapshot, out IList<long> convertedModels, out IList<string> modelsInSeries, out ModelConversionError modelConversionError)
		{
			modelsInSeries = new List<string>();
			convertedModels = new List<long>();
			FillModels(modelIds, convertedModels, modelsInSeries);

			// The false flag marks the hide direction. Show passes true with the same snapshot
			// handling.
			MapChangedNamesAndRevertSnapshot(snapshot, convertedModels, false);

			// Any single failure reports AllInSeries for the whole request, even if other models
			// were converted.
			modelConversionError = modelsInSeries.Count > 0 ? ModelConversionError.AllInSeries : ModelConversionError.NoError;

			return AnalyzeAndSolveSimulation();
		}

		/// <summary>
		/// Shows the model.
		/// </summary>
		/// <param name="modelIds">The model ids.</param>
		/// <param name="snapshot"> </param>
		/// <param name="convertedModels">The converted connectors.</param>
		/// <returns>AnalyzeAndSolveResult.</returns>
		public Task<AnalyzeAndSolveResult> ShowModelById(IList<long> modelIds, IHintedSnapshot snapshot, out IList<long> convertedModels)
		{
			// The out list holds the ids of the models that were shown again.
			ProcessShowConnectionModel(modelIds, out convertedModels);

			MapChangedNamesAndRevertSnapshot(snapshot, convertedModels, true);

			var task = AnalyzeAndSolveSimulation();

			return task;
		}

		#region Fluid Warning Helpers

		private void AddFluidWarnings(Dictionary<string, string> simulationErrors)
		{

			var fluidWarningMessage = GetFluidSummaryWarningMessage();
			if (!string.IsNullOrEmpty(fluidWarningMessage))
			{
				// Only one "InputWarning" entry is kept, and an existing one is replaced.
				simulationErrors["InputWarning"] = fluidWarningMessage;
			}
		}

		/// <summary>
		/// The severity argument is ignored. Errors are always the ones summarized.
		/// </summary>
		private string GetFluidSummaryErrorMessage(Severity severity)
		{
			PooledStringBuilder sb = PooledStringBuilder.GetInstance();

			var message = GetFluidMessage(Severity.Error, StringResources.FluidErrorMany, StringResources.FluidErrorOne);
			if (!string.IsNullOrEmpty(message))
			{
				sb.Builder.AppendLine(message);
			}

			string aggregateMessage = sb.ToStringAndFree();
			return aggregateMessage.Trim();
		}

		private string GetFluidSummaryWarningMessage()
		{
			PooledStringBuilder sb = PooledStringBuilder.GetInstance();

			var message = GetFluidMessage(Severity.Warning, StringResources.FluidWarningMany, StringResources.FluidWarningOne);
			if (!string.IsNullOrEmpty(message))
			{
				sb.Builder.AppendLine(message);
			}

			string aggregateMessage = sb.ToStringAndFree();
			return aggregateMessage.Trim();
		}

		private string GetFluidMessage(Severity severity, string manyItemsMessageFormatter, string oneItemMessageFormatter)
		{
			var errors = GetExternalEqnSetTypeErrors();
			string tagName = string.Empty;
			// The count and the names use the same filter, so the message count matches the names
			// listed. The format is picked by count: 1 uses the one-item text and more than 1 the
			// many-item text.
			var erroredObjCount = errors.Count(a => a.Severity == severity);
			var erroredElements = errors.Where(a => a.Severity == severity).Select(a => a.SimObjName);
			// Populuate the argument for the message.
			string message = string.Empty;
			if (erroredObjCount > 0)
			{
				// The many-item and one-item formats both get the count first and then the top
				// names.
				message = erroredObjCount > 1 ? manyItemsMessageFormatter.FormatWith(erroredObjCount, ErrorHelper.GetTopErroredObjects(erroredElements, erroredObjCount, tagName))
					: erroredObjCount == 1 ? oneItemMessageFormatter.FormatWith(erroredObjCount, ErrorHelper.GetTopErroredObjects(erroredElements, erroredObjCount, tagName))
					: String.Empty;
			}
			return message;
		}

		#endregion Fluid Warning Helpers

		#region Show and Hide model
		/// <summary>
		/// Processes the show connection model.
		/// </summary>
		/// <param name="modelIds">The model ids.</param>
		/// <param name="convertedModels">The converted connectors.</param>
		private void ProcessShowConnectionModel(IList<long> modelIds, out IList<long> convertedModels)
		{
			convertedModels = new List<long>();

			foreach (long modelId in modelIds)
			{
				if (Simulation.PrimaryKeyDictionary.TryGetValueFromHandleWithoutLock(modelId, out var target))
				{
					ProcessShowConnectionModel(convertedModels, (IPortConnector)target);
				}
			}
		}

		/// <summary>
		/// Gets the connection models ports for a model.
		/// </summary>
		/// <param name="referencedModel">The referenced model.</param>
		/// <param name="inPort">The IN port.</param>
		/// <param name="outPort">The out port.</param>
		private static void GetConnectionModelPorts(IModelBase referencedModel, out IPortInstance inPort, out IPortInstance outPort)
		{
			inPort = null;
			outPort = null;
			int inputPortCount = 0;
			int outputPortCount = 0;

			foreach (Port port in ((ModelKernel)referencedModel).Ports)
			{
				if (!port.IsMultiple)
				{
					if (port.Direction == DirectionType.Input && inputPortCount == 0)
					{
						inPort = port;
						inputPortCount++;
					}

					if (port.Direction == DirectionType.Output && outputPortCount == 0)
					{
						outPort = port;
						outputPortCount++;
					}
				}
			}
		}
		/// <summary>
		/// Gets the output connector name to use.
		/// </summary>
		/// <param name="connectionModel">The connection model.</param>
		/// <returns>System.String.</returns>
		private string GetOutputConnectorNameToUse(IConnectionModel connectionModel)
		{
			string connectorName = string.Empty;

			if (!string.IsNullOrEmpty(connectionModel.OldOutputConnectorName))
			{
				TryGetChildByName(connectionModel.OldOutputConnectorName, out var simObject);
				connectorName = simObject == null && connectionModel.ReferencedModelInstance.Name != connectionModel.OldOutputConnectorName ? connectionModel.OldOutputConnectorName : null;
			}

			return connectorName;
		}

		/// <summary>
		/// Gets the input connector name to use.
		/// </summary>
		/// <param name="connectionModel">The connection model.</param>
		/// <returns>System.String.</returns>
		private string GetInputConnectorNameToUse(IConnectionModel connectionModel)
		{
			string connectorName = string.Empty;

			if (!string.IsNullOrEmpty(connectionModel.OldInputConnectorName))
			{
				TryGetChildByName(connectionModel.OldInputConnectorName, out var simObject);
				connectorName = simObject == null && connectionModel.ReferencedModelInstance.Name != connectionModel.OldInputConnectorName ? connectionModel.OldInputConnectorName : null;
			}

			// Midpoint between the in-connector start and the out-connector end, so the shown
			// model sits halfway along the old link. For example, a start X of 100 and an end X of
			// 300 give 100 + (300 - 100) / 2 = 200.
			return connectorName;
		}

		/// <summary>
		/// Updates the state of the converted model position.
		/// </summary>
		/// <param name="model">The model.</param>
		/// <param name="inGraphicalObject">The in graphical object.</param>
		/// <param name="outGraphicalObject">The out graphical object.</param>
		public static void UpdateConvertedModelPosition(IModelBase model, ICanvasGraphicalObject inGraphicalObject, ICanvasGraphicalObject outGraphicalObject)
		{
			var parentCanvasgo = model.GetGraphicalObject("ParentCanvas") ?? model.AddGraphicalObject("ParentCanvas");
			double startPointPositionX = inGraphicalObject.GetDValue("StartPointPositionX");
			double startPointPositionY = inGraphicalObject.GetDValue("StartPointPositionY");

			double endPointPositionX = outGraphicalObject.GetDValue("EndPointPositionX");
			double endPointPositionY = outGraphicalObject.GetDValue("EndPointPositionY");

			var positionX = startPointPositionX + ((endPointPositionX - startPointPositionX) / 2); ;
			var positionY = Math.Max(startPointPositionY, endPointPositionY);

			var doublesDictionary = new Dictionary<string, double>()
			{
				{"X", positionX},
				{"Y", positionY},
				{"Z", 0.0},
				{"Rotation", 0.0},
				{"Height", 68.0},
				{"Width", 50.0},
				{"InitialHeight", 118.0},
				{"InitialWidth", 100.0},
			};
			// A shown model always gets the fixed size below and no rotation. Any earlier
			// position, size or rotation on its canvas object is overwritten.
			parentCanvasgo.UpdateDoubles(doublesDictionary);

			// The owner flowsheet id comes only from the out connector. If that key is absent, any
			// value already on the model's canvas object is left as it is.
			if (outGraphicalObject.StringsDictionary.ContainsKey("OwnerFlowsheetId"))
			{
				parentCanvasgo.StringsDictionary["OwnerFlowsheetId"] = outGraphicalObject.GetSValue("OwnerFlowsheetId");
			}
		}

		/// <summary>
		/// Updates the state of the in out connector graphical.
		/// </summary>
		/// <param name="connectionModelGraphicalObject">The connection model graphical object.</param>
		/// <param name="connectionModel">The connection model.</param>
		/// <param name="referencedModel">The referenced model.</param>
		/// <param name="portConnectorIn">The port connector in.</param>
		/// <param name="portConnectorOut">The port connector out.</param>
		private static void UpdateInOutConnectorGraphicalData(ICanvasGraphicalObject connectionModelGraphicalObject, IConnectionModel connectionModel, IModelBase referencedModel, IPortConnector portConnectorIn, IPortConnector portConnectorOut)
		{
			var sourcePortConnectorInCanvasGo = ((IModelBase)portConnectorIn).GetGraphicalObject("ParentCanvas");
			var sourcePortConnectorOutCanvasGo = ((IModelBase)portConnectorOut).GetGraphicalObject("ParentCanvas");
			// The in connector takes every string of the old connection model except
			// "ToReference", so it keeps its start but does not point at the old target.
			var newStartPointStrings = connectionModelGraphicalObject.StringsDictionary.Where(stringKeyValue => stringKeyValue.Key != "ToReference").ToDictionary(stringKeyValue => stringKeyValue.Key, stringKeyValue => stringKeyValue.Value);
			// The out connector prefers the strings saved when the model was made. Without them it
			// reuses the connection model's strings minus "FromReference".
			var newEndPointStrings = connectionModel.OutConnectorStrings != null ? connectionModel.OutConnectorStrings.Where(stringKeyValue => stringKeyValue.Key != "FromReference").ToDictionary(stringKeyValue => stringKeyValue.Key, stringKeyValue => stringKeyValue.Value) :
				connectionModelGraphicalObject.StringsDictionary.Where(stringKeyValue => stringKeyValue.Key != "FromReference").ToDictionary(stringKeyValue => stringKeyValue.Key, stringKeyValue => stringKeyValue.Value);

			sourcePortConnectorInCanvasGo.UpdateStrings(newStartPointStrings);
			sourcePortConnectorInCanvasGo.UpdateDoubles(connectionModelGraphicalObject.DoublesDictionary);

			// If saved strings exist they are applied whole, "FromReference" included. The
			// filtered copy is used only as the fallback.
			sourcePortConnectorOutCanvasGo.UpdateStrings(connectionModel.OutConnectorStrings ?? newEndPointStrings);
			// Saved out-connector doubles win. Otherwise both new connectors get the same doubles
			// as the old connection model.
			sourcePortConnectorOutCanvasGo.UpdateDoubles(connectionModel.OutConnectorDouble ?? connectionModelGraphicalObject.DoublesDictionary);

			// This must run after both connectors are updated, since it reads their new start and
			// end points.
			UpdateConvertedModelPosition(referencedModel, sourcePortConnectorInCanvasGo, sourcePortConnectorOutCanvasGo);
		}

		/// <summary>
		/// Adds the reference model to sub models collection.
		/// </summary>
		/// <param name="referencedModel">The referenced model.</param>
		private void AddReferenceModelToSubModelsCollection(IModelBase referencedModel)
		{
			// A model is only re-added when its container name is absent, so showing it twice
			// never adds a duplicate key.
			var submodelContainer = (Submodel)((ModelKernel)referencedModel).container;
			if (!submodels.ContainsKey(submodelContainer.Name))
			{
				submodels.Add(submodelContainer.Name, submodelContainer);
			}
		}

		private void ProcessShowConnectionModel(IList<long> convertedModels, IPortConnector portConnector)
		{
			// The direct cast throws on a connector of another type, so the null check below only
			// skips a null target.
			var model = (ConnectorModel)portConnector;

			if (model != null)
			{
				var refModel = (IModelBase)model.ReferencedModelInstance;
				// The model is unhidden and its revision is raised before the connector is
				// deleted, so the change is seen once the model is back in the submodel
				// collection.
				refModel.IsHiddenModel = false;
				refModel.Revision++;
				// The graphical object and both end ports must be read before the connector is
				// deleted, since deleting removes the source of that data.
				var sourceConnectionModelGo = GetParentCanvasOfThePortConnector(out var portFrom, out var portTo, portConnector);
				// This is set so that deleting the connection model leaves the referenced model in
				// place for reuse below.
				model.KeepReferencedModel = true;

				Model.DeleteConnector(Simulation, (Connector)portConnector);
				AddReferenceModelToSubModelsCollection(refModel);

				// Only the first non-multiple input and output ports are used. Both counts are
				// reset because the model's old links went away with the connector.
				GetConnectionModelPorts(refModel, out var inPort, out var outPort);
				((Port)inPort).ConnectionCount = ((Port)outPort).ConnectionCount = 0;

				#region Connect to input port
				IPortConnector newPortConnectorIn = null;
				// The old connector name is reused only if no child already has it and it differs
				// from the model's own name. Otherwise null is passed, so a name is picked during
				// connection.
				var newInputPortConnectorName = GetInputConnectorNameToUse(model);

				// The call is waited on with .Result, because the connector it fills is needed
				// right away for the graphics update.
				_ = AddPortConnectionAsync(portFrom, ((Port)inPort).Owner.Name + "." + ((Port)inPort).Name, ref newInputPortConnectorName, null, ref newPortConnectorIn, false, null).Result;
				#endregion Connect to input port

				#region Connect to Output Port
				IPortConnector newPortConnectorOut = null;
				var newOutputPortConnectorName = GetOutputConnectorNameToUse(model);

				_ = AddPortConnectionAsync(((Port)outPort).Owner.Name + "." + ((Port)outPort).Name, portTo, ref newOutputPortConnectorName, null, ref newPortConnectorOut, false, null).Result;
				#endregion Connect to Output Port

				// update graphical part of newly added connections
				if (sourceConnectionModelGo != null)
				{
					UpdateInOutConnectorGraphicalData(sourceConnectionModelGo, model, refModel, newPortConnectorIn, newPortConnectorOut);
				}

				// The id of the referenced model is recorded, not the deleted connector's id.
				// Callers get the models that became visible.
				convertedModels.Add(refModel.ObjectId);
			}
		}

		#endregion Show and Hide model

		#region Convert to connection model
		/// <summary>
		/// Makes connection model.
		/// </summary>
		/// <param name="connectorIds">The connector ids.</param>
		/// <param name="connectionModelTypeName">The connection model type name.</param>
		/// <param name="snapshot">Snapshot of the model</param>
		/// <param name="convertedConnectionModels">The converted connection models.</param>
		/// <returns>result of Async task.</returns>
		public Task<AnalyzeAndSolveResult> MakeModelById(IList<long> connectorIds, string connectionModelTypeName, ISnapshot snapshot, out IList<long> convertedConnectionModels)
		{
			convertedConnectionModels = new List<long>();

			if (string.IsNullOrEmpty(connectionModelTypeName))
			{
				// An empty type name converts nothing and does not revert the snapshot or solve.
				return AnalyzeAndSolveResult.CompletedTask;
			}

			foreach (long connectorId in connectorIds)
			{
				if (Simulation.PrimaryKeyDictionary.TryGetValueFromHandleWithoutLock(connectorId, out var target))
				{
					ProcessMakeConnectionModel(connectionModelTypeName, convertedConnectionModels, (IPortConnector)target);
				}
			}

			// The snapshot is reverted even when no connector was found, before solving.
			snapshot.RevertSnapshot(true, true, true);

			return AnalyzeAndSolveSimulation();
		}

		private void ProcessMakeConnectionModel(string connectionModelTypeName, IList<long> convertedConnectionModels, IPortConnector portConnector)
		{
			// Both port paths are captured before deletion, since the connector's ports are not
			// read again afterwards.
			string from = portConnector.FromPort?.RelativePath, to = portConnector.ToPort?.RelativePath;
			Model.DeleteConnector(Simulation, (Connector)portConnector);

			IPortConnector newPortConnector = null;
			var connectorName = string.Empty;
			var convertConnectorName = portConnector.Name;
			// The old connector name is passed as the name to convert, and the empty name lets a
			// new one be chosen.
			_ = AddPortConnectionAsync(from, to, ref connectorName, connectionModelTypeName, ref newPortConnector, false, convertConnectorName).Result;
			// A direct cast, so the new connector must be a ConnectorModel or this throws.
			ConnectorModel model = (ConnectorModel)newPortConnector;
			if (model.ReferencedModelInstance != null)
			{
				((Submodel)((ModelKernel)model.ReferencedModelInstance).container).Type.Name = portConnector.Name;
				model.OldInputConnectorName = portConnector.Name;

				var connectionModelGo = ((IModelBase)portConnector).GetGraphicalObject("ParentCanvas");
				var submodelGo = ((IModelBase)newPortConnector).GetGraphicalObject("ParentCanvas") ?? ((IModelBase)newPortConnector).AddGraphicalObject("ParentCanvas");
				// The new model takes over the old connector's canvas strings and doubles whole.
				// The revision is raised so the change is picked up.
				submodelGo.UpdateStrings(connectionModelGo.StringsDictionary);
				submodelGo.UpdateDoubles(connectionModelGo.DoublesDictionary);
				submodelGo.Revision++;
				convertedConnectionModels.Add(((ISimObject)newPortConnector).ObjectId);
			}
		}
		#endregion
		/// <summary>
		/// Gets the external eqn set type errors.
		/// </summary>
		/// <returns>TypeInErroredExtSimObj[].</returns>
		public IList<IExternalEquationSetTypeError> GetExternalEqnSetTypeErrors()
		{
			var typeInErrors = new List<IExternalEquationSetTypeError>();
			// A snapshot list is returned, so callers never change the stored errors.
			foreach (var item in this.externalEquationSetTypeErrors)
			{
				typeInErrors.Add(item.Value);
			}
			return typeInErrors;
		}

		/// <summary>
		/// Called when [external eqn set type errored].
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="ExternalEquationSetTypeErrorArgs"/> instance containing the event data.</param>
		private void OnExternalEqnSetTypeErrored(object sender, ExternalEquationSetTypeErrorArgs e)
		{
			// Errors are recorded only for names that are currently tracked, and events for other
			// objects are dropped.
			if (!this.externalSimObjectsMap.ContainsKey(e.SimObjName))
				return;

			// One entry per name. A later event overwrites severity and message, so only the
			// latest state is kept.
			if (!this.externalEquationSetTypeErrors.TryGetValue(e.SimObjName, out ExternalEquationSetTypeError item))
			{
				item = new ExternalEquationSetTypeError() { SimObjName = e.SimObjName };
				this.externalEquationSetTypeErrors.Add(e.SimObjName, item);
			}
			item.Severity = e.Severity;
			item.Message = e.Message;
		}

		/// <summary>
		/// Track the External SimObjects.
		/// </summary>
		/// <param name="simObjectName">The simulation object name</param>
		/// <param name="parameterObjectId">The parameter object id.</param>
		public void TrackExternalSimObject(string simObjectName, long parameterObjectId)
		{

			//Check if the simObject is already tracked
			if (this.externalSimObjectsMap.TryGetValue(simObjectName, out HashSet<long> parameterObjectIds))
			{
				//Track new ParameterObject Id.
				parameterObjectIds.Add(parameterObjectId);
			}
			else
			{
				//start tracking a External SimObject.
				this.externalSimObjectsMap.Add(simObjectName, new HashSet<long> { parameterObjectId });
			}
		}

		/// <summary>
		/// Un tracks the External SimObjects.
		/// </summary>
		/// <param name="simObjectName">The simulation object name</param>
		/// <param name="parameterObjectId">The parameter object object id.</param>
		public void UnTrackExternalSimObject(string simObjectName, long parameterObjectId)
		{
			//Check if the External SimObject is to be tracked.
			if (this.externalSimObjectsMap.TryGetValue(simObjectName, out HashSet<long> parameterObjectIds))
			{
				//Stop tracking a simObject for a particular parameterObject Id
				parameterObjectIds.Remove(parameterObjectId);
				//If no External simObject id being tracked, remove reference in both the dictionary.
				if (parameterObjectIds.Count == 0)
				{
					// Errors are removed together with the last tracking id, so the two maps stay
					// keyed by the same names.
					this.externalSimObjectsMap.Remove(simObjectName);
					this.externalEquationSetTypeErrors.Remove(simObjectName);
				}
			}
		}

		/// <summary>
		/// Updates the tracking of external simulation object.
		/// </summary>
		/// <param name="oldSimObjectName">Old name of external simulation object</param>
		/// <param name="newSimObjectName">New name of external simulation object.</param>
		public void UpdateTrackingOfExternalSimObject(string oldSimObjectName, string newSimObjectName)
		{
			//Check if the External SimObject is tracked.
			if (this.externalSimObjectsMap.TryGetValue(oldSimObjectName, out HashSet<long> parameterObjectIds))
			{
				// The id set is moved under the new name, not copied. This throws if the new name
				// is already tracked.
				this.externalSimObjectsMap.Remove(oldSimObjectName);
				//Track new ParameterObject Id.
				this.externalSimObjectsMap.Add(newSimObjectName, parameterObjectIds);

				//If a External SimObject is renamed and if a SimObject state is Bad, add it to new location.
				if (this.externalEquationSetTypeErrors.TryGetValue(oldSimObjectName, out ExternalEquationSetTypeError item))
				{
					// A stored error moves with the rename, so fluid messages report the new name.
					this.externalEquationSetTypeErrors.Remove(oldSimObjectName);
					this.externalEquationSetTypeErrors.Add(newSimObjectName, item);
				}
			}
		}

		/// <summary>
		/// Prepares this instance for deletion.
		/// </summary>
		public void PreDelete()
		{
			//Used to un subscribe the events.
			ExternalDllLifetimeManager.ExternalEqnSetTypeErrored -= this.OnExternalEqnSetTypeErrored;
			// The handler is unsubscribed first, so no event can refill the errors after they are
			// cleared.
			this.externalEquationSetTypeErrors.Clear();

			//Disposing the dummy objects in the SimObject.
			this.Simulation.PrimaryKeyExternalDictionary.ForEach(a => a.Value.PreDelete());

			ExternalDllLifetimeManager.ClearFluidTypeCache();
		}

		#endregion Public Methods

		#region Private Methods

		/// <summary>
		/// Returns a hash set with the names of any object that is not
		/// allowed to be renamed. Will consider this Flowsheet,
		/// the Kernel Model, the submodels using this Flowsheet, and
		/// their ports, variables, rule variables and variable sets.
		/// </summary>
		internal HashSet<string> CreateAllValidNameHashset()
		{
			var res = Model.CreateAllValidNameHashset();
			foreach (var gco in graphicalContainerObjects)
			{
				res.Add(gco.Name);
				AddReferenceNamesToNamesCollection(res, gco);
			}

			return res;
		}

		private static void AddReferenceNamesToNamesCollection(HashSet<string> names, SimCentral.Server.SimulationBuilding.Engineering.Graphical.GraphicalContainer gco)
		{
			if (gco is Trend trend)
			{
				// Names used by trend and profile references are reserved too, so a rename cannot
				// collide with them.
				names.UnionWith(trend.TrendReferenceList.Select(t => t.Name));
			}
			else if (gco is Profile profile)
			{
				names.UnionWith(profile.ProfileReferenceList.Select(profile => profile.Name));
			}
		}

		/// <summary>
		/// Updates the submodels collection.
		/// </summary>
		/// <param name="currentName">The current name.</param>
		/// <param name="newName">The new name.</param>
		/// <param name="simObject">The sim object.</param>
		internal void UpdateSubmodelsCollection(string currentName, string newName, ISimObject simObject)
		{
			if (simObject is Submodel submode)
			{
				// The entry is moved to the new key. Add throws if the new name already exists.
				submodels.Remove(currentName);
				submodels.Add(newName, submode);
			}
		}

		/// <summary>
		/// Renames the model instance.
		/// </summary>
		/// <param name="currentName">The current name.</param>
		/// <param name="newName">The new name.</param>
		/// <param name="simObject">The sim object.</param>
		/// <returns>AnalyzeAndSolveResult.</returns>
		public Task<AnalyzeAndSolveResult> RenameModelInstance(string currentName, string newName, out ISimObject simObject)
		{
			return Model.RenameModelInstance(currentName, newName, out simObject, (IInternalFlowsheet)this);
		}
		#endregion Private Methods
	}
}
