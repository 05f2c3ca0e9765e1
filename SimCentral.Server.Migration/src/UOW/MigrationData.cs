/*
 * Carries a PPDX import request through the unit-of-work pipeline. MigrationUOWProvider claims
 * items of type "Migration.ikc" and wraps the first dirty item in MigrationData, which reads the
 * fluid name, file contents and target library key from the message by key. MigrationDataRunner
 * then imports into either a simulation's library or a standalone library and persists the change.
 */
namespace SimCentral.Server.Migration.UOW
{
   using System.Linq;
   using Ixvoto.Utilities.Logging;
   using Ixvoto.Utilities.Saving;
   using Ixvoto.Utilities.Utilities;
   using NextGenServices.Contract.ISimSessionService.Messages;
   using SimCentral.Server.ApplicationServices.UoWProcessor;
   using SimCentral.Server.Migration.Interfaces;
   using SimCentral.Server.Migration.ModuleServices;
   using SimCentral.Server.Shared;
   using System.ComponentModel.Composition;
   using System.Threading.Tasks;
   using SimCentral.Server.ApplicationServices.UoWProcessor.Extensibility;
   using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
   using SimCentral.Server.SimulationBuilding.Managers;
   using SimCentral.Server.LibraryManagement.Interfaces;
   using SimCentral.Server.SimulationBuilding.Interfaces;
   using Ixvoto.Utilities.DependencyContainer;
   using SimCentral.Server.Repository.Interfaces;



   public class MigrationData : ItemMsgBasedSimulationData
   {

      public MigrationData(ItemMsg msg)
         : base(msg)
      {
      }

      /// <summary>
      /// Passed to Import as the file name, so the new fluid type's name is this value with any
      /// path and extension dropped, then cleaned and made unique.
      /// </summary>
      public string FluidName
      {
         get
         {
            return base.GetString("FluidName");
         }
      }

      public string PPDXData
      {
         get
         {
            return base.GetString("PPDXData");
         }
      }

      public string LibraryPrimaryKey
      {
         get
         {
            return base.GetString("LibraryPrimaryKey");
         }
      }
   }

   [ExportUOWPayloadRunner(typeof(MigrationData))]
   public class MigrationDataRunner : UOWPayloadRunner<MigrationData>
   {

      private readonly IMigrationProcessor migrationProcessor;
      private readonly ILibrarymanager libraryManager;

      [ImportingConstructor]
      public MigrationDataRunner(IMigrationProcessor migrationProcessor, ILibrarymanager libraryManager)
      {
         migrationProcessor.ThrowIfNullArgument(nameof(migrationProcessor), string.Empty);
         libraryManager.ThrowIfNullArgument(nameof(libraryManager), string.Empty);
         this.migrationProcessor = migrationProcessor;
         this.libraryManager = libraryManager;
      }

      /// <summary>
      /// Only a simulation-scoped library is saved here, and the simulation's save task is
      /// returned; a standalone library is updated through the library manager, and the result
      /// stays NotSaved.
      /// </summary>
      protected override Task<Saved> ProcessUnitOfWork(UnitOfWorkMsg work, int sessionId, ISimulationManager simulationManager, MigrationData payload, bool canTrackUndoRedo = false)
      {
         Task<Saved> saved = Task.FromResult(Saved.NotSaved);
         PrimaryKey lpk = new PrimaryKey(payload.LibraryPrimaryKey);

         if (lpk.InSimulationNamespace)
         {
            // FirstName selects the simulation and Name the library within it.
            ISimulation sim = simulationManager.FindSimulation(lpk.FirstName);
            migrationProcessor.Import(payload.PPDXData, payload.FluidName, sim.GetLibrary(lpk.Name));
            saved = ((ISimulationInternal)sim).Save(false);
         }
         else
         {
            migrationProcessor.Import(payload.PPDXData, payload.FluidName, this.libraryManager.FetchLibrary(lpk.Name));
            // NameKey is set to the library name before UpdateLibrary receives the unit of work.
            work.NameKey = lpk.Name;
            libraryManager.UpdateLibrary(sessionId, work);
         }
         return saved;
      }

   }

   [Export(typeof(IUOWProvider))]
   [PartCreationPolicy(CreationPolicy.Shared)]
   public class MigrationUOWProvider : IUOWProvider
   {

      #region IUOWProvider Implementation: Methods

      public string ItemType
      {
         get { return "Migration.ikc"; }
      }

      public IBaseSimulationData ParseDirtyItem(UnitOfWorkMsg work)
      {
         // Only the first dirty item is used; First throws if the list is empty.
         ItemMsg item = work.DirtyItems.First();
         MigrationData result = new MigrationData(item);
         return result;
      }

      public IBaseSimulationData ParseNewItem(UnitOfWorkMsg work)
      {
         // New and removed items produce no payload.
         return null;
      }

      public IBaseSimulationData ParseRemovedItem(UnitOfWorkMsg work)
      {
         return null;
      }

      #endregion IUOWProvider Implementation
   }
}
