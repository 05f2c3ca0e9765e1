/*
 * Base view model that holds the client data model given at construction, drops its reference to
 * it in CleanUp before running base cleanup, and by default reports no sequencing object.
 */
namespace SimCentral.Client.ViewModel.Base
{
   using Ixvoto.Utilities;
   using Ixvoto.Utilities.ViewModel;
   using SimCentral.Client.DataServices.Interfaces;

   public abstract class DataModelViewModelBase : IxvotoViewModelBase, IDataModelViewModelBase
   {
      public IClientDataModel ClientDataModel { get; private set; }

      protected DataModelViewModelBase(IClientDataModel clientDataModel)
      {
         this.ClientDataModel = clientDataModel;
      }

      protected DataModelViewModelBase()
      {
         // Any subclass that chains to the parameterless constructor throws here, so every
         // instance has to be built with a data model.
         throw new DoesNotExecuteException("use IClientDataModel constructor instead");
      }

      public override void CleanUp()
      {
         this.ClientDataModel = null;
         base.CleanUp();
      }

      public override ISequencible SequenceIdObject
      {
         get { return null; }
      }
   }
}
