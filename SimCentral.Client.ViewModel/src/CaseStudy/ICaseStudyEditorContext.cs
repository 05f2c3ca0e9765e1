namespace SimCentral.Client.ViewModel.CaseStudy
{
    using System.ComponentModel;
    using SimCentral.Client.DataServices.Interfaces;

    /// <summary>
    /// The case-study state a simulation keeps for its views: the study being edited and the one
    /// the run and stop command acts on.
    /// </summary>
    public interface ICaseStudyEditorContext : INotifyPropertyChanged
    {
        ICaseStudy ActiveCaseStudy { get; set; }

        ICaseStudy SelectedCaseStudyForRunning { get; set; }

        void UpdateSelectedCaseStudyForRunning(ICaseStudy caseStudy);
    }
}
