using System;
using SimCentral.Client.IConfig.NuGet.ASB.SOAP.Common;
using SimCentral.Client.IConfig.NuGet.ASB.SOAP.Common.Constants;
using SimCentral.Client.IConfig.NuGet.ASB.SOAP.Common.Utilities;

namespace SimCentral.Client.IConfig.NuGet.ASB.Base.V1.Data
{
    /// <summary>
    /// The ArchestrAResultFactory class.
    /// </summary>
    public static class ResultFactory
    {
        /// <summary>
        /// Makes a good result.
        /// </summary>
        /// <returns>
        /// The created <see cref="ArchestrAResult"/>.
        /// </returns>
        public static ArchestrAResult MakeGoodResult()
        {
            // ErrorCode and ResultCode share one backing field, so this sets the result code;
            // Status and SpecificErrorCode are zeroed explicitly.
            return new ArchestrAResult { ErrorCode = EnumASBFactory.ArchestrAErrorToInt(ArchestrAError.Success), Status = 0, SpecificErrorCode = 0, Success = true };
        }
        
        /// <summary>
        /// Makes a result.
        /// </summary>
        /// <param name="error">
        /// The <see cref="ArchestrAError"/>.
        /// </param>
        /// <param name="status">
        /// The result status.
        /// </param>
        /// <returns>
        /// The <see cref="ArchestrAResult"/>.
        /// </returns>
        public static ArchestrAResult MakeResult(ArchestrAError error, ushort status)
        {
            // Success follows the enum comparison, not the converted integer. SpecificErrorCode
            // keeps its default of zero, and the ushort status widens losslessly, so 65535 stays
            // 65535.
            return new ArchestrAResult { ErrorCode = EnumASBFactory.ArchestrAErrorToInt(error), Status = status, Success = error == ArchestrAError.Success };
        }

        /// <summary>
        /// Makes a result.
        /// </summary>
        /// <param name="error">
        /// The result error.
        /// </param>
        /// <param name="status">
        /// The result status.
        /// </param>
        /// <param name="specificError">
        /// The detailed result error.
        /// </param>
        /// <returns>
        /// The <see cref="ArchestrAResult"/>.
        /// </returns>
        public static ArchestrAResult MakeResult(ArchestrAError error, ushort status, uint specificError)
        {
            // ResultCode writes the same field that ErrorCode writes in the overloads above.
            return new ArchestrAResult { ResultCode = EnumASBFactory.ArchestrAErrorToInt(error), Status = status, SpecificErrorCode = specificError, Success = error == ArchestrAError.Success };
        }

        /// <summary>
        /// Adds an extension to the result.
        /// </summary>
        /// <param name="Result">
        /// The result.
        /// </param>
        /// <param name="Name">
        /// The name.
        /// </param>
        /// <param name="Value">
        /// The value.
        /// </param>
        /// <param name="ValueType">
        /// The value type.
        /// </param>
        public static void AddExtension(this ref ArchestrAResult Result, string Name, object Value, ResultVariantDataType ValueType)
        {
            // Get current extensions
            NamedValue[] Extensions = null;
            if (Result.Extensions == null)
            {
                // A null extension list starts as an empty array, so the copy below needs no null
                // check.
                Extensions = new NamedValue[] { };
            }
            else
            {
                Extensions = Result.Extensions;
            }

            // Add item to collection
            Result.Extensions = new NamedValue[Extensions.Length + 1];
            // Existing entries keep their order in an array one longer; with 3 entries the new one
            // lands at index 3.
            for (int i = 0; i < Extensions.Length; i++)
            {
                Result.Extensions[i] = Extensions[i];
            }
            NamedValue NewExtension = new NamedValue();
            NewExtension.Name = Name;
            // XmlSerializer picks the element name from DataType, so ValueType must name an
            // element mapped to Value's runtime type.
            NewExtension.Value = new ResultVariant();
            NewExtension.Value.Item = Value;
            NewExtension.Value.DataType = ValueType;
            // The new entry always goes last, and duplicate names are not checked.
            Result.Extensions[Result.Extensions.Length - 1] = NewExtension;
        }

        /// <summary>
        /// Makes a result.
        /// </summary>
        /// <param name="Error">
        /// The error.
        /// </param>
        /// <returns>
        /// The <see cref="ArchestrAResult"/>.
        /// </returns>
        public static ArchestrAResult MakeResult(int Error)
        {
            // Only zero counts as success; Status and SpecificErrorCode stay zero.
            return new ArchestrAResult { ResultCode = Error, Success = Error == 0 };
        }

        /// <summary>
        /// Makes a result.
        /// </summary>
        /// <param name="Error">
        /// The error.
        /// </param>
        /// <param name="Location">
        /// The current call location.
        /// </param>
        /// <returns>
        /// The <see cref="ArchestrAResult"/>.
        /// </returns>
        public static ArchestrAResult MakeResult(int Error, string Location)
        {
            return new ArchestrAResult { Location = Location, ResultCode = Error, Success = Error == 0 };
        }

    }
}
