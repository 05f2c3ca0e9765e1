using SimCentral.Server.LibraryManagement.Engineering.Assays;
using SimCentral.Server.LibraryManagement.Engineering.Curves;
using SimCentral.Server.LibraryManagement.Engineering.CutSets;
using SimCentral.Server.LibraryManagement.Engineering.Fluids;
using SimCentral.Server.LibraryManagement.Engineering.Models;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;

namespace SimCentral.Server.LibraryManagement.Engineering.Visitors
{
    /// <summary>
    /// Visitor class that will visit all ISimObjects during a unit of work call
    /// </summary>
    public class UpdateFromUnitOfWorkVisitor : LmSimObjectVisitor
    {
        #region Fields (1)
            /// <summary>
            /// The unit of work applied to whichever item this visitor reaches;
            /// VisitGraphicalContainer tolerates it being null, while VisitLibrary and VisitModel
            /// read it without a check.
            /// </summary>
            private readonly NextGenServices.Contract.ISimSessionService.Messages.UnitOfWorkMsg work;
        #endregion Fields

        #region Constructors (1)
        /// <summary>
        /// Visitor class used to take new values from Unit of Work and update the engineering item pointed at by the Ulid
        /// </summary>
        /// <param name="work"></param>
        private UpdateFromUnitOfWorkVisitor(NextGenServices.Contract.ISimSessionService.Messages.UnitOfWorkMsg work)
        {
            this.work = work;
        }

        #endregion Constructors

        #region Methods (9)

        // Public Methods (9) 

        /// <summary>
        /// Update
        /// </summary>
        /// <param name="simObject"></param>
        /// <param name="work"></param>
        public static void Update(ISimObject simObject, NextGenServices.Contract.ISimSessionService.Messages.UnitOfWorkMsg work)
        {
            // A new visitor per call, so the unit of work is never shared between updates.
            var visitor = new UpdateFromUnitOfWorkVisitor(work);
            // Accept dispatches to the Visit method matching the concrete item type; types with no
            // override here fall back to the base visitor.
            simObject.Accept(visitor);
        }

        /// <summary>
        /// Child class of LmSimObjectVisitor.  This method visits a fluid type object and will call UpdateFromUnitOfWork
        /// </summary>
        /// <param name="fluidType">The object to visit - this is an IFluidType</param>
        public override void VisitFluidType(IFluidType fluidType)
        {
            FluidUpdateMethods.UpdateFromUnitOfWork(fluidType, this.work);
        }

        /// <summary>
        /// Child class of LmSimObjectVisitor.  This method visits a curve type object and will call UpdateFromUnitOfWork
        /// </summary>
        /// <param name="curveType">The object to visit - this is an CurveType</param>
        public override void VisitCurveType(ICurveType curveType)
        {
            CurveTypeUpdateMethods.UpdateFromUnitOfWork(curveType, this.work);
        }

        /// <summary>
        /// Child class of LmSimObjectVisitor.  This method visits a cut set type object and will call UpdateFromUnitOfWork
        /// </summary>
        /// <param name="cutSetType">The object to visit - this is a CutSetType</param>
        public override void VisitCutSetType(ICutSetType cutSetType)
        {
            CutSetTypeUpdateMethods.UpdateFromUnitOfWork(cutSetType, this.work);
        }

        /// <summary>
        /// Child class of LmSimObjectVisitor.  This method visits a assay type object and will call UpdateFromUnitOfWork
        /// </summary>
        /// <param name="assayType">The object to visit - this is a AssayType object </param>
        public override void VisitAssayType(IAssayType assayType)
        {
            AssayTypeUpdateMethods.UpdateFromUnitOfWork(assayType, this.work);
        }

        /// <summary>
        /// Child class of LmSimObjectVisitor.  This method visits a BlendType object type object and will call UpdateFromUnitOfWork
        /// </summary>
        /// <param name="blendType">The object to visit - this is a BlendType object </param>
        public override void VisitBlendType(SimCentral.Server.LibraryManagement.Interfaces.IBlend blendType)
        {
            BlendUpdateMethods.UpdateFromUnitOfWork(blendType, this.work);
        }

        /// <summary>
        /// Child class of LmSimObjectVisitor.  This method visits a graphical container type object and will update its removed, new and dirty items
        /// </summary>
        /// <param name="graphicalContainer">The object to visit - this is a GraphicalContainerType object </param>
        public override void VisitGraphicalContainer(SimCentral.Server.LibraryManagement.Interfaces.IGraphicalContainer graphicalContainer)
        {
            // if the item has any items removed, then process this call first.
            if (this.work != null && this.work.RemovedItems != null)
            {
                // Removals run before additions and edits, so an item removed and re-added in the
                // same batch is handled as removed first, then new.
                graphicalContainer.UpdateRemovedItems(this.work);
            }
            // if the item has any items added, then process this call next.
            if (this.work != null && this.work.NewItems != null)
            {
                graphicalContainer.UpdateNewItems(this.work);
            }
            // if the item has any items updated, then process this call last.
            if (this.work != null && this.work.DirtyItems != null)
            {
                // Edits run last, after new items exist, so an edit to an item added in the same
                // batch can find it.
                graphicalContainer.UpdateDirtyItems(this.work);
            }
        }

        /// <summary>
        /// Child class of LmSimObjectVisitor.  This method visits a LmLibrary type object and will update its removed, new and dirty items
        /// </summary>
        /// <param name="library">The object to visit - this is a LmLibrary object </param>
        public override void VisitLibrary(ILibrary library)
        {
            // Unlike the container case, this assumes the unit of work is not null; a null one
            // throws here.
            if (this.work.RemovedItems != null)
            {
                library.UpdateFromUnitOfWorkRemovedItems(this.work);
            }

            if (this.work.NewItems != null)
            {
                library.UpdateFromUnitOfWorkNewItems(this.work);
            }

            if (this.work.DirtyItems != null)
            {
                library.UpdateFromUnitOfWorkDirtyItems(this.work);
            }
        }

        /// <summary>
        /// Child class of LmSimObjectVisitor.  This method visits a model object type object and will update it, check its equations and connections and reset equations for its fluid parameters
        /// </summary>
        /// <param name="model">The object to visit - this is a model object </param>
        public override void VisitModel(ILmModelBase model)
        {
            // The model's own values are applied first so that the equation and connection checks
            // below see the updated state.
            ModelUpdateMethods.UpdateFromUnitOfWork(model, this.work);

            ModelEquationMethods.CheckEquationsFromUnitOfWork(model, this.work);
            ModelConnectionMethods.CheckConnectionsFromUnitOfWork(model, this.work);

            // Fluid parameter equations are reset only after equations and connections have been
            // checked against the new values.
            ModelUpdateMethods.ResetEquationsForModelFluidParameters(model, this.work);
        }
            #endregion Methods
    }
}
