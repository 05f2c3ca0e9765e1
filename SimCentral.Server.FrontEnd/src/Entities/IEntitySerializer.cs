/*
 * Produces JSON, returned as object, for a non-null ISimObject of RelatedType.
 */
using JetBrains.Annotations;
using SimCentral.Server.Shared;

namespace SimCentral.Server.FrontEnd.Entities
{
    public interface IEntitySerializer
    {
        SimObject.ItemTypes RelatedType { get; }
        object GetJson([NotNull]ISimObject simObject);
    }
}
