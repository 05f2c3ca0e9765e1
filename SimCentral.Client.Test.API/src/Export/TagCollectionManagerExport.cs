namespace SimCentral.Client.Test.API.Export
{
    [System.CodeDom.Compiler.GeneratedCode("Exporter", "1")]
    public partial class TagCollectionManagerExport : SimCentral.Scripting.Interface.ITagCollectionManager, SimCentral.Scripting.Interface.IAutomationManager
    {
        /// <param name="apiOptions">Optional</param>
        public async System.Threading.Tasks.Task<bool> CreateTagCollection(string simulationName, string tagCollectionName, string tagCollectionDescription, object apiOptions = null)
        {
            return await Client().CreateTagCollection(simulationName, tagCollectionName, tagCollectionDescription, apiOptions);
        }

        /// <param name="apiOptions">Optional</param>
        public async System.Threading.Tasks.Task<bool> UpdateTagCollection(string simulationName, string tagCollectionName, string providerName, string serverName, object apiOptions = null)
        {
            return await Client().UpdateTagCollection(simulationName, tagCollectionName, providerName, serverName, apiOptions);
        }

        /// <param name="apiOptions">Optional</param>
        public async System.Threading.Tasks.Task<bool> IsExternalHistorianSystemSet(string simulationName, string tagCollectionName, string systemName, object apiOptions = null)
        {
            return await Client().IsExternalHistorianSystemSet(simulationName, tagCollectionName, systemName, apiOptions);
        }

        /// <param name="apiOptions">Optional</param>
        public async System.Threading.Tasks.Task<object> GetAverageValue(string simulationName, string tagCollectionName, string tagName, object apiOptions = null)
        {
            return await Client().GetAverageValue(simulationName, tagCollectionName, tagName, apiOptions);
        }

        /// <param name="apiOptions">Optional</param>
        public async System.Threading.Tasks.Task<object> GetTagCollections(string simulationName, object apiOptions = null)
        {
            return await Client().GetTagCollections(simulationName, apiOptions);
        }

        /// <param name="apiOptions">Optional</param>
        public async System.Threading.Tasks.Task<object> GetTagCollection(string simulationName, string tagCollectionName, object apiOptions = null)
        {
            return await Client().GetTagCollection(simulationName, tagCollectionName, apiOptions);
        }

        /// <param name="apiOptions">Optional</param>
        public async System.Threading.Tasks.Task<object> SearchTags(string simulationName, string tagCollectionName, string contains, object apiOptions = null)
        {
            return await Client().SearchTags(simulationName, tagCollectionName, contains, apiOptions);
        }

        /// <param name="apiOptions">Optional</param>
        public async System.Threading.Tasks.Task<object> CheckTags(string simulationName, string tagCollectionName, object apiOptions = null)
        {
            return await Client().CheckTags(simulationName, tagCollectionName, apiOptions);
        }

        /// <param name="apiOptions">Optional</param>
        public async System.Threading.Tasks.Task<object> CheckAllTagCollections(string simulationName, object apiOptions = null)
        {
            return await Client().CheckAllTagCollections(simulationName, apiOptions);
        }

        /// <param name="apiOptions">Optional</param>
        public async System.Threading.Tasks.Task<object> PreviewTags(string simulationName, string tagCollectionName, object apiOptions = null)
        {
            return await Client().PreviewTags(simulationName, tagCollectionName, apiOptions);
        }

        /// <param name="apiOptions">Optional</param>
        public async System.Threading.Tasks.Task<bool> ScreenTags(string simulationName, string tagCollectionName, object apiOptions = null)
        {
            return await Client().ScreenTags(simulationName, tagCollectionName, apiOptions);
        }

        /// <param name="apiOptions">Optional</param>
        public async System.Threading.Tasks.Task<bool> UpdateLastGoodValues(string simulationName, string tagCollectionName, object apiOptions = null)
        {
            return await Client().UpdateLastGoodValues(simulationName, tagCollectionName, apiOptions);
        }

        /// <param name="apiOptions">Optional</param>
        public async System.Threading.Tasks.Task<object> ReadTags(string simulationName, string tagCollectionName, object apiOptions = null)
        {
            return await Client().ReadTags(simulationName, tagCollectionName, apiOptions);
        }

        /// <param name="apiOptions">Optional</param>
        public async System.Threading.Tasks.Task<bool> ApplyTags(string simulationName, string tagCollectionName, object apiOptions = null)
        {
            return await Client().ApplyTags(simulationName, tagCollectionName, apiOptions);
        }

        /// <param name="apiOptions">Optional</param>
        public async System.Threading.Tasks.Task<bool> SetTags(string simulationName, string tagCollectionName, object apiOptions = null)
        {
            return await Client().SetTags(simulationName, tagCollectionName, apiOptions);
        }

        /// <param name="apiOptions">Optional</param>
        public async System.Threading.Tasks.Task<bool> WriteTags(string simulationName, string tagCollectionName, object apiOptions = null)
        {
            return await Client().WriteTags(simulationName, tagCollectionName, apiOptions);
        }

        /// <param name="apiOptions">Optional</param>
        public async System.Threading.Tasks.Task<object> GetTags(string simulationName, string tagCollectionName, object apiOptions = null)
        {
            return await Client().GetTags(simulationName, tagCollectionName, apiOptions);
        }

        /// <param name="apiOptions">Optional</param>
        public async System.Threading.Tasks.Task<bool> SetTagQuality(string simulationName, string tagCollectionName, string tagMappingData, object apiOptions = null)
        {
            return await Client().SetTagQuality(simulationName, tagCollectionName, tagMappingData, apiOptions);
        }

        /// <param name="apiOptions">Optional</param>
        public async System.Threading.Tasks.Task<bool> SetTagValue(string simulationName, string tagCollectionName, string tagMappingData, object apiOptions = null)
        {
            return await Client().SetTagValue(simulationName, tagCollectionName, tagMappingData, apiOptions);
        }

        /// <param name="apiOptions">Optional</param>
        public async System.Threading.Tasks.Task<bool> SetStartDateTime(string simulationName, string tagCollectionName, string startDateTime, object apiOptions = null)
        {
            return await Client().SetStartDateTime(simulationName, tagCollectionName, startDateTime, apiOptions);
        }

        /// <param name="apiOptions">Optional</param>
        public async System.Threading.Tasks.Task<bool> SetTimeSpan(string simulationName, string tagCollectionName, string timeSpan, object apiOptions = null)
        {
            return await Client().SetTimeSpan(simulationName, tagCollectionName, timeSpan, apiOptions);
        }

        /// <param name="apiOptions">Optional</param>
        public async System.Threading.Tasks.Task<bool> SetInsertCurrentDateTime(string simulationName, string tagCollectionName, bool insertCurrentDateTime, object apiOptions = null)
        {
            return await Client().SetInsertCurrentDateTime(simulationName, tagCollectionName, insertCurrentDateTime, apiOptions);
        }

        /// <param name="apiOptions">Optional</param>
        public async System.Threading.Tasks.Task<bool> UpdateModelVariableValue(string simulationName, string tagCollectionName, string modelVariableParameterData, object apiOptions = null)
        {
            return await Client().UpdateModelVariableValue(simulationName, tagCollectionName, modelVariableParameterData, apiOptions);
        }

        /// <param name="apiOptions">Optional</param>
        public async System.Threading.Tasks.Task<bool> AddTagByTagFullName(string simulationName, string tagCollectionName, string tagFullName, object apiOptions = null)
        {
            return await Client().AddTagByTagFullName(simulationName, tagCollectionName, tagFullName, apiOptions);
        }

        /// <param name="apiOptions">Optional</param>
        public async System.Threading.Tasks.Task<bool> UpdateTagByTagFullName(string simulationName, string tagCollectionName, string tagFullName, object apiOptions = null)
        {
            return await Client().UpdateTagByTagFullName(simulationName, tagCollectionName, tagFullName, apiOptions);
        }

        /// <param name="apiOptions">Optional</param>
        public async System.Threading.Tasks.Task<bool> UpdateVariableByPrimaryKey(string simulationName, string tagCollectionName, object tagMappingId, string varParamName, object apiOptions = null)
        {
            return await Client().UpdateVariableByPrimaryKey(simulationName, tagCollectionName, tagMappingId, varParamName, apiOptions);
        }

        /// <param name="apiOptions">Optional</param>
        public async System.Threading.Tasks.Task<object> GetTagMappings(string simulationName, string tagCollectionName, object apiOptions = null)
        {
            return await Client().GetTagMappings(simulationName, tagCollectionName, apiOptions);
        }

        /// <param name="apiOptions">Optional</param>
        public async System.Threading.Tasks.Task<object> GetTagMappingsValues(string simulationName, string tagCollectionName, object apiOptions = null)
        {
            return await Client().GetTagMappingsValues(simulationName, tagCollectionName, apiOptions);
        }

        /// <param name="apiOptions">Optional</param>
        public async System.Threading.Tasks.Task<bool> DeleteTagCollection(string simulationName, string tagCollectionName, object apiOptions = null)
        {
            return await Client().DeleteTagCollection(simulationName, tagCollectionName, apiOptions);
        }

        /// <param name="apiOptions">Optional</param>
        public async System.Threading.Tasks.Task<string> GetAFRoot(string simulationName, string tagCollectionName, object apiOptions = null)
        {
            return await Client().GetAFRoot(simulationName, tagCollectionName, apiOptions);
        }

        /// <param name="apiOptions">Optional</param>
        public async System.Threading.Tasks.Task<bool> SetAFRoot(string simulationName, string tagCollectionName, string afRootPath, object apiOptions = null)
        {
            return await Client().SetAFRoot(simulationName, tagCollectionName, afRootPath, apiOptions);
        }

        /// <param name="apiOptions">Optional</param>
        public async System.Threading.Tasks.Task<string> GetStartDateTime(string simulationName, string tagCollectionName, object apiOptions = null)
        {
            return await Client().GetStartDateTime(simulationName, tagCollectionName, apiOptions);
        }

        /// <param name="apiOptions">Optional</param>
        public async System.Threading.Tasks.Task<string> GetTimeSpan(string simulationName, string tagCollectionName, object apiOptions = null)
        {
            return await Client().GetTimeSpan(simulationName, tagCollectionName, apiOptions);
        }

        /// <param name="apiOptions">Optional</param>
        public async System.Threading.Tasks.Task<string[]> GetTagValue(string simulationName, string tagCollectionName, string[] tagNames, object apiOptions = null)
        {
            return await Client().GetTagValue(simulationName, tagCollectionName, tagNames, apiOptions);
        }

        /// <param name="apiOptions">Optional</param>
        public async System.Threading.Tasks.Task<string[]> GetTagQuality(string simulationName, string tagCollectionName, string[] tagNames, object apiOptions = null)
        {
            return await Client().GetTagQuality(simulationName, tagCollectionName, tagNames, apiOptions);
        }

        /// <param name="apiOptions">Optional</param>
        public async System.Threading.Tasks.Task<bool> SetBadQualityOptions(string simulationName, string tagCollectionName, string tagMappingData, object apiOptions = null)
        {
            return await Client().SetBadQualityOptions(simulationName, tagCollectionName, tagMappingData, apiOptions);
        }

        /// <param name="apiOptions">Optional</param>
        public async System.Threading.Tasks.Task<string[]> GetBadQualityOptions(string simulationName, string tagCollectionName, string[] tagNames, object apiOptions = null)
        {
            return await Client().GetBadQualityOptions(simulationName, tagCollectionName, tagNames, apiOptions);
        }

        /// <param name="apiOptions">Optional</param>
        public async System.Threading.Tasks.Task<bool> SetScreenedValue(string simulationName, string tagCollectionName, string tagMappingData, object apiOptions = null)
        {
            return await Client().SetScreenedValue(simulationName, tagCollectionName, tagMappingData, apiOptions);
        }

        /// <param name="apiOptions">Optional</param>
        public async System.Threading.Tasks.Task<string[]> GetScreenedValue(string simulationName, string tagCollectionName, string[] tagNames, object apiOptions = null)
        {
            return await Client().GetScreenedValue(simulationName, tagCollectionName, tagNames, apiOptions);
        }

        /// <param name="apiOptions">Optional</param>
        public async System.Threading.Tasks.Task<bool> SetLastGoodValue(string simulationName, string tagCollectionName, string tagMappingData, object apiOptions = null)
        {
            return await Client().SetLastGoodValue(simulationName, tagCollectionName, tagMappingData, apiOptions);
        }

        /// <param name="apiOptions">Optional</param>
        public async System.Threading.Tasks.Task<string[]> GetLastGoodValue(string simulationName, string tagCollectionName, string[] tagNames, object apiOptions = null)
        {
            return await Client().GetLastGoodValue(simulationName, tagCollectionName, tagNames, apiOptions);
        }
    }
}
