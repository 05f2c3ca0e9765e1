using System;
using System.CodeDom.Compiler;
using System.Linq;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Common;

namespace SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Common
{
	public partial class VariantReader
	{
		[GeneratedCode("Manually Avoid Code Metrics", "0.0.0.0")]
		public object GetAsInt16Array()
		{
			Array output = null;
			DataType type = GetVariantType();
			
			switch (type)
			{
				case DataType.TypeBool:
				case DataType.TypeBoolArray: output = (bool[])GetAsBoolArray(); break;
				case DataType.TypeDuration:
				case DataType.TypeDurationArray: output = (TimeSpan[])GetAsDurationArray(); break;
				case DataType.TypeByte:
				case DataType.TypeByteString:
				case DataType.TypeByteArray: output = (byte[])GetAsByteArray(); break;
				case DataType.TypeSByte:
				case DataType.TypeSByteArray: output = (sbyte[])GetAsSByteArray(); break;
				case DataType.TypeInt16:
				case DataType.TypeInt16Array:
				{
					// Array of Int16 (short)
					const int byteSize = 2;

					if (Value.Payload.Count() >= byteSize)
					{
						int maxIn16ArraySize = Value.Length / byteSize;
						var v = new short[maxIn16ArraySize];

						for (int i = 0, j = 0; i < Value.Length; i += byteSize, j++)
						{
							v[j] = BitConverter.ToInt16(Value.Payload, i);
						}

						return v;
					}

					break;
				}
				case DataType.TypeUInt16:
				case DataType.TypeUInt16Array: output = (ushort[])GetAsUInt16Array(); break;
				case DataType.TypeInt32:
				case DataType.TypeInt32Array: output = (int[])GetAsInt32Array(); break;
				case DataType.TypeUInt32:
				case DataType.TypeUInt32Array: output = (uint[])GetAsUInt32Array(); break;
				case DataType.TypeInt64:
				case DataType.TypeInt64Array: output = (long[])GetAsInt64Array(); break;
				case DataType.TypeUInt64:
				case DataType.TypeUInt64Array: output = (ulong[])GetAsUInt64Array(); break;
				case DataType.TypeFloat:
				case DataType.TypeFloatArray: output = (float[])GetAsFloatArray(); break;
				case DataType.TypeDouble:
				case DataType.TypeDoubleArray:  output = (double[])GetAsDoubleArray(); break;
				case DataType.TypeString:
				case DataType.TypeLocalizedText:
				case DataType.TypeStringArray:
				case DataType.TypeLocalizedTextArray: output = (string[])GetAsStringArray(); break;
				case DataType.TypeDateTime:
				case DataType.TypeDateTimeArray: output = (DateTime[])GetAsDateTimeArray(); break;
				case DataType.TypeGuid:
				case DataType.TypeGuidArray: output = (Guid[])GetAsGuidArray(); break;
				case DataType.TypeChar:
				case DataType.TypeLocaleID:
				case DataType.TypeErrorStatus:
				case DataType.TypeEnum:
				case DataType.TypeCharArray:
				case DataType.TypeByteStringArray:
				case DataType.TypeLocaleIDArray:
				case DataType.TypeUnknown: // This means that we have a variant of null values => write null
				default: break;
			}
			
			if (output != null)
			{
				var shortArray = new short[output.Length];
				for (int i = 0; i < shortArray.Length; i++)
				{
					try
					{
						shortArray[i] = (short)Convert.ChangeType(output.GetValue(i), typeof(short));
					}
					catch (InvalidCastException)
					{
						return output;
					}
					catch (FormatException)
					{
						return output;
					}
					catch (OverflowException)
					{
						return output;
					}
				}

				return shortArray;
			}

			return output;
		}

		[GeneratedCode("Manually Avoid Code Metrics", "0.0.0.0")]
		public object GetAsUInt16Array()
		{
			Array output = null;
			var type = GetVariantType();

			switch (type)
			{
				case DataType.TypeBool:
				case DataType.TypeBoolArray: output = (bool[])GetAsBoolArray(); break;
				case DataType.TypeDuration:
				case DataType.TypeDurationArray: output = (TimeSpan[])GetAsDurationArray(); break;
				case DataType.TypeByte:
				case DataType.TypeByteString:
				case DataType.TypeByteArray:
				case DataType.TypeByteStringArray: output = (byte[])GetAsByteArray(); break;
				case DataType.TypeSByte:
				case DataType.TypeSByteArray: output = (sbyte[])GetAsSByteArray(); break;
				case DataType.TypeInt16:
				case DataType.TypeInt16Array: output = (short[])GetAsInt16Array(); break;
				case DataType.TypeUInt16:
				case DataType.TypeUInt16Array:
				{
					// Array of UInt16 (ushort)
					const int byteSize = 2;

					if (Value.Payload.Count() >= byteSize)
					{
						int maxUIn16ArraySize = Value.Length / byteSize;
						var v = new ushort[maxUIn16ArraySize];

						for (int i = 0, j = 0; i < Value.Length; i += byteSize, j++)
						{
							v[j] = BitConverter.ToUInt16(Value.Payload, i);
						}

						return v;
					}

					break;
				}
				case DataType.TypeInt32:
				case DataType.TypeInt32Array: output = (int[])GetAsInt32Array(); break;
				case DataType.TypeUInt32:
				case DataType.TypeUInt32Array: output = (uint[])GetAsUInt32Array(); break;
				case DataType.TypeInt64:
				case DataType.TypeInt64Array: output = (long[])GetAsInt64Array(); break;
				case DataType.TypeUInt64:
				case DataType.TypeUInt64Array: output = (ulong[])GetAsUInt64Array(); break;
				case DataType.TypeFloat:
				case DataType.TypeFloatArray: output = (float[])GetAsFloatArray(); break;
				case DataType.TypeDouble:
				case DataType.TypeDoubleArray:  output = (double[])GetAsDoubleArray(); break;
				case DataType.TypeString:
				case DataType.TypeLocalizedText:
				case DataType.TypeStringArray:
				case DataType.TypeLocalizedTextArray: output = (string[])GetAsStringArray(); break;
				case DataType.TypeDateTime:
				case DataType.TypeDateTimeArray: output = (DateTime[])GetAsDateTimeArray(); break;
				case DataType.TypeGuid:
				case DataType.TypeGuidArray: output = (Guid[])GetAsGuidArray(); break;
				case DataType.TypeChar:
				case DataType.TypeLocaleID:
				case DataType.TypeErrorStatus:
				case DataType.TypeEnum:
				case DataType.TypeCharArray:
				case DataType.TypeLocaleIDArray:
				case DataType.TypeUnknown: // This means that we have a variant of null values => write null
				default: break;
			}

			if (output != null)
			{
				var ushortArray = new ushort[output.Length];
				for (int i = 0; i < ushortArray.Length; i++)
				{
					try
					{
						ushortArray[i] = (ushort)Convert.ChangeType(output.GetValue(i), typeof(ushort));
					}
					catch (InvalidCastException)
					{
						return output;
					}
					catch (FormatException)
					{
						return output;
					}
					catch (OverflowException)
					{
						return output;
					}
				}

				return ushortArray;
			}

			return output;
		}
	}
}
