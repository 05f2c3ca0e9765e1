/*
 * Exposes TagCollectionManager operations as async methods, each forwarding its arguments to the
 * matching method of the TagCollectionManager returned by SystemHelper.Instance.Value.GeHelper.
 * Each method records its name in the static DiagSupport.LastApiMethodMessage and logs it, packs
 * its parameters into an ExpandoObject, and awaits the dynamic call. A string result beginning
 * with "$EXCEPTION" or "$TIMEOUT" becomes a thrown exception. Any other result is converted to the
 * method's return type.
 */
namespace SimCentral.Client.Test.API.Export
{
    using System;
    using SimCentral.Scripting.Interface;
    using System.Threading.Tasks;
    using SimCentral.Client.DataModel;
    using SimCentral.Client.DataServices;
    using System.Dynamic;
    using Newtonsoft.Json;
    using Ixvoto.Utilities.Logging;

    public partial class TagCollectionManagerExport
    {
        public async Task<String> GetTimeSpan(string simulationName, string tagCollectionName, object apiOptions)
        {
            // Set before the call, so the shared static still names this method if the call below
            // throws.
            SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage = "Scripting: GetTimeSpan";
            LogUtilities.DiagScripting.LogInfo(SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage);

            // Arguments travel as properties of a dynamic object, so the property names are the
            // only link to the manager method's expectations.
            dynamic callingClass = new ExpandoObject();
            callingClass.simulationName = simulationName;
            callingClass.tagCollectionName = tagCollectionName;
            callingClass.apiOptions = apiOptions;

            // Because the argument is dynamic, this call is bound at runtime and rawResult is
            // dynamic.
            var rawResult = await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.TagCollectionManager>().GetTimeSpan(callingClass);
            object o = rawResult;
            string s = o as string;
            if (null != s)
            {
                // The prefix test ignores case, so "$exception…" also matches; the full string
                // becomes the exception message.
                if (s.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
                {
                    throw new InvalidOperationException(s);
                }
                else if (s.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
                {
                    throw new TimeoutException(s);
                }
            }

            // Returning rawResult converts it to String at runtime, which throws
            // RuntimeBinderException if the result is not a string.
            try
            {
                return rawResult;
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException)
            {
                // A string-valued result is surfaced as InvalidOperationException with its text;
                // other results rethrow the binder error.
                if (o is string)
                    throw new InvalidOperationException((string)o);
                throw;
            }
        }

        public async Task<Boolean> SetAnalogTagParamHigh(string simulationName, string tagCollectionName, string systemName, object apiOptions)
        {
            SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage = "Scripting: SetAnalogTagParamHigh";
            LogUtilities.DiagScripting.LogInfo(SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage);

            dynamic callingClass = new ExpandoObject();
            callingClass.simulationName = simulationName;
            callingClass.tagCollectionName = tagCollectionName;
            callingClass.systemName = systemName;
            callingClass.apiOptions = apiOptions;

            var rawResult = await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.TagCollectionManager>().SetAnalogTagParamHigh(callingClass);
            object o = rawResult;
            string s = o as string;
            if (null != s)
            {
                if (s.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
                {
                    throw new InvalidOperationException(s);
                }
                else if (s.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
                {
                    throw new TimeoutException(s);
                }
            }

            try
            {
                // The runtime cast fails for a string result such as "OK", and the catch below
                // rethrows that string as InvalidOperationException.
                return (bool)rawResult;
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException)
            {
                if (o is string)
                    throw new InvalidOperationException((string)o);
                throw;
            }
        }
    }
}
