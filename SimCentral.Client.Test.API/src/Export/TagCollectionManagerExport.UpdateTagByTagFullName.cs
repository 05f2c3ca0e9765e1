namespace SimCentral.Client.Test.API.Export
{
    using System;
    using System.Dynamic;
    using System.Threading.Tasks;
    using Microsoft.CSharp.RuntimeBinder;
    using Ixvoto.Utilities.Logging;
    using Manager = SimCentral.Client.Test.API.Manager;
    using SimCentral.Scripting.Interface;

    /// <summary>
    /// Class TagCollectionManagerExport.
    /// Implements the <see cref="SimCentral.Scripting.Interface.ITagCollectionManager" />
    /// Implements the <see cref="SimCentral.Scripting.Interface.IAutomationManager" />
    /// </summary>
    public partial class TagCollectionManagerExport : ITagCollectionManager, IAutomationManager
    {
        /// <summary>
        /// Updates the tag by TagFullName.
        /// </summary>
        /// <param name="simulationName">Name of the simulation.</param>
        /// <param name="tagCollectionName">Name of the tag collection.</param>
        /// <param name="tagFullName">Full name of the tag.</param>
        /// <param name="apiOptions">The API options.</param>
        /// <returns><c>true</c> if successfully updated, <c>false</c> otherwise.</returns>
        public async Task<bool> UpdateTagByTagFullName(string simulationName, string tagCollectionName, string tagFullName, dynamic apiOptions)
        {
            DiagSupport.LastApiMethodMessage = "Scripting: UpdateTagByTagFullName";
            LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);
            dynamic _execValueReturn = null;
            dynamic parameters = new ExpandoObject();
            parameters.simulationName = simulationName;
            parameters.tagCollectionName = tagCollectionName;
            parameters.tagFullName = tagFullName;
            parameters.apiOptions = apiOptions;

            try
            {
                _execValueReturn = await SystemHelper.Instance.Value.GeHelper<Manager.TagCollectionManager>().UpdateTagByTagFullName(parameters);

                if (_execValueReturn is string message)
                {
                    if (message.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new InvalidOperationException(message);
                    }

                    if (message.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new TimeoutException(message);
                    }
                }

                return _execValueReturn;
            }
            catch (RuntimeBinderException) when (_execValueReturn is string)
            {
                // the response is a string that cannot be converted to the result type
                throw new InvalidOperationException(_execValueReturn);
            }
        }
    }
}
