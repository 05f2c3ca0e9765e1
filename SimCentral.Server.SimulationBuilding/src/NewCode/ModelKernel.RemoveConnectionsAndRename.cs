using Ixvoto.Utilities;
using Ixvoto.Utilities.DependencyContainer;
using Ixvoto.Utilities.Utilities;
using MoreLinq.Extensions;
using Newtonsoft.Json;
using SimCentral.Server.LibraryManagement.Engineering.Connections;
using SimCentral.Server.LibraryManagement.Engineering.Models;
using SimCentral.Server.LibraryManagement.Engineering.Parameters;
using SimCentral.Server.LibraryManagement.Engineering.Variables;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.Solver.Interfaces;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using static Ixvoto.Utilities.Utilities.Extensions;

namespace NewCode
{
	public partial class ModelKernel : IModelBase
	{
		private int RemoveInternalPortConnection(IConnection c, Simulation simulation)
		{
			int num = 0;
			// An iterator lambda can produce several connectors for one connection, so all of them
			// are removed. The ToList snapshot is needed because removal changes Connectors while
			// the loop runs.
			if (c.State.StartIteratorLambdaExpression != null)
			{
				foreach (Connector connector in Connectors.Where(a => a.ConnectionType == c).ToList())
				{
					num += RemoveInternalPortConnection(connector, c, simulation);
				}
			}
			else
			{
				Connector connector = Connectors.FirstOrDefault(a => a.ConnectionType == c);
				if (connector != null)
				{
					return RemoveInternalPortConnection(connector, c, simulation);
				}
				return 0;
			}
			return num;
		}

		private bool InvolvesBoundaryPort(ModelKernel fromPortModelKernel, ModelKernel toPortModelKernel)
		{
			//Not processing wallPort decrements and updatewallports here due to performance considerations.
			if (fromPortModelKernel.WallPortConnectorId != -1L || toPortModelKernel.WallPortConnectorId != -1L)
			{
				return true;
			}

			return false;
		}

		private int RemoveInternalPortConnection(Connector connector, IConnection c, Simulation simulation)
		{
			var fromPortModelKernel = (ModelKernel)connector.FromPortModel;
			var toPortModelKernel = (ModelKernel)connector.ToPortModel;
			if (fromPortModelKernel == null || toPortModelKernel == null)
			{
				// This occurs when the M.C has deleted a connector which was created by a connection < 2 seconds prior (and therefore couldn't have run once, if ever at all).
				return 0;
			}

			// This is how we store which ports are actually used, since from and to can be flipped depending on various settings (q-dp, and so on)
			Port fromPort = (Port)fromPortModelKernel.container;
			Port toPort = (Port)toPortModelKernel.container;

			RemovePortConnectionInner(simulation, fromPortModelKernel, toPortModelKernel);

			// Connections that touch a wall port skip the per-port count decrement.
			if (!InvolvesBoundaryPort(fromPortModelKernel, toPortModelKernel))
			{
				fromPort.DecrementConnectionCountWithoutUpdateWallPort(simulation, fromPort.Name);
				toPort.DecrementConnectionCountWithoutUpdateWallPort(simulation, toPort.Name);
			}

			// When the connector is not in the list, 0 is returned, but the port connection data
			// and counts above have already been changed.
			if (Connectors.Remove(connector))
			{
				ConnectorCount--;
				simulation.PrimaryKeyDictionary.RemoveItem(connector);
				return 1;
			}

			return 0;
		}

		public static void RemovePortConnectionInner(Simulation simulation, ModelKernel fromPortModelKernel, ModelKernel toPortModelKernel)
		{
			if (fromPortModelKernel == null || toPortModelKernel == null)
			{
				return;
			}

			// Remove subvariables.
			for (var n = 0; n < fromPortModelKernel.ParameterCount; n++)
			{
				var fromPortParameter = (AbstractParameter)fromPortModelKernel.Parameters[n];
				var toPortParameter = (AbstractParameter)toPortModelKernel.Parameters[n];

				fromPortParameter.RemoveParameterFromConnectionRef(simulation, toPortParameter.ObjectId);
				toPortParameter.RemoveParameterFromSourceConnectionRef(fromPortParameter.ObjectId);
				toPortParameter.ResetIsReadonly(simulation);
			}
			for (var n = 0; n < fromPortModelKernel.VariableCount; n++)
			{
				ref var fromPortVariable = ref fromPortModelKernel.Variables.A[n];
				ref var toPortVariable = ref toPortModelKernel.Variables.A[n];

				RemoveVariableConnectionInner(simulation, ref fromPortVariable, ref toPortVariable, fromPortModelKernel, toPortModelKernel);
			}

		}


