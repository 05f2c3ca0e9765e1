/*
 * Combines the canvas and sim-object contracts; graphical numbers and strings are set in one call
 * and read back as separate name-keyed dictionaries.
 */
using System.Collections.Generic;

namespace SimCentral.Server.SimulationBuilding.Interfaces
{
	public interface IShape : ICanvasGraphicalObject, Shared.ISimObject
    {
		void SetGraphicalStyleColorLabel(Dictionary<string, double> doubles, Dictionary<string, string> strings);
		Dictionary<string, double> GetGraphicalDoubles();
		Dictionary<string, string> GetGraphicalStrings();
	}
}
