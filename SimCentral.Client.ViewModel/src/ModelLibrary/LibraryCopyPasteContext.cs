/*
 * Holds the one object chosen by the library Copy command; because the class is a shared MEF part,
 * the copy side and the paste side both see the same source. The setter moves the CleanupCalled
 * subscription from the old source to the new one. When the current source raises cleanup, the
 * context unsubscribes and clears itself, so an object that has been cleaned up is no longer
 * offered for paste.
 */
using SimCentral.Client.DataServices.Exceptions;
using SimCentral.Client.DataServices.Interfaces;
using System;
using System.ComponentModel.Composition;

namespace SimCentral.Client.ViewModel.ModelLibrary
{
    [Export(typeof(ILibraryCopyPasteContext))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class LibraryCopyPasteContext : ILibraryCopyPasteContext 
    {
        private ISimObject copyPasteSource;
        public ISimObject CopyPasteSource { 
            get
            {
                return copyPasteSource;
            }
            set
            {
                // Assigning the current value again does nothing, so the handler is never
                // subscribed twice to the same object.
                if (copyPasteSource != value)
                {
                    if (copyPasteSource != null)
                    { 
                        copyPasteSource.CleanupCalled -= SourceCleanup;
                    }
                    this.copyPasteSource = value;
                    if (copyPasteSource != null)
                    {
                        copyPasteSource.CleanupCalled += SourceCleanup;
                    }
                }
            } 
        }

        /// <summary>
        /// Unsubscribe and set to null after its determined that the simobject has been removed from the library
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SourceCleanup(object sender, EventArgs e)
        {
            // Clears the context on cleanup, so later reads of CopyPasteSource return null.
            copyPasteSource.CleanupCalled -= SourceCleanup;
            copyPasteSource = null; 
        }
    }
}
