/*
 * Body for UpdateAccountAsync, serialized to JSON and sent with PUT. Unlike Account, its Enabled,
 * SignUpDate and MfaEnforced can hold null, and EmailSettings and Features are not pre-created, so
 * every field starts unset instead of carrying a default.
 */
using System;
using System.Collections.Generic;

namespace Melnovo.Connect.Sdk.AccountManagement
{
    public class AccountUpdateRequest
    {
        public AccountType? Type { get; set; }
        public string Connection { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Obsolete like its Account counterpart; the kind of account is set through Type.
        /// </summary>
        [Obsolete("Use Type instead.")]
        public bool? Internal { get; set; }
        public bool? Enabled { get; set; }
        public string Contact { get; set; }
        public string Number { get; set; }
        public string GlobalCompanyId { get; set; }
        public string Manager { get; set; }
        public IEnumerable<string> SecondaryManagers { get; set; }
        public string AuthorisedOfficer { get; set; }
        public string Industry { get; set; }
        public string Distributor { get; set; }
        public DateTime? SignUpDate { get; set; }
        public IEnumerable<string> Domains { get; set; }
        public EmailSettings EmailSettings { get; set; }
        public Features Features { get; set; }

        public IEnumerable<string> Regions { get; set; }
        
        public bool? MfaEnforced { get; set; }
    }
}
