/*
 * Wraps one distillation temperature row for the assay editor. It passes the row to the shared
 * distillation base and keeps it under its specific type.
 */
namespace SimCentral.Client.ViewModel.AssayEditor
{
    using SimCentral.Client.DataServices.Interfaces;

    /// <summary>A row of an assay's distillation temperature table.</summary>
    public class DistillationTemperatureViewModel : DistillationViewModel
    {
        public DistillationTemperatureViewModel(IDistillationTemperature distillationTemperature, IClientDataModel clientDataModel)
            : base(distillationTemperature, clientDataModel)
        {
            // Holds the same object given to the base, typed as IDistillationTemperature.
            this.DistillationTemperature = distillationTemperature;
        }

        public IDistillationTemperature DistillationTemperature { get; }
    }
}
