#pragma warning disable

using SimCentralClientAPI;
using SimCentralEngineAPI;
using SimCentralWebApi;
using SimCentral.Client.Test.API;
using Microsoft.CSharp.RuntimeBinder;
using Newtonsoft.Json;
using System.Dynamic;
using System.Net.Http;
using System.Threading.Tasks;

namespace SimCentral.Client.Test.API.Export
{
/// <summary>
/// Exporter for Parameter
/// </summary>
[System.CodeDom.Compiler.GeneratedCode("Exporter", "1")]
public class ParameterExport
{
    public async Task<dynamic> UpdateParameterValue(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.ParameterManager>().UpdateParameterValue(input);
    }
    public async Task<dynamic> ReadParameterValue(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.ParameterManager>().ReadParameterValue(input);
    }
}
}
