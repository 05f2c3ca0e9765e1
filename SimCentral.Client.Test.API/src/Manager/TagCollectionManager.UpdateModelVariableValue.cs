/*
 * Exposes an exported TagCollection task that updates model variable values by handing the dynamic
 * input to UpdateModelVariableValue_DirectAccess, either awaited directly or passed through
 * Waiter.ExecuteTask with the timeout from the filtered API options.
 */
using System;
using System.Threading.Tasks;
using Ixvoto.Utilities;
using SimCentral.Scripting.Interface;

namespace SimCentral.Client.Test.API.Manager
{
    /// <summary>
    /// TagCollectionManager Class
    /// </summary>
    [ExportManager("TagCollection", "")]
    public partial class TagCollectionManager : IHelper
    {
        [ExportTask, ExportHelp(ApiMethodTagCollectionHelp.UpdateModelVariableValueHelp)]
        public async Task<object> UpdateModelVariableValue(dynamic input)
        {
            string simulationName = (string)input.simulationName;
            string tagCollectionName = (string)input.tagCollectionName;
            string modelVarParamNameAndValues = (string)input.modelVariableParameterData;
            ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);
            int timeout = apiOptions.Timeout.Value;

            // The UseClientAccess option is matched as text against this method's name, ignoring
            // case, so listing the name there selects the timed path.
            if (StringUtilities.Contains(apiOptions.UseClientAccess, "UpdateModelVariableValue", StringComparison.OrdinalIgnoreCase))
            {
                // Blocking on Result turns the task into the synchronous Func<object> that
                // Waiter.ExecuteTask takes along with the timeout.
                Func<object> myfunc = () => UpdateModelVariableValue_DirectAccess(input).Result;

                return await Waiter.ExecuteTask(myfunc, timeout, null);

            }
            else
            {
                // Otherwise the same call is awaited, with no timeout applied here.
                return await UpdateModelVariableValue_DirectAccess(input);

            }
        }
    }
}
