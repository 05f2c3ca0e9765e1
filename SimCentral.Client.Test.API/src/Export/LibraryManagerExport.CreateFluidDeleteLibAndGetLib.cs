/*
 * Implements three ILibraryManager commands explicitly, so they are reachable only through an
 * ILibraryManager reference. Each logs its command name, fills an ExpandoObject with the arguments
 * and awaits the matching LibraryManager helper method. CreateFluid and DeleteLib turn
 * "$EXCEPTION" and "$TIMEOUT" string replies into exceptions and keep the return inside the try,
 * while GetLib hands the helper's reply back untouched.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Threading.Tasks;
using SimCentral.Client.Test.API.Utilities;
using Ixvoto.Utilities.Logging;
using SimCentral.Scripting.Interface;

namespace SimCentral.Client.Test.API.Export
{
    using ScriptParams = Dictionary<String, object>;

    public partial class LibraryManagerExport: ILibraryManager, IAutomationManager

    {
        async Task<bool> ILibraryManager.CreateFluid(string libName, string fluidName, Int32 timeOut)
        {
            DiagSupport.LastApiMethodMessage = "Scripting: CreateFluid";
            LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage); dynamic pp = new ExpandoObject();
            // A timeOut of 0 is replaced with ApiOptions.Timeout. The result holder starts as null
            // so the catch filter can tell whether a reply arrived.
            pp.libName = libName;pp.fluidName = fluidName;pp.timeOut = timeOut == 0 ? SystemHelper.Instance.Value.ApiOptions.Timeout : timeOut;dynamic res = null;
            try
            {
                res = await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.LibraryManager>().CreateFluid(pp);
                if (res is string)
                {
                    String str = res as string;
                    if (str.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
                        throw new InvalidOperationException(str);
                    else if (str.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
                        throw new TimeoutException(str);
                }
                // Returning the dynamic reply converts it to bool. Because this happens inside the
                // try, a plain string such as "done" fails here and is caught below.
                return res;
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) when (res is string)
            {
                // The filter lets binder failures with a non-string reply, or with no reply yet,
                // propagate unchanged.
                throw new InvalidOperationException(res);
            }
        }

        async Task<bool> ILibraryManager.DeleteLib(string libName, Int32 timeOut)
        {
            DiagSupport.LastApiMethodMessage = "Scripting: DeleteLib";
            LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage); dynamic pp = new ExpandoObject();
            // The same timeout rule as CreateFluid applies: 0 selects the configured API timeout.
            pp.libName = libName;pp.timeOut = timeOut == 0 ? SystemHelper.Instance.Value.ApiOptions.Timeout : timeOut;dynamic res = null;
            try
            {
                res = await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.LibraryManager>().DeleteLib(pp);
                if (res is string)
                {
                    String str = res as string;
                    if (str.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
                        throw new InvalidOperationException(str);
                    else if (str.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
                        throw new TimeoutException(str);
                }
                return res;
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) when (res is string)
            {
                throw new InvalidOperationException(res);
            }
        }

        async Task<dynamic> ILibraryManager.GetLib(string libName, Int32 timeOut)
        {
            DiagSupport.LastApiMethodMessage = "Scripting: GetLib";
            LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage); dynamic pp = new ExpandoObject();
            // Only libName is sent. No timeout member is set and no marker check follows, so a
            // "$EXCEPTION" or "$TIMEOUT" string comes back to the caller as an ordinary value.
            pp.libName = libName;
            return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.LibraryManager>().GetLib(pp);
        }
    }
}
