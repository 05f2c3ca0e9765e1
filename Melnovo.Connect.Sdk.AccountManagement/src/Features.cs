/*
 * Feature switches for an account: chat starts on, while credits and SCIM email change start off.
 */
using System;

namespace Melnovo.Connect.Sdk.AccountManagement
{
    [Serializable]
    public class Features
    {
        public bool Chat { get; set; } = true;

        public bool Credits { get; set; }

        public bool SupportEmailChangeFromSCIM { get; set; }
    }
}
