namespace Thermo
{
	using SimSci.SimCentral.Interfaces;

	/// <summary>
	/// Entry point for the component properties root.
	/// </summary>
	public static class ComponentProperties
	{
		/// <summary>
		/// Initialize method called by Equation Server framework
		/// </summary>
		/// <remarks>
		/// Returns the Root Class object for the component properties
		/// </remarks>
		public static IExternalClass InitializeClass(string dumpFile)
		{
			// The engine must load before any root exists; a failed load returns null and leaves
			// any earlier root untouched.
			if (!ThermoAccess.LoadUnmanagedServer())
			{
				return null;
			}

			// The root is created once and reused, so repeated calls return the same shared
			// object.
			if (Root.ThermoComponentPropertiesRoot == null)
			{
				Root.ThermoComponentPropertiesRoot = new Root(Root.EntryPoint.ComponentProperties);
			}

			return Root.ThermoComponentPropertiesRoot;
		}

		/// <summary>
		/// Releases the thermo DLL bindings and the pointer to the ROOT
		/// </summary>
		public static void ReleaseThermo()
		{
			ThermoAccess.UnloadUnmanagedServer();
			// Clearing the root makes the next InitializeClass build a fresh one after reloading.
			Root.ThermoComponentPropertiesRoot = null;
		}
	}
}
