/*
 * Active flag from introspection and the expiry converted to local time.
 */
using System;

namespace Melnovo.Connect.Sdk.Authentication.Legacy.Wrappers.Models
{
    public class IntrospectDetails
    {
        public bool IsActive { get; set; }
        public DateTime? ExpiresAt { get; set; }
    }
}
