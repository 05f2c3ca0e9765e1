/*
 * Builds the view model of an assay type's editor. The assay is passed to the base editor with the
 * data model, kept as the graphical template and exposed as AssayType. Each of its three
 * distillation lists, temperatures, gravities and molecular weights, is wrapped row by row in a
 * view model sharing the same client data model.
 */
namespace SimCentral.Client.ViewModel.AssayEditor
{
    using System.Collections.ObjectModel;
    using System.Linq;
    using Ixvoto.Utilities;
    using SimCentral.Client.DataServices.Interfaces;
    using SimCentral.Client.ViewModel.CutSetEditor;

    /// <summary>
    /// The editor of an assay type: its distillation temperature, gravity and molecular weight rows
    /// (the preview section draws the assay from <see cref="AssayType"/>).
    /// </summary>
    public class AssayEditorViewModel : EditorViewModelExtension
    {
        public AssayEditorViewModel(IAssayType assayType, ILibraryComponentBankRepository componentBank, IClientDataModel clientDataModel)
            : base(assayType, clientDataModel)
        {
            // The base constructor has already received the assay; this check stops a null assay
            // before the lists below are read from it.
            AssertUtilities.IsNotNull(assayType);

            this.AssayType = assayType;
            this.ComponentBank = componentBank;
            // The assay type itself serves as the editor's graphical template.
            this.GraphicalTemplate = assayType;
            // Each collection is filled once here in the assay's order; nothing in this class adds
            // or removes rows afterwards.
            this.DistillationTemperatures = new ObservableCollection<DistillationTemperatureViewModel>(assayType.DistillationTemperatures.Select(d => new DistillationTemperatureViewModel(d, clientDataModel)));
            this.DistillationGravities = new ObservableCollection<DistillationGravityViewModel>(assayType.DistillationGravities.Select(d => new DistillationGravityViewModel(d, clientDataModel)));
            this.DistillationMolecularWeights = new ObservableCollection<DistillationMolecularWeightViewModel>(assayType.DistillationMolecularWeights.Select(d => new DistillationMolecularWeightViewModel(d, clientDataModel)));
        }

        public IAssayType AssayType { get; }

        /// <summary>The component bank the assay's components come from.</summary>
        public ILibraryComponentBankRepository ComponentBank { get; }

        public ObservableCollection<DistillationTemperatureViewModel> DistillationTemperatures { get; }

        public ObservableCollection<DistillationGravityViewModel> DistillationGravities { get; }

        public ObservableCollection<DistillationMolecularWeightViewModel> DistillationMolecularWeights { get; }
    }
}
