/*
 * Lists a model's port declarations in the editor and keeps each one's connection port in the icon
 * editor in step with it. View models are not built in the constructor; they are built once the
 * icon editor raises IconLoaded, and later additions, removals and resets in the source are passed
 * on to the icon editor. The section error flag is true while any declaration has Error set, and
 * it is recomputed after source changes and IsError changes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

using Ixvoto.Utilities;
using Ixvoto.Utilities.Utilities;

using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.ViewModel.Base;
using SimCentral.Client.ViewModel.Interfaces;

namespace SimCentral.Client.ViewModel.ModelEditor
{
    public class PortSectionViewModel : SectionViewModel<IPortDeclaration, ModelEditorModelViewModel>
    {
        #region Fields

        private readonly IEditorIcons iconsEditor;

        #endregion

        #region Constructors

        public PortSectionViewModel(
            IClientDataModel clientDataModel, ObservableCollection<IPortDeclaration> source, IEditorIcons iconsEditor)
            : base("Ports", clientDataModel, source)
        {
            iconsEditor.ThrowIfNullArgument(nameof(iconsEditor), string.Empty);
            this.iconsEditor = iconsEditor;

            //We need to wait until the icons node is loaded before to load ports because there are graphical objects that need to be updated for the ports
            this.iconsEditor.IconLoaded += this.IconNodeLoaded;

            RecalculateError();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Handles changes itself instead of calling the base; Replace and Move cause no change
        /// apart from the error recompute.
        /// </summary>
        protected override void SourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    ViewModelCollection.AddRange(GetNewItems(e.NewItems));
                    break;

                case NotifyCollectionChangedAction.Remove:
                    //The oldItem will always have one item. We don't need to do a foreach.
                    RemovePortDeclaration(e.OldItems[0]);

                    break;
                case NotifyCollectionChangedAction.Reset:
                    // Ports in the icon editor are cleared along with the view models, so the two
                    // stay in step.
                    this.iconsEditor.ClearPorts();
                    ViewModelCollection.Clear();

                    break;
                case NotifyCollectionChangedAction.Replace:
                case NotifyCollectionChangedAction.Move:
                default:
                    break;
            }

            RecalculateError();
        }

        protected override void IndividualModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsError")
            {
                this.RecalculateError();
            }
        }

        protected override ModelEditorModelViewModel CreateViewModel(IPortDeclaration source)
        {
            // The view model wraps the declaration that AddConnectionPort returns, not the source
            // item; a result that is not an IPortDeclaration becomes null and fails the assertion.
            IPortDeclaration portDeclaration =
                this.iconsEditor.AddConnectionPort(source) as IPortDeclaration;

            AssertUtilities.IsNotNull(portDeclaration);

            ModelEditorModelViewModel vm =
                new ModelEditorModelViewModel(portDeclaration, ServerFactory.ClientDataModel, this.iconsEditor);
            // This subscription is what lets an IsError change from a port recompute the section
            // flag.
            vm.PropertyChanged += this.IndividualModelPropertyChanged;

            this.iconsEditor.UpdatePortScaleFactor(vm);

            return vm;
        }

        private void AddPortDeclarationToPortsCollection(IPortDeclaration port)
        {
            ViewModelCollection.Add(this.CreateViewModel(port));
        }

        private void RecalculateError()
        {
            // Reads Error on the source declarations; an empty source clears the flag.
            SectionHasError = Source.Any(v => v.Error);
        }

        private void IconNodeLoaded(object sender, EventArgs e)
        {
            this.AddPortDeclarationsAndIconsToModelTemplate();
        }

        /// <summary>
        /// Adds the port declarations and icons of the ports and to the ModelTemplate.
        /// </summary>
        private void AddPortDeclarationsAndIconsToModelTemplate()
        {
            foreach (IPortDeclaration portDeclaration in this.Source)
            {
                // Skips declarations that already have a view model, so a repeated IconLoaded does
                // not add duplicates.
                if (ViewModelCollection.FirstOrDefault(
                    viewModel => Equals(portDeclaration, viewModel.RelatedSimObject)) == null)
                {
                    this.AddPortDeclarationToPortsCollection(portDeclaration);
                }
            }

            this.RecalculateError();
            // Icon data is pushed for the whole collection after the missing ports are added.
            this.iconsEditor.AddIconsData(this.ViewModelCollection);
        }

        /// <summary>
        /// Removes the port declaration.
        /// </summary>
        /// <param name="removedItem">The removed item.</param>
        private void RemovePortDeclaration(object removedItem)
        {
            this.iconsEditor.RemoveConnectionPort(removedItem);
        }

        public override void CleanUp()
        {
            if (this.iconsEditor != null)
            {
                // The IconLoaded handler is detached before base cleanup so a later load cannot
                // rebuild ports on a cleaned-up section.
                this.iconsEditor.IconLoaded -= this.IconNodeLoaded;
            }

            base.CleanUp();
        }

        #endregion
    }
}
