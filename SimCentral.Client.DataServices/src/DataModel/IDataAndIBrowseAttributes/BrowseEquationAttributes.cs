/*
 * Keeps a model's equations in step with browse entities. AddObject matches by name and builds a
 * FlowsheetEquation when the parent is a flowsheet, with its graphics and mode flags; otherwise it
 * builds a plain Equation. New equations are cached until CommitAdd adds them to the model in one
 * range. UpdateObject finds an equation by ObjectKey and RemoveObject by Name; removal tears down
 * subscriptions and the equation's elements.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;

using SimCentral.Client.DataServices.DataModel.Abstract;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.EntityModel;

namespace SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes
{
	[BrowseTypeAttributes("Equation", typeof(IBrowseTypeAttributes<IModel>))]
	[PartCreationPolicy(CreationPolicy.Shared)]
	public class BrowseEquationAttributes :
		IBrowseEquationAttributes, IBrowseTypeRangeAttributes<IModel>
	{
		/// <summary>
		/// Equations built by AddObject but not yet in parent.Equations. They are shared by every
		/// caller of this shared part until CommitAdd empties the list.
		/// </summary>
		private readonly List<IEquation> cachedObjects = new();

		public void UpdateObject(IModel parent, EntityParser entityParser)
		{
			var objectKey = entityParser.GetPropertyValue<long>("ObjectKey");
			// A null from GetEquation passes the cast unchanged and skips the update.
			var equation = (Equation)parent.GetEquation(objectKey);
			if (equation is not null)
			{
				BrowseItemAttributes.UpdateName(equation, entityParser);
				equation.ProcessEntity(entityParser);
				// IsCompList is refreshed only while the equation has no elements.
				if (equation.EquationElements.Count == 0)
				{
					equation.IsCompList = entityParser.GetPropertyValue<bool>("IsCompositionList");
				}

				if (entityParser.TryGetRawPropertyValue("GraphicObject", out Newtonsoft.Json.Linq.JObject json))
				{
					// A GraphicObject entry is taken to come only for flowsheet equations, since a
					// plain Equation fails this cast.
					FlowsheetEquation flowsheetEquation = (FlowsheetEquation)equation;
					BrowseItemAttributes.UpdateGraphicalObject(json, flowsheetEquation, "");
					// Hidden only when both parts are hidden. For example, a hidden name with a
					// visible formula gives IsHidden false.
					flowsheetEquation.IsHidden = flowsheetEquation.IsNameHidden && flowsheetEquation.IsFormulaHidden;
				}
				UpdateFlowsheetEquationModeAttributes(parent, equation, entityParser);
				ParseEquationInts(entityParser, equation);
			}
		}

		private static void ParseEquationInts(EntityParser entityParser, IEquation equation)
		{
			if (entityParser.TryGetPropertyValue("SequenceId", out int sequenceId))
			{
				equation.SequenceId = sequenceId;
			}
		}

		public void AddObject(IModel parent, EntityParser entityParser)
		{
			var name = entityParser.GetPropertyValue<string>("Name");
			var formula = entityParser.GetPropertyValue<string>("Formula");
			var objectId = entityParser.GetPropertyValue<long>("ObjectKey");
			var sequenceId = entityParser.GetPropertyValue<int>("SequenceId");
			var variableNames = entityParser.GetPropertyValue<string[]>("VariableNames");
			if (!string.IsNullOrEmpty(name))
			{
				// Only the live collection is searched, not the cache, so an equation added
				// earlier in the same batch is not found here. For an existing equation, only
				// IsCompList below is refreshed.
				var equation = (Equation) parent.Equations.GetSimObject(name);
				if (equation is null)
				{
					if (parent is IFlowsheet)
					{
						FlowsheetEquation flowsheetEquation = new FlowsheetEquation(parent, name)
						{
							Formula = formula,
							ObjectId = objectId,
							SequenceId = sequenceId,
							VariableNames = variableNames
						};
						if (entityParser.TryGetRawPropertyValue("GraphicObject", out Newtonsoft.Json.Linq.JObject json))
						{
							BrowseItemAttributes.UpdateGraphicalObject(json, flowsheetEquation, "");
							flowsheetEquation.IsHidden = flowsheetEquation.IsNameHidden && flowsheetEquation.IsFormulaHidden;
						}
						UpdateFlowsheetEquationModeAttributes(parent, flowsheetEquation, entityParser);
						equation = flowsheetEquation;
					}
					else
					{
						equation = new Equation(parent, name)
						{
							Formula = formula,
							ObjectId =  objectId,
							SequenceId = sequenceId,
							VariableNames = variableNames
						};
					}
					cachedObjects.Add(equation);
				}
				// Applies to both a newly built equation and one already in the model.
				equation.IsCompList = entityParser.GetPropertyValue<bool>("IsCompositionList");
			}
		}

		/// <summary>
		/// Acts only for flowsheet parents, and writes each mode flag only when the entity carries
		/// it. The equation must implement IFlowsheetEquation, or the cast throws.
		/// </summary>
		private static void UpdateFlowsheetEquationModeAttributes(IModel parent, Equation equation, EntityParser entityParser)
		{
			if (parent is IFlowsheet)
			{
				var flowsheetEquation = (IFlowsheetEquation) equation;
				if (entityParser.TryGetPropertyValue("IsActiveInProcessMode", out bool isActiveInProcessMode))
				{
					flowsheetEquation.IsActiveInProcessMode = isActiveInProcessMode;
				}
				if (entityParser.TryGetPropertyValue("IsActiveInDynamicsMode", out bool isActiveInDynamicsMode))
				{
					flowsheetEquation.IsActiveInDynamicsMode = isActiveInDynamicsMode;
				}
				if (entityParser.TryGetPropertyValue("IsActiveInFluidFlowMode", out bool isActiveInFluidFlowMode))
				{
					flowsheetEquation.IsActiveInFluidFlowMode = isActiveInFluidFlowMode;
				}
			}
		}

		public void RemoveObject(IModel parent, EntityParser entityParser)
		{
			var name = entityParser.GetPropertyValue<string>("Name");
			var simObject = parent.Equations.GetSimObject(name);
			if (simObject is not null)
			{
				// The equation leaves the collection first, then its subscriptions keyed by
				// ObjectId and its monitoring are cleared, then its elements and references.
				parent.Equations.Remove(simObject);
				simObject.Sim.ContainerMonitoring.DataModelAttributes.UnsubscribeDeletedSimObjectItems(simObject.ObjectId);
				simObject.Monitoring.ClearAllSubscription(simObject.Sim);
				RemoveEquationElement(simObject);
				simObject.CleanReferences();
			}
		}

		private static void RemoveEquationElement(IEquation simObject)
		{
			// Enumerable.Reverse buffers the elements before yielding them, so removing from
			// EquationElements inside the loop does not disturb the enumeration.
			foreach (var equationElement in Enumerable.Reverse(simObject.EquationElements))
			{
				simObject.EquationElements.Remove(equationElement);
				((IInternalEquationElement) equationElement).CleanReferences();
			}
		}

		public void PreAdd(IModel parent)
		{}

		public void CommitAdd(IModel parent)
		{
			// Unlike the connector path, no check is made against equations already in the model.
			parent.Equations.AddRange(cachedObjects);
			cachedObjects.Clear();
		}
	}
}
