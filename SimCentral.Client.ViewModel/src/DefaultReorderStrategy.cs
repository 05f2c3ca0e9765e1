/*
 * Decides whether a template may be moved during reordering. Only the selected role matters here:
 * the move is allowed when that role can edit the library.
 */
namespace SimCentral.Client.ViewModel
{
    using SimCentral.Client.DataServices.Interfaces;
    using System.ComponentModel.Composition;

    public class DefaultReorderStrategy : IReorderStrategy
    {
        public bool CanExecuteMove(ISimObject graphicalTemplate, IClientDataModel dataModel)
        {
            bool result = false;

            if (dataModel.SelectedRole.CanEditLibrary)
            {
                result = true;
            }
           
            return result;
        }
    }
}
