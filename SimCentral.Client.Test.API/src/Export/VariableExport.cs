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
/// Exporter for Variable
/// </summary>
[System.CodeDom.Compiler.GeneratedCode("Exporter", "1")]
public class VariableExport
{
    public async Task<dynamic> GetVariableValue(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.VariableManager>().GetVariableValue(input);
    }
    public async Task<dynamic> DoesVariableExist(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.VariableManager>().DoesVariableExist(input);
    }
    public async Task<dynamic> GetVariableValueFromSnapshotHistory(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.VariableManager>().GetVariableValueFromSnapshotHistory(input);
    }
    public async Task<dynamic> SetVariableValue(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.VariableManager>().SetVariableValue(input);
    }
    public async Task<dynamic> GetVariableSpecification(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.VariableManager>().GetVariableSpecification(input);
    }
    public async Task<dynamic> SetVariableSpecification(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.VariableManager>().SetVariableSpecification(input);
    }
    public async Task<dynamic> GetVariableIsTrackingGlobalOff(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.VariableManager>().GetVariableIsTrackingGlobalOff(input);
    }
    public async Task<dynamic> SetVariableIsTrackingGlobalOff(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.VariableManager>().SetVariableIsTrackingGlobalOff(input);
    }
}
}
