/*
 * Exposes one flag that tells whether an object has a template warning.
 */
namespace SimCentral.Client.DataServices.Interfaces
{
    public interface IBasicWarningProvider
    {
        bool HasTemplateWarning { get; }
    }
}
