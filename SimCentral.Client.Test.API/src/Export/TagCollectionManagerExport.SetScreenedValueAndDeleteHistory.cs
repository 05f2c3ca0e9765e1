/*
 * Exposes two tag-collection scripting calls, setting a screened value and deleting history,
 * through the same flow. Each call records its name in DiagSupport.LastApiMethodMessage and logs
 * it, packs its arguments into a dynamic request, and awaits the matching method of the
 * TagCollectionManager helper from SystemHelper. A string reply starting with "$EXCEPTION" or
 * "$TIMEOUT", in any letter case, becomes an InvalidOperationException or a TimeoutException. Any
 * other reply is returned as the bool result.
 */
using System;
using Ixvoto.Utilities.Logging;
using Microsoft.CSharp.RuntimeBinder;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;
using SimCentral.Client.Test.API.Manager;
using SimCentral.Client.Test.API.Utilities;
using SimCentral.Scripting.Interface;
using SimCentral.Scripting.Interface.Configuration;
using SimCentral.Scripting.Interface.Extensions;
using SimCentral.Scripting.Interface.Json;
using SimCentral.Scripting.Interface.Options;
using SimCentral.Scripting.Interface.Options.Tag;
using SimCentral.Scripting.Interface.Session;
using SimCentral.Scripting.Interface.TagCollection;
using SimCentral.Scripting.Interface.TagManagement;
using SimCentral.Scripting.Interface.TagManagement.Responses;
using SimCentral.Scripting.Interface.Tags;
using SimCentral.Scripting.Interface.Trends;
using SimCentral.Scripting.Interface.Trendspace;
using SimCentral.Scripting.Interface.Utilities;

namespace SimCentral.Client.Test.API.Export {
	public partial class TagCollectionManagerExport : ITagCollectionManager, IAutomationManager {
		async System.Threading.Tasks.Task<System.Boolean> SimCentral.Scripting.Interface.ITagCollectionManager.SetScreenedValue(System.String simulationName, System.String tagCollectionName, System.String tagMappingData, dynamic apiOptions) {
			DiagSupport.LastApiMethodMessage = "Scripting: SetScreenedValue";
			LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);
			// The request is an ExpandoObject, so each assignment below adds a property named
			// after the parameter it carries.
			dynamic request = new System.Dynamic.ExpandoObject();
			request.simulationName = simulationName;
			request.tagCollectionName = tagCollectionName;
			request.tagMappingData = tagMappingData;
			request.apiOptions = apiOptions;
			
			dynamic result = null;
			try {
				var pending = SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.TagCollectionManager>().SetScreenedValue(request);
				result = await pending;
				// Only string replies are checked for markers, and the comparison ignores case, so
				// "$timeout" also matches.
				if (result is string message) {
					if (message.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase)) {
						throw new InvalidOperationException(message);
					}
					if (message.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase)) {
						throw new TimeoutException(message);
					}
				}
				// The dynamic result is converted to bool here at run time, so a string reply
				// without a marker fails with RuntimeBinderException.
				return result;
			} catch (RuntimeBinderException) when (result is string) {
				// The filter catches binder errors only when the reply was a string, turning its
				// text into the exception message; other binder errors propagate unchanged.
				throw new InvalidOperationException(result);
			}
		}
		/// <summary>
		/// Follows the same flow as SetScreenedValue, but sends startDateTime, passed on as the
		/// unparsed string it arrives as.
		/// </summary>
		async System.Threading.Tasks.Task<System.Boolean> SimCentral.Scripting.Interface.ITagCollectionManager.DeleteHistoryAsync(System.String simulationName, System.String tagCollectionName, System.String startDateTime, dynamic apiOptions) {
			DiagSupport.LastApiMethodMessage = "Scripting: DeleteHistoryAsync";
			LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);
			dynamic request = new System.Dynamic.ExpandoObject();
			request.simulationName = simulationName;
			request.tagCollectionName = tagCollectionName;
			request.startDateTime = startDateTime;
			request.apiOptions = apiOptions;
			
			dynamic result = null;
			try {
				var pending = SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.TagCollectionManager>().DeleteHistoryAsync(request);
				result = await pending;
				if (result is string message) {
					if (message.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase)) {
						throw new InvalidOperationException(message);
					}
					if (message.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase)) {
						throw new TimeoutException(message);
					}
				}
				// As in SetScreenedValue, a non-bool reply fails in this conversion and is handled
				// by the catch below.
				return result;
			} catch (RuntimeBinderException) when (result is string) {
				throw new InvalidOperationException(result);
			}
		}
	}
}
