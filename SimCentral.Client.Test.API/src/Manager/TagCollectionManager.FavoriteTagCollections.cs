/*
 * Exposes four asynchronous TagCollection operations that each read named fields from a dynamic
 * input bag and normalise input.apiOptions through ApiOptionsSupport.Filter to get a timeout. Each
 * then checks whether UseClientAccess contains "SetLastGoodValue" and picks a path. On a match, a
 * blocking delegate goes to Waiter.ExecuteTask along with that timeout. Otherwise
 * SetLastGoodValue_DirectAccess is awaited directly. Because the arguments are dynamic, the
 * SetLastGoodValue_DirectAccess overload is resolved at runtime from their count and types.
 */
using Ixvoto.Utilities;
using SimCentral.Scripting.Interface;
using System;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading.Tasks;

namespace SimCentral.Client.Test.API.Manager
{
    [ExportManager("TagCollection", "")]
    public partial class TagCollectionManager : IHelper
    {
        #region Methods

        public async Task<object> CreateFavoriteTagCollectionAsync(dynamic input)
        {
            // The explicit string casts convert each dynamic member at runtime, so a member
            // holding a non-string value fails here rather than inside the called method.
            dynamic simulationName = (string)input.simulationName;
            dynamic tagCollectionName = (string)input.tagCollectionName;
            dynamic tagMappingData = (string)input.tagMappingData;
            ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);
            // The timeout is read before branching, so it is evaluated even when the direct path
            // ignores it.
            int timeout = apiOptions.Timeout.Value;

            // The comparison ignores case, so a value spelled setlastgoodvalue selects this path
            // as well.
            if (StringUtilities.Contains(apiOptions.UseClientAccess, "SetLastGoodValue", StringComparison.OrdinalIgnoreCase))
            {
                // GetAwaiter().GetResult() blocks on the task so that Waiter.ExecuteTask gets a
                // synchronous Func<object>, and a failure surfaces as its own exception rather
                // than an AggregateException.
                Func<object> contextAction = () => this.SetLastGoodValue_DirectAccess(simulationName, tagCollectionName, tagMappingData).GetAwaiter().GetResult();
                return await Waiter.ExecuteTask(contextAction, timeout);
            }
            else
                return await this.SetLastGoodValue_DirectAccess(input);
        }

        [SuppressMessage("Maintainability", "SCC1008:Method name should not duplicate class name or a method name in a different class.", Justification = "<Pending>")]
        public async Task<DataTable> GetDataAsync(dynamic input)
        {
            // These members are left uncast and stay dynamic, so their runtime types decide which
            // overload is bound.
            dynamic simulationName = input.simulationName;
            dynamic tagCollectionName = input.tagCollectionName;
            dynamic tagList = input.tagList;
            dynamic apiOptions = ApiOptionsSupport.Filter(input.apiOptions);
            int timeout = apiOptions.Timeout.Value;

            if (StringUtilities.Contains(apiOptions.UseClientAccess, "SetLastGoodValue", StringComparison.OrdinalIgnoreCase))
            {
                Func<object> contextAction = () => this.SetLastGoodValue_DirectAccess(simulationName, tagCollectionName, tagList).GetAwaiter().GetResult();
                // The delegate is typed to return object, so the result is cast back to DataTable,
                // and a non-DataTable result fails at this cast.
                return (DataTable)await Waiter.ExecuteTask(contextAction, timeout);
            }
            else
                return await this.SetLastGoodValue_DirectAccess(simulationName, tagCollectionName, tagList);
        }

        public async Task<DataTable> GetDataByFavoriteNameAsync(dynamic input)
        {
            dynamic simulationName = input.simulationName;
            dynamic tagCollectionName = input.tagCollectionName;
            dynamic apiOptions = ApiOptionsSupport.Filter(input.apiOptions);
            int timeout = apiOptions.Timeout.Value;

            if (StringUtilities.Contains(apiOptions.UseClientAccess, "SetLastGoodValue", StringComparison.OrdinalIgnoreCase))
            {
                // With only two arguments, this binds a different overload from the one used by
                // GetDataAsync.
                Func<object> contextAction = () => this.SetLastGoodValue_DirectAccess(simulationName, tagCollectionName).GetAwaiter().GetResult();
                return (DataTable)await Waiter.ExecuteTask(contextAction, timeout);
            }
            else
                return await this.SetLastGoodValue_DirectAccess(simulationName, tagCollectionName);
        }

        public async Task<object> GetFavoriteAliasesAsync(dynamic input) 
        {
            dynamic simulationName = input.simulationName;
            dynamic apiOptions = ApiOptionsSupport.Filter(input.apiOptions);
            int timeout = apiOptions.Timeout.Value;

            if (StringUtilities.Contains(apiOptions.UseClientAccess, "SetLastGoodValue", StringComparison.OrdinalIgnoreCase))
            {
                // Only the simulation name is passed, so the single-argument overload is bound at
                // runtime.
                Func<object> contextAction = () => this.SetLastGoodValue_DirectAccess(simulationName).GetAwaiter().GetResult();
                return await Waiter.ExecuteTask(contextAction, timeout);
            }
            else
                return await this.SetLastGoodValue_DirectAccess(simulationName);
        }
        #endregion
    }
}
