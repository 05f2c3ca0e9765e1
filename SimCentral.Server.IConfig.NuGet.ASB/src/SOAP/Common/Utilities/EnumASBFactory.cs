/*
 * Converts between four ASB enum types and unsigned 16-bit numbers, with one pair of methods per
 * enum. Each number-to-enum method casts the number directly and names a fallback member for its
 * catch branch: Unknown for ArchestrAError, Other for CredentialType, None for EncryptionType and
 * UesrIdentityValidityUnknown for CredentialValidity. Each enum-to-number method is a plain cast
 * back to UInt16.
 */
using System;
using SimCentral.Server.IConfig.NuGet.ASB.SOAP.Common.Constants;

namespace SimCentral.Server.IConfig.NuGet.ASB.SOAP.Common.Utilities
{
    public static class EnumASBFactory
    {
        #region ArchestrAError

        public static ArchestrAError IntToArchestrAError(UInt16 iValue)
        {
            try
            {
                return (ArchestrAError)iValue;
            }
            catch (Exception)
            {
                return ArchestrAError.Unknown;
            }
        }

        /// <summary>
        /// Conversions are unchecked unless the project turns on checked arithmetic, so a member
        /// value above 65535 or below zero would wrap instead of throwing.
        /// </summary>
        public static UInt16 ArchestrAErrorToInt(ArchestrAError eValue)
        {
            return (UInt16)eValue;
        }

        #endregion
        #region CredentialType

        public static CredentialType IntToCredentialType(UInt16 iValue)
        {
            try
            {
                return (CredentialType)iValue;
            }
            catch (Exception)
            {
                return CredentialType.Other;
            }
        }

        /// <summary>
        /// Same cast rule as ArchestrAErrorToInt.
        /// </summary>
        public static UInt16 CredentialTypeToInt(CredentialType eValue)
        {
            return (UInt16)eValue;
        }

        #endregion
        #region EncyptionType

        public static EncryptionType IntToEncryptionType(UInt16 iValue)
        {
            try
            {
                return (EncryptionType)iValue;
            }
            catch (Exception)
            {
                return EncryptionType.None;
            }
        }

        /// <summary>
        /// Same cast rule as ArchestrAErrorToInt.
        /// </summary>
        public static UInt16 EncryptionTypeToInt(EncryptionType eValue)
        {
            return (UInt16)eValue;
        }

        #endregion
        #region CredentialValidity

        public static CredentialValidity IntToCredentialValidity(UInt16 iValue)
        {
            try
            {
                return (CredentialValidity)iValue;
            }
            catch (Exception)
            {
                return CredentialValidity.UesrIdentityValidityUnknown;
            }
        }

        /// <summary>
        /// Same cast rule as ArchestrAErrorToInt.
        /// </summary>
        public static UInt16 CredentialValidityToInt(CredentialValidity eValue)
        {
            return (UInt16)eValue;
        }

        #endregion
    }
}
