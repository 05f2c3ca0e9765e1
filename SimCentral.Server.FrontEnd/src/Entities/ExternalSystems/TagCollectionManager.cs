using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Newtonsoft.Json;
using SimCentral.Server.FrontEnd.DirectAccessImplementation;
using SimCentral.Server.FrontEnd.DirectAccessImplementation.ScriptingManagers;
using SimCentral.Server.SimulationBuilding.Engineering.ExternalSystems;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Interfaces;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.IConfig.NuGet.ASB.Base.V3.Data;
using System.ComponentModel.Composition;
using SimCentral.Server.Shared;
using Ixvoto.Utilities.Utilities;
using Ixvoto.Utilities.Logging;
using Ixvoto.Utilities;

namespace SimCentral.Server.FrontEnd.Entities.ExternalSystems
{


    /// <summary>
    /// Direct Access Proxy responsible for handling and routing all API calls related to Tag Collection and Tag Mappings.
    /// </summary>

    #region Class Documentation
    /// <summary>
    /// <para>Object Direct Access API method description</para>
    /// <para>Category Tag Management</para>
    /// <para>Trigger a read IO operation for a tag Collection</para>
    /// <para>❮ReadTags❯</para>
    /// <para>Request Parameters : 0. <parameter name="apiKey">ApiKey</parameter>, 1.<parameter name="category">category</parameter>, 2. <parameter name="tagCollectionName">tagCollectionName</parameter></para>
    /// <para>Response Parameters : 0. <parameter name="serializedValue">A Json string object</parameter></para>
    /// 
    /// <para>Object Direct Access API method description</para>
    /// <para>Category Tag Management</para>
    /// <para>Trigger a write IO operation for a tag Collection</para>
    /// <para>❮WriteTags❯</para>
    /// <para>Request Parameters : 0. <parameter name="apiKey">ApiKey</parameter>, 1.<parameter name="category">category</parameter>, 2. <parameter name="tagCollectionName">tagCollectionName</parameter></para>
    /// <para>Response Parameters : NA</para>
    /// 
    /// <para>Object Direct Access API method description</para>
    /// <para>Category Tag Management</para>
    /// <para>Checks all tagmapping objects for errors eg. tag does not exist</para>
    /// <para>❮CheckTags❯</para>
    /// <para>Request Parameters : 0. <parameter name="apiKey">ApiKey</parameter>, 1.<parameter name="category">category</parameter></para>
    /// <para>Response Parameters :  0. <parameter name="serializedValue">A Json string object</parameter></para>
    /// 
    /// <para>Object Direct Access API method description</para>
    /// <para>Category Tag Management</para>
    /// <para>Checks the tags of all tag collections in a simulation</para>
    /// <para>❮CheckAllTagsCollections❯</para>
    /// <para>Request Parameters : 0. <parameter name="apiKey">ApiKey</parameter>, 1.<parameter name="category">category</parameter></para>
    /// <para>Response Parameters :  0. <parameter name="serializedValue">A Json string object</parameter></para>
    /// 
    /// <para>Object Direct Access API method description</para>
    /// <para>Category Tag Management</para>
    /// <para>Gets the tag binding status of the tag mappings</para>
    /// <para>❮GetTags❯</para>
    /// <para>Request Parameters : 0. <parameter name="apiKey">ApiKey</parameter>, 1.<parameter name="category">category</parameter>, 2. <parameter name="tagCollectionName">tagCollectionName</parameter></para>
    /// <para>Response Parameters : 0. <parameter name="serializedValue">A Json string object</parameter></para>
    /// 
    /// <para>Object Direct Access API method description</para>
    /// <para>Category Tag Management</para>
    /// <para>Sets an appropriate quality for an attribute or historian tag behind the specified tag mapping object</para>
    /// <para>❮SetTagQuality❯</para>
    /// <para>Request Parameters : 0. <parameter name="apiKey">ApiKey</parameter>, 1.<parameter name="category">category</parameter>, 2. <parameter name="tagCollectionName">tagCollectionName</parameter>, 3. <parameter name="tagMappingData">tagMappingData</parameter></para>
    /// <para>Response Parameters : NA</para>
    /// 
    /// <para>Object Direct Access API method description</para>
    /// <para>Category Tag Management</para>
    /// <para>Sets an appropriate value for an attribute or historian tag behind the specified tag mapping object</para>
    /// <para>❮SetTagValue❯</para>
    /// <para>Request Parameters : 0. <parameter name="apiKey">ApiKey</parameter>, 1.<parameter name="category">category</parameter>, 2. <parameter name="tagCollectionName">tagCollectionName</parameter>, 3. <parameter name="tagMappingData">tagMappingData</parameter></para>
    /// <para>Response Parameters : NA</para>
    /// 
    /// <para>Object Direct Access API method description</para>
    /// <para>Category Tag Management</para>
    /// <para>Set SimCentral tag value in Historian</para>
    /// <para>❮SetTags❯</para>
    /// <para>Request Parameters : 0. <parameter name="apiKey">ApiKey</parameter>, 1.<parameter name="category">category</parameter>, 2. <parameter name="tagCollectionName">tagCollectionName</parameter></para>
    /// <para>Response Parameters : NA</para>
    /// 
    /// <para>Object Direct Access API method description</para>
    /// <para>Category Tag Management</para>
    /// <para>Sets simulation start date and time</para>
    /// <para>❮SetStartDateTime❯</para>
    /// <para>Request Parameters : 0. <parameter name="apiKey">ApiKey</parameter>, 1.<parameter name="category">category</parameter>, 2. <parameter name="tagCollectionName">tagCollectionName</parameter>, 3. <parameter name="startDateTime">startDateTime</parameter></para>
    /// <para>Response Parameters : NA</para>
    /// 
    /// <para>Object Direct Access API method description</para>
    /// <para>Category Tag Management</para>
    /// <para>Sets the root node for a attributes based on Provider API</para>
    /// <para>❮SetAFRoot❯</para>
    /// <para>Request Parameters : 0. <parameter name="apiKey">ApiKey</parameter>, 1.<parameter name="category">category</parameter>, 2. <parameter name="tagCollectionName">tagCollectionName</parameter>, 3. <parameter name="afRoot">afRoot</parameter></para>
    /// <para>Response Parameters : NA</para>
    /// 
    /// <para>Object Direct Access API method description</para>
    /// <para>Category Tag Management</para>
    /// <para>Querry Historian to get a list of tags matching input pattern</para>
    /// <para>❮SearchTags❯</para>
    /// <para>Request Parameters : 0. <parameter name="apiKey">ApiKey</parameter>, 1.<parameter name="category">category</parameter>, 2. <parameter name="tagCollectionName">tagCollectionName</parameter>, 3. <parameter name="contains">contains</parameter></para>
    /// <para>Response Parameters : 0. <parameter name="serializedValue">A Json string object</parameter></para>
    /// 
    /// <para>Object Direct Access API method description</para>
    /// <para>Category Tag Management</para>
    /// <para>Gets all tag collections in a simulation</para>
    /// <para>❮GetTagCollections❯</para>
    /// <para>Request Parameters : 0. <parameter name="apiKey">ApiKey</parameter>, 1.<parameter name="category">category</parameter></para>
    /// <para>Response Parameters :  0. <parameter name="serializedValue">A Json string object</parameter></para>
    /// 
    /// <para>Object Direct Access API method description</para>
    /// <para>Category Tag Management</para>
    /// <para>Add a tag mapping item</para>
    /// <para>❮CreateTagMapping❯</para>
    /// <para>Request Parameters : 0. <parameter name="apiKey">ApiKey</parameter>, 1.<parameter name="category">category</parameter>, 2. <parameter name="tagCollectionName">tagCollectionName</parameter>, 3. <parameter name="fullTagName">fullTagName</parameter></para>
    /// <para>Response Parameters : NA</para>
    /// 
    /// <para>Object Direct Access API method description</para>
    /// <para>Category Tag Management</para>
    /// <para>Gets the list of tag mappings in a tag collection</para>
    /// <para>❮GetTagMappings❯</para>
    /// <para>Request Parameters : 0. <parameter name="apiKey">ApiKey</parameter>, 1.<parameter name="category">category</parameter>, 2. <parameter name="tagCollectionName">tagCollectionName</parameter></para>
    /// <para>Response Parameters : 0. <parameter name="serializedValue">A Json string object</parameter></para>
    /// </summary>
    #endregion
    [PartCreationPolicy(CreationPolicy.Shared)]
    [Export(typeof(IDirectAccessManager))]
    public partial class TagCollectionManager : SimulationBasedDirectAccessManagerDeprecated
    {
        /// <summary>
        /// Read IO operation for a tag Collection
        /// </summary>
        /// <param name="request">The instance of request object as received from DA API</param>
        /// <param name="sim">Simulation on which operation needs to perform</param>
        /// <Documentation>
        /// Request parameters: Number of parameters must be equal to 2
        /// Response parameters: Serialized value of request state and operation state.
        /// </Documentation>
        [NotNull]
        private static Response ReadTags([NotNull] Request request, ISimulation sim)
        {
            ApiValidator.ValidateNumberOfParametersToBeEqual(request.Parameters.Length, 2);
            ITagCollection tagCollectionExists;
            // Parameters[0] is not checked here, so the collection name is always read from index
            // 1; a name that matches no collection in the simulation is rejected before any lock
            // is taken.
            ApiValidator.ValidateForTagCollectionName(request.Parameters[1], sim, out tagCollectionExists);

            // When the collection is set to always use the current time, its start time is moved
            // to the current UTC time before each read, so the read is made against "now" and not
            // against a stored start time.
            if (((IInternalTagCollection)tagCollectionExists).AlwaysUseCurrentDateTime)
            {
                ((IInternalTagCollection)tagCollectionExists).StartDateTime = DateTime.UtcNow;
            }

            // Read Tags
            string serializedValue = string.Empty;
            // The read runs under a write lock, unlike the check and write handlers. ReadTags is
            // handed to the serializer inside the same lock, so the result is built while no other
            // request can change the collection.
            using (new SimulationBuilder.RequiredSimLocker((ISimulationInternal)sim, writeLock: true))
            {
                // The whole ReadTags result is serialized as returned; its JSON shape is set by
                // that result type and not by this handler.
                serializedValue = JsonConvert.SerializeObject(tagCollectionExists.ReadTags());
            }

            return new Response(StatusMsg.State.Success, OperationState.Success, serializedValue);
        }