		public int ProcessModelConnection(IConnection c, Simulation sim)
		{
			var numConnectionsProcessed = 0;

			// quickly check submodels and filter out those that we don't care about.
			List<ModelXHandle> fromPortModelParents = FindSubmodels(c.ConnectionTo?.RelativePath, c.ConnectionToSplitPos);
			// fromPortModelParents is resolved from the To path. Every from/to pair is processed,
			// so the count returned is the product of the two list sizes.
			List<ModelXHandle> fromXHandles = FindSubmodels(c.ConnectionFrom?.RelativePath, c.ConnectionFromSplitPos);
			foreach (ModelXHandle fromModelHandle in fromXHandles)
			{
				foreach (ModelXHandle toModelHandle in fromPortModelParents)
				{
					Submodel fromSubModel = fromModelHandle.Submodel;
					Submodel toSubModel = toModelHandle.Submodel;
					SubmodelSvc.ReplaceTargetModelBySourceModel(toSubModel, fromSubModel, sim);
					// The related connection is updated only when the two handles belong to
					// different models.
					if (toModelHandle.Model != fromModelHandle.Model)
					{
						toModelHandle.Model.UpdateRelatedConnection(sim, toSubModel.ConnectionSources, toSubModel.Type, null, true);
					}
					numConnectionsProcessed++;
				}
			}
			
			return numConnectionsProcessed;
		}

		private int RemoveModelConnection(IConnection c, Simulation sim)
		{
			var numConnectionsProcessed = 0;
			List<ModelXHandle> fromPortModelParents = FindSubmodels(c.ConnectionTo?.RelativePath, c.ConnectionToSplitPos);
			foreach (ModelXHandle fromModelHandle in FindSubmodels(c.ConnectionFrom?.RelativePath, c.ConnectionFromSplitPos))
			{
				foreach (ModelXHandle toModelHandle in fromPortModelParents)
				{
					Submodel fromSubModel = fromModelHandle.Submodel;
					Submodel toSubModel = toModelHandle.Submodel;
					InnerRemoveModelConnection(sim, fromSubModel, toSubModel);
					numConnectionsProcessed++;

				}
			}
			return numConnectionsProcessed;
		}

		public static void InnerRemoveModelConnection(Simulation sim, Submodel mFromSubModel, Submodel mToSubModel)
		{
			// For a model reference, the variable connections for its type are removed before the
			// reference links are dropped.
			if (mToSubModel.IsModelReference())
			{
				ModelKernel modelKernel = ((ModelKernel)mToSubModel.Owner);
				modelKernel.RemoveVariableConnectionsForMatchingModelType(sim, mToSubModel.Type);
			}

			// Remove mutual model reference
			ModelReferenceHelper.GetModelReference(mToSubModel).RemoveSourceModelConnections(mFromSubModel);
			ModelReferenceHelper.GetModelReference(mFromSubModel).RemoveTargetModelConnections(mToSubModel);

			// LastOrDefault returns 0 when no sources remain, and 0 is treated as "no source". The
			// most recently added remaining source becomes the new target type.
			var latestModelType = ModelReferenceHelper.GetModelReference(mToSubModel).SourceModelConnections.LastOrDefault();
			if (latestModelType != 0 && sim.PrimaryKeyDictionary.TryGetValueFromHandle(latestModelType, out var sourceModelInstance))
			{
				SubmodelSvc.ReplaceTargetModelBySourceModel(mToSubModel, (Submodel)sourceModelInstance, sim);
			}
			else if (!mToSubModel.IsModelReference())
			{
				// Reset ModelType to original
				var mTemplate = ((LmModelBase)((IModelBase)mToSubModel.Owner).SourceModelType).ModelTemplateDictionary[mToSubModel.Name];
				var newModelType = sim.FindModelType(mTemplate.ModelType);

				mToSubModel.SetModelTypeSource(sim, newModelType); // type of the submodel template
				// Every array element is replaced by a fresh kernel built from the template type.
				// The old kernels and their state are discarded.
				var modelKernels = mToSubModel.Arr.Element;

				int size = modelKernels.Length; // avoid multiple array length lookups
				for (int i = 0; i < size; i++)
				{
					// The index is cast to short, so this relies on array sizes fitting in a
					// short.
					modelKernels[i] = new ModelKernel(sim, mToSubModel, (short)i);
					modelKernels[i].SetType(sim, true);

					var mk = (ModelKernel)modelKernels[i].Owner;
					if (mk.HasSolverError)
					{
						mk.ChildSolverErrorChanged(false);
					}

					if (mk.HasSpecificationError)
					{
						mk.ChildSpecificationErrorChanged(false);
					}

					mk.UpdateVariableConnectionsForMatchingModelType(sim, mToSubModel.Type);
				}
			}

			// This is a helper flag to indicate that something has changed during runtime for Mtrl/Engy algorithm
			mToSubModel.Revision++;
		}

