using System.Collections.Generic;
using System.Windows;

namespace SimCentral.Client.SimEditor.ViewModel.Service.Print
{
	/// <summary>
	/// Utilities mostly copied from SFDiagrammer sample. This contains utilities for setting Printer Settgings.
	/// </summary>
	public static class PrintUtilities
	{
		/// <summary>
		/// API for setting the custom sizes of the paper before print screen. 
		/// </summary>
		/// <param name="printQueueName">Current printer name.</param>
		/// <returns>Paper sizes for the current print queue.</returns>
		public static IDictionary<string, Size> GetCustomSizes(string printQueueName)
		{
			// Lookup of a name is case-sensitive by string.Contains, so a queue name differing
			// only in case gets no extra sizes; any other queue gets an empty dictionary.
			Dictionary<string, Size> result = new Dictionary<string, Size>();

			//Adding a fake entry to PrintQueue when PDF Print doesn't support Custom Sizes".
			if (printQueueName.Contains("Microsoft Print to PDF"))
			{
				// Sizes are width then height, portrait; each A size is roughly the next larger
				// one halved, e.g. A1 width 2245 is about A0 height 4494 / 2.
				result.Add("A0", new Size(3179, 4494));
				result.Add("A1", new Size(2245, 3179));
				result.Add("A2", new Size(1587, 2245));
				result.Add("Ansi C", new Size(1632, 2112));
				result.Add("Ansi D", new Size(2112, 3264));
			}
			//The XPS Document Writer doesn't support Custom Sizes".
			else if (printQueueName.Contains("Microsoft XPS Document Writer"))
			{
				// Only A0 and A1 are offered here, not A2 or the ANSI sizes.
				result.Add("A0", new Size(3179, 4494));
				result.Add("A1", new Size(2245, 3179));
			}

			return result;
		}
	}
}
