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
/// Exporter for TagCollection
/// </summary>
[System.CodeDom.Compiler.GeneratedCode("Exporter", "1")]
public class TagCollectionExport
{
    public async Task<dynamic> CreateTagCollection(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.TagCollectionManager>().CreateTagCollection(input);
    }
    public async Task<dynamic> UpdateTagCollection(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.TagCollectionManager>().UpdateTagCollection(input);
    }
    public async Task<dynamic> IsExternalHistorianSystemSet(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.TagCollectionManager>().IsExternalHistorianSystemSet(input);
    }
    public async Task<dynamic> GetAverageValue(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.TagCollectionManager>().GetAverageValue(input);
    }
    public async Task<dynamic> GetTagCollections(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.TagCollectionManager>().GetTagCollections(input);
    }
    public async Task<dynamic> GetTagCollection(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.TagCollectionManager>().GetTagCollection(input);
    }
    public async Task<dynamic> SearchTags(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.TagCollectionManager>().SearchTags(input);
    }
    public async Task<dynamic> CheckTags(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.TagCollectionManager>().CheckTags(input);
    }
    public async Task<dynamic> CheckAllTagCollections(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.TagCollectionManager>().CheckAllTagCollections(input);
    }
    public async Task<dynamic> PreviewTags(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.TagCollectionManager>().PreviewTags(input);
    }
    public async Task<dynamic> ScreenTags(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.TagCollectionManager>().ScreenTags(input);
    }
    public async Task<dynamic> UpdateLastGoodValues(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.TagCollectionManager>().UpdateLastGoodValues(input);
    }
    public async Task<dynamic> ReadTags(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.TagCollectionManager>().ReadTags(input);
    }
    public async Task<dynamic> ApplyTags(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.TagCollectionManager>().ApplyTags(input);
    }
    public async Task<dynamic> SetTags(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.TagCollectionManager>().SetTags(input);
    }
    public async Task<dynamic> WriteTags(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.TagCollectionManager>().WriteTags(input);
    }
    public async Task<dynamic> GetTags(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.TagCollectionManager>().GetTags(input);
    }
    public async Task<dynamic> SetTagQuality(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.TagCollectionManager>().SetTagQuality(input);
    }
    public async Task<dynamic> SetTagValue(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.TagCollectionManager>().SetTagValue(input);
    }
    public async Task<dynamic> SetStartDateTime(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.TagCollectionManager>().SetStartDateTime(input);
    }
    public async Task<dynamic> SetTimeSpan(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.TagCollectionManager>().SetTimeSpan(input);
    }
    public async Task<dynamic> SetInsertCurrentDateTime(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.TagCollectionManager>().SetInsertCurrentDateTime(input);
    }
    public async Task<dynamic> UpdateModelVariableValue(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.TagCollectionManager>().UpdateModelVariableValue(input);
    }
    public async Task<dynamic> AddTagByTagFullName(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.TagCollectionManager>().AddTagByTagFullName(input);
    }
    public async Task<dynamic> UpdateTagByTagFullName(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.TagCollectionManager>().UpdateTagByTagFullName(input);
    }
    public async Task<dynamic> UpdateVariableByPrimaryKey(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.TagCollectionManager>().UpdateVariableByPrimaryKey(input);
    }
    public async Task<dynamic> GetTagMappings(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.TagCollectionManager>().GetTagMappings(input);
    }
    public async Task<dynamic> GetTagMappingsValues(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.TagCollectionManager>().GetTagMappingsValues(input);
    }
    public async Task<dynamic> DeleteTagCollection(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.TagCollectionManager>().DeleteTagCollection(input);
    }
    public async Task<dynamic> GetAFRoot(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.TagCollectionManager>().GetAFRoot(input);
    }
    public async Task<dynamic> SetAFRoot(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.TagCollectionManager>().SetAFRoot(input);
    }
    public async Task<dynamic> GetStartDateTime(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.TagCollectionManager>().GetStartDateTime(input);
    }
    public async Task<dynamic> GetTimeSpan(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.TagCollectionManager>().GetTimeSpan(input);
    }
    public async Task<dynamic> GetTagValue(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.TagCollectionManager>().GetTagValue(input);
    }
    public async Task<dynamic> GetTagQuality(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.TagCollectionManager>().GetTagQuality(input);
    }
    public async Task<dynamic> SetBadQualityOptions(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.TagCollectionManager>().SetBadQualityOptions(input);
    }
    public async Task<dynamic> GetBadQualityOptions(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.TagCollectionManager>().GetBadQualityOptions(input);
    }
    public async Task<dynamic> SetScreenedValue(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.TagCollectionManager>().SetScreenedValue(input);
    }
    public async Task<dynamic> GetScreenedValue(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.TagCollectionManager>().GetScreenedValue(input);
    }
    public async Task<dynamic> SetLastGoodValue(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.TagCollectionManager>().SetLastGoodValue(input);
    }
    public async Task<dynamic> GetLastGoodValue(dynamic input) 
    {
         return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.TagCollectionManager>().GetLastGoodValue(input);
    }
}
}
