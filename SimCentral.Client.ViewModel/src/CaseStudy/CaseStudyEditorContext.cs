/*
 * Keeps two case-study choices of a simulation, the one being edited and the one selected to run,
 * pointing at studies still in the simulation's collection. The constructor takes the first study
 * as active and subscribes to the collection. Each change event then replaces a choice that was
 * removed or dropped by a reset with the first remaining study.
 */
namespace SimCentral.Client.ViewModel.CaseStudy
{
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Linq;
    using Ixvoto.Utilities.NotificationObjects;
    using Ixvoto.Utilities.Utilities;
    using SimCentral.Client.DataServices.DataModel;
    using SimCentral.Client.DataServices.Interfaces;

    /// <summary>
    /// A simulation's case-study state: the study being edited (the first one at first) and the one
    /// selected for running. When either is deleted the first remaining study takes its place; a
    /// study that is running keeps the selection for running until it stops.
    /// </summary>
    public class CaseStudyEditorContext : NotificationObject, ICaseStudyEditorContext
    {
        private ICaseStudy activeCaseStudy;
        private ICaseStudy selectedCaseStudyForRunning;

        public CaseStudyEditorContext(ISimulationCaseStudies context)
        {
            // Only the edited study is set here; the running choice stays null until a study is
            // added or one is passed to UpdateSelectedCaseStudyForRunning.
            this.ActiveCaseStudy = context.CaseStudies.FirstOrDefault();
            context.CaseStudies.CollectionChanged += this.CaseStudiesChanged;
        }

        public ICaseStudy ActiveCaseStudy
        {
            get => this.activeCaseStudy;
            set => this.SetProperty(ref this.activeCaseStudy, value);
        }

        public ICaseStudy SelectedCaseStudyForRunning
        {
            get => this.selectedCaseStudyForRunning;
            set => this.SetProperty(ref this.selectedCaseStudyForRunning, value);
        }

        public void UpdateSelectedCaseStudyForRunning(ICaseStudy caseStudy)
        {
            caseStudy.ThrowIfNullArgument(nameof(caseStudy));
            var existing = this.SelectedCaseStudyForRunning;
            // Example: with A selected and its RunState Run or Update, passing B keeps A. Once A
            // is in any other state, B replaces it. Passing A itself changes nothing.
            if (existing != caseStudy &&
                (existing == null || (existing.RunState != CaseStudyRunState.Run && existing.RunState != CaseStudyRunState.Update)))
            {
                this.SelectedCaseStudyForRunning = caseStudy;
            }
        }

        private void CaseStudiesChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // The sender is cast to IList<ICaseStudy>, so the subscribed collection must implement
            // it.
            var caseStudies = (IList<ICaseStudy>)sender;
            if (IsGone(e, caseStudies, this.activeCaseStudy))
            {
                this.ActiveCaseStudy = caseStudies.FirstOrDefault();
            }

            // An Add while nothing is selected for running selects the first study in the list,
            // which need not be the one just added.
            if (IsGone(e, caseStudies, this.selectedCaseStudyForRunning) ||
                (e.Action == NotifyCollectionChangedAction.Add && this.selectedCaseStudyForRunning == null))
            {
                this.SelectedCaseStudyForRunning = caseStudies.FirstOrDefault();
            }
        }

        private static bool IsGone(NotifyCollectionChangedEventArgs e, IList<ICaseStudy> caseStudies, ICaseStudy caseStudy)
        {
            // Replace and Move never count as gone. After a Reset, a null choice counts as gone
            // when the list holds no null, so it gets filled with the first study.
            return (e.Action == NotifyCollectionChangedAction.Remove && e.OldItems.Contains(caseStudy)) ||
                   (e.Action == NotifyCollectionChangedAction.Reset && !caseStudies.Contains(caseStudy));
        }
    }
}
