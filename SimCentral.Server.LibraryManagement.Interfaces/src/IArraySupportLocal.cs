/*
 * Checks a dimension object against an owner model and returns the dimension choices as a string.
 */
using SimCentral.Server.Shared;

namespace SimCentral.Server.LibraryManagement.Interfaces
{
    public interface IArraySupportLocal
    {
        string ValidateAndGetDimensionChoices(ILmModelBaseTransitional ownert, ISimObject dimObject);
    }
}