		private void RemoveExistingConnectionByMatchingSubmodelOrPortType(IConnection connectionType, Simulation sim, ILmModelBase submodelOrPortType)
		{
			string toPath = connectionType.ConnectionTo.RelativePath;
			List<int> toIndices = connectionType.ConnectionToSplitPos;
			string fromPath = connectionType.ConnectionFrom.RelativePath;
			List<int> fromIndices = connectionType.ConnectionFromSplitPos;
			UpdateFromToPathIfAnExpressionIsUsed(connectionType, sim, ref toPath, ref toIndices, ref fromPath, ref fromIndices, false);

			if (connectionType.IsVariableConnection)
			{
				var toVariableHandles = FindVariables(toPath, toIndices);
				var fromVariableHandles = FindVariables(fromPath, fromIndices);
				var fromPortModelKernels = new List<VariableXHandle>();

				// Handles found from the From path are preferred. The To path is used only when
				// the From path finds nothing.
				if (fromVariableHandles.Count > 0)
				{
					fromPortModelKernels = fromVariableHandles;
				}
				else if (toVariableHandles.Count > 0)
				{
					fromPortModelKernels = toVariableHandles;
				}

				foreach (VariableXHandle fromPortModelKernel in fromPortModelKernels)
				{
					// Remove subvariables.
					ref var fromPortVariable = ref fromPortModelKernel.model.Variables.A[fromPortModelKernel.varIndex];

					// The connected references are snapshotted so that removals inside the loop do
					// not alter the sequence being enumerated.
					foreach ((long objectId, bool flowTransform) in fromPortVariable.ConnectedVariablesRef.ToList())
					{
						if (sim.PrimaryKeyVariableDictionary.TryGetValue(objectId, out var result))
						{
							var toPortVariableModel = (ModelKernel)result.Item1;
							// Only connections whose far end has the given model type are removed,
							// compared ignoring case.
							if (toPortVariableModel.ModelType.Equals(submodelOrPortType.ModelType, StringComparison.OrdinalIgnoreCase))
							{
								ref var toPortVariable = ref toPortVariableModel.Variables.A[result.Item2];

								RemoveVariableConnectionInner(sim, ref fromPortVariable, ref toPortVariable,
									fromPortModelKernel.model, toPortVariableModel);
							}

						}
					}
				}
			}
			else if (connectionType.IsParameterConnection)
			{
				// The list names are swapped relative to the paths. The handles found from the
				// From path (toPortModelKernels) are still the ones preferred below.
				var fromPortModelKernels = FindParameters(toPath, toIndices, this, connectionType);
				var toPortModelKernels = FindParameters(fromPath, fromIndices, this, connectionType);
				var fromPortModelKernels2 = new List<AbstractParameterXHandle>();

				if (toPortModelKernels.Count > 0)
				{
					fromPortModelKernels2 = toPortModelKernels;
				}
				else if (fromPortModelKernels.Count > 0)
				{
					fromPortModelKernels2 = fromPortModelKernels;
				}

				foreach (AbstractParameterXHandle fromPortModelKernel in fromPortModelKernels2)
				{
					// The connected references are copied to an array because the entries are
					// removed during the loop.
					foreach (var objectId in fromPortModelKernel.Param.ConnectedParametersRef.ToArray())
					{
						if (sim.PrimaryKeyParameterDictionary.TryGetValue(objectId, out var result))
						{
							if (((ModelKernel)result.Owner).ModelType.Equals(
								submodelOrPortType.ModelType, StringComparison.OrdinalIgnoreCase))
							{
								AbstractParameter toPortParameter = (AbstractParameter)result;

								fromPortModelKernel.Param.RemoveParameterFromConnectionRef(sim, objectId);
								toPortParameter.RemoveParameterFromSourceConnectionRef(fromPortModelKernel.Param.ObjectId);
								fromPortModelKernel.Param.ResetIsReadonly(sim);
								toPortParameter.ResetIsReadonly(sim);
							}
						}
					}
				}
			}
		}

