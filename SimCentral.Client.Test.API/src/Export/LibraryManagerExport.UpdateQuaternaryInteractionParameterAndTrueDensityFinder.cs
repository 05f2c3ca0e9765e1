/*
 * Two asynchronous scripting entry points forward library-manager requests to a helper obtained
 * through SystemHelper, after storing the method name in DiagSupport.LastApiMethodMessage and
 * logging it. Each then inspects a string result: a "$EXCEPTION" prefix becomes an
 * InvalidOperationException, and a "$TIMEOUT" prefix becomes a TimeoutException. Any other result
 * is returned unchanged. UpdateQuaternaryInteractionParameter packs its arguments into one dynamic
 * object, while TrueDensityFinder passes them as separate arguments.
 */
namespace SimCentral.Client.Test.API.Export
{
    using System;
    using Ixvoto.Utilities.Logging;
    using Microsoft.CSharp.RuntimeBinder;

    using SimCentral.Scripting.Interface;

    /// <summary>
    /// Scripting Export for the LibraryManager.
    /// </summary>
    public partial class LibraryManagerExport : ILibraryManager, IAutomationManager
    {
        #region Asynchronous

        public async System.Threading.Tasks.Task<object> UpdateQuaternaryInteractionParameter(string libName, string fluidName, string firstComponent, string secondComponent, string thirdComponent, string fourthComponent, object interactionParameterName, string methodName, object value, object apiOptions)
        {
            // The name is stored before the forwarded call, so it names this method while the call
            // runs and if the call throws.
            DiagSupport.LastApiMethodMessage = "Scripting: UpdateQuaternaryInteractionParameter";
            LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);

            // The arguments travel as members of a single ExpandoObject whose member names match
            // the parameter names, instead of as separate parameters.
            dynamic tasktypeOptions = new System.Dynamic.ExpandoObject();

            tasktypeOptions.libName = libName;
            tasktypeOptions.fluidName = fluidName;
            tasktypeOptions.firstComponent = firstComponent;
            tasktypeOptions.secondComponent = secondComponent;
            tasktypeOptions.thirdComponent = thirdComponent;
            tasktypeOptions.fourthComponent = fourthComponent;
            tasktypeOptions.interactionParameterName = interactionParameterName;
            tasktypeOptions.methodName = methodName;
            tasktypeOptions.value = value;
            tasktypeOptions.apiOptions = apiOptions;

            dynamic result = null;
            try
            {
                // Because result is dynamic, this call and its awaited value are bound at run
                // time.
                result = await SystemHelper.Instance.Value.GeHelper<Test.API.Manager.LibraryManager>().UpdateQuaternaryInteractionParameter(tasktypeOptions);
                var resultString = result as string;
                if (resultString != null)
                {
                    // The prefix test ignores case under the current culture, so "$exception: ..."
                    // also throws, and the whole string becomes the message.
                    if (resultString.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new InvalidOperationException(resultString);
                    }
                    if (resultString.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new TimeoutException(resultString);
                    }
                }

                return result;
            }
            catch (RuntimeBinderException) when (result is string)
            {
                throw new InvalidOperationException(result);
            }
        }
        public async System.Threading.Tasks.Task<bool> TrueDensityFinder(string libName, string fluidName, string propertyName, string componentName, string[] attributes, object[] attributeValues, object timeOut)
        {
            DiagSupport.LastApiMethodMessage = "Scripting: TrueDensityFinder";
            LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);

            dynamic result = null;
            try
            {
                result = await SystemHelper.Instance.Value.GeHelper<Test.API.Manager.LibraryManager>().TrueDensityFinder(libName, fluidName, propertyName, componentName, attributes, attributeValues, timeOut);
                var resultString = result as string;
                if (resultString != null)
                {
                    if (resultString.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new InvalidOperationException(resultString);
                    }
                    if (resultString.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new TimeoutException(resultString);
                    }
                }

                // The return type is bool, so the dynamic result is converted at run time. A
                // string such as "done" passes both prefix tests, fails that conversion with a
                // RuntimeBinderException, and the catch below rethrows it as an
                // InvalidOperationException.
                return result;
            }
            catch (RuntimeBinderException) when (result is string)
            {
                throw new InvalidOperationException(result);
            }
        }
        #endregion // Asynchronous
    }
}
