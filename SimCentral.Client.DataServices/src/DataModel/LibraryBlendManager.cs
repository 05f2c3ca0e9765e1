/*
 * Routes unit-of-work messages for blends, which sit under fluid types rather than directly in the
 * library, by searching every fluid type's Blends for the message's ObjectId.
 */
using System.Linq;
using Ixvoto.Utilities.Logging;
using NextGenServices.Proxy.ISimSessionService;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.DataModel.Abstract;
using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.DataServices.DataModel
{
    public class LibraryBlendManager : LibrarySubTypeManager
    {
        public override void ProcessUnitOfWork(ILibrary library, Messages.UnitOfWorkMsg work)
        {
            GetBlendItem(library, work.ObjectId)?.ProcessUnitOfWork(work);
        }

        private static IBlend GetBlendItem(ILibrary library, long objectId)
        {
            // Returns the first blend with that id across all fluid types, or null, in which case
            // the message is ignored.
            return library.FluidTypes.SelectMany(a => a.Blends).FirstOrDefault(a => a.ObjectId == objectId);
        }
        #region Process Unit Of Work Segments

        /// <inheritdoc />
        public override void ProcessDirtyItems(ILibrary library, Messages.ItemMsg item)
        {
            //Not a top-level object only method exists to satisfy sub type manager
        }

        #endregion // Process Unit Of Work Segments
    }
}
