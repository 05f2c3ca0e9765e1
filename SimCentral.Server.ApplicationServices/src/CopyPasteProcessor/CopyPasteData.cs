using System.Collections.Generic;

namespace SimCentral.Server.ApplicationServices.CopyPasteProcessor
{
    /// <summary>
    /// Data object to be used as parameter for copied data
    /// </summary>
    public class CopyPasteData : ICopyPasteData
    {
        /// <summary>
        /// Gets or sets the source simObject names.
        /// </summary>
        /// <value>
        /// The source simObject names.
        /// </value>
        /// <remarks>
        /// Those are the selected variable names in the Properties list view for SimCentral format.
        /// For an Assay, it's the selected item name as rerecord.
        /// </remarks>
        public string SelectedSimObjectNames { get; set; }

        /// <summary>
        /// Gets or sets the pasted values.
        /// </summary>
        /// <value>
        /// The pasted values.
        /// </value>
        public IReadOnlyDictionary<PasteFormat, string> PastedValues { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [copy values only].
        /// </summary>
        /// <value>
        /// <c>true</c> if [copy values only]; otherwise, <c>false</c>.
        /// </value>
        public bool CopyValuesOnly { get; set; }

        /// <summary>
        /// Gets or sets the extra fields.
        /// </summary>
        /// <value>
        /// The extra fields.
        /// </value>
        public string[] ExtraFields { get; set; }
    }
}
