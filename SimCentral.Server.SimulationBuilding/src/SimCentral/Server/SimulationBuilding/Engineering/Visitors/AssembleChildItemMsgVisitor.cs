/*
 * Collects ItemMsg entries for a sim object and its children by visiting the object and appending
 * to a list that the caller supplies and reads back afterwards. AssembleItems is the entry point:
 * it wraps the list in a visitor and calls Accept on the object. For a simulation the visitor adds
 * the simulation's own item first, then one item for its main flowsheet, one per library and one
 * per visible snapshot, in that order. The static helpers separately build UnitOfWorkMsg headers
 * that name an object by namespace, name key and ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NewCode;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.LibraryManagement.Engineering;
using SimCentral.Server.LibraryManagement.Engineering.Fluids;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Graphical;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Engineering.Snapshots;
using SimCentral.Server.SimulationBuilding.Interfaces;
using Ixvoto.Utilities;
using GraphicalContainer = SimCentral.Server.SimulationBuilding.Engineering.Graphical.GraphicalContainer;

namespace SimCentral.Server.SimulationBuilding.Engineering.Visitors
{
	public class AssembleChildItemMsgVisitor : SimObjectVisitor
	{
		/// <summary>
		/// Shared with the caller: the visitor only appends and never clears, so visiting again
		/// adds more entries to the same list.
		/// </summary>
		private readonly List<ItemMsg> items;
		public AssembleChildItemMsgVisitor(List<ItemMsg> items)
		{
			if (items == null)
			{
				throw new ArgumentNullException("items", "items cannot be null in AssembleConnection");
			}
			this.items = items;
		}
		public List<ItemMsg> Items
		{
			get { return items; }
		}

		#region "Helper Functions"

		/// <summary>
		/// Picks the naming scheme by object kind. Models get the attribute namespace with a dotted
		/// name key and no TopObjectId or OwnersId. Simulations use the Sim prefix and their own
		/// name, and are their own top object. Any other object uses its primary key, its top
		/// object and its owners.
		/// </summary>
		public static UnitOfWorkMsg CreateEmptyUnitOfWorkMsg(ISimObject simObject)
		{
			var emptyUnitMsg = new UnitOfWorkMsg
			{
				ObjectId = simObject.ObjectId,
				ItemType = SimObject.ItemTypeName(simObject.ItemType),
			};

			var model = simObject as IModelBase;
			if (model != null)
			{
				// An internal flowsheet is keyed as owner name plus its own name, so owner "Sim1"
				// and flowsheet "FS" give "Sim1.FS".
				var nameKey = simObject is IInternalFlowsheet
					? string.Join(".", model.Owner.Name, model.Name)
					: GenerateNameKey(model);

				emptyUnitMsg.Namespace = NamespaceKey.KeyNamespace.Attribute.ToString() + NamespaceKey.NamespaceDelimiter;
				emptyUnitMsg.NameKey = nameKey;
			}
			else if (simObject is ISimulation) // For ISimulation we has its namespace and nameKey like this.
			{
				emptyUnitMsg.Namespace = NamespaceKey.NamespacePrefix.Sim;
				emptyUnitMsg.NameKey = simObject.Name;
				emptyUnitMsg.TopObjectId = simObject.ObjectId;
			}
			else
			{
				var primaryKey = simObject.PrimaryKey;
				emptyUnitMsg.Namespace = primaryKey.Namespace;
				emptyUnitMsg.NameKey = primaryKey.OriginalKey;

				emptyUnitMsg.TopObjectId = simObject.TopObject.ObjectId;
				emptyUnitMsg.OwnersId = simObject.FindOwners();
			}

			return emptyUnitMsg;
		}

		/// <summary>
		/// Finds the flowsheet that owns the model, then joins that flowsheet's owner name, the
		/// flowsheet name and the model's submodel full name with dots. Any model type other than
		/// Submodel, ModelKernel or Connector throws InvalidOperationException.
		/// </summary>
		private static string GenerateNameKey(IModelBase model)
		{
			IFlowsheet owningFlowsheet;
			if (model is Submodel)
			{
				var submodel = (Submodel)model;
				// Takes the flowsheet from the first entry of Arr.Element, so this assumes at
				// least one element is present.
				owningFlowsheet = submodel.Arr.Element[0].GetFlowsheet();
			}
			else if (model is ModelKernel)
			{
				var modelKernel = (ModelKernel)model;
				owningFlowsheet = modelKernel.GetFlowsheet();
			}
			else if (model is Connector)
			{
				var connectorModel = (Connector)model;
				// A connector has no direct flowsheet lookup here, so the flowsheet is reached
				// through its model kernel.
				owningFlowsheet = connectorModel.GetModelKernel().GetFlowsheet();
			}
			else
			{
				throw new InvalidOperationException("Unsupported model type for generating name key.");
			}

			return string.Join(".", owningFlowsheet.Owner.Name, owningFlowsheet.Name, model.GetSubmodelFullName());
		}

		/// <summary>
		/// Only the namespace and the message id are set; every other field keeps its default.
		/// </summary>
		public static UnitOfWorkMsg CreateLongOperationUnitOfWorkMsg(long longOperationdId)
		{
			return new UnitOfWorkMsg
			{
				Namespace = "LongOperation:",
				MessageId = longOperationdId
			};
		}

		/// <summary>
		/// Callers read the results from the list they passed in, since nothing is returned.
		/// </summary>
		public static void AssembleItems(ISimObject simObject, List<ItemMsg> items)
		{
			var assembleConnectionVisitor = new AssembleChildItemMsgVisitor(items);
			simObject.Accept(assembleConnectionVisitor);
		}
		#endregion
		#region "Visitor"

		public void VisitFluidType(FluidType fluidType)
		{
			// Adds one item per child of the fluid type, in the children's order.
			items.AddRange(fluidType.Children.Select(child => GenerateItemMsgVisitor.GenerateItemMsg(child)));
		}

		public override void VisitGraphicalContainer(GraphicalContainer graphicalContainer)
		{
			items.AddRange(graphicalContainer.GraphicalObjects.Select(GenerateItemMsgVisitor.GenerateItemMsg));
		}

		/// <summary>
		/// A model (the simulation's submodels and model kernels hand themselves in here) gives its ports and variables.
		/// </summary>
		public override void VisitSimObject(ISimObject simObject)
		{
			// Objects that are not models add nothing.
			if (simObject is IModelBase model)
			{
				// Ports are added first, followed by variables.
				items.AddRange(model.GetPorts().Cast<ISimObject>().Concat(model.GetVariables()).Select(GenerateItemMsgVisitor.GenerateItemMsg));
			}
		}

		public override void VisitSimulation(ISimulation simulation)
		{
			// The item is created first so its Ints and Strings dictionaries exist before the two
			// Add helpers below write into them.
			var simulationItemMsg = CreateItemMessageForSimulation(simulation);

			AddIntItemsForSimulation(simulation, simulationItemMsg);

			AddStringItemsForSimulation(simulation, simulationItemMsg);

			// The simulation's item goes into the list before the main flowsheet, library and
			// snapshot items.
			items.Add(simulationItemMsg);

			// Now let's assemble items for IModelBase.MainFlowsheet
			AssembleItemsForMainFlowsheet(simulation);

			AssembleItemsForSimulationLibraries(simulation);

			// Hidden snapshots are left out.
			items.AddRange(simulation.Snapshots.Where(s => !s.Hidden).Select(GenerateItemMsgVisitor.GenerateItemMsg));
		}

		/// <summary>
		/// A string entry is added only when its text is not blank. Each key is distinct, so no
		/// Dictionary.Add call collides.
		/// </summary>
		private static void AddStringItemsForSimulation(ISimulation simulation, ItemMsg itemMsg)
		{
			if (!string.IsNullOrWhiteSpace(((ISimulationInternal)simulation).SolveSufficiencyMode.ToString()))
			{
				itemMsg.Strings.Add("SolveSufficiencyMode", ((ISimulationInternal)simulation).SolveSufficiencyMode.ToString());
			}
			if (!string.IsNullOrWhiteSpace(((ISimulationInternal)simulation).CurrentSimulationMode.ToString()))
			{
				itemMsg.Strings.Add("Mode", ((ISimulationInternal)simulation).CurrentSimulationMode.ToString());
			}
			if (!string.IsNullOrWhiteSpace(simulation.CurrentDynamicsMode.ToString()))
			{
				itemMsg.Strings.Add("DynamicsMode", simulation.CurrentDynamicsMode.ToString());
			}
			if (!string.IsNullOrWhiteSpace(simulation.Description))
			{
				itemMsg.Strings.Add("Description", simulation.Description);
			}

			// Deduplicates the missing type names through a HashSet, then writes each one followed
			// by ';' with a pooled builder that is freed when the string is produced. For example,
			// A, B, A becomes A and B, each with a trailing semicolon.
			if (simulation.MainFlowsheet.ModelTypeMissing)
			{
				itemMsg.Strings.Add("MissingModelTypes", simulation.MainFlowsheet.MissingModelTypes.Aggregate(new HashSet<string>(), (set, s) =>
					{
						set.Add(s);
						return set;
					},
					(set) => set.Aggregate(PooledStringBuilder.GetInstance(), (sb, s) =>
					{
						sb.Builder.Append(s).Append(';');
						return sb;
					},
					sb => sb.ToStringAndFree())));
			}
		}

		/// <summary>
		/// These counts come from the main flowsheet, not from the simulation itself.
		/// </summary>
		private static void AddIntItemsForSimulation(ISimulation simulation, ItemMsg itemMsg)
		{
			var flowsheet = simulation.MainFlowsheet;
			itemMsg.Ints.Add("DisplayDegreesOfFreedom", flowsheet.DisplayDegreesOfFreedom);
			itemMsg.Ints.Add("NumberOfUnderSpecifications", flowsheet.NumberOfUnderSpecifications);
			itemMsg.Ints.Add("NumberOfOverSpecifications", flowsheet.NumberOfOverSpecifications);
		}

		/// <summary>
		/// Any dictionary the new ItemMsg leaves null is created here, so later Add calls have a
		/// target.
		/// </summary>
		private static ItemMsg CreateItemMessageForSimulation(ISimulation simulation)
		{
			var simulationItemMsg = new ItemMsg
			{
				ObjectId = simulation.ObjectId,
				Name = simulation.Name,
				ObjectRevision = simulation.Revision,
				ItemType = SimObject.ItemTypeName(simulation.ItemType),
			};
			// Making sure that each dictionary is not null.
			if (simulationItemMsg.Ints == null)
			{
				simulationItemMsg.Ints = new Dictionary<string, int>();
			}
			if (simulationItemMsg.Bools == null)
			{
				simulationItemMsg.Bools = new Dictionary<string, bool>();
			}
			if (simulationItemMsg.Strings == null)
			{
				simulationItemMsg.Strings = new Dictionary<string, string>();
			}
			return simulationItemMsg;
		}

		/// <summary>
		/// A slate item carries no ObjectId, a fixed revision of 1 and the slate's VariableTypes as
		/// its strings.
		/// </summary>
		public override void VisitSlate(Slate slate)
		{
			var itemMsg = new ItemMsg
			{
				Name = slate.Name,
				ItemType = "SimulationSlate",
				ObjectRevision = 1,
				Strings = slate.VariableTypes,
			};
			items.Add(itemMsg);
		}

		private void AssembleItemsForMainFlowsheet(ISimulation simulation)
		{
			var flowsheet = simulation.MainFlowsheet;
			// The casts select the ISimObject members for id, name, revision and type string.
			var itemMsg = new ItemMsg
			{
// ReSharper disable RedundantCast
				ObjectId = ((ISimObject) flowsheet).ObjectId,
				Name = ((ISimObject) flowsheet).Name,
				ObjectRevision = ((ISimObject)flowsheet).Revision,
				ItemType = ((ISimObject) flowsheet).ItemTypeString,
// ReSharper restore RedundantCast
				ModelType = flowsheet.ModelType,
				Strings = new Dictionary<string, string>(),
			};
			if (!string.IsNullOrWhiteSpace(((ISimObject)flowsheet).Description))
			{
				itemMsg.Strings.Add("Description", ((ISimObject)flowsheet).Description);
			}
			if (!string.IsNullOrWhiteSpace(flowsheet.CanvasBackgroundColor))
			{
				itemMsg.Strings.Add("CanvasBackgroundColor", flowsheet.CanvasBackgroundColor);
			}
			items.Add(itemMsg);
		}

		private void AssembleItemsForSimulationLibraries(ISimulation simulation)
		{
			foreach (var library in simulation.Libraries)
			{
				var itemMsg = new ItemMsg
				{
					ObjectId = library.ObjectId,
					Name = library.Name,
					ObjectRevision = library.Revision,
					ItemType = library.ItemTypeString,
				};

				if (!string.IsNullOrWhiteSpace(library.Description))
				{
					// Strings is set only when a description exists; otherwise it keeps whatever
					// ItemMsg gives it by default.
					itemMsg.Strings = new Dictionary<string, string>
					{
						{ "Description", library.Description },
					};
				}

				items.Add(itemMsg);
			}
		}
		#endregion
	}
}
