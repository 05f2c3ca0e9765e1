/*
 * Routes an item message with data attributes to per-attribute handlers. The constructor fills a
 * table that maps each attribute name to a strategy. Both interface methods pass that table,
 * together with the message, to the inherited ItemTypeStrategyBase overloads.
 */
using System.Collections.Generic;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.Shared;

namespace SimCentral.Server.LibraryManagement.UnitOfWorkStrategies
{
	using System.Collections.Generic;
	using NextGenServices.Contract.ISimSessionService.Messages;
	using SimCentral.Server.Shared;

	/// <summary>
	/// Provides <see cref="IUnitOfWorkStrategy{T}"/> implementation for the Unit Of Work that contains a ItemMsg with data attributes
	/// </summary>
	public class ModelAndFluidItemTypeStrategy : ItemTypeStrategyBase, IUnitOfWorkStrategy<ISimObject>
	{
		/// <summary>
		/// Keys use the default string comparer, so attribute names match case-sensitively, unlike
		/// the case-insensitive item-type table in UnitOfWorkLibraryItemTypeStrategy.
		/// </summary>
		private readonly IDictionary<string, IUnitOfWorkStrategy<ISimObject>> attributeStrategies = new Dictionary<string, IUnitOfWorkStrategy<ISimObject>>();

		/// <summary>
		/// Initializes a new instance of the <see cref="ModelAndFluidItemTypeStrategy"/> class.
		/// </summary>
		public ModelAndFluidItemTypeStrategy() : base()
		{
			// Dictionary.Add throws on a duplicate name, so each attribute can be registered only
			// once. Of these five strategies, only the description one changes objects; all five
			// return false from IsAnalyzeAndSolveRequired.
			this.attributeStrategies.Add("Description", new AttributeDescriptionStrategy());
			this.attributeStrategies.Add("MethodDataSectionMethods", new MethodDataSectionMethodsStrategy());
			this.attributeStrategies.Add("FluidTypeMethodDataJson", new FluidTypeMethodDataJsonStrategy());
			this.attributeStrategies.Add("FluidTypeBipDataJson", new FluidTypeBIPDataJsonStrategy());
			this.attributeStrategies.Add("TemperatureDependentProperty", new TemperatureDependentPropertyStrategy());
		}

		/// <inheritdoc/>
		public bool IsAnalyzeAndSolveRequired(ItemMsg dirtyItemMsg)
		{
			return base.IsAnalyzeAndSolveRequired(dirtyItemMsg, attributeStrategies);
		}

		/// <inheritdoc/>
		public bool ProcessDirtyItem(ISimObject simObject, WorkInProgress work, ItemMsg dirtyItemMsg)
		{
			return base.ProcessDirtyItem(simObject, work, dirtyItemMsg, attributeStrategies);
		}
	}
}
