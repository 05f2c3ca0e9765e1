using System;
using System.Collections.Generic;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Graphical;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.SimulationBuilding.Engineering.Trends
{
	/// <summary>
	/// Base class for plot references
	/// </summary>
	public abstract class PlotReference : GraphicalContainer, IPlotReference
	{

		/// <summary>
		/// Initializes a new instance of the <see cref="PlotReference"/> class.
		/// </summary>
		/// <param name="owner">The owner.</param>
		/// <param name="name">The name.</param>
		/// <param name="itemType">Type of the item, source sim or async.</param>
		protected PlotReference(ISimObject owner, string name, ItemTypes itemType)
				: base(owner, name, itemType) { }
		/// <summary>
		/// Initializes a new instance of the <see cref="PlotReference"/> class.
		/// </summary>
		/// <param name="owner">The owner.</param>
		/// <param name="name">The name.</param>
		/// <param name="source">The source.</param>
		/// <param name="itemType">Type of the item, source sim or async.</param>
		protected PlotReference(ISimObject owner, string name, PlotReference source, ItemTypes itemType)
				: base(owner, name, source, itemType) { }

		/// <summary>
		/// Sets the graphical position size of this instance.
		/// </summary>
		/// <param name="doubleProperties">The double properties.</param>
		public void SetGraphicalPositionSize(Dictionary<string, double> doubleProperties)
		{
			// An empty dictionary makes no change and does not create the ParentCanvas object.
			if (doubleProperties.Count > 0)
			{
				// Layout data lives on a graphical object named "ParentCanvas", which is created
				// on first use.
				var gObject = GetGraphicalObject("ParentCanvas") ?? AddGraphicalObject("ParentCanvas");
				gObject.UpdateDoubles(doubleProperties);
			}
		}

		/// <summary>
		/// Gets the graphical position size of this instance.
		/// </summary>
		public Dictionary<string, double> GetGraphicalPositionSizeDoubles()
		{
			var gObject = GetGraphicalObject("ParentCanvas");
			// Returns null when no position or size has been set yet.
			return gObject?.DoublesDictionary;
		}

		/// <summary>
		/// Sets the graphical labels of this instance.
		/// </summary>
		/// <param name="stringProperties">The Strings properties.</param>
		public void SetGraphicalLabel(Dictionary<string, string> stringProperties)
		{
			// A null dictionary is ignored, but an empty one still creates the ParentCanvas
			// object.
			if (stringProperties == null) return;

			var gObject = GetGraphicalObject("ParentCanvas") ?? AddGraphicalObject("ParentCanvas");
			gObject.UpdateStrings(stringProperties);
		}

		/// <summary>
		/// Gets the graphical labels of this instance.
		/// </summary>
		public Dictionary<string, string> GetGraphicalStrings()
		{
			var gObject = GetGraphicalObject("ParentCanvas");
			// Returns null when no labels have been set yet.
			return gObject?.StringsDictionary;
		}
	}
}
