using System.Threading.Tasks;
using SimCentral.Scripting.Interface;

namespace SimCentral.Client.Test.API.Manager
{
    /// <summary>
    /// The server's replies that GetAverageValue, GetTagCollections and GetTagCollection read: the
    /// tag collection manager's requests for the collection's mappings, the collections of a
    /// simulation and one collection.
    /// </summary>
    public partial class TagCollectionManager
    {
        private Task<Response> GetAverageValue_FileSystemAccess(dynamic input)
        {
            return this.RequestAsync("GetTagMappings", input, (string)input.simulationName, (string)input.tagCollectionName);
        }

        private Task<Response> GetTagCollections_FileSystemAccess(dynamic input)
        {
            return this.RequestAsync("GetTagCollections", input, (string)input.simulationName);
        }

        private Task<Response> GetTagCollection_FileSystemAccess(dynamic input)
        {
            return this.RequestAsync("GetTagCollection", input, (string)input.simulationName, (string)input.tagCollectionName);
        }

        private Task<Response> RequestAsync(string methodName, dynamic input, params object[] parameters)
        {
            ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);
            return HelperDirectAccess.Execute("ITagCollectionManager", methodName, parameters, this.clientDataAccess, apiOptions.Timeout.Value);
        }
    }
}
