using System;
using SimCentral.Client.IConfig.NuGet.ASB.Common.Extensions;

namespace SimCentral.Client.IConfig.NuGet.ASB.SOAP.Common
{
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18033")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.asb.iom:3")]
    public class VariantValue : object, System.ComponentModel.INotifyPropertyChanged, System.IComparable
    {
        
        private object itemField;
        
        private VariantValueDataType dataTypeField;
        
        [System.Xml.Serialization.XmlElementAttribute("TypeAnyUri", typeof(string), DataType="anyURI", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("TypeBase64Binary", typeof(byte[]), DataType="base64Binary", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("TypeBoolean", typeof(bool), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("TypeByte", typeof(sbyte), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("TypeChar", typeof(ushort), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("TypeDate", typeof(System.DateTime), DataType="date", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("TypeDateTime", typeof(System.DateTime), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("TypeDecimal", typeof(decimal), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("TypeDouble", typeof(double), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("TypeDuration", typeof(string), DataType="duration", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("TypeFloat", typeof(float), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("TypeGDay", typeof(string), DataType="gDay", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("TypeGMonth", typeof(string), DataType="gMonth", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("TypeGMonthDay", typeof(string), DataType="gMonthDay", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("TypeGYear", typeof(string), DataType="gYear", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("TypeGYearMonth", typeof(string), DataType="gYearMonth", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("TypeGuid", typeof(System.Guid), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("TypeHexBinary", typeof(byte[]), DataType="hexBinary", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("TypeInt", typeof(int), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("TypeInteger", typeof(string), DataType="integer", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("TypeLanguage", typeof(string), DataType="language", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("TypeLong", typeof(long), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("TypeNegativeInteger", typeof(string), DataType="negativeInteger", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("TypeNonNegativeInteger", typeof(string), DataType="nonNegativeInteger", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("TypeNonPositiveInteger", typeof(string), DataType="nonPositiveInteger", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("TypeNormalizedString", typeof(string), DataType="normalizedString", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("TypePositiveInteger", typeof(string), DataType="positiveInteger", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("TypeQName", typeof(System.Xml.XmlQualifiedName), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("TypeShort", typeof(short), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("TypeString", typeof(string), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("TypeTime", typeof(System.DateTime), DataType="time", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("TypeToken", typeof(string), DataType="token", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("TypeUnsignedByte", typeof(byte), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("TypeUnsignedInt", typeof(uint), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("TypeUnsignedLong", typeof(ulong), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("TypeUnsignedShort", typeof(ushort), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("TypeVariantValueArray", typeof(VariantValueArray), Order=0)]
        [System.Xml.Serialization.XmlChoiceIdentifierAttribute("DataType")]
        public object Item {
            get {
                return this.itemField;
            }
            set {
                this.itemField = value;
                this.RaisePropertyChanged("Item");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public VariantValueDataType DataType {
            get {
                return this.dataTypeField;
            }
            set {
                this.dataTypeField = value;
                this.RaisePropertyChanged("DataType");
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged([System.Runtime.CompilerServices.CallerMemberNameAttribute()] string propertyName = null) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        public bool IsUri()
        {
            bool result = true;

            try
            {
                if (this.Item is string)
                {
                    System.Uri test = new System.Uri((this.Item as string));
                }
                else
                {
                    System.Uri test = (System.Uri)this.Item;
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }
        public System.Uri GetUri()
        {
                            System.Uri result = null;

            try
            {
                if (this.Item is string)
                {
                    result = new System.Uri(this.Item as string);
                }
                else
                {
                    result = (System.Uri)this.Item;
                }
            }
            catch
            {
                result = null;
            }

            return result;
        }
        public void SetUri(System.Uri typedValue)
        {
            this.DataType = VariantValueDataType.TypeAnyUri;
            
            this.Item = typedValue.ToString();
        }

        public void SetUri(string typedValue)
        {
            this.DataType = VariantValueDataType.TypeAnyUri;
            
            try
            {
                this.Item = new System.Uri(typedValue).ToString();
            }
            catch
            {
                this.Item = String.Empty;
            }
        }


        public bool IsByteArray()
        {
            bool result = true;

            try
            {
                if (this.Item is string)
                {
                    System.Byte[] test = (this.Item as string).FromBase64ToByteArray();
                }
                else
                {
                    System.Byte[] test = (System.Byte[])this.Item;
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }
        public System.Byte[] GetByteArray()
        {
                            System.Byte[] result = null;

            try
            {
                if (this.Item is string)
                {
                    result = (this.Item as string).FromBase64ToByteArray();
                }
                else
                {
                    result = (System.Byte[])this.Item;
                }
            }
            catch
            {
                result = null;
            }

            return result;
        }
        public void SetByteArray(System.Byte[] typedValue)
        {
            this.DataType = VariantValueDataType.TypeBase64Binary;
            
            this.Item = typedValue;
        }

        public void SetByteArray(string typedValue)
        {
            this.DataType = VariantValueDataType.TypeBase64Binary;
            
            try
            {
                this.Item = typedValue.FromBase64ToByteArray();
            }
            catch
            {
                this.Item = null;
            }
        }


        public bool IsBoolean()
        {
            bool result = true;

            try
            {
                if (this.Item is string)
                {
                    bool typeVal;
                    if (!bool.TryParse((this.Item as string), out typeVal))
                    {
                        result = false;
                    }
                }
                else
                {
                    bool test = (bool)this.Item;
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }
        public bool GetBoolean()
        {
            bool result = false;

            try
            {
                if (this.Item is string)
                {
                    if (!bool.TryParse((this.Item as string), out result))
                    {
                        result = false;
                    }
                }
                else
                {
                    result = (bool)this.Item;
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }
        public void SetBoolean(bool typedValue)
        {
            this.DataType = VariantValueDataType.TypeBoolean;
            
            this.Item = typedValue;
        }

        public void SetBoolean(string typedValue)
        {
            this.DataType = VariantValueDataType.TypeBoolean;
            
            try
            {
                bool result;
                if (bool.TryParse(typedValue, out result))
                {
                    this.Item = result;
                }
                else
                {
                    this.Item = false;
                }
            }
            catch
            {
                this.Item = false;
            }
        }


        public bool IsByte()
        {
            bool result = true;

            try
            {
                if (this.Item is string)
                {
                    sbyte typeVal;
                    if (!sbyte.TryParse((this.Item as string), out typeVal))
                    {
                        result = false;
                    }
                }
                else
                {
                    sbyte test = (sbyte)this.Item;
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }
        public sbyte GetByte()
        {
            sbyte result = 0;

            try
            {
                if (this.Item is string)
                {
                    if (!sbyte.TryParse((this.Item as string), out result))
                    {
                        result = 0;
                    }
                }
                else
                {
                    result = (sbyte)this.Item;
                }
            }
            catch
            {
                result = 0;
            }

            return result;
        }
        public void SetByte(sbyte typedValue)
        {
            this.DataType = VariantValueDataType.TypeByte;
            
            this.Item = typedValue;
        }

        public void SetByte(string typedValue)
        {
            this.DataType = VariantValueDataType.TypeByte;
            
            try
            {
                sbyte result;
                if (sbyte.TryParse(typedValue, out result))
                {
                    this.Item = result;
                }
            }
            catch
            {
                this.Item = (sbyte) 0;
            }
        }


        public bool IsDateTime()
        {
            bool result = true;

            try
            {
                if (this.Item is string)
                {
                    System.DateTime typeVal;
                    if (!System.DateTime.TryParse((this.Item as string), out typeVal))
                    {
                        result = false;
                    }
                }
                else
                {
                    System.DateTime test = (System.DateTime)this.Item;
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }
        public System.DateTime GetDateTime()
        {
                            System.DateTime result = default(System.DateTime);

            try
            {
                if (this.Item is string)
                {
                    if (!System.DateTime.TryParse((this.Item as string), out result))
                    {
                        result = default(System.DateTime);
                    }
                }
                else
                {
                    result = (System.DateTime)this.Item;
                }
            }
            catch
            {
                result = default(System.DateTime);
            }

            return result;
        }
        public void SetDateTime(System.DateTime typedValue)
        {
            this.DataType = VariantValueDataType.TypeDateTime;
            
            this.Item = typedValue;
        }

        public void SetDateTime(string typedValue)
        {
            this.DataType = VariantValueDataType.TypeDateTime;
            
            try
            {
                System.DateTime result;
                if (System.DateTime.TryParse(typedValue, out result))
                {
                    this.Item = result;
                }
                else
                {
                    this.Item = default(System.DateTime);
                }
            }
            catch
            {
                this.Item = default(System.DateTime);
            }
        }


        public bool IsChar()
        {
            bool result = true;

            try
            {
                if (this.Item is string)
                {
                    ushort test = (this.Item as string)[0];
                }
                else
                {
                    ushort test = (ushort)this.Item;
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }
        public char GetChar()
        {
                            char result = char.MinValue;

            try
            {
                if (this.Item is string)
                {
                    result = (this.Item as string)[0];
                }
                else
                {
                    result = (char) (ushort)this.Item;
                }
            }
            catch
            {
                result = char.MinValue;
            }

            return result;
        }
        public void SetChar(char typedValue)
        {
            this.DataType = VariantValueDataType.TypeChar;
            
            this.Item = (ushort) typedValue;
        }

        public void SetChar(string typedValue)
        {
            this.DataType = VariantValueDataType.TypeChar;
            
            try
            {
                this.Item = (ushort)typedValue[0];
            }
            catch
            {
                this.Item = ushort.MinValue;
            }
        }


        public bool IsDate()
        {
            bool result = true;

            try
            {
                if (this.Item is string)
                {
                    System.DateTime typeVal;
                    if (!System.DateTime.TryParse((this.Item as string), out typeVal))
                    {
                        result = false;
                    }
                }
                else
                {
                    System.DateTime test = (System.DateTime)this.Item;
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }
        public System.DateTime GetDate()
        {
                            System.DateTime result = default(System.DateTime).Date;

            try
            {
                if (this.Item is string)
                {
                    if (!System.DateTime.TryParse((this.Item as string), out result))
                    {
                        result = default(System.DateTime).Date;
                    }
                }
                else
                {
                    result = ((System.DateTime)this.Item).Date;
                }
            }
            catch
            {
                result = default(System.DateTime).Date;
            }

            return result;
        }
        public void SetDate(System.DateTime typedValue)
        {
            this.DataType = VariantValueDataType.TypeDate;
            
            this.Item = typedValue.Date;
        }

        public void SetDate(string typedValue)
        {
            this.DataType = VariantValueDataType.TypeDate;
            
            try
            {
                System.DateTime result;
                if (System.DateTime.TryParse(typedValue, out result))
                {
                    this.Item = result.Date;
                }
            }
            catch
            {
                this.Item = default(System.DateTime).Date;
            }
        }


        public bool IsDecimal()
        {
            bool result = true;

            try
            {
                if (this.Item is string)
                {
                    decimal typeVal;
                    if (!decimal.TryParse((this.Item as string), out typeVal))
                    {
                        result = false;
                    }
                }
                else
                {
                    decimal test = (decimal)this.Item;
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }
        public decimal GetDecimal()
        {
                            decimal result = default(decimal);

            try
            {
                if (this.Item is string)
                {
                    if (!decimal.TryParse((this.Item as string), out result))
                    {
                        result = default(decimal);
                    }
                }
                else
                {
                    result = (decimal)this.Item;
                }
            }
            catch
            {
                result = default(decimal);
            }

            return result;
        }
        public void SetDecimal(decimal typedValue)
        {
            this.DataType = VariantValueDataType.TypeDecimal;
            
            this.Item = typedValue;
        }

        public void SetDecimal(string typedValue)
        {
            this.DataType = VariantValueDataType.TypeDecimal;
            
            try
            {
                decimal result;
                if (decimal.TryParse(typedValue, out result))
                {
                    this.Item = result;
                }
            }
            catch
            {
                this.Item = decimal.Zero;
            }
        }


        public bool IsDouble()
        {
            bool result = true;

            try
            {
                if (this.Item is string)
                {
                    double typeVal;
                    if (!double.TryParse((this.Item as string), out typeVal))
                    {
                        result = false;
                    }
                }
                else
                {
                    double test = (double)this.Item;
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }
        public double GetDouble()
        {
                            double result = 0d;

            try
            {
                if (this.Item is string)
                {
                    if (!double.TryParse((this.Item as string), out result))
                    {
                        result = 0d;
                    }
                }
                else
                {
                    result = (double)this.Item;
                }
            }
            catch
            {
                result = 0d;
            }

            return result;
        }
        public void SetDouble(double typedValue)
        {
            this.DataType = VariantValueDataType.TypeDouble;
            
            this.Item = typedValue;
        }

        public void SetDouble(string typedValue)
        {
            this.DataType = VariantValueDataType.TypeDouble;
            
            try
            {
                double result;
                if (double.TryParse(typedValue, out result))
                {
                    this.Item = result;
                }
                else
                {
                    this.Item = 0d;
                }
            }
            catch
            {
                this.Item = 0d;
            }
        }


        public bool IsDuration()
        {
            bool result = true;

            try
            {
                if (this.Item is string)
                {
                    System.TimeSpan typeVal;
                    if (!System.TimeSpan.TryParse((this.Item as string), out typeVal))
                    {
                        typeVal = System.Xml.XmlConvert.ToTimeSpan(this.Item as string);
                    }
                }
                else
                {
                    System.TimeSpan test = (System.TimeSpan)this.Item;
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }
        public System.TimeSpan GetDuration()
        {
                            System.TimeSpan result = default(System.TimeSpan);

            try
            {
                if (this.Item is string)
                {
                    if (!System.TimeSpan.TryParse((this.Item as string), out result))
                    {
                        result = System.Xml.XmlConvert.ToTimeSpan(this.Item as string);
                    }
                }
                else
                {
                    result = (System.TimeSpan)this.Item;
                }
            }
            catch
            {
                result = default(System.TimeSpan);
            }

            return result;
        }
        public void SetDuration(System.TimeSpan typedValue)
        {
            this.DataType = VariantValueDataType.TypeDuration;
            
            this.Item = System.Xml.XmlConvert.ToString(typedValue);
        }

        public void SetDuration(string typedValue)
        {
            this.DataType = VariantValueDataType.TypeDuration;
            
            try
            {
                System.TimeSpan value;
                if (!TimeSpan.TryParse(typedValue, out value))
                {
                    value = System.Xml.XmlConvert.ToTimeSpan(typedValue);
                }
                this.Item = System.Xml.XmlConvert.ToString(value);
            }
            catch
            {
                this.Item = System.Xml.XmlConvert.ToString(default(System.TimeSpan));
            }
        }


        public bool IsFloat()
        {
            bool result = true;

            try
            {
                if (this.Item is string)
                {
                    float typeVal;
                    if (!float.TryParse((this.Item as string), out typeVal))
                    {
                        result = false;
                    }
                }
                else
                {
                    float test = (float)this.Item;
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }
        public float GetFloat()
        {
                            float result = 0f;

            try
            {
                if (this.Item is string)
                {
                    if (!float.TryParse((this.Item as string), out result))
                    {
                        result = 0f;
                    }
                }
                else
                {
                    result = (float)this.Item;
                }
            }
            catch
            {
                result = 0f;
            }

            return result;
        }
        public void SetFloat(float typedValue)
        {
            this.DataType = VariantValueDataType.TypeFloat;
            
            this.Item = typedValue;
        }

        public void SetFloat(string typedValue)
        {
            this.DataType = VariantValueDataType.TypeFloat;
            
            try
            {
                float result;
                if (float.TryParse(typedValue, out result))
                {
                    this.Item = result;
                }
            }
            catch
            {
                this.Item = 0f;
            }
        }


        static readonly string GDAY_PATTERN = "(?<Day>[0-3][0-9])";
        static readonly System.Text.RegularExpressions.Regex GDAY_REGEX = new System.Text.RegularExpressions.Regex(GDAY_PATTERN);
        private static bool ParseGDay(string stringValue, out int day)
        {
            bool result = false;
            day = 0;

            if (!string.IsNullOrEmpty(stringValue))
            {
                System.Text.RegularExpressions.Match match = VariantValue.GDAY_REGEX.Match(stringValue);

                if (match.Success)
                {
                    int value;
                    if (int.TryParse(match.Groups["Day"].Value, out value))
                    {
                        if (value >= 1 && value <= 31)
                        {
                            day = value;
                            result = true;
                        }
                    }
                }
            }

            return result;
        }
        private static string FormatGDay(int day)
        {
            System.Text.StringBuilder dayString = new System.Text.StringBuilder();

            if (day >= 1 && day <= 31)
            {
                dayString.Append(day.ToString("D2"));
            }

            return dayString.ToString();
        }
        public bool IsGDay()
        {
            bool result = false;

            try
            {
                int value;
                result = ParseGDay((string)this.Item, out value);
            }
            catch
            {
                result = false;
            }

            return result;
        }
        public string GetGDay()
        {
                            string result = null;

            try
            {
                int day;
                if (ParseGDay((string)this.Item, out day))
                {
                    result = FormatGDay(day);
                }
            }
            catch
            {
                result = null;
            }

            return result;
        }
        public void SetGDay(int typedValue)
        {
            this.DataType = VariantValueDataType.TypeGDay;
            
            this.Item = FormatGDay(typedValue);
        }

        public void SetGDay(string typedValue)
        {
            this.DataType = VariantValueDataType.TypeGDay;
            
            int day;
            if (ParseGDay(typedValue, out day))
            {
                this.Item = FormatGDay(day);
            }
            else
            {
                this.Item = null;
            }
        }

        public void SetGDay(DateTime typedValue)
        {
            this.DataType = VariantValueDataType.TypeGDay;
            
            this.Item = FormatGDay(typedValue.Day);
        }

        static readonly string GMONTH_PATTERN = "(?<Month>[0-1][0-9])";
        static readonly System.Text.RegularExpressions.Regex GMONTH_REGEX = new System.Text.RegularExpressions.Regex(GMONTH_PATTERN);
        private static bool ParseGMonth(string stringValue, out int month)
        {
            bool result = false;
            month = 0;

            if (!string.IsNullOrEmpty(stringValue))
            {
                System.Text.RegularExpressions.Match match = VariantValue.GMONTH_REGEX.Match(stringValue);

                if (match.Success)
                {
                    int value;
                    if (int.TryParse(match.Groups["Month"].Value, out value))
                    {
                        if (value >= 1 && value <= 12)
                        {
                            month = value;
                            result = true;
                        }
                    }
                }
            }

            return result;
        }
        private static string FormatGMonth(int month)
        {
            System.Text.StringBuilder monthString = new System.Text.StringBuilder();

            if (month >= 1 && month <= 12)
            {
                monthString.Append(month.ToString("D2"));
            }

            return monthString.ToString();
        }
        public bool IsGMonth()
        {
            bool result = true;

            try
            {
                int month;
                result = ParseGMonth((string)this.Item, out month);
            }
            catch
            {
                result = false;
            }

            return result;
        }
        public string GetGMonth()
        {
                            string result = null;

            try
            {
                int month;
                if (ParseGMonth((string)this.Item, out month))
                {
                    result = FormatGMonth(month);
                }
            }
            catch
            {
                result = null;
            }
            return result;
        }
        public void SetGMonth(int typedValue)
        {
            this.DataType = VariantValueDataType.TypeGMonth;
            
            this.Item = FormatGMonth(typedValue);
        }

        public void SetGMonth(string typedValue)
        {
            this.DataType = VariantValueDataType.TypeGMonth;
            
            int month;
            if (ParseGMonth(typedValue, out month))
            {
                this.Item = FormatGMonth(month);
            }
            else
            {
                this.Item = null;
            }
        }

        public void SetGMonth(DateTime typedValue)
        {
            this.DataType = VariantValueDataType.TypeGMonth;
            
            this.Item = FormatGMonth(typedValue.Month);
        }

        static readonly string GMONTHDAY_PATTERN = "(?<Month>[0-1][0-9])-(?<Day>[0-3][0-9])";
        static readonly System.Text.RegularExpressions.Regex GMONTHDAY_REGEX = new System.Text.RegularExpressions.Regex(GMONTHDAY_PATTERN);
        private static bool ParseGMonthDay(string stringValue, out int month, out int day)
        {
            bool result = false;
            month = 0;
            day = 0;

            if (!string.IsNullOrEmpty(stringValue))
            {
                System.Text.RegularExpressions.Match match = VariantValue.GMONTHDAY_REGEX.Match(stringValue);

                if (match.Success)
                {
                    int monthValue;
                    int dayValue;
                    if (int.TryParse(match.Groups["Month"].Value, out monthValue) 
                        && int.TryParse(match.Groups["Day"].Value, out dayValue))
                    {
                        if (monthValue >= 1 && monthValue <= 12 
                            && dayValue >= 1 && dayValue <= 31)
                        {
                            month = monthValue;
                            day = dayValue;
                            result = true;
                        }
                    }
                }
            }

            return result;
        }
        private static string FormatGMonthDay(int month, int day)
        {
            System.Text.StringBuilder monthDayString = new System.Text.StringBuilder();

            if (month >= 1 && month <= 12 
                && day >= 1 && day <= 31)
            {
                monthDayString.Append(month.ToString("D2"));
                monthDayString.Append('-');
                monthDayString.Append(day.ToString("D2"));
            }

            return monthDayString.ToString();
        }
        public bool IsGMonthDay()
        {
            bool result = false;

            try
            {
                if (this.Item is string)
                {
                    int month;
                    int dayValue;
                    result = ParseGMonthDay((this.Item as string), out month, out dayValue);
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }
        public string GetGMonthDay()
        {
                            string result = null;

            try
            {
                int month;
                int day;

                if ((this.Item is string) 
                    && ParseGMonthDay((this.Item as string), out month, out day))
                {
                    result = FormatGMonthDay(month, day);
                }
                else
                {
                    result = null;
                }
            }
            catch
            {
                result = null;
            }

            return result;
        }
        public void SetGMonthDay(int month, int day)
        {
            this.DataType = VariantValueDataType.TypeGMonthDay;
            
            this.Item = FormatGMonthDay(month, day);
        }

        public void SetGMonthDay(string typedValue)
        {
            this.DataType = VariantValueDataType.TypeGMonthDay;
            
            int month;
            int day;
            if (ParseGMonthDay(typedValue, out month, out day))
            {
                this.SetGMonthDay(month, day);
            }
            else
            {
                this.Item = null;
            }
        }

        public void SetGMonthDay(DateTime typedValue)
        {
            this.DataType = VariantValueDataType.TypeGMonthDay;
            
            this.SetGMonthDay(typedValue.Month, typedValue.Day);
        }

        static readonly string GYEAR_PATTERN = "(?<Year>[0-9][0-9][0-9][0-9])";
        static readonly System.Text.RegularExpressions.Regex GYEAR_REGEX = new System.Text.RegularExpressions.Regex(GYEAR_PATTERN);
        private static bool ParseGYear(string stringValue, out int year)
        {
            bool result = false;
            year = 0;

            if (!string.IsNullOrEmpty(stringValue))
            {
                System.Text.RegularExpressions.Match match = VariantValue.GYEAR_REGEX.Match(stringValue);

                if (match.Success)
                {
                    int value;
                    if (int.TryParse(match.Groups["Year"].Value, out value))
                    {
                        if (value >= 1 && value <= 9999)
                        {
                            year = value;
                            result = true;
                        }
                    }
                }
            }

            return result;
        }
        private static string FormatGYear(int year)
        {
            System.Text.StringBuilder yearString = new System.Text.StringBuilder();

            if (year >= 1 && year <= 9999)
            {
                yearString.Append(year.ToString("D4"));
            }

            return yearString.ToString();
        }

        public bool IsGYear()
        {
            bool result = true;

            try
            {
                int year;
                result = ParseGYear((string)this.Item, out year);
            }
            catch
            {
                result = false;
            }

            return result;
        }
        public string GetGYear()
        {
                            string result = null;

            try
            {
                int year;
                if (ParseGYear((string)this.Item, out year))
                {
                    result = FormatGYear(year);
                }
            }
            catch
            {
                result = null;
            }

            return result;
        }
        public void SetGYear(int typedValue)
        {
            this.DataType = VariantValueDataType.TypeGYear;
            
            this.Item = FormatGYear(typedValue);
        }

        public void SetGYear(string typedValue)
        {
            this.DataType = VariantValueDataType.TypeGYear;
            
            int year;
            if (ParseGYear(typedValue, out year))
            {
                this.Item = FormatGYear(year);
            }
            else
            {
                this.Item = null;
            }
        }

        static readonly string GYEARMONTH_PATTERN = "(?<Year>[0-9][0-9][0-9][0-9])-(?<Month>[0-1][0-9])";
        static readonly System.Text.RegularExpressions.Regex GYEARMONTH_REGEX = new System.Text.RegularExpressions.Regex(GYEARMONTH_PATTERN);
        private static bool ParseGYearMonth(string stringValue, out int year, out int month)
        {
            bool result = false;
            year = 0;
            month = 0;

            if (!string.IsNullOrEmpty(stringValue))
            {
                System.Text.RegularExpressions.Match match = VariantValue.GYEARMONTH_REGEX.Match(stringValue);

                if (match.Success)
                {
                    int yearValue;
                    int monthValue;
                    if (int.TryParse(match.Groups["Year"].Value, out yearValue)
                        && int.TryParse(match.Groups["Month"].Value, out monthValue))
                    {
                        if (yearValue >= 1 && yearValue <= 9999
                            && monthValue >= 1 && monthValue <= 12)
                        {
                            year = yearValue;
                            month = monthValue;
                            result = true;
                        }
                    }
                }
            }

            return result;
        }
        private static string FormatGYearMonth(int year, int month)
        {
            System.Text.StringBuilder yearMonthString = new System.Text.StringBuilder();

            if (year >= 1 && year <= 9999
                && month >= 1 && month <= 12)
            {
                yearMonthString.Append(year.ToString("D4"));
                yearMonthString.Append('-');
                yearMonthString.Append(month.ToString("D2"));
            }

            return yearMonthString.ToString();
        }

        public bool IsGYearMonth()
        {
            bool result = false;

            try
            {
                int year;
                int month;
                result = ParseGYearMonth((string)this.Item, out year, out month);
            }
            catch
            {
                result = false;
            }

            return result;
        }
        public string GetGYearMonth()
        {
                            string result = null;

            try
            {
                int year;
                int month;
                if (ParseGYearMonth((string)this.Item, out year, out month))
                {
                    result = FormatGYearMonth(year, month);
                }
            }
            catch
            {
                result = null;
            }

            return result;
        }
        public void SetGYearMonth(int year, int month)
        {
            this.DataType = VariantValueDataType.TypeGYearMonth;
            
            this.Item = FormatGYearMonth(year, month);
        }

        public void SetGYearMonth(string typedValue)
        {
            this.DataType = VariantValueDataType.TypeGYearMonth;
            
            int year;
            int month;
            if (ParseGYearMonth(typedValue, out year, out month))
            {
                this.SetGYearMonth(year, month);
            }
            else
            {
                this.Item = null;
            }
        }

        public void SetGYearMonth(DateTime typedValue)
        {
            this.DataType = VariantValueDataType.TypeGYearMonth;
            
            this.Item = FormatGYearMonth(typedValue.Year, typedValue.Month);
        }

        public bool IsGuid()
        {
            bool result = true;

            try
            {
                if (this.Item is string)
                {
                    System.Guid typeVal;
                    if (!System.Guid.TryParse((this.Item as string), out typeVal))
                    {
                        result = false;
                    }
                }
                else
                {
                    System.Guid test = (System.Guid)this.Item;
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }
        public System.Guid GetGuid()
        {
                            System.Guid result = default(System.Guid);

            try
            {
                if (this.Item is string)
                {
                    if (!System.Guid.TryParse((this.Item as string), out result))
                    {
                        result = default(System.Guid);
                    }
                }
                else
                {
                    result = (System.Guid)this.Item;
                }
            }
            catch
            {
                result = default(System.Guid);
            }

            return result;
        }
        public void SetGuid(System.Guid typedValue)
        {
            this.DataType = VariantValueDataType.TypeGuid;
            
            this.Item = typedValue;
        }

        public void SetGuid(string typedValue)
        {
            this.DataType = VariantValueDataType.TypeGuid;
            
            try
            {
                System.Guid result;
                if (System.Guid.TryParse(typedValue, out result))
                {
                    this.Item = result;
                }
                else
                {
                    // This parse will fail.
                    this.Item = new System.Guid(typedValue);
                }
            }
            catch
            {
                this.Item = default(System.Guid);
            }
        }


        public bool IsHexBinary()
        {
            bool result = false;

            try
            {
                if (this.Item is byte[])
                {
                    result = true;
                }
                else if (this.Item is string)
                {
                    byte[] tempValue = (this.Item as string).FromHexToByteArray();
                    result = true;
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }
        public System.Byte[] GetHexBinary()
        {
            byte[] result = null;

            try
            {
                if (this.Item is byte[])
                {
                    result = (this.Item as byte[]);
                }
                else if (this.Item is string)
                {
                    result = (this.Item as string).FromHexToByteArray();
                }
            }
            catch
            {
                result = null;
            }

            return result;
        }

        public void SetHexBinary(System.Byte[] typedValue)
        {
            this.DataType = VariantValueDataType.TypeHexBinary;
            
            this.Item = typedValue;
        }

        public void SetHexBinary(string typedValue)
        {
            this.DataType = VariantValueDataType.TypeHexBinary;
            
            try
            {
                this.Item = typedValue.FromHexToByteArray();
            }
            catch
            {
                this.Item = null;
            }
        }


        public bool IsInt()
        {
            bool result = true;

            try
            {
                if (this.Item is string)
                {
                    int typeVal;
                    if (!int.TryParse((this.Item as string), out typeVal))
                    {
                        result = false;
                    }
                }
                else
                {
                    int test = (int)this.Item;
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }
        public int GetInt()
        {
                            int result = 0;

            try
            {
                if (this.Item is string)
                {
                    if (!int.TryParse((this.Item as string), out result))
                    {
                        result = 0;
                    }
                }
                else
                {
                    result = (int)this.Item;
                }
            }
            catch
            {
                result = 0;
            }

            return result;
        }
        public void SetInt(int typedValue)
        {
            this.DataType = VariantValueDataType.TypeInt;
            
            this.Item = typedValue;
        }

        public void SetInt(string typedValue)
        {
            this.DataType = VariantValueDataType.TypeInt;
            
            try
            {
                int result;
                if (int.TryParse(typedValue, out result))
                {
                    this.Item = result;
                }
                else
                {
                    this.Item = 0;
                }
            }
            catch
            {
                this.Item = 0;
            }
        }


        public bool IsInteger()
        {
            bool result = true;

            try
            {
                int typeVal;
                result = int.TryParse((this.Item as string), out typeVal);
            }
            catch
            {
                result = false;
            }

            return result;
        }
        public int GetInteger()
        {
                            int result = 0;

            try
            {
                if (!int.TryParse((this.Item as string), out result))
                {
                    result = 0;
                }
            }
            catch
            {
                result = 0;
            }

            return result;
        }
        public void SetInteger(int typedValue)
        {
            this.DataType = VariantValueDataType.TypeInteger;
            
            this.Item = typedValue.ToString();
        }

        public void SetInteger(string typedValue)
        {
            this.DataType = VariantValueDataType.TypeInteger;
            
            try
            {
                int result;
                if (int.TryParse(typedValue, out result))
                {
                    this.Item = result.ToString();
                }
                else
                {
                    this.Item = null;
                }
            }
            catch
            {
                this.Item = null;
            }
        }


        public bool IsLanguage()
        {
            bool result = true;

            try
            {
                string test = (string)this.Item;
            }
            catch
            {
                result = false;
            }

            return result;
        }
        public string GetLanguage()
        {
                            string result = null;

            try
            {
                result = (string)this.Item;
            }
            catch
            {
                result = null;
            }

            return result;
        }
        public void SetLanguage(string typedValue)
        {
            this.DataType = VariantValueDataType.TypeLanguage;
            
            this.Item = typedValue;
        }


        public bool IsLong()
        {
            bool result = true;

            try
            {
                if (this.Item is string)
                {
                    long typeVal;
                    if (!long.TryParse((this.Item as string), out typeVal))
                    {
                        result = false;
                    }
                }
                else
                {
                    long test = (long)this.Item;
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }
        public long GetLong()
        {
                            long result = 0;

            try
            {
                if (this.Item is string)
                {
                    if (!long.TryParse((this.Item as string), out result))
                    {
                        result = 0;
                    }
                }
                else
                {
                    result = (long)this.Item;
                }
            }
            catch
            {
                result = 0;
            }

            return result;
        }
        public void SetLong(long typedValue)
        {
            this.DataType = VariantValueDataType.TypeLong;
            
            this.Item = typedValue;
        }

        public void SetLong(string typedValue)
        {
            this.DataType = VariantValueDataType.TypeLong;
            
            try
            {
                long result;
                if (long.TryParse(typedValue, out result))
                {
                    this.Item = result;
                }
                else
                {
                    this.Item = 0L;
                }
            }
            catch
            {
                this.Item = 0L;
            }
        }


        public bool IsNegativeInteger()
        {
            bool result = false;

            try
            {
                int typeVal;
                if (int.TryParse((this.Item as string), out typeVal)
                    && typeVal < 0)
                {
                    result = true;
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }
        public int GetNegativeInteger()
        {
                            int result = int.MinValue;

            try
            {
                if (!int.TryParse((this.Item as string), out result))
                {
                    result = int.MinValue;
                }
                else if (result >= 0)
                {
                    result = int.MinValue;
                }
            }
            catch
            {
                result = int.MinValue;
            }

            return result;
        }
        public void SetNegativeInteger(int typedValue)
        {
            this.DataType = VariantValueDataType.TypeNegativeInteger;
            
            if (typedValue < 0)
            {
                this.Item = typedValue.ToString();
            }
            else
            {
                this.Item = int.MinValue.ToString();
            }
        }

        public void SetNegativeInteger(string typedValue)
        {
            this.DataType = VariantValueDataType.TypeNegativeInteger;
            
            try
            {
                int result;
                if (int.TryParse(typedValue, out result))
                {
                    if (result < 0)
                    {
                        this.Item = result.ToString();
                    }
                    else
                    {
                        this.Item = int.MinValue.ToString();
                    }
                }
                else
                {
                    this.Item = int.MinValue.ToString();
                }
            }
            catch
            {
                this.Item = int.MinValue.ToString();
            }
        }


        public bool IsNonNegativeInteger()
        {
            bool result = true;

            try
            {
                int typeVal;
                if (!int.TryParse((this.Item as string), out typeVal))
                {
                    result = false;
                }
                else
                {
                    if (typeVal < 0)
                    {
                        result = false;
                    }
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }
        public int GetNonNegativeInteger()
        {
                            int result = 0;

            try
            {
                if (!int.TryParse((this.Item as string), out result))
                {
                    result = 0;
                }
                else if (result < 0)
                {
                    result = 0;
                }
            }
            catch
            {
                result = 0;
            }

            return result;
        }
        public void SetNonNegativeInteger(int typedValue)
        {
            this.DataType = VariantValueDataType.TypeNonNegativeInteger;
            
            if (typedValue >= 0)
            {
                this.Item = typedValue.ToString();
            }
            else
            {
                this.Item = 0.ToString();
            }
        }

        public void SetNonNegativeInteger(string typedValue)
        {
            this.DataType = VariantValueDataType.TypeNonNegativeInteger;
            
            try
            {
                int result;
                if (int.TryParse(typedValue, out result))
                {
                    if (result >= 0)
                    {
                        this.Item = result.ToString();
                    }
                    else
                    {
                        this.Item = 0.ToString();
                    }
                }
                else
                {
                    this.Item = 0.ToString();
                }
            }
            catch
            {
                this.Item = 0.ToString();
            }
        }


        public bool IsNonPositiveInteger()
        {
            bool result = true;

            try
            {
                int typeVal;
                if (!int.TryParse((this.Item as string), out typeVal))
                {
                    result = false;
                }
                else
                {
                    if (typeVal > 0)
                    {
                        result = false;
                    }
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }
        public int GetNonPositiveInteger()
        {
                            int result = 0;

            try
            {
                if (!int.TryParse((this.Item as string), out result))
                {
                    result = 0;
                }
                else if (result > 0)
                {
                    result = 0;
                }
            }
            catch
            {
                result = 0;
            }

            return result;
        }
        public void SetNonPositiveInteger(int typedValue)
        {
            this.DataType = VariantValueDataType.TypeNonPositiveInteger;
            
            if (typedValue <= 0)
            {
                this.Item = typedValue.ToString();
            }
            else
            {
                this.Item = 0.ToString();
            }
        }

        public void SetNonPositiveInteger(string typedValue)
        {
            this.DataType = VariantValueDataType.TypeNonPositiveInteger;
            
            try
            {
                int result;
                if (int.TryParse(typedValue, out result))
                {
                    if (result <= 0)
                    {
                        this.Item = result.ToString();
                    }
                    else
                    {
                        this.Item = 0.ToString();
                    }
                }
                else
                {
                    this.Item = 0.ToString();
                }
            }
            catch
            {
                this.Item = 0.ToString();
            }
        }


        public bool IsNormalizedString()
        {
            bool result = true;

            try
            {
                string test = (string)this.Item;
            }
            catch
            {
                result = false;
            }

            return result;
        }
        public string GetNormalizedString()
        {
                            string result = null;

            try
            {
                result = (string)this.Item;
            }
            catch
            {
                result = null;
            }

            return result;
        }
        public void SetNormalizedString(string typedValue)
        {
            this.DataType = VariantValueDataType.TypeNormalizedString;
            
            this.Item = typedValue;
        }


        public bool IsPositiveInteger()
        {
            bool result = true;

            try
            {
                int typeVal;
                if (!int.TryParse((this.Item as string), out typeVal))
                {
                    result = false;
                }
                else
                {
                    if (typeVal <= 0)
                    {
                        result = false;
                    }
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }
        public int GetPositiveInteger()
        {
                            int result = int.MaxValue;

            try
            {
                if (!int.TryParse((this.Item as string), out result))
                {
                    result = int.MaxValue;
                }
                else if (result <= 0)
                {
                    result = int.MaxValue;
                }
            }
            catch
            {
                result = int.MaxValue;
            }

            return result;
        }
        public void SetPositiveInteger(int typedValue)
        {
            this.DataType = VariantValueDataType.TypePositiveInteger;
            
            if (typedValue > 0)
            {
                this.Item = typedValue.ToString();
            }
            else
            {
                this.Item = int.MaxValue.ToString();
            }
        }

        public void SetPositiveInteger(string typedValue)
        {
            this.DataType = VariantValueDataType.TypePositiveInteger;
            
            try
            {
                int result;
                if (int.TryParse(typedValue, out result))
                {
                    if (result > 0)
                    {
                        this.Item = result.ToString();
                    }
                    else
                    {
                        this.Item = int.MaxValue.ToString();
                    }
                }
                else
                {
                    this.Item = int.MaxValue.ToString();
                }
            }
            catch
            {
                this.Item = int.MaxValue.ToString();
            }
        }


        public bool IsQName()
        {
            bool result = true;

            try
            {
                if (this.Item is string)
                {
                    System.Xml.XmlQualifiedName test = new System.Xml.XmlQualifiedName((this.Item as string));
                }
                else
                {
                    System.Xml.XmlQualifiedName test = (System.Xml.XmlQualifiedName)this.Item;
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }
        public System.Xml.XmlQualifiedName GetQName()
        {
                            System.Xml.XmlQualifiedName result = null;

            try
            {
                if (this.Item is string)
                {
                    result = new System.Xml.XmlQualifiedName(this.Item as string);
                }
                else
                {
                    result = (System.Xml.XmlQualifiedName)this.Item;
                }
            }
            catch
            {
                result = null;
            }

            return result;
        }
        public void SetQName(System.Xml.XmlQualifiedName typedValue)
        {
            this.DataType = VariantValueDataType.TypeQName;
            
            this.Item = typedValue;
        }

        public void SetQName(string typedValue)
        {
            this.DataType = VariantValueDataType.TypeQName;
            
            try
            {
                this.Item = new System.Xml.XmlQualifiedName(typedValue);
            }
            catch
            {
                this.Item = null;
            }
        }


        public bool IsShort()
        {
            bool result = true;

            try
            {
                if (this.Item is string)
                {
                    short typeVal;
                    if (!short.TryParse((this.Item as string), out typeVal))
                    {
                        result = false;
                    }
                }
                else
                {
                    short test = (short)this.Item;
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }
        public short GetShort()
        {
                            short result = 0;

            try
            {
                if (this.Item is string)
                {
                    if (!short.TryParse((this.Item as string), out result))
                    {
                        result = 0;
                    }
                }
                else
                {
                    result = (short)this.Item;
                }
            }
            catch
            {
                result = 0;
            }

            return result;
        }
        public void SetShort(short typedValue)
        {
            this.DataType = VariantValueDataType.TypeShort;
            
            this.Item = typedValue;
        }

        public void SetShort(string typedValue)
        {
            this.DataType = VariantValueDataType.TypeShort;
            
            try
            {
                short result;
                if (short.TryParse(typedValue, out result))
                {
                    this.Item = result;
                }
                else
                {
                    this.Item = (short) 0;
                }
            }
            catch
            {
                this.Item = (short) 0;
            }
        }


        public bool IsString()
        {
            bool result = true;

            try
            {
                string test = (string)this.Item;
            }
            catch
            {
                result = false;
            }

            return result;
        }
        public string GetString()
        {
                            string result = null;

            try
            {
                if (this.Item is string)
                {
                    result = (string)this.Item;
                }
                else
                {
                    result = (this.Item as object).ToString();
                }
            }
            catch
            {
                result = null;
            }

            return result;
        }
        public void SetString(string typedValue)
        {
            this.DataType = VariantValueDataType.TypeString;
            
            this.Item = typedValue;
        }

        public void SetString(object typedValue)
        {
            this.DataType = VariantValueDataType.TypeString;
            
            this.Item = typedValue.ToString();
        }

        public bool IsTime()
        {
            bool result = true;

            try
            {
                if (this.Item is string)
                {
                    System.DateTime typeVal;
                    if (!System.DateTime.TryParse((this.Item as string), out typeVal))
                    {
                        result = false;
                    }
                }
                else
                {
                    System.DateTime test = (System.DateTime)this.Item;
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }
        public System.DateTime GetTime()
        {
                            System.DateTime result = default(System.DateTime);

            try
            {
                if (this.Item is string)
                {
                    result = System.DateTime.Parse((this.Item as string), System.Globalization.CultureInfo.InvariantCulture);
                }
                else
                {
                    result = (System.DateTime)this.Item;
                }
            }
            catch
            {
                result = default(System.DateTime);
            }

            return result;
        }
        public void SetTime(System.DateTime typedValue)
        {
            this.DataType = VariantValueDataType.TypeTime;
            
            this.Item = typedValue;
        }

        public void SetTime(string typedValue)
        {
            this.DataType = VariantValueDataType.TypeTime;
            
            try
            {
                System.DateTime result;
                if (System.DateTime.TryParse(typedValue, out result))
                {
                    this.Item = result;
                }
                else
                {
                    this.Item = default(System.DateTime);
                }
            }
            catch
            {
                this.Item = default(System.DateTime);
            }
        }


        public bool IsToken()
        {
            bool result = true;

            try
            {
                string test = (string)this.Item;
            }
            catch
            {
                result = false;
            }

            return result;
        }
        public string GetToken()
        {
                            string result = null;

            try
            {
                result = (string)this.Item;
            }
            catch
            {
                result = null;
            }

            return result;
        }
        public void SetToken(string typedValue)
        {
            this.DataType = VariantValueDataType.TypeToken;
            
            this.Item = typedValue;
        }


        public bool IsUnsignedByte()
        {
            bool result = true;

            try
            {
                if (this.Item is string)
                {
                    byte typeVal;
                    if (!byte.TryParse((this.Item as string), out typeVal))
                    {
                        result = false;
                    }
                }
                else
                {
                    byte test = (byte)this.Item;
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }
        public byte GetUnsignedByte()
        {
                            byte result = byte.MinValue;

            try
            {
                if (this.Item is string)
                {
                    if (!byte.TryParse((this.Item as string), out result))
                    {
                        result = byte.MinValue;
                    }
                }
                else
                {
                    result = (byte)this.Item;
                }
            }
            catch
            {
                result = byte.MinValue;
            }

            return result;
        }
        public void SetUnsignedByte(byte typedValue)
        {
            this.DataType = VariantValueDataType.TypeUnsignedByte;
            
            this.Item = typedValue;
        }

        public void SetUnsignedByte(string typedValue)
        {
            this.DataType = VariantValueDataType.TypeUnsignedByte;
            
            try
            {
                byte result;
                if (byte.TryParse(typedValue, out result))
                {
                    this.Item = result;
                }
                else
                {
                    this.Item = (byte) 0;
                }
            }
            catch
            {
                this.Item = (byte) 0;
            }
        }


        public bool IsUnsignedInt()
        {
            bool result = true;

            try
            {
                if (this.Item is string)
                {
                    uint typeVal;
                    if (!uint.TryParse((this.Item as string), out typeVal))
                    {
                        result = false;
                    }
                }
                else
                {
                    uint test = (uint)this.Item;
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }
        public uint GetUnsignedInt()
        {
                            uint result = 0;

            try
            {
                if (this.Item is string)
                {
                    if (!uint.TryParse((this.Item as string), out result))
                    {
                        result = 0;
                    }
                }
                else
                {
                    result = (uint)this.Item;
                }
            }
            catch
            {
                result = 0;
            }

            return result;
        }
        public void SetUnsignedInt(uint typedValue)
        {
            this.DataType = VariantValueDataType.TypeUnsignedInt;
            
            this.Item = typedValue;
        }

        public void SetUnsignedInt(string typedValue)
        {
            this.DataType = VariantValueDataType.TypeUnsignedInt;
            
            try
            {
                uint result;
                if (uint.TryParse(typedValue, out result))
                {
                    this.Item = result;
                }
                else
                {
                    this.Item = (uint) 0;
                }
            }
            catch
            {
                this.Item = (uint) 0;
            }
        }


        public bool IsUnsignedLong()
        {
            bool result = true;

            try
            {
                if (this.Item is string)
                {
                    ulong typeVal;
                    if (!ulong.TryParse((this.Item as string), out typeVal))
                    {
                        result = false;
                    }
                }
                else
                {
                    ulong test = (ulong)this.Item;
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }
        public ulong GetUnsignedLong()
        {
                            ulong result = 0;

            try
            {
                if (this.Item is string)
                {
                    if (!ulong.TryParse((this.Item as string), out result))
                    {
                        result = 0;
                    }
                }
                else
                {
                    result = (ulong)this.Item;
                }
            }
            catch
            {
                result = 0;
            }

            return result;
        }
        public void SetUnsignedLong(ulong typedValue)
        {
            this.DataType = VariantValueDataType.TypeUnsignedLong;
            
            this.Item = typedValue;
        }

        public void SetUnsignedLong(string typedValue)
        {
            this.DataType = VariantValueDataType.TypeUnsignedLong;
            
            try
            {
                ulong result;
                if (ulong.TryParse(typedValue, out result))
                {
                    this.Item = result;
                }
                else
                {
                    this.Item = (ulong) 0;
                }
            }
            catch
            {
                this.Item = (ulong) 0;
            }
        }


        public bool IsUnsignedShort()
        {
            bool result = true;

            try
            {
                if (this.Item is string)
                {
                    ushort typeVal;
                    if (!ushort.TryParse((this.Item as string), out typeVal))
                    {
                        result = false;
                    }
                }
                else
                {
                    ushort test = (ushort)this.Item;
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }
        public ushort GetUnsignedShort()
        {
                            ushort result = ushort.MinValue;

            try
            {
                if (this.Item is string)
                {
                    if (!ushort.TryParse((this.Item as string), out result))
                    {
                        result = ushort.MinValue;
                    }
                }
                else
                {
                    result = (ushort)this.Item;
                }
            }
            catch
            {
                result = ushort.MinValue;
            }

            return result;
        }
        public void SetUnsignedShort(ushort typedValue)
        {
            this.DataType = VariantValueDataType.TypeUnsignedShort;
            
            this.Item = typedValue;
        }

        public void SetUnsignedShort(string typedValue)
        {
            this.DataType = VariantValueDataType.TypeUnsignedShort;
            
            try
            {
                ushort result;
                if (ushort.TryParse(typedValue, out result))
                {
                    this.Item = result;
                }
                else
                {
                    this.Item = (ushort) 0;
                }
            }
            catch
            {
                this.Item = (ushort) 0;
            }
        }


        public bool IsVariantValueArray()
        {
            bool result = true;

            try
            {
                VariantValueArray test = (VariantValueArray)this.Item;
            }
            catch
            {
                result = false;
            }

            return result;
        }
        public VariantValueArray GetVariantValueArray()
        {
                            VariantValueArray result = null;

            try
            {
                result = (VariantValueArray)this.Item;
            }
            catch
            {
                result = null;
            }

            return result;
        }
        public void SetVariantValueArray(VariantValueArray typedValue)
        {
            this.DataType = VariantValueDataType.TypeVariantValueArray;
            
            this.Item = typedValue;
        }

        public bool Parse(string data, VariantValueDataType desiredType)
        {
            bool result = true;

            switch (desiredType)
            {

                case VariantValueDataType.TypeAnyUri:
                    {
                        this.SetUri(data);
                        break;
                    }
                case VariantValueDataType.TypeBase64Binary:
                    {
                        this.SetByteArray(data);
                        break;
                    }
                case VariantValueDataType.TypeBoolean:
                    {
                        this.SetBoolean(data);
                        break;
                    }
                case VariantValueDataType.TypeByte:
                    {
                        this.SetByte(data);
                        break;
                    }
                case VariantValueDataType.TypeChar:
                    {
                        this.SetChar(data);
                        break;
                    }
                case VariantValueDataType.TypeDate:
                    {
                        this.SetDate(data);
                        break;
                    }
                case VariantValueDataType.TypeDateTime:
                    {
                        this.SetDateTime(data);
                        break;
                    }
                case VariantValueDataType.TypeDecimal:
                    {
                        this.SetDecimal(data);
                        break;
                    }
                case VariantValueDataType.TypeDouble:
                    {
                        this.SetDouble(data);
                        break;
                    }
                case VariantValueDataType.TypeDuration:
                    {
                        this.SetDuration(data);
                        break;
                    }
                case VariantValueDataType.TypeFloat:
                    {
                        this.SetFloat(data);
                        break;
                    }
                case VariantValueDataType.TypeGDay:
                    {
                        this.SetGDay(data);
                        break;
                    }
                case VariantValueDataType.TypeGMonth:
                    {
                        this.SetGMonth(data);
                        break;
                    }
                case VariantValueDataType.TypeGMonthDay:
                    {
                        this.SetGMonthDay(data);
                        break;
                    }
                case VariantValueDataType.TypeGuid:
                    {
                        this.SetGuid(data);
                        break;
                    }
                case VariantValueDataType.TypeGYear:
                    {
                        this.SetGYear(data);
                        break;
                    }
                case VariantValueDataType.TypeGYearMonth:
                    {
                        this.SetGYearMonth(data);
                        break;
                    }
                case VariantValueDataType.TypeHexBinary:
                    {
                        this.SetHexBinary(data);
                        break;
                    }
                case VariantValueDataType.TypeInt:
                    {
                        this.SetInt(data);
                        break;
                    }
                case VariantValueDataType.TypeInteger:
                    {
                        this.SetInteger(data);
                        break;
                    }
                case VariantValueDataType.TypeLanguage:
                    {
                        this.SetLanguage(data);
                        break;
                    }
                case VariantValueDataType.TypeLong:
                    {
                        this.SetLong(data);
                        break;
                    }
                case VariantValueDataType.TypeNegativeInteger:
                    {
                        this.SetNegativeInteger(data);
                        break;
                    }
                case VariantValueDataType.TypeNonNegativeInteger:
                    {
                        this.SetNonNegativeInteger(data);
                        break;
                    }
                case VariantValueDataType.TypeNonPositiveInteger:
                    {
                        this.SetNonPositiveInteger(data);
                        break;
                    }
                case VariantValueDataType.TypeNormalizedString:
                    {
                        this.SetNormalizedString(data);
                        break;
                    }
                case VariantValueDataType.TypePositiveInteger:
                    {
                        this.SetPositiveInteger(data);
                        break;
                    }
                case VariantValueDataType.TypeQName:
                    {
                        this.SetQName(data);
                        break;
                    }
                case VariantValueDataType.TypeShort:
                    {
                        this.SetShort(data);
                        break;
                    }
                case VariantValueDataType.TypeString:
                    {
                        this.SetString(data);
                        break;
                    }
                case VariantValueDataType.TypeTime:
                    {
                        this.SetTime(data);
                        break;
                    }
                case VariantValueDataType.TypeToken:
                    {
                        this.SetToken(data);
                        break;
                    }
                case VariantValueDataType.TypeUnsignedByte:
                    {
                        this.SetUnsignedByte(data);
                        break;
                    }
                case VariantValueDataType.TypeUnsignedInt:
                    {
                        this.SetUnsignedInt(data);
                        break;
                    }
                case VariantValueDataType.TypeUnsignedLong:
                    {
                        this.SetUnsignedLong(data);
                        break;
                    }
                case VariantValueDataType.TypeUnsignedShort:
                    {
                        this.SetUnsignedShort(data);
                        break;
                    }
                default:
                    {
                        result = false;
                        break;
                    }
            }

            return result;
        }
        
        public int CompareTo(object obj)
        {
                            int result = 0;

            VariantValue otherObject = obj as VariantValue;

            if (otherObject != null)
            {
                switch (this.DataType)
                {
                    case VariantValueDataType.TypeAnyUri:
                        {
                            if (this.GetUri() != otherObject.GetUri())
                            {
                                result = string.Compare(System.Convert.ToString(this.GetUri()), System.Convert.ToString(otherObject.GetUri()));
                            }
                            break;
                        }
                    case VariantValueDataType.TypeBase64Binary:
                        {
                            if (this.GetByteArray() != otherObject.GetByteArray())
                            {
                                result = this.GetByteArray().CompareTo(otherObject.GetByteArray());
                            }
                            break;
                        }
                    case VariantValueDataType.TypeBoolean:
                        {
                            if (this.GetBoolean() != otherObject.GetBoolean())
                            {
                                result = this.GetBoolean().CompareTo(otherObject.GetBoolean());
                            }
                            break;
                        }
                    case VariantValueDataType.TypeByte:
                        {
                            if (this.GetByte() != otherObject.GetByte())
                            {
                                result = this.GetByte().CompareTo(otherObject.GetByte());
                            }
                            break;
                        }
                    case VariantValueDataType.TypeChar:
                        {
                            if (this.GetChar() != otherObject.GetChar())
                            {
                                result = this.GetChar().CompareTo(otherObject.GetChar());
                            }
                            break;
                        }
                    case VariantValueDataType.TypeDate:
                        {
                            if (this.GetDate() != otherObject.GetDate())
                            {
                                result = this.GetDate().CompareTo(otherObject.GetDate());
                            }
                            break;
                        }
                    case VariantValueDataType.TypeDateTime:
                        {
                            if (this.GetDateTime() != otherObject.GetDateTime())
                            {
                                result = this.GetDateTime().CompareTo(otherObject.GetDateTime());
                            }
                            break;
                        }
                    case VariantValueDataType.TypeDecimal:
                        {
                            if (this.GetDecimal() != otherObject.GetDecimal())
                            {
                                result = this.GetDecimal().CompareTo(otherObject.GetDecimal());
                            }
                            break;
                        }
                    case VariantValueDataType.TypeDouble:
                        {
                            if (this.GetDouble() != otherObject.GetDouble())
                            {
                                result = this.GetDouble().CompareTo(otherObject.GetDouble());
                            }
                            break;
                        }
                    case VariantValueDataType.TypeDuration:
                        {
                            if (this.GetDuration() != otherObject.GetDuration())
                            {
                                result = this.GetDuration().CompareTo(otherObject.GetDuration());
                            }
                            break;
                        }
                    case VariantValueDataType.TypeFloat:
                        {
                            if (this.GetFloat() != otherObject.GetFloat())
                            {
                                result = this.GetFloat().CompareTo(otherObject.GetFloat());
                            }
                            break;
                        }
                    case VariantValueDataType.TypeGDay:
                        {
                            if (this.GetGDay() != otherObject.GetGDay())
                            {
                                result = this.GetGDay().CompareTo(otherObject.GetGDay());
                            }
                            break;
                        }
                    case VariantValueDataType.TypeGMonth:
                        {
                            if (this.GetGMonth() != otherObject.GetGMonth())
                            {
                                result = this.GetGMonth().CompareTo(otherObject.GetGMonth());
                            }
                            break;
                        }
                    case VariantValueDataType.TypeGMonthDay:
                        {
                            if (this.GetGMonthDay() != otherObject.GetGMonthDay())
                            {
                                result = this.GetGMonthDay().CompareTo(otherObject.GetGMonthDay());
                            }
                            break;
                        }
                    case VariantValueDataType.TypeGuid:
                        {
                            if (this.GetGuid() != otherObject.GetGuid())
                            {
                                result = this.GetGuid().CompareTo(otherObject.GetGuid());
                            }
                            break;
                        }
                    case VariantValueDataType.TypeGYear:
                        {
                            if (this.GetGYear() != otherObject.GetGYear())
                            {
                                result = this.GetGYear().CompareTo(otherObject.GetGYear());
                            }
                            break;
                        }
                    case VariantValueDataType.TypeGYearMonth:
                        {
                            if (this.GetGYearMonth() != otherObject.GetGYearMonth())
                            {
                                result = this.GetGYearMonth().CompareTo(otherObject.GetGYearMonth());
                            }
                            break;
                        }
                    case VariantValueDataType.TypeHexBinary:
                        {
                            if (this.GetHexBinary() != otherObject.GetHexBinary())
                            {
                                result = this.GetHexBinary().CompareTo(otherObject.GetHexBinary());
                            }
                            break;
                        }
                    case VariantValueDataType.TypeInt:
                        {
                            if (this.GetInt() != otherObject.GetInt())
                            {
                                result = this.GetInt().CompareTo(otherObject.GetInt());
                            }
                            break;
                        }
                    case VariantValueDataType.TypeInteger:
                        {
                            if (this.GetInteger() != otherObject.GetInteger())
                            {
                                result = this.GetInteger().CompareTo(otherObject.GetInteger());
                            }
                            break;
                        }
                    case VariantValueDataType.TypeLanguage:
                        {
                            if (this.GetLanguage() != otherObject.GetLanguage())
                            {
                                result = this.GetLanguage().CompareTo(otherObject.GetLanguage());
                            }
                            break;
                        }
                    case VariantValueDataType.TypeLong:
                        {
                            if (this.GetLong() != otherObject.GetLong())
                            {
                                result = this.GetLong().CompareTo(otherObject.GetLong());
                            }
                            break;
                        }
                    case VariantValueDataType.TypeNegativeInteger:
                        {
                            if (this.GetNegativeInteger() != otherObject.GetNegativeInteger())
                            {
                                result = this.GetNegativeInteger().CompareTo(otherObject.GetNegativeInteger());
                            }
                            break;
                        }
                    case VariantValueDataType.TypeNonNegativeInteger:
                        {
                            if (this.GetNonNegativeInteger() != otherObject.GetNonNegativeInteger())
                            {
                                result = this.GetNonNegativeInteger().CompareTo(otherObject.GetNonNegativeInteger());
                            }
                            break;
                        }
                    case VariantValueDataType.TypeNonPositiveInteger:
                        {
                            if (this.GetNonPositiveInteger() != otherObject.GetNonPositiveInteger())
                            {
                                result = this.GetNonPositiveInteger().CompareTo(otherObject.GetNonPositiveInteger());
                            }
                            break;
                        }
                    case VariantValueDataType.TypeNormalizedString:
                        {
                            if (this.GetNormalizedString() != otherObject.GetNormalizedString())
                            {
                                result = this.GetNormalizedString().CompareTo(otherObject.GetNormalizedString());
                            }
                            break;
                        }
                    case VariantValueDataType.TypePositiveInteger:
                        {
                            if (this.GetPositiveInteger() != otherObject.GetPositiveInteger())
                            {
                                result = this.GetPositiveInteger().CompareTo(otherObject.GetPositiveInteger());
                            }
                            break;
                        }
                    case VariantValueDataType.TypeQName:
                        {
                            if (this.GetQName() != otherObject.GetQName())
                            {
                                result = this.GetQName().CompareTo(otherObject.GetQName());
                            }
                            break;
                        }
                    case VariantValueDataType.TypeShort:
                        {
                            if (this.GetShort() != otherObject.GetShort())
                            {
                                result = this.GetShort().CompareTo(otherObject.GetShort());
                            }
                            break;
                        }
                    case VariantValueDataType.TypeString:
                        {
                            if (this.GetString() != otherObject.GetString())
                            {
                                result = string.Compare(this.GetString(), otherObject.GetString());
                            }
                            break;
                        }
                    case VariantValueDataType.TypeTime:
                        {
                            if (this.GetTime() != otherObject.GetTime())
                            {
                                result = this.GetTime().CompareTo(otherObject.GetTime());
                            }
                            break;
                        }
                    case VariantValueDataType.TypeToken:
                        {
                            if (this.GetToken() != otherObject.GetToken())
                            {
                                result = this.GetToken().CompareTo(otherObject.GetToken());
                            }
                            break;
                        }
                    case VariantValueDataType.TypeUnsignedByte:
                        {
                            if (this.GetUnsignedByte() != otherObject.GetUnsignedByte())
                            {
                                result = this.GetUnsignedByte().CompareTo(otherObject.GetUnsignedByte());
                            }
                            break;
                        }
                    case VariantValueDataType.TypeUnsignedInt:
                        {
                            if (this.GetUnsignedInt() != otherObject.GetUnsignedInt())
                            {
                                result = this.GetUnsignedInt().CompareTo(otherObject.GetUnsignedInt());
                            }
                            break;
                        }
                    case VariantValueDataType.TypeUnsignedLong:
                        {
                            if (this.GetUnsignedLong() != otherObject.GetUnsignedLong())
                            {
                                result = this.GetUnsignedLong().CompareTo(otherObject.GetUnsignedLong());
                            }
                            break;
                        }
                    case VariantValueDataType.TypeUnsignedShort:
                        {
                            if (this.GetUnsignedShort() != otherObject.GetUnsignedShort())
                            {
                                result = this.GetUnsignedShort().CompareTo(otherObject.GetUnsignedShort());
                            }
                            break;
                        }
                    case VariantValueDataType.TypeVariantValueArray:
                        {
                            if ((object)this.GetVariantValueArray() != (object)otherObject.GetVariantValueArray())
                            {
                                result = this.GetVariantValueArray().CompareTo(otherObject.GetVariantValueArray());
                            }
                            break;
                        }
                    default:
                        {
                            break;
                        }
                }
            }
            else
            {
                result = -1;
            }

            return result;
        }
    }

}
