/*
 * Lists the libraries, and the fluids of one library, for scripting callers through explicit
 * ILibraryManager implementations. Both methods log the command, send an ExpandoObject to the
 * LibraryManager helper, and convert "$EXCEPTION" or "$TIMEOUT" string replies into
 * InvalidOperationException or TimeoutException. Because both return Task<dynamic>, any other
 * reply, including a plain string, is handed back without conversion.
 */
using Ixvoto.Utilities.Logging;
using SimCentral.Client.Test.API.Manager;
using SimCentral.Client.Utilities.Models;
using SimCentral.Scripting.Interface;
using System;
using System.CodeDom.Compiler;
using System.Threading.Tasks;

namespace SimCentral.Client.Test.API.Export
{
    // Summary: the automation scripting interface wrapper
    public partial class LibraryManagerExport : ILibraryManager, IAutomationManager
    {
        #region ILibraryManager Members

        async Task<dynamic> ILibraryManager.GetLibraries()
        {
            DiagSupport.LastApiMethodMessage = "Scripting: GetLibraries";
            LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);

            // GetLibraries sends an empty argument bag and no timeout.
            dynamic param = new System.Dynamic.ExpandoObject() as dynamic;
            dynamic res = null;
            try
            {
                // The helper is cast to LibraryManager before the dynamic call. Its reply is
                // stored before testing so the catch filter can see it.
                res = await ((LibraryManager)SystemHelper.Instance.Value.GeHelper<LibraryManager>()).GetLibraries(param);
                var s = res as string;
                
                if (s != null)
                {
                    if (s.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new System.InvalidOperationException(s);
                    }
                    else if (s.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new System.TimeoutException(s);
                    }
                }
                
                // No bool conversion happens here, so a non-marker string reply returns normally.
                return res;
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) when (res is string)
            {
                 // Binder failures are rewrapped only when a string reply is already held; all
                 // others propagate unchanged.
                 throw new System.InvalidOperationException(res);
            }
        }

        async Task<dynamic> ILibraryManager.GetFluids(string libName)
        {
            DiagSupport.LastApiMethodMessage = "Scripting: GetFluids";
            LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);

            dynamic param = new System.Dynamic.ExpandoObject() as dynamic;
            // Only libName is sent, and GetFluids passes no timeout either.
            param.libName = libName;
            dynamic res = null;
            try
            {
                // As in GetLibraries, the reply is kept in res before the marker tests so the
                // filter below can examine it.
                res = await ((LibraryManager)SystemHelper.Instance.Value.GeHelper<LibraryManager>()).GetFluids(param);
                var s = res as string;
                
                if (s != null)
                {
                    if (s.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new System.InvalidOperationException(s);
                    }
                    else if (s.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new System.TimeoutException(s);
                    }
                }
                return res;
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) when (res is string)
            {
                throw new System.InvalidOperationException(res);
            }
        }

        #endregion
    }
}
