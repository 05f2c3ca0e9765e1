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
/// Exporter for ThermoDiagram
/// </summary>
[System.CodeDom.Compiler.GeneratedCode("Exporter", "1")]
public class ThermoDiagramExport
{
    public async Task<dynamic> GetHeatCurves(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.ThermoDiagramManager>().GetHeatCurves(input);
    }
    public async Task<dynamic> GetPhaseEnvelopes(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.ThermoDiagramManager>().GetPhaseEnvelopes(input);
    }
    public async Task<dynamic> GetBinaryPhases(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.ThermoDiagramManager>().GetBinaryPhases(input);
    }
    public async Task<dynamic> GetTernaryPhases(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.ThermoDiagramManager>().GetTernaryPhases(input);
    }
    public async Task<dynamic> GetHeatCurveExcel(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.ThermoDiagramManager>().GetHeatCurveExcel(input);
    }
    public async Task<dynamic> GetPhaseEnvelopeExcel(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.ThermoDiagramManager>().GetPhaseEnvelopeExcel(input);
    }
    public async Task<dynamic> GetBinaryPhaseExcel(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.ThermoDiagramManager>().GetBinaryPhaseExcel(input);
    }
    public async Task<dynamic> GetTernaryPhaseExcel(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.ThermoDiagramManager>().GetTernaryPhaseExcel(input);
    }
}
}
