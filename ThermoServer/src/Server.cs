namespace Thermo
{
	using SimSci.SimCentral.Interfaces;

	/// <summary>
	/// The thermo plug-in's entry point that the server names (Thermo\ThermoServer.dll, class
	/// Thermo.Server: a thermo type's external linkage, the models' thermo externals, the thermo
	/// version): the component properties root, which makes the fluid's states.
	/// </summary>
	public static class Server
	{
		public static IExternalClass InitializeClass(string dumpFile) => ComponentProperties.InitializeClass(dumpFile);
	}
}
