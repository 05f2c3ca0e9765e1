/*
 * Email options for an account; invitations are on unless set to false.
 */
using System;
using System.ComponentModel;

namespace Melnovo.Connect.Sdk.AccountManagement
{
    [Serializable]
    public class EmailSettings
    {
        [DefaultValue(true)]
        public bool Invitations { get; set; } = true;
    }
}
