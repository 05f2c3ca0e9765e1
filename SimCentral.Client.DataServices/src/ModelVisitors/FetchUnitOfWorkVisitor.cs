using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.DataServices.ModelVisitors
{
    /// <summary>
    /// Fetches the unit of work for each visited object through the client data access.
    /// </summary>
    public class FetchUnitOfWorkVisitor : IModelChildVisitor
    {
        public void Visit(ISimObject simObject)
        {
            ServerFactory.ClientDataAccess.FetchUnitOfWork(simObject);
        }
    }
}
