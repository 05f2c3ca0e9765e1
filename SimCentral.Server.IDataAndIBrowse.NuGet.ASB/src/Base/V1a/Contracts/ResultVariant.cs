namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V1a.Contracts
{
    using System;
    using System.Xml;
    using System.Xml.Serialization;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using System.Text.RegularExpressions;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18053")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://asb.contracts.data/20111111")]
    public class ResultVariant : object, System.ComponentModel.INotifyPropertyChanged, IComparable
    {
        
        private object itemField;
        
        private ResultVariantDataType dataTypeField;
        
        [System.Xml.Serialization.XmlElementAttribute("Blob", typeof(byte[]), DataType="base64Binary", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("Boolean", typeof(bool), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("Byte", typeof(sbyte), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("Date", typeof(System.DateTime), DataType="date", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("DateTime", typeof(System.DateTime), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("Decimal", typeof(decimal), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("Double", typeof(double), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("Duration", typeof(string), DataType="duration", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("Float", typeof(float), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("Guid", typeof(System.Guid), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("Hex", typeof(byte[]), DataType="hexBinary", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("Int", typeof(int), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("Integer", typeof(string), DataType="integer", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("Long", typeof(long), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("Short", typeof(short), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("String", typeof(string), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("Time", typeof(System.DateTime), DataType="time", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("UnsignedByte", typeof(byte), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("UnsignedInt", typeof(uint), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("UnsignedLong", typeof(ulong), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("UnsignedShort", typeof(ushort), Order=0)]
        [System.Xml.Serialization.XmlChoiceIdentifierAttribute("DataType")]
        public object Item
        {
            get
            {
                return this.itemField;
            }
            set
            {
                this.itemField = value;
                this.RaisePropertyChanged("Item");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public ResultVariantDataType DataType
        {
            get
            {
                return this.dataTypeField;
            }
            set
            {
                this.dataTypeField = value;
                this.RaisePropertyChanged("DataType");
            }
        }
        
        
        
        public event PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChangedEventHandler changed = PropertyChanged;
            if (changed != null)
            {
                changed(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        
        public bool IsByteArray()
        {
            bool isValid = true;
            try
            {
                if (this.Item is string)
                {
                    byte[] temp = DataExtensions.FromBase64ToByteArray((string)this.Item);
                }
                else // assume byte[]
                {
                    byte[] temp = (byte[])this.Item;
                }
            }
            catch
            {
                isValid = false;
            }
            return (isValid);
        }
        
        public byte[] GetByteArray()
        {
            byte[] typedValue = null;
            try
            {
                if (this.Item is string)
                {
                    typedValue = DataExtensions.FromBase64ToByteArray((string)this.Item);
                }
                else // assume byte[]
                {
                    typedValue = (byte[])this.Item;
                }
            }
            catch
            {
                typedValue = null;
            }
            return (typedValue);
        }
        
        public void SetByteArray(byte[] typedValue)
        {
            this.DataType = ResultVariantDataType.Blob;
            this.Item = typedValue;
        }
        
        public void SetByteArray(string typedValue)
        {
            this.DataType = ResultVariantDataType.Blob;
            try
            {
                this.Item = DataExtensions.FromBase64ToByteArray(typedValue);
            }
            catch
            {
                this.Item = null;
            }
        }
        
        public bool IsBoolean()
        {
            bool isValid = true;
            try
            {
                if (this.Item is string)
                {
                    bool temp;
                    if (!bool.TryParse((string)this.Item, out temp))
                    {
                        isValid = false;
                    }
                }
                else // assume bool
                {
                    bool temp = (bool)this.Item;
                }
            }
            catch
            {
                isValid = false;
            }
            return (isValid);
        }
        
        public bool GetBoolean()
        {
            bool typedValue = false;
            try
            {
                if (this.Item is string)
                {
                    if (!bool.TryParse((string)this.Item, out typedValue))
                    {
                        typedValue = false;
                    }
                }
                else // assume bool
                {
                    typedValue = (bool)this.Item;
                }
            }
            catch
            {
                typedValue = false;
            }
            return (typedValue);
        }
        
        public void SetBoolean(bool typedValue)
        {
            this.DataType = ResultVariantDataType.Boolean;
            this.Item = typedValue;
        }
        
        public void SetBoolean(string typedValue)
        {
            this.DataType = ResultVariantDataType.Boolean;
            try
            {
                bool temp;
                if (bool.TryParse(typedValue, out temp))
                {
                    this.Item = temp;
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
            bool isValid = true;
            try
            {
                if (this.Item is string)
                {
                    sbyte temp;
                    if (!sbyte.TryParse((string)this.Item, out temp))
                    {
                        isValid = false;
                    }
                }
                else // assume sbyte
                {
                    sbyte temp = (sbyte)this.Item;
                }
            }
            catch
            {
                isValid = false;
            }
            return (isValid);
        }
        
        public sbyte GetByte()
        {
            sbyte typedValue = 0;
            try
            {
                if (this.Item is string)
                {
                    if (!sbyte.TryParse((string)this.Item, out typedValue))
                    {
                        typedValue = 0;
                    }
                }
                else // assume sbyte
                {
                    typedValue = (sbyte)this.Item;
                }
            }
            catch
            {
                typedValue = 0;
            }
            return (typedValue);
        }
        
        public void SetByte(sbyte typedValue)
        {
            this.DataType = ResultVariantDataType.Byte;
            this.Item = typedValue;
        }
        
        public void SetByte(string typedValue)
        {
            this.DataType = ResultVariantDataType.Byte;
            try
            {
                sbyte temp;
                if (sbyte.TryParse(typedValue, out temp))
                {
                    this.Item = temp;
                }
                else
                {
                    this.Item = (sbyte)0;
                }
            }
            catch
            {
                this.Item = (sbyte)0;
            }
        }
        
        public bool IsDateTime()
        {
            bool isValid = true;
            try
            {
                if (this.Item is string)
                {
                    System.DateTime temp;
                    if (!DateTime.TryParse((string)this.Item, out temp))
                    {
                        isValid = false;
                    }
                }
                else // assume DateTime
                {
                    DateTime temp = (DateTime)this.Item;
                }
            }
            catch
            {
                isValid = false;
            }
            return (isValid);
        }
        
        public System.DateTime GetDateTime()
        {
            System.DateTime typedValue = new DateTime();
            try
            {
                if (this.Item is string)
                {
                    if (!DateTime.TryParse((string)this.Item, out typedValue))
                    {
                        typedValue = new DateTime();
                    }
                }
                else // assume DateTime
                {
                    typedValue = (DateTime)this.Item;
                }
            }
            catch
            {
                typedValue = new DateTime();
            }
            return (typedValue);
        }
        
        public void SetDateTime(DateTime typedValue)
        {
            this.DataType = ResultVariantDataType.DateTime;
            this.Item = typedValue;
        }
        
        public void SetDateTime(string typedValue)
        {
            this.DataType = ResultVariantDataType.DateTime;
            try
            {
                DateTime temp;
                if (DateTime.TryParse(typedValue, out temp))
                {
                    this.Item = temp;
                }
                else
                {
                    this.Item = new DateTime();
                }
            }
            catch
            {
                this.Item = new DateTime();
            }
        }
        
        public bool IsDate()
        {
            bool isValid = true;
            try
            {
                if (this.Item is string)
                {
                    System.DateTime temp;
                    if (!DateTime.TryParse((string)this.Item, out temp))
                    {
                        isValid = false;
                    }
                }
                else // assume DateTime
                {
                    DateTime temp = (DateTime)this.Item;
                }
            }
            catch
            {
                isValid = false;
            }
            return (isValid);
        }
        
        public System.DateTime GetDate()
        {
            System.DateTime typedValueTemp = new DateTime();
            System.DateTime typedValue = typedValueTemp.Date;
            try
            {
                if (this.Item is string)
                {
                    if (!DateTime.TryParse((string)this.Item, out typedValue))
                    {
                        typedValueTemp = new DateTime();
                        typedValue = typedValueTemp.Date;
                    }
                    typedValue = typedValue.Date;
                }
                else // assume DateTime
                {
                    typedValueTemp = (DateTime)this.Item;
                    typedValue = typedValueTemp.Date;
                }
            }
            catch
            {
                typedValueTemp = new DateTime();
                typedValue = typedValueTemp.Date;
            }
            return (typedValue);
        }
        
        public void SetDate(DateTime typedValue)
        {
            this.DataType = ResultVariantDataType.Date;
            this.Item = typedValue.Date;
        }
        
        public void SetDate(string typedValue)
        {
            this.DataType = ResultVariantDataType.Date;
            try
            {
                DateTime temp;
                if (DateTime.TryParse(typedValue, out temp))
                {
                    this.Item = temp.Date;
                }
                else
                {
                    this.Item = new DateTime().Date;
                }
            }
            catch
            {
                DateTime tempNew = new DateTime();
                this.Item = tempNew.Date;
            }
        }
        
        public bool IsDecimal()
        {
            bool isValid = true;
            try
            {
                if (this.Item is string)
                {
                    decimal temp;
                    if (!decimal.TryParse((string)this.Item, out temp))
                    {
                        isValid = false;
                    }
                }
                else // assume decimal
                {
                    decimal temp = (decimal)this.Item;
                }
            }
            catch
            {
                isValid = false;
            }
            return (isValid);
        }
        
        public decimal GetDecimal()
        {
            decimal typedValue = new System.Decimal();
            try
            {
                if (this.Item is string)
                {
                    if (!decimal.TryParse((string)this.Item, out typedValue))
                    {
                        typedValue = new System.Decimal();
                    }
                }
                else // assume decimal
                {
                    typedValue = (decimal)this.Item;
                }
            }
            catch
            {
                typedValue = new System.Decimal();
            }
            return (typedValue);
        }
        
        public void SetDecimal(decimal typedValue)
        {
            this.DataType = ResultVariantDataType.Decimal;
            this.Item = typedValue;
        }
        
        public void SetDecimal(string typedValue)
        {
            this.DataType = ResultVariantDataType.Decimal;
            try
            {
                decimal temp;
                if (decimal.TryParse(typedValue, out temp))
                {
                    this.Item = temp;
                }
                else
                {
                    this.Item = decimal.Zero;
                }
            }
            catch
            {
                this.Item = decimal.Zero;
            }
        }
        
        public bool IsDouble()
        {
            bool isValid = true;
            try
            {
                if (this.Item is string)
                {
                    double temp;
                    if (!double.TryParse((string)this.Item, out temp))
                    {
                        isValid = false;
                    }
                }
                else // assume double
                {
                    double temp = (double)this.Item;
                }
            }
            catch
            {
                isValid = false;
            }
            return (isValid);
        }
        
        public double GetDouble()
        {
            double typedValue = 0.0;
            try
            {
                if (this.Item is string)
                {
                    if (!double.TryParse((string)this.Item, out typedValue))
                    {
                        typedValue = 0.0;
                    }
                }
                else // assume double
                {
                    typedValue = (double)this.Item;
                }
            }
            catch
            {
                typedValue = 0.0;
            }
            return (typedValue);
        }
        
        public void SetDouble(double typedValue)
        {
            this.DataType = ResultVariantDataType.Double;
            this.Item = typedValue;
        }
        
        public void SetDouble(string typedValue)
        {
            this.DataType = ResultVariantDataType.Double;
            try
            {
                double temp;
                if (double.TryParse(typedValue, out temp))
                {
                    this.Item = temp;
                }
                else
                {
                    this.Item = 0.0;
                }
            }
            catch
            {
                this.Item = 0.0;
            }
        }
        
        public bool IsDuration()
        {
            bool isValid = true;
            try
            {
                if (this.Item is string)
                {
                    System.TimeSpan temp;
                    if (!TimeSpan.TryParse((string)this.Item, out temp))
                    {
                        temp = XmlConvert.ToTimeSpan((string)this.Item);
                    }
                }
                else // assume TimeSpan
                {
                    TimeSpan temp = (TimeSpan)this.Item;
                }
            }
            catch
            {
                isValid = false;
            }
            return (isValid);
        }
        
        public System.TimeSpan GetDuration()
        {
            System.TimeSpan typedValue = new TimeSpan();
            try
            {
                if (this.Item is string)
                {
                    if (!TimeSpan.TryParse((string)this.Item, out typedValue))
                    {
                        typedValue = XmlConvert.ToTimeSpan((string)this.Item);
                    }
                }
                else // assume TimeSpan
                {
                    typedValue = (TimeSpan)this.Item;
                }
            }
            catch
            {
                typedValue = new TimeSpan();
            }
            return (typedValue);
        }
        
        public void SetDuration(System.TimeSpan typedValue)
        {
            this.DataType = ResultVariantDataType.Duration;
            this.Item = XmlConvert.ToString(typedValue);
        }
        
        public void SetDuration(string typedValue)
        {
            this.DataType = ResultVariantDataType.Duration;
            try
            {
                TimeSpan temp;
                if (!TimeSpan.TryParse(typedValue, out temp))
                {
                    temp = XmlConvert.ToTimeSpan(typedValue);
                }
                this.Item = XmlConvert.ToString(temp);
            }
            catch
            {
                this.Item = XmlConvert.ToString(new TimeSpan());
            }
        }
        
        public bool IsFloat()
        {
            bool isValid = true;
            try
            {
                if (this.Item is string)
                {
                    float temp;
                    if (!float.TryParse((string)this.Item, out temp))
                    {
                        isValid = false;
                    }
                }
                else // assume float
                {
                    float temp = (float)this.Item;
                }
            }
            catch
            {
                isValid = false;
            }
            return (isValid);
        }
        
        public float GetFloat()
        {
            float typedValue = 0.0f;
            try
            {
                if (this.Item is string)
                {
                    if (!float.TryParse((string)this.Item, out typedValue))
                    {
                        typedValue = 0.0f;
                    }
                }
                else // assume float
                {
                    typedValue = (float)this.Item;
                }
            }
            catch
            {
                typedValue = 0.0f;
            }
            return (typedValue);
        }
        
        public void SetFloat(float typedValue)
        {
            this.DataType = ResultVariantDataType.Float;
            this.Item = typedValue;
        }
        
        public void SetFloat(string typedValue)
        {
            this.DataType = ResultVariantDataType.Float;
            try
            {
                float temp;
                if (float.TryParse(typedValue, out temp))
                {
                    this.Item = temp;
                }
                else
                {
                    this.Item = 0.0f;
                }
            }
            catch
            {
                this.Item = 0.0f;
            }
        }
        
        public bool IsGuid()
        {
            bool isValid = true;
            try
            {
                if (this.Item is string)
                {
                    System.Guid temp;
                    if (!Guid.TryParse((string)this.Item, out temp))
                    {
                        isValid = false;
                    }
                }
                else // assume Guid
                {
                    Guid temp = (Guid)this.Item;
                }
            }
            catch
            {
                isValid = false;
            }
            return (isValid);
        }
        
        public System.Guid GetGuid()
        {
            System.Guid typedValue = new Guid();
            try
            {
                if (this.Item is string)
                {
                    if (!Guid.TryParse((string)this.Item, out typedValue))
                    {
                        typedValue = new Guid();
                    }
                }
                else // assume Guid
                {
                    typedValue = (Guid)this.Item;
                }
            }
            catch
            {
                typedValue = new Guid();
            }
            return (typedValue);
        }
        
        public void SetGuid(Guid typedValue)
        {
            this.DataType = ResultVariantDataType.Guid;
            this.Item = typedValue;
        }
        
        public void SetGuid(string typedValue)
        {
            this.DataType = ResultVariantDataType.Guid;
            try
            {
                Guid temp;
                if (Guid.TryParse(typedValue, out temp))
                {
                    this.Item = temp;
                }
                else
                {
                    this.Item = new Guid(typedValue);
                }
            }
            catch
            {
                this.Item = new Guid();
            }
        }
        
        public bool IsHexBinary()
        {
            bool isValid = false;
            try
            {
                if (this.Item is byte[])
                {
                    isValid = true;
                }
                else if (this.Item is string)
                {
                    byte[] temp = DataExtensions.FromHexToByteArray((string)this.Item);
                    isValid = true;
                }
            }
            catch
            {
                isValid = false;
            }
            return (isValid);
        }
        
        public byte[] GetHexBinary()
        {
            byte[] typedValue = null;
            try
            {
                if (this.Item is byte[])
                {
                    typedValue = (byte[])this.Item;
                }
                else if (this.Item is string)
                {
                    typedValue = DataExtensions.FromHexToByteArray((string)this.Item);
                }
            }
            catch
            {
                typedValue = null;
            }
            return (typedValue);
        }
        
        public void SetHexBinary(byte[] typedValue)
        {
            this.DataType = ResultVariantDataType.Hex;
            this.Item = typedValue;
        }
        
        public void SetHexBinary(string typedValue)
        {
            this.DataType = ResultVariantDataType.Hex;
            try
            {
                this.Item = DataExtensions.FromHexToByteArray(typedValue);
            }
            catch
            {
                this.Item = null;
            }
        }
        
        public bool IsInt()
        {
            bool isValid = true;
            try
            {
                if (this.Item is string)
                {
                    int temp;
                    if (!int.TryParse((string)this.Item, out temp))
                    {
                        isValid = false;
                    }
                }
                else // assume int
                {
                    int temp = (int)this.Item;
                }
            }
            catch
            {
                isValid = false;
            }
            return (isValid);
        }
        
        public int GetInt()
        {
            int typedValue = 0;
            try
            {
                if (this.Item is string)
                {
                    if (!int.TryParse((string)this.Item, out typedValue))
                    {
                        typedValue = 0;
                    }
                }
                else // assume int
                {
                    typedValue = (int)this.Item;
                }
            }
            catch
            {
                typedValue = 0;
            }
            return (typedValue);
        }
        
        public void SetInt(int typedValue)
        {
            this.DataType = ResultVariantDataType.Int;
            this.Item = typedValue;
        }
        
        public void SetInt(string typedValue)
        {
            this.DataType = ResultVariantDataType.Int;
            try
            {
                int temp;
                if (int.TryParse(typedValue, out temp))
                {
                    this.Item = temp;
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
            bool isValid = true;
            try
            {
                int temp;
                isValid = int.TryParse((string)this.Item, out temp);
            }
            catch
            {
                isValid = false;
            }
            return (isValid);
        }
        
        public int GetInteger()
        {
            int typedValue = 0;
            try
            {
                int.TryParse((string)this.Item, out typedValue);
            }
            catch
            {
                typedValue = 0;
            }
            return (typedValue);
        }
        
        public void SetInteger(int typedValue)
        {
            this.DataType = ResultVariantDataType.Integer;
            this.Item = typedValue.ToString();
        }
        
        public void SetInteger(string typedValue)
        {
            this.DataType = ResultVariantDataType.Integer;
            try
            {
                int temp;
                if (int.TryParse(typedValue, out temp))
                {
                    this.Item = temp.ToString();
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
        
        public bool IsLong()
        {
            bool isValid = true;
            try
            {
                if (this.Item is string)
                {
                    long temp;
                    if (!long.TryParse((string)this.Item, out temp))
                    {
                        isValid = false;
                    }
                }
                else // assume long
                {
                    long temp = (long)this.Item;
                }
            }
            catch
            {
                isValid = false;
            }
            return (isValid);
        }
        
        public long GetLong()
        {
            long typedValue = 0L;
            try
            {
                if (this.Item is string)
                {
                    if (!long.TryParse((string)this.Item, out typedValue))
                    {
                        typedValue = 0;
                    }
                }
                else // assume long
                {
                    typedValue = (long)this.Item;
                }
            }
            catch
            {
                typedValue = 0;
            }
            return (typedValue);
        }
        
        public void SetLong(long typedValue)
        {
            this.DataType = ResultVariantDataType.Long;
            this.Item = typedValue;
        }
        
        public void SetLong(string typedValue)
        {
            this.DataType = ResultVariantDataType.Long;
            try
            {
                long temp;
                if (long.TryParse(typedValue, out temp))
                {
                    this.Item = temp;
                }
                else
                {
                    this.Item = (long)0;
                }
            }
            catch
            {
                this.Item = (long)0;
            }
        }
        
        public bool IsShort()
        {
            bool isValid = true;
            try
            {
                if (this.Item is string)
                {
                    short temp;
                    if (!short.TryParse((string)this.Item, out temp))
                    {
                        isValid = false;
                    }
                }
                else // assume short
                {
                    short temp = (short)this.Item;
                }
            }
            catch
            {
                isValid = false;
            }
            return (isValid);
        }
        
        public short GetShort()
        {
            short typedValue = 0;
            try
            {
                if (this.Item is string)
                {
                    if (!short.TryParse((string)this.Item, out typedValue))
                    {
                        typedValue = 0;
                    }
                }
                else // assume short
                {
                    typedValue = (short)this.Item;
                }
            }
            catch
            {
                typedValue = 0;
            }
            return (typedValue);
        }
        
        public void SetShort(short typedValue)
        {
            this.DataType = ResultVariantDataType.Short;
            this.Item = typedValue;
        }
        
        public void SetShort(string typedValue)
        {
            this.DataType = ResultVariantDataType.Short;
            try
            {
                short temp;
                if (short.TryParse(typedValue, out temp))
                {
                    this.Item = temp;
                }
                else
                {
                    this.Item = (short)0;
                }
            }
            catch
            {
                this.Item = (short)0;
            }
        }
        
        public bool IsString()
        {
            bool isValid = true;
            try
            {
                string temp = (string)this.Item;
            }
            catch
            {
                isValid = false;
            }
            return (isValid);
        }
        
        public string GetString()
        {
            string typedValue = null;
            try
            {
                if (this.Item is string)
                {
                    typedValue = (string)this.Item;
                }
                else
                {
                    typedValue = this.Item.ToString();
                }
            }
            catch
            {
                typedValue = null;
            }
            return (typedValue);
        }
        
        public void SetString(string typedValue)
        {
            this.DataType = ResultVariantDataType.String;
            this.Item = typedValue;
        }
        
        public void SetString(object typedValue)
        {
            this.DataType = ResultVariantDataType.String;
            this.Item = typedValue.ToString();
        }
        
        public bool IsTime()
        {
            bool isValid = true;
            try
            {
                if (this.Item is string)
                {
                    System.DateTime temp;
                    if (!DateTime.TryParse((string)this.Item, out temp))
                    {
                        isValid = false;
                    }
                }
                else // assume DateTime
                {
                    DateTime temp = (DateTime)this.Item;
                }
            }
            catch
            {
                isValid = false;
            }
            return (isValid);
        }
        
        public System.DateTime GetTime()
        {
            System.DateTime typedValue = new DateTime();
            try
            {
                if (this.Item is string)
                {
                    typedValue = DateTime.Parse((string)this.Item);
                }
                else // assume DateTime
                {
                    typedValue = (DateTime)this.Item;
                }
            }
            catch
            {
                typedValue = new DateTime();
            }
            return (typedValue);
        }
        
        public void SetTime(DateTime typedValue)
        {
            this.DataType = ResultVariantDataType.Time;
            this.Item = typedValue;
        }
        
        public void SetTime(string typedValue)
        {
            this.DataType = ResultVariantDataType.Time;
            try
            {
                DateTime temp;
                if (DateTime.TryParse(typedValue, out temp))
                {
                    this.Item = temp;
                }
                else
                {
                    this.Item = new DateTime();
                }
            }
            catch
            {
                this.Item = new DateTime();
            }
        }
        
        public bool IsUnsignedByte()
        {
            bool isValid = true;
            try
            {
                if (this.Item is string)
                {
                    byte temp;
                    if (!byte.TryParse((string)this.Item, out temp))
                    {
                        isValid = false;
                    }
                }
                else // assume byte
                {
                    byte temp = (byte)this.Item;
                }
            }
            catch
            {
                isValid = false;
            }
            return (isValid);
        }
        
        public byte GetUnsignedByte()
        {
            byte typedValue = 0;
            try
            {
                if (this.Item is string)
                {
                    if (!byte.TryParse((string)this.Item, out typedValue))
                    {
                        typedValue = 0;
                    }
                }
                else // assume byte
                {
                    typedValue = (byte)this.Item;
                }
            }
            catch
            {
                typedValue = 0;
            }
            return (typedValue);
        }
        
        public void SetUnsignedByte(byte typedValue)
        {
            this.DataType = ResultVariantDataType.UnsignedByte;
            this.Item = typedValue;
        }
        
        public void SetUnsignedByte(string typedValue)
        {
            this.DataType = ResultVariantDataType.UnsignedByte;
            try
            {
                byte temp;
                if (byte.TryParse(typedValue, out temp))
                {
                    this.Item = temp;
                }
                else
                {
                    this.Item = (byte)0;
                }
            }
            catch
            {
                this.Item = (byte)0;
            }
        }
        
        public bool IsUnsignedInt()
        {
            bool isValid = true;
            try
            {
                if (this.Item is string)
                {
                    uint temp;
                    if (!uint.TryParse((string)this.Item, out temp))
                    {
                        isValid = false;
                    }
                }
                else // assume uint
                {
                    uint temp = (uint)this.Item;
                }
            }
            catch
            {
                isValid = false;
            }
            return (isValid);
        }
        
        public uint GetUnsignedInt()
        {
            uint typedValue = (uint)0;
            try
            {
                if (this.Item is string)
                {
                    if (!uint.TryParse((string)this.Item, out typedValue))
                    {
                        typedValue = (uint)0;
                    }
                }
                else // assume uint
                {
                    typedValue = (uint)this.Item;
                }
            }
            catch
            {
                typedValue = (uint)0;
            }
            return (typedValue);
        }
        
        public void SetUnsignedInt(uint typedValue)
        {
            this.DataType = ResultVariantDataType.UnsignedInt;
            this.Item = typedValue;
        }
        
        public void SetUnsignedInt(string typedValue)
        {
            this.DataType = ResultVariantDataType.UnsignedInt;
            try
            {
                uint temp;
                if (uint.TryParse(typedValue, out temp))
                {
                    this.Item = temp;
                }
                else
                {
                    this.Item = (uint)0;
                }
            }
            catch
            {
                this.Item = (uint)0;
            }
        }
        
        public bool IsUnsignedLong()
        {
            bool isValid = true;
            try
            {
                if (this.Item is string)
                {
                    ulong temp;
                    if (!ulong.TryParse((string)this.Item, out temp))
                    {
                        isValid = false;
                    }
                }
                else // assume ulong
                {
                    ulong temp = (ulong)this.Item;
                }
            }
            catch
            {
                isValid = false;
            }
            return (isValid);
        }
        
        public ulong GetUnsignedLong()
        {
            ulong typedValue = (ulong)0;
            try
            {
                if (this.Item is string)
                {
                    if (!ulong.TryParse((string)this.Item, out typedValue))
                    {
                        typedValue = (ulong)0;
                    }
                }
                else // assume ulong
                {
                    typedValue = (ulong)this.Item;
                }
            }
            catch
            {
                typedValue = (ulong)0;
            }
            return (typedValue);
        }
        
        public void SetUnsignedLong(ulong typedValue)
        {
            this.DataType = ResultVariantDataType.UnsignedLong;
            this.Item = typedValue;
        }
        
        public void SetUnsignedLong(string typedValue)
        {
            this.DataType = ResultVariantDataType.UnsignedLong;
            try
            {
                ulong temp;
                if (ulong.TryParse(typedValue, out temp))
                {
                    this.Item = temp;
                }
                else
                {
                    this.Item = (ulong)0;
                }
            }
            catch
            {
                this.Item = (ulong)0;
            }
        }
        
        public bool IsUnsignedShort()
        {
            bool isValid = true;
            try
            {
                if (this.Item is string)
                {
                    ushort temp;
                    if (!ushort.TryParse((string)this.Item, out temp))
                    {
                        isValid = false;
                    }
                }
                else // assume ushort
                {
                    ushort temp = (ushort)this.Item;
                }
            }
            catch
            {
                isValid = false;
            }
            return (isValid);
        }
        
        public ushort GetUnsignedShort()
        {
            ushort typedValue = (ushort)0;
            try
            {
                if (this.Item is string)
                {
                    if (!ushort.TryParse((string)this.Item, out typedValue))
                    {
                        typedValue = (ushort)0;
                    }
                }
                else // assume ushort
                {
                    typedValue = (ushort)this.Item;
                }
            }
            catch
            {
                typedValue = (ushort)0;
            }
            return (typedValue);
        }
        
        public void SetUnsignedShort(ushort typedValue)
        {
            this.DataType = ResultVariantDataType.UnsignedShort;
            this.Item = typedValue;
        }
        
        public void SetUnsignedShort(string typedValue)
        {
            this.DataType = ResultVariantDataType.UnsignedShort;
            try
            {
                ushort temp;
                if (ushort.TryParse(typedValue, out temp))
                {
                    this.Item = temp;
                }
                else
                {
                    this.Item = (ushort)0;
                }
            }
            catch
            {
                this.Item = (ushort)0;
            }
        }
        
        public bool Parse(string data, ResultVariantDataType desiredType)
        {
            bool valid = true;
            switch (desiredType)
            {
                case ResultVariantDataType.Blob:
                    this.SetByteArray(data);
                    break;
                case ResultVariantDataType.Boolean:
                    this.SetBoolean(data);
                    break;
                case ResultVariantDataType.Byte:
                    this.SetByte(data);
                    break;
                case ResultVariantDataType.Date:
                    this.SetDate(data);
                    break;
                case ResultVariantDataType.DateTime:
                    this.SetDateTime(data);
                    break;
                case ResultVariantDataType.Decimal:
                    this.SetDecimal(data);
                    break;
                case ResultVariantDataType.Double:
                    this.SetDouble(data);
                    break;
                case ResultVariantDataType.Duration:
                    this.SetDuration(data);
                    break;
                case ResultVariantDataType.Float:
                    this.SetFloat(data);
                    break;
                case ResultVariantDataType.Guid:
                    this.SetGuid(data);
                    break;
                case ResultVariantDataType.Hex:
                    this.SetHexBinary(data);
                    break;
                case ResultVariantDataType.Int:
                    this.SetInt(data);
                    break;
                case ResultVariantDataType.Integer:
                    this.SetInteger(data);
                    break;
                case ResultVariantDataType.Long:
                    this.SetLong(data);
                    break;
                case ResultVariantDataType.Short:
                    this.SetShort(data);
                    break;
                case ResultVariantDataType.String:
                    this.SetString(data);
                    break;
                case ResultVariantDataType.Time:
                    this.SetTime(data);
                    break;
                case ResultVariantDataType.UnsignedByte:
                    this.SetUnsignedByte(data);
                    break;
                case ResultVariantDataType.UnsignedInt:
                    this.SetUnsignedInt(data);
                    break;
                case ResultVariantDataType.UnsignedLong:
                    this.SetUnsignedLong(data);
                    break;
                case ResultVariantDataType.UnsignedShort:
                    this.SetUnsignedShort(data);
                    break;
                default:
                    valid = false;
                    break;
            }
            return (valid);
        }
        
        public int CompareTo(object obj)
        {
            int typedValue = 0;
            ResultVariant typedObj = obj as ResultVariant;
            if (typedObj != null)
            {
                switch (this.DataType)
                {
                    case ResultVariantDataType.Blob:
                        typedValue = DataExtensions.CompareTo(this.GetByteArray(), typedObj.GetByteArray());
                        break;
                    case ResultVariantDataType.Boolean:
                        typedValue = this.GetBoolean().CompareTo(typedObj.GetBoolean());
                        break;
                    case ResultVariantDataType.Byte:
                        typedValue = this.GetByte().CompareTo(typedObj.GetByte());
                        break;
                    case ResultVariantDataType.Date:
                        typedValue = this.GetDate().CompareTo(typedObj.GetDate());
                        break;
                    case ResultVariantDataType.DateTime:
                        typedValue = this.GetDateTime().CompareTo(typedObj.GetDateTime());
                        break;
                    case ResultVariantDataType.Decimal:
                        typedValue = this.GetDecimal().CompareTo(typedObj.GetDecimal());
                        break;
                    case ResultVariantDataType.Double:
                        typedValue = this.GetDouble().CompareTo(typedObj.GetDouble());
                        break;
                    case ResultVariantDataType.Duration:
                        typedValue = this.GetDuration().CompareTo(typedObj.GetDuration());
                        break;
                    case ResultVariantDataType.Float:
                        typedValue = this.GetFloat().CompareTo(typedObj.GetFloat());
                        break;
                    case ResultVariantDataType.Guid:
                        typedValue = this.GetGuid().CompareTo(typedObj.GetGuid());
                        break;
                    case ResultVariantDataType.Hex:
                        typedValue = DataExtensions.CompareTo(this.GetHexBinary(), typedObj.GetHexBinary());
                        break;
                    case ResultVariantDataType.Int:
                        typedValue = this.GetInt().CompareTo(typedObj.GetInt());
                        break;
                    case ResultVariantDataType.Integer:
                        typedValue = this.GetInteger().CompareTo(typedObj.GetInteger());
                        break;
                    case ResultVariantDataType.Long:
                        typedValue = this.GetLong().CompareTo(typedObj.GetLong());
                        break;
                    case ResultVariantDataType.Short:
                        typedValue = this.GetShort().CompareTo(typedObj.GetShort());
                        break;
                    case ResultVariantDataType.String:
                        typedValue = string.Compare(this.GetString(), typedObj.GetString());
                        break;
                    case ResultVariantDataType.Time:
                        typedValue = this.GetTime().CompareTo(typedObj.GetTime());
                        break;
                    case ResultVariantDataType.UnsignedByte:
                        typedValue = this.GetUnsignedByte().CompareTo(typedObj.GetUnsignedByte());
                        break;
                    case ResultVariantDataType.UnsignedInt:
                        typedValue = this.GetUnsignedInt().CompareTo(typedObj.GetUnsignedInt());
                        break;
                    case ResultVariantDataType.UnsignedLong:
                        typedValue = this.GetUnsignedLong().CompareTo(typedObj.GetUnsignedLong());
                        break;
                    case ResultVariantDataType.UnsignedShort:
                        typedValue = this.GetUnsignedShort().CompareTo(typedObj.GetUnsignedShort());
                        break;
                }
            }
            else
            {
                typedValue = -1;
            }
            return (typedValue);
        }
        
        #region Generic Type conversation from native types to Service Directive supported button types
        #region Privates

        /// <summary>
        /// Checks to see if the regex matches for the date (day) format.
        /// </summary>                    
        private static readonly string GDAY_PATTERN = @"(?<Day>[0-3][0-9])";
        
        /// <summary>
        /// Checks to see if the regex matches for the date (day) format.
        /// </summary>                    
        private static readonly Regex GDAY_REGEX = new Regex(GDAY_PATTERN);

        /// <summary>
        /// Checks to see if the regex matches for the date (month) format.
        /// </summary>                    
        private static readonly string GMONTH_PATTERN = @"(?<Month>[0-1][0-9])";
        
        /// <summary>
        /// Checks to see if the regex matches for the date (month) format.
        /// </summary>                    
        private static readonly Regex GMONTH_REGEX = new Regex(GMONTH_PATTERN);

        /// <summary>
        /// Checks to see if the regex matches for the date (year) format.
        /// </summary>                    
        private static readonly string GYEAR_PATTERN = @"(?<Year>[0-9][0-9][0-9][0-9])";
        
        /// <summary>
        /// Checks to see if the regex matches for the date (year) format.
        /// </summary>                    
        private static readonly Regex GYEAR_REGEX = new Regex(GYEAR_PATTERN);

        /// <summary>
        /// Checks to see if the regex matches for the date (month-day) format.
        /// </summary>                    
        private static readonly string GMONTHDAY_PATTERN = @"(?<Month>[0-1][0-9])-(?<Day>[0-3][0-9])";
        
        /// <summary>
        /// Checks to see if the regex matches for the date (month-day) format.
        /// </summary>                    
        private static readonly Regex GMONTHDAY_REGEX = new Regex(GMONTHDAY_PATTERN);

        /// <summary>
        /// Checks to see if the regex matches for the date (year-month) format.
        /// </summary>                    
        private static readonly string GYEARMONTH_PATTERN = @"(?<Year>[0-9][0-9][0-9][0-9])-(?<Month>[0-1][0-9])";
        
        /// <summary>
        /// Checks to see if the regex matches for the date (year-month) format.
        /// </summary>                    
        private static readonly Regex GYEARMONTH_REGEX = new Regex(GYEARMONTH_PATTERN);

        #endregion
        #endregion Generic Type conversation from native types to Service Directive supported button types
    }
}
