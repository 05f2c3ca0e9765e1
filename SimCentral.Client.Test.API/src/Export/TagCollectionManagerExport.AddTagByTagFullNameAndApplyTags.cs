/*
 * Forwards two tag-collection script calls, adding a tag by its full name and applying tags, to
 * the TagCollectionManager helper obtained from SystemHelper. Each method records its name in
 * DiagSupport.LastApiMethodMessage and logs it, packs its arguments into an ExpandoObject, and
 * awaits the helper. A string result starting with "$EXCEPTION" or "$TIMEOUT" becomes an
 * exception, and any other result is returned as a bool.
 */
namespace SimCentral.Client.Test.API.Export
{
	using System.CodeDom.Compiler;
	using System;
	using System.Dynamic;
	using SimCentral.Scripting.Interface;
	using Ixvoto.Utilities.Logging;

	public partial class TagCollectionManagerExport : ITagCollectionManager, IAutomationManager
	{
		public async System.Threading.Tasks.Task<bool> AddTagByTagFullName(string simulationName, string tagCollectionName, string tagFullName, dynamic apiOptions)
		{
			// Set before the helper call, so diagnostics name this method even if the call throws.
			DiagSupport.LastApiMethodMessage = "Scripting: AddTagByTagFullName";
			LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);
			
			
			dynamic methodParameters = new ExpandoObject();
			methodParameters.simulationName = simulationName;
			methodParameters.tagCollectionName = tagCollectionName;
			methodParameters.tagFullName = tagFullName;
			methodParameters.apiOptions = apiOptions;
			
			dynamic result = null;
			try 
			{
				result = await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.TagCollectionManager>().AddTagByTagFullName(methodParameters);
				if (result is string)
				{
					string strResult = result as string;
					// The prefix match ignores case, so "$exception: bad tag" also throws
					// InvalidOperationException with the whole string as its message.
					if (strResult.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
					{
						throw new System.InvalidOperationException(strResult);
					}
					else if (strResult.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
					{
						throw new System.TimeoutException(strResult);
					}
				}
				// The dynamic result is converted to bool at runtime. A string matching neither
				// prefix, such as "OK", fails that conversion with RuntimeBinderException.
				return result;
			} 
			catch(Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) when (result is string)
			{
				// The filter limits this handler to string results, so the helper's text becomes
				// the exception message. Other binder failures propagate unchanged.
				string message = result as string;
				throw new System.InvalidOperationException(message);
			}
		}
		
		public async System.Threading.Tasks.Task<bool> ApplyTags(string simulationName, string tagCollectionName, dynamic apiOptions)
		{
			DiagSupport.LastApiMethodMessage = "Scripting: ApplyTags";
			LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);
			
			
			dynamic methodParameters = new ExpandoObject();
			methodParameters.simulationName = simulationName;
			methodParameters.tagCollectionName = tagCollectionName;
			methodParameters.apiOptions = apiOptions;
			
			dynamic result = null;
			try 
			{
				// Same flow as AddTagByTagFullName, without a tag name in the parameters.
				result = await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.TagCollectionManager>().ApplyTags(methodParameters);
				if (result is string)
				{
					string strResult = result as string;
					if (strResult.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
					{
						throw new System.InvalidOperationException(strResult);
					}
					else if (strResult.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
					{
						throw new System.TimeoutException(strResult);
					}
				}
				return result;
			} 
			catch(Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) when (result is string)
			{
				string message = result as string;
				throw new System.InvalidOperationException(message);
			}
		}
		
	}
}