		public System.Threading.Tasks.Task<AnalyzeAndSolveResult> RenameModelInstance(string currentName, string newName, out ISimObject simObject, IModelBase parentModel)
		{
			var analyzeAndSolveResultInstance = AnalyzeAndSolveResult.CompletedTask;

			// Name is only unique per parent flowsheet in the case of boundary conditions or subModels,
			// but since connections (and even models) can be components of other models, it should be checked all the way to root.
			bool isProcessingRequest = false;
			// Connectors are searched before submodels, so a connector with the same name
			// (ignoring case) takes precedence.
			simObject = Connectors?.FirstOrDefault((Connector c) => c.Name.Equals(currentName, StringComparison.OrdinalIgnoreCase));
			if (simObject is null)
			{
				simObject = Models.FirstOrDefault((Submodel c) => c.Name.Equals(currentName, StringComparison.OrdinalIgnoreCase));
			}
			SimCentral.Server.SimulationBuilding.Engineering.Simulations.ISimulation simulation = GetSimulation();
			// Validation runs before any state changes, so a rejected name throws and leaves
			// everything untouched.
			ValidateChildrenOnRename(currentName, newName, simObject, parentModel);

			//need to rename variables in Flowsheet Equations
			if (simObject is Submodel sm)
			{
				//get parent full name
				string parentNameBeforeRename = sm.GetSubmodelFullName();

				IConnectionModel cm = Connectors?.OfType<IConnectionModel>().FirstOrDefault((IConnectionModel c) => c.ReferencedModelInstance.Name.Equals(currentName, StringComparison.OrdinalIgnoreCase));

				sm.Type.Name = newName;

				if (cm is object)
				{
					((ConnectorModel)cm).SetStreamName((Simulation)simulation, newName);

					//need to invalidate Eqns in order to be able to analyze and solve correctly
					isProcessingRequest = InvalidateEquations((Connector)cm, simulation);
				}

				//need to update variable names in Flowsheet Eqns from isubmodel.XXX to newName.XXX
				ProcessRelatedFSEqnsDueToRenameOfModel(simulation, sm, parentNameBeforeRename);
			}
			else
			{
				Connector renameObject = (Connector)simObject;
				renameObject.SetStreamName((Simulation)simulation, newName);

				isProcessingRequest = InvalidateEquations(renameObject, simulation);
			}

			foreach (IModelEventHandler evt in ModelHelpers.ModelEventHandlers)
			{
				evt.OnModelRenamed((IModelInstance)simObject, currentName, (ISimulationInternal)simulation);
			}

			if (parentModel is Flowsheet flowsheet)
			{
				flowsheet.UpdateSubmodelsCollection(currentName, newName, simObject);
			}

			simObject.Revision++;

			simulation.FlowsheetVarsRevId++;

			// Since product/supply may have been renamed, it requires an analyze
			if (((Simulation)simulation).CheckIfAnalyzeIsRequiredDueToFlowsheetEquations() || isProcessingRequest)
			{
				((ISimulationInternal)simulation).SetNeedsSolveAnalyzeForTopObject(true, true, false);
				simulation.AnalyzeAndSolve(null, false, simulation.MainFlowsheet);
			}
			else
			{
				simulation.StopIntegrating();
			}

			// The save result is attached to the returned task whichever path was taken above.
			return analyzeAndSolveResultInstance.With(((ISimulationInternal)simulation).Save(true));
		}

