namespace SimCentral.Client.Test.API.Export
{
	public partial class LibraryManagerExport : global::SimCentral.Scripting.Interface.ILibraryManager, global::SimCentral.Scripting.Interface.IAutomationManager
	{
		/// <summary>
		///     Blends a fluid utilizing a given property template (see
		///     Super Monitor’s Property Template Browser window) and
		///     creates a new property that belongs to the blended fluid.
		///     The blending method may be specified by assigning the method name to the fluid’s
		///     BlendMethod property prior to calling this command (the default blending method is “IDEAL”).
		///     New or updated blends may be saved back to the property template library using the
		///     SaveChanges() API command or the SimSave button on the Library Manager window.
		/// </summary>
		/// <param name="libName">Library-token</param>
		/// <param name="fluidName">Name of the fluid model, e.g. Crude1</param>
		/// <param name="blendName">Blend name for attributes that are to be available from the library</param>
		/// <param name="timeOut">timeOut in seconds for call to engine for response [optional]</param>
		/// <returns>true</returns>
		public async global::System.Threading.Tasks.Task<bool> ProcessBlend(string libName, string fluidName, string blendName, object timeOut = default)
		{
			// Stored before the call so diagnostics name this command even if the engine call
			// throws.
			global::SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage = "Scripting: ProcessBlend";
			global::Ixvoto.Utilities.Logging.LogUtilities.DiagScripting.LogInfo(global::SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage);
		
			// Arguments travel as a dynamic bag whose member names must match what the manager
			// reads, so renaming one here breaks the call.
			dynamic parms = new global::System.Dynamic.ExpandoObject();
			{
				parms.libName = libName;
				parms.fluidName = fluidName;
				parms.blendName = blendName;
				// A null timeOut is passed through unchanged; the manager decides the default.
				parms.timeOut = timeOut;
			}
		
			dynamic result = null;
		
			try
			{
				// The reply is dynamic, so its kind is only known at run time; a string reply
				// carries an engine status rather than a flag.
				result = await SystemHelper.Instance.Value.GeHelper<global::SimCentral.Client.Test.API.Manager.LibraryManager>().ProcessBlend(parms);
				if (result is string s)
				{
					// Throw engine exceptions
					if (s.StartsWith("$EXCEPTION", global::System.StringComparison.CurrentCultureIgnoreCase))
						throw new global::System.InvalidOperationException(s);
					else if (s.StartsWith("$TIMEOUT", global::System.StringComparison.CurrentCultureIgnoreCase))
						throw new global::System.TimeoutException(s);
				}
		
				return result;
			}
			catch (global::Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) when (result is string)
			{
				// Reached when a string reply that is not an exception or timeout marker cannot
				// convert to bool on return; the reply text becomes the error message.
				throw new global::System.InvalidOperationException(result);
			}
		}
	}
}
