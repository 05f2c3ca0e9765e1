/*
 * Decides whether a template may be moved during reordering. The server license check takes
 * precedence over both the role and the template.
 */
namespace SimCentral.Client.ViewModel
{
    using SimCentral.Client.DataServices.DataAccess;
    using SimCentral.Client.DataServices.Interfaces;
    using System.ComponentModel.Composition;

    public class FluidTypeReorderStrategy : IReorderStrategy
    {
        public bool CanExecuteMove(ISimObject graphicalTemplate, IClientDataModel dataModel)
        {
            bool result = false;

            // Any non-empty string from the license check refuses the move, even for a role that
            // can edit the library.
            if (!string.IsNullOrEmpty(((ILicenseDataAccess)dataModel.ClientDataAccess).ServerHasModelWritingLicense()))
            {
                return false;
            }
            if (dataModel.SelectedRole.CanEditLibrary)
            {
                result = true;
            }
            else if (graphicalTemplate.Sim != null)
            {
                // A role without library edit rights may still move a template that has a Sim.
                result = true;
            }
            return result;
        }
    }
}
