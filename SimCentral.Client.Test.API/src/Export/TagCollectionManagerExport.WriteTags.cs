/*
 * Forwards a scripting WriteTags call to the TagCollectionManager helper by packing its arguments
 * into a dynamic object, then returns the helper's result as a Boolean. Helper results that are
 * strings starting with "$EXCEPTION" or "$TIMEOUT" become thrown exceptions.
 */
using System;
using Ixvoto.Utilities.Logging;
using Microsoft.CSharp;
using SimCentral.Client.Test.API.Manager;
using SimCentral.Scripting.Interface;

namespace SimCentral.Client.Test.API.Export
{

    #region From File: ..\TagCollectionManagerExport.cs


    public partial class TagCollectionManagerExport : ITagCollectionManager, IAutomationManager
    {
        public async System.Threading.Tasks.Task<System.Boolean> WriteTags(System.String simulationName, System.String tagCollectionName, System.Object apiOptions)
        {
            // The message is stored before logging so later diagnostics can name the last API
            // call.
            DiagSupport.LastApiMethodMessage = "Scripting: WriteTags";
            LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);

            // The helper reads these arguments by member name at runtime.
            dynamic invokeData = new System.Dynamic.ExpandoObject();
            invokeData.simulationName = simulationName;
            invokeData.tagCollectionName = tagCollectionName;
            invokeData.apiOptions = apiOptions;

            dynamic result = null;

            try
            {
                result = await SystemHelper.Instance.Value.GeHelper<TagCollectionManager>().WriteTags(invokeData);

                // A string result carries an error report; prefixes are matched ignoring case.
                String messagePrefix = result as String;
                if (messagePrefix != null)
                {
                    if (messagePrefix.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new System.InvalidOperationException(messagePrefix);
                    }
                    else if (messagePrefix.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new System.TimeoutException(messagePrefix);
                    }
                }

                // The dynamic result is converted to Boolean at runtime, so any other string fails
                // here with RuntimeBinderException.
                return result;
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) when (result is String)
            {
                // That unconverted string becomes the exception message.
                throw new InvalidOperationException(result);
            }
        }
    }


    #endregion
}
