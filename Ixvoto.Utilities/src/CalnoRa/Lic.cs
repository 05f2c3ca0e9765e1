using System;
using System.Reflection;
using System.Diagnostics.CodeAnalysis;
using System.CodeDom.Compiler;
using LicensingConstants;

namespace CalnoRa
{
    public class Lic : ZaldeLin
    {
        /// <summary>
        /// Public copy of selected Code values with the same numbers, since Code is protected.
        /// PORD_ID_NONE (0) and INVALID (Int32.MaxValue) exist only here.
        /// </summary>
        public enum Id
        {
            PORD_ID_NONE = 0,
            PROD_ID_P2 = 500,
            PROD_ID_VSFLW = 1200,
            PROD_ID_SIMCENTRAL = 3000,
            PROD_ID_COOLING_WATER_LIBRARY = 3001,//VNN-325:Cooling Water Library
            PROD_ID_FLARE_LIBRARY = 3002,//VNN-326:Flare Library
            PROD_ID_STEAM_LIBRARY = 3003,//VNN-327:Steam Library
            PROD_ID_PROCESS_LIBRARY = 3004,//VNN-328:Process Library
            PROD_ID_DYNAMIC_MODULE = 3005,//VNN-329:Dynamic Module
            PROD_ID_MODEL_WRITING_MODULE = 3006,//VNN-330:Model Writing Module
            PROD_ID_USER_INTERFACE = 3007,//VNN-331:User Interface
            PROD_ID_RENEW_AND_UTILITIES = 3008,//VNN-332:Renew And Utilities
            PROD_ID_ONLINE_RUNTIME = 3009,//VNN-333:Online Runtime
            PROD_ID_REAL_TIME_SYSTEM = 3010,//VNN-334:Real Time System
            INVALID = Int32.MaxValue,
            // The names the server's licensing metadata uses for the same products.
            PROD_ID_VISUAL_FLOWSHEETING = PROD_ID_VSFLW,
            PROD_ID_LIBRARY_COOLING = PROD_ID_COOLING_WATER_LIBRARY,
            PROD_ID_LIBRARY_FLARE = PROD_ID_FLARE_LIBRARY,
            PROD_ID_LIBRARY_STEAM = PROD_ID_STEAM_LIBRARY,
            PROD_ID_LIBRARY_PROCESS = PROD_ID_PROCESS_LIBRARY,
            PROD_ID_DYNAMICS = PROD_ID_DYNAMIC_MODULE,
            PROD_ID_MODEL_WRITING = PROD_ID_MODEL_WRITING_MODULE,
            PROD_ID_RT = PROD_ID_REAL_TIME_SYSTEM,

            REL_STEAM = PROD_ID_STEAM_LIBRARY,
            REL_CWATER = PROD_ID_COOLING_WATER_LIBRARY,
            REL_FLARE = PROD_ID_FLARE_LIBRARY,
            REL_ENG = PROD_ID_PROCESS_LIBRARY,
            None = PORD_ID_NONE,
            eInvalid = INVALID,
            // The client's name for the model-writing licence.
            EditAppServer = PROD_ID_MODEL_WRITING_MODULE,
            Invalid = INVALID,

            // The base licences of the server's licensing (the numbers of SimCentral.Server.Shared.BaseLicense.Id).
            CloudPackage = 3020,
            Base = 3021,
            Standard = 3022,
            Academic = 3023,
            EnterpriseBarracuda = 3024,

            // Features the server's licensing checks out on their own or through a base licence.
            MsgBase = 3030,
            MsgFail = 3031,
            MsgIdle = 3032,
            MsgIntp = 3033,
            AssaySim = 3034,
            DesktopUnifiedAdminPriv = 3035
        }
    }
}