        /// <summary>
        /// Set SimCentral tag value in Historian
        /// </summary>
        /// <param name="request">The instance of request object as received from DA API</param>
        /// <param name="sim">Simulation on which operation needs to perform</param>
        /// <Documentation>
        /// Request parameters: Number of parameters must be equal to 2
        /// Response parameters: Serialized value of request state and operation state.
        /// </Documentation>
        [NotNull]
        private static Response SetTags([NotNull] Request request, ISimulation sim)
        {
            ApiValidator.ValidateNumberOfParametersToBeEqual(request.Parameters.Length, 2);
            ITagCollection tagCollectionExists;
            ApiValidator.ValidateForTagCollectionName(request.Parameters[1], sim, out tagCollectionExists);

            // The revision is captured before any change, so the save step can tell that the
            // simulation moved on from this value.
            var oldRevision = sim.Revision;
            using (new SimulationBuilder.RequiredSimLocker((ISimulationInternal)sim, writeLock: false))
            {
                // Set Tags back to Historian
                tagCollectionExists.SetTags();
                // The revision is raised before the analyze, solve and save call, which is handed
                // the old value; the save can then compare the two and store the new revision.
                ++sim.Revision;
                // Unlike the other setters, this path analyzes and solves the simulation before it
                // saves, so values pushed back through SetTags are reflected in the solved model.
                DirectAccessUtilMethods.AnalyzeSolveAndSaveSimulation(sim, false, oldRevision, true);
            }

            return new Response(StatusMsg.State.Success, OperationState.Success, null);
        }

