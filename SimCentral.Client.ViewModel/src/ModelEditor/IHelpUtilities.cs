/*
 * Contract for showing the help of a given simulation object.
 */
namespace SimCentral.Client.ViewModel.ModelEditor
{
    using SimCentral.Client.DataServices.Interfaces;

    public interface IHelpUtilities
    {
        void DisplayHelp(ISimObject simObject);
    }
}