		private static void ProcessRelatedFSEqnsDueToRenameOfModel(SimCentral.Server.SimulationBuilding.Engineering.Simulations.ISimulation simulation,  Submodel sm, string smOldName)
		{
			// Equations aren't always sub model specific. We have to check every "singular" equation for variables that are named after this submodel and correct them.
			// We also don't use GetEquationsInModel because it, for our purposes, excludes all submodel equations from the flowsheet.
			var feqs = ((Flowsheet)simulation.MainFlowsheet).Model.Equations;
			if (feqs is null)
			{
				return;
			}

			foreach (IFlowsheetEquation feqn in feqs)
			{
				var simVarHandles = ((Equation)feqn).VariableObjectIdMap;
				if (feqn is ISystemEquation sysEqn)
				{
					// Record the totalized variable if at least one variable within matches the included model
					foreach (long id in simVarHandles.Values)
					{
						if (((ISimulationInternal)simulation).PrimaryKeyVariableDictionary.TryGetValue(id, out (ISimObject, int) valueTuple))
						{
							var varModel = (ModelKernel)valueTuple.Item1;
							// This matches variables owned by the submodel itself or by any nested
							// submodel or port below it.
							if (IfSubmodelObjectIdMatches(varModel, sm.ObjectId))
							{
								int modelVarIndex = valueTuple.Item2;
								ref var Variable = ref varModel.Variables.A[modelVarIndex];
								sysEqn.RecordTotalizedVar(Variable.LmVariableType, (ISimulationInternal)simulation, null);
								// One matching variable is enough, so each system equation records
								// its totalized variable at most once per rename.
								break; // Match found, break this foreach
							}
						}
					}
				}
				else
				{
					ProcessRelatedFSEqnsDueToRenameOfModel(simulation, feqn, sm, smOldName);
				}
			}
		}

		private static void ProcessRelatedFSEqnsDueToRenameOfModel(SimCentral.Server.SimulationBuilding.Engineering.Simulations.ISimulation simulation, IFlowsheetEquation feqn, Submodel sm, string smOldName)
		{
			Flowsheet mainFlowsheet = (Flowsheet)simulation.MainFlowsheet;
			string oldFormula = feqn.Formula;

			foreach (var id in ((Equation)feqn).VariableObjectIdMap.Values)
			{
				if (((ISimulationInternal)simulation).PrimaryKeyVariableDictionary.TryGetValue(id, out (ISimObject, int) tuple))
				{
					var varModel = (ModelKernel)tuple.Item1;

					if (sm.ExtensionModel == false && IfSubmodelObjectIdMatches(varModel, sm.ObjectId))
					{
						int varIndex = tuple.Item2;
						ref var Variable = ref varModel.Variables.A[varIndex];

						string varNameInEqnBeforRename = $"{varModel.GetSubmodelFullName()}.{Variable.Name}";
						// At this point sm.Name already holds the new name, because sm.Type.Name
						// was set before this runs. So the first string carries the new name and
						// the replacement turns it back into the old-name form. For example, with
						// submodel M1 renamed M2, "F.M2.T" becomes "F.M1.T". The old-name entry is
						// removed and the new-name entry added for this equation.
						string varNameInEqnAfterRename = Ixvoto.Utilities.StringUtilities.ReplaceWholeWord(varNameInEqnBeforRename, sm.Name, smOldName, RegexOptions.IgnoreCase);

						sm.RemoveReferencedByEquation(varNameInEqnAfterRename, feqn.ObjectId);
						sm.AddReferencedByEquation(varNameInEqnBeforRename, feqn.ObjectId);

						// The formula is accumulated across all matching variables and written
						// back only once, after the loop.
						oldFormula = ReplaceModelReferenceInFormula(oldFormula, smOldName, sm.Name);
					}
				}
			}

			// This is called for every non-system equation, even when no variable matched and the
			// formula is unchanged.
			mainFlowsheet.ChangeFlowsheetEquation(feqn, oldFormula);
		}

