using System.Collections.Generic;

namespace SimCentral.Server.FrontEnd.Licensing
{
    /// <summary>
    /// A licensing call's result: the server's licence state and the message for the user.
    /// </summary>
    public class LicStatusData
    {
        public LicensingSubsystem.ServerLicensed ServerLicenseStatus { get; set; }

        public string LicenseUserMessage { get; set; }
    }

    /// <summary>
    /// A product's shared licence status with the sessions registered on it (session id, active).
    /// </summary>
    public class LicStatusDataReg : LicStatusData
    {
        public Dictionary<int, bool> RegisteredSessions { get; } = new Dictionary<int, bool>();
    }
}
