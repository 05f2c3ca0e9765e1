namespace SimCentral.Server.LibraryManagement.Engineering.Visitors
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using Interfaces;

	using Models;

	using NextGenServices.Contract.ISimSessionService.Messages;

	using SimCentral.Server.Shared;

	/// <summary>
	///     Class AssembleChildItemMsgVisitor
	/// </summary>
	/// <seealso cref="LmSimObjectVisitor" />
	public class AssembleChildItemMsgVisitor : LmSimObjectVisitor
	{
		/// <summary>
		///     The items
		/// </summary>
		private readonly List<ItemMsg> items;

		/// <summary>
		///     Initializes a new instance of the <see cref="AssembleChildItemMsgVisitor" /> class.
		/// </summary>
		/// <param name="items">The items.</param>
		/// <exception cref="ArgumentNullException"></exception>
		public AssembleChildItemMsgVisitor(List<ItemMsg> items)
		{
			// The visitor only appends to this list, so a null list is rejected here instead of
			// failing on the first visit.
			if (items == null)
			{
				throw new ArgumentNullException("items", "items cannot be null in AssembleConnection");
			}

			// The caller's list is kept, not copied, so every visit appends straight into it and
			// the caller sees the results without reading Items.
			this.items = items;
		}

		/// <summary>
		///     Gets the items.
		/// </summary>
		/// <value>The items.</value>
		public List<ItemMsg> Items
		{
			get { return this.items; }
		}

		/// <summary>
		///     Creates an empty unit of work message
		/// </summary>
		/// <param name="simObject">The simularion model.</param>
		/// <returns>A new UnitOfWorkMsg</returns>
		public static UnitOfWorkMsg CreateEmptyUnitOfWorkMsg(ISimObject simObject)
		{
			var pk = simObject.PrimaryKey;
			// The message carries only identifying fields and no item messages, so it can be
			// filled later.
			var uOfWMsg = new UnitOfWorkMsg
			{
				Namespace = pk.Namespace,
				NameKey = pk.OriginalKey,
				ItemType = SimObject.ItemTypeName(simObject.ItemType),
				TopObjectId = simObject.TopObject.ObjectId,
				ObjectId = simObject.ObjectId,
				OwnersId = simObject.FindOwners()
			};

			return uOfWMsg;
		}

	    /// <summary>
	    ///     Assemble the item messages.
	    /// </summary>
	    /// <param name="simObject">The simularion model.</param>
	    /// <param name="items">The items.</param>
	    public static void AssembleItems(ISimObject simObject, List<ItemMsg> items)
	    {
	        // The caller's list is filled in place. Entries already in it stay, and new messages
	        // are appended after them.
	        var assembler = new AssembleChildItemMsgVisitor(items);
	        // Accept decides which Visit method runs. A type with no override here adds nothing to
	        // the list.
	        simObject.Accept(assembler);
	    }

		/// <summary>
		///     Visits the equation.
		/// </summary>
		/// <param name="equation">The equation.</param>
		public override void VisitEquation(ILmEquation equation)
		{
            // Add variables for interface
			this.items.AddRange(equation.Variables.Select(GenerateItemMsgVisitor.GenerateItemMsg));
		}

		/// <summary>
		///     Visits the fluid.
		/// </summary>
		/// <param name="fluidType">The chem.</param>
		public override void VisitFluidType(IFluidType fluidType)
		{
			// Every visitor below appends, never clears, so visiting several objects with one
			// instance collects all their children in visit order.
			this.items.AddRange(fluidType.Children.Select(GenerateItemMsgVisitor.GenerateItemMsg));
		}

		/// <summary>
		///     Visits the CurveType.
		/// </summary>
		/// <param name="curveType">The curveType.</param>
		public override void VisitCurveType(ICurveType curveType)
		{
			this.items.AddRange(curveType.Children.Select(GenerateItemMsgVisitor.GenerateItemMsg));
		}

        /// <summary>
        ///     Visits the CutSetType.
        /// </summary>
        /// <param name="cutSetType">The CutSetType.</param>
        public override void VisitCutSetType(ICutSetType cutSetType)
        {
            this.items.AddRange(cutSetType.Children.Select(GenerateItemMsgVisitor.GenerateItemMsg));
        }

		/// <summary>
		///     Visits the assay.
		/// </summary>
		/// <param name="assayType">The assay.</param>
		public override void VisitAssayType(IAssayType assayType)
		{
            this.items.AddRange(assayType.Children.Select(GenerateItemMsgVisitor.GenerateItemMsg));
        }

		/// <summary>
		///     Visits the blend.
		/// </summary>
		/// <param name="blend">The blend.</param>
		public override void VisitBlendType(IBlend blend)
		{
            this.items.AddRange(blend.BlendAssays.Select(GenerateItemMsgVisitor.GenerateItemMsg));
        }

		/// <summary>
		///     Visit the graphical container.
		/// </summary>
		/// <param name="graphicalContainer">The graphical container.</param>
		public override void VisitGraphicalContainer(IGraphicalContainer graphicalContainer)
		{
            this.items.AddRange(graphicalContainer.GraphicalObjects.Select(GenerateItemMsgVisitor.GenerateItemMsg));
        }

		/// <summary>
		///     Visits the library.
		/// </summary>
		/// <param name="library">The library.</param>
		public override void VisitLibrary(ILibrary library)
		{
			// Items are appended in sequence order, so the client receives library children in the
			// order of their SequenceId, not in collection order.
			foreach (var child in GetLibraryChildItemsInSequenceOrder(library))
			{
				// skip any items that are not in the list cause these library items are not transmitted to the client
				if (Library.LibraryItemTypes.Contains(child.ItemTypeString, StringComparer.Ordinal))
				{
				    this.items.Add(GenerateItemMsgVisitor.GenerateItemMsg(child));
				}
			}
		}

        /// <summary>
        ///     Gets the library child items in sequence order.
        /// </summary>
        /// <param name="library">The library.</param>
        /// <returns></returns>
        private static IEnumerable<ISimObject> GetLibraryChildItemsInSequenceOrder(ILibrary library)
        {
            // OrderBy is a stable sort, so children with equal SequenceId keep their order from
            // Children. The sort is lazy and runs when the caller enumerates the result.
            return library.Children.OrderBy(item => item.SequenceId);
        }

		/// <summary>
		///     Visits the model base and generate ItemMsgs for all the children that are not system generated.
		/// </summary>
		/// <param name="model">The model.</param>
		public override void VisitModel(ILmModelBase model)
		{
			// System-generated children are left out, so only user-created children reach the item
			// list.
			this.items.AddRange(model.Children.Where(b => b.SystemGenerated == false).
				Select(GenerateItemMsgVisitor.GenerateItemMsg));
		}
	}
}
