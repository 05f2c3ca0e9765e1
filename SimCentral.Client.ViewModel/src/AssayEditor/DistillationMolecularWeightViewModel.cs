/*
 * Wraps one distillation molecular weight row for the assay editor. It hands the row and the
 * client data model to the shared distillation base, and also keeps the row under its specific
 * type.
 */
namespace SimCentral.Client.ViewModel.AssayEditor
{
    using SimCentral.Client.DataServices.Interfaces;

    /// <summary>A row of an assay's distillation molecular weight table.</summary>
    public class DistillationMolecularWeightViewModel : DistillationViewModel
    {
        public DistillationMolecularWeightViewModel(IDistillationMolecularWeight distillationMolecularWeight, IClientDataModel clientDataModel)
            : base(distillationMolecularWeight, clientDataModel)
        {
            // Holds the same object given to the base, typed as IDistillationMolecularWeight.
            this.DistillationMolecularWeight = distillationMolecularWeight;
        }

        public IDistillationMolecularWeight DistillationMolecularWeight { get; }
    }
}
