/*
 * Both fields are optional; null values are left out of the request.
 */
namespace Melnovo.Connect.Sdk.ApiClientCore
{
    public class Paging
    {
        public int? Limit { get; set; }
        public string NextToken { get; set; }
    }
}
