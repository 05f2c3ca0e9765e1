using System;
using System.Collections.Generic;
using System.Globalization;
using Ixvoto.Utilities.Logging;
using Ixvoto.Utilities.Utilities;
using JetBrains.Annotations;
using Newtonsoft.Json;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.FrontEnd.DirectAccessImplementation;
using SimCentral.Server.FrontEnd.DirectAccessImplementation.ScriptingManagers;
using SimCentral.Server.IConfig.NuGet.ASB.Base.V3.Data;
using SimCentral.Server.SimulationBuilding.Engineering.ExternalSystems;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations.SimulationBuilder;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.Shared;

namespace SimCentral.Server.FrontEnd.Entities.ExternalSystems
{
    /// <summary>
    /// Tag Collection manager for direct access.
    /// </summary>
    public partial class TagCollectionManager : SimulationBasedDirectAccessManagerDeprecated
    {
        /// <summary>
        /// Gets the tag value.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <param name="sim">The simulation.</param>
        /// <returns>TagCollection Tag Value</returns>
        [NotNull]
        private static Response GetTagValue([NotNull] Request request, ISimulation sim)
        {
            LogUtilities.LogDebug("Server: GetTagValue");
            // Index 0 is not read by this handler; the collection name is at index 1 and the tag
            // names at index 2.
            ApiValidator.ValidateNumberOfParametersToBeEqual(request.Parameters.Length, 3);
            ITagCollection tagCollection;
            ApiValidator.ValidateForTagCollectionName(request.Parameters[1], sim, out tagCollection);
            string[] tagNames;
            ApiValidator.ValidateForTagNames(request.Parameters[2], out tagNames);
            // "Value" is the tag mapping property read for each requested tag name.
            return new Response(StatusMsg.State.Success, OperationState.Ready, GetTagMappingPropertyValueAsSerializedValue(sim, tagCollection, tagNames, "Value"));
        }

        /// <summary>
        /// Deletes the tag collection.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <param name="sim">The simulation.</param>
        /// <returns>Empty Response, if successful.</returns>
        [NotNull]
        private static Response DeleteTagCollection([NotNull] Request request, ISimulation sim)
        {
            LogUtilities.LogDebug("Server: DeleteTagCollection");
            ApiValidator.ValidateNumberOfParametersToBeEqual(request.Parameters.Length, 2);
            ITagCollection tagCollection;
            ApiValidator.ValidateForTagCollectionName(request.Parameters[1], sim, out tagCollection);
            // The revision is read before the lock is taken, so the save below compares against
            // the state the caller saw; a change by another writer in between surfaces at save
            // time rather than being silently overwritten.
            int expectedRevision = ((ISimObject)sim).Revision;
            using (new RequiredSimLocker((ISimulationInternal)sim, false))
            {
                ((ISimulationInternal)sim).ExternalDataManager.Delete(((ISimObject)tagCollection).ObjectId);
                // The delete and the save happen under the same write lock, so no reader sees the
                // collection gone before the simulation has been persisted.
                DirectAccessUtilMethods.SaveSimulation(sim, expectedRevision, true);
            }

            return new Response(StatusMsg.State.Success, OperationState.Ready, null);
        }

        /// <summary>
        /// Sets the insert current date time.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <param name="sim">The simulation.</param>
        /// <returns>Empty Response, if successful.</returns>
        [NotNull]
        private static Response SetInsertCurrentDateTime([NotNull] Request request, ISimulation sim)
        {
            LogUtilities.LogDebug("Server: SetInsertCurrentDateTime");
            ApiValidator.ValidateNumberOfParametersToBeEqual(request.Parameters.Length, 3);
            ITagCollection tagCollection;
            ApiValidator.ValidateForTagCollectionName(request.Parameters[1], sim, out tagCollection);
            bool insertCurrentDateTime;
            var value = request.Parameters[2];
            // Only a real boolean is accepted; the text "true" or the number 1 is rejected with an
            // ArgumentException, before any lock is taken or anything is changed.
            if (value is bool)
            {
                insertCurrentDateTime = (bool)value;
            }
            else
            {
                throw new ArgumentException("Could not get InsertCurrentDateTime value");
            }

            // Read outside the lock for the same optimistic check as in DeleteTagCollection.
            int expectedRevision = ((ISimObject)sim).Revision;
            using (new RequiredSimLocker((ISimulationInternal)sim, false))
            {
                ((IInternalTagCollection)tagCollection).AlwaysUseCurrentDateTime = insertCurrentDateTime;
                // The collection's own revision is bumped by hand because setting the flag alone
                // does not mark the object as changed; the save that follows relies on it.
                ++((ISimObject)tagCollection).Revision;
                DirectAccessUtilMethods.SaveSimulation(sim, expectedRevision, true);
            }

            return new Response(StatusMsg.State.Success, OperationState.Ready, null);
        }

