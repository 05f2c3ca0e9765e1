namespace SimCentral.Client.DataServices.Interfaces
{
    public interface ITextProperties
    {
        /// <summary>
        /// Gets or sets where the object's label sits relative to the object ("x,y", fractions of
        /// the object's size).
        /// </summary>
        string Offset { get; set; }

        /// <summary>
        /// Gets or sets the size of the object's text, in points as the server sends it.
        /// </summary>
        string ObjectFontSize { get; set; }

        /// <summary>
        /// Gets or sets the font family of the object's text.
        /// </summary>
        string ObjectFontFamily { get; set; }
    }
}
