/*
 * Turns a client unit-of-work message that changes a parameter into a ChangeParameterData, then
 * applies that change to a loaded simulation. Parsing reads the first dirty item's Bools, Strings,
 * Ints and Doubles dictionaries in that order and stops at the first key that names an attribute.
 * Separate fluid-type and curve-type paths rewrite the shared work message in place, turning a
 * model-level type change into an ordinary parameter value change. ChangeParameter then finds the
 * parameter either by flattened name or by owner and id. TrackUpdate applies the attribute change,
 * notifies clients, commits undo tracking and saves.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading.Tasks;
using JetBrains.Annotations;
using NextGenServices.Contract.ISimSessionService;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.ApplicationServices.UserRole;
using SimCentral.Server.IConfig;
using SimCentral.Server.LibraryManagement;
using SimCentral.Server.LibraryManagement.Engineering.Utilities;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Repository.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.Solver.Interfaces;
using SimCentral.Server.SimulationBuilding;
using SimCentral.Server.SimulationBuilding.Engineering;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Engineering.Parameters;
using SimCentral.Server.SimulationBuilding.Engineering.Scenarios;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Engineering.Utilities;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.SimulationBuilding.Managers;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Logging;
using Ixvoto.Utilities.Saving;

namespace SimCentral.Server.ApplicationServices.UoWProcessor
{
	/// <summary>
	/// USed to Update Units of work from the Client
	/// </summary>
	public partial class UpdateUoWProcessor : IUpdateUoWProcessor
	{
		/// <summary>
		/// Parameter data-type names passed to GetParameterByType, each paired with the Strings key
		/// under which the client sends the new fluid or curve type value.
		/// </summary>
		private const string FluidTypeParameterDataType = "FluidType";
		private const string ChangeFluidTypeItemMsgKey = "ChangeFluidType";
		private const string CurveTypeParameterDataType = "CurveType";
		private const string ChangeCurveTypeItemMsgKey = "ChangeCurveType";

		private readonly IReadOnlyDictionary<MessageType, IUowSimulationMessageParser> simulationMessageParsers;

		private readonly RemoveItemsDecoder removeItemsDecoder;

		private readonly IExperimentalFeatures experimentalFeatures;

		#region From ModelCanvasExternalTaskHost

		public const string ShowConnectorLabel = "GD:ParentCanvas:ShowConnectorLabel";

		public const string ShowModelLabel = "GD:ParentCanvas:ShowModelLabel";

		public const string IsLabelPositionLocked = "GD:ParentCanvas:IsLabelPositionLocked";

		public const string AvoidObstacles = "GD:ParentCanvas:AvoidObstacles";

		#endregion

		#region Special Logic Blocks

		/// <summary>
		/// OwnerObjectName is the Strings key on an item message that names the owning model of a
		/// connector, read by GetSimObjData; Description serves both as a Strings key and as an
		/// AttributeType value.
		/// </summary>
		public const string OwnerObjectName = nameof(OwnerObjectName);
		public const string Description = nameof(Description);

		#endregion

		/// <summary>
		/// The client's unit of work. Parse methods read its first dirty item, and the
		/// fluid/curve-type paths rewrite its ObjectId and that item in place.
		/// </summary>
		private readonly UnitOfWorkMsg work;
		private readonly ISimulationRepository simulationRepository;
		private readonly IRoleManager roleManager;
		private readonly PrimaryKey primaryKey;
		private readonly ISimulationManager simulationManager;
		private readonly int sessionId;
		/// <summary>
		/// Fallback owner handle used by GetParentModel when the request carries neither a positive
		/// owner id nor a model instance name.
		/// </summary>
		private readonly HandleKey handleKey;
		/// <summary>
		/// When false, TrackUpdate skips committing tracked undo/redo changes.
		/// </summary>
		private readonly bool canTrackUndoRedo;

		private const string ResetValuesToDefaultKey = "ResetValuesToDefault";
		/// <summary>
		/// Marker text for Constant parameters: a Constant set to this text, in any case, does not
		/// get its IsSetByUser flag updated.
		/// </summary>
		private const string DefaultValue = "(Default)";

		/// <summary>
		/// Get the current value and boolean isNativeCanvasType for the SimObj.
		/// </summary>
		/// <returns></returns>
		internal static (long simObjectId, bool isNativeCanvasType) GetSimObjData(ItemMsg itemMsg,
			ISimulationInternal sim)
		{
			// These defaults, (0, false), are returned when the item has no OwnerObjectName
			// string.
			var simObjectId = 0L;
			var isNativeCanvasType = false;

			//for Connectors
			if (itemMsg.Strings.TryGetValue(OwnerObjectName, out var currentOwnerNameValue))
			{
				var currentOwnerModel = sim.MainIFlowsheet.GetChildByName(currentOwnerNameValue);
				// -1 marks an owner name that is not a child of the main flowsheet, distinct from
				// the 0 returned when no owner name was sent.
				simObjectId = currentOwnerModel?.ObjectId ?? -1;
				if (currentOwnerModel is NewCode.Submodel submodel)
				{
					var firstCgo = submodel.FirstCanvasGraphicalObject();
					if (firstCgo != null)
					{
						// For a submodel owner, the item counts as native canvas type only when
						// its name differs, ignoring case, from the submodel's first canvas
						// graphical object; with no such object the flag stays false.
						isNativeCanvasType = !string.Equals(firstCgo.Name, itemMsg.Name, StringComparison.OrdinalIgnoreCase);
					}
				}
			}

			return (simObjectId, isNativeCanvasType);
		}

		[MustUseReturnValue]
		private Task<Saved> ProcessChangeParameter(object parsedResult)
		{
			// The benchmark block is disposed when this method returns, so it measures only the
			// work done until ChangeParameter hands back its task, not any later completion of
			// that task.
			using var _ = LogUtilities.DiagBenchmarkReport.Measure.Block("Change Parameter Value", "ProcessChangeParameter");
			// The cast assumes the parser produced a ChangeParameterData; any other type throws
			// InvalidCastException.
			return ChangeParameter((ChangeParameterData)parsedResult);
		}

		/// <summary>
		/// Updates a container's parameter data
		/// </summary>
		/// <param name="changeParameterData">information used to update container's parameter value</param>
		[MustUseReturnValue]
		internal Task<Saved> ChangeParameter(ChangeParameterData changeParameterData)
		{
			// Every early exit returns this already-completed default result, so callers always
			// get a task even when nothing was changed.
			var toReturn = Task.FromResult(Saved.JustDoItSyncLaterWithAnyIssues);

			var simulationInstance = simulationManager.FindSimulation(changeParameterData.SimulationName);
			if (simulationInstance == null)
			{
				return toReturn;
			}

			// The time step parameter "dt" is left untouched while dynamics is running.
			if (simulationInstance.IsDynamicsRunning
			    && changeParameterData.ParameterFlattenName == "dt")
			{
				return toReturn;
			}

			var mainFlowsheet = simulationInstance.MainFlowsheet;

			IParameterInstance parameter;
			IModelBase model;
			// There are two lookup paths. A flattened name, set during parsing, resolves the
			// parameter and its owner together. Otherwise the parent model is found first and the
			// parameter is then found by id, which must be non-zero.
			if (!string.IsNullOrEmpty(changeParameterData.ParameterFlattenName))
			{
				parameter = FindParameter(changeParameterData, simulationInstance, out model);
			}
			else
			{
				model = GetParentModel(changeParameterData, simulationInstance);
				if (model == null || changeParameterData.ParameterId == 0)
				{
					return toReturn;
				}

				// Only this path renames the type-specific key on the first dirty item to "Value",
				// before work is passed to NotifyClients in TrackUpdate.
				ModifyTheItemMsgStringKeyIfTheMsgIsForChangeFluidOrCurveTypeOnModel();

				// A FluidType change on a flowsheet is resolved by id across the whole main
				// flowsheet rather than through GetParameter on that model.
				if (model is IFlowsheet && changeParameterData.ParameterName.Equals(
					FluidTypeParameterDataType, StringComparison.Ordinal))
				{
					parameter = mainFlowsheet.FindParameterWithParameterId(changeParameterData.ParameterId);
				}
				else
				{
					parameter = GetParameter(changeParameterData, model, mainFlowsheet);
				}
			}

			if (parameter == null)
			{
				return toReturn;
			}

			// The save task from TrackUpdate is merged into the default result via With, and the
			// step is then recorded against this simulation as a ChangeParameter.
			toReturn = toReturn.With(TrackUpdate(changeParameterData, simulationInstance, model, parameter));
			RecordStep(changeParameterData, MessageType.ChangeParameter, simulationInstance);

			return toReturn;
		}

		[JetBrains.Annotations.MustUseReturnValue]
		private Task<Saved> TrackUpdate(
			ChangeParameterData changeParameterData, ISimulation simulationInstance, IModelInstance model,
			IParameterInstance parameter)
		{
			// Called before the parameter is modified, so anything it records reflects the state
			// before the change.
			TrackParameterChanges(simulationInstance, model);

			if (parameter.IsFluidTypeParameter)
			{
				//set a flag to indicate that the user has decided to change the fluid type - this can't be the last decision needed, as it depends on the condition of the fluid
				simulationInstance.GetInProgressContext().ChangeFluidTypeValueByUserIsInProgress = changeParameterData.ParameterValue;
			}

			// The returned instance may differ from the input, because a VarType change swaps in a
			// new parameter. UpdateToUom therefore reads the reassigned value.
			parameter = UpdateParameterInstanceAttribute(parameter, simulationInstance, model, changeParameterData);

			// Clears the in-progress fluid type marker set above once the update has been applied.
			simulationInstance.GetInProgressContext().ChangeFluidTypeValueByUserIsInProgress = null;

			// Clients are notified before undo tracking is committed and before the save starts.
			GetSessionService().NotifyClients(simulationInstance, work);

			if (canTrackUndoRedo)
			{
				simulationInstance.SimulationUndoRedo.CommitTrackChanges();
			}

			// The save task becomes this method's result.
			var toReturn = simulationInstance.Save(GetPersistDefaultSnapshotFlag(simulationInstance));

			// Copies the parameter's display units, as they stand after the change, back onto the
			// request data.
			UpdateToUom(changeParameterData, parameter);

			return toReturn;
		}

		/// <summary>
		/// Returns true only when dynamics is not running and RunScenarios is false; either one
		/// being active yields false.
		/// </summary>
		internal bool GetPersistDefaultSnapshotFlag(ISimulationInternal simulationInstance)
		{
			return !simulationInstance.IsDynamicsRunning && !RunScenarios;
		}

		private static void UpdateToUom(ChangeParameterData changeParameterData, IParameterInstance parameter)
		{
			changeParameterData.DisplayUnits = parameter.DisplayUnits;
		}

		private void ModifyTheItemMsgStringKeyIfTheMsgIsForChangeFluidOrCurveTypeOnModel()
		{
			//we need to modify the msg because the client apparently sends the new value in the Strings dictionary with a unique key called ChangeFluidType
			//modifying it here to be the key that is expected "Value"
			if (IsChangeFluidTypeCommand())
			{
				RenameKey( ChangeFluidTypeItemMsgKey, "Value");
			}
			else if (IsChangeCurveTypeCommand())
			{
				RenameKey(ChangeCurveTypeItemMsgKey, "Value");
			}
		}

		/// <summary>
		/// Resolution order: an owner handle found in the primary-key dictionary with
		/// ParentModelName "Main" (case-insensitive) comes first, then the parameter id alone, then
		/// DeterminePrimaryKeyDictionary. If all three fail, both the result and the out model are
		/// null.
		/// </summary>
		private static IParameterInstance FindParameter(ChangeParameterData changeParameterData,
			ISimulation simulation, out IModelBase modelInstance)
		{
			if (simulation.PrimaryKeyDictionary.TryGetValueFromHandle(changeParameterData.ParameterOwnerId,
					out var parameterOwner)
			    && string.Equals(changeParameterData.ParentModelName, "Main", StringComparison.OrdinalIgnoreCase))
			{
				// In this branch the model comes from the owner handle. If the parameter id is
				// then not found, null is returned alongside a non-null model.
				modelInstance = (IModelBase)NewCode.Simulation.GetFlowsheetIfModelIsFlowsheetModelKernel(parameterOwner);

				simulation.PrimaryKeyParameterDictionary.TryGetValue(changeParameterData.ParameterId, out var parameter);

				return parameter;
			}

			if (simulation.PrimaryKeyParameterDictionary.TryGetValue(changeParameterData.ParameterId, out var param))
			{
				// Here the model is taken from the parameter's own owner; a flowsheet model kernel
				// is swapped for its flowsheet.
				modelInstance = (IModelBase)NewCode.Simulation.GetFlowsheetIfModelIsFlowsheetModelKernel(param.Owner);
				return param;
			}

			var otherParameter = DeterminePrimaryKeyDictionary(changeParameterData, simulation, out modelInstance);

			if (otherParameter != null)
			{
				return otherParameter;
			}

			modelInstance = null;
			return null;
		}

		/// <summary>
		/// Builds ParentModelName and ParameterFlattenName from the dotted NameKey. Example:
		/// NameKey "Sim1.Fs.Pump1" with item "Speed" gives ParentModelName "Pump1" and appends
		/// "Pump1.Speed" to the existing flatten name. NameKey "Sim1.Fs" gives the main flowsheet's
		/// name and appends just "Speed".
		/// </summary>
		private void UpdateParameterFlattenName(ChangeParameterData parsed, string[] nameKeyList, string flowsheetName)
		{
			// With three or more segments, only the third becomes the parent model name, but every
			// segment from the third onward goes into the flattened name.
			parsed.ParentModelName = nameKeyList.Length == 2 ? flowsheetName : nameKeyList[2];

			var pooled = PooledStringBuilder.GetInstance();
			var builder = pooled.Builder;

			builder.Append(parsed.ParameterFlattenName);

			// Each segment is followed by a dot, so the item name appended next becomes the last
			// dotted part.
			foreach (var nameKey in nameKeyList.Skip(2))
			{
				builder.Append(nameKey);
				builder.Append('.');
			}

			// appending itemMsg name
			builder.Append(work.DirtyItems[0].Name);

			// This returns the builder to its pool, so the builder must not be touched after this
			// call.
			parsed.ParameterFlattenName = pooled.ToStringAndFree();
		}

		/// <summary>
		/// Update a parameter instance with new values (value container attributes)
		/// </summary>
		/// <returns></returns>
		private static IParameterInstance UpdateParameterInstanceAttribute(IParameterInstance originalParameter,
			ISimulation simulationInstance, IModelInstance model, ChangeParameterData changeParameterData)
		{
			// Held in a local because the VarType case swaps in a new parameter instance that the
			// caller must receive.
			var parameter = originalParameter;

			// An AttributeType with no matching case changes no attribute but still reaches the
			// IsSetByUser step below; this includes "Rename" on a model that is not an internal
			// flowsheet.
			switch (changeParameterData.AttributeType)
			{
				case "Value":
					UpdateParameterValue(parameter, simulationInstance, model,
						changeParameterData);
					break;
				case "Min":
					parameter.UpdateInstanceMinValue(changeParameterData.MinValue);
					break;
				case "Max":
					parameter.UpdateInstanceMaxValue(changeParameterData.MaxValue);
					break;
				case nameof(ChangeParameterData.DisplayUnits):
					parameter.UpdateDisplayUnits(changeParameterData.DisplayUnits,
						changeParameterData.IsUomSetByUser);
					break;
				case nameof(ChangeParameterData.IsFavorite):
					parameter.UpdateFavorite(changeParameterData.IsFavorite, changeParameterData.IsFavoriteOverridden);
					break;
				// A variable type change asks the owning model kernel for a replacement parameter,
				// resets its value with "Track_Default", then applies display units for the new
				// type.
				case nameof(ChangeParameterData.VarType):
					parameter.ParameterType = changeParameterData.VarType;

					var newPar = ((NewCode.ModelKernel)parameter.Owner).UpdateParameterAsDataTypeChange(
						parameter.LmParameterType.ObjectId, (NewCode.Simulation)simulationInstance, out _);

					newPar.UpdateInstanceValue("Track_Default", false, false, null, simulationInstance, (NewCode.ModelKernel)parameter.Owner);

					newPar.ApplyDisplayUnits((NewCode.Simulation)simulationInstance, parameter.ParameterType);
					parameter = newPar;
					break;
				case "Rename" when model is IInternalFlowsheet flowsheet:
					flowsheet.RenameFlowsheetVarParam(parameter, changeParameterData.NewName);
					break;
				case Description:
					parameter.Description = changeParameterData.Description;
					break;
				case nameof(changeParameterData.IsTrackingGlobalOff):
					simulationInstance.GlobalsContainer.OverrideIsTrackingGlobalOff(parameter,
						changeParameterData.IsTrackingGlobalOff);
					break;
			}

			// The set-by-user flag is applied only when no array element is targeted. Only
			// ConnectorDouble, ConnectorInteger, RelativeConn and Constant data types take it.
			if (changeParameterData.IsSetByUser != null && string.IsNullOrEmpty(changeParameterData.ArrayIndexName))
			{
				//UI share the same changeTask for both IsSetByUser and ParameterValue, setting isSetByUser flag only if ParameterValue is not empty.
				switch (parameter.LmParameterDataType)
				{
					case LmParameterDataType.ConnectorDouble:
					case LmParameterDataType.ConnectorInteger:
					case LmParameterDataType.RelativeConn:
						parameter.UpdateIsSetByUser(changeParameterData.IsSetByUser.Value);
						break;
					// For a Constant, the flag is left unchanged when the new value is the
					// "(Default)" text, compared case-insensitively.
					case LmParameterDataType.Constant:
						if (!string.Equals((string)changeParameterData.ParameterValue, DefaultValue,
							StringComparison.OrdinalIgnoreCase))
						{
							parameter.UpdateIsSetByUser(changeParameterData.IsSetByUser.Value);
						}

						break;
				}
			}

			return parameter;
		}

		/// <summary>
		/// Update the value of a parameter instance
		/// </summary>
		internal static void UpdateParameterValue(IParameterInstance parameter,
			ISimulation simulationInstance, IModelInstance model, ChangeParameterData changeParameterData)
		{
			ParameterHelpers.UpdateParameterValue(simulationInstance, model, parameter,
				changeParameterData.ArrayIndexName, changeParameterData.ParameterValue);
		}

		/// <summary>
		/// Falls back in order: the handle from a positive ParameterOwnerId, then ModelInstanceName
		/// in the main flowsheet, then this processor's handle key mapped to its flowsheet.
		/// ChangeParameter stops when the result is null.
		/// </summary>
		private IModelBase GetParentModel(ChangeParameterData changeParameterData, ISimulation simulation)
		{
			ISimObject parent;

			if (changeParameterData.ParameterOwnerId > 0)
			{
				simulation.PrimaryKeyDictionary.TryGetValueFromHandle(changeParameterData.ParameterOwnerId, out parent);
			}
			else if (changeParameterData.ModelInstanceName != null)
			{
				parent = (ISimObject)simulation.MainFlowsheet.FindModel(changeParameterData.ModelInstanceName);
			}
			else
			{
				simulation.PrimaryKeyDictionary.TryGetValueFromHandle(handleKey.Handle, out parent);
				parent = NewCode.Simulation.GetFlowsheetIfModelIsFlowsheetModelKernel(parent);
			}

			return (IModelBase)parent;
		}

		/// <summary>
		/// Checks for a null or empty DirtyItems array and null Strings first, so RenameKey can
		/// index the first item and find the key it reads.
		/// </summary>
		private bool IsChangeFluidTypeCommand()
		{
			return work.DirtyItems != null &&
			       work.DirtyItems.Length > 0 &&
			       work.DirtyItems[0].Strings != null &&
			       work.DirtyItems[0].Strings.ContainsKey(ChangeFluidTypeItemMsgKey);
		}

		private bool IsChangeCurveTypeCommand()
		{
			return work.DirtyItems != null &&
			       work.DirtyItems.Length > 0 &&
			       work.DirtyItems[0].Strings != null &&
			       work.DirtyItems[0].Strings.ContainsKey(ChangeCurveTypeItemMsgKey);
		}

		private void RenameKey(string fromKey, string toKey)
		{
			RenameKey(work.DirtyItems[0].Strings, fromKey, toKey);
		}

		/// <summary>
		/// Moves a value to a new key. An existing entry under toKey is overwritten, and a missing
		/// fromKey throws KeyNotFoundException.
		/// </summary>
		private static void RenameKey<TKey, TValue>(IDictionary<TKey, TValue> dic, TKey fromKey, TKey toKey)
		{
			var value = dic[fromKey];
			dic.Remove(fromKey);
			dic[toKey] = value;
		}

		/// <summary>
		/// Parse an IUowMessage that contains a ChangeParameterMsg, but is really a message to change a fluid type
		/// </summary>
		/// <param name="result">the result object that will be returned from Process()</param>
		/// <returns></returns>
		private MessageType ParseChangeParameterFluidTypeMessage(out IBaseSimulationData result)
		{
			return ParseChangeParameterTypeMessage(out result, FluidTypeParameterDataType, ChangeFluidTypeItemMsgKey);
		}

		/// <summary>
		/// Parse an IUowMessage that contains a ChangeParameterMsg, but is really a message to change a curve type
		/// </summary>
		/// <param name="result">the result object that will be returned from Process()</param>
		/// <returns></returns>
		private MessageType ParseChangeParameterCurveTypeMessage(out IBaseSimulationData result)
		{
			return ParseChangeParameterTypeMessage(out result, CurveTypeParameterDataType, ChangeCurveTypeItemMsgKey);
		}

		/// <summary>
		/// Shared by the fluid and curve type parsers. After the work message is rewritten to
		/// target the model's parameter, the new value is read from the type-specific Strings key
		/// and the request becomes an ordinary "Value" change.
		/// </summary>
		private MessageType ParseChangeParameterTypeMessage(out IBaseSimulationData result,
			string parameterDataType, string changeTypeItemMsgKey)
		{
			var changeParameterData = UpdateWorkToChangeModelParameterType(parameterDataType);

			// A model that was not found leaves the ids unset, and a model without a matching
			// parameter leaves ParameterId 0, so both cases end here as Unknown.
			if (changeParameterData.SimulationName == null || changeParameterData.ParameterId == 0 ||
			    changeParameterData.ParameterOwnerId == 0)
			{
				result = null;
				return MessageType.Unknown;
			}

			// The value still sits under the type-specific key here; only ChangeParameter's path
			// without a flattened name renames it to "Value".
			if (work.DirtyItems[0].Strings != null && work.DirtyItems[0].Strings.TryGetValue(changeTypeItemMsgKey, out var value))
			{
				changeParameterData.ParameterValue = value;
				changeParameterData.AttributeType = "Value";
				result = changeParameterData;
				return MessageType.ChangeParameter;
			}

			result = null;
			return MessageType.Unknown;
		}

		/// <summary>
		/// Looks for parameters that match the NextGenSimulation FluidType or CurveType based on the parameterDataType and if found
		/// will map to the Server's ChangeParameterData to apply the change.
		/// </summary>
		/// <param name="parameterDataType"></param>
		/// <returns></returns>
		private ChangeParameterData UpdateWorkToChangeModelParameterType(string parameterDataType)
		{
			// This has side effects on the shared work message. Its ObjectId becomes the model's
			// id, and its first item is renamed to the parameter and retyped as "Parameter", so
			// later steps treat it as a normal parameter change.
			var changeParameterData = new ChangeParameterData();

			// Only the first dotted segment of NameKey names the simulation.
			var simulationName = work.NameKey.Split('.')[0];
			var simulationModel = GetSimulationModelFromClientWork(simulationName);

			changeParameterData.SimulationName = simulationName;

			if (simulationModel != null)
			{
				var itemMsg = work.DirtyItems[0];
				// The model name is captured before the item name is overwritten with the
				// parameter name below.
				changeParameterData.ModelInstanceName = itemMsg.Name;
				work.ObjectId = simulationModel.ObjectId;
				var parameterInstance = GetParameterByType(parameterDataType, simulationModel);
				if (parameterInstance != null)
				{
					changeParameterData.ParameterName = simulationModel.Name + "." +
					                                    parameterInstance.Name;
					itemMsg.ItemType = "Parameter";
					itemMsg.Name = parameterInstance.Name;
					itemMsg.ObjectId = parameterInstance.ObjectId;
					changeParameterData.ParameterId = parameterInstance.ObjectId;
				}

				// Set even when no parameter was found; the caller rejects that case through the
				// zero ParameterId check.
				changeParameterData.ParameterOwnerId = work.ObjectId;
			}

			return changeParameterData;
		}

		/// <summary>
		/// Maps the type string to the library enum and returns the first parameter of that type on
		/// the model. It returns null for an unknown type string or when no parameter matches.
		/// </summary>
		private IParameterInstance GetParameterByType(string parameterDataType, IModelBase modelBase)
		{
			LmParameterDataType convertedParameterType;
			switch (parameterDataType)
			{
				case FluidTypeParameterDataType:
					convertedParameterType = LmParameterDataType.FluidType;
					break;
				case CurveTypeParameterDataType:
					convertedParameterType = LmParameterDataType.CurveType;
					break;
				default:
					return null;
			}

			return modelBase.GetParameters()
				.FirstOrDefault(b => b.LmParameterDataType == convertedParameterType);
		}

		/// <summary>
		/// Finds a model instance within a simulation meant to be synchronized by an incoming message from a client
		/// </summary>
		/// <param name="simName">the simulation name</param>
		/// <returns>a model instance that is within the specified simulation that will be updated using the client's associated IUOWMessage</returns>
		private IModelBase GetSimulationModelFromClientWork(string simName)
		{
			// Finds the model named by the first dirty item in the main flowsheet. Returns null
			// when the simulation is not loaded or the match is not an IModelBase.
			var simulation = FindSimulation(simName);
			if (simulation != null)
			{
				var itemMsg = work.DirtyItems[0];
				return simulation.MainIFlowsheet.FindModel(itemMsg.Name) as IModelBase;
			}

			return null;
		}

		/// <summary>
		/// Parses the UOW message that simulation update work (messages like ChangeParameter MessageType.ChangeParameter)
		/// </summary>
		/// <param name="result"></param>
		/// <returns></returns>
		private MessageType ParseChangeParameterMessage(out IBaseSimulationData result)
		{
			var changeParameterData = new ChangeParameterData();

			var theNameKey = work.NameKey;

			// A NameKey with a single segment, or with "Models" as its second segment, is not
			// treated as a parameter change.
			var nameKeyList = theNameKey.Split('.');

			changeParameterData.SimulationName = nameKeyList[0];

			if (nameKeyList.Length < 2 || (nameKeyList.Length > 1 && nameKeyList[1] == "Models"))
			{
				result = null;
				return MessageType.Unknown;
			}

			// Owner and parameter ids come from the work message and its first dirty item; only
			// the first item is parsed even when several are dirty.
			changeParameterData.ParameterOwnerId = work.ObjectId;
			changeParameterData.ParameterId = work.DirtyItems[0].ObjectId;

			changeParameterData.ParameterName = work.DirtyItems[0].Name;

			var simulation = simulationManager.FindSimulation(nameKeyList[0]);
			if (simulation == null)
			{
				result = null;
				return MessageType.Unknown;
			}

			// This runs before the typed parsers because they all read ParameterFlattenName and
			// ParentModelName. A simulation that is not loaded comes back as Unknown above.
			UpdateParameterFlattenName(changeParameterData, nameKeyList, simulation.MainFlowsheet.Name);

			// Parsers run in a fixed order and the first one that recognises a key wins: bools,
			// then strings, then ints, then doubles. A string value therefore beats a numeric one,
			// and an int beats a double in the same item.
			if (ParseChangeParameterBools(out result, changeParameterData, out var messageType))
			{
				return messageType;
			}

			if (ParseChangeParameterStrings(out result, changeParameterData, out messageType))
			{
				return messageType;
			}

			if (ParseChangeParameterInts(out result, changeParameterData, out messageType))
			{
				return messageType;
			}

			if (ParseChangeParameterDoubles(out result, changeParameterData, out messageType))
			{
				return messageType;
			}

			result = null;
			return MessageType.Unknown;
		}

		/// <summary>
		/// Besides its own matches, this always copies the set-by-user and array index data into
		/// parsed, so later parsers carry them even when it returns false.
		/// </summary>
		private bool ParseChangeParameterBools(out IBaseSimulationData result, ChangeParameterData parsed, out MessageType messageType)
		{
			result = null;
			messageType = MessageType.Unknown;

			var arrayIndex = parsed.ArrayIndexName;
			var isSetByUser = parsed.IsSetByUser;

			var bools = work.DirtyItems[0].Bools;

			ParseParameterSetByUserFlag(bools, ref arrayIndex, ref isSetByUser);

			parsed.ArrayIndexName = arrayIndex;
			parsed.IsSetByUser = isSetByUser;

			if (bools != null)
			{
				if (bools.TryGetValue("IsUomSetByUser", out var isUomSetByUser))
				{
					parsed.IsUomSetByUser = isUomSetByUser;
				}

				// IsTrackingGlobalOff is checked before IsFavorite; if both are sent, only the
				// tracking change is returned.
				if (bools.TryGetValue("IsTrackingGlobalOff", out var isTrackingGlobalOff))
				{
					parsed.IsTrackingGlobalOff = isTrackingGlobalOff;
					parsed.AttributeType = nameof(ChangeParameterData.IsTrackingGlobalOff);

					messageType = MessageType.ChangeParameter;
					result = parsed;
					return true;
				}
				if (bools.TryGetValue(nameof(ChangeParameterData.IsFavorite), out var isFavorite))
				{
					parsed.IsFavorite = isFavorite;
					parsed.AttributeType = nameof(ChangeParameterData.IsFavorite);

					messageType = MessageType.ChangeParameter;

					//the isFavoriteOverridden bool may not have been defined in the UOW since it may match the system value
					//if it isn't there a default of false is assigned
					if (bools.TryGetValue(nameof(ChangeParameterData.IsFavoriteOverridden), out var isFavoriteOverridden))
					{
						parsed.IsFavoriteOverridden = isFavoriteOverridden;
					}

					result = parsed;
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Reads either an array-element flag such as "IsSetByUser[3]" or the plain "IsSetByUser"
		/// flag. An array-element key takes precedence, and the ref values stay unchanged when
		/// neither key is present.
		/// </summary>
		public static void ParseParameterSetByUserFlag(Dictionary<string, bool> bools, ref string arrayName,
			ref bool? setByUserFlag)
		{
			if (bools != null)
			{
				// FirstOrDefault on a dictionary yields a default pair with a null key when
				// nothing matches, which the IsNullOrEmpty check below catches.
				var tagIsSetByUserArray = bools.FirstOrDefault(b => b.Key.Contains("IsSetByUser["));
				if (!string.IsNullOrEmpty(tagIsSetByUserArray.Key))
				{
					var openingBracket = tagIsSetByUserArray.Key.IndexOf('[');
					// Takes the text between "[" and the last character, assuming the key ends
					// with "]". Example: "IsSetByUser[3]" has length 14 and "[" at index 11, so
					// Substring(12, 1) yields "3". Empty brackets yield an empty string, and
					// nothing is set.
					var arrayLocation = tagIsSetByUserArray.Key.Substring(openingBracket + 1,
						tagIsSetByUserArray.Key.Length - openingBracket - 2);

					if (!string.IsNullOrEmpty(arrayLocation))
					{
						arrayName = arrayLocation;
						setByUserFlag = tagIsSetByUserArray.Value;
					}
				}
				else if (bools.TryGetValue("IsSetByUser", out var isSetByUser))
				{
					setByUserFlag = isSetByUser;
				}
			}
		}

		private bool ParseChangeParameterStrings(out IBaseSimulationData result, ChangeParameterData parsed, out MessageType messageType)
		{
			result = null;
			messageType = MessageType.Unknown;

			var strings = work.DirtyItems[0].Strings;

			if (ParseParameterValue(strings, out string arrayIndexName, out string parameterValueString))
			{
				parsed.ArrayIndexName = arrayIndexName;
				// An empty string value is stored as null.
				parsed.ParameterValue = string.IsNullOrEmpty(parameterValueString) ? null : parameterValueString;
				parsed.AttributeType = "Value";
				result = parsed;

				messageType = MessageType.ChangeParameter;
				// More than one dirty item marks the request as a multi-parameter change, though
				// parsed holds only the first item's data.
				if (work.DirtyItems.Length > 1)
				{
					messageType = MessageType.ChangeMultipleParameter;
				}

				return true;
			}

			if (strings != null)
			{
				// The client's ServerDisplayUnits and ServerParameterType keys map onto the
				// DisplayUnits and VarType attribute types that UpdateParameterInstanceAttribute
				// switches on.
				if (strings.TryGetValue(nameof(ChangeParameterData.ServerDisplayUnits), out parameterValueString))
				{
					parsed.DisplayUnits = parameterValueString;
					parsed.AttributeType = nameof(ChangeParameterData.DisplayUnits);
					result = parsed;

					messageType = MessageType.ChangeParameter;
					return true;
				}

				if (strings.TryGetValue(nameof(ChangeParameterData.ServerParameterType), out parameterValueString))
				{
					parsed.VarType = parameterValueString;
					parsed.AttributeType = nameof(ChangeParameterData.VarType);
					result = parsed;

					messageType = MessageType.ChangeParameter;
					return true;
				}

				if (strings.TryGetValue("Rename", out parameterValueString))
				{
					parsed.NewName = parameterValueString;
					parsed.AttributeType = "Rename";
					result = parsed;

					messageType = MessageType.ChangeParameter;
					return true;
				}

				if (strings.TryGetValue(Description, out parameterValueString))
				{
					parsed.Description = parameterValueString;
					parsed.AttributeType = Description;
					result = parsed;

					messageType = MessageType.ChangeParameter;
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Runs last of the parsers. It checks the value, then ServerMinValue, then ServerMaxValue,
		/// and the first key present decides the attribute.
		/// </summary>
		private bool ParseChangeParameterDoubles(out IBaseSimulationData result, ChangeParameterData parsed, out MessageType messageType)
		{
			result = null;
			messageType = MessageType.Unknown;

			var doubles = work.DirtyItems[0].Doubles;

			if (doubles != null)
			{
				if (ParseParameterValue(doubles, out string arrayIndexName, out double parameterValue))
				{
					parsed.ArrayIndexName = arrayIndexName;
					parsed.ParameterValue = parameterValue;
					parsed.AttributeType = "Value";
					result = parsed;

					messageType = MessageType.ChangeParameter;
					return true;
				}

				if (doubles.TryGetValue(nameof(ChangeParameterData.ServerMinValue), out parameterValue))
				{
					parsed.MinValue = parameterValue;
					parsed.AttributeType = "Min";
					result = parsed;

					messageType = MessageType.ChangeParameter;
					return true;
				}

				if (doubles.TryGetValue(nameof(ChangeParameterData.ServerMaxValue), out parameterValue))
				{
					parsed.MaxValue = parameterValue;
					parsed.AttributeType = "Max";
					result = parsed;

					messageType = MessageType.ChangeParameter;
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Uses the same key order as the doubles parser but runs before it, so an int entry wins
		/// over a double entry for the same attribute.
		/// </summary>
		private bool ParseChangeParameterInts(out IBaseSimulationData result, ChangeParameterData parsed, out MessageType messageType)
		{
			result = null;
			messageType = MessageType.Unknown;

			var ints = work.DirtyItems[0].Ints;

			if (ints != null)
			{
				if (ParseParameterValue(ints, out string arrayIndexName, out int parameterValue))
				{
					parsed.ArrayIndexName = arrayIndexName;
					parsed.ParameterValue = parameterValue;
					parsed.AttributeType = "Value";
					result = parsed;

					messageType = MessageType.ChangeParameter;
					return true;
				}

				if (ints.TryGetValue(nameof(ChangeParameterData.ServerMinValue), out parameterValue))
				{
					parsed.MinValue = parameterValue;
					parsed.AttributeType = "Min";
					result = parsed;

					messageType = MessageType.ChangeParameter;
					return true;
				}

				if (ints.TryGetValue(nameof(ChangeParameterData.ServerMaxValue), out parameterValue))
				{
					parsed.MaxValue = parameterValue;
					parsed.AttributeType = "Max";
					result = parsed;

					messageType = MessageType.ChangeParameter;
					return true;
				}
			}

			return false;
		}
	}
}
