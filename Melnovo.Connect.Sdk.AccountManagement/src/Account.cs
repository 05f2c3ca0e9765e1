/*
 * Holds an account's data as the client sends and receives it: CreateAccountAsync serializes it to
 * JSON, and the get methods deserialize replies into it. EmailSettings and Features start as new
 * instances, so a freshly built Account carries their defaults (invitations on, chat on) rather
 * than null.
 */
using System;
using System.Collections.Generic;

namespace Melnovo.Connect.Sdk.AccountManagement
{
    [Serializable]
    public class Account
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public AccountType? Type { get; set; }
        public string Connection { get; set; }
        /// <summary>
        /// Personal and Internal are marked obsolete; the kind of account is carried by the
        /// nullable Type instead.
        /// </summary>
        [Obsolete("Use Type instead.")]
        public bool Personal { get; set; }
        [Obsolete("Use Type instead.")]
        public bool Internal { get; set; }
        public bool Enabled { get; set; }
        public Status Status { get; set; }

        public string Contact { get; set; }
        public string Number { get; set; }
        public string GlobalCompanyId { get; set; }
        public string Manager { get; set; }
        public IEnumerable<string> SecondaryManagers { get; set; }
        public string AuthorisedOfficer { get; set; }
        public string Industry { get; set; }
        public string Distributor { get; set; }
        public IEnumerable<string> DistributorManagers { get; set; }
        public DateTime SignUpDate { get; set; }
        public EmailSettings EmailSettings { get; set; } = new EmailSettings();
        public Features Features { get; set; } = new Features();
        public IEnumerable<string> Domains { get; set; }
        public IEnumerable<string> Regions { get; set; }
        public int? MaxServiceAppCount { get; set; }
        public bool? MfaEnforced { get; set; }
    }
}
