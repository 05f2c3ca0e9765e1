/*
 * Kinds of account; DeserializationFailed comes last and is the value named by the DefaultValue
 * attribute.
 */
using System.ComponentModel;

namespace Melnovo.Connect.Sdk.AccountManagement
{
    [DefaultValue(DeserializationFailed)]
    public enum AccountType
    {
        Corporate,
        MyWork,
        Internal,
        SalesPartner,
        Test,
        Lighthouse,
        SystemIntegrator,
        Academic,
        DeserializationFailed
    }
}
