namespace SimCentral.Server.LibraryManagement.Interfaces
{
    /// <summary>
    /// A shape drawn on a model's icon or canvas.
    /// </summary>
    public interface ILmShape : IGraphicalObject
    {
    }
}