        /// <summary>
        /// Checks all tagmapping objects for errors eg. tag does not exist
        /// </summary>
        /// <param name="request">The instance of request object as received from DA API</param>
        /// <param name="sim">Simulation on which operation needs to perform</param>
        /// <Documentation>
        /// Request parameters: Number of parameters must be equal to 2
        /// Response parameters: Serialized value of request state and operation state.
        /// </Documentation>
        [NotNull]
        private static Response CheckTags([NotNull] Request request, ISimulation sim)
        {
            LogUtilities.LogDebug("Server: CheckTags");
            ApiValidator.ValidateNumberOfParametersToBeEqual(request.Parameters.Length, 2);
            ITagCollection tagCollectionExists;
            ApiValidator.ValidateForTagCollectionName(request.Parameters[1], sim, out tagCollectionExists);

            var serializedValue = string.Empty;
            using (new SimulationBuilder.RequiredSimLocker((ISimulationInternal)sim, writeLock: false))
            {
                // Only this collection is checked. The response carries the CheckTags result
                // serialized as returned.
                serializedValue = JsonConvert.SerializeObject(tagCollectionExists.CheckTags());
            }

            return new Response(StatusMsg.State.Success, OperationState.Success, serializedValue);
        }

        /// <summary>
        /// Checks the tags of all tag collections in a simulation
        /// </summary>
        /// <param name="request">The instance of request object as received from DA API</param>
        /// <param name="simulation">Simulation on which operation needs to perform</param>
        /// <Documentation>
        /// Request parameters: Number of parameters must be equal to 1
        /// Response parameters: Serialized value of request state and operation state.
        /// </Documentation>
        [NotNull]
        private static Response CheckAllTagsCollections([NotNull] Request request, ISimulation simulation)
        {
            LogUtilities.LogDebug("Server: CheckAllTagsCollections");
            // This request carries no collection name, so only Parameters[0] is expected and every
            // collection in the simulation is covered.
            ApiValidator.ValidateNumberOfParametersToBeEqual(request.Parameters.Length, 1);

            var serializedValue = string.Empty;
            using (new SimulationBuilder.RequiredSimLocker((ISimulationInternal)simulation, writeLock: false))
            {
                // Every collection is checked first, and the check results are discarded; the
                // response is built afterwards from the collections' own state, so each collection
                // must be checked before the serialization step below.
                foreach (ITagCollection tagCollection in ((ISimulationInternal)simulation).ExternalDataManager.TagCollections)
                {
                    tagCollection.CheckTags();
                }

                // A null collection selects all collections, and "TagCollections" is the key under
                // which they are reported. With no collections, the loop does nothing and only the
                // serialized, empty set is returned.
                serializedValue = GetTagCollectionInfoAsSerializedValue(simulation, null, "TagCollections");
            }

            return new Response(StatusMsg.State.Success, OperationState.Success, serializedValue);
        }

