/*
 * Shared base of assay, blend and blend-assay objects that sets their type string.
 */
using SimCentral.Server.Shared;

namespace SimCentral.Server.LibraryManagement.Interfaces
{
    public interface IBaseBlendAssay : ISimObject
    {
        void SetSimObjectTypeString(string simObjectTypeStr);
    }
}
