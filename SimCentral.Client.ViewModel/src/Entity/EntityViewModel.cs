namespace SimCentral.Client.ViewModel.Entity
{
   using SimCentral.Client.DataServices.DataAccess;
   using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
   using SimCentral.Client.DataServices.Interfaces;
   using System.Globalization;
   using System.Threading.Tasks;

   // <summary>
   // View model for a SimObject entity
   // </summary>
   // <typeparam name="T">Type of SimObjectEntity</typeparam>
   public partial class EntityViewModel<T> : SimObjectBaseViewModel<T>
      where T : ISimObjectEntity
   {
      // <summary>
      // Initializes a new instance of the <see cref="EntityViewModel{T}" /> class.
      // </summary>
      // <param name="entity">SimObjectEntity instance</param>
      public EntityViewModel(T entity, IClientDataAccess clientDataAccess, IMonitoringService monitoringService)
         : base(entity, clientDataAccess, monitoringService)
      {
      }

      /// <summary>
      /// Sends the string value to the server unchanged.
      /// </summary>
      public override Task<bool> SetServerProperty(string propertyName, string value, string clientId = null)
      {
         return this.Entity.Update(propertyName, value, clientId);
      }

      /// <summary>
      /// The double is formatted with the invariant culture, so the decimal separator does not
      /// depend on the user's regional settings.
      /// </summary>
      public override Task<bool> SetServerProperty(string propertyName, double value, string clientId = null)
      {
         return this.Entity.Update(propertyName, value.ToString(CultureInfo.InvariantCulture), clientId);
      }

      public override Task<bool> SetServerProperty(string propertyName, int value, string clientId = null)
      {
         // Integers are passed through without conversion.
         return this.Entity.Update(propertyName, value, clientId);
      }
   }
}
