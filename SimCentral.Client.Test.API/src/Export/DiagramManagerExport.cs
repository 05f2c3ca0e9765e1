using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Ixvoto.Utilities.Logging;
using Microsoft.CSharp.RuntimeBinder;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SimCentral.Client.DataServices;
using SimCentral.Client.Test.API.Diagram;
using SimCentral.Client.Utilities.Proxy;
using SimCentral.ClientHost;
using SimCentral.Interop;
using SimCentral.Scripting.Interface;

namespace SimCentral.Client.Test.API.Export
{
	[GeneratedCode("Exporter", "1")]
	public class DiagramManagerExport : IDiagramManager, IAutomationManager
	{
		public async Task<object[]> GetModels(string simulation)
		{
			DiagSupport.LastApiMethodMessage = "Scripting: GetModels";
			LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);
			dynamic expandoObject = new System.Dynamic.ExpandoObject();
			expandoObject.simulation = simulation;
			dynamic model = null;
			try
			{
				model = await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Diagram.DiagramManager>().GetModels(expandoObject);
				string str = model as string;
				if (str != null && str.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
				{
					throw new InvalidOperationException(str);
				}
				if (str != null && str.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
				{
					throw new TimeoutException(str);
				}
				if (str == null || !str.StartsWith("[", StringComparison.CurrentCultureIgnoreCase))
				{
					return ((IEnumerable<object>)model).ToArray<object>();
				}
				return Enumerable.ToArray<object>(Enumerable.Select<JToken, object>((IEnumerable<JToken>)(JArray)JsonConvert.DeserializeObject(str), (Func<JToken, object>)(d => d)));
			}
			catch (RuntimeBinderException) when (model is string)
			{
				throw new InvalidOperationException(model);
			}
		}

		public async Task<string[]> GetModelTypes(string simulation)
		{
			DiagSupport.LastApiMethodMessage = "Scripting: GetModelTypes";
			LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);
			dynamic expandoObject = new System.Dynamic.ExpandoObject();
			expandoObject.simulation = simulation;
			dynamic obj = null;
			try
			{
				obj = await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Diagram.DiagramManager>().GetModelTypes(expandoObject);
				string str = obj as string;
				if (str != null && str.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
				{
					throw new InvalidOperationException(str);
				}
				if (str != null && str.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
				{
					throw new TimeoutException(str);
				}
				if (str == null || !str.StartsWith("[", StringComparison.CurrentCultureIgnoreCase))
				{
					return ((IEnumerable<string>)obj).ToArray<string>();
				}
				return Enumerable.ToArray<string>(Enumerable.Select<JToken, string>((IEnumerable<JToken>)(JArray)JsonConvert.DeserializeObject(str), (Func<JToken, string>)(d => (string)d)));
			}
			catch (RuntimeBinderException) when (obj is string)
			{
				throw new InvalidOperationException(obj);
			}
		}

		public async Task<object[]> GetConnectors(string simulation)
		{
			DiagSupport.LastApiMethodMessage = "Scripting: GetConnectors";
			LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);
			dynamic expandoObject = new System.Dynamic.ExpandoObject();
			expandoObject.simulation = simulation;
			dynamic obj = null;
			try
			{
				obj = await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Diagram.DiagramManager>().GetConnectors(expandoObject);
				string str = obj as string;
				if (str != null && str.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
				{
					throw new InvalidOperationException(str);
				}
				if (str != null && str.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
				{
					throw new TimeoutException(str);
				}
				if (str == null || !str.StartsWith("[", StringComparison.CurrentCultureIgnoreCase))
				{
					return ((IEnumerable<object>)obj).ToArray<object>();
				}
				return Enumerable.ToArray<object>(Enumerable.Select<JToken, object>((IEnumerable<JToken>)(JArray)JsonConvert.DeserializeObject(str), (Func<JToken, object>)(d => d)));
			}
			catch (RuntimeBinderException) when (obj is string)
			{
				throw new InvalidOperationException(obj);
			}
		}
	}
}