		public static string ReplaceModelReferenceInFormula(string formula, string oldModelName, string newModelName)
		{
			formula.ThrowIfStringNullOrEmptyArgument(nameof(formula));
			oldModelName.ThrowIfStringNullOrEmptyArgument(nameof(oldModelName));
			newModelName.ThrowIfStringNullOrEmptyArgument(nameof(newModelName));

			// Example: "G-325 Trays" -> "G315 Trays RENAMED"
			var quotedOld = "\"" + oldModelName + "\"";
			// The quoted form is checked first, so an already-quoted name keeps its quotes. For
			// example, "G-325 Trays".T with new name X becomes "X".T.
			if (formula.Contains(quotedOld, StringComparison.OrdinalIgnoreCase))
			{
				return ReplaceModelNameInFormula(formula, quotedOld, "\"" + newModelName + "\"");
			}

			// Example: valid model with "-" -> valid model with " " and then quote it.
			if (RequiresQuoting(newModelName))
			{
				// This preserves multi-length strings, regardless of word seperators
				return ReplaceModelNameInFormula(formula, oldModelName, "\"" + newModelName + "\"");
			}

			// set proper casing
			return Ixvoto.Utilities.StringUtilities.ReplaceWholeWord(formula, oldModelName, newModelName, RegexOptions.IgnoreCase);
		}

		private static string ReplaceModelNameInFormula(string formula, string oldName, string newName)
		{
			// Check if oldName is quoted
			if (oldName.Length >= 2 && oldName[0] == '"' && oldName[oldName.Length - 1] == '"')
			{
				// Quotation specific special-case to preserve quotes
				string quotedPattern = Regex.Escape(oldName) + @"(?=\.|\[)";
				return Regex.Replace(formula, quotedPattern, newName, RegexOptions.IgnoreCase);
			}
			else
			{
				// Original logic for unquoted names
				string unquotedPattern = @"\b" + Regex.Escape(oldName) + @"\b(?=\.|\[)";
				return Regex.Replace(formula, unquotedPattern, newName, RegexOptions.IgnoreCase);
			}
		}

		private static bool RequiresQuoting(string modelName)
		{
			// Model names must start with a letter and can contain letters, digits, and underscores
			// Any other characters require quoting
			if (!char.IsLetter(modelName[0]))
			{
				return true;
			}

			for (int i = 1; i < modelName.Length; i++)
			{
				char c = modelName[i];
				if (!char.IsLetterOrDigit(c) && c != '_')
				{
					return true;
				}
			}

			return false;
		}

		private bool InvalidateEquations(Connector connector, SimCentral.Server.SimulationBuilding.Engineering.Simulations.ISimulation simulation)
		{
			var isProcessingRequestRequired = false;

			// Need to invalidate equations that reference the connector
			isProcessingRequestRequired = ValidateConnectorPortsAndInvalidateEquations(connector.FromPortModel, simulation);
			// The call is placed before the || so that the to-port equations are always
			// invalidated, even when the from-port already returned true.
			isProcessingRequestRequired = ValidateConnectorPortsAndInvalidateEquations(connector.ToPortModel, simulation) || isProcessingRequestRequired;

			return isProcessingRequestRequired;
		}

		private bool ValidateConnectorPortsAndInvalidateEquations(ISimObject portModel, SimCentral.Server.SimulationBuilding.Engineering.Simulations.ISimulation simulation)
		{
			var isAnalyzeRequiredForSolving = false;
			if (portModel is object)
			{
				var portModelOwner = (ModelKernel)portModel.Owner;
				isAnalyzeRequiredForSolving = InvalidateEquationFormulationCache(portModelOwner, simulation);
			}
			return isAnalyzeRequiredForSolving;
		}

		private static bool IfSubmodelObjectIdMatches(ModelKernel varModelKernel, long objectId)
		{
			IModelBase varModelOwner = varModelKernel.container;
			if (objectId == varModelOwner.ObjectId)
			{
				return true;
			}

			ISimObject varOwner = varModelKernel.Owner;
			// This walks up through enclosing submodels and ports until it reaches a container
			// that is neither, checking each container's ObjectId.
			while (varModelOwner is Submodel || varModelOwner is Port)
			{
				varModelOwner = ((ModelKernel)varOwner).container;
				if (objectId == varModelOwner.ObjectId)
				{
					return true;
				}
				varOwner = varModelOwner.Owner;
			}

			return false;
		}

