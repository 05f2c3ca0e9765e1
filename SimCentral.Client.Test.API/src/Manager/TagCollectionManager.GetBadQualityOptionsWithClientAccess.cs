/*
 * Reads a simulation name, tag collection name and tag names from a dynamic input, then serves the
 * bad-quality-options request either by direct access or through the client, depending on the
 * filtered API options. Only the client path is bounded by the option timeout.
 */
using Ixvoto.ProcessManagement.Cfg;
using Ixvoto.ProcessManagement.Parser;
using Ixvoto.Ptc;
using Ixvoto.SimCentral.Client.Test.API.Common.Helpers;
using Ixvoto.SimCentral.Client.Test.API.DataConnector.Helpers;
using Ixvoto.SimCentral.Client.Test.API.Module.BluePrint;
using Ixvoto.SimCentral.Client.Test.API.Module.Data;
using Ixvoto.SimCentral.Client.Test.API.Module.DataReceivers;
using Ixvoto.SimCentral.Client.Test.API.Module.Report;
using Ixvoto.SimCentral.Client.Test.Common.Mgr;
using Ixvoto.SimCentral.Client.Test.Service.DataWrapper;
using Ixvoto.SimCentral.Common.Diagnostics;
using Ixvoto.SimCentral.Webservice.Data;
using Ixvoto.SimCentral.Webservice.Message.ColdStart;
using Ixvoto.Utilities;
using ReportingServices.WebServiceClient;
using SimCentral.Client.Interface;
using SimCentral.Client.Interface.CoreClient;
using SimCentral.Scripting.Interface;
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading.Tasks;

namespace SimCentral.Client.Test.API.Manager
{
    public partial class TagCollectionManager : IHelper
    {
        #region CLR API

        public async Task<object> GetBadQualityOptions(dynamic input)
        {
            string simulationName = (string)input.simulationName;
            string tagCollectionName = (string)input.tagCollectionName;
            // Tag names stay dynamic with no cast, so whatever shape the caller sent reaches the
            // client-access call unchanged.
            var tagNamesStr = input.tagNames;
            ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);
            // The timeout is read before branching, so it is evaluated even when the direct path
            // does not use it.
            int timeOut = apiOptions.Timeout.Value;

            // Client access is chosen only when UseClientAccess names this method, compared
            // without regard to case.
            if (!apiOptions.UseClientAccess.Contains("GetBadQualityOptions", StringComparison.OrdinalIgnoreCase))
            {
                // The direct path receives the whole raw input rather than the fields extracted
                // above.
                return await GetBadQualityOptions_DirectAccess(input);
            }
            else
            {
                // Waiter runs the client-access call with timeOut as its limit.
                return await Waiter.ExecuteTask(() => GetBadQualityOptions_ClientAccess(simulationName, tagCollectionName, tagNamesStr), timeOut);
            }
        }

        #endregion CLR API
    }
}
