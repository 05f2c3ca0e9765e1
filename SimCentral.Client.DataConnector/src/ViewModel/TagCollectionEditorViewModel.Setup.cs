namespace SimCentral.Client.DataConnector.ViewModel
{
    /// <summary>
    /// The editor's hold on its tag collection: set up when the collection becomes the editor's
    /// entity, cleaned before it is replaced.
    /// </summary>
    public partial class TagCollectionEditorViewModel
    {
        /// <summary>
        /// Listens to the collection and its mappings, builds the rows of the mappings it already
        /// has and asks the server for the historian systems it can use.
        /// </summary>
        private void SetupTagCollection()
        {
            if (this.Entity == null)
            {
                return;
            }

            this.Entity.PropertyChanged += this.OnEntityPropertyChanged;
            this.Entity.TagMappings.CollectionChanged += this.TagMappingsCollectionChanged;
            this.SetupTagMappingViewModels();
            this.GetProvidersTask = this.Entity.GetSystems(this.dispatcherInvoke);
        }

        /// <summary>
        /// Stops listening to the collection and drops the rows of its mappings.
        /// </summary>
        private void CleanTagCollection()
        {
            if (this.Entity != null)
            {
                this.Entity.PropertyChanged -= this.OnEntityPropertyChanged;
                this.Entity.TagMappings.CollectionChanged -= this.TagMappingsCollectionChanged;
            }

            this.CleanUpTagMappingViewModels();
        }
    }
}
