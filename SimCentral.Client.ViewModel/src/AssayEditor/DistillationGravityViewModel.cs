/*
 * Wraps one distillation gravity entry of an assay, handing it and the client data model to the
 * shared distillation row base.
 */
namespace SimCentral.Client.ViewModel.AssayEditor
{
    using SimCentral.Client.DataServices.Interfaces;

    /// <summary>A row of an assay's distillation gravity table.</summary>
    public class DistillationGravityViewModel : DistillationViewModel
    {
        public DistillationGravityViewModel(IDistillationGravity distillationGravity, IClientDataModel clientDataModel)
            : base(distillationGravity, clientDataModel)
        {
            // Keeps the entry under its specific gravity type, so callers need no cast from the
            // base's view of it.
            this.DistillationGravity = distillationGravity;
        }

        public IDistillationGravity DistillationGravity { get; }
    }
}
