namespace SimCentral.Client.ViewModel.Entity
{
   using System.Threading.Tasks;

   // The deletion of an entity view model's entity (scenario, case study, optimization set): the
   // entity deletes itself on the server through its owner chain and entity source id.
   public partial class EntityViewModel<T>
   {
      public override Task<bool> DeleteEntity()
      {
         return this.Entity.RequestDelete();
      }
   }
}
