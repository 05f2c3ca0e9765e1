
/*
 * Declares an empty interface, so implementing it adds no members to a type.
 */
namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V3.Common
{
    public interface IArchestrAServiceProxy
    {
    }
}
