/*
 * Contract for edits to entities of one SimObject item type and source id. Create, delete and
 * duplicate take data collections, while update takes a session id and the changed entity. Each of
 * these returns an AnalyzeAndSolveResult asynchronously.
 */
using System.Threading.Tasks;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.IConfig.NuGet.ASB.Config.V1.Data;
using SimCentral.Server.IConfig.NuGet.ASB.Entities.V1.Data;
using SimCentral.Server.Shared;

namespace SimCentral.Server.FrontEnd.Entities
{
    /// <summary>
    /// IEntityActions will be used as an interface to do edit operations on entities.
    /// </summary>
    public interface IEntityActions
    {
        SimObject.ItemTypes RelatedType { get; }
        int RelatedSourceId { get; }
        Task<AnalyzeAndSolveResult> CreateEntity(CreateEntityDataCollection createEntityDataCollection);
        Task<AnalyzeAndSolveResult> DeleteEntity(DeleteEntityDataCollection deleteEntityDataCollection);
        Task<AnalyzeAndSolveResult> DuplicateEntity(DuplicateEntityDataCollection duplicateEntityDataCollection);
        Task<AnalyzeAndSolveResult> UpdateEntity(int sessionId, Entity updatedEntity);
        /// <summary>
        /// Synchronous check, kept apart from UpdateEntity, on whether an updated entity asks for
        /// high-priority processing.
        /// </summary>
        bool IsHighPriorityProcessingRequested(Entity updatedEntity);
    }
}