        /// <summary>
        /// Gets the tag binding status of the tag mappings
        /// </summary>
        /// <param name="request">The instance of request object as received from DA API</param>
        /// <param name="sim">Simulation on which operation needs to perform</param>
        /// <Documentation>
        /// Request parameters: Number of parameters must be equal to 2
        /// Response parameters: Serialized value of request state and operation state.
        /// </Documentation>
        [NotNull]
        private static Response GetTags([NotNull] Request request, ISimulation sim)
        {
            ApiValidator.ValidateNumberOfParametersToBeEqual(request.Parameters.Length, 2);
            ITagCollection tagCollectionExists;
            ApiValidator.ValidateForTagCollectionName(request.Parameters[1], sim, out tagCollectionExists);

            // Get Tag Mapping Status
            var serializedValue = string.Empty;
            // GetTags refreshes the binding status of each mapping, so the write lock covers both
            // the refresh and the summary read that follows.
            using (new SimulationBuilder.RequiredSimLocker((ISimulationInternal)sim, writeLock: true))
            {
                tagCollectionExists.GetTags();
                IEnumerable<ITagMapping> tagMappingList = tagCollectionExists.TagMappings.Values;
                // The summary joins the distinct Status values with commas, and does the same for
                // the ErrorMessage values, so the caller cannot tell which mapping holds which
                // status. For example, three mappings with statuses Good, Good and Bad give
                // "Good,Bad". With no mappings, both fields are empty strings.
                serializedValue = JsonConvert.SerializeObject(new
                {
                    Status = string.Join(",", tagMappingList.Select(a => a.Status).Distinct()),
                    ErrorMessage = string.Join(",", tagMappingList.Select(a => a.ErrorMessage).Distinct()),
                });
            }

            return new Response(StatusMsg.State.Success, OperationState.Success, serializedValue);
        }

