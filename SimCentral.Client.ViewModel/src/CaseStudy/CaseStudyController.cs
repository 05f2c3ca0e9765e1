using System.ComponentModel;
using Ixvoto.Utilities;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.ViewModel.Grid;
using Syncfusion.Windows.Controls.Grid;

namespace SimCentral.Client.ViewModel.CaseStudy
{
    /// <summary>
    /// Fills the case study editor's results table from the edited case study's
    /// CaseStudyAggregateData, following the editor's case study and each new set of results.
    /// </summary>
    public class CaseStudyController : GridController
    {
        private readonly CaseStudyEditorViewModel editor;
        private ICaseStudy caseStudy;

        public CaseStudyController(CaseStudyEditorViewModel editor, GridControl gridView)
            : base(gridView)
        {
            this.editor = editor;
            this.editor.PropertyChanged += this.EditorPropertyChanged;
            this.SetCaseStudy(editor.Entity);
        }

        public override TableAggregateData TableAggregateData => this.caseStudy?.CaseStudyAggregateData;

        private void EditorPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The editor raises Entity when it edits another case study (and when its results change), or
            // all its properties (empty name) when it lets one go.
            if ((string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == nameof(CaseStudyEditorViewModel.Entity)) && this.editor.Entity != this.caseStudy)
            {
                this.SetCaseStudy(this.editor.Entity);
            }
        }

        private void SetCaseStudy(ICaseStudy value)
        {
            if (this.caseStudy != null)
            {
                this.caseStudy.PropertyChanged -= this.CaseStudyPropertyChanged;
            }

            this.caseStudy = value;
            if (this.caseStudy != null)
            {
                this.caseStudy.PropertyChanged += this.CaseStudyPropertyChanged;
            }

            this.RefreshTableData();
        }

        private void CaseStudyPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ICaseStudy.CaseStudyAggregateData))
            {
                this.RefreshTableData();
            }
        }

        public override void Dispose()
        {
            base.Dispose();
            this.editor.PropertyChanged -= this.EditorPropertyChanged;
            if (this.caseStudy != null)
            {
                this.caseStudy.PropertyChanged -= this.CaseStudyPropertyChanged;
                this.caseStudy = null;
            }
        }
    }
}