		internal void ValidateChildrenOnRename(string currentName, string newName, ISimObject simObject, IModelBase parentModel)
		{
			ValidateInputNewName(newName, currentName, simObject.ItemType);

			// When the names differ only by case, only the blank-name check applies. The
			// uniqueness and name-rule checks are skipped, which allows a case-only rename.
			if (!currentName.Equals(newName, StringComparison.OrdinalIgnoreCase))
			{
				ValidateInputNewNameWithGraphicalProperties(newName, currentName, simObject.ItemType);
				CheckForOtherTypesMatchingNewName(newName, currentName, simObject, parentModel);
				ModelBase.ValidateNameRule(newName, simObject);
			}
		}

		private bool InvalidateEquationFormulationCache(ModelKernel portModelOwner, SimCentral.Server.SimulationBuilding.Engineering.Simulations.ISimulation simulation)
		{
			var isProcessingRequestRequired = false;
			// This loop handles the port owner's own equations. The loop below handles every
			// nested model and port.
			foreach (IEquation equation in portModelOwner.Equations)
			{
				// A scalar equation does not use multiple units, and therefore the formula does not include [*]
				// We need to update the formulation cache if there are wildcards
				if (!equation.IsScalar)
				{
					var objectExists = equation.SolutionEquationElements;
					if (objectExists is not null)
					{
						var hasFormula = objectExists.Any(eElement => ((ISolnEquation)eElement).Formula is not null);
						if (hasFormula)
						{
							((Equation)equation).InvalidateSolnEquationElements();
							isProcessingRequestRequired = true;
							equation.Revision++;
						}
					}
				}
			}

			foreach (ModelKernel modelkernel in portModelOwner.ModelsAndPortsRecursive)
			{
				foreach (IEquation equation in modelkernel.Equations)
				{
					// A scalar equation does not use multiple units, and therefore the formula does not include [*]
					// We need to update the formulation cache if there are wildcards
					if (!equation.IsScalar)
					{
						var objectExists = equation.SolutionEquationElements;
						if (objectExists is not null)
						{
							var hasFormula = objectExists.Any(eElement => ((ISolnEquation)eElement).Formula is not null);
							if (hasFormula)
							{
								((Equation)equation).InvalidateSolnEquationElements();
								isProcessingRequestRequired = true;
								equation.Revision++;
							}
						}
					}
				}
			}

			return isProcessingRequestRequired;
		}

		private static void ValidateInputNewName(string newName, string oldName, SimObject.ItemTypes objType)
		{
			if (string.IsNullOrWhiteSpace(newName))
			{
				throw new ArgumentException($"{oldName}: Cannot change the name of {objType} '{oldName}' to '{newName}' because it is an invalid name.");
			}
		}

		private void ValidateInputNewNameWithGraphicalProperties(string newName, string oldName, SimObject.ItemTypes objType)
		{
			// Check against any existing diagrams for new name
			if (GraphicalContainer.IsNameInUse(newName))
			{
				throw new ArgumentException($"{oldName}: Cannot change the name of {objType} '{oldName}' to '{newName}' because a graphical object named '{newName}' already exists.");
			}
		}

		private void CheckForOtherTypesMatchingNewName(string newName, string oldName, ISimObject simObject, IModelBase parentModel)
		{
			// Under a flowsheet, uniqueness is checked against that flowsheet's name set.
			// Otherwise it is checked against this model's set.
			var modelCacheHashSet = parentModel is Flowsheet flowsheet ? flowsheet.CreateAllValidNameHashset() : CreateAllValidNameHashset();
			if (modelCacheHashSet.Contains(newName))
			{
				throw new ArgumentException($"{oldName}: Cannot change the name of {simObject.ItemType} '{oldName}' to '{newName}' because '{newName}' already exists.");
			}
		}