        /// <summary>
        /// Screens the tags of a tag collection
        /// </summary>
        /// <param name="request">The instance of request object as received from DA API</param>
        /// <param name="sim">Simulation on which operation needs to perform</param>
        /// <Documentation>
        /// Request parameters: Number of parameters must be equal to 2
        /// Response parameters: Serialized value of request state and operation state.
        /// </Documentation>
        [NotNull]
        private static Response ScreenTags([NotNull] Request request, ISimulation sim)
        {
            ApiValidator.ValidateNumberOfParametersToBeEqual(request.Parameters.Length, 2);
            ITagCollection tagCollectionExists;
            ApiValidator.ValidateForTagCollectionName(request.Parameters[1], sim, out tagCollectionExists);

            var oldRevision = sim.Revision;
            // Screening changes the collection, so the save is made inside the lock with the
            // revision taken before the screen.
            using (new SimulationBuilder.RequiredSimLocker((ISimulationInternal)sim, writeLock: false))
            {
                tagCollectionExists.ScreenTags();
                DirectAccessUtilMethods.SaveSimulation(sim, oldRevision, true);
            }

            // The response is worked out from the collection after the lock is released and the
            // save has been made, so it reflects the screened state.
            return new Response(StatusMsg.State.Success, OperationState.Success, JsonConvert.SerializeObject(new { result = CalculateScreenTagsResponse(tagCollectionExists) }));
        }

        /// <summary>
        /// Set SimCentral tag value in Historian
        /// </summary>
        /// <param name="request">The instance of request object as received from DA API</param>
        /// <param name="sim">Simulation on which operation needs to perform</param>
        /// <Documentation>
        /// Request parameters: Number of parameters must be equal to 2
        /// Response parameters: Serialized value of request state and operation state.
        /// </Documentation>
        [NotNull]
        private static Response WriteTags([NotNull] Request request, ISimulation sim)
        {
            ApiValidator.ValidateNumberOfParametersToBeEqual(request.Parameters.Length, 2);
            ITagCollection tagCollectionExists;
            ApiValidator.ValidateForTagCollectionName(request.Parameters[1], sim, out tagCollectionExists);

            var oldRevision = sim.Revision;
            using (new SimulationBuilder.RequiredSimLocker((ISimulationInternal)sim, writeLock: false))
            {
                // Write Tags to Historian
                tagCollectionExists.WriteTags();
                // The write is followed by a save, but unlike SetTags the revision is not raised
                // here and the model is not solved.
                DirectAccessUtilMethods.SaveSimulation(sim, oldRevision, true);
            }

            return new Response(StatusMsg.State.Success, OperationState.Success, null);
        }

        /// <summary>
        /// Deletes the values the historian holds for the tags of a tag collection from a date and time on
        /// </summary>
        /// <param name="request">The instance of request object as received from DA API</param>
        /// <param name="sim">Simulation on which operation needs to perform</param>
        /// <Documentation>
        /// Request parameters: Number of parameters must be equal to 3
        /// Response parameters: Serialized value of request state and operation state.
        /// </Documentation>
        [NotNull]
        private static Response DeleteHistory([NotNull] Request request, ISimulation sim)
        {
            LogUtilities.LogDebug("Server: DeleteHistory");
            ApiValidator.ValidateNumberOfParametersToBeEqual(request.Parameters.Length, 3);
            ITagCollection tagCollectionExists;
            ApiValidator.ValidateForTagCollectionName(request.Parameters[1], sim, out tagCollectionExists);
            var startDateTime = request.Parameters[2] as string;
            if (startDateTime == null)
            {
                throw new ArgumentException("Could not get startDateTime");
            }

            using (new SimulationBuilder.RequiredSimLocker((ISimulationInternal)sim, writeLock: false))
            {
                // Read as SetStartDateTime reads it; text that is no date and time stands for the
                // collection's start, where WriteTags writes.
                tagCollectionExists.DeleteHistory(TimePropertiesExtensions.ParseInvariantToUniversal(startDateTime, tagCollectionExists.StartDateTime));
            }

            return new Response(StatusMsg.State.Success, OperationState.Success, null);
        }

