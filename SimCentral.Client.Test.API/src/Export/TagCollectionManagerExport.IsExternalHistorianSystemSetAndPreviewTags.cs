/*
 * Two async scripting entry points forward a call to the tag collection manager obtained through
 * SystemHelper, packing their arguments into an ExpandoObject whose member names carry each value.
 * Each first records the API name in DiagSupport.LastApiMethodMessage and logs it. A string result
 * starting with "$EXCEPTION" or "$TIMEOUT", in any letter case, becomes an
 * InvalidOperationException or a TimeoutException carrying that string. Any other result is
 * returned as is.
 */
using System;
using System.Dynamic;
using System.Threading.Tasks;
using Ixvoto.Utilities.Logging;
using Microsoft.CSharp.RuntimeBinder;
using SimCentral.Scripting.Interface;
using SimCentral.Client.Test.API.Manager;

namespace SimCentral.Client.Test.API.Export
{
    public partial class TagCollectionManagerExport : ITagCollectionManager, IAutomationManager
    {
        public async Task<Boolean> IsExternalHistorianSystemSet(String simulationName, String tagCollectionName, String systemName, Object apiOptions)
        {
            DiagSupport.LastApiMethodMessage = "Scripting: IsExternalHistorianSystemSet";
            LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);
            dynamic dynamicobject = new ExpandoObject();
            dynamicobject.simulationName = simulationName;
            dynamicobject.tagCollectionName = tagCollectionName;
            dynamicobject.systemName = systemName;
            dynamicobject.apiOptions = apiOptions;
            // Declared outside the try so the catch filter can still inspect the result.
            dynamic _val = null;
            try
            {
                _val = await SystemHelper.Instance.Value.GeHelper<TagCollectionManager>().IsExternalHistorianSystemSet(dynamicobject);
                // Non-string results give null here, so both prefix checks are skipped.
                string message = _val as string;
                if (message != null && message.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
                    throw new InvalidOperationException(message);
                if (message != null && message.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
                    throw new TimeoutException(message);
                // The dynamic result is converted to Boolean at run time here, so a string without
                // either prefix fails binding and reaches the catch below.
                return _val;
            }
            catch (RuntimeBinderException) when (_val is String)
            {
                // The returned string becomes the exception message instead of a binder error.
                throw new InvalidOperationException(_val);
            }
        }

        public async Task<Object> PreviewTags(String simulationName, String tagCollectionName, Object apiOptions)
        {
            DiagSupport.LastApiMethodMessage = "Scripting: PreviewTags";
            LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);
            dynamic dynamicobject = new ExpandoObject();
            dynamicobject.simulationName = simulationName;
            dynamicobject.tagCollectionName = tagCollectionName;
            dynamicobject.apiOptions = apiOptions;
            dynamic _val = null;
            try
            {
                _val = await SystemHelper.Instance.Value.GeHelper<TagCollectionManager>().PreviewTags(dynamicobject);
                // A string without either prefix is returned unchanged, since the return type is
                // Object.
                string message = _val as string;
                if (message != null && message.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
                    throw new InvalidOperationException(message);
                if (message != null && message.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
                    throw new TimeoutException(message);
                return _val;
            }
            catch (RuntimeBinderException) when (_val is String)
            {
                throw new InvalidOperationException(_val);
            }
        }
    }
}
