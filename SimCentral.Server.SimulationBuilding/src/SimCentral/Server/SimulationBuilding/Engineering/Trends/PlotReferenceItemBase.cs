using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Graphical;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Interfaces;
using System;

namespace SimCentral.Server.SimulationBuilding.Engineering.Trends
{
	/// <summary>
	/// Represents a reference to a simulation object (Variable or Parameter) in a plot.
	/// </summary>
	public abstract class PlotReferenceItemBase : SimObject
	{
		/// <summary>
		/// Caches the reference object id.
		/// </summary>
		/// <param name="sim">The sim.</param>
		/// <param name="varParamName">Name of the variable or parameter.</param>
		public abstract void CacheReferencedObjectId(ISimulationInternal sim, string varParamName);

		/// <summary>
		/// Initializes a new instance of the <see cref="PlotReferenceItemBase"/> class.
		/// </summary>
		/// <param name="owner">The plot reference owner.</param>
		/// <param name="newName">The item (variable or parameter) name.</param>
		/// <param name="itemType">Type of the item.</param>
		protected PlotReferenceItemBase(ISimObject owner, string newName, ItemTypes itemType)
			: base(owner, newName, itemType) { }

		protected PlotReferenceItemBase(ISimObject owner, string newName, ISimObject source, ItemTypes itemType)
			: base(owner, newName, source, itemType) { }

		/// <summary>
		/// Gets or sets the referenced object primary key id.
		/// </summary>
		/// <value>
		/// The referenced object id.
		/// </value>
		public long ReferencedObjectId { get; set; }

		/// <summary>
		/// Gets or sets the name of the cached reference. Or the quickwatch name in Log Sheet.
		/// </summary>
		/// <value>
		/// The name of the cached reference.
		/// </value>
		public string CachedReferenceName { get; set; }

		/// <summary>
		/// Renames a variable/parameter reference when the name of the object being referenced has changed.
		/// </summary>
		/// <param name="oldName">Old name.</param>
		/// <param name="newName">New name.</param>
		/// <param name="isConnector">True if the name that is being renamed is a connector name.  False if it is an equipment name.</param>
		public void Rename(string oldName, string newName, bool isConnector)
		{
			string name;
			// Name and revision change only when the helper reports that the cached reference
			// contained the old name.
			if (ReferenceHelper.GetNewNameAfterRename(CachedReferenceName, oldName, newName, isConnector, out name))
			{
				this.CachedReferenceName = name;
				base.Name = name;
				// The revision bump marks this item as changed after a rename.
				base.Revision++;
			}
		}

		/// <summary>
		/// Gets the reference object derived from the ReferenceObjectId.
		/// </summary>
		/// <param name="sim">The sim.</param>
		/// <param name="referencedObjectId">The referenced object identifier.</param>
		/// <returns>The interface to the target object.</returns>
		public static ISimObject GetReferenceObject(ISimulation sim, long referencedObjectId)
		{
			// The id is looked up among variables first, then parameters; returns null when
			// neither holds it.
			var targetObject = (ISimObject)null;

			//Assume referenced object is a Variable.
			(ISimObject Kernel, int ModelVarIndex) variableKernel;
			var simInternal = (ISimulationInternal)sim;
			if (simInternal.PrimaryKeyVariableDictionary.TryGetValue(referencedObjectId, out variableKernel))
			{
				// A variable is returned as a new wrapper around its kernel and index, so each
				// call gives a new object.
				targetObject = new NewCode.VariableWrapper((NewCode.ModelKernel)variableKernel.Kernel, variableKernel.ModelVarIndex);
			}
			else
			{
				if (simInternal.PrimaryKeyParameterDictionary.TryGetValue(referencedObjectId, out var parameter))
					targetObject = parameter;
			}

			return targetObject;
		}

		/// <summary>
		/// Gets or sets the last revision of the object being referenced.
		/// </summary>
		/// <value>
		/// The last child revision of the object being referenced.
		/// </value>
		public int LastReferenceObjectRevision { get; set; }

		/// <summary>
		/// Compares the and update the revision.
		/// </summary>
		/// <param name="referenceObject">The reference object.</param>
		public void CompareAndUpdateRevision(ISimObject referenceObject)
		{
			// Acts only when the referenced object's revision is newer; an equal or older revision
			// leaves both values unchanged.
			if (LastReferenceObjectRevision < referenceObject.Revision)
			{
				//The object being referenced has changed since the last time the trend is loaded.  Increment the revision
				//to get the trend to reload.  Subsequently, update the last child revision.
				LastReferenceObjectRevision = referenceObject.Revision;

				//increment the revision as well so that the (parent) Plot is also recognized as changed.
				this.Revision++;
			}
		}
	}
}
