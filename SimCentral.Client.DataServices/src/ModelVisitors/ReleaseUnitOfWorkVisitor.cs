using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.DataServices.ModelVisitors
{
    /// <summary>
    /// Releases the unit of work of each visited object in two passes: first by primary key info,
    /// then by the object.
    /// </summary>
    public class ReleaseUnitOfWorkVisitor : IModelChildVisitor
    {
        public void Visit(ISimObject simObject)
        {
            // We need to release the dictionary entry that stores the primary key mapped to the unit of work
            ServerFactory.ClientDataAccess.ReleaseUnitOfWork(simObject.PrimaryKeyInfo);

            // Additionally, the day this is called, the object is either known by name AND primary key,
            // OR all that is known is the primary key, because it is a new model.  In either case, using the primary key
            // to release the unit of work is guaranteed to release the unit of work.
            // examining the dictionary, we are sure that for the object for which a Rename occurred, the original primary
            // key mapped to the unit of work is still there.  So as long as we release earlier using the PrimaryKeyInfo (which contains the original primary key),
            // this one will always succeed.
            ServerFactory.ClientDataAccess.ReleaseUnitOfWork(simObject);
        }
    }
}
