/*
 * Graphical flowsheet object with text properties and a data extension; its Thumbnail is tagged
 * with the MarshalKey attribute.
 */
using JetBrains.Annotations;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.DataMarshaling;
using Ixvoto.Utilities.DependencyContainer;

namespace SimCentral.Client.DataServices.Interfaces
{
    public interface IGraphicalFlowsheet : IGraphicalObject, ITextProperties, IDataExtension
    {
        [MarshalKey]
        string Thumbnail { get; }
    }
}
