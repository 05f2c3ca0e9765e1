namespace SimCentral.Client.ViewModel.Entity
{
   using System.Windows;
   using SimCentral.Client.DataServices.DataModel;

   // What each entity manager (scenarios, case studies, optimization sets) supplies: the
   // simulation's collection of its entities, the view model of one entity and the user's answer
   // to deleting the selected ones.
   public abstract partial class EntityManagerViewModel<T>
   {
      protected abstract SimObjectCollection<T> GetEntities();

      protected abstract EntityViewModel<T> GetEntityViewModel(T entity);

      protected abstract MessageBoxResult ConfirmationResultToDeleteEntity();
   }
}
