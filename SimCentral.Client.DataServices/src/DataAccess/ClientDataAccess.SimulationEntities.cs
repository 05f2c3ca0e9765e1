/*
 * Each helper builds a positional entity array and sends it through the proxy's matching entities
 * call, with an empty string and the "en-us" locale. It returns the call's result, plus a status
 * object made from the proxy's detail method and the returned operation id. None of the helpers
 * tests proxy for null, so it must be set before any of them runs.
 */
namespace SimCentral.Client.DataServices.DataAccess
{
    using System;
    using System.Globalization;
    using NextGenServices.Proxy.ISimSessionService.SimSessionService;

    /// <summary>
    /// The simulation commands that go through the server's entity service: the first entry
    /// names the command, the entries after it carry its arguments; the status of the operation
    /// is polled by its id.
    /// </summary>
    internal partial class ClientDataAccess
    {
        /// <summary>
        /// Unlike the other commands, the command goes in the first entry's association type, under
        /// the name "Simulation"; the creator and template id follow as plain names.
        /// </summary>
        private ArchestrAResult CreateEntitiesForSimulation(string creator, string templateId, out CreatedStatus createdStatus)
        {
            var entities = new[]
            {
                new CreateEntityData { nameField = "Simulation", associationTypeNameField = "CreateSimulation" },
                new CreateEntityData { nameField = creator },
                new CreateEntityData { nameField = templateId }
            };
            var result = proxy.CreateEntities(out var operationId, string.Empty, entities, "en-us");
            // The detail method is passed as a delegate, not called, so no detail is fetched here.
            createdStatus = new CreatedStatus(proxy.GetCreateEntitiesDetail, operationId);
            return result;
        }

        /// <summary>
        /// After the command come the simulation's name and then its object id, written with the
        /// invariant culture so the digits do not depend on the current culture.
        /// </summary>
        private ArchestrAResult DeleteEntitiesForSimulation(Interfaces.ISimulation simulation, out DeletedStatus deletedStatus)
        {
            var entities = new[]
            {
                new DeleteEntityData { handleField = NamedHandle("DeleteSimulation") },
                new DeleteEntityData { handleField = NamedHandle(simulation.Name) },
                new DeleteEntityData { handleField = NamedHandle(simulation.ObjectId.ToString(CultureInfo.InvariantCulture)) }
            };
            var result = proxy.DeleteEntities(out var operationId, string.Empty, entities, "en-us");
            deletedStatus = new DeletedStatus(proxy.GetDeleteEntitiesDetail, operationId);
            return result;
        }

        /// <summary>
        /// The arguments follow the command in this order: old name, new name, object id as
        /// invariant text, client id.
        /// </summary>
        private ArchestrAResult RenameEntitiesForSimulation(string name, string newName, long objectId, string clientId, out RenameStatus renameStatus)
        {
            var entities = new[]
            {
                new RenameEntityData { handleField = NamedHandle("RenameSimulation") },
                new RenameEntityData { handleField = NamedHandle(name) },
                new RenameEntityData { handleField = NamedHandle(newName) },
                new RenameEntityData { handleField = NamedHandle(objectId.ToString(CultureInfo.InvariantCulture)) },
                new RenameEntityData { handleField = NamedHandle(clientId) }
            };
            var result = proxy.RenameEntities(out var operationId, string.Empty, entities, "en-us");
            renameStatus = new RenameStatus(proxy.GetRenameEntitiesDetail, operationId);
            return result;
        }

        /// <summary>
        /// The command is named "CopySimulation"; the source name and the copy's new name follow
        /// it.
        /// </summary>
        private ArchestrAResult DuplicateEntitiesForSimulation(string name, string newName, out DuplicateStatus duplicateStatus)
        {
            var entities = new[]
            {
                new DuplicateEntityData { originalEntityField = NamedHandle("CopySimulation") },
                new DuplicateEntityData { originalEntityField = NamedHandle(name) },
                new DuplicateEntityData { originalEntityField = NamedHandle(newName) }
            };
            var result = proxy.DuplicateEntities(out var operationId, string.Empty, entities, "en-us");
            duplicateStatus = new DuplicateStatus(proxy.GetDuplicateEntitiesDetail, operationId);
            return result;
        }

        /// <summary>
        /// Command names and arguments alike are wrapped as name paths.
        /// </summary>
        private static SourceHandle NamedHandle(string namePath)
        {
            return new SourceHandle { namePathField = namePath };
        }
    }
}
