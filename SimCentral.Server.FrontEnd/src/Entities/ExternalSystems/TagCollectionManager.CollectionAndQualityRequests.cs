using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using Ixvoto.Utilities.Logging;
using Ixvoto.Utilities.Utilities;
using JetBrains.Annotations;
using Newtonsoft.Json;
using SimCentral.Server.FrontEnd.DirectAccessImplementation;
using SimCentral.Server.FrontEnd.DirectAccessImplementation.ScriptingManagers;
using SimCentral.Server.SimulationBuilding.Engineering.ExternalSystems;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations.SimulationBuilder;
using SimCentral.Server.SimulationBuilding.Interfaces;
using Response = SimCentral.Server.FrontEnd.DirectAccessImplementation.Response;
using SimSessionService = NextGenServices.Contract.ISimSessionService;
using ASB = SimCentral.Server.IConfig.NuGet.ASB;

namespace SimCentral.Server.FrontEnd.Entities.ExternalSystems
{
    /// <summary>
    /// Implementation of TagCollection direct access routines
    /// </summary>
    public partial class TagCollectionManager : SimulationBasedDirectAccessManagerDeprecated
    {
        #region UpdateVariableByPrimaryKey

        /// <summary>
        /// Update the variable mapped to a specific tag by primary key.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <param name="sim">The simulation.</param>
        /// <returns></returns>
        [NotNull]
        private static Response UpdateVariableByPrimaryKey([NotNull]Request request, ISimulation sim)
        {
            LogUtilities.LogDebug("Server: UpdateVariableByPrimaryKey");
            // Parameters[0] is the session code, so the request carries exactly three arguments
            // after it, at indexes 1 to 3.
            ApiValidator.ValidateNumberOfParametersToBeEqual(request.Parameters.Length, 4);

            ITagCollection tagCollection;
            // This throws if the name is not a string or no collection has that name, so
            // tagCollection is always set after this line.
            ApiValidator.ValidateForTagCollectionName(request.Parameters[1], sim, out tagCollection);

            long tagMappingId;
            // The id must arrive as a boxed long; a boxed int or a numeric string fails this test
            // and is rejected.
            if (request.Parameters[2] is long)
            {
                tagMappingId = (long)request.Parameters[2];
            }
            else
            {
                throw new ArgumentException("Could not get TagMappingId");
            }

            ITagMapping tagMapping;
            // Mapping ids are keys of TagMappings, so an id from another collection is reported as
            // missing rather than matched.
            if (!tagCollection.TagMappings.TryGetValue(tagMappingId, out tagMapping))
            {
                throw new ArgumentOutOfRangeException("tagMappingId",string.Format(CultureInfo.InvariantCulture, "TagMapping does not exist for given tagMappingId {0} ", tagMappingId));
            }

            // Any non-string value, including null, is rejected before the mapping is touched, so
            // a failed request changes nothing.
            string variableOrParameterName = request.Parameters[3] as string;
            if (variableOrParameterName == null)
            {
                throw new ArgumentException("Could not get Variable/Parameter Name");
            }

            UpdateVariablePrimaryKey(sim, tagMapping, variableOrParameterName);

            return new Response(SimSessionService.Messages.StatusMsg.State.Success, ASB.Base.V3.Data.OperationState.Failed);
        }        

        #endregion
        #region Tag Collection Section

        /// <summary>
        /// Creates the tag collection and add it to the tag collection list.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <param name="sim">The simulation.</param>
        /// <returns>A API response containing the status code.</returns>
        [NotNull]
        private static Response CreateTagCollection([NotNull]Request request, ISimulation sim)
        {
            /*
            There are two required parameters: session code (int), tagCollectionName (string) and optional one description (string)        
            */
            LogUtilities.LogDebug("Server: CreateTagCollection");
            // The count is captured here so that the optional description at index 2 is read only
            // when the client sent it.
            var noOfParameters = request.Parameters.Length;

            // validate Number of parameters.
            ApiValidator.ValidateNumberOfParametersToBeBetween(request.Parameters.Length, 2, 3);

            // validate TagCollection Name
            var obj = request.Parameters[1];
            var tagCollectionName = obj as string;
            if (tagCollectionName == null)
            {
                throw new ArgumentException("Could not get TagCollection name");
            }
            
            void ThrowIfNameTaken()
            {
                if (sim.ExternalDataManager.TagCollections.Any(collection => collection.Name.Equals(tagCollectionName, StringComparison.OrdinalIgnoreCase)))
                {
                    throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "Tag Collection {0} already exists", tagCollectionName));
                }
            }

