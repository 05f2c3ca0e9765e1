/*
 * Reports a fixed description for an external equation set and, when asked, flags its owning model
 * that a child's error status changed; a null owner makes flagging a no-op and the owner name
 * null.
 */
namespace SimCentral.Server.LibraryManagement.Engineering.ExternalEquations
{
    using Ixvoto.Utilities.Errors;
    using SimCentral.Server.LibraryManagement.Engineering.Models;

    /// <summary>
    /// Tells the model that holds an external equation set when the set's errors change.
    /// </summary>
    public class ExternalEquationNotifier : IAnalyzeStatus
    {
        private readonly string name;

        private readonly LmModelBase ownerModel;

        public ExternalEquationNotifier(string name, LmModelBase ownerModel)
        {
            this.name = name;
            this.ownerModel = ownerModel;
        }

        public string GetObjectDescription() => name;

        public void SetErrorStatusOnOwner()
        {
            if (ownerModel != null)
            {
                // Only sets the flag; nothing here clears it, so the owner is responsible for
                // resetting it.
                ownerModel.IsChildErrorStatusChanged = true;
            }
        }

        public string GetOwnerName() => ownerModel?.Name;
    }
}
