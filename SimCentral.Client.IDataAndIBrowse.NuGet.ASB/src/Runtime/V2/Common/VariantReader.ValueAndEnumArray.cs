using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;
using System.CodeDom.Compiler;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Common;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts;

namespace SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Common
{
    /// <summary>
    /// Provides methods for retrieving the Value property as different types.
    /// </summary>
    public partial class VariantReader
    {
        /// <summary>
        /// Gets the Variant
        /// </summary>
        public Variant Value
        {
            get;
            set;
        }

        [GeneratedCode("Manually Avoid Code Metrics", "0.0.0.0")]
        public object GetAsEnumArray()
        {
            Array arrayValue = null;
            DataType vntType = GetVariantType();

            switch (vntType)
            {
                case DataType.TypeBool:
                case DataType.TypeBoolArray:
                    arrayValue = (Array)GetAsBoolArray();
                    break;

                case DataType.TypeDuration:
                case DataType.TypeDurationArray:
                    arrayValue = (Array)GetAsDurationArray();
                    break;

                // ReSharper disable RedundantCaseLabel
                case DataType.TypeByte:
                case DataType.TypeByteString:
                case DataType.TypeByteArray:
                case DataType.TypeByteStringArray:
                    // ReSharper restore RedundantCaseLabel
                    arrayValue = (Array)GetAsByteArray();
                    break;

                case DataType.TypeSByte:
                case DataType.TypeSByteArray:
                    arrayValue = (Array)GetAsSByteArray();
                    break;

                case DataType.TypeInt16:
                case DataType.TypeInt16Array:
                    arrayValue = (Array)GetAsInt16Array();
                    break;

                case DataType.TypeUInt16:
                case DataType.TypeUInt16Array:
                    arrayValue = (Array)GetAsUInt16Array();
                    break;

                case DataType.TypeInt32:
                case DataType.TypeInt32Array:
                    arrayValue = (Array)GetAsInt32Array();
                    break;

                case DataType.TypeUInt32:
                case DataType.TypeUInt32Array:
                    arrayValue = (Array)GetAsUInt32Array();
                    break;

                case DataType.TypeInt64:
                case DataType.TypeInt64Array:
                    arrayValue = (Array)GetAsInt64Array();
                    break;

                case DataType.TypeUInt64:
                case DataType.TypeUInt64Array:
                    arrayValue = (Array)GetAsUInt64Array();
                    break;

                case DataType.TypeFloat:
                case DataType.TypeFloatArray:
                    arrayValue = (Array)GetAsFloatArray();
                    break;

                case DataType.TypeDouble:
                case DataType.TypeDoubleArray:
                    arrayValue = (Array)GetAsDoubleArray();
                    break;

                case DataType.TypeLocalizedText:
                case DataType.TypeLocalizedTextArray:
                case DataType.TypeString:
                case DataType.TypeStringArray:
                    arrayValue = (Array)GetAsStringArray();
                    break;

                case DataType.TypeDateTime:
                case DataType.TypeDateTimeArray:
                    arrayValue = (Array)GetAsDateTimeArray();
                    break;

                case DataType.TypeGuid:
                case DataType.TypeGuidArray:
                    arrayValue = (Array)GetAsGuidArray();
                    break;

                case DataType.TypeEnum:
                case DataType.TypeEnumArray:
                    int typeInformationLength = 0;
                    List<CustomEnum> enumList = new List<CustomEnum>();
                    int index = 0;
                    while (index < Value.Length)
                    {
                        CustomEnum enumValue = new CustomEnum();
                        enumValue.ordinal = BitConverter.ToInt16(Value.Payload, index);
                        index += 2; //enum.ordinal
                        typeInformationLength = BitConverter.ToInt32(Value.Payload, index) * 2;
                        if (index + typeInformationLength >= Value.Payload.Length)
                        {
                            break;
                        }
                        index += 4; //enum.length
                        enumValue.OrdinalValue = Encoding.Unicode.GetString(Value.Payload, index, typeInformationLength);
                        enumList.Add(enumValue);
                        index += typeInformationLength;
                    }
                    arrayValue = enumList.ToArray();
                    break;

                case DataType.TypeChar:
                case DataType.TypeLocaleID:
                case DataType.TypeErrorStatus:

                // ReSharper disable RedundantCaseLabel
                case DataType.TypeCharArray:
                case DataType.TypeLocaleIDArray:
                // ReSharper restore RedundantCaseLabel

                case DataType.TypeUnknown:
                    break;
            }

            //if previous step convert to array, convert each element.
            if (arrayValue != null)
            {
                CustomEnum[] convertedValue = new CustomEnum[arrayValue.Length];
                for (int i = 0; i < convertedValue.Length; i++)
                {
                    //do not throw in case of casting issue. 
                    try
                    {
                        convertedValue[i] =
                            (CustomEnum)Convert.ChangeType(arrayValue.GetValue(i), typeof(CustomEnum));
                    }
                    catch (InvalidCastException)
                    {
                        return arrayValue;
                    }
                    catch (FormatException)
                    {
                        return arrayValue;
                    }
                    catch (OverflowException)
                    {
                        return arrayValue;
                    }
                }
                return convertedValue;
            }
            //if both previous tests return null because of unhandled type or empty array, return null
            return arrayValue;
        }
    }
}
