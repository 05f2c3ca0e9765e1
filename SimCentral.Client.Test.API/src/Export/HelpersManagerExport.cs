#pragma warning disable 1591

namespace SimCentral.Client.Test.API.Export
{
    using System;
    using System.Dynamic;
    using System.Threading;
    using System.Threading.Tasks;

    using SimCentral.Client.Test.API.Manager;
	
	

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Exporter", "1")]
    public class HelpersManagerExport : SimCentral.Scripting.Interface.IHelpersManager, SimCentral.Scripting.Interface.IAutomationManager
    {
		 /// <summary>
        /// Gets the full hierarchical folder name corresponding to the specified folder ID. 
        /// </summary> 
        /// <param name="folderId">The stable folder id</param>
        /// <param name="folderInfo">Folder information, use "" for now</param>
        /// <paramref name="timeOut">timeOut in milliseconds</param>
        /// <returns>the full hierarchical folder name</returns>	
        public async Task<string> GetFolderFullPath(string folderId, string folderInfo, int timeOut = 0)
        {
			SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage = "Scripting: GetFolderFullPath";
			Ixvoto.Utilities.Logging.LogUtilities.DiagScripting.LogInfo(SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage);
			
			
			dynamic param = new ExpandoObject();
			param.folderId = folderId;
			param.folderInfo = folderInfo;
			param.timeOut = timeOut == 0 ? SimCentral.Client.Test.API.SystemHelper.Instance.Value.ApiOptions.Timeout : timeOut;
            dynamic responseObj = null;
            try
            {
                responseObj = await SimCentral.Client.Test.API.SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.HelpersManager>().GetFolderFullPath(param);
                // SimCentral api return regular error by returning string "$EXCEPTION" or timeout by return "$TIMEOUT"
                var responseString = responseObj as string;
                if (responseString != null)
                {
                    if (responseString.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new InvalidOperationException(responseString);
                    }
                    if (responseString.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new TimeoutException(responseString);
                    }
                }
                return (string)responseObj;
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) when (responseObj is string)
            {
                throw new InvalidOperationException(responseObj);
            }
        }

		 /// <summary>
        /// Gets Client DII version.
        /// </summary> 
        /// <paramref name="timeOut">timeOut in milliseconds</param>
        /// <returns>the client DII version in a format: ProductName ProductVersion BuildNumber, e.g. DII 6.0.0.7</returns>	
        public async Task<string> GetInternalProductVersion(int timeOut = 0)
        {
			SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage = "Scripting: GetInternalProductVersion";
			Ixvoto.Utilities.Logging.LogUtilities.DiagScripting.LogInfo(SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage);
			
			
			dynamic param = new ExpandoObject();
			param.timeOut = timeOut == 0 ? SimCentral.Client.Test.API.SystemHelper.Instance.Value.ApiOptions.Timeout : timeOut;
            dynamic responseObj = null;
            try
            {
                responseObj = await SimCentral.Client.Test.API.SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.HelpersManager>().GetInternalProductVersion(param);
                // SimCentral api return regular error by returning string "$EXCEPTION" or timeout by return "$TIMEOUT"
                var responseString = responseObj as string;
                if (responseString != null)
                {
                    if (responseString.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new InvalidOperationException(responseString);
                    }
                    if (responseString.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new TimeoutException(responseString);
                    }
                }
                return (string)responseObj;
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) when (responseObj is string)
            {
                throw new InvalidOperationException(responseObj);
            }
        }

	}
	
}

#pragma warning restore 1591
