/*
 * Applies a UnitOfWorkMsg of new, dirty and removed items to a sim object. Update dispatches by
 * type: a Library is first checked for models that cannot be copied and then handed to the
 * library-management visitor, as are LmModelBase and FluidType objects; any other object receives
 * a new instance of this visitor through Accept. The overrides route the work to flowsheets,
 * graphical containers, models, simulations, profiles and profile items, and any visit not
 * overridden does nothing. Each visitor holds one work message in a readonly field, created only
 * by Update.
 */
using System;
using System.Linq;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.LibraryManagement.Engineering;
using SimCentral.Server.LibraryManagement.Engineering.Fluids;
using SimCentral.Server.LibraryManagement.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Engineering.Graphical;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Engineering.Trends;
using Ixvoto.Utilities;
using SimCentral.Server.Shared;
using ModelUpdateMethods = SimCentral.Server.SimulationBuilding.Engineering.Models.ModelUpdateMethods;
using ModelEquationMethods = SimCentral.Server.SimulationBuilding.Engineering.Models.ModelEquationMethods;
using ModelConnectionMethods = SimCentral.Server.SimulationBuilding.Engineering.Models.ModelConnectionMethods;
using ModelCompileMethods = SimCentral.Server.SimulationBuilding.Engineering.Models.ModelCompileMethods;

namespace SimCentral.Server.SimulationBuilding.Engineering.Visitors
{
   public class UpdateFromUnitOfWorkVisitor : SimObjectVisitor
   {
      public static void Update(ISimObject simObject, UnitOfWorkMsg work)
      {
         Library libSimObj = simObject as Library;
         if (libSimObj != null)
         {
            // Validation runs before delegation, so a rejected copy throws before the library is
            // changed.
            ValidateSimSpecificLibModelCopy(libSimObj, work);
            LibraryManagement.Engineering.Visitors.UpdateFromUnitOfWorkVisitor.Update(libSimObj, work);
            // Returns so a library is not also visited by this visitor.
            return;
         }
         LmModelBase lmModelBase = simObject as LmModelBase;
         if (lmModelBase != null)
         {
            LibraryManagement.Engineering.Visitors.UpdateFromUnitOfWorkVisitor.Update(lmModelBase, work);
            return;
         }
         FluidType ft = simObject as FluidType;
         if (ft != null)
         {
            LibraryManagement.Engineering.Visitors.UpdateFromUnitOfWorkVisitor.Update(ft, work);
         }
         else
         {
            UpdateFromUnitOfWorkVisitor updateFromUnitOfWorkVisitor = new UpdateFromUnitOfWorkVisitor(work);
            simObject.Accept(updateFromUnitOfWorkVisitor);
         }
      }

      /// <summary>
      /// Looks only at new items of type Model or FluidType with a non-empty ModelType, finds the
      /// library child of that name without its dotted prefix, and throws ArgumentException if that
      /// child is an LmModelBase with simulation-specific submodels or subports. Missing work or no
      /// new items returns without checking; children that are not LmModelBase are skipped.
      /// </summary>
      private static void ValidateSimSpecificLibModelCopy(Library libSimObj, UnitOfWorkMsg work)
      {
         if (work == null || work.NewItems == null || work.NewItems.Length == 0)
         {
            return;
         }
         foreach (ItemMsg itemMsg in work.NewItems.Where((itemMsg) => { return itemMsg.ItemType == "Model" || itemMsg.ItemType == "FluidType";}))
         {
            ISimObject child = null;
            if (!string.IsNullOrEmpty(itemMsg.ModelType) && libSimObj.TryGetChildByName(GetModelNameWithoutPrefix(itemMsg.ModelType), out child))
            {
               LmModelBase lmModelBase = child as LmModelBase;
               if (lmModelBase == null)
               {
                  continue;
               }
               if (Library.ModelHasSimulationSubmodels(lmModelBase))
               {
                  throw new ArgumentException(StringUtilities.FormatWith("Models {0} has simulation specific child models and cannot be copied", (object)lmModelBase.Name));
               }
               if (Library.ModelHasSimulationSubports(lmModelBase))
               {
                  throw new ArgumentException(StringUtilities.FormatWith("Models {0} has simulation specific child ports and cannot be copied", (object)lmModelBase.Name));
               }
            }
         }
      }

