namespace SimCentral.Client.Test.API.Manager
{
    using System.Threading.Tasks;
    using Ixvoto.Utilities;
    using Ixvoto.Utilities.CollectionUtilities;
    using SimCentral.Scripting.Interface;

    /// <summary> A tag collection manager. </summary>
    [ExportManager("TagCollection", "")]
    public partial class TagCollectionManager : IHelper
    {
        /// <summary> Gets the start date time of a tag collection. </summary>
        /// <param name="input"> The input. </param>
        /// <returns> Returns an object. </returns>
        public async Task<object> GetStartDateTime(dynamic input)
        {
            string simulationName = (string)input.simulationName;
            string tagCollectionName = (string)input.tagCollectionName;
            ApiOptions options = ApiOptionsSupport.Filter(input.apiOptions);
            // Timeout.Value throws if Filter leaves Timeout unset.
            int timeout = options.Timeout.Value;

            // Client access is chosen per method: the route is switched only when UseClientAccess
            // names "GetStartDateTime", matched ignoring case.
            if (StringUtilities.Contains(options.UseClientAccess, "GetStartDateTime", System.StringComparison.OrdinalIgnoreCase))
            {
                // Only this route is bounded by the timeout; the direct call below waits without
                // one.
                return await Waiter.ExecuteTask(() => this.GetStartDateTimeByClientAccess(
                    simulationName,
                    tagCollectionName),
                    timeout);
            }
            else
            {
                // The raw dynamic input is passed on, not the names read above.
                return await this.GetStartDateTime_DirectAccess(input);
            }
        }
    }
}
