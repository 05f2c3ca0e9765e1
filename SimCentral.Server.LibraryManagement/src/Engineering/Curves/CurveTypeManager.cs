using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.LibraryManagement.Engineering.Curves;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.LibraryManagement.Managers;
using SimCentral.Server.Shared;
using static SimCentral.Server.LibraryManagement.Interfaces.SimulationReferenceSupport;

namespace SimCentral.Server.LibraryManagement.Engineering
{
    /// <summary>
    /// The library's manager of curve types: makes and copies them, and has the models whose
    /// parameters name a curve type checked again when it changes or goes.
    /// </summary>
    public class CurveTypeManager : ILibraryTypeManager
    {
        public string UserFriendlyName => "Curve";

        public string DefaultName => "Curve";

        public ISimObject Create(ILibrary library, string newName)
        {
            return new CurveType(library, newName);
        }

        public ISimObject Duplicate(ILibrary library, ISimObject source)
        {
            return new CurveType(library, source.Name, (ICurveType)source);
        }

        public void RemoveItem(ItemMsg itemMsg, ILibrary library, ISimObject item)
        {
            ValidateModelsForCurveType(item.PrimaryKey);
            item.ClearReference();
        }

        public void UpdateItem(UnitOfWorkMsg work, ItemMsg itemMsg, ILibrary library, ISimObject item)
        {
            ValidateModelsForCurveType(item.PrimaryKey);
        }

        public void UpdateReference(ILibrary library, ISimObject child, PropagationReason reason)
        {
            ((ICurveType)child).UpdateReference(reason, PropagationTarget.ForwardOnly, library.ObjectId);
        }

        public void ValidateModel(ItemMsg itemMsg, ISimObject libraryItem, bool isCopyNotInstantiate)
        {
            ValidateModelsForCurveType(libraryItem.PrimaryKey);
        }

        /// <summary>
        /// The models of every open library whose curve parameters name the curve type are
        /// checked again, and the client is told of them.
        /// </summary>
        private static void ValidateModelsForCurveType(PrimaryKey curvePrimaryKey)
        {
            var work = new WorkInProgress();
            foreach (var libraryFile in LibManager.LibFiles.Values)
            {
                libraryFile.ValidateModelsForCurveType(curvePrimaryKey, work);
            }

            SimObject.SessionService?.SendUpdate(work);
        }
    }
}
