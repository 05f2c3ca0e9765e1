using System;
using System.Dynamic;
using System.Runtime;
using System.Linq;
using System.Windows;
using SimCentral.Scripting.Interface;
using Ixvoto.Utilities.Logging;

namespace SimCentral.Client.Test.API.Export
{
    [System.CodeDom.Compiler.GeneratedCode("Exporter", "1")]
    public class ConnectorManagerExport : IConnectorManager, IAutomationManager
    {
      			/// <inheritdoc/>
			public async System.Threading.Tasks.Task<string> AddConnector(string simulationName,string flowsheetName,string from,string to,int timeOut=0) 
			{
				DiagSupport.LastApiMethodMessage = "Scripting: AddConnector";
				LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);
				dynamic request = new ExpandoObject();request.simulationName = simulationName;request.flowsheetName = flowsheetName;request.from = from;request.to = to;request.timeOut = timeOut == 0 ? SystemHelper.Instance.Value.ApiOptions.Timeout : timeOut;
				var result = await SystemHelper.Instance.Value.GeHelper<Manager.ConnectorManager>().AddConnector(request);;
				try 
				{ 
					string s = result as string;
					if (s != null)
					{
						if (s.StartsWith("$EXCEPTION", System.StringComparison.CurrentCultureIgnoreCase))
							throw new System.InvalidOperationException(s);
						else if  (s.StartsWith("$TIMEOUT", System.StringComparison.CurrentCultureIgnoreCase))
							throw new System.TimeoutException(s);
					}
					return (string)result; 
				}
				catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) when (result is string) { throw new System.InvalidOperationException(result); }
			}

			/// <inheritdoc/>
			public async System.Threading.Tasks.Task<bool> RemoveConnector(string simulationName,string connectorName,int timeOut=0) 
			{
				DiagSupport.LastApiMethodMessage = "Scripting: RemoveConnector";
				LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);
				dynamic request = new ExpandoObject();request.simulationName = simulationName;request.connectorName = connectorName;request.timeOut = timeOut == 0 ? SystemHelper.Instance.Value.ApiOptions.Timeout : timeOut;
				var result = await SystemHelper.Instance.Value.GeHelper<Manager.ConnectorManager>().RemoveConnector(request);;
				try 
				{ 
					string s = result as string;
					if (s != null)
					{
						if (s.StartsWith("$EXCEPTION", System.StringComparison.CurrentCultureIgnoreCase))
							throw new System.InvalidOperationException(s);
						else if  (s.StartsWith("$TIMEOUT", System.StringComparison.CurrentCultureIgnoreCase))
							throw new System.TimeoutException(s);
					}
					return (bool)result; 
				}
				catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) when (result is string) { throw new System.InvalidOperationException(result); }
			}

			/// <inheritdoc/>
			public async System.Threading.Tasks.Task<string> AddConnectionModel(string simulationName,string flowsheetName,string from,string to,string usingModel,int timeOut=0) 
			{
				DiagSupport.LastApiMethodMessage = "Scripting: AddConnectionModel";
				LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);
				dynamic request = new ExpandoObject();request.simulationName = simulationName;request.flowsheetName = flowsheetName;request.from = from;request.to = to;request.usingModel = usingModel;request.timeOut = timeOut == 0 ? SystemHelper.Instance.Value.ApiOptions.Timeout : timeOut;
				var result = await SystemHelper.Instance.Value.GeHelper<Manager.ConnectorManager>().AddConnectionModel(request);;
				try 
				{ 
					string s = result as string;
					if (s != null)
					{
						if (s.StartsWith("$EXCEPTION", System.StringComparison.CurrentCultureIgnoreCase))
							throw new System.InvalidOperationException(s);
						else if  (s.StartsWith("$TIMEOUT", System.StringComparison.CurrentCultureIgnoreCase))
							throw new System.TimeoutException(s);
					}
					return (string)result; 
				}
				catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) when (result is string) { throw new System.InvalidOperationException(result); }
			}

			/// <inheritdoc/>
			public async System.Threading.Tasks.Task<string> AddSISOConnectionModel(string simulationName,string flowsheetName,string modelType,string connectionModelType,string dirtyItem,string newItem,object x,object y,int timeOut=0) 
			{
				DiagSupport.LastApiMethodMessage = "Scripting: AddSISOConnectionModel";
				LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);
				dynamic request = new ExpandoObject();request.simulationName = simulationName;request.flowsheetName = flowsheetName;request.modelType = modelType;request.connectionModelType = connectionModelType;request.dirtyItem = dirtyItem;request.newItem = newItem;request.x = x;request.y = y;request.timeOut = timeOut == 0 ? SystemHelper.Instance.Value.ApiOptions.Timeout : timeOut;
				var result = await SystemHelper.Instance.Value.GeHelper<Manager.ConnectorManager>().AddSISOConnectionModel(request);;
				try 
				{ 
					string s = result as string;
					if (s != null)
					{
						if (s.StartsWith("$EXCEPTION", System.StringComparison.CurrentCultureIgnoreCase))
							throw new System.InvalidOperationException(s);
						else if  (s.StartsWith("$TIMEOUT", System.StringComparison.CurrentCultureIgnoreCase))
							throw new System.TimeoutException(s);
					}
					return (string)result; 
				}
				catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) when (result is string) { throw new System.InvalidOperationException(result); }
			}

			/// <inheritdoc/>
			public async System.Threading.Tasks.Task<object> GetPortConnectionCount(string simulationName,string portName,int timeOut=0) 
			{
				DiagSupport.LastApiMethodMessage = "Scripting: GetPortConnectionCount";
				LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);
				dynamic request = new ExpandoObject();request.simulationName = simulationName;request.portName = portName;request.timeOut = timeOut == 0 ? SystemHelper.Instance.Value.ApiOptions.Timeout : timeOut;
				var result = await SystemHelper.Instance.Value.GeHelper<Manager.ConnectorManager>().GetPortConnectionCount(request);;
				try 
				{ 
					string s = result as string;
					if (s != null)
					{
						if (s.StartsWith("$EXCEPTION", System.StringComparison.CurrentCultureIgnoreCase))
							throw new System.InvalidOperationException(s);
						else if  (s.StartsWith("$TIMEOUT", System.StringComparison.CurrentCultureIgnoreCase))
							throw new System.TimeoutException(s);
					}
					return result; 
				}
				catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) when (result is string) { throw new System.InvalidOperationException(result); }
			}

			/// <inheritdoc/>
			public async System.Threading.Tasks.Task<string[]> GetConnectorList(string simulationName,int timeOut=0) 
			{
				DiagSupport.LastApiMethodMessage = "Scripting: GetConnectorList";
				LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);
				dynamic request = new ExpandoObject();request.simulationName = simulationName;request.timeOut = timeOut == 0 ? SystemHelper.Instance.Value.ApiOptions.Timeout : timeOut;
				var result = await SystemHelper.Instance.Value.GeHelper<Manager.ConnectorManager>().GetConnectorList(request);;
				try 
				{ 
					string s = result as string;
					if (s != null)
					{
						if (s.StartsWith("$EXCEPTION", System.StringComparison.CurrentCultureIgnoreCase))
							throw new System.InvalidOperationException(s);
						else if  (s.StartsWith("$TIMEOUT", System.StringComparison.CurrentCultureIgnoreCase))
							throw new System.TimeoutException(s);
					}
						if (s != null && s.StartsWith("[", StringComparison.CurrentCultureIgnoreCase))
						{
							var arr = (Newtonsoft.Json.Linq.JArray)Newtonsoft.Json.JsonConvert.DeserializeObject(s);
							return arr.Select(x => (string) x).ToArray();
						}
					return ((System.Collections.Generic.IEnumerable<string>)result).ToArray(); 
				}
				catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) when (result is string) { throw new System.InvalidOperationException(result); }
			}

    }
}
