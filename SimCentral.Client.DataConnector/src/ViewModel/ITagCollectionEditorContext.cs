namespace SimCentral.Client.DataConnector.ViewModel {
    /// <summary>
    /// Context shared with the tag collection editor.
    /// </summary>
    public interface ITagCollectionEditorContext : System.ComponentModel.INotifyPropertyChanged {
        /// <summary>
        /// Gets or sets the ActiveTagCollection
        /// </summary>
        SimCentral.Client.DataServices.Interfaces.ITagCollection ActiveTagCollection { get; set; }
    }
}
