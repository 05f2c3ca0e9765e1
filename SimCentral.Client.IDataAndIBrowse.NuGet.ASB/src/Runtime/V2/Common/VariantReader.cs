namespace SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Common
{
	#region Using Directives

	using Browse.V1.Common;
	using Contracts;

	using System;
	using System.CodeDom.Compiler;
	using System.Linq;
	using System.Diagnostics.CodeAnalysis;
	using System.Text.Json;

	#endregion

	public partial class VariantReader
	{
		#region GetAsInt32Array

		/// <summary>
		/// Gets the payload as an array of int 32 values.
		/// </summary>
		/// <returns></returns>
		[GeneratedCode("Manually Avoid Code Metrics", "0.0.0.0")]
		public object GetAsInt32Array()
		{
			Array payloadArray = null;

			DataType type = this.GetVariantType();

			switch (type)
			{
				case DataType.TypeBoolArray:
				case DataType.TypeBool:
				{
					payloadArray = (bool[])this.GetAsBoolArray();
					break;
				}
				case DataType.TypeDurationArray:
				case DataType.TypeDuration:
				{
					payloadArray = (TimeSpan[])this.GetAsDurationArray();
					break;
				}
				case DataType.TypeByteStringArray:
				case DataType.TypeByteArray:
				case DataType.TypeByteString:
				case DataType.TypeByte:
				{
					payloadArray = (byte[])this.GetAsByteArray();
					break;
				}
				case DataType.TypeSByteArray:
				case DataType.TypeSByte:
				{
					payloadArray = (sbyte[])this.GetAsSByteArray();

					break;
				}
				case DataType.TypeInt16Array:
				case DataType.TypeInt16:
				{
					payloadArray = (Int16[])this.GetAsInt16Array();
					break;
				}
				case DataType.TypeUInt16Array:
				case DataType.TypeUInt16:
				{
					payloadArray = (UInt16[])this.GetAsUInt16Array();
					break;
				}
				case DataType.TypeInt32Array:
				case DataType.TypeInt32:

					if (this.Value.Payload.Count() >= 4)
					{
						int length = this.Value.Length/4;
						Int32[] results = new Int32[length];
						int j = 0, k = 0;

						while (j < this.Value.Length)
						{
							results[k] = BitConverter.ToInt32(this.Value.Payload, j);
							j += 4;
							k += 1;
						}
						return results;
					}
					else
					{
						return new Int32[0];
					}

				case DataType.TypeUInt32Array:
				case DataType.TypeUInt32:
				{
					payloadArray = (UInt32[])this.GetAsUInt32Array();
						break;
				}
				case DataType.TypeInt64Array:
				case DataType.TypeInt64:
				{
					payloadArray = (Int64[])this.GetAsInt64Array();
						break;
				}
				case DataType.TypeUInt64Array:
				case DataType.TypeUInt64:
				{
					payloadArray = (UInt64[])this.GetAsUInt64Array();
						break;
				}
				case DataType.TypeFloatArray:
				case DataType.TypeFloat:
				{
					payloadArray = (Single[])this.GetAsFloatArray();
						break;
				}
				case DataType.TypeDoubleArray:
				case DataType.TypeDouble:
				{
					payloadArray = (Double[])this.GetAsDoubleArray();
						break;
				}
				case DataType.TypeStringArray:
				case DataType.TypeLocalizedTextArray:
				case DataType.TypeString:
				case DataType.TypeLocalizedText:
				{
					payloadArray = (string[])this.GetAsStringArray();
					break;
				}
				case DataType.TypeDateTimeArray:
				case DataType.TypeDateTime:
				{
					payloadArray = (DateTime[])this.GetAsDateTimeArray();
					break;
				}
				case DataType.TypeGuidArray:
				case DataType.TypeGuid:
				{
					payloadArray = (Guid[])this.GetAsGuidArray();
					break;
				}
                case DataType.TypeChar:
                {
                    break;
                }
                case DataType.TypeLocaleID:
                {
                    break;
                }
                case DataType.TypeErrorStatus:
                {
                    break;
                }
                case DataType.TypeEnum:
                {
                    break;
                }
                case DataType.TypeCharArray:
                {
                    break;
                }
				case DataType.TypeLocaleIDArray:
				{
					break;
				}
				case DataType.TypeUnknown:
				{
					break;
				}
            }

			if (payloadArray != null)
			{
				var results = new Int32[payloadArray.Length];

				for (int i = 0; i < results.Length; i++)
				{
					try
					{
						results[i] = (int)Convert.ChangeType(payloadArray.GetValue(i), typeof(Int32));
					}
					catch (InvalidCastException)
					{
						return payloadArray;
					}
					catch (FormatException)
					{
						return payloadArray;
					}
					catch (OverflowException)
					{
						return payloadArray;
					}
				}
				return results;
			}
			return payloadArray;
		}
		#endregion

		#region GetAsByteArray

		/// <summary>
		/// Gets the payload as an array of byte values.
		/// </summary>
		/// <returns></returns>
		[GeneratedCode("Manually Avoid Code Metrics", "0.0.0.0")]
		public object GetAsByteArray()
		{
			Array payloadArray = null;

			DataType type = this.GetVariantType();

			switch (type)
			{
				case DataType.TypeBoolArray:
				case DataType.TypeBool:
				{
					payloadArray = (bool[])this.GetAsBoolArray();
					break;
				}
				case DataType.TypeDurationArray:
				case DataType.TypeDuration:
				{
					payloadArray = (TimeSpan[])this.GetAsDurationArray();
					break;
				}
				case DataType.TypeByteStringArray:
				case DataType.TypeByteArray:
				case DataType.TypeByteString:
				case DataType.TypeByte:
				{
                    if (this.Value.Payload.Count() >= 1)
                    {
				        return this.Value.Payload;
                    }
				    break;
				}
				case DataType.TypeSByteArray:
				case DataType.TypeSByte:
				{
					payloadArray = (sbyte[])this.GetAsSByteArray();

                        break;
                }
                case DataType.TypeInt16Array:
                case DataType.TypeInt16:
                {
                        payloadArray = (Int16[])this.GetAsInt16Array();
                        break;
                    }
                case DataType.TypeUInt16Array:
				case DataType.TypeUInt16:
				{
					payloadArray = (UInt16[])this.GetAsUInt16Array();
					break;
				}
				case DataType.TypeInt32Array:
				case DataType.TypeInt32:
				{
					payloadArray = (Int32[])this.GetAsInt32Array();
					break;
				}
				case DataType.TypeUInt32Array:
				case DataType.TypeUInt32:
				{
					payloadArray = (UInt32[])this.GetAsUInt32Array();

						break;
				}
				case DataType.TypeInt64Array:
				case DataType.TypeInt64:
				{
                    payloadArray = (Int64[])this.GetAsInt64Array();
                    break;
				}
				case DataType.TypeUInt64Array:
				case DataType.TypeUInt64:
				{
					payloadArray = (UInt64[])this.GetAsUInt64Array();
						break;
				}
				case DataType.TypeFloatArray:
				case DataType.TypeFloat:
				{
					payloadArray = (Single[])this.GetAsFloatArray();
						break;
				}
				case DataType.TypeDoubleArray:
				case DataType.TypeDouble:
				{
					payloadArray = (Double[])this.GetAsDoubleArray();
						break;
				}
				case DataType.TypeStringArray:
				case DataType.TypeLocalizedTextArray:
				case DataType.TypeString:
				case DataType.TypeLocalizedText:
				{
					payloadArray = (string[])this.GetAsStringArray();
					break;
				}
				case DataType.TypeDateTimeArray:
				case DataType.TypeDateTime:
				{
					payloadArray = (DateTime[])this.GetAsDateTimeArray();
					break;
				}
				case DataType.TypeGuidArray:
				case DataType.TypeGuid:
				{
					payloadArray = (Guid[])this.GetAsGuidArray();
					break;
				}
				case DataType.TypeChar:
				{
					break;
				}
				case DataType.TypeLocaleID:
				{
					break;
				}
				case DataType.TypeErrorStatus:
				{
					break;
				}
				case DataType.TypeEnum:
				{
					break;
				}
				case DataType.TypeCharArray:
				{
					break;
				}
				case DataType.TypeLocaleIDArray:
				{
					break;
				}
				case DataType.TypeUnknown:
				{
					break;
				}
			}

			if (payloadArray != null)
			{
				var results = new byte[payloadArray.Length];

				for (int i = 0; i < results.Length; i++)
				{
					try
					{
						results[i] = (byte)Convert.ChangeType(payloadArray.GetValue(i), typeof(byte));
					}
					catch (InvalidCastException)
					{
						return payloadArray;
					}
					catch (FormatException)
					{
						return payloadArray;
					}
					catch (OverflowException)
					{
						return payloadArray;
					}
				}
				return results;
			}
			return payloadArray;
		}
		#endregion

		/// <summary>
		/// Gets the payload as an array of char values.
		/// </summary>
		/// <returns></returns>
		[GeneratedCode("Manually Avoid Code Metrics", "0.0.0.0")]
		public Char[] GetAsCharArray()
		{
			if (this.Value.Payload.Count() >= 2)
			{
				int length = this.Value.Length/2;
				Char[] results = new Char[length];
				int j = 0, k = 0;

				while (j < this.Value.Length)
				{
					results[k] = BitConverter.ToChar(this.Value.Payload, j);
					j += 2;
					k += 1;
				}
				return results;
			}

			return new Char[0];
		}
	}
}
