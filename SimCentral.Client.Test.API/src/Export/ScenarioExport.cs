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
/// Exporter for Scenario
/// </summary>
[System.CodeDom.Compiler.GeneratedCode("Exporter", "1")]
public class ScenarioExport
{
    public async Task<dynamic> RunScenario(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.ScenarioHelper>().RunScenario(input);
    }
    public async Task<dynamic> StopScenario(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.ScenarioHelper>().StopScenario(input);
    }
    public async Task<dynamic> GetScenarios(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.ScenarioHelper>().GetScenarios(input);
    }
    public async Task<dynamic> GetScenarioStatus(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.ScenarioHelper>().GetScenarioStatus(input);
    }
}
}
