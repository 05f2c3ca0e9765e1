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
/// Exporter for Snapshot
/// </summary>
[System.CodeDom.Compiler.GeneratedCode("Exporter", "1")]
public class SnapshotExport
{
    public async Task<dynamic> GetAllSnapshots(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.SnapshotManager>().GetAllSnapshots(input);
    }
    public async Task<dynamic> CreateSnapshot(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.SnapshotManager>().CreateSnapshot(input);
    }
    public async Task<dynamic> DeleteSnapshot(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.SnapshotManager>().DeleteSnapshot(input);
    }
    public async Task<dynamic> OverwriteSnapshot(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.SnapshotManager>().OverwriteSnapshot(input);
    }
    public async Task<dynamic> ResetSnapshot(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.SnapshotManager>().ResetSnapshot(input);
    }
    public async Task<dynamic> RevertSnapshot(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.SnapshotManager>().RevertSnapshot(input);
    }
    public async Task<dynamic> RevertInvariantsInSnapshot(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.SnapshotManager>().RevertInvariantsInSnapshot(input);
    }
    public async Task<dynamic> SpecialLoadRevert(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.SnapshotManager>().SpecialLoadRevert(input);
    }
    public async Task<dynamic> RenameSnapshot(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.SnapshotManager>().RenameSnapshot(input);
    }
    public async Task<dynamic> UpdateSnapshotDescription(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.SnapshotManager>().UpdateSnapshotDescription(input);
    }
    public async Task<dynamic> SetSnapshotSpecialLoadOption(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.SnapshotManager>().SetSnapshotSpecialLoadOption(input);
    }
    public async Task<dynamic> GetSnapshotSpecialLoadOption(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.SnapshotManager>().GetSnapshotSpecialLoadOption(input);
    }
    public async Task<dynamic> FlushSnapshotHistory(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.SnapshotManager>().FlushSnapshotHistory(input);
    }
    public async Task<dynamic> Review(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.SnapshotManager>().Review(input);
    }
    public async Task<dynamic> CreateSnapshotWithHistory(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.SnapshotManager>().CreateSnapshotWithHistory(input);
    }
}
}
