using System;
using System.CodeDom.Compiler;
using System.Linq;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Common;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Contracts;

namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Common
{
    public partial class VariantReader
    {
        [GeneratedCode("Manually Avoid Code Metrics", "0.0.0.0")]
        public Object GetAsBoolArray()
        {   
            Array preCast = null;
            switch (GetVariantType())
            {
                case DataType.TypeBool:
                case DataType.TypeBoolArray:
                    if (Value.Payload.Count() >= 1)
                    {
                        var columns = (Value.Length / 1);
                        var _ret = new bool[columns];
                        int increment = 0;
                        for(int index=0; index<Value.Length; index++)
                        {
                            _ret[index] =  BitConverter.ToBoolean(Value.Payload, increment);
                            increment = increment + 1;
                        }// end for
                        return _ret;
                    }// end if
                    break;
                case DataType.TypeDuration:
                case DataType.TypeDurationArray:
                    preCast = (TimeSpan[])GetAsDurationArray();
                break;
                case DataType.TypeByte:
                case DataType.TypeByteString:
                case DataType.TypeByteArray:
                case DataType.TypeByteStringArray:
                    preCast = (byte[])GetAsByteArray();
                break;
                case DataType.TypeSByte:
                case DataType.TypeSByteArray:
                    preCast = (sbyte[])GetAsSByteArray();
                break;
                case DataType.TypeInt16:
                case DataType.TypeInt16Array:
                    preCast = (short[])GetAsInt16Array();
                break;
                case DataType.TypeUInt16:
                case DataType.TypeUInt16Array:
                    preCast = (ushort[])GetAsUInt16Array();
                break;
                case DataType.TypeInt32:
                case DataType.TypeInt32Array:
                    preCast = (int[])GetAsInt32Array();
                break;
                case DataType.TypeUInt32:
                case DataType.TypeUInt32Array:
                    preCast = (uint[])GetAsUInt32Array();
                break;
                case DataType.TypeInt64:
                case DataType.TypeInt64Array:
                    preCast = (long[])GetAsInt64Array();
                break;
                case DataType.TypeUInt64:
                case DataType.TypeUInt64Array:
                    preCast = (ulong[])GetAsUInt64Array();
                break;
                case DataType.TypeFloat:
                case DataType.TypeFloatArray:
                    preCast = (float[])GetAsFloatArray();
                break;
                case DataType.TypeDouble:
                case DataType.TypeDoubleArray:
                    preCast = (double[])GetAsDoubleArray();
                break;
                case DataType.TypeString:
                case DataType.TypeLocalizedText:
                case DataType.TypeStringArray:
                case DataType.TypeLocalizedTextArray:
                    preCast = (string[])GetAsStringArray();
                break;
                case DataType.TypeDateTime:
                case DataType.TypeDateTimeArray:
                    preCast = (DateTime[])GetAsDateTimeArray();
                break;
                case DataType.TypeGuid:
                case DataType.TypeGuidArray:
                    preCast = (Guid[])GetAsGuidArray();
                break;
                case DataType.TypeChar:                
                break;
                case DataType.TypeLocaleID:                
                break;
                case DataType.TypeErrorStatus:                
                break;
                case DataType.TypeEnum:                
                break;
                case DataType.TypeCharArray:                
                break;
                case DataType.TypeLocaleIDArray:                
                break;
                case DataType.TypeUnknown:
                break;
            }// end switch
            if(preCast != null)
            {

                var inputArray = preCast; //We only gather the precast array not the just the root objects.
                var retValArray = new bool[inputArray.Length];
                for(int index=0; index<retValArray.Length; index++)
                {
                    try
                    {
                        retValArray[index] = (bool)Convert.ChangeType(inputArray.GetValue(index),typeof(bool));
                    } catch (InvalidCastException) 
                    {
                        return preCast;
                    } catch (FormatException) 
                    {
                        return preCast;
                    } catch (OverflowException) 
                    {
                        return preCast;
                    }
                }//end for
                return retValArray;
            }
            return new bool[0];
        }
        [GeneratedCode("Manually Avoid Code Metrics", "0.0.0.0")]
        public Object GetAsSByteArray()
        {   
            Array preCast = null;
            switch (GetVariantType())
            {
                case DataType.TypeBool:
                case DataType.TypeBoolArray:
                    preCast = (bool[])GetAsBoolArray();
                break;
                case DataType.TypeDuration:
                case DataType.TypeDurationArray:
                    preCast = (TimeSpan[])GetAsDurationArray();
                break;
                case DataType.TypeByte:
                case DataType.TypeByteString:
                case DataType.TypeByteArray:
                case DataType.TypeByteStringArray:
                    preCast = (byte[])GetAsByteArray();
                break;
                case DataType.TypeSByte:
                case DataType.TypeSByteArray:
                    if (Value.Payload.Count() >= 1)
                    {//Handle both the array and single case.
                        var sbytes = (Value.Length);
                        var _ret = new sbyte[sbytes];
                        int increment = 0;
                        for(int index=0; index<Value.Length ; index++)
                        {
                                _ret[index] = (sbyte)Value.Payload[increment];
                                increment = increment + 1;
                        }// end for
                        return _ret;
                    }// end if
                break;
                case DataType.TypeInt16:
                case DataType.TypeInt16Array:
                    preCast = (short[])GetAsInt16Array();
                break;
                case DataType.TypeUInt16:
                case DataType.TypeUInt16Array:
                    preCast = (ushort[])GetAsUInt16Array();
                break;
                case DataType.TypeInt32:
                case DataType.TypeInt32Array:
                    preCast = (int[])GetAsInt32Array();
                break;
                case DataType.TypeUInt32:
                case DataType.TypeUInt32Array:
                    preCast = (uint[])GetAsUInt32Array();
                break;
                case DataType.TypeInt64:
                case DataType.TypeInt64Array:
                    preCast = (long[])GetAsInt64Array();
                break;
                case DataType.TypeUInt64:
                case DataType.TypeUInt64Array:
                    preCast = (ulong[])GetAsUInt64Array();
                break;
                case DataType.TypeFloat:
                case DataType.TypeFloatArray:
                    preCast = (float[])GetAsFloatArray();
                break;
                case DataType.TypeDouble:
                case DataType.TypeDoubleArray:
                    preCast = (double[])GetAsDoubleArray();
                break;
                case DataType.TypeString:
                case DataType.TypeLocalizedText:
                case DataType.TypeStringArray:
                case DataType.TypeLocalizedTextArray:
                    preCast = (string[])GetAsStringArray();
                break;
                case DataType.TypeDateTime:
                case DataType.TypeDateTimeArray:
                    preCast = (DateTime[])GetAsDateTimeArray();
                break;
                case DataType.TypeGuid:
                case DataType.TypeGuidArray:
                    preCast = (Guid[])GetAsGuidArray();
                break;
                case DataType.TypeChar:                
                break;
                case DataType.TypeLocaleID:                
                break;
                case DataType.TypeErrorStatus:                
                break;
                case DataType.TypeEnum:                
                break;
                case DataType.TypeCharArray:                
                break;
                case DataType.TypeLocaleIDArray:                
                break;
                case DataType.TypeUnknown:
                break;
            }// end switch
            if( preCast != null)
            {
                var inputArray = preCast; //We only gather the precast array not the just the root objects.
                var retValArray = new sbyte[inputArray.Length];
           
                for(int index=0; index<retValArray.Length; index++)
                {
                    try
                    {
                        retValArray[index] = (sbyte)Convert.ChangeType(inputArray.GetValue(index),typeof(sbyte));
                    } catch (InvalidCastException) 
                    {
                        return preCast;
                    } catch (FormatException) 
                    {
                        return preCast;
                    } catch (OverflowException) 
                    {
                        return preCast;
                    }
                }//end for
                return retValArray;
            }
            return new sbyte[0];
        }

    }
}
