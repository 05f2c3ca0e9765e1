/*
 * Type provider exposing a settable cut set type, used by both assays and blends.
 */
using System.Xml.Serialization;
using SimCentral.Server.LibraryManagement.Interfaces;

namespace SimCentral.Server.LibraryManagement.Interfaces
{
    public interface ICutSetTypeProvider : ITypeProvider
    {
        ICutSetType CutSetType { get; set; }
    }
}
