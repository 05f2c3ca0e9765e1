#pragma warning disable 1591

namespace SimCentral.Client.Test.API.Export
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Diagnostics.CodeAnalysis;
    using Ixvoto.Utilities.Logging;
    using SimCentral.Scripting.Interface;

    public partial class LibraryManagerExport : ILibraryManager, IAutomationManager
    {
        /// <summary>
        /// Gets the errors reported for a library.
        /// </summary>
        /// <param name="libName">The library name: "Conduct", classic library, "Physics" RTU library, "Supervisory" sheet library, "ExtLibName" where ExtLibName is external automation library, "Automation" automation test library</param>
        /// <param name="timeOut">Time to wait before timing out</param>
        /// <exception cref="TimeoutException">Condition of API not completed within time limits.</exception> 
        /// <exception cref="InvalidOperationException">Confutration errors.</exception> 
        /// <returns>The library errors as a string array.</returns>
        public async Task<string[]> GetLibraryError(string libName, int timeOut = 0)
        {
            // The last API name is recorded before the call, so diagnostics show which script call
            // was in progress if it hangs or throws.
            DiagSupport.LastApiMethodMessage = "Scripting: GetLibraryError";
            LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);

            dynamic a = new System.Dynamic.ExpandoObject();
            a.libName = libName;
            // Zero means "use the default", so a caller cannot ask for an explicit zero timeout.
            // Negative values are passed through unchanged.
            a.timeOut = timeOut == 0 ? SystemHelper.Instance.Value.ApiOptions.Timeout : timeOut;

            dynamic b = null;
            try
            {
                b = await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.LibraryManager>().GetLibraryError(a);
                string x = b as string;
                if (x != null)
                {
                    // The backend signals failure in-band. An "$EXCEPTION" or "$TIMEOUT" prefix,
                    // in any letter case, is raised here before any other parsing, so error text
                    // is never returned as data.
                    if (x.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
                        { throw new InvalidOperationException(x); }
                    if (x.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
                        { throw new TimeoutException(x); }
                }
                // A string reply beginning with "[" is read as a JSON array. Each element is cast
                // to string, so an element that is not a JSON scalar makes the cast throw.
                if (x != null && x.StartsWith("[", StringComparison.CurrentCultureIgnoreCase))
                {
            var y = (Newtonsoft.Json.Linq.JArray)Newtonsoft.Json.JsonConvert.DeserializeObject(x);
            return y.Select(d => (string)d).ToArray();
                }
 
                // Reached only when the reply is not a JSON array string. Casting a non-string,
                // non-sequence reply throws RuntimeBinderException, which escapes because the
                // filter below needs a string reply.
                return (string[]) ((System.Collections.Generic.IEnumerable<string>) b).ToArray();
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) when(b is string)
            {
                throw new InvalidOperationException(b);
            }
        }
        /// <summary>
        /// Loads a library model.
        /// </summary>
        /// <param name="libPath">The path part (not including libName) of a classic library (not RTE) prototype.</param>
        /// <param name="libName">The library element name. This is the name of the prototype excluding the ".cpa" (Conduct classic ilbrary manager only) Run-time Component name.</param>
        /// <param name="timeOut">Time to wait before timing out</param>
        /// <exception cref="TimeoutException">Condition of API not completed within time limits.</exception> 
        /// <exception cref="InvalidOperationException">Confutration errors.</exception> 
        /// <returns>Returns true if library is loaded ok, false if load failed.</returns>
        public async Task<bool> ImportLib(string libPath, string libName, int timeOut = 0)
        {
            DiagSupport.LastApiMethodMessage = "Scripting: ImportLib";
            LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);

            dynamic a = new System.Dynamic.ExpandoObject();
            a.libPath = libPath;
            a.libName = libName;
            a.timeOut = timeOut == 0 ? SystemHelper.Instance.Value.ApiOptions.Timeout : timeOut;
            dynamic b = null;
            try
            {
                b = await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.LibraryManager>().ImportLib(a);
                string x = b as string;
                if (x != null)
                {
                    if (x.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
                        { throw new InvalidOperationException(x); }
                    if (x.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
                        { throw new TimeoutException(x); }
                }
                // A string reply without a failure prefix makes the dynamic conversion to bool
                // fail, and that failure is then rethrown by the handler below as
                // InvalidOperationException.
                return b;
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) when(b is string)
            {
                throw new InvalidOperationException(b);
            }
        }
    }
}
#pragma warning restore 1591
