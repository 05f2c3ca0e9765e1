namespace SimCentral.Client.DataServices.DataAccess
{
    /// <summary>
    /// License checks made against the server. Each result comes back as a string.
    /// </summary>
    public interface ILicenseDataAccess
    {
        /// <summary>
        /// Asynchronous method which sends licensing information to server.
        /// </summary>
        string PingGetCheckLicense(CalnoRa.Lic.Id licId);

        string ServerHasModelWritingLicense();

        string ServerHasLibraryLicense(string libraryName);
    }
}
