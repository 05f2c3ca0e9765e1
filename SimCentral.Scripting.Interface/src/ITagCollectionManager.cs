/*
 * Every member is asynchronous and takes an optional apiOptions object last, defaulting to null.
 * Nearly all act on one collection named by simulationName and tagCollectionName;
 * GetTagCollections and CheckAllTagCollections take only the simulation. Commands return a bool
 * task, while lookups return untyped objects, strings or string arrays, so callers cast or parse
 * results themselves. Per-tag values come in Set/Get pairs: the setter takes one tagMappingData
 * string and the getter takes an array of tag names.
 */
using System.Threading.Tasks;

namespace SimCentral.Scripting.Interface
{
  /// <summary>
  /// Tag collections of a simulation: their historian tags, mappings to variables and values.
  /// </summary>
  public interface ITagCollectionManager : IAutomationManager
  {
    Task<bool> CreateTagCollection(string simulationName, string tagCollectionName, string tagCollectionDescription, object apiOptions = null);

    Task<bool> UpdateTagCollection(string simulationName, string tagCollectionName, string providerName, string serverName, object apiOptions = null);

    /// <summary>
    /// Answers whether the named historian system is set for this collection, as a bool rather than
    /// an object.
    /// </summary>
    Task<bool> IsExternalHistorianSystemSet(string simulationName, string tagCollectionName, string systemName, object apiOptions = null);

    Task<object> GetAverageValue(string simulationName, string tagCollectionName, string tagName, object apiOptions = null);

    Task<object> GetTagCollections(string simulationName, object apiOptions = null);

    Task<object> GetTagCollection(string simulationName, string tagCollectionName, object apiOptions = null);

    Task<object> SearchTags(string simulationName, string tagCollectionName, string contains, object apiOptions = null);

    Task<object> CheckTags(string simulationName, string tagCollectionName, object apiOptions = null);

    /// <summary>
    /// Unlike CheckTags, it takes no collection name, only the simulation.
    /// </summary>
    Task<object> CheckAllTagCollections(string simulationName, object apiOptions = null);

    Task<object> PreviewTags(string simulationName, string tagCollectionName, object apiOptions = null);

    Task<bool> ScreenTags(string simulationName, string tagCollectionName, object apiOptions = null);

    Task<bool> UpdateLastGoodValues(string simulationName, string tagCollectionName, object apiOptions = null);

    /// <summary>
    /// Returns the tags read as an untyped object, whereas ApplyTags, SetTags and WriteTags below
    /// report only success as a bool.
    /// </summary>
    Task<object> ReadTags(string simulationName, string tagCollectionName, object apiOptions = null);

    Task<bool> ApplyTags(string simulationName, string tagCollectionName, object apiOptions = null);

    Task<bool> SetTags(string simulationName, string tagCollectionName, object apiOptions = null);

    Task<bool> WriteTags(string simulationName, string tagCollectionName, object apiOptions = null);

    Task<object> GetTags(string simulationName, string tagCollectionName, object apiOptions = null);

    /// <summary>
    /// Takes the mapping data as a single string whose format this interface does not set;
    /// GetTagQuality reads back by an array of tag names.
    /// </summary>
    Task<bool> SetTagQuality(string simulationName, string tagCollectionName, string tagMappingData, object apiOptions = null);

    Task<bool> SetTagValue(string simulationName, string tagCollectionName, string tagMappingData, object apiOptions = null);

    /// <summary>
    /// Dates and time spans travel as strings here and back from GetStartDateTime and GetTimeSpan,
    /// so their format is up to the implementation.
    /// </summary>
    Task<bool> SetStartDateTime(string simulationName, string tagCollectionName, string startDateTime, object apiOptions = null);

    Task<bool> SetTimeSpan(string simulationName, string tagCollectionName, string timeSpan, object apiOptions = null);

    Task<bool> SetInsertCurrentDateTime(string simulationName, string tagCollectionName, bool insertCurrentDateTime, object apiOptions = null);

    Task<bool> UpdateModelVariableValue(string simulationName, string tagCollectionName, string modelVariableParameterData, object apiOptions = null);

    Task<bool> AddTagByTagFullName(string simulationName, string tagCollectionName, string tagFullName, object apiOptions = null);

    Task<bool> UpdateTagByTagFullName(string simulationName, string tagCollectionName, string tagFullName, object apiOptions = null);

    /// <summary>
    /// tagMappingId is typed as object, so any key type passes through unchecked.
    /// </summary>
    Task<bool> UpdateVariableByPrimaryKey(string simulationName, string tagCollectionName, object tagMappingId, string varParamName, object apiOptions = null);

    Task<object> GetTagMappings(string simulationName, string tagCollectionName, object apiOptions = null);

    Task<object> GetTagMappingsValues(string simulationName, string tagCollectionName, object apiOptions = null);

    Task<bool> DeleteTagCollection(string simulationName, string tagCollectionName, object apiOptions = null);

    Task<string> GetAFRoot(string simulationName, string tagCollectionName, object apiOptions = null);

    Task<bool> SetAFRoot(string simulationName, string tagCollectionName, string afRootPath, object apiOptions = null);

    Task<string> GetStartDateTime(string simulationName, string tagCollectionName, object apiOptions = null);

    Task<string> GetTimeSpan(string simulationName, string tagCollectionName, object apiOptions = null);

    /// <summary>
    /// Takes several tag names at once and returns a string array; the same shape holds for
    /// GetTagQuality, GetBadQualityOptions, GetScreenedValue and GetLastGoodValue.
    /// </summary>
    Task<string[]> GetTagValue(string simulationName, string tagCollectionName, string[] tagNames, object apiOptions = null);

    Task<string[]> GetTagQuality(string simulationName, string tagCollectionName, string[] tagNames, object apiOptions = null);

    Task<bool> SetBadQualityOptions(string simulationName, string tagCollectionName, string tagMappingData, object apiOptions = null);

    Task<string[]> GetBadQualityOptions(string simulationName, string tagCollectionName, string[] tagNames, object apiOptions = null);

    Task<bool> SetScreenedValue(string simulationName, string tagCollectionName, string tagMappingData, object apiOptions = null);

    /// <summary>
    /// The only member with the Async suffix, though every member returns a Task; its start time is
    /// a string like the one SetStartDateTime takes.
    /// </summary>
    Task<bool> DeleteHistoryAsync(string simulationName, string tagCollectionName, string startDateTime, object apiOptions = null);

    Task<string[]> GetScreenedValue(string simulationName, string tagCollectionName, string[] tagNames, object apiOptions = null);

    Task<bool> SetLastGoodValue(string simulationName, string tagCollectionName, string tagMappingData, object apiOptions = null);

    Task<string[]> GetLastGoodValue(string simulationName, string tagCollectionName, string[] tagNames, object apiOptions = null);
  }
}
