/*
 * Two async wrappers forward scripting calls to the TagCollectionManager helper obtained from
 * SystemHelper, packing their parameters into an ExpandoObject whose property names match the
 * parameter names. Each records its own name in DiagSupport.LastApiMethodMessage and logs it
 * before calling the helper. The helper's dynamic result is passed back as a bool, or, when it is
 * a string, turned into an exception: a "$TIMEOUT" prefix gives TimeoutException, while
 * "$EXCEPTION" or any other text gives InvalidOperationException.
 */
namespace SimCentral.Client.Test.API.Export
{
    using System;
    using System.Runtime.CompilerServices;
    using SimCentral.Client.Test.API.Manager;
    using Ixvoto.Utilities.Logging;
    using SimCentral.Scripting.Interface;

    public partial class TagCollectionManagerExport : ITagCollectionManager, IAutomationManager
    {

        /// <summary>
        /// Extensions backed by classes.
        /// </summary>
        /// <param name="simulationName">Name of the simulation instance.</param>
        /// <param name="tagCollectionName">Name of the tag collection.</param>
        /// <param name="modelVariableParameterData">The model variable parameter data.</param>
        /// <param name="apiOptions">The debug capture setup.</param>
        /// <returns>Operation status.</returns>
        /// <exception cref="InvalidOperationException"></exception>
        /// <exception cref="TimeoutException"></exception>
        public async System.Threading.Tasks.Task<bool> UpdateModelVariableValue(string simulationName, string tagCollectionName, string modelVariableParameterData, object apiOptions)
        {
            DiagSupport.LastApiMethodMessage = "Scripting: UpdateModelVariableValue";
            LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);
            dynamic args = new System.Dynamic.ExpandoObject();
            args.simulationName = simulationName;
            args.tagCollectionName = tagCollectionName;
            args.modelVariableParameterData = modelVariableParameterData;
            args.apiOptions = apiOptions;
            dynamic result = null;
            try
            {
                // The helper is called through dynamic binding, so the member is resolved at run
                // time and the awaited result stays dynamic.
                result = await SystemHelper.Instance.Value.GeHelper<TagCollectionManager>().UpdateModelVariableValue(args);
                // Prefixes are compared case-insensitively with the current culture, so
                // "$timeout..." also raises TimeoutException; "$EXCEPTION" is tested first.
                if (result is string)
                {
                    if (((string)(result)).StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
                        throw new InvalidOperationException(result);
                    if (((string)(result)).StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
                        throw new TimeoutException(result);
                }
                // The dynamic result is converted to bool here at run time; a string without
                // either prefix fails this conversion with RuntimeBinderException.
                return result;
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) when (result is string)
            {
                // Reached only when a binder failure happens while result holds a string, which
                // then becomes the exception message; a binder failure with a null or non-string
                // result propagates unchanged.
                throw new InvalidOperationException(result);
            }
        }

        /// <summary>
        /// Extensions backed by classes.
        /// </summary>
        /// <param name="simulationName">Name of the simulation instance.</param>
        /// <param name="tagCollectionName">Name of the tag collection.</param>
        /// <param name="tagFullName">Name of the tag.</param>
        /// <param name="apiOptions">The debug capture setup.</param>
        /// <returns>Update acknowledge bool.</returns>
        /// <exception cref="InvalidOperationException"></exception>
        /// <exception cref="TimeoutException"></exception>
        public async System.Threading.Tasks.Task<bool> WaitForRemoteIORequestProcessed(string simulationName, string tagCollectionName, string tagFullName, object apiOptions)
        {
            DiagSupport.LastApiMethodMessage = "Scripting: WaitForRemoteIORequestProcessed";
            LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);
            dynamic args = new System.Dynamic.ExpandoObject();
            args.simulationName = simulationName;
            args.tagCollectionName = tagCollectionName;
            args.tagFullName = tagFullName;
            args.apiOptions = apiOptions;
            dynamic result = null;
            try
            {
                result = await SystemHelper.Instance.Value.GeHelper<TagCollectionManager>().WaitForRemoteIORequestProcessed(args);
                // Unlike UpdateModelVariableValue, only non-string results are returned, so every
                // string result ends in an exception.
                if (result is string)
                {
                    if (((string)(result)).StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
                        throw new InvalidOperationException(result);
                    if (((string)(result)).StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
                        throw new TimeoutException(result);
                }
                else
                    return result;
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) when (result is string)
            {
                throw new InvalidOperationException(result);
            }

            // A string that matched neither prefix ends here, so a result of "OK" yields
            // InvalidOperationException("OK") instead of a binder error.
            throw new InvalidOperationException(result);
        }
    }
}
