/*
 * Rewrites curve XML in place before it is loaded: each Dependent and Parameter entry whose
 * Interpolation value is "Linear" becomes "Spline", and all other values stay as they are.
 */
using System.Linq;
using System.Xml.Linq;
namespace SimCentral.Server.LibraryManagement.Engineering.Curves
{
	/// <summary>
	/// The purpose of this class is to handle the evolve methods of modified Curves. 
	/// </summary>
	public static class CurveEvolveMethods
	{
		public static void EvolveCurveInterpolationTypeValue(XElement element)
		{
			var ns = (XNamespace)"http://ZaldeLin.Com/NextGenSim/Schema2.0.0";
			var dependents = element.Elements(ns + "Dependents").Elements(ns + "Dependent").ToList();
			var parameters = element.Elements(ns + "Parameters").Elements(ns + "Parameter").ToList();

			// A missing Interpolation child casts to null, so entries without one are skipped
			// rather than given a value.
			foreach (var dependent in dependents.Where((varElement) => (string)varElement.Element(ns + "Interpolation") == "Linear"))
			{
				dependent.SetElementValue((ns + "Interpolation"), "Spline");
			}

			foreach (var parameter in parameters.Where((varElement) => (string)varElement.Element(ns + "Interpolation") == "Linear"))
			{
				parameter.SetElementValue((ns + "Interpolation"), "Spline");
			}
		}
	}
}