        /// <summary>
        /// Sets an appropriate quality for an attribute or historian tag behind the specified tag mapping object
        /// </summary>
        /// <param name="request">The instance of request object as received from DA API</param>
        /// <param name="sim">Simulation on which operation needs to perform</param>
        /// <Documentation>
        /// Request parameters: Number of parameters must be equal to 3
        /// Response parameters: Serialized value of request state and operation state.
        /// </Documentation>
        [NotNull]
        private static Response SetTagQuality([NotNull] Request request, ISimulation sim)
        {
            ApiValidator.ValidateNumberOfParametersToBeEqual(request.Parameters.Length, 3);
            ITagCollection tagCollectionExists;
            ApiValidator.ValidateForTagCollectionName(request.Parameters[1], sim, out tagCollectionExists);
            // A non-string parameter is turned into null by the cast, so it is rejected the same
            // way as a missing value.
            var tagMappingData = request.Parameters[2] as string;
            if (tagMappingData == null)
            {
                throw new ArgumentException("Could not get tagMappingData");
            }

            // The payload must be a flat JSON object of string keys to string values. It is held
            // as dynamic, so the call below is resolved at run time.
            dynamic tagMapping = JsonConvert.DeserializeObject<IDictionary<string, string>>(tagMappingData);
            // The quality and value handlers share this helper and differ only in the property
            // name passed, here "Quality".
            SetTagMappingPropertyValue(sim, tagCollectionExists, tagMapping, "Quality");
            return new Response(StatusMsg.State.Success, OperationState.Success, null);
        }

        /// <summary>
        /// Sets an appropriate value for an attribute or historian tag behind the specified tag mapping object
        /// </summary>
        /// <param name="request">The instance of request object as received from DA API</param>
        /// <param name="sim">Simulation on which operation needs to perform</param>
        /// <Documentation>
        /// Request parameters: Number of parameters must be equal to 3
        /// Response parameters: Serialized value of request state and operation state.
        /// </Documentation>
        [NotNull]
        private static Response SetTagValue([NotNull] Request request, ISimulation sim)
        {
            ApiValidator.ValidateNumberOfParametersToBeEqual(request.Parameters.Length, 3);
            ITagCollection tagCollectionExists;
            ApiValidator.ValidateForTagCollectionName(request.Parameters[1], sim, out tagCollectionExists);
            var tagMappingData = request.Parameters[2] as string;
            if (tagMappingData == null)
            {
                throw new ArgumentException("Could not get tagMappingData");
            }

            dynamic tagMapping = JsonConvert.DeserializeObject<IDictionary<string, string>>(tagMappingData);
            // Same path as SetTagQuality, but the property name passed is "Value".
            SetTagMappingPropertyValue(sim, tagCollectionExists, tagMapping, "Value");
            return new Response(StatusMsg.State.Success, OperationState.Success, null);
        }

        /// <summary>
        /// Sets simulation start date and time
        /// </summary>
        /// <param name="request">The instance of request object as received from DA API</param>
        /// <param name="sim">Simulation on which operation needs to perform</param>
        /// <Documentation>
        /// Request parameters: Number of parameters must be equal to 3
        /// Response parameters: Serialized value of request state and operation state.
        /// </Documentation>
        [NotNull]
        private static Response SetStartDateTime([NotNull] Request request, ISimulation sim)
        {
            LogUtilities.LogDebug("Server: SetStartDateTime");
            ApiValidator.ValidateNumberOfParametersToBeEqual(request.Parameters.Length, 3);
            ITagCollection tagCollectionExists;
            ApiValidator.ValidateForTagCollectionName(request.Parameters[1], sim, out tagCollectionExists);
            var startDateTime = request.Parameters[2] as string;
            if (startDateTime == null)
            {
                throw new ArgumentException("Could not get startDateTime");
            }

            var oldRevision = sim.Revision;
            using (new SimulationBuilder.RequiredSimLocker((ISimulationInternal)sim, writeLock: false))
            {
                ((IInternalTagCollection)tagCollectionExists).StartDateTime = TimePropertiesExtensions.ParseInvariantToUniversal(startDateTime, tagCollectionExists.StartDateTime);
                // The collection's own revision is raised, not the simulation's, before the save
                // that takes the old simulation revision.
                ++tagCollectionExists.Revision;
                DirectAccessUtilMethods.SaveSimulation(sim, oldRevision, true);
            }

            return new Response(StatusMsg.State.Success, OperationState.Success, null);
        }

