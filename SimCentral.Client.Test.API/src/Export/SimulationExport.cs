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
/// Exporter for Simulation
/// </summary>
[System.CodeDom.Compiler.GeneratedCode("Exporter", "1")]
public class SimulationExport
{
    public async Task<dynamic> ImportSim(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.SimulationManager>().ImportSim(input);
    }
    public async Task<dynamic> OpenSimulation(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.SimulationManager>().OpenSimulation(input);
    }
    public async Task<dynamic> CloseOpenSimulations(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.SimulationManager>().CloseOpenSimulations(input);
    }
    public async Task<dynamic> CloseSimulation(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.SimulationManager>().CloseSimulation(input);
    }
    public async Task<dynamic> UndoRedoSimulation(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.SimulationManager>().UndoRedoSimulation(input);
    }
    public async Task<dynamic> ExportSim(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.SimulationManager>().ExportSim(input);
    }
    public async Task<dynamic> DeleteSim(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.SimulationManager>().DeleteSim(input);
    }
    public async Task<dynamic> CreateSim(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.SimulationManager>().CreateSim(input);
    }
    public async Task<dynamic> RenameSim(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.SimulationManager>().RenameSim(input);
    }
    public async Task<dynamic> GetSimulationStatus(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.SimulationManager>().GetSimulationStatus(input);
    }
    public async Task<dynamic> GetSimulationActivities(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.SimulationManager>().GetSimulationActivities(input);
    }
    public async Task<dynamic> UpdateSimulationAutomaticSolve(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.SimulationManager>().UpdateSimulationAutomaticSolve(input);
    }
    public async Task<dynamic> GetSimulationAutomaticSolve(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.SimulationManager>().GetSimulationAutomaticSolve(input);
    }
    public async Task<dynamic> TriggerManualSolve(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.SimulationManager>().TriggerManualSolve(input);
    }
    public async Task<dynamic> TriggerManualSolvePartialWait(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.SimulationManager>().TriggerManualSolvePartialWait(input);
    }
    public async Task<dynamic> RunDynamics(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.SimulationManager>().RunDynamics(input);
    }
    public async Task<dynamic> SolveSteadyStateDynamics(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.SimulationManager>().SolveSteadyStateDynamics(input);
    }
    public async Task<dynamic> TriggerStopSolve(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.SimulationManager>().TriggerStopSolve(input);
    }
    public async Task<dynamic> UpdateSimulationMode(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.SimulationManager>().UpdateSimulationMode(input);
    }
    public async Task<dynamic> GetSimulationMode(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.SimulationManager>().GetSimulationMode(input);
    }
    public async Task<dynamic> GetSimulationTimeDetails(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.SimulationManager>().GetSimulationTimeDetails(input);
    }
    public async Task<dynamic> GetOpenSimulations(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.SimulationManager>().GetOpenSimulations(input);
    }
    public async Task<dynamic> GetAvailableSimulations(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.SimulationManager>().GetAvailableSimulations(input);
    }
    public async Task<dynamic> RunSingleStep(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.SimulationManager>().RunSingleStep(input);
    }
    public async Task<dynamic> SaveSimulation(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.SimulationManager>().SaveSimulation(input);
    }
    public async Task<dynamic> SetAutoSaveMode(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.SimulationManager>().SetAutoSaveMode(input);
    }
    public async Task<dynamic> GetSimulationStats(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.SimulationManager>().GetSimulationStats(input);
    }
    public async Task<dynamic> Query(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.SimulationManager>().Query(input);
    }
    public async Task<dynamic> QueryBatch(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.SimulationManager>().QueryBatch(input);
    }
    public async Task<dynamic> GetServerStatistics(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.SimulationManager>().GetServerStatistics(input);
    }
    public async Task<dynamic> AppendToLog(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.SimulationManager>().AppendToLog(input);
    }
}
}
