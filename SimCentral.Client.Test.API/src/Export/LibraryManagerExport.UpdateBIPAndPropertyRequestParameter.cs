namespace SimCentral.Client.Test.API.Export
{
    using System;
    using MemoryStream = System.IO.MemoryStream;
    using Path = System.IO.Path;
    using StreamReader = System.IO.StreamReader;
    using StreamWriter = System.IO.StreamWriter;
    using Regex = System.Text.RegularExpressions.Regex;
    using Ixvoto.Utilities;

    /// <summary>
    /// Auto-generated API class. 
    /// </summary>
    /// <remarks>
    /// WARNING: This source code is system generated. All modifications made to <c>LibraryManagerExport.cs</c> 
    /// will be lost the next time <c>LibraryManagerExport.cs</c> is automatically generated.
    /// </remarks>
    /// <preliminary/>
    public partial class LibraryManagerExport
        : global::SimCentral.Scripting.Interface.ILibraryManager, global::SimCentral.Scripting.Interface.IAutomationManager
    {
        ///
        /// The information stored in LibraryManagerExport is generated from method SimCentral.Client.Test.API.Manager.LibraryManager.UpdateBIPParameter
        ///
        public async System.Threading.Tasks.Task<object> UpdateBIPParameter(string libName = null, string fluidName = null, string firstComponent = null, string secondComponent = null, dynamic interactionParameterName = null, string methodName = null, dynamic value = null, dynamic apiOptions = null)
        {
            // The message is stored before the call, so the diagnostics still name this API as the
            // last one entered if the call below throws.
            global::SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage = "Scripting: " + "UpdateBIPParameter";
            global::Ixvoto.Utilities.Logging.LogUtilities.DiagScripting.LogInfo(global::SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage);

            // Build a dynamic parameter object to pass requested values.
            dynamic parameters = new System.Dynamic.ExpandoObject();

            // Copy supplied parameters to dynamic parameters object.
            parameters.libName = libName;
            // Every argument is set on the expando, including nulls, so the receiver always finds
            // each member name present and never fails binding on a missing member.
            parameters.fluidName = fluidName;
            parameters.firstComponent = firstComponent;
            parameters.secondComponent = secondComponent;
            parameters.interactionParameterName = interactionParameterName;
            parameters.methodName = methodName;
            parameters.value = value;
            parameters.apiOptions = apiOptions;
            // If the manager replies with null, null is returned to the script without any error.
            dynamic result = null;
            try
            {
			    // Call UpdateBIPParameter method server side
                result = await SystemHelper.Instance.Value.GeHelper<global::SimCentral.Client.Test.API.Manager.LibraryManager>().UpdateBIPParameter(parameters);
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException ex) when (result is string)
            {
                throw new InvalidOperationException(result);
            }
            // Was a special error string returned?
            if( result is string )
            {
                // If so, convert to an exception.
                string msg = result as string;
                // A string reply that starts with this marker, in any letter case, is the library
                // manager's error report and becomes an InvalidOperationException carrying the
                // full text. Any other string, and any non-string reply, is returned to the script
                // unchanged.
                if( msg.StartsWith( "$EXCEPTION", StringComparison.CurrentCultureIgnoreCase ) )
                    throw new InvalidOperationException( msg );
                // A timeout reply becomes a TimeoutException rather than an
                // InvalidOperationException, so scripts can tell an expired request apart from a
                // failed one. The exception check runs first, so a text starting with "$EXCEPTION"
                // never reaches this test.
                if( msg.StartsWith( "$TIMEOUT", StringComparison.CurrentCultureIgnoreCase ) )
                    throw new System.TimeoutException( msg );
            }
            // Return the result.
            return result;
        }

        ///
        /// The information stored in LibraryManagerExport is generated from method SimCentral.Client.Test.API.Manager.LibraryManager.UpdatePropertyRequestParameter
        ///
        public async System.Threading.Tasks.Task<object> UpdatePropertyRequestParameter(string libName = null, string fluidName = null, object componentName = null, string parameterName = null, object parameterValue = null, int timeOut = 0, dynamic apiOptions = null)
        {
            // The message is set before the call, so it still names this API if the call below
            // fails.
            global::SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage = "Scripting: " + "UpdatePropertyRequestParameter";
            global::Ixvoto.Utilities.Logging.LogUtilities.DiagScripting.LogInfo(global::SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage);

            // Build a dynamic parameter object to pass requested values.
            dynamic parameters = new System.Dynamic.ExpandoObject();

            // Copy supplied parameters to dynamic parameters object.
            parameters.libName = libName;
            parameters.fluidName = fluidName;
            parameters.componentName = componentName;
            parameters.parameterName = parameterName;
            parameters.parameterValue = parameterValue;
            // The timeout is always sent, even when the script omits it, in which case it is sent
            // as 0.
            parameters.timeOut = timeOut;
            parameters.apiOptions = apiOptions;
            dynamic result = null;
            try
            {
			    // Call UpdatePropertyRequestParameter method server side
                result = await SystemHelper.Instance.Value.GeHelper<global::SimCentral.Client.Test.API.Manager.LibraryManager>().UpdatePropertyRequestParameter(parameters);
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException ex) when (result is string)
            {
                throw new InvalidOperationException(result);
            }
            // Was a special error string returned?
            if( result is string )
            {
                // If so, convert to an exception.
                string msg = result as string;
                // A string reply that starts with this marker, in any letter case, becomes an
                // InvalidOperationException carrying the full text. Other strings are returned as
                // ordinary results.
                if( msg.StartsWith( "$EXCEPTION", StringComparison.CurrentCultureIgnoreCase ) )
                    throw new InvalidOperationException( msg );
                // A timeout reply becomes a TimeoutException so callers can tell it apart from a
                // failure.
                if( msg.StartsWith( "$TIMEOUT", StringComparison.CurrentCultureIgnoreCase ) )
                    throw new System.TimeoutException( msg );
            }
            // Return the result.
            return result;
        }

    }
}
