/*
 * For each visited object, asks that object to update its own primary key; no unit of work is
 * fetched or released here.
 */
using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.DataServices.ModelVisitors
{
    public class RenameReleaseUnitOfWorkVisitor : IModelChildVisitor
    {
        public void Visit(ISimObject simObject)
        {
            simObject.UpdatePrimaryKey();
        }
    }
}