        /// <summary>
        /// Sets the root node for a attributes based on Provider API
        /// </summary>
        /// <param name="request">The instance of request object as received from DA API</param>
        /// <param name="sim">Simulation on which operation needs to perform</param>
        /// <Documentation>
        /// Request parameters: Number of parameters must be equal to 3
        /// Response parameters: Serialized value of request state and operation state.
        /// </Documentation>
        [NotNull]
        private static Response SetAFRoot([NotNull] Request request, ISimulation sim)
        {
            LogUtilities.LogDebug("Server: SetAFRoot");
            ApiValidator.ValidateNumberOfParametersToBeEqual(request.Parameters.Length, 3);
            ITagCollection tagCollectionExists;
            ApiValidator.ValidateForTagCollectionName(request.Parameters[1], sim, out tagCollectionExists);

            // AFRoot set should be allowed for OSIPIAF - validation to check it is correct one
            if (tagCollectionExists.Provider != ExternalHistorianProviders.OSIPIAFAttributes)
            {
                throw new ArgumentException("AF Root set failed, as it can be modified only for OSIPIAFAttributes Provider.");
            }

            // AFRoot set should be allowed for OSIPIAF and should be validated for appropriate Root NodeName and it should be allowed to set only through Scripting API
            var afRoot = request.Parameters[2] as string;
            // The root must be a string that does not start or end with a backslash and contains
            // no '|'. An empty string passes all of these checks.
            if (afRoot == null || afRoot.StartsWith('\\') || afRoot.EndsWith('\\') || afRoot.Contains('|'))
            {
                throw new ArgumentException("AF Root set failed, as it cannot be Null or non-string type and cannot start or end with '\\' and cannot contains '|' in it.");
            }

            var oldRevision = sim.Revision;
            using (new SimulationBuilder.RequiredSimLocker((ISimulationInternal)sim, writeLock: false))
            {
                ((IInternalTagCollection)tagCollectionExists).AFRoot = afRoot;
                ++tagCollectionExists.Revision;
                DirectAccessUtilMethods.SaveSimulation(sim, oldRevision, true);
            }

            return new Response(StatusMsg.State.Success, OperationState.Success, null);
        }

        /// <summary>
        /// Querry Historian to get a list of tags matching input pattern
        /// </summary>
        /// <param name="request">The instance of request object as received from DA API</param>
        /// <param name="sim">Simulation on which operation needs to perform</param>
        /// <Documentation>
        /// Request parameters: Number of parameters must be equal to 3
        /// Response parameters: Serialized value of request state and operation state.
        /// </Documentation>
        [NotNull]
        private static Response SearchTags([NotNull] Request request, ISimulation sim)
        {
            LogUtilities.LogDebug("Server: SearchTags");
            ApiValidator.ValidateNumberOfParametersToBeEqual(request.Parameters.Length, 3);
            ITagCollection tagCollectionExists;
            ApiValidator.ValidateForTagCollectionName(request.Parameters[1], sim, out tagCollectionExists);
            var contains = request.Parameters[2] as string;
            if (contains == null)
            {
                throw new ArgumentException("Could not get 'contains'");
            }

            // Query Historian
            var serializedValue = string.Empty;
            // The search runs under a write lock, and the tags that are found are serialized while
            // it is still held.
            using (new SimulationBuilder.RequiredSimLocker((ISimulationInternal)sim, writeLock: true))
            {
                ICollection<Tag> tags;
                // The query status and error travel in the JSON, and the request itself still
                // reports Success, so callers must inspect Status and ErrorMessage.
                HistorianQueryResult rval = tagCollectionExists.SearchTags(contains, out tags);
                serializedValue = JsonConvert.SerializeObject(new
                {
                    ItemType = tagCollectionExists.ItemTypeString,
                    ObjectId = tagCollectionExists.ObjectId,
                    Name = tagCollectionExists.Name,
                    Status = rval.Status,
                    ErrorMessage = rval.ErrorMessage,
                    Tags = tags,
                });
            }

            return new Response(StatusMsg.State.Success, OperationState.Success, serializedValue);
        }

