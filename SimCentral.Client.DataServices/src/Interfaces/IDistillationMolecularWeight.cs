/*
 * A distillation point that adds an optional molecular weight value.
 */
namespace SimCentral.Client.DataServices.Interfaces
{
    public interface IDistillationMolecularWeight : IDistillation
    {
        double? MolecularWeight { get; }
    }
}
