namespace SimCentral.Server.LibraryManagement.Interfaces
{
    /// <summary>
    /// Finds the library type (assay, cut set, fluid type) an object names by its instance value.
    /// </summary>
    public interface ITypeProvider
    {
        string InstanceValue { get; set; }

        bool IsEmptyInstanceValue();
    }
}
