namespace Ixvoto.Utilities.ViewModel
{
    using System;
    using System.Collections.Generic;
    using SimCentral.Client.DataServices.Interfaces;

    /// <summary>
    /// The client's part of the view-model base: every view model can stand in a list the reorder
    /// service moves (its sequence number and the object whose sequence the server keeps), and
    /// renames simulation objects on the server, keeping each old name under the rename's request
    /// id until the server answers, so a refused rename can be put back.
    /// </summary>
    public abstract partial class IxvotoViewModelBase : IReorderServiceCollectionItem
    {
        public virtual int SequenceId { get; set; }

        public virtual ISequencible SequenceIdObject { get; set; }

        /// <summary>The old names of the objects being renamed, by the rename's request id.</summary>
        protected Dictionary<string, string> RenamedSimObjects { get; } = new Dictionary<string, string>();

        /// <summary>
        /// Asks the server to rename the object (renameType is the server's key for the change, by
        /// default "Rename"); an error the server sends back comes with the same request id.
        /// </summary>
        public void SimObjectRename(string newName, ISimObject simObject, string renameType = "Rename")
        {
            if (simObject == null)
            {
                return;
            }

            string requestId = Guid.NewGuid().ToString();
            this.RenamedSimObjects[requestId] = simObject.Name;
            simObject.UpdateValueOnServer(renameType, newName, requestId);
        }
    }
}
