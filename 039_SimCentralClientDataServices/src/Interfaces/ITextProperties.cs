namespace SimCentral.Client.DataServices.Interfaces
{
    public interface ITextProperties
    {
        /// <summary>
        /// Gets or sets where the object's label sits relative to the object ("x,y", fractions of
        /// the object's size).
        /// </summary>
        string Offset { get; set; }
    }
}