      private static string GetModelNameWithoutPrefix(string modelType)
      {
         if (!string.IsNullOrEmpty(modelType))
         {
            // Keeps the text after the last dot: "Lib.Sub.Pump" has its last dot at index 7,
            // giving "Pump"; with no dot LastIndexOf gives -1, so the whole string is kept.
            return modelType.Substring(modelType.LastIndexOf('.') + 1);
         }
         return string.Empty;
      }

      public override void VisitFlowsheet(Flowsheet flowsheet)
      {
         // Compilation is skipped when UnitOfWorkValidator classes the work as a graphical update.
         if (!UnitOfWorkValidator.IsGraphicalUpdate(this.work))
         {
            ModelCompileMethods.CompileFlowsheet(flowsheet);
         }
      }

      /// <summary>
      /// Applies removed items, then new, then dirty, skipping any list that is null.
      /// </summary>
      public override void VisitGraphicalContainer(GraphicalContainer graphicalContainer)
      {
         if (work != null && work.RemovedItems != null)
         {
            graphicalContainer.UpdateRemovedItems(work);
         }
         if (work != null && work.NewItems != null)
         {
            graphicalContainer.UpdateNewItems(work);
         }
         if (work != null && work.DirtyItems != null)
         {
            graphicalContainer.UpdateDirtyItems(work);
         }
      }

      public override void VisitModel(ModelBase model)
      {
         // The model is updated first so the equation and connection checks that follow see the
         // applied changes.
         ModelUpdateMethods.UpdateFromUnitOfWork(model, this.work);
         ModelEquationMethods.CheckEquationsFromUnitOfWork(model, this.work);
         ModelConnectionMethods.CheckConnectionsFromUnitOfWork(model, this.work);
      }

      /// <summary>
      /// Same removed, new, dirty order as graphical containers, each step only when its list is
      /// present.
      /// </summary>
      public override void VisitSimulation(ISimulation simulation)
      {
         if (work.RemovedItems != null)
         {
            simulation.UpdateFromUnitOfWorkRemovedItems(work);
         }
         if (work.NewItems != null)
         {
            simulation.UpdateFromUnitOfWorkNewItems(work);
         }
         if (work.DirtyItems != null)
         {
            simulation.UpdateFromUnitOfWorkDirtyItems(work);
         }
      }

      /// <summary>
      /// Trends take no changes from the work in this visitor.
      /// </summary>
      public override void VisitTrend(Trend trend) { }

      /// <summary>
      /// Profiles apply new items before removed ones, then dirty items, which differs from the
      /// simulation order.
      /// </summary>
      public override void VisitProfile(Profile profile)
      {
         if (work.NewItems != null)
         {
            profile.UpdateFromUnitOfWorkNewItems(work);
         }
         if (work.RemovedItems != null)
         {
            profile.UpdateFromUnitOfWorkRemovedItems(work);
         }
         if (work.DirtyItems != null)
         {
            profile.UpdateFromUnitOfWorkDirtyItems(work);
         }
      }

      public override void VisitProfileItem(ProfileItem profileItem)
      {
         if (work.NewItems != null)
         {
            profileItem.UpdateFromUnitOfWorkNewItems(work);
         }
         if (work.RemovedItems != null)
         {
            profileItem.UpdateFromUnitOfWorkRemovedItems(work);
         }
         if (work.DirtyItems != null)
         {
            profileItem.UpdateFromUnitOfWorkDirtyItems(work);
         }
      }

      /// <summary>
      /// Private, so instances come only from Update, each bound to one work message.
      /// </summary>
      private UpdateFromUnitOfWorkVisitor(UnitOfWorkMsg work)
      {
         this.work = work;
      }

      private readonly UnitOfWorkMsg work;
   }
}
