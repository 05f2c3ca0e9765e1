/*
 * Exposes the last license error as a settable string, plus a pop method.
 */
namespace SimCentral.Client.DataServices.Interfaces
{
    public interface ILicenseErrorIDataConsumer
    {
        string PopLastLicenseError();
        string LastLicenseError { get; set; }
    }
}
