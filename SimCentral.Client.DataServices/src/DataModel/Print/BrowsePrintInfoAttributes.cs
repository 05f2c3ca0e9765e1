using System.ComponentModel.Composition;
using System.Linq;
using Ixvoto.Utilities.DependencyContainer;
using Ixvoto.Utilities.Utilities;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.EntityModel;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.DataServices.Interfaces.Print;

namespace SimCentral.Client.DataServices.DataModel.Print
{
   /// <summary>
   /// Data and Browse Tier Code for Load and Unload Print Information
   /// </summary>
   [BrowseTypeAttributes("PrintInfo", typeof(IBrowseTypeAttributes<ISimulation>))]
   [PartCreationPolicy(CreationPolicy.Shared)]
   public class BrowsePrintInfoAttributes : IBrowsePrintInfoAttributes
   {
      #region Constructor

      /// <summary>
      /// Constructor
      /// </summary>
      [ImportingConstructor]
      public BrowsePrintInfoAttributes()
      {
      }

      #endregion

      #region Public Methods

      /// <summary>
      /// To perform when a new object has been added to the simulation.
      /// </summary>
      /// <param name="parent">Parent of the newly added object.</param>
      /// <param name="entityParser">Stream of serialized data associated with the added object.</param>
      public void AddObject(ISimulation parent, EntityParser entityParser)
      {
         // Add and update share one path, so a repeated add for the same owner overwrites the
         // existing print info with the newly parsed values instead of creating a second one.
         AddOrUpdateObject(parent, entityParser);
      }

      /// <summary>
      /// To perform when an object has been updated in the simulation.
      /// </summary>
      /// <param name="parent">Parent of the updated object.</param>
      /// <param name="entityParser">Stream of serialized data associated with the updated object.</param>
      public void UpdateObject(ISimulation parent, EntityParser entityParser)
      {
         // An update for an owner whose graphical flowsheet does not exist yet is cached again
         // rather than dropped.
         AddOrUpdateObject(parent, entityParser);
      }

      /// <summary>
      /// To perform when an object has been removed from the simulation.
      /// </summary>
      /// <param name="parent">Parent of the removed object.</param>
      /// <param name="entityParser">Browser object.</param>
      public void RemoveObject(ISimulation parent, EntityParser entityParser)
      {
         //Validate that the parent is not null.
         parent.ThrowIfNullArgument(nameof(parent));

         //Validate that the Browser object is not null.
         entityParser.ThrowIfNullArgument(nameof(entityParser));

         //Get the changeowner object id
         long objectId = entityParser.GetPropertyValue<long>("OwnerObjectKey");

         //Remove the print info properly from the ISimObject extensions
         if (parent.MainFlowsheet.ObjectId == objectId)
         {
            // Passing null clears the main flowsheet's print info extension; returning here skips
            // the cache cleanup, since only graphical flowsheet owners are cached.
            parent.MainFlowsheet.AddExtension<IPrintInfo>(null);
            return;
         }

         // With no graphical flowsheets there is nothing to clear, but the cache entry below is
         // still removed.
         if (parent.MainFlowsheet.GetGraphicalFlowsheets().Count > 0)
         {
            //Get to the graphical flowsheet
            IGraphicalFlowsheet gFlowsheet = parent.MainFlowsheet.GetGraphicalFlowsheets().
               FirstOrDefault(a => a.ObjectId == objectId);

            // The owner may match no existing graphical flowsheet, in which case only the cached
            // parser is removed.
            gFlowsheet?.AddExtension<IPrintInfo>(null);
         }

         //Remove print info from cache
         PrintInfoHelper.RemovePrintInfoParserFromCache(parent.MainFlowsheet, objectId);
      }

      #endregion

      #region Private Methods

      /// <summary>
      /// Common Method which perform when a new object has been added or updated to the simulation.
      /// </summary>
      /// <param name="simulation">Parent of the newly added object.</param>
      /// <param name="entityParser">Stream of serialized data associated with the added object.</param>
      private static void AddOrUpdateObject(ISimulation simulation, EntityParser entityParser)
      {
         //Validate that the simulation is not null.
         simulation.ThrowIfNullArgument(nameof(simulation));

         //Validate that the Browser object is not null.
         entityParser.ThrowIfNullArgument(nameof(entityParser));

         //Get the changeowner object id
         long objectId = entityParser.GetPropertyValue<long>("OwnerObjectKey");

         //Fill the change owner property to the print info
         if (objectId == simulation.MainFlowsheet.ObjectId)
         {
            // The main flowsheet always exists, so its print info is filled at once and never
            // cached.
            IPrintInfo printInfo = PrintInfoHelper.GetPrintInfo(simulation.MainFlowsheet);
            entityParser.Populate(printInfo);
         }
         else
         {
            //Loop in the ISimObjectCollection of MainFlowsheet to check if the ChangeOwner object is a GraphFlowsheet.
            IGraphicalFlowsheet gFlowsheet = simulation.MainFlowsheet.GetGraphicalFlowsheets().
               FirstOrDefault(a => a.ObjectId == objectId);

            // A null result means the owning graphical flowsheet has not been created yet.
            if (gFlowsheet != null)
            {
               //Fill the change owner property to the print info
               IPrintInfo printInfo = PrintInfoHelper.GetPrintInfo(gFlowsheet);
               // Populate writes the parsed values into the print info instance held for this
               // flowsheet.
               entityParser.Populate(printInfo);
            }
            else
            {
               //Cache it until the Graph flowsheet is created
               PrintInfoHelper.CachePrintInfoParser(simulation.MainFlowsheet, objectId, entityParser);
            }
         }
      }

      #endregion
   }
}
