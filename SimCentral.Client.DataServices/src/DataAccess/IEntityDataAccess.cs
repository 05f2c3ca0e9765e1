/*
 * Declares batch entity operations: each method takes an array of session proxy records and
 * returns a Task<bool> for the caller to await.
 */
using System.Threading.Tasks;
using Sim = NextGenServices.Proxy.ISimSessionService.SimSessionService;

namespace SimCentral.Client.DataServices.DataAccess
{
    public interface IEntityDataAccess
    {
        Task<bool> CreateEntities(Sim.CreateEntityData[] createEntities);
        Task<bool> DeleteEntity(Sim.DeleteEntityData[] deleteEntityData);
        Task<bool> SetEntityDataOnServer(Sim.EntityData[] updateEntitys);
        Task<bool> DuplicateEntity(Sim.DuplicateEntityData[] duplicateEntityData);
    }
}