            // Names are compared case-insensitively, so "Tags" and "TAGS" count as duplicates.
            // This check runs before the lock and is repeated under it, so of two concurrent
            // creates of one name only the first adds a collection.
            ThrowIfNameTaken();

            // Naming rules are checked only after the duplicate test, so a name that breaks both
            // rules is reported as a duplicate.
            ApiValidator.ValidateNamingRulesForSimulationCollectionName(tagCollectionName);

            // save revision
            var initialRevision = sim.Revision;
            // The add, naming, revision bump and save all happen under one lock so no other
            // request sees or saves a nameless collection.
            using (new RequiredSimLocker(sim))
            {
                ThrowIfNameTaken();

                var description = noOfParameters == 3 ? request.Parameters[2] as string : null;
                // A non-string description throws before the empty collection is added.
                if (noOfParameters == 3 && description == null)
                {
                    throw new ArgumentException("Could not get TagCollection description");
                }

                // add empty collection
                sim.ExternalDataManager.Add();
                // Add() appends an empty collection, and Last() is taken to be that new entry;
                // this holds only while the lock keeps other adds out.
                var tagCollectionToUpdate = sim.ExternalDataManager.TagCollections.Last();
                tagCollectionToUpdate.Name = tagCollectionName;

                // set the description if given
                if (noOfParameters == 3)
                {
                    tagCollectionToUpdate.Description = description;
                }
                // The collection's own revision is bumped as well as the simulation's being saved,
                // so readers that track per-collection revisions see the change.
                tagCollectionToUpdate.Revision++;

                // The revision captured before the lock is passed to the save along with the
                // edited simulation.
                DirectAccessUtilMethods.SaveSimulation(sim, initialRevision);
            }
            return new Response(SimSessionService.Messages.StatusMsg.State.Success, ASB.Base.V3.Data.OperationState.Failed);
        }

        #region UpdateLastGoodValues
        /// <summary>
        /// Update the LastGoodValue for each tag to TagValue in the Collection
        /// </summary>
        /// <param name="request">The request.</param>
        /// <param name="sim">The simulation.</param>
        /// <returns>A API response containing the status code.</returns>
        [NotNull]
        private static Response UpdateLastGoodValues([NotNull]Request request, ISimulation sim)
        {
            LogUtilities.LogDebug("Server: UpdateLastGoodValues");

            ApiValidator.ValidateNumberOfParametersToBeEqual(request.Parameters.Length, 2);

            ITagCollection tagCollection;
            ApiValidator.ValidateForTagCollectionName(request.Parameters[1], sim, out tagCollection);

            var initialRevision = sim.Revision;
            // Every tag's last good value is updated in one pass under the lock, then the
            // collection revision is raised once for the whole batch, not once per tag.
            using (new RequiredSimLocker(sim))
            {
                tagCollection.UpdateLastGoodTags();
                tagCollection.Revision++;
                DirectAccessUtilMethods.SaveSimulation(sim, initialRevision, true);
            }
            return new Response(SimSessionService.Messages.StatusMsg.State.Success, ASB.Base.V3.Data.OperationState.Failed);
        }
        #endregion

        #region SetTimeSpan
        /// <summary>
        /// Set the span for TimeSpan option.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <param name="sim">The simulation.</param>
        /// <returns>A API response containing the status code.</returns>
        [NotNull]
        private static Response SetTimeSpan([NotNull]Request request, ISimulation sim)
        {
            LogUtilities.LogDebug("Server: SetTimeSpan");
            ApiValidator.ValidateNumberOfParametersToBeEqual(request.Parameters.Length, 3);


            ITagCollection tagCollection;
            ApiValidator.ValidateForTagCollectionName(request.Parameters[1], sim, out tagCollection);

            // The span arrives as text and is parsed with the invariant culture, so a decimal
            // separator does not depend on the server's locale.
            var timeSpanString = request.Parameters[2] as string;
            if (timeSpanString == null)
            {
                throw new ArgumentException("Could not get timeSpan");
            }

            var initialRevision = sim.Revision;
            // Span can only be set through IInternalTagCollection; the current span is passed to
            // the parser along with the new text.
            using (new RequiredSimLocker(sim))
            {
                ((IInternalTagCollection)tagCollection).Span = TimePropertiesExtensions.ParseInvariant(timeSpanString, tagCollection.Span);
                tagCollection.Revision++;
                DirectAccessUtilMethods.SaveSimulation(sim, initialRevision, true);
            }

            return new Response(SimSessionService.Messages.StatusMsg.State.Success, ASB.Base.V3.Data.OperationState.Failed);
        }
        #endregion

        #region GetLastGoodValue
        /// <summary>
        /// Get last good value of a given tag
        /// </summary>
        /// <param name="request">The request.</param>
        /// <param name="sim">The simulation.</param>
        /// <returns>A API response containing the LastGoodValue.</returns>
        [NotNull]
        private static Response GetLastGoodValue([NotNull]Request request, ISimulation sim)
        {
            LogUtilities.LogDebug("Server: GetLastGoodValue");
            ApiValidator.ValidateNumberOfParametersToBeEqual(request.Parameters.Length, 3);
           
            ITagCollection tagCollection;
            ApiValidator.ValidateForTagCollectionName(request.Parameters[1], sim, out tagCollection);

            string[] tagNames;
            // Tag names are validated once here and shared by all the Get handlers, which differ
            // only in the tag mapping property name they read.
            ApiValidator.ValidateForTagNames(request.Parameters[2], out tagNames);

            // The last argument names the tag mapping property to read, for example
            // "TagLastGoodValue"; the result is returned already serialized as the response
            // payload.
            return new Response(SimSessionService.Messages.StatusMsg.State.Success, ASB.Base.V3.Data.OperationState.Failed, GetTagMappingPropertyValueAsSerializedValue(sim, tagCollection, tagNames, "TagLastGoodValue"));
        }

        #endregion

        #region SetLastGoodValue
        /// <summary>
        /// Set last good value of a given tag
        /// </summary>
        /// <param name="request">The request.</param>
        /// <param name="sim">The simulation.</param>
        /// <returns>A API response containing the status code.</returns>
        [NotNull]
        private static Response SetLastGoodValue([NotNull]Request request, ISimulation sim)
        {
            LogUtilities.LogDebug("Server: SetLastGoodValue");
            ApiValidator.ValidateNumberOfParametersToBeEqual(request.Parameters.Length, 3);

            ITagCollection tagCollection;
            ApiValidator.ValidateForTagCollectionName(request.Parameters[1], sim, out tagCollection);

            // The payload is a JSON object mapping tag names to new values as strings, for example
            // {"T1":"12.5"}.
            var tagMappingDataSerialized = request.Parameters[2] as string;
            if (tagMappingDataSerialized == null)
            {
                throw new ArgumentException("Could not get tagMappingData");
            }
            // Malformed JSON or non-string values make the deserializer throw; the literal "null"
            // yields a null dictionary. Being dynamic, the next call is bound at run time.
            dynamic tagMappingData = JsonConvert.DeserializeObject<IDictionary<string, string>>(tagMappingDataSerialized);

            // The property name string decides which tag mapping field is written; it must match
            // the name used by GetLastGoodValue for the two to round-trip.
            SetTagMappingPropertyValue(sim, tagCollection, tagMappingData, "TagLastGoodValue");
            return new Response(SimSessionService.Messages.StatusMsg.State.Success, ASB.Base.V3.Data.OperationState.Failed);
        }

        #endregion

        #region GetScreenedValue
        /// <summary>
        /// Get screened value of a given tag
        /// </summary>
        /// <param name="request">The request.</param>
        /// <param name="sim">The simulation.</param>
        /// <returns>A API response containing the ScreenedValue.</returns>
        [NotNull]
        private static Response GetScreenedValue([NotNull]Request request, ISimulation sim)
        {
            LogUtilities.LogDebug("Server: GetScreenedValue");
            ApiValidator.ValidateNumberOfParametersToBeEqual(request.Parameters.Length, 3);
            
            ITagCollection tagCollection;
            ApiValidator.ValidateForTagCollectionName(request.Parameters[1], sim, out tagCollection);

            string[] tagNames;
            ApiValidator.ValidateForTagNames(request.Parameters[2], out tagNames);

            return new Response(SimSessionService.Messages.StatusMsg.State.Success, ASB.Base.V3.Data.OperationState.Failed, GetTagMappingPropertyValueAsSerializedValue(sim, tagCollection, tagNames,"TagScreenedValue"));
        }
        #endregion

        #region SetScreenedValue
        /// <summary>
        /// Set screened value of a given tag
        /// </summary>
        /// <param name="request">The request.</param>
        /// <param name="sim">The simulation.</param>
        /// <returns>A API response containing the status code.</returns>
        [NotNull]
        private static Response SetScreenedValue([NotNull]Request request, ISimulation sim)
        {
            LogUtilities.LogDebug("Server: SetScreenedValue");
            ApiValidator.ValidateNumberOfParametersToBeEqual(request.Parameters.Length, 3);
            
            ITagCollection tagCollection;
            ApiValidator.ValidateForTagCollectionName(request.Parameters[1], sim, out tagCollection);

            var tagMappingDataSerialized = request.Parameters[2] as string;
            if (tagMappingDataSerialized == null)
            {
                throw new ArgumentException("Could not get tagMappingData");
            }
            // Same payload shape as SetLastGoodValue: a JSON object of tag name to value text.
            dynamic tagMappingData = JsonConvert.DeserializeObject<IDictionary<string, string>>(tagMappingDataSerialized);

            SetTagMappingPropertyValue(sim, tagCollection, tagMappingData, "TagScreenedValue");
            return new Response(SimSessionService.Messages.StatusMsg.State.Success, ASB.Base.V3.Data.OperationState.Failed);
        }

        #endregion 
        
        #region GetBadQualityOptions
        /// <summary>
        /// Get bad quality options of a given tag.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <param name="sim">The simulation.</param>
        /// <returns>A API response containing the Bad Quality options values.</returns>
        [NotNull]
        private static Response GetBadQualityOptions([NotNull]Request request, ISimulation sim)
        {
            LogUtilities.LogDebug("Server: GetBadQualityOptions");
            ApiValidator.ValidateNumberOfParametersToBeEqual(request.Parameters.Length, 3);
            
            ITagCollection tagCollection;
            ApiValidator.ValidateForTagCollectionName(request.Parameters[1], sim, out tagCollection);

            string[] tagNames;
            ApiValidator.ValidateForTagNames(request.Parameters[2], out tagNames);

            return new Response(SimSessionService.Messages.StatusMsg.State.Success, ASB.Base.V3.Data.OperationState.Failed, GetTagMappingPropertyValueAsSerializedValue(sim, tagCollection, tagNames, "TagIfBadQuality"));
        }

        #endregion

        #region SetBadQualityOptions
        /// <summary>
        /// Set bad quality options of a given tag
        /// </summary>
        /// <param name="request">The request.</param>
        /// <param name="sim">The simulation.</param>
        /// <returns>A API response containing the status code.</returns>
        [NotNull]
        private static Response SetBadQualityOptions([NotNull]Request request, ISimulation sim)
        {
            LogUtilities.LogDebug("Server: SetBadQualityOptions");
            ApiValidator.ValidateNumberOfParametersToBeEqual(request.Parameters.Length, 3);
            
            ITagCollection tagCollection;
            ApiValidator.ValidateForTagCollectionName(request.Parameters[1], sim, out tagCollection);

            var tagMappingDataSerialized = request.Parameters[2] as string;
            if (tagMappingDataSerialized == null)
            {
                throw new ArgumentException("Could not get tagMappingData");
            }
            // Bad quality options use the same tag-name-to-text JSON object as the other setters.
            dynamic tagMappingData = JsonConvert.DeserializeObject<IDictionary<string, string>>(tagMappingDataSerialized);
            
            SetTagMappingPropertyValue(sim, tagCollection, tagMappingData, "TagIfBadQuality");

            return new Response(SimSessionService.Messages.StatusMsg.State.Success, ASB.Base.V3.Data.OperationState.Failed);
        }

        #endregion

        #region UpdateTagCollection
        /// <summary>
        /// Update the provider and/or server of a given tag collection
        /// </summary>
        /// <param name="request">The request.</param>
        /// <param name="sim">The simulation.</param>
        /// <returns>A API response containing the status code.</returns>
        [NotNull]
        private static Response UpdateTagCollection([NotNull]Request request, ISimulation sim)
        {
            /*
             Parameters: tagCollectionName (string), providerName (string) and optional serverName (string)
             */
            LogUtilities.LogDebug("Server: UpdateTagCollection");
            // Parameters are session code, collection name, provider, and an optional server;
            // provider or server may be null to leave that field as it is.
            ApiValidator.ValidateNumberOfParametersToBeBetween(request.Parameters.Length, 3, 4);
            ITagCollection tagCollection;
            ApiValidator.ValidateForTagCollectionName(request.Parameters[1], sim, out tagCollection);
          
            // save revision
            var initialRevision = sim.Revision;
            using (new RequiredSimLocker(sim))
            {
                // Update provider if not null and is valid
                if (request.Parameters[2] != null)
                {
                    var providerName = request.Parameters[2] as string;
                    if (providerName == null)
                    {
                        throw new ArgumentException("Could not get providerName");
                    }
                    ExternalHistorianProviders providerObj;
                    // Enum.TryParse is case-sensitive and also accepts numeric strings; a name it
                    // cannot parse leaves the provider unchanged and raises no error.
                    if (providerName != null && Enum.TryParse(providerName,out providerObj))
                    {
                        ((IInternalTagCollection)tagCollection).Provider = providerObj;
                        // The revision rises once per field actually changed, so setting both
                        // provider and server adds two.
                        tagCollection.Revision++;
                    }
                  
                }

                // Update server if given and not null 
                if (request.Parameters.Length > 3 && request.Parameters[3] != null)
                {
                    var serverName = request.Parameters[3] as string;
                    if (serverName == null)
                    {
                        throw new ArgumentException("Could not get serverName");
                    }
                    if (serverName != null)
                    {
                        ((IInternalTagCollection)tagCollection).Server = serverName;
                        tagCollection.Revision++;
                    }
                   
                }

                // The save runs even when neither field changed, for example when both arguments
                // are null.
                DirectAccessUtilMethods.SaveSimulation(sim, initialRevision, true);
            }
            return new Response(SimSessionService.Messages.StatusMsg.State.Success, ASB.Base.V3.Data.OperationState.Failed);
        }
        #endregion

        #region GetTagCollection
        /// <summary>
        /// Get tag collection with a given name
        /// </summary>
        /// <param name="request">The request.</param>
        /// <param name="sim">The simulation.</param>
        /// <returns>A API response containing the status code, TagCollection name, description, provider, server and check status.</returns>
        [NotNull]
        private static Response GetTagCollection([NotNull]Request request, ISimulation sim)
        {
            LogUtilities.LogDebug("Server: GetTagCollection");
            ApiValidator.ValidateNumberOfParametersToBeEqual(request.Parameters.Length, 2);
          
            ITagCollection tagCollection;
            ApiValidator.ValidateForTagCollectionName(request.Parameters[1], sim, out tagCollection);

            var collectionData = String.Empty;
            // The fields are read under the lock so they come from one consistent state.
            using (new RequiredSimLocker(sim,true))
            {
                        // The keys the client's GetTagCollection reads, as in the GetTagCollections list.
                        collectionData = JsonConvert.SerializeObject(new
                        {
                            tagCollection.Name,
                            tagCollection.Description,
                            Provider = tagCollection.Provider.ToString(),
                            tagCollection.Server,
                            tagCollection.TagCollectionCheckStatus
                        });
                    }
            return new Response(SimSessionService.Messages.StatusMsg.State.Success, ASB.Base.V3.Data.OperationState.Failed, collectionData);
        }
        #endregion 
        #region GetTagQuality
        /// <summary>
        /// Get Quality of a given tag
        /// </summary>
        /// <param name="request">The request.</param>
        /// <param name="sim">The simulation.</param>
        /// <returns>A API response containing the Tag Quality.</returns>
        [NotNull]
        private static Response GetTagQuality([NotNull]Request request, ISimulation sim)
        {
            LogUtilities.LogDebug("Server: GetTagQuality");
            ApiValidator.ValidateNumberOfParametersToBeEqual(request.Parameters.Length, 3);
          
            ITagCollection tagCollection;
            ApiValidator.ValidateForTagCollectionName(request.Parameters[1], sim, out tagCollection);

            string[] tagNames;
            ApiValidator.ValidateForTagNames(request.Parameters[2], out tagNames);

            // "Quality" names the tag mapping property read here, so tag quality is returned in
            // the same serialized form as the other per-tag getters.
            return new Response(SimSessionService.Messages.StatusMsg.State.Success, ASB.Base.V3.Data.OperationState.Failed, GetTagMappingPropertyValueAsSerializedValue(sim, tagCollection, tagNames, "Quality"));
        }
        #endregion
        #endregion Tag Collection Section
    }
}