        /// <summary>
        /// Gets all tag collections in a simulation
        /// </summary>
        /// <param name="request">The instance of request object as received from DA API</param>
        /// <param name="sim">Simulation on which operation needs to perform</param>
        /// <Documentation>
        /// Request parameters: Number of parameters must be equal to 1
        /// Response parameters: Serialized value of request state and operation state.
        /// </Documentation>
        [NotNull]
        private static Response GetTagCollections([NotNull] Request request, ISimulation sim)
        {
            LogUtilities.LogDebug("Server: GetTagCollections");
            ApiValidator.ValidateNumberOfParametersToBeEqual(request.Parameters.Length, 1);
            // No lock is taken here. Passing nameof(ITagCollection) makes the key the text
            // "ITagCollection", so renaming the interface changes the response key.
            return new Response(StatusMsg.State.Success, OperationState.Success, GetTagCollectionInfoAsSerializedValue(sim, null, nameof(ITagCollection)));
        }

        /// <summary>
        /// Add a tag mapping item
        /// </summary>
        /// <param name="request">The instance of request object as received from DA API</param>
        /// <param name="sim">Simulation on which operation needs to perform</param>
        /// <Documentation>
        /// Request parameters: Number of parameters must be between 2 to 4
        /// Response parameters: Serialized value of request state and operation state.
        /// </Documentation>
        [NotNull]
        private static Response CreateTagMapping([NotNull] Request request, ISimulation sim)
        {
            LogUtilities.LogDebug("Server: CreateTagMapping");
            var paramsLength = request.Parameters.Length;
            // The parameter count selects the action: 2 adds an empty mapping, 3 adds a tag by its
            // full name, and 4 adds a mapping bound to the name found at index 3. Parameters[2] is
            // not read in the 4-parameter form.
            ApiValidator.ValidateNumberOfParametersToBeBetween(paramsLength, 2, 4);
            ITagCollection tagCollectionExists;
            ApiValidator.ValidateForTagCollectionName(request.Parameters[1], sim, out tagCollectionExists);

            var oldRevision = sim.Revision;
            using (new SimulationBuilder.RequiredSimLocker((ISimulationInternal)sim, writeLock: false))
            {
                if (paramsLength == 2)
                {
                    tagCollectionExists.AddTagMapping();
                }

                // If the 3rd or 4th parameter is null, nothing is added, yet the simulation is
                // still saved and Success is returned.
                if (paramsLength == 3 && request.Parameters[2] != null)
                {
                    var tagName = request.Parameters[2] as string;
                    if (tagName == null)
                    {
                        throw new ArgumentException("Could not get tag full name value");
                    }

                    tagCollectionExists.AddTag(tagName);
                }

                if (paramsLength == 4 && request.Parameters[3] != null)
                {
                    var tagName = request.Parameters[3] as string;
                    if (tagName == null)
                    {
                        throw new ArgumentException("Could not get tag full name value");
                    }

                    tagCollectionExists.AddTagMapping().UpdateTag(tagName);
                }

                // The save happens for every branch, including the branches that added nothing.
                DirectAccessUtilMethods.SaveSimulation(sim, oldRevision, true);
            }

            return new Response(StatusMsg.State.Success, OperationState.Success, null);
        }

        /// <summary>
        /// Gets the list of tag mappings in a tag collection
        /// </summary>
        /// <param name="request">The instance of request object as received from DA API</param>
        /// <param name="sim">Simulation on which operation needs to perform</param>
        /// <Documentation>
        /// Request parameters: Number of parameters must be equal to 2
        /// Response parameters: Serialized value of request state and operation state.
        /// </Documentation>
        [NotNull]
        private static Response GetTagMappings([NotNull] Request request, ISimulation sim)
        {
            LogUtilities.LogDebug("Server: GetTagMappings");
            ApiValidator.ValidateNumberOfParametersToBeEqual(request.Parameters.Length, 2);
            ITagCollection tagCollectionExists;
            ApiValidator.ValidateForTagCollectionName(request.Parameters[1], sim, out tagCollectionExists);
            // Unlike the other readers, this builds the response without taking the simulation
            // lock. The key is "TagMappings", taken from nameof.
            var serializedValue = GetTagCollectionInfoAsSerializedValue(sim, tagCollectionExists, nameof(ITagCollection.TagMappings));

            return new Response(StatusMsg.State.Success, OperationState.Success, serializedValue);
        }
    }
}
