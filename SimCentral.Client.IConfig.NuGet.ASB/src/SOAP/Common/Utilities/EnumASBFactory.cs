using System;
using SimCentral.Client.IConfig.NuGet.ASB.SOAP.Common.Constants;

namespace SimCentral.Client.IConfig.NuGet.ASB.SOAP.Common.Utilities
{
    /// <summary>
    /// Evaluates an input value and returns the corresponding enumerated value
    /// </summary>
    public static class EnumASBFactory
    {

        /// <summary>
        /// Evaluates an input value and returns the corresponding enumerated value
        /// </summary>
        /// <param name="iValue">Input value</param>
        /// <returns>Enumerated value</returns>
        public static ArchestrAError IntToArchestrAError(ushort iValue)
        {
            try
            {
                // The cast does not check the number against the declared members. An undefined
                // ushort comes back as an ArchestrAError carrying that same number.
                return (ArchestrAError)iValue;
            }
            catch (Exception)
            {
                return ArchestrAError.Unknown;
            }
        }

        /// <summary>
        /// Retrieve the underlying enumerated value for the given ArchestrAError value
        /// </summary>
        /// <param name="eValue">Input enum value</param>
        /// <returns>The real enumerated value</returns>
        public static ushort ArchestrAErrorToInt(ArchestrAError eValue)
        {
            // This returns the member's underlying numeric value, not its position in the
            // declaration.
            return (ushort)eValue;
        }

        /// <summary>
        /// Evaluates an input value and returns the corresponding enumerated value
        /// </summary>
        /// <param name="iValue">Input value</param>
        /// <returns>Enumerated value</returns>
        public static CredentialType IntToCredentialType(ushort iValue)
        {
            try
            {
                // No member check is done here. Any ushort becomes a CredentialType carrying that
                // number.
                return (CredentialType)iValue;
            }
            catch (Exception)
            {
                return CredentialType.Other;
            }
        }

        /// <summary>
        /// Retrieve the underlying enumerated value for the given CredentialType value
        /// </summary>
        /// <param name="eValue">Input enum value</param>
        /// <returns>The real enumerated value</returns>
        public static ushort CredentialTypeToInt(CredentialType eValue)
        {
            // This returns the underlying number, so it pairs with IntToCredentialType when the
            // value was a defined member.
            return (ushort)eValue;
        }

        /// <summary>
        /// Evaluates an input value and returns the corresponding enumerated value
        /// </summary>
        /// <param name="iValue">Input value</param>
        /// <returns>Enumerated value</returns>
        public static EncryptionType IntToEncryptionType(ushort iValue)
        {
            try
            {
                // No member check is done here. Any ushort becomes an EncryptionType carrying that
                // number.
                return (EncryptionType)iValue;
            }
            catch (Exception)
            {
                return EncryptionType.None;
            }
        }

        /// <summary>
        /// Retrieve the underlying enumerated value for the given EncryptionType value
        /// </summary>
        /// <param name="eValue">Input enum value</param>
        /// <returns>The real enumerated value</returns>
        public static ushort EncryptionTypeToInt(EncryptionType eValue)
        {
            // This returns the underlying number of the EncryptionType member, not its declaration
            // order.
            return (ushort)eValue;
        }

        /// <summary>
        /// Evaluates an input value and returns the corresponding enumerated value
        /// </summary>
        /// <param name="iValue">Input value</param>
        /// <returns>Enumerated value</returns>
        public static CredentialValidity IntToCredentialValidity(ushort iValue)
        {
            try
            {
                // No member check is done here. Any ushort becomes a CredentialValidity carrying
                // that number.
                return (CredentialValidity)iValue;
            }
            catch (Exception)
            {
                return CredentialValidity.UesrIdentityValidityUnknown;
            }
        }

        /// <summary>
        /// Retrieve the underlying enumerated value for the given CredentialValidity value
        /// </summary>
        /// <param name="eValue">Input enum value</param>
        /// <returns>The real enumerated value</returns>
        public static ushort CredentialValidityToInt(CredentialValidity eValue)
        {
            // This returns the underlying number of the CredentialValidity member, not its
            // declaration order.
            return (ushort)eValue;
        }

    }
}
