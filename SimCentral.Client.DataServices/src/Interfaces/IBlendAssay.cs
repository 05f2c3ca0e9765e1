/*
 * A blend assay with its assay type name and its blend ratio.
 */
namespace SimCentral.Client.DataServices.Interfaces
{
    public interface IBlendAssay : IGraphicalContainer, IBlendBaseItem
    {

        string AssayTypeStr { get; }

        double BlendRatio { get; }
    }
}
