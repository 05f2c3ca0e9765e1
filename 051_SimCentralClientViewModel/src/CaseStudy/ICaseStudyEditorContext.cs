namespace SimCentral.Client.ViewModel.CaseStudy
{
    public interface ICaseStudyEditorContext : System.ComponentModel.INotifyPropertyChanged
    {
    }
}
