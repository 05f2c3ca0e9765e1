namespace SimCentral.Client.ViewModel.Interfaces
{
    using System.Windows.Input;

    /// <summary>
    /// A simulation manager node whose name can be edited in place: clicking the selected node
    /// puts it in edit mode.
    /// </summary>
    public interface IEditSimObject
    {
        bool IsItemSelected { get; set; }

        ICommand EditModeCommand { get; }
    }
}
