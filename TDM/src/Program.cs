using System;
using System.IO;
using TDMBelbeno;

namespace TDM
{
	/// <summary>
	/// TDM's start: "TDM [TDM.xml]" runs a GUI session on the TDM.xml given (by default the one
	/// beside the program); "TDM -batch FILE" runs a regression batch file.
	/// </summary>
	static class Program
	{
		[STAThread]
		static int Main(string[] args)
		{
			if (args.Length == 2 && args[0].Equals("-batch", StringComparison.OrdinalIgnoreCase))
				return TDMCom.startBatch(args[1]);
			if (args.Length > 1 || (args.Length == 1 && args[0].StartsWith("-")))
			{
				Console.WriteLine("Usage: TDM [TDM.xml] | TDM -batch FILE");
				return 1;
			}
			string xml = args.Length == 1 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TDM.xml");
			return TDMCom.startTDM(Path.GetFullPath(xml));
		}
	}
}
