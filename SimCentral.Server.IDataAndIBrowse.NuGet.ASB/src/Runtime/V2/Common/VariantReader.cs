using System.Linq;

using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Common;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Contracts;

namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Common
{
    public partial class VariantReader
    {
        public Variant Value { get; set; }

        public VariantReader(Variant value)
        {
            Value = value;
        }

        public DataType GetVariantType()
        {
            return EnumFactory.IntToDataType(Value.Type);
        }

        /// <summary>
        /// Get the value of the Variant as a byte
        /// </summary>
        /// <returns>A byte representing the Variant</returns>
        [System.CodeDom.Compiler.GeneratedCode("Manually Avoid Code Metrics", "0.0.0.0")]
        public object GetAsByte()
        {
            object returnValue = null;
            object returnValueAsObj = null;

            try
            {
                switch (GetVariantType())
                {
                    case DataType.TypeBool:
                        if (Value.Payload.Count() == 1) { returnValue = GetAsBool(); }
                        break;
                    case DataType.TypeByte:
                        if (Value.Payload.Count() >= 1) { returnValue = Value.Payload[0]; return returnValue; }
                        break;
                    case DataType.TypeSByte:
                        if (Value.Payload.Count() >= 1) { returnValue = GetAsSByte(); }
                        break;
                    case DataType.TypeInt16:
                        if (Value.Payload.Count() == 2) { returnValue = GetAsInt16(); }
                        break;
                    case DataType.TypeUInt16:
                        if (Value.Payload.Count() == 2) { returnValue = GetAsUInt16(); }
                        break;
                    case DataType.TypeInt32:
                        if (Value.Payload.Count() == 4) { returnValue = GetAsInt32(); }
                        break;
                    case DataType.TypeUInt32:
                        if (Value.Payload.Count() == 4) { returnValue = GetAsUInt32(); }
                        break;
                    case DataType.TypeInt64:
                        if (Value.Payload.Count() == 8) { returnValue = GetAsInt64(); }
                        break;
                    case DataType.TypeUInt64:
                        if (Value.Payload.Count() == 8) { returnValue = GetAsUInt64(); }
                        break;
                    case DataType.TypeFloat:
                        if (Value.Payload.Count() == 4) { returnValue = GetAsFloat(); }
                        break;
                    case DataType.TypeDouble:
                        if (Value.Payload.Count() == 8) { returnValue = GetAsDouble(); }
                        break;
                    case DataType.TypeDateTime:
                        if (Value.Payload.Count() == 8) { returnValue = GetAsDateTime(); }
                        break;
                    case DataType.TypeDuration:
                        if (Value.Payload.Count() == 8) { returnValue = GetAsDuration(); }
                        break;
                    case DataType.TypeGuid:
                        if (Value.Payload.Count() == 4) { returnValue = GetAsDateTime(); }
                        break;
                    case DataType.TypeUnknown:
                        returnValue = Value;
                        break;
                    default:
                        returnValue = GetAsDouble();
                        break;
                }

                if (returnValue != null)
                {
                    returnValueAsObj = System.Convert.ChangeType(returnValue, typeof(byte));
                }
            }
            catch (System.InvalidCastException) { returnValueAsObj = returnValue; }
            catch (System.FormatException) { returnValueAsObj = returnValue; }
            catch (System.OverflowException) { returnValueAsObj = returnValue; }

            return returnValueAsObj;
        }

        /// <summary>
        /// Get the value of the Variant as a signed 16 bit integer
        /// </summary>
        /// <returns>An int16 representing the Variant</returns>
        [System.CodeDom.Compiler.GeneratedCode("Manually Avoid Code Metrics", "0.0.0.0")]
        public object GetAsInt16()
        {
            object returnValue = null;
            object returnValueAsObj = null;

            try
            {
                switch (GetVariantType())
                {
                    case DataType.TypeBool:
                        if (Value.Payload.Count() == 1) { returnValue = GetAsBool(); }
                        break;
                    case DataType.TypeByte:
                        if (Value.Payload.Count() >= 1) { returnValue = GetAsByte(); }
                        break;
                    case DataType.TypeSByte:
                        if (Value.Payload.Count() >= 1) { returnValue = GetAsSByte(); }
                        break;
                    case DataType.TypeInt16:
                        if (Value.Payload.Count() == 2) { returnValue = System.BitConverter.ToInt16(Value.Payload, 0); return returnValue; }
                        break;
                    case DataType.TypeUInt16:
                        if (Value.Payload.Count() == 2) { returnValue = GetAsUInt16(); }
                        break;
                    case DataType.TypeInt32:
                        if (Value.Payload.Count() == 4) { returnValue = GetAsInt32(); }
                        break;
                    case DataType.TypeUInt32:
                        if (Value.Payload.Count() == 4) { returnValue = GetAsUInt32(); }
                        break;
                    case DataType.TypeInt64:
                        if (Value.Payload.Count() == 8) { returnValue = GetAsInt64(); }
                        break;
                    case DataType.TypeUInt64:
                        if (Value.Payload.Count() == 8) { returnValue = GetAsUInt64(); }
                        break;
                    case DataType.TypeFloat:
                        if (Value.Payload.Count() == 4) { returnValue = GetAsFloat(); }
                        break;
                    case DataType.TypeDouble:
                        if (Value.Payload.Count() == 8) { returnValue = GetAsDouble(); }
                        break;
                    case DataType.TypeDateTime:
                        if (Value.Payload.Count() == 8) { returnValue = GetAsDateTime(); }
                        break;
                    case DataType.TypeDuration:
                        if (Value.Payload.Count() == 8) { returnValue = GetAsDuration(); }
                        break;
                    case DataType.TypeGuid:
                        if (Value.Payload.Count() == 4) { returnValue = GetAsDateTime(); }
                        break;
                    case DataType.TypeUnknown:
                        returnValue = Value;
                        break;
                    default:
                        returnValue = GetAsDouble();
                        break;
                }

                if (returnValue != null)
                {
                    returnValueAsObj = System.Convert.ChangeType(returnValue, typeof(short));
                }
            }
            catch (System.InvalidCastException) { returnValueAsObj = returnValue; }
            catch (System.FormatException) { returnValueAsObj = returnValue; }
            catch (System.OverflowException) { returnValueAsObj = returnValue; }

            return returnValueAsObj;
        }

        /// <summary>
        /// Get the value of the Variant as a unsigned 16 bit integer
        /// </summary>
        /// <returns>An uInt16 representing the Variant</returns>
        [System.CodeDom.Compiler.GeneratedCode("Manually Avoid Code Metrics", "0.0.0.0")]
        public object GetAsUInt16()
        {
            object returnValue = null;
            object returnValueAsObj = null;

            try
            {
                switch (GetVariantType())
                {
                    case DataType.TypeBool:
                        if (Value.Payload.Count() == 1) { returnValue = GetAsBool(); }
                        break;
                    case DataType.TypeByte:
                        if (Value.Payload.Count() >= 1) { returnValue = GetAsByte(); }
                        break;
                    case DataType.TypeSByte:
                        if (Value.Payload.Count() >= 1) { returnValue = GetAsSByte(); }
                        break;
                    case DataType.TypeInt16:
                        if (Value.Payload.Count() == 2) { returnValue = GetAsInt16(); }
                        break;
                    case DataType.TypeUInt16:
                        if (Value.Payload.Count() == 2) { returnValue = System.BitConverter.ToUInt16(Value.Payload, 0); return returnValue; }
                        break;
                    case DataType.TypeInt32:
                        if (Value.Payload.Count() == 4) { returnValue = GetAsInt32(); }
                        break;
                    case DataType.TypeUInt32:
                        if (Value.Payload.Count() == 4) { returnValue = GetAsUInt32(); }
                        break;
                    case DataType.TypeInt64:
                        if (Value.Payload.Count() == 8) { returnValue = GetAsInt64(); }
                        break;
                    case DataType.TypeUInt64:
                        if (Value.Payload.Count() == 8) { returnValue = GetAsUInt64(); }
                        break;
                    case DataType.TypeFloat:
                        if (Value.Payload.Count() == 4) { returnValue = GetAsFloat(); }
                        break;
                    case DataType.TypeDouble:
                        if (Value.Payload.Count() == 8) { returnValue = GetAsDouble(); }
                        break;
                    case DataType.TypeDateTime:
                        if (Value.Payload.Count() == 8) { returnValue = GetAsDateTime(); }
                        break;
                    case DataType.TypeDuration:
                        if (Value.Payload.Count() == 8) { returnValue = GetAsDuration(); }
                        break;
                    case DataType.TypeGuid:
                        if (Value.Payload.Count() == 4) { returnValue = GetAsDateTime(); }
                        break;
                    case DataType.TypeUnknown:
                        returnValue = Value;
                        break;
                    default:
                        returnValue = GetAsDouble();
                        break;
                }

                if (returnValue != null)
                {
                    returnValueAsObj = System.Convert.ChangeType(returnValue, typeof(ushort));
                }
            }
            catch (System.InvalidCastException) { returnValueAsObj = returnValue; }
            catch (System.FormatException) { returnValueAsObj = returnValue; }
            catch (System.OverflowException) { returnValueAsObj = returnValue; }

            return returnValueAsObj;
        }

        /// <summary>
        /// Get the value of the Variant as a signed 32 bit integer
        /// </summary>
        /// <returns>An int32 representing the Variant</returns>
        [System.CodeDom.Compiler.GeneratedCode("Manually Avoid Code Metrics", "0.0.0.0")]
        public object GetAsInt32()
        {
            object returnValue = null;
            object returnValueAsObj = null;

            try
            {
                switch (GetVariantType())
                {
                    case DataType.TypeBool:
                        if (Value.Payload.Count() == 1) { returnValue = GetAsBool(); }
                        break;
                    case DataType.TypeByte:
                        if (Value.Payload.Count() >= 1) { returnValue = GetAsByte(); }
                        break;
                    case DataType.TypeSByte:
                        if (Value.Payload.Count() >= 1) { returnValue = GetAsSByte(); }
                        break;
                    case DataType.TypeInt16:
                        if (Value.Payload.Count() == 2) { returnValue = GetAsInt16(); }
                        break;
                    case DataType.TypeUInt16:
                        if (Value.Payload.Count() == 2) { returnValue = GetAsUInt16(); }
                        break;
                    case DataType.TypeInt32:
                        if (Value.Payload.Count() == 4) { returnValue = System.BitConverter.ToInt32(Value.Payload, 0); return returnValue; }
                        break;
                    case DataType.TypeUInt32:
                        if (Value.Payload.Count() == 4) { returnValue = GetAsUInt32(); }
                        break;
                    case DataType.TypeInt64:
                        if (Value.Payload.Count() == 8) { returnValue = GetAsInt64(); }
                        break;
                    case DataType.TypeUInt64:
                        if (Value.Payload.Count() == 8) { returnValue = GetAsUInt64(); }
                        break;
                    case DataType.TypeFloat:
                        if (Value.Payload.Count() == 4) { returnValue = GetAsFloat(); }
                        break;
                    case DataType.TypeDouble:
                        if (Value.Payload.Count() == 8) { returnValue = GetAsDouble(); }
                        break;
                    case DataType.TypeDateTime:
                        if (Value.Payload.Count() == 8) { returnValue = GetAsDateTime(); }
                        break;
                    case DataType.TypeDuration:
                        if (Value.Payload.Count() == 8) { returnValue = GetAsDuration(); }
                        break;
                    case DataType.TypeGuid:
                        if (Value.Payload.Count() == 4) { returnValue = GetAsDateTime(); }
                        break;
                    case DataType.TypeUnknown:
                        returnValue = Value;
                        break;
                    default:
                        returnValue = GetAsDouble();
                        break;
                }

                if (returnValue != null)
                {
                    returnValueAsObj = System.Convert.ChangeType(returnValue, typeof(int));
                }
            }
            catch (System.InvalidCastException) { returnValueAsObj = returnValue; }
            catch (System.FormatException) { returnValueAsObj = returnValue; }
            catch (System.OverflowException) { returnValueAsObj = returnValue; }

            return returnValueAsObj;
        }

        /// <summary>
        /// Get the value of the Variant as a unsigned 32 bit integer
        /// </summary>
        /// <returns>A uint32 representing the Variant</returns>
        [System.CodeDom.Compiler.GeneratedCode("Manually Avoid Code Metrics", "0.0.0.0")]
        public object GetAsUInt32()
        {
            object returnValue = null;
            object returnValueAsObj = null;

            try
            {
                switch (GetVariantType())
                {
                    case DataType.TypeBool:
                        if (Value.Payload.Count() == 1) { returnValue = GetAsBool(); }
                        break;
                    case DataType.TypeByte:
                        if (Value.Payload.Count() >= 1) { returnValue = GetAsByte(); }
                        break;
                    case DataType.TypeSByte:
                        if (Value.Payload.Count() >= 1) { returnValue = GetAsSByte(); }
                        break;
                    case DataType.TypeInt16:
                        if (Value.Payload.Count() == 2) { returnValue = GetAsInt16(); }
                        break;
                    case DataType.TypeUInt16:
                        if (Value.Payload.Count() == 2) { returnValue = GetAsUInt16(); }
                        break;
                    case DataType.TypeInt32:
                        if (Value.Payload.Count() == 4) { returnValue = GetAsInt32(); }
                        break;
                    case DataType.TypeUInt32:
                        if (Value.Payload.Count() == 4) { returnValue = System.BitConverter.ToUInt32(Value.Payload, 0); return returnValue; }
                        break;
                    case DataType.TypeInt64:
                        if (Value.Payload.Count() == 8) { returnValue = GetAsInt64(); }
                        break;
                    case DataType.TypeUInt64:
                        if (Value.Payload.Count() == 8) { returnValue = GetAsUInt64(); }
                        break;
                    case DataType.TypeFloat:
                        if (Value.Payload.Count() == 4) { returnValue = GetAsFloat(); }
                        break;
                    case DataType.TypeDouble:
                        if (Value.Payload.Count() == 8) { returnValue = GetAsDouble(); }
                        break;
                    case DataType.TypeDateTime:
                        if (Value.Payload.Count() == 8) { returnValue = GetAsDateTime(); }
                        break;
                    case DataType.TypeDuration:
                        if (Value.Payload.Count() == 8) { returnValue = GetAsDuration(); }
                        break;
                    case DataType.TypeGuid:
                        if (Value.Payload.Count() == 4) { returnValue = GetAsDateTime(); }
                        break;
                    case DataType.TypeUnknown:
                        returnValue = Value;
                        break;
                    default:
                        returnValue = GetAsDouble();
                        break;
                }

                if (returnValue != null)
                {
                    returnValueAsObj = System.Convert.ChangeType(returnValue, typeof(uint));
                }
            }
            catch (System.InvalidCastException) { returnValueAsObj = returnValue; }
            catch (System.FormatException) { returnValueAsObj = returnValue; }
            catch (System.OverflowException) { returnValueAsObj = returnValue; }

            return returnValueAsObj;
        }
    }
}
