namespace SimCentral.Client.ViewModel.Factory
{
    using System.IO;

    /// <summary>
    /// Provides a mechanism for loding arbitrary documents.
    /// </summary>
    public interface IHelpView
    {
        /// <summary>
        /// Loads the document from the stream.
        /// </summary>
        /// <param name="stream">The source stream</param>
        void Load(Stream stream);

        /// <summary>
        /// Saves the document to the stream.
        /// </summary>
        /// <param name="stream">The target stream</param>
        void Save(Stream stream);

        /// <summary>
        /// Set the edit condition.
        /// </summary>
        /// <param name="isEditable">Whether the document can be edited</param>
        void Edit(bool isEditable);
    }
}
