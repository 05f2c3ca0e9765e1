/*
 * Lets the base view model's naming, rename rollback and monitoring logic work with objects edited
 * directly on the server. Deletion and each SetServerProperty overload simply forward to the
 * wrapped entity's own server calls, so double and int values go out without being formatted to
 * text here.
 */
namespace SimCentral.Client.ViewModel.Entity
{
   using SimCentral.Client.DataServices.DataAccess;
   using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
   using SimCentral.Client.DataServices.Interfaces;
   using System.Threading.Tasks;

   // <summary>
   // View model for a SimObject that is updated on the server directly
   // </summary>
   // <typeparam name="T">Type of SimObjectEntity</typeparam>
   public class UowEntityViewModel<T> : SimObjectBaseViewModel<T>
      where T : ISimObject
   {
      public UowEntityViewModel(T entity, IClientDataAccess clientDataAccess, IMonitoringService monitoringService)
        : base(entity, clientDataAccess, monitoringService)
      {
      }

      public override Task<bool> DeleteEntity()
      {
         return this.Entity.RequestDeleteFromCollection();
      }

      public override Task<bool> SetServerProperty(string propertyName, string value, string clientId = null)
      {
         // Rename passes its generated id as clientId and records it in RenamedEntities, so a
         // server error with that key restores the old name.
         return this.Entity.UpdateValueOnServer(propertyName, value, clientId);
      }

      public override Task<bool> SetServerProperty(string propertyName, double value, string clientId = null)
      {
         return this.Entity.UpdateValueOnServer(propertyName, value, clientId);
      }

      public override Task<bool> SetServerProperty(string propertyName, int value, string clientId = null)
      {
         return this.Entity.UpdateValueOnServer(propertyName, value, clientId);
      }
   }
}