		public string ModelInstanceReportWithOptions(ISimulationInternal simulation, IModelInstanceReportStructureOptions options, string header = "Nothing")
		{
			var report = new StringBuilder();
			ModelInstanceReportHeader(header, report);
			SimulationSpecError(report, simulation);

			var thisModel = this;
			var modelInstanceReportOptions = options.ModelInstanceReportOptions;
			var showTooltip = modelInstanceReportOptions.HasFlag(ModelInstanceReportOptions.DisplayTooltipForEquationErrors);

			ModelInstanceReportTooltip(showTooltip, report);
			// If the solver or spec has an error, don't display other details
			string feedbackPrefix = ModelInstanceReportEquationsRecursive(report,
				modelInstanceReportOptions.HasFlag(ModelInstanceReportOptions.DebugFormulaInsteadOfFriendlyFormula));

			ModelInstanceReportExternalEquationsRecursive(report);

			report.AppendLine();
			if (modelInstanceReportOptions.HasFlag(ModelInstanceReportOptions.IncludeHiddenVariables))
			{
				this.ModelInstanceReportVariablesRecursive(report, feedbackPrefix, options);
				this.ModelInstanceReportParametersRecursive(report, (SimCentral.Server.SimulationBuilding.Engineering.Simulations.ISimulation)simulation, feedbackPrefix, options);
			}
			else
			{
				this.ModelInstanceReportHiddenVariablesRecursive(report, feedbackPrefix, options);
				this.ModelInstanceReportHiddenParametersRecursive(report, (SimCentral.Server.SimulationBuilding.Engineering.Simulations.ISimulation)simulation, feedbackPrefix, options);
			}

			if (simulation is object)
			{
				var displayPortConnections = modelInstanceReportOptions.HasFlag(ModelInstanceReportOptions.DisplayPortConnections);
				// Connection report if an Connector is connected to this model
				report.AppendLineIfNotNullOrEmpty(ConnectionReport(feedbackPrefix, (Simulation)simulation, displayPortConnections));

				// Stats for connections
				if (displayPortConnections)
                {
					report.AppendLineIfNotNullOrEmpty(ConnectionStats((Simulation)simulation));
				}
			}

			// We could move this into the connectionreport method as well since it is basically the same as it.
			if (modelInstanceReportOptions.HasFlag(ModelInstanceReportOptions.DisplayPortConnections))
			{
				AppendPortConnectionsReport(report, thisModel);
			}

			// Errors
			if (modelInstanceReportOptions.HasFlag(ModelInstanceReportOptions.DisplayErrors))
			{
				AppendModelInstanceErrorReport(report);
			}

			if (modelInstanceReportOptions.HasFlag(ModelInstanceReportOptions.DisplayExternalEquationCacheReport)
				|| modelInstanceReportOptions.HasFlag(ModelInstanceReportOptions.DisplayExternalEquationDetailsReport))
			{
				AppendExternalEquationSetTypeCacheReport(report);
			}

			return report.ToString();
		}


		/// <summary>
		/// Collects the error state summaries of the given model and of its submodels and ports, keyed by full name.
		/// </summary>
		/// <param name="modelKernel"></param>
		/// <param name="errorReport">Error summaries sorted by full name</param>
		[ExcludeFromCodeCoverage]
		private void GetSortedErrorReport(ModelKernel modelKernel, SortedDictionary<string, string> errorReport)
		{
			//Get error state summary, if any
			string errorState = modelKernel.ErrorState.ErrorStateSummaryWithNumberOfChildrenInError();
			// The walk stops at a model with no error summary, so its children are not visited.
			// The summary already includes the number of children in error.
			if (errorState.IsNullOrEmpty())
			{
				return; // this Model has no errors
			}

			//Get and Add parent full name if any error state exists
			string parentName = GetFullName(modelKernel);
			// SortedDictionary.Add throws when the same full name is added twice.
			errorReport.Add(parentName, errorState);

			//Get and iterate for child Submodels, skip if Submodel is ModelRef and retrieve error state
			foreach (Submodel subModel in modelKernel.Models)
			{
				// Model references are skipped, so their errors are not collected here.
				if (subModel.IsModelReference())
				{
					continue;
				}

				for (int i = 0, upper = subModel.ArraySize(); i < upper; i++)
				{
					GetSortedErrorReport(subModel.Arr.Element[i], errorReport);
				}
			}

			//Get and iterate for child Ports and retrieve error state
			foreach (Port portModel in modelKernel.Ports)
			{
				for (int i = 0, upper = portModel.ArraySize(); i < upper; i++)
				{
					GetSortedErrorReport(portModel.Arr.Element[i], errorReport);
				}
			}
		}
	}
}
