/*
 * States an account reports; DeserializationFailed is last and is named by the DefaultValue
 * attribute.
 */
using System.ComponentModel;

namespace Melnovo.Connect.Sdk.AccountManagement
{
    [DefaultValue(DeserializationFailed)]
    public enum Status
    {
        Pending,
        Active,
        Deleting,
        Error,
        DeserializationFailed
    }
}
