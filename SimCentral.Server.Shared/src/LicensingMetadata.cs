namespace SimCentral.Server.Shared
{
    using System.Collections.Generic;

    /// <summary>
    /// The product name and id's of currently known ZaldeLin license.
    /// </summary>
    public static class LicensingMetadata
    {
        /// <summary>
        /// The dictionary of available licenses to their known Display Names.
        /// </summary>
        public static readonly IReadOnlyDictionary<CalnoRa.Lic.Id, string> DisplayNameOfLicense =
            new Dictionary<CalnoRa.Lic.Id, string>
            {
            { CalnoRa.Lic.Id.PROD_ID_P2, "PRO/II" },
            { CalnoRa.Lic.Id.PROD_ID_VISUAL_FLOWSHEETING, "Visual Flare" },
            { CalnoRa.Lic.Id.PROD_ID_SIMCENTRAL, "SimCentral Platform" },
            { CalnoRa.Lic.Id.PROD_ID_LIBRARY_COOLING, "Cooling Water Library" },
            { CalnoRa.Lic.Id.PROD_ID_LIBRARY_FLARE, "Flare Library" },
            { CalnoRa.Lic.Id.PROD_ID_LIBRARY_STEAM, "Steam Library" },
            { CalnoRa.Lic.Id.PROD_ID_LIBRARY_PROCESS, "Process Library" },
            { CalnoRa.Lic.Id.PROD_ID_DYNAMICS, "Dynamics" },
            { CalnoRa.Lic.Id.PROD_ID_MODEL_WRITING, "Model Writing" },
            { CalnoRa.Lic.Id.PROD_ID_USER_INTERFACE, "User Interface" },
            { CalnoRa.Lic.Id.PROD_ID_RENEW_AND_UTILITIES, "Renew and Utilities Base" },
            { CalnoRa.Lic.Id.PROD_ID_ONLINE_RUNTIME, "Online Runtime" },
            { CalnoRa.Lic.Id.PROD_ID_RT, "Real-Time System" },
            };
    }
}
