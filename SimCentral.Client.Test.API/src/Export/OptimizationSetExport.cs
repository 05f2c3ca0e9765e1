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
/// Exporter for OptimizationSet
/// </summary>
[System.CodeDom.Compiler.GeneratedCode("Exporter", "1")]
public class OptimizationSetExport
{
    public async Task<dynamic> CreateOptimizationSet(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.OptimizationSetHelper>().CreateOptimizationSet(input);
    }
    public async Task<dynamic> DeleteOptimizationSet(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.OptimizationSetHelper>().DeleteOptimizationSet(input);
    }
    public async Task<dynamic> CopyOptimizationSet(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.OptimizationSetHelper>().CopyOptimizationSet(input);
    }
    public async Task<dynamic> GetOptimizationSetList(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.OptimizationSetHelper>().GetOptimizationSetList(input);
    }
    public async Task<dynamic> GetOptimizationSet(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.OptimizationSetHelper>().GetOptimizationSet(input);
    }
    public async Task<dynamic> UpdateOptimizationSet(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.OptimizationSetHelper>().UpdateOptimizationSet(input);
    }
    public async Task<dynamic> GetOptimizerVariables(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.OptimizationSetHelper>().GetOptimizerVariables(input);
    }
    public async Task<dynamic> GetOptimizerVariablesWithReferenceObjectData(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.OptimizationSetHelper>().GetOptimizerVariablesWithReferenceObjectData(input);
    }
    public async Task<dynamic> CreateOptimizerVariables(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.OptimizationSetHelper>().CreateOptimizerVariables(input);
    }
    public async Task<dynamic> UpdateOptimizerVariableName(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.OptimizationSetHelper>().UpdateOptimizerVariableName(input);
    }
    public async Task<dynamic> UpdateOptimizerVariableActiveState(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.OptimizationSetHelper>().UpdateOptimizerVariableActiveState(input);
    }
    public async Task<dynamic> UpdateOptimizerVariableBounds(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.OptimizationSetHelper>().UpdateOptimizerVariableBounds(input);
    }
    public async Task<dynamic> DeleteOptimizerVariable(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.OptimizationSetHelper>().DeleteOptimizerVariable(input);
    }
    public async Task<dynamic> RunOptimization(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.OptimizationSetHelper>().RunOptimization(input);
    }
    public async Task<dynamic> StopOptimization(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.OptimizationSetHelper>().StopOptimization(input);
    }
}
}