        /// <summary>
        /// Updates the model variable value.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <param name="sim">The simulation.</param>
        /// <returns>Empty Response, if successful.</returns>
        [NotNull]
        private static Response UpdateModelVariableValue([NotNull] Request request, ISimulation sim)
        {
            LogUtilities.LogDebug("Server: UpdateModelVariableValue");
            ApiValidator.ValidateNumberOfParametersToBeEqual(request.Parameters.Length, 3);
            ITagCollection tagCollection;
            ApiValidator.ValidateForTagCollectionName(request.Parameters[1], sim, out tagCollection);
            // The third parameter must be a JSON object of string keys to string values, for
            // example {"A.B":"1.5"}; any non-string parameter is rejected here.
            var parameterData = request.Parameters[2] as string;
            if (parameterData == null)
            {
                throw new ArgumentException("Could not get modelVariableParameterData");
            }

            // Deserializing into a string dictionary makes every value text; a JSON number or
            // nested object in the payload fails here instead of reaching the model. The result is
            // passed as dynamic, so the overload of SetTagMappingPropertyValue is chosen at run
            // time.
            dynamic parameters = JsonConvert.DeserializeObject<IDictionary<string, string>>(parameterData);
            SetTagMappingPropertyValue(sim, tagCollection, parameters, "TagMappingVariableParameterValue");
            return new Response(StatusMsg.State.Success, OperationState.Ready, null);
        }

        /// <summary>
        /// Gets the start date time.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <param name="sim">The simulation.</param>
        /// <returns>Tag Collection Start DateTime, if successful.</returns>
        [NotNull]
        private static Response GetStartDateTime([NotNull] Request request, ISimulation sim)
        {
            LogUtilities.LogDebug("Server: GetStartDateTime");
            ApiValidator.ValidateNumberOfParametersToBeEqual(request.Parameters.Length, 2);
            ITagCollection tagCollection;
            ApiValidator.ValidateForTagCollectionName(request.Parameters[1], sim, out tagCollection);
            string returnValue = string.Empty;
            // A read lock is enough here since nothing is changed.
            using (new RequiredSimLocker((ISimulationInternal)sim, true))
            {
                // The invariant culture keeps the date text independent of the server's regional
                // settings, so clients parse one fixed format. The string is then serialized
                // again, so the client receives a quoted JSON string.
                returnValue = JsonConvert.SerializeObject(tagCollection.StartDateTime.ToString(CultureInfo.InvariantCulture));
            }

            return new Response(StatusMsg.State.Success, OperationState.Ready, returnValue);
        }

        /// <summary>
        /// Gets AF root.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <param name="sim">The simulation.</param>
        /// <returns>Tag Collection AF Root, if successful.</returns>
        [NotNull]
        private static Response GetAFRoot([NotNull] Request request, ISimulation sim)
        {
            LogUtilities.LogDebug("Server: GetAFRoot");
            ApiValidator.ValidateNumberOfParametersToBeEqual(request.Parameters.Length, 2);
            ITagCollection tagCollection;
            ApiValidator.ValidateForTagCollectionName(request.Parameters[1], sim, out tagCollection);
            string returnValue = string.Empty;
            using (new RequiredSimLocker((ISimulationInternal)sim, true))
            {
                // The value is serialized as is; a null root comes back as the JSON literal null
                // rather than an empty string.
                returnValue = JsonConvert.SerializeObject(tagCollection.AFRoot);
            }

            return new Response(StatusMsg.State.Success, OperationState.Ready, returnValue);
        }

        /// <summary>
        /// Gets the time span.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <param name="sim">The simulation.</param>
        /// <returns>Tag Collection TimeSpan, if successful.</returns>
        [NotNull]
        private static Response GetTimeSpan([NotNull] Request request, ISimulation sim)
        {
            LogUtilities.LogDebug("Server: GetTimeSpan");
            ApiValidator.ValidateNumberOfParametersToBeEqual(request.Parameters.Length, 2);
            ITagCollection tagCollection;
            ApiValidator.ValidateForTagCollectionName(request.Parameters[1], sim, out tagCollection);
            string returnValue = string.Empty;
            using (new RequiredSimLocker((ISimulationInternal)sim, true))
            {
                // TimeSpan.ToString() without a format uses the constant "c" form, for example
                // 1.02:03:04 for one day, two hours, three minutes and four seconds.
                returnValue = JsonConvert.SerializeObject(tagCollection.Span.ToString());
            }

            return new Response(StatusMsg.State.Success, OperationState.Ready, returnValue);
        }

        /// <summary>
        /// Gets the default value if bad quality options is blank.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>Default value if badQualityOptions is null or empty.</returns>
        private static string GetDefaultValueIfBadQualityOptionsIsBlank(string value)
        {
            // Both null and empty fall back to the same default text.
            if (string.IsNullOrEmpty(value))
            {
                return "Use Last Good Value";
            }

            return value;
        }

        /// <summary>
        /// Gets the default blank if valueNotNull value is NaN.
        /// </summary>
        /// <param name="value">Tag value.</param>
        /// <returns>Empty string if value is NaN.</returns>
        private static string GetDefaultBlankIfValueNull(double? value)
        {
            // A missing value and NaN are both reported as an empty string, so clients see no
            // value rather than "NaN".
            if (!value.HasValue || double.IsNaN(Convert.ToDouble(value, CultureInfo.InvariantCulture)))
            {
                return string.Empty;
            }

            // Like the start date, this value is formatted with the invariant culture, so 1.5
            // always comes out as "1.5" regardless of the server's regional settings.
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Gets the quality.
        /// </summary>
        /// <param name="tagQuality">Tag quality inside the JSON</param>
        /// <returns>Quality of the JSON.</returns>
        private static Quality GetQuality(string tagQuality)
        {
            // The match ignores case, so "GOOD" and "Good" map alike. Any other text, including
            // the empty string, maps to Certain rather than failing; a null input throws here.
            switch (tagQuality.ToLower(CultureInfo.InvariantCulture))
            {
                case "good":
                    return Quality.Good;
                case "bad":
                    return Quality.Bad;
                default:
                    return Quality.Certain;
            }
        }
    }
}
