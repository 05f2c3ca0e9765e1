/*
 * Declares one callback, Visit, that an implementer runs on each ISimObject it is given.
 */
using SimCentral.Client.DataServices.ModelVisitors;
namespace SimCentral.Client.DataServices.Interfaces
{
    public interface IModelChildVisitor
    {

        void Visit(ISimObject simObject);
    }
}
