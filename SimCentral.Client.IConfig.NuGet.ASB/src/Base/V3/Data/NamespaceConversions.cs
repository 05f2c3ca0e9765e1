/*
 * Copies key, authentication and result data into a new object of another contract version, member
 * by member, so values can cross between the V1, V2 and V3 shapes. Keys carry one Data member, and
 * authentication data carries Data plus InitializationVector. For each of these, the overloads
 * cover both directions between V3 and each of V1 and V2. Results move only toward V3, and the V2
 * form holds its messages as localized texts, which the private Texts helper reduces to strings.
 * The compiler picks an overload from the static type of the argument.
 */
using System.Linq;
using BaseV1 = SimCentral.Client.IConfig.NuGet.ASB.Base.V1.Data;
using BaseV2 = SimCentral.Client.IConfig.NuGet.ASB.Base.V2.Data;

namespace SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data
{
    /// <summary>
    /// Moves the keys, authentication data and results of a connection between the V1, V2 and V3
    /// contracts, so that a V3 proxy can connect through an older service. A null value gives null.
    /// </summary>
    public static class NamespaceConversions
    {
        public static BaseV1.PublicKey ConvertToV1(PublicKey value)
        {
            return value == null ? null : new BaseV1.PublicKey { Data = value.Data };
        }

        public static BaseV2.PublicKey ConvertToV2(PublicKey value)
        {
            return value == null ? null : new BaseV2.PublicKey { Data = value.Data };
        }

        public static PublicKey ConvertToV3(BaseV1.PublicKey value)
        {
            return value == null ? null : new PublicKey { Data = value.Data };
        }

        public static PublicKey ConvertToV3(BaseV2.PublicKey value)
        {
            return value == null ? null : new PublicKey { Data = value.Data };
        }

        public static BaseV1.AuthenticationData ConvertToV1(AuthenticationData value)
        {
            return value == null ? null : new BaseV1.AuthenticationData { Data = value.Data, InitializationVector = value.InitializationVector };
        }

        public static BaseV2.AuthenticationData ConvertToV2(AuthenticationData value)
        {
            return value == null ? null : new BaseV2.AuthenticationData { Data = value.Data, InitializationVector = value.InitializationVector };
        }

        public static AuthenticationData ConvertToV3(BaseV1.AuthenticationData value)
        {
            return value == null ? null : new AuthenticationData { Data = value.Data, InitializationVector = value.InitializationVector };
        }

        public static AuthenticationData ConvertToV3(BaseV2.AuthenticationData value)
        {
            return value == null ? null : new AuthenticationData { Data = value.Data, InitializationVector = value.InitializationVector };
        }

        /// <summary>
        /// Expects a non-null value: unlike the other converters here, it reads the members of
        /// value without a null test first.
        /// </summary>
        public static ArchestrAResult ConvertToV3(BaseV1.ArchestrAResult value)
        {
            // The V1 result code is cast to ulong, while Location and the three message members
            // are assigned directly with no per-item conversion.
            return new ArchestrAResult
            {
                Success = value.Success,
                ResultCode = (ulong)value.ResultCode,
                Location = value.Location,
                SuccessMessages = value.SuccessMessages,
                InformationMessages = value.InformationMessages,
                ErrorMessages = value.ErrorMessages,
            };
        }

        public static ArchestrAResult ConvertToV3(BaseV2.ArchestrAResult value)
        {
            if (value == null)
            {
                return null;
            }

            // The result code is assigned without a cast, and each message collection is reduced
            // to strings by Texts, keeping its order.
            return new ArchestrAResult
            {
                Success = value.Success,
                ResultCode = value.ResultCode,
                SuccessMessages = Texts(value.SuccessMessages),
                InformationMessages = Texts(value.InformationMessages),
                ErrorMessages = Texts(value.ErrorMessages),
            };
        }

        private static string[] Texts(BaseV2.LocalizedTextCollection messages)
        {
            // Takes only the Text of each entry, in collection order; a null collection stays null
            // instead of becoming an empty array.
            return messages == null ? null : messages.Select(m => m.Text).ToArray();
        }
    }
}
