using System;
using System.Linq;

namespace SimCentral.Server.Shared
{
    /// <summary>
    /// BaseLicense info from Id and ConnectionSupport
    /// Includes proper conversion to CalnoRa.Lic.Id
    /// </summary>
    public static class BaseLicense
    {
        /// <summary>
        /// Id of the base license
        /// </summary>
        /// <remarks>
        ///  Id of the base license
        /// </remarks>
        public enum Id
        {
            /// <summary>
            /// None
            /// </summary>
            PORD_ID_NONE = 0,

            /// <summary>
            /// ProII license id
            /// </summary>
            PROD_ID_P2 = 500,

            /// <summary>
            /// VisualFlare license id
            /// </summary>
            PROD_ID_VSFLW = 1200,

            /// <summary>
            /// SimCentral license id
            /// </summary>
            PROD_ID_SIMCENTRAL = 3000,

            /// <summary>
            /// SimCentral UI license id
            /// </summary>
            PROD_ID_USER_INTERFACE = 3007,

            /// <summary>
            /// "SimCentral + RENEW + Utilities"
            /// </summary>
            PROD_ID_RENEW_AND_UTILITIES = 3008,

            /// <summary>
            /// "Online / Runtime"
            /// </summary>
            PROD_ID_ONLINE_RUNTIME = 3009,

            // The base licences of the server's licensing (LicBase, LicFeature); the same numbers
            // stand in CalnoRa.Lic.Id.
            CloudPackage = 3020,
            Base = 3021,
            Standard = 3022,
            Academic = 3023,
            EnterpriseBarracuda = 3024,

            None = PORD_ID_NONE,
            Unknown = PORD_ID_NONE,
        }

        /// <summary>
        /// ConnectionConstraint of the base license
        /// we can have bitwise operators.
        /// </summary>
        [System.Flags]
        public enum ConnectionSupport
        {
            /// <summary>
            /// Nothing
            /// </summary>
            None = 0,

            /// <summary>
            /// Is scripting connection allowed
            /// </summary>
            SupportsScriptingConnection = 1,

            /// <summary>
            /// UI Connection allowed
            /// </summary>
            SupportsUiConnection = 2,

            // The names the server's licensing uses.
            Scripting = SupportsScriptingConnection,
            FrontEnd = SupportsUiConnection,
        }

        /// <summary>
        /// Info collecting access to the license Id and the ConnectionSupport in a type safe manner
        /// </summary>
        /// <param name="Id">License Id of a base license</param>
        /// <param name="ConnectionSupport">Connect support of the base license</param>
        public sealed record Info(Id Id, ConnectionSupport ConnectionSupport);

        /// <summary>
        /// All known Base licenses and their ConnectionSupport
        /// The order of this list is the proper order to use to look for the Base license in
        /// the available licenses.
        /// </summary>
        public static System.Collections.Generic.IReadOnlyList<Info> CheckOrder { get; } = new Info[]
        {
            new Info(Id.PROD_ID_SIMCENTRAL, ConnectionSupport.SupportsScriptingConnection | ConnectionSupport.SupportsUiConnection),
            new Info(Id.PROD_ID_USER_INTERFACE, ConnectionSupport.SupportsScriptingConnection | ConnectionSupport.SupportsUiConnection),
            new Info(Id.PROD_ID_RENEW_AND_UTILITIES, ConnectionSupport.SupportsScriptingConnection | ConnectionSupport.SupportsUiConnection),
            new Info(Id.PROD_ID_VSFLW, ConnectionSupport.SupportsScriptingConnection | ConnectionSupport.SupportsUiConnection),
            new Info(Id.PROD_ID_P2, ConnectionSupport.SupportsScriptingConnection | ConnectionSupport.SupportsUiConnection),
            new Info(Id.PROD_ID_ONLINE_RUNTIME, ConnectionSupport.SupportsScriptingConnection),
        };

        /// <summary>
        /// All known Base license ids as an IReadonlyList in the propper order.
        /// </summary>
        public static System.Collections.Generic.IReadOnlyList<int> CheckOrderInt { get; } = CheckOrder.Select<Info, Id>(c => c.Id).Cast<int>().ToArray();
    }

    /// <summary>
    /// Extension methods for BaseLicense
    /// </summary>
    public static class BaseLicenseExtensions
    {
        /// <summary>
        /// Extension method on Base license id to convert it into a propper license id
        /// </summary>
        /// <param name="baseLicense"> BaseLicense id</param>
        /// <returns>The license id</returns>
        /// <exception cref="ArgumentOutOfRangeException">If id is not recognized</exception>
        public static CalnoRa.Lic.Id ToLicenseId(this BaseLicense.Id baseLicense)
        {
            // Only ids listed in CheckOrder convert; PORD_ID_NONE (0) and any value cast from an
            // unlisted int are rejected here rather than passed through as a license id.
            if (!BaseLicense.CheckOrderInt.Contains((int) baseLicense))
            {
                // The message uses invariant formatting, so the enum name appears the same on any
                // server culture.
                throw new ArgumentOutOfRangeException(
                    paramName: nameof(baseLicense),
                    actualValue: baseLicense,
                    System.FormattableString.Invariant($"Invalid Base license: {baseLicense}"));
            }

            // The cast keeps the numeric value unchanged, so each BaseLicense.Id member must carry
            // the same number as its CalnoRa.Lic.Id counterpart, e.g. 3000 for
            // PROD_ID_SIMCENTRAL.
            return (CalnoRa.Lic.Id) baseLicense;
        }
    }
}
