namespace Thermo
{
	using SimSci.SimCentral.Interfaces;

	/// <summary>
	/// Entry point for the binary parameters root.
	/// </summary>
	public static class BinaryParameters
	{
		/// <summary>
		/// Initialize method called by Equation Server framework
		/// </summary>
		/// <remarks>
		/// Returns the Root Class object for the binary parameters
		/// </remarks>
		public static IExternalClass InitializeClass(string dumpFile)
		{
			// The engine must load before any root exists; a failed load returns null to the
			// framework and leaves any earlier root untouched.
			if (!ThermoAccess.LoadUnmanagedServer())
			{
				return null;
			}

			// The root is created once and reused, so repeated calls hand back the same shared
			// object.
			if (Root.ThermoBinaryParametersRoot == null)
			{
				Root.ThermoBinaryParametersRoot = new Root(Root.EntryPoint.BinaryParameters);
			}

			return Root.ThermoBinaryParametersRoot;
		}

		/// <summary>
		/// Releases the thermo DLL bindings and the pointer to the ROOT
		/// </summary>
		public static void ReleaseThermo()
		{
			ThermoAccess.UnloadUnmanagedServer();
			// Clearing the root makes the next InitializeClass build a fresh one after reloading.
			Root.ThermoBinaryParametersRoot = null;
		}
	}
}
