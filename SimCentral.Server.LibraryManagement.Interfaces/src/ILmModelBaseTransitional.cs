namespace SimCentral.Server.LibraryManagement.Interfaces
{
    /// <summary>
    /// A model template as the array support sees it: a library model (<c>LmModelBase</c>) or the
    /// light <c>SimplifiedModelType</c> that stands for one during type propagation.
    /// </summary>
    public interface ILmModelBaseTransitional
    {
    }
}
