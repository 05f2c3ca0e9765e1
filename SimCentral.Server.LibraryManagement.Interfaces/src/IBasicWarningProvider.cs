namespace SimCentral.Server.LibraryManagement.Interfaces
{
    /// <summary>
    /// A library object that can carry warnings from its template (a component's data).
    /// </summary>
    public interface IBasicWarningProvider
    {
        bool HasTemplateWarning { get; }
    }
}
