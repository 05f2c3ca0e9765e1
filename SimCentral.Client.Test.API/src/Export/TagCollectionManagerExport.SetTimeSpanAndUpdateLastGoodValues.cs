namespace SimCentral.Client.Test.API.Export
{
    using Ixvoto.Utilities.Logging;
    using IOGlobalsExport;
    using Newtonsoft.Json;
    using SimCentral.Client.Test.API.Manager;
    using SimCentral.Scripting.Interface;
    using System;
    using System.CodeDom.Compiler;
    using System.Dynamic;
    using System.Runtime.CompilerServices;
    using System.Threading.Tasks;

    /// <summary>
    /// A partial class that will contain the TagCollectionManager methods that are exposed to a script. Scripts will
    /// always have access to a instance of the class called IOGlobals.
    /// </summary>
    public partial class TagCollectionManagerExport : ITagCollectionManager, IAutomationManager
    {
        /// <summary>
        /// Generated Asynchronous Method Call for Remote Session
        /// </summary>                
        /// <param name="simulationName">Instance of type string</param>
        /// <param name="tagCollectionName">Instance of type string</param>
        /// <param name="timeSpan">Instance marked with the following attributes: SimCentral.Scripting.Interface.DoNotSanitizeAttribute</param>
        /// <param name="apiOptions">Instance of type object</param>
        /// <returns>Awaitable bool</returns>        
        /// <exception cref="System.InvalidOperationException">If the execution failed, the exception message includes the reason. If the underlying method return different return types, some with error info return an exception other may not</exception>
        /// <exception cref="System.TimeoutException">If a timeout has occurred</exception>
        async Task<bool> ITagCollectionManager.SetTimeSpan(string simulationName, string tagCollectionName, string timeSpan, object apiOptions)
        {
            // Last Method message for the Health Monitor log file is of the form "Scripting: SetTimeSpan".
            DiagSupport.LastApiMethodMessage = "Scripting: SetTimeSpan";
            // The message is stored before the call so the health monitor shows this method even
            // if the call hangs or throws.
            LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);
            // Build a packages of the method's passed in arguments.
            dynamic jsonObject = new ExpandoObject();
            jsonObject.simulationName = simulationName;
            jsonObject.tagCollectionName = tagCollectionName;
            // timeSpan is passed through as given; it is marked DoNotSanitize on the script
            // interface.
            jsonObject.timeSpan = timeSpan;
            jsonObject.apiOptions = apiOptions;
            // The manager receives the arguments as one dynamic bag whose member names must match
            // what SetTimeSpan reads from it.
            var response = await SystemHelper.Instance.Value.GeHelper<TagCollectionManager>().SetTimeSpan(jsonObject);
            // If this is a string, we might have an exception or timeout or a return value from our command
            if (response is string portString)
            {
                // The prefix check ignores case under the current culture, so "$exception..." and
                // "$EXCEPTION..." are both raised, with the full text kept as the message.
                if (portString.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
                {
                    throw new InvalidOperationException(portString);
                }
                else if (portString.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
                {
                    // A timeout is reported as TimeoutException so scripts can tell it apart from
                    // an execution failure.
                    throw new TimeoutException(portString);
                }
            }
            // Destructure our return type and return, catch those responses that require error handling
            try
            {
                // response is dynamic, so its conversion to bool is bound at run time; a string
                // that matched neither prefix fails that conversion with a RuntimeBinderException.
                return response;
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) when (response is string)
            {
                // Only string responses are turned into InvalidOperationException here, so the
                // returned text becomes the error message; any other binder failure is rethrown
                // unchanged.
                throw new InvalidOperationException(response);
            }
        }

        /// <summary>
        /// Generated Asynchronous Method Call for Remote Session
        /// </summary>                
        /// <param name="simulationName">Instance of type string</param>
        /// <param name="tagCollectionName">Instance of type string</param>
        /// <param name="apiOptions">Instance of type object</param>
        /// <returns>Awaitable bool</returns>        
        /// <exception cref="System.InvalidOperationException">If the execution failed, the exception message includes the reason. If the underlying method return different return types, some with error info return an exception other may not</exception>
        /// <exception cref="System.TimeoutException">If a timeout has occurred</exception>
        async Task<bool> ITagCollectionManager.UpdateLastGoodValues(string simulationName, string tagCollectionName, object apiOptions)
        {
            // Last Method message for the Health Monitor log file is of the form "Scripting: UpdateLastGoodValues".
            DiagSupport.LastApiMethodMessage = "Scripting: UpdateLastGoodValues";
            // Stored before the remote call so a hang or failure is traced to this method.
            LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);
            // Build a packages of the method's passed in arguments.
            dynamic jsonObject = new ExpandoObject();
            jsonObject.simulationName = simulationName;
            jsonObject.tagCollectionName = tagCollectionName;
            jsonObject.apiOptions = apiOptions;
            // As with SetTimeSpan, the member names on the bag are the contract with
            // UpdateLastGoodValues.
            var response = await SystemHelper.Instance.Value.GeHelper<TagCollectionManager>().UpdateLastGoodValues(jsonObject);
            // If this is a string, we might have an exception or timeout or a return value from our command
            if (response is string portString)
            {
                // The order matters only if a text starts with both markers; "$EXCEPTION" is
                // tested first and wins.
                if (portString.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
                {
                    throw new InvalidOperationException(portString);
                }
                else if (portString.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
                {
                    throw new TimeoutException(portString);
                }
            }
            // Destructure our return type and return, catch those responses that require error handling
            try
            {
                // Conversion to bool happens at run time because response is dynamic; a plain
                // string without a known prefix raises RuntimeBinderException and is handled
                // below.
                return response;
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) when (response is string)
            {
                // The filter limits this to string responses, so the script sees the returned text
                // as the failure reason rather than a binder error.
                throw new InvalidOperationException(response);
            }
        }
    }
}
