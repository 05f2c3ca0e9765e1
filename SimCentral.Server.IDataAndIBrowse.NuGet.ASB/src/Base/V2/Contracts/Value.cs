namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V2.Contracts {
    using System.Xml.Serialization;
    using System.ComponentModel;
    using System.Diagnostics;
    using System;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Xml;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18033")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://archestra.services.common.data/20111111")]
    public class Value : object, System.ComponentModel.INotifyPropertyChanged, System.IComparable {
        
        private object itemField;
        
        private ValueDataType dataTypeField;
        
        /// <remarks/>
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
        [System.Xml.Serialization.XmlElementAttribute("TypeLocalizedText", typeof(LocalizedText), Order=0)]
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
        [System.Xml.Serialization.XmlElementAttribute("TypeValueArray", typeof(ValueArray), Order=0)]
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
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public ValueDataType DataType {
            get {
                return this.dataTypeField;
            }
            set {
                this.dataTypeField = value;
                this.RaisePropertyChanged("DataType");
            }
        }
        
        public event global::System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged([global::System.Runtime.CompilerServices.CallerMemberName()] string propertyName = null) {
            global::System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new global::System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
        
        #region AnyURI

        /// <summary>
        ///   Is Uri
        /// </summary>
        /// <returns>Bool</returns>
        public bool IsUri()
        {
            bool returnValue = true;

            try
            {
                if (this.Item is string)
                {
                    Uri testUri = new Uri(Item as string);
                }
                else
                {
                    Uri testUri = (Uri)Item;
                }
            }
            catch { returnValue = false; }

            return returnValue;
        }
        /// <summary>
        ///   Get the Uri value.
        /// </summary>
        /// <returns>Uri</returns>
        public Uri GetUri()
        {
            Uri returnValue = null;

            try
            {
                if (this.Item is string)
                {
                    returnValue = new Uri(Item as string);
                }
                else
                {
                    returnValue = Item as Uri;
                }
            }
            catch { returnValue = null; }
            return returnValue;
        }

        /// <summary>
        ///   Set the Uri value.
        /// </summary>
        /// <param name="typedValue">Uri</param>
        public void SetUri(Uri typedValue)
        {
            DataType = ValueDataType.TypeAnyUri;
            Item = typedValue.ToString();
        }

        /// <summary>
        ///   Set the Uri value.
        /// </summary>
        /// <param name="typedValue">String</param>
        public void SetUri(string typedValue)
        {
            DataType = ValueDataType.TypeAnyUri;

            try
            {
                Item = (new Uri(typedValue)).ToString();
            }
            catch { Item = String.Empty; }
        }
        #endregion

        #region Base64Binary

        /// <summary>
        ///   Is Byte Array
        /// </summary>
        /// <returns>Bool</returns>
        public bool IsByteArray()
        {
            bool returnValue = true;

            try
            {
                if (this.Item is string)
                {
                    byte[] testArray = (this.Item as string).FromBase64ToByteArray();
                }
                else
                {
                    byte[] testArray = (byte[])Item;
                }
            }
            catch { returnValue = false; }

            return returnValue;
        }
        /// <summary>
        ///   Get the byte[] value.  Must have already validated the type.
        /// </summary>
        /// <returns>byte[]</returns>
        public byte[] GetByteArray()
        {
            byte[] returnValue = null;

            try
            {
                if (this.Item is string)
                {
                    returnValue = (this.Item as string).FromBase64ToByteArray();
                }
                else
                {
                    returnValue = Item as byte[];
                }
            }
            catch { returnValue = null; }
            return returnValue;
        }

        /// <summary>
        ///   Set the byte[] value.
        /// </summary>
        /// <param name="typedValue">byte[]</param>
        public void SetByteArray(byte[] typedValue)
        {
            DataType = ValueDataType.TypeBase64Binary;
            Item = typedValue;
        }

        /// <summary>
        ///   Set the byte[] value.
        /// </summary>
        /// <param name="typedValue">String</param>
        public void SetByteArray(string typedValue)
        {
            DataType = ValueDataType.TypeBase64Binary;

            try
            {
                Item = typedValue.FromBase64ToByteArray();
            }
            catch { Item = null; }
        }
        #endregion

        #region Boolean
        /// <summary>
        ///   Is Boolean
        /// </summary>
        /// <returns>Bool</returns>
        public bool IsBoolean()
        {
            bool returnValue = true;

            try
            {
                if (this.Item is string)
                {   // Validate it can be a boolean
                    bool val = false;

                    if (!(bool.TryParse((string)this.Item, out val)))
                    {
                        returnValue = false;
                    }
                }
                else
                {   // Validate it can be a boolean
                    bool testBool = (bool)Item;
                }
            }
            catch { returnValue = false; }

            return returnValue;
        }
        /// <summary>
        ///   Get the boolean value.  Must have already validated the type.
        /// </summary>
        /// <returns>Boolean</returns>
        public bool GetBoolean()
        {
            bool returnValue = false;

            try
            {
                if (this.Item is string)
                {   // Validate it can be a boolean
                    if (!(bool.TryParse((string)this.Item, out returnValue)))
                    {
                        returnValue = false;
                    }
                }
                else
                {   // Validate it can be a boolean
                    returnValue = (bool)Item;
                }
            }
            catch { returnValue = false; }
            return returnValue;
        }

        /// <summary>
        ///   Set the boolean value.
        /// </summary>
        /// <param name="typedValue">Boolean</param>
        public void SetBoolean(bool typedValue)
        {
            DataType = ValueDataType.TypeBoolean;
            Item = typedValue;
        }

        /// <summary>
        ///   Set the Boolean value.
        /// </summary>
        /// <param name="typedValue">String</param>
        public void SetBoolean(string typedValue)
        {
            DataType = ValueDataType.TypeBoolean;
            bool val = false;

            try
            {
                if (bool.TryParse(typedValue, out val))
                {
                    Item = val;
                }
                else
                {
                    Item = false;
                }
            }
            catch { Item = false; }
        }
        #endregion

        #region Byte
        /// <summary>
        ///   Is Byte
        /// </summary>
        /// <returns>Bool</returns>
        public bool IsByte()
        {
            bool returnValue = true;

            try
            {
                if (this.Item is string)
                {   // Validate it can be a byte
                    sbyte val = 0;

                    if (!(sbyte.TryParse((string)this.Item, out val)))
                    {
                        returnValue = false;
                    }
                }
                else
                {   // Validate it can be a byte
                    sbyte testByte = (sbyte)Item;
                }
            }
            catch { returnValue = false; }

            return returnValue;
        }
        /// <summary>
        ///   Get the Byte value.  Must have already validated the type.
        /// </summary>
        /// <returns>byte</returns>
        public sbyte GetByte()
        {
            sbyte returnValue = 0;

            try
            {
                if (this.Item is string)
                {   // Validate it can be a byte
                    if (!(sbyte.TryParse((string)this.Item, out returnValue)))
                    {
                        returnValue = 0;
                    }
                }
                else
                {   // Validate it can be a byte
                    returnValue = (sbyte)Item;
                }
            }
            catch { returnValue = 0; }
            return returnValue;
        }

        /// <summary>
        ///   Set the Byte value.
        /// </summary>
        /// <param name="typedValue">Byte</param>
        public void SetByte(sbyte typedValue)
        {
            DataType = ValueDataType.TypeByte;
            Item = typedValue;
        }

        /// <summary>
        ///   Set the Byte value.
        /// </summary>
        /// <param name="typedValue">String</param>
        public void SetByte(string typedValue)
        {
            DataType = ValueDataType.TypeByte;
            sbyte val = 0;

            try
            {
                if (sbyte.TryParse(typedValue, out val))
                {
                    Item = val;
                }
                else
                {
                    Item = (sbyte)0;
                }
            }
            catch { Item = (sbyte)0; }
        }
        #endregion

        #region DateTime
        /// <summary>
        ///   Is DateTime
        /// </summary>
        /// <returns>Bool</returns>
        public bool IsDateTime()
        {
            bool returnValue = true;

            try
            {
                if (this.Item is string)
                {   // Validate it can be a DateTime
                    DateTime val;

                    if (!(DateTime.TryParse((string)this.Item, out val)))
                    {
                        returnValue = false;
                    }
                }
                else
                {   // Validate it can be a DateTime
                    DateTime testDateTime = (DateTime)Item;
                }
            }
            catch { returnValue = false; }

            return returnValue;
        }
        /// <summary>
        ///   Get the DateTime value.  Must have already validated the type.
        /// </summary>
        /// <returns>DateTime</returns>
        public DateTime GetDateTime()
        {
            DateTime returnValue = new DateTime();

            try
            {
                if (this.Item is string)
                {   // Validate it can be a DateTime
                    if (!(DateTime.TryParse((string)this.Item, out returnValue)))
                    {
                        returnValue = new DateTime();
                    }
                }
                else
                {   // Validate it can be a DateTime
                    returnValue = (DateTime)Item;
                }
            }
            catch { returnValue = new DateTime(); }
            return returnValue;
        }

        /// <summary>
        ///   Set the DateTime value.
        /// </summary>
        /// <param name="typedValue">DateTime</param>
        public void SetDateTime(DateTime typedValue)
        {
            DataType = ValueDataType.TypeDateTime;
            Item = typedValue;
        }

        /// <summary>
        ///   Set the DateTime value.
        /// </summary>
        /// <param name="typedValue">String</param>
        public void SetDateTime(string typedValue)
        {
            DataType = ValueDataType.TypeDateTime;
            DateTime val;

            try
            {
                if (DateTime.TryParse(typedValue, out val))
                {
                    Item = val;
                }
                else
                {
                    Item = new DateTime();
                }
            }
            catch { Item = new DateTime(); }
        }
        #endregion

        #region Char
        /// <summary>
        ///   Is char
        /// </summary>
        /// <returns>Bool</returns>
        public bool IsChar()
        {
            bool returnValue = true;

            try
            {
                if (this.Item is string)
                {   // Validate it can be a char
                    char testChar = (char)(this.Item as string)[0];
                }
                else
                {   // Validate it can be a char
                    char testChar = (char)((ushort)Item);
                }
            }
            catch { returnValue = false; }

            return returnValue;
        }
        /// <summary>
        ///   Get the char value.  Must have already validated the type.
        /// </summary>
        /// <returns>char</returns>
        public char GetChar()
        {
            char returnValue = '\0';

            try
            {
                if (this.Item is string)
                {   // 1 character strings
                    returnValue = char.Parse((this.Item as string)[0].ToString());
                }
                else
                {
                    returnValue = (char)((ushort)Item);
                }
            }
            catch { returnValue = '\0'; }

            return returnValue;
        }

        /// <summary>
        ///   Set the Char value.
        /// </summary>
        /// <param name="typedValue">Char</param>
        public void SetChar(char typedValue)
        {
            DataType = ValueDataType.TypeChar;
            Item = (ushort)typedValue;
        }

        /// <summary>
        ///   Set the Char value.
        /// </summary>
        /// <param name="typedValue">String</param>
        public void SetChar(string typedValue)
        {
            DataType = ValueDataType.TypeChar;

            try
            {
                Item = (ushort)typedValue[0];
            }
            catch { Item = (ushort)0; }
        }
        #endregion

        #region Date
        /// <summary>
        ///   Is Date
        /// </summary>
        /// <returns>Bool</returns>
        public bool IsDate()
        {
            bool returnValue = true;

            try
            {
                if (this.Item is string)
                {   // Validate it can be a Date
                    DateTime val;

                    if (!(DateTime.TryParse((string)this.Item, out val)))
                    {
                        returnValue = false;
                    }
                }
                else
                {   // Validate it can be a Date
                    DateTime val = (DateTime)Item;
                }
            }
            catch { returnValue = false; }

            return returnValue;
        }
        /// <summary>
        ///   Get the Date value.  Must have already validated the type.
        /// </summary>
        /// <returns>DateTime</returns>
        public DateTime GetDate()
        {
            DateTime returnValue = new DateTime().Date;

            try
            {
                if (this.Item is string)
                {   // Validate it can be a Date
                    if (!(DateTime.TryParse((string)this.Item, out returnValue)))
                    {
                        returnValue = new DateTime();
                        returnValue = returnValue.Date;
                    }
                }
                else
                {
                    DateTime testValue = (DateTime)Item;
                    returnValue = testValue.Date;    // Get only day info
                }
            }
            catch 
            {
                DateTime testValue = new DateTime();
                returnValue = testValue.Date;
            }
            return returnValue;
        }

        /// <summary>
        ///   Set the Date value.
        /// </summary>
        /// <param name="typedValue">DateTime</param>
        public void SetDate(DateTime typedValue)
        {
            DataType = ValueDataType.TypeDate;
            Item = typedValue.Date;
        }

        /// <summary>
        ///   Set the Date value.
        /// </summary>
        /// <param name="typedValue">String</param>
        public void SetDate(string typedValue)
        {
            DataType = ValueDataType.TypeDate;
            DateTime val;

            try
            {
                if (DateTime.TryParse(typedValue, out val))
                {
                    Item = val.Date;
                }
                else
                {
                    Item = new DateTime().Date;
                }
            }
            catch 
            {
                DateTime testValue = new DateTime();
                Item = testValue.Date;
            }
        }
        #endregion

        #region Decimal
        /// <summary>
        ///   Is Decimal
        /// </summary>
        /// <returns>Bool</returns>
        public bool IsDecimal()
        {
            bool returnValue = true;

            try
            {
                if (this.Item is string)
                {   // Validate it can be a decimal
                    decimal val = 0;

                    if (!(decimal.TryParse((string)this.Item, out val)))
                    {
                        returnValue = false;
                    }
                }
                else
                {   // Validate it can be a decimal
                    decimal testDecimal = (decimal)Item;
                }
            }
            catch { returnValue = false; }

            return returnValue;
        }
        /// <summary>
        ///   Get the Decimal value.  Must have already validated the type.
        /// </summary>
        /// <returns>Decimal</returns>
        public decimal GetDecimal()
        {
            decimal returnValue = new decimal();

            try
            {
                if (this.Item is string)
                {   // Validate it can be a decimal
                    if (!(decimal.TryParse((string)this.Item, out returnValue)))
                    {
                        returnValue = new decimal();
                    }
                }
                else
                {   // Validate it can be a decimal
                    returnValue = (decimal)Item;
                }
            }
            catch { returnValue = new decimal(); }
            return returnValue;
        }

        /// <summary>
        ///   Set the decimal value.
        /// </summary>
        /// <param name="typedValue">Decimal</param>
        public void SetDecimal(decimal typedValue)
        {
            DataType = ValueDataType.TypeDecimal;
            Item = typedValue;
        }

        /// <summary>
        ///   Set the Decimal value.
        /// </summary>
        /// <param name="typedValue">String</param>
        public void SetDecimal(string typedValue)
        {
            DataType = ValueDataType.TypeDecimal;
            decimal val = 0;

            try
            {
                if (decimal.TryParse(typedValue, out val))
                {
                    Item = val;
                }
                else
                {
                    Item = 0.0M;
                }
            }
            catch { Item = 0.0M; }
        }
        #endregion

        #region Double
        /// <summary>
        ///   Is Double
        /// </summary>
        /// <returns>Bool</returns>
        public bool IsDouble()
        {
            bool returnValue = true;

            try
            {
                if (this.Item is string)
                {   // Validate it can be a Double
                    double val = 0;

                    if (!(double.TryParse((string)this.Item, out val)))
                    {
                        returnValue = false;
                    }
                }
                else
                {   // Validate it can be a Double
                    double testDouble = (double)Item;
                }
            }
            catch { returnValue = false; }

            return returnValue;
        }
        /// <summary>
        ///   Get the double value.  Must have already validated the type.
        /// </summary>
        /// <returns>Double</returns>
        public double GetDouble()
        {
            double returnValue = 0;

            try
            {
                if (this.Item is string)
                {   // Validate it can be a Double
                    if (!(double.TryParse((string)this.Item, out returnValue)))
                    {
                        returnValue = 0;
                    }
                }
                else
                {   // Validate it can be a Double
                    returnValue = (double)Item;
                }
            }
            catch { returnValue = 0; }
            return returnValue;
        }

        /// <summary>
        ///   Set the Double value.
        /// </summary>
        /// <param name="typedValue">Double</param>
        public void SetDouble(double typedValue)
        {
            DataType = ValueDataType.TypeDouble;
            Item = typedValue;
        }

        /// <summary>
        ///   Set the Double value.
        /// </summary>
        /// <param name="typedValue">String</param>
        public void SetDouble(string typedValue)
        {
            DataType = ValueDataType.TypeDouble;
            double val = 0;

            try
            {
                if (double.TryParse(typedValue, out val))
                {
                    Item = val;
                }
                else
                {
                    Item = 0.0;
                }
            }
            catch { Item = 0.0; }
        }
        #endregion

        #region Duration
        /// <summary>
        ///   Is Duration
        /// </summary>
        /// <returns>Bool</returns>
        public bool IsDuration()
        {
            bool returnValue = true;

            try
            {
                if (this.Item is string)
                {   // Validate it can be a Duration
                    TimeSpan testDuration = new TimeSpan();

                    if (!(TimeSpan.TryParse((string)this.Item, out testDuration)))
                    {
                        testDuration = XmlConvert.ToTimeSpan((string)this.Item);
                    }
                }
                else
                {   // Validate it can be a Duration
                    TimeSpan testDuration = (TimeSpan)Item;
                }
            }
            catch { returnValue = false; }

            return returnValue;
        }
        /// <summary>
        ///   Get the Duration value.  Must have already validated the type.
        /// </summary>
        /// <returns>TimeSpan</returns>
        public TimeSpan GetDuration()
        {
            TimeSpan returnValue = new TimeSpan();

            try
            {
                if (this.Item is string)
                {   // Validate it can be a Duration
                    if (!(TimeSpan.TryParse((string)this.Item, out returnValue)))
                    {
                        returnValue = XmlConvert.ToTimeSpan((string)this.Item);
                    }
                }
                else
                {   // Validate it can be a Duration
                    returnValue = (TimeSpan)Item;
                }
            }
            catch { returnValue = new TimeSpan(); }
            return returnValue;
        }

        /// <summary>
        ///   Set the TimeSpan value.
        /// </summary>
        /// <param name="typedValue">TimeSpan</param>
        public void SetDuration(TimeSpan typedValue)
        {
            DataType = ValueDataType.TypeDuration;
            Item = XmlConvert.ToString(typedValue);
        }

        /// <summary>
        ///   Set the TimeSpan value.
        /// </summary>
        /// <param name="typedValue">String</param>
        public void SetDuration(string typedValue)
        {
            DataType = ValueDataType.TypeDuration;
            TimeSpan val = new TimeSpan();

            try
            {
                if (!(TimeSpan.TryParse(typedValue, out val)))
                {
                    val = XmlConvert.ToTimeSpan(typedValue);
                }
                Item = XmlConvert.ToString(val);
            }
            catch { Item = XmlConvert.ToString(new TimeSpan()); }
        }
        #endregion

        #region Float
        /// <summary>
        ///   Is Float
        /// </summary>
        /// <returns>Bool</returns>
        public bool IsFloat()
        {
            bool returnValue = true;

            try
            {
                if (this.Item is string)
                {   // Validate it can be a float
                    float val = 0;

                    if (!(float.TryParse((string)this.Item, out val)))
                    {
                        returnValue = false;
                    }
                }
                else
                {   // Validate it can be a float
                    float testFloat = (float)Item;
                }
            }
            catch { returnValue = false; }

            return returnValue;
        }
        /// <summary>
        ///   Get the float value.  Must have already validated the type.
        /// </summary>
        /// <returns>Float</returns>
        public float GetFloat()
        {
            float returnValue = 0;

            try
            {
                if (this.Item is string)
                {   // Validate it can be a float
                    if (!(float.TryParse((string)this.Item, out returnValue)))
                    {
                        returnValue = 0;
                    }
                }
                else
                {   // Validate it can be a float
                    returnValue = (float)Item;
                }
            }
            catch { returnValue = 0; }
            return returnValue;
        }

        /// <summary>
        ///   Set the Float value.
        /// </summary>
        /// <param name="typedValue">Float</param>
        public void SetFloat(float typedValue)
        {
            DataType = ValueDataType.TypeFloat;
            Item = typedValue;
        }

        /// <summary>
        ///   Set the Float value.
        /// </summary>
        /// <param name="typedValue">String</param>
        public void SetFloat(string typedValue)
        {
            DataType = ValueDataType.TypeFloat;
            float val = 0;

            try
            {
                if (float.TryParse(typedValue, out val))
                {
                    Item = val;
                }
                else
                {
                    Item = 0.0f;
                }
            }
            catch { Item = 0.0f; }
        }
        #endregion

        #region GDay
        #region Helper Methods
        #region Private Constants
        private static readonly string GDAY_PATTERN = "(?<Day>[0-3][0-9])";
        #endregion
        #region Private Fields
        private static readonly Regex GDAY_REGEX = new Regex(GDAY_PATTERN);
        #endregion
        #region Private Methods
        /// <summary>
        ///   Parse a gday pattern.
        /// </summary>
        /// <param name="stringValue">The string containing the date pattern.</param>
        /// <param name="day">An out parameter to store the day portion of the date pattern, if one is found.</param>
        /// <returns>True, if a valid date pattern is found; false, otherwise.</returns>
        private static bool ParseGDay(string stringValue, out int day)
        {
            bool returnValue = false;
            day = 0;

            if (!string.IsNullOrEmpty(stringValue))
            {
                Match match = GDAY_REGEX.Match(stringValue);
                int parsedValue;
                if (match.Success && Int32.TryParse(match.Groups["Day"].Value, out parsedValue) && (parsedValue >= 1) && (parsedValue <= 31))
                {
                    day = parsedValue;
                    returnValue = true;
                }
            }

            return returnValue;
        }

        /// <summary>
        ///   Formats the day for use in representing a gday.
        /// </summary>
        /// <param name="day">The day.</param>
        /// <returns>Formatted day.</returns>
        private static string FormatGDay(int day)
        {
            StringBuilder stringBuilder = new StringBuilder();

            if ((day >= 1) && (day <= 31))
            {
                stringBuilder.Append(day.ToString("D2"));
            }

            return stringBuilder.ToString();
        }
        #endregion
        #endregion
        #region Public Methods

        /// <summary>
        /// Is GDay
        /// </summary>
        /// <returns>Bool</returns>
        public bool IsGDay()
        {
            bool returnValue = false;

            try
            {
                int day;
                returnValue = ParseGDay((string)Item, out day);
            }
            catch { returnValue = false; }

            return returnValue;
        }

        /// <summary>
        /// Get GDay.
        /// </summary>
        /// <returns>String</returns>
        public string GetGDay()
        {
            string returnValue = null;

            try
            {
                int day;
                if (ParseGDay((string)this.Item, out day))
                {
                    returnValue = FormatGDay(day);
                }
            }
            catch { returnValue = null; }

            return returnValue;
        }

        /// <summary>
        ///   Set the GDay value.
        /// </summary>
        /// <param name="typedValue">Int</param>
        public void SetGDay(int typedValue)
        {
            DataType = ValueDataType.TypeGDay;
            Item = FormatGDay(typedValue);
        }

        /// <summary>
        ///   Set the GDay value.
        /// </summary>
        /// <param name="typedValue">String</param>
        public void SetGDay(string typedValue)
        {
            DataType = ValueDataType.TypeGDay;

            int day;

            if (ParseGDay(typedValue, out day))
            {
                Item = FormatGDay(day);
            }
            else
            {
                Item = null;
            }
        }

        /// <summary>
        ///   Set the GDay value.
        /// </summary>
        /// <param name="typedValue">System.DateTime</param>
        public void SetGDay(DateTime typedValue)
        {
            DataType = ValueDataType.TypeGDay;
            Item = FormatGDay(typedValue.Day);
        }
        #endregion
        #endregion

        #region GDay (Month)
        #region Helper Methods
        #region Private Constants
        private static readonly string GMONTH_PATTERN = "(?<Month>[0-1][0-9])";
        #endregion
        #region Private Fields
        private static readonly Regex GMONTH_REGEX = new Regex(GMONTH_PATTERN);
        #endregion
        #region Private Methods
        /// <summary>
        ///   Parse a Gmonth pattern.
        /// </summary>
        /// <param name="stringValue">The string containing the date pattern.</param>
        /// <param name="month">An out parameter to store the month portion of the date pattern, if one is found.</param>
        /// <returns>True, if a valid date pattern is found; false, otherwise.</returns>
        private static bool ParseGMonth(string stringValue, out int month)
        {
            bool returnValue = false;
            month = 0;

            if (!string.IsNullOrEmpty(stringValue))
            {
                Match match = GMONTH_REGEX.Match(stringValue);
                int parsedValue;
                if (match.Success && Int32.TryParse(match.Groups["Month"].Value, out parsedValue) && (parsedValue >= 1) && (parsedValue <= 12))
                {
                    month = parsedValue;
                    returnValue = true;
                }
            }

            return returnValue;
        }

        /// <summary>
        ///   Formats the month for use in representing a gmonth.
        /// </summary>
        /// <param name="month">The month.</param>
        /// <returns>Formatted month.</returns>
        private static string FormatGMonth(int month)
        {
            StringBuilder stringBuilder = new StringBuilder();

            if ((month >= 1) && (month <= 12))
            {
                stringBuilder.Append(month.ToString("D2"));
            }

            return stringBuilder.ToString();
        }
        #endregion
        #endregion
        #region Public Methods

        /// <summary>
        /// Is GMonth.
        /// </summary>
        /// <returns>Bool</returns>
        public bool IsGMonth()
        {
            bool returnValue = true;

            try
            {
                int month;
                returnValue = ParseGMonth((string)Item, out month);
            }
            catch { returnValue = false; }

            return returnValue;
        }
        /// <summary>
        /// Get GMonth
        /// </summary>
        /// <returns>String.</returns>
        public string GetGMonth()
        {
            string returnValue = null;

            try
            {
                int month;
                if (ParseGMonth((string)Item, out month))
                {
                    returnValue = FormatGMonth(month);
                }
            }
            catch { returnValue = null; }

            return returnValue;
        }

        /// <summary>
        ///   Set the GMonth value.
        /// </summary>
        /// <param name="typedValue">Int</param>
        public void SetGMonth(int typedValue)
        {
            DataType = ValueDataType.TypeGMonth;
            Item = FormatGMonth(typedValue);
        }

        /// <summary>
        ///   Set the GMonth value.
        /// </summary>
        /// <param name="typedValue">String</param>
        public void SetGMonth(string typedValue)
        {
            DataType = ValueDataType.TypeGMonth;

            int month;

            if (ParseGMonth(typedValue, out month))
            {
                Item = FormatGMonth(month);
            }
            else
            {
                Item = null;
            }
        }

        /// <summary>
        ///   Set the GMonth value.
        /// </summary>
        /// <param name="typedValue">System.DateTime</param>
        public void SetGMonth(DateTime typedValue)
        {
            DataType = ValueDataType.TypeGMonth;
            Item = FormatGMonth(typedValue.Month);
        }
        #endregion
        #endregion

        #region GDay (MonthDay)
        #region Helper Methods
        #region Private Constants
        private static readonly string GMONTHDAY_PATTERN = "(?<Month>[0-1][0-9])-(?<Day>[0-3][0-9])";
        #endregion
        #region Private Fields
        private static readonly Regex GMONTHDAY_REGEX = new Regex(GMONTHDAY_PATTERN);
        #endregion
        #region Private Methods
        /// <summary>
        ///   Parse a GMonthDay pattern.
        /// </summary>
        /// <param name="stringValue">The string containing the date pattern.</param>
        /// <param name="month">An out parameter to store the month portion of the date pattern, if one is found.</param>
        /// <param name="day">An out parameter to store the day portion of the date pattern, if one is found.</param>
        /// <returns>True, if a valid date pattern is found; false, otherwise.</returns>
        private static bool ParseGMonthDay(string stringValue, out int month, out int day)
        {
            bool returnValue = false;
            month = 0;
            day = 0;

            if (!string.IsNullOrEmpty(stringValue))
            {
                Match match = GMONTHDAY_REGEX.Match(stringValue);
                int parsedMonth;
                int parsedDay;
                if (
                    match.Success &&
                    Int32.TryParse(match.Groups["Month"].Value, out parsedMonth) && (parsedMonth >= 1) && (parsedMonth <= 12) &&
                    Int32.TryParse(match.Groups["Day"].Value, out parsedDay) && (parsedDay >= 1) && (parsedDay <= 31))
                {
                    month = parsedMonth;
                    day = parsedDay;
                    returnValue = true;
                }
            }

            return returnValue;
        }

        /// <summary>
        ///   Formats the month and day for use in representing a gmonthday.
        /// </summary>
        /// <param name="month">The month.</param>
        /// <param name="day">The day.</param>
        /// <returns>Formatted month and day.</returns>
        private static string FormatGMonthDay(int month, int day)
        {
            StringBuilder stringBuilder = new StringBuilder();

            if ((month >= 1) && (month <= 12) && (day >= 1) && (day <= 31))
            {
                stringBuilder.Append(month.ToString("D2"));
                stringBuilder.Append('-');
                stringBuilder.Append(day.ToString("D2"));
            }

            return stringBuilder.ToString();
        }
        #endregion
        #endregion
        #region Public Methods

        /// <summary>
        /// Is GMonthDay
        /// </summary>
        /// <returns>Bool</returns>
        public bool IsGMonthDay()
        {
            bool returnValue = false;

            try
            {
                if (this.Item is string)
                {
                    int month;
                    int day;
                    returnValue = ParseGMonthDay((string)Item, out month, out day);
                }
            }
            catch { returnValue = false; }

            return returnValue;
        }
        /// <summary>
        /// Get the GMonthDay.
        /// </summary>
        /// <returns>String</returns>
        public string GetGMonthDay()
        {
            string returnValue = null;

            try
            {
                int month;
                int day;
                if ((this.Item is string) && ParseGMonthDay((string)Item, out month, out day))
                {
                    returnValue = FormatGMonthDay(month, day);
                }
            }
            catch { returnValue = null; }

            return returnValue;
        }

        /// <summary>
        /// Set GMonthDay
        /// </summary>
        /// <param name="month">Int.</param>
        /// <param name="day">Int.</param>
        public void SetGMonthDay(int month, int day)
        {
            DataType = ValueDataType.TypeGMonthDay;
            Item = FormatGMonthDay(month, day);
        }

        /// <summary>
        ///   Set the GMonthDay value.
        /// </summary>
        /// <param name="typedValue">String</param>
        public void SetGMonthDay(string typedValue)
        {
            DataType = ValueDataType.TypeGMonthDay;

            int month;
            int day;

            if (ParseGMonthDay(typedValue, out month, out day))
            {
                SetGMonthDay(month, day);
            }
            else
            {
                Item = null;
            }
        }

        /// <summary>
        ///   Set the GMonthDay value.
        /// </summary>
        /// <param name="typedValue">System.DateTime</param>
        public void SetGMonthDay(DateTime typedValue)
        {
            DataType = ValueDataType.TypeGMonthDay;
            SetGMonthDay(typedValue.Month, typedValue.Day);
        }
        #endregion
        #endregion

        #region GDay (Year)
        #region Helper Methods
        #region Private Constants

        private static readonly string GYEAR_PATTERN = "(?<Year>[0-9][0-9][0-9][0-9])";
        #endregion
        #region Private Fields
        private static readonly Regex GYEAR_REGEX = new Regex(GYEAR_PATTERN);
        #endregion
        #region Private Methods
        /// <summary>
        ///   Parse a gyear pattern.
        /// </summary>
        /// <param name="stringValue">The string containing the date pattern.</param>
        /// <param name="year">An out parameter to store the year portion of the date pattern, if one is found.</param>
        /// <returns>True, if a valid date pattern is found; false, otherwise.</returns>
        private static bool ParseGYear(string stringValue, out int year)
        {
            bool returnValue = false;
            year = 0;

            if (!string.IsNullOrEmpty(stringValue))
            {
                Match match = GYEAR_REGEX.Match(stringValue);
                int parsedValue;
                if (match.Success && Int32.TryParse(match.Groups["Year"].Value, out parsedValue) && (parsedValue >= 1) && (parsedValue <= 9999))
                {
                    year = parsedValue;
                    returnValue = true;
                }
            }

            return returnValue;
        }

        /// <summary>
        ///   Formats the year for use in representing a gyear.
        /// </summary>
        /// <param name="year">The year.</param>
        /// <returns>Formatted year.</returns>
        private static string FormatGYear(int year)
        {
            StringBuilder stringBuilder = new StringBuilder();

            if ((year >= 1) && (year <= 9999))
            {
                stringBuilder.Append(year.ToString("D4"));
            }

            return stringBuilder.ToString();
        }
        #endregion
        #endregion
        #region Public Methods

        /// <summary>
        /// Is GYear.
        /// </summary>
        /// <returns>Bool</returns>
        public bool IsGYear()
        {
            bool returnValue = true;

            try
            {
                int year;
                returnValue = ParseGYear((string)Item, out year);
            }
            catch { returnValue = false; }

            return returnValue;
        }

        /// <summary>
        /// Get GYear.
        /// </summary>
        /// <returns>String</returns>
        public string GetGYear()
        {
            string returnValue = null;

            try
            {
                int year;
                if (ParseGYear((string)Item, out year))
                {
                    returnValue = FormatGYear(year);
                }
            }
            catch { returnValue = null; }

            return returnValue;
        }

        /// <summary>
        ///   Set the GYear value.
        /// </summary>
        /// <param name="typedValue">Int</param>
        public void SetGYear(int typedValue)
        {
            DataType = ValueDataType.TypeGYear;
            Item = FormatGYear(typedValue);
        }

        /// <summary>
        ///   Set the GYear value.
        /// </summary>
        /// <param name="typedValue">String</param>
        public void SetGYear(string typedValue)
        {
            DataType = ValueDataType.TypeGYear;

            int year;

            if (ParseGYear(typedValue, out year))
            {
                Item = FormatGYear(year);
            }
            else
            {
                Item = null;
            }
        }

        #endregion
        #endregion

        #region GDay (YearMonth)
        #region Helper Methods
        #region Private Constants
        private static readonly string GYEARMONTH_PATTERN = "(?<Year>[0-9][0-9][0-9][0-9])-(?<Month>[0-1][0-9])";
        #endregion
        #region Private Fields
        private static readonly Regex GYEARMONTH_REGEX = new Regex(GYEARMONTH_PATTERN);
        #endregion
        #region Private Methods
        /// <summary>
        ///   Parse a GYearMonth pattern.
        /// </summary>
        /// <param name="stringValue">The string containing the date pattern.</param>
        /// <param name="year">An out parameter to store the year portion of the date pattern, if one is found.</param>
        /// <param name="month">An out parameter to store the month portion of the date pattern, if one is found.</param>
        /// <returns>True, if a valid date pattern is found; false, otherwise.</returns>
        private static bool ParseGYearMonth(string stringValue, out int year, out int month)
        {
            bool returnValue = false;
            year = 0;
            month = 0;

            if (!string.IsNullOrEmpty(stringValue))
            {
                Match match = GYEARMONTH_REGEX.Match(stringValue);
                int parsedYear;
                int parsedMonth;
                if (
                    match.Success &&
                    Int32.TryParse(match.Groups["Year"].Value, out parsedYear) && (parsedYear >= 1) && (parsedYear <= 9999) &&
                    Int32.TryParse(match.Groups["Month"].Value, out parsedMonth) && (parsedMonth >= 1) && (parsedMonth <= 12))
                {
                    year = parsedYear;
                    month = parsedMonth;
                    returnValue = true;
                }
            }

            return returnValue;
        }

        /// <summary>
        ///   Formats the year and month for use in representing a gyearmonth.
        /// </summary>
        /// <param name="year">The year.</param>
        /// <param name="month">The month.</param>
        /// <returns>Formatted year and month.</returns>
        private static string FormatGYearMonth(int year, int month)
        {
            StringBuilder stringBuilder = new StringBuilder();

            if ((year >= 1) && (year <= 9999) && (month >= 1) && (month <= 12))
            {
                stringBuilder.Append(year.ToString("D4"));
                stringBuilder.Append('-');
                stringBuilder.Append(month.ToString("D2"));
            }

            return stringBuilder.ToString();
        }
        #endregion
        #endregion
        #region Public Methods

        /// <summary>
        /// Is GYearMonth.
        /// </summary>
        /// <returns>Bool</returns>
        public bool IsGYearMonth()
        {
            bool returnValue = false;

            try
            {
                int year;
                int month;
                returnValue = ParseGYearMonth((string)Item, out year, out month);
            }
            catch { returnValue = false; }

            return returnValue;
        }

        /// <summary>
        /// Get GYearMonth.
        /// </summary>
        /// <returns>String</returns>
        public string GetGYearMonth()
        {
            string returnValue = null;

            try
            {
                int year;
                int month;
                if (ParseGYearMonth((string)Item, out year, out month))
                {
                    returnValue = FormatGYearMonth(year, month);
                }
            }
            catch { returnValue = null; }

            return returnValue;
        }

        /// <summary>
        ///   Set the GYearMonth value.
        /// </summary>
        /// <param name="year">Int.</param>
        /// <param name="month">Int.</param>
        public void SetGYearMonth(int year, int month)
        {
            DataType = ValueDataType.TypeGYearMonth;
            Item = FormatGYearMonth(year, month);
        }

        /// <summary>
        ///   Set the GYearMonth value.
        /// </summary>
        /// <param name="typedValue">String</param>
        public void SetGYearMonth(string typedValue)
        {
            DataType = ValueDataType.TypeGYearMonth;

            int year;
            int month;

            if (ParseGYearMonth(typedValue, out year, out month))
            {
                SetGYearMonth(year, month);
            }
            else
            {
                Item = null;
            }
        }

        /// <summary>
        ///   Set the GYearMonth value.
        /// </summary>
        /// <param name="typedValue">System.DateTime</param>
        public void SetGYearMonth(DateTime typedValue)
        {
            DataType = ValueDataType.TypeGYearMonth;
            Item = FormatGYearMonth(typedValue.Year, typedValue.Month);
        }
        #endregion
        #endregion

        #region Guid
        /// <summary>
        ///   Is Guid
        /// </summary>
        /// <returns>Bool</returns>
        public bool IsGuid()
        {
            bool returnValue = true;

            try
            {
                if (this.Item is string)
                {   // Validate it can be a Guid
                    Guid testGuid;

                    if (!(Guid.TryParse((string)this.Item, out testGuid)))
                    {
                        returnValue = false;
                    }
                }
                else
                {   // Validate it can be a Guid
                    Guid testGuid = (Guid)Item;
                }
            }
            catch { returnValue = false; }

            return returnValue;
        }
        /// <summary>
        ///   Get the Guid value.  Must have already validated the type.
        /// </summary>
        /// <returns>Guid</returns>
        public Guid GetGuid()
        {
            Guid returnValue = new Guid();

            try
            {
                if (this.Item is string)
                {   // Validate it can be a Guid
                    if (!(Guid.TryParse((string)this.Item, out returnValue)))
                    {
                        returnValue = new Guid();
                    }
                }
                else
                {   // Validate it can be a Guid
                    returnValue = (Guid)Item;
                }
            }
            catch { returnValue = new Guid(); }
            return returnValue;
        }

        /// <summary>
        ///   Set the Guid value.
        /// </summary>
        /// <param name="typedValue">Guid</param>
        public void SetGuid(Guid typedValue)
        {
            DataType = ValueDataType.TypeGuid;
            Item = typedValue;
        }

        /// <summary>
        ///   Set the Guid value.
        /// </summary>
        /// <param name="typedValue">String</param>
        public void SetGuid(string typedValue)
        {
            DataType = ValueDataType.TypeGuid;
            Guid returnValue;

            try
            {
                if (Guid.TryParse(typedValue, out returnValue))
                {
                    Item = returnValue;
                }
                else
                {
                    Item = new Guid(typedValue);
                }
            }
            catch { Item = new Guid(); }
        }
        #endregion

        #region HexBinary
        /// <summary>
        ///   Is HexBinary
        /// </summary>
        /// <returns>Bool</returns>
        public bool IsHexBinary()
        {
            bool returnValue = false;

            try
            {
                if (Item is byte[])
                {
                    returnValue = true;
                }
                else if (Item is string)
                {   // Validate the string can be used as a HexBinary
                    byte[] testArray = ((string)this.Item).FromHexToByteArray();
                    returnValue = true;
                }
            }
            catch { returnValue = false; }

            return returnValue;
        }
        /// <summary>
        ///   Get the HexBinary value.  Must have already validated the type.
        /// </summary>
        /// <returns>byte[]</returns>
        public byte[] GetHexBinary()
        {
            byte[] returnValue = null;

            try
            {
                if (Item is byte[])
                {
                    returnValue = Item as byte[];
                }
                else if (this.Item is string)
                {   // Convert the string to a hex binary array
                    returnValue = ((string)this.Item).FromHexToByteArray();
                }
            }
            catch { returnValue = null; }
            return returnValue;
        }

        /// <summary>
        ///   Set the HexBinary value.
        /// </summary>
        /// <param name="typedValue">HexBinary</param>
        public void SetHexBinary(byte[] typedValue)
        {
            DataType = ValueDataType.TypeHexBinary;
            Item = typedValue;
        }

        /// <summary>
        ///   Set the HexBinary value.
        /// </summary>
        /// <param name="typedValue">String</param>
        public void SetHexBinary(string typedValue)
        {
            DataType = ValueDataType.TypeHexBinary;

            try
            {
                Item = typedValue.FromHexToByteArray();
            }
            catch { Item = null; }
        }
        #endregion

        #region Int
        /// <summary>
        ///   Is Int
        /// </summary>
        /// <returns>Bool</returns>
        public bool IsInt()
        {
            bool returnValue = true;

            try
            {
                if (this.Item is string)
                {   // Validate it can be a int
                    int val = 0;

                    if (!(int.TryParse((string)this.Item, out val)))
                    {
                        returnValue = false;
                    }
                }
                else
                {   // Validate it can be a int
                    int testInt = (int)Item;
                }
            }
            catch { returnValue = false; }

            return returnValue;
        }
        /// <summary>
        ///   Get the int value.  Must have already validated the type.
        /// </summary>
        /// <returns>Int</returns>
        public int GetInt()
        {
            int returnValue = 0;

            try
            {
                if (this.Item is string)
                {   // Validate it can be a Int
                    if (!(int.TryParse((string)this.Item, out returnValue)))
                    {
                        returnValue = 0;
                    }
                }
                else
                {   // Validate it can be a Int
                    returnValue = (int)Item;
                }
            }
            catch { returnValue = 0; }
            return returnValue;
        }

        /// <summary>
        ///   Set the Int value.
        /// </summary>
        /// <param name="typedValue">Int</param>
        public void SetInt(int typedValue)
        {
            DataType = ValueDataType.TypeInt;
            Item = typedValue;
        }

        /// <summary>
        ///   Set the Int value.
        /// </summary>
        /// <param name="typedValue">String</param>
        public void SetInt(string typedValue)
        {
            DataType = ValueDataType.TypeInt;
            int val = 0;

            try
            {
                if (int.TryParse(typedValue, out val))
                {
                    Item = val;
                }
                else
                {
                    Item = 0;
                }
            }
            catch { Item = 0; }
        }
        #endregion

        #region Integer
        /// <summary>
        ///   Is Integer
        /// </summary>
        /// <returns>Bool</returns>
        public bool IsInteger()
        {
            bool returnValue = true;

            try
            {
                int testInt;
                returnValue = int.TryParse((string)this.Item, out testInt);
            }
            catch { returnValue = false; }

            return returnValue;
        }
        /// <summary>
        ///   Get the Integer value.  Must have already validated the type.
        /// </summary>
        /// <returns>Int</returns>
        public int GetInteger()
        {
            int returnValue = 0;

            try
            {
                if (!(int.TryParse((string)this.Item, out returnValue)))
                {
                    returnValue = 0;
                }
            }
            catch { returnValue = 0; }
            return returnValue;
        }

        /// <summary>
        ///   Set the Integer value.
        /// </summary>
        /// <param name="typedValue">Int</param>
        public void SetInteger(int typedValue)
        {
            DataType = ValueDataType.TypeInteger;
            Item = typedValue.ToString();
        }

        /// <summary>
        ///   Set the Integer value.
        /// </summary>
        /// <param name="typedValue">String</param>
        public void SetInteger(string typedValue)
        {
            DataType = ValueDataType.TypeInteger;
            int val = 0;

            try
            {
                if (int.TryParse(typedValue, out val))
                {
                    Item = val.ToString();
                }
                else
                {
                    Item = null;
                }
            }
            catch { Item = null; }
        }
        #endregion

        #region Language
        /// <summary>
        ///   Is Language
        /// </summary>
        /// <returns>Bool</returns>
        public bool IsLanguage()
        {
            bool returnValue = true;

            try
            {   // Validate it can be a string
                string testString = (string)this.Item;
            }
            catch { returnValue = false; }

            return returnValue;
        }
        /// <summary>
        ///   Get the Language value.  Must have already validated the type.
        /// </summary>
        /// <returns>string</returns>
        public string GetLanguage()
        {
            string returnValue = null;

            try
            {   // Validate it can be a Language
                returnValue = (string)this.Item;
            }
            catch { returnValue = null; }
            return returnValue;
        }

        /// <summary>
        ///   Set the Language value.
        /// </summary>
        /// <param name="typedValue">String</param>
        public void SetLanguage(string typedValue)
        {
            DataType = ValueDataType.TypeLanguage;
            Item = typedValue;
        }
        #endregion

        #region LocalizedText
        /// <summary>
        ///   Is LocalizedText
        /// </summary>
        /// <returns>Bool</returns>
        public bool IsLocalizedText()
        {
            bool returnValue = true;

            try
            {   // Validate it can be LocalizedText
                LocalizedText testLocalizedText = (LocalizedText)Item;
            }
            catch { returnValue = false; }

            return returnValue;
        }

        /// <summary>
        ///   Get the LocalizedText value.  Must have already validated the type.
        /// </summary>
        /// <returns>LocalizedText</returns>
        public LocalizedText GetLocalizedText()
        {
            LocalizedText returnValue = null;

            try
            {   // Validate it can be LocalizedText
                returnValue = (LocalizedText)Item;
            }
            catch { returnValue = null; }

            return returnValue;
        }

        /// <summary>
        ///   Set the LocalizedText value.
        /// </summary>
        /// <param name="typedValue">LocalizedText</param>
        public void SetLocalizedText(LocalizedText typedValue)
        {
            DataType = ValueDataType.TypeLocalizedText;
            Item = typedValue;
        }
        #endregion

        #region Long
        /// <summary>
        ///   Is Long
        /// </summary>
        /// <returns>Bool</returns>
        public bool IsLong()
        {
            bool returnValue = true;

            try
            {
                if (this.Item is string)
                {   // Validate it can be a Long
                    long testValue = 0;

                    if (!(long.TryParse((string)this.Item, out testValue)))
                    {
                        returnValue = false;
                    }
                }
                else
                {   // Validate it can be a Long
                    long testValue = (long)Item;
                }
            }
            catch { returnValue = false; }

            return returnValue;
        }
        /// <summary>
        ///   Get the Long value.  Must have already validated the type.
        /// </summary>
        /// <returns>long</returns>
        public long GetLong()
        {
            long returnValue = 0;

            try
            {
                if (this.Item is string)
                {   // Validate it can be a Long
                    if (!(long.TryParse((string)this.Item, out returnValue)))
                    {
                        returnValue = 0;
                    }
                }
                else
                {   // Validate it can be a Long
                    returnValue = (long)Item;
                }
            }
            catch { returnValue = 0; }
            return returnValue;
        }

        /// <summary>
        ///   Set the Long value.
        /// </summary>
        /// <param name="typedValue">long</param>
        public void SetLong(long typedValue)
        {
            DataType = ValueDataType.TypeLong;
            Item = typedValue;
        }

        /// <summary>
        ///   Set the Long value.
        /// </summary>
        /// <param name="typedValue">String</param>
        public void SetLong(string typedValue)
        {
            DataType = ValueDataType.TypeLong;
            long val = 0;

            try
            {
                if (long.TryParse(typedValue, out val))
                {
                    Item = val;
                }
                else
                {
                    Item = 0L;
                }
            }
            catch { Item = 0L; }
        }
        #endregion

        #region NegativeInteger
        /// <summary>
        ///   Is Negative Integer
        /// </summary>
        /// <returns>Bool</returns>
        public bool IsNegativeInteger()
        {
            bool returnValue = false;

            try
            {
                int testInteger;
                if (int.TryParse((string)this.Item, out testInteger) && testInteger < 0)
                {
                    returnValue = true;
                }
            }
            catch { returnValue = false; }

            return returnValue;
        }

        /// <summary>
        ///   Get the Negative Integer value.  Must have already validated the type.
        /// </summary>
        /// <returns>Int</returns>
        public int GetNegativeInteger()
        {
            int returnValue = int.MinValue;

            try
            {
                if (!(int.TryParse((string)this.Item, out returnValue)))
                {
                    returnValue = int.MinValue;
                }
                else if (returnValue >= 0)
                {
                    returnValue = int.MinValue;
                }
            }
            catch { returnValue = int.MinValue; }
            return returnValue;
        }

        /// <summary>
        ///   Set the Negative Integer value.
        /// </summary>
        /// <param name="typedValue">Int</param>
        public void SetNegativeInteger(int typedValue)
        {
            DataType = ValueDataType.TypeNegativeInteger;

            if (typedValue < 0)
            {
                Item = typedValue.ToString();
            }
            else
            {
                Item = int.MinValue.ToString();
            }
        }

        /// <summary>
        ///   Set the Negative Integer value.
        /// </summary>
        /// <param name="typedValue">String</param>
        public void SetNegativeInteger(string typedValue)
        {
            DataType = ValueDataType.TypeNegativeInteger;

            try
            {
                int val = 0;
                if (int.TryParse(typedValue, out val))
                {
                    if (val < 0)
                    {
                        Item = val.ToString();
                    }
                    else
                    {
                        Item = int.MinValue.ToString();
                    }
                }
                else
                {
                    Item = int.MinValue.ToString();
                }
            }
            catch { Item = int.MinValue.ToString(); }
        }
        #endregion

        #region NonNegativeInteger
        /// <summary>
        ///   Is Non Negative Integer
        /// </summary>
        /// <returns>Bool</returns>
        public bool IsNonNegativeInteger()
        {
            bool returnValue = true;

            try
            {
                int testInteger;
                if (!int.TryParse((string)this.Item, out testInteger))
                {
                    returnValue = false;
                }
                else if (testInteger < 0)
                {
                    returnValue = false;
                }
            }
            catch { returnValue = false; }

            return returnValue;
        }

        /// <summary>
        ///   Get the Non Negative Integer value.  Must have already validated the type.
        /// </summary>
        /// <returns>Int</returns>
        public int GetNonNegativeInteger()
        {
            int returnValue = 0;

            try
            {
                if (!(int.TryParse((string)this.Item, out returnValue)))
                {
                    returnValue = 0;
                }
                else if (returnValue < 0)
                {
                    returnValue = 0;
                }
            }
            catch { returnValue = 0; }
            return returnValue;
        }

        /// <summary>
        ///   Set the Non Negative Integer value.
        /// </summary>
        /// <param name="typedValue">Int</param>
        public void SetNonNegativeInteger(int typedValue)
        {
            DataType = ValueDataType.TypeNonNegativeInteger;

            if (typedValue >= 0)
            {
                Item = typedValue.ToString();
            }
            else
            {
                Item = 0.ToString();
            }
        }

        /// <summary>
        ///   Set the Non Negative Integer value.
        /// </summary>
        /// <param name="typedValue">String</param>
        public void SetNonNegativeInteger(string typedValue)
        {
            DataType = ValueDataType.TypeNonNegativeInteger;

            try
            {
                int val = 0;
                if (int.TryParse(typedValue, out val))
                {
                    if (val >= 0)
                    {
                        Item = val.ToString();
                    }
                    else
                    {
                        Item = 0.ToString();
                    }
                }
                else
                {
                    Item = 0.ToString();
                }
            }
            catch { Item = 0.ToString(); }
        }
        #endregion

        #region NonPositiveInteger
        /// <summary>
        ///   Is Non Positive Integer
        /// </summary>
        /// <returns>Bool</returns>
        public bool IsNonPositiveInteger()
        {
            bool returnValue = true;

            try
            {
                int testInteger;
                if (!int.TryParse((string)this.Item, out testInteger))
                {
                    returnValue = false;
                }
                else if (testInteger > 0)
                {
                    returnValue = false;
                }
            }
            catch { returnValue = false; }

            return returnValue;
        }

        /// <summary>
        ///   Get the Non Positive Integer value.  Must have already validated the type.
        /// </summary>
        /// <returns>Int</returns>
        public int GetNonPositiveInteger()
        {
            int returnValue = 0;

            try
            {
                if (!(int.TryParse((string)this.Item, out returnValue)))
                {
                    returnValue = 0;
                }
                else if (returnValue > 0)
                {
                    returnValue = 0;
                }
            }
            catch { returnValue = 0; }
            return returnValue;
        }

        /// <summary>
        ///   Set the Non Positive Integer value.
        /// </summary>
        /// <param name="typedValue">Int</param>
        public void SetNonPositiveInteger(int typedValue)
        {
            DataType = ValueDataType.TypeNonPositiveInteger;

            if (typedValue <= 0)
            {
                Item = typedValue.ToString();
            }
            else
            {
                Item = 0.ToString();
            }
        }

        /// <summary>
        ///   Set the Non Positive Integer value.
        /// </summary>
        /// <param name="typedValue">String</param>
        public void SetNonPositiveInteger(string typedValue)
        {
            DataType = ValueDataType.TypeNonPositiveInteger;

            try
            {
                int val = 0;
                if (int.TryParse(typedValue, out val))
                {
                    if (val <= 0)
                    {
                        Item = val.ToString();
                    }
                    else
                    {
                        Item = 0.ToString();
                    }
                }
                else
                {
                    Item = 0.ToString();
                }
            }
            catch { Item = 0.ToString(); }
        }
        #endregion

        #region NormalizedString
        /// <summary>
        ///   Is Normalized String
        /// </summary>
        /// <returns>Bool</returns>
        public bool IsNormalizedString()
        {
            bool returnValue = true;

            try
            {   // Validate it can be a string
                string testString = (string)this.Item;
            }
            catch { returnValue = false; }

            return returnValue;
        }
        /// <summary>
        ///   Get the Normalized String value.  Must have already validated the type.
        /// </summary>
        /// <returns>string</returns>
        public string GetNormalizedString()
        {
            string returnValue = null;

            try
            {   // Validate it can be a Normalized String
                returnValue = (string)this.Item;
            }
            catch { returnValue = null; }
            return returnValue;
        }

        /// <summary>
        ///   Set the Normalized String value.
        /// </summary>
        /// <param name="typedValue">String</param>
        public void SetNormalizedString(string typedValue)
        {
            DataType = ValueDataType.TypeNormalizedString;
            Item = typedValue;
        }
        #endregion

        #region PositiveInteger
        /// <summary>
        ///   Is Positive Integer
        /// </summary>
        /// <returns>Bool</returns>
        public bool IsPositiveInteger()
        {
            bool returnValue = true;

            try
            {
                int testInteger;
                if (!int.TryParse((string)this.Item, out testInteger))
                {
                    returnValue = false;
                }
                else if (testInteger <= 0)
                {
                    returnValue = false;
                }
            }
            catch { returnValue = false; }

            return returnValue;
        }
        /// <summary>
        ///   Get the Positive Integer value.  Must have already validated the type.
        /// </summary>
        /// <returns>Int</returns>
        public int GetPositiveInteger()
        {
            int returnValue = int.MaxValue;

            try
            {
                if (!(int.TryParse((string)this.Item, out returnValue)))
                {
                    returnValue = int.MaxValue;
                }
                else if (returnValue <= 0)
                {
                    returnValue = int.MaxValue;
                }
            }
            catch { returnValue = int.MaxValue; }
            return returnValue;
        }

        /// <summary>
        ///   Set the Positive Integer value.
        /// </summary>
        /// <param name="typedValue">Int</param>
        public void SetPositiveInteger(int typedValue)
        {
            DataType = ValueDataType.TypePositiveInteger;

            if (typedValue > 0)
            {
                Item = typedValue.ToString();
            }
            else
            {
                Item = int.MaxValue.ToString();
            }
        }

        /// <summary>
        ///   Set the Positive Integer value.
        /// </summary>
        /// <param name="typedValue">String</param>
        public void SetPositiveInteger(string typedValue)
        {
            DataType = ValueDataType.TypePositiveInteger;

            try
            {
                int val = 0;
                if (int.TryParse(typedValue, out val))
                {
                    if (val > 0)
                    {
                        Item = val.ToString();
                    }
                    else
                    {
                        Item = int.MaxValue.ToString();
                    }
                }
                else
                {
                    Item = int.MaxValue.ToString();
                }
            }
            catch { Item = int.MaxValue.ToString(); }
        }
        #endregion

        #region QName
        /// <summary>
        ///   Is QName
        /// </summary>
        /// <returns>Bool</returns>
        public bool IsQName()
        {
            bool returnValue = true;

            try
            {
                if (this.Item is string)
                {
                    XmlQualifiedName testQName = new XmlQualifiedName((string)this.Item);
                }
                else
                {
                    XmlQualifiedName testQName = (XmlQualifiedName)this.Item;
                }
            }
            catch { returnValue = false; }

            return returnValue;
        }
        /// <summary>
        ///   Get the QName value.  Must have already validated the type.
        /// </summary>
        /// <returns>XmlQualifiedName</returns>
        public XmlQualifiedName GetQName()
        {
            XmlQualifiedName returnValue = null;

            try
            {
                if (this.Item is string)
                {
                    returnValue = new XmlQualifiedName((string)this.Item); ;
                }
                else
                {
                    returnValue = (XmlQualifiedName)Item;
                }
            }
            catch { returnValue = null; }
            return returnValue;
        }

        /// <summary>
        ///   Set the QName value.
        /// </summary>
        /// <param name="typedValue">XmlQualifiedName</param>
        public void SetQName(XmlQualifiedName typedValue)
        {
            DataType = ValueDataType.TypeQName;
            Item = typedValue;
        }

        /// <summary>
        ///   Set the QName value.
        /// </summary>
        /// <param name="typedValue">String</param>
        public void SetQName(string typedValue)
        {
            DataType = ValueDataType.TypeQName;

            try
            {
                Item = new XmlQualifiedName(typedValue);
            }
            catch { Item = null; }
        }
        #endregion

        #region Short
        /// <summary>
        ///   Is Short
        /// </summary>
        /// <returns>Bool</returns>
        public bool IsShort()
        {
            bool returnValue = true;

            try
            {
                if (this.Item is string)
                {   // Validate it can be a Short
                    short testShort = 0;

                    if (!(short.TryParse((string)this.Item, out testShort)))
                    {
                        returnValue = false;
                    }
                }
                else
                {   // Validate it can be a Short
                    short testShort = (short)Item;
                }
            }
            catch { returnValue = false; }

            return returnValue;
        }
        /// <summary>
        ///   Get the Short value.  Must have already validated the type.
        /// </summary>
        /// <returns>Short</returns>
        public short GetShort()
        {
            short returnValue = 0;

            try
            {
                if (this.Item is string)
                {   // Validate it can be a Short
                    if (!(short.TryParse((string)this.Item, out returnValue)))
                    {
                        returnValue = 0;
                    }
                }
                else
                {   // Validate it can be a Short
                    returnValue = (short)Item;
                }
            }
            catch { returnValue = 0; }
            return returnValue;
        }

        /// <summary>
        ///   Set the Short value.
        /// </summary>
        /// <param name="typedValue">Short</param>
        public void SetShort(short typedValue)
        {
            DataType = ValueDataType.TypeShort;
            Item = typedValue;
        }

        /// <summary>
        ///   Set the Short value.
        /// </summary>
        /// <param name="typedValue">String</param>
        public void SetShort(string typedValue)
        {
            DataType = ValueDataType.TypeShort;
            short val = 0;

            try
            {
                if (short.TryParse(typedValue, out val))
                {
                    Item = val;
                }
                else
                {
                    Item = (short)0;
                }
            }
            catch { Item = (short)0; }
        }
        #endregion

        #region String
        /// <summary>
        ///   Is String
        /// </summary>
        /// <returns>Bool</returns>
        public bool IsString()
        {
            bool returnValue = true;

            try
            {   // Validate it can be a string
                string testString = (string)this.Item;
            }
            catch { returnValue = false; }

            return returnValue;
        }
        /// <summary>
        ///   Get the String value.  Must have already validated the type.
        /// </summary>
        /// <returns>string</returns>
        public string GetString()
        {
            string returnValue = null;

            try
            {
                if (this.Item is string)
                {
                    returnValue = (string)this.Item;
                }
                else
                {
                    returnValue = Item.ToString();
                }
            }
            catch { returnValue = null; }
            return returnValue;
        }

        /// <summary>
        ///   Set the String value.
        /// </summary>
        /// <param name="typedValue">String</param>
        public void SetString(string typedValue)
        {
            DataType = ValueDataType.TypeString;
            Item = typedValue;
        }

        /// <summary>
        ///   Set the String value.
        /// </summary>
        /// <param name="typedValue">Object</param>
        public void SetString(object typedValue)
        {
            DataType = ValueDataType.TypeString;
            Item = typedValue.ToString();
        }
        #endregion

        #region Time
        /// <summary>
        ///   Is Time
        /// </summary>
        /// <returns>Bool</returns>
        public bool IsTime()
        {
            bool returnValue = true;

            try
            {
                if (this.Item is string)
                {   // Validate it can be a Time
                    DateTime testValue;

                    if (!(DateTime.TryParse((string)this.Item, out testValue)))
                    {
                        returnValue = false;
                    }
                }
                else
                {   // Validate it can be a Time
                    DateTime testValue = (DateTime)Item;
                }
            }
            catch { returnValue = false; }

            return returnValue;
        }
        /// <summary>
        ///   Get the Time value.  Must have already validated the type.
        /// </summary>
        /// <returns>DateTime</returns>
        public DateTime GetTime()
        {
            DateTime returnValue = new DateTime();

            try
            {
                if (this.Item is string)
                {   // Validate it can be a Time
                    returnValue = DateTime.Parse((string)this.Item);
                }
                else
                {   // Validate it can be a Time
                    returnValue = (DateTime)Item;
                }
            }
            catch { returnValue = new DateTime(); }

            return returnValue;
        }

        /// <summary>
        ///   Set the Time value.
        /// </summary>
        /// <param name="typedValue">DateTime</param>
        public void SetTime(DateTime typedValue)
        {
            DataType = ValueDataType.TypeTime;
            Item = typedValue;
        }

        /// <summary>
        ///   Set the Time value.
        /// </summary>
        /// <param name="typedValue">String</param>
        public void SetTime(string typedValue)
        {
            DataType = ValueDataType.TypeTime;
            DateTime val;

            try
            {
                if (DateTime.TryParse(typedValue, out val))
                {
                    Item = val;
                }
                else
                {
                    Item = new DateTime();
                }
            }
            catch { Item = new DateTime(); }
        }
        #endregion

        #region Token
        /// <summary>
        ///   Is Token
        /// </summary>
        /// <returns>Bool</returns>
        public bool IsToken()
        {
            bool returnValue = true;

            try
            {   // Validate it can be a Token
                string testToken = (string)this.Item;
            }
            catch { returnValue = false; }

            return returnValue;
        }
        /// <summary>
        ///   Get the Token value.  Must have already validated the type.
        /// </summary>
        /// <returns>string</returns>
        public string GetToken()
        {
            string returnValue = null;

            try
            {   // Validate it can be a Token
                returnValue = (string)this.Item;
            }
            catch { returnValue = null; }
            return returnValue;
        }

        /// <summary>
        ///   Set the Token value.
        /// </summary>
        /// <param name="typedValue">String</param>
        public void SetToken(string typedValue)
        {
            DataType = ValueDataType.TypeToken;
            Item = typedValue;
        }
        #endregion

        #region UnsignedByte
        /// <summary>
        ///   Is UnsignedByte
        /// </summary>
        /// <returns>Bool</returns>
        public bool IsUnsignedByte()
        {
            bool returnValue = true;

            try
            {
                if (this.Item is string)
                {   // Validate it can be a byte
                    byte testValue = 0;

                    if (!(byte.TryParse((string)this.Item, out testValue)))
                    {
                        returnValue = false;
                    }
                }
                else
                {   // Validate it can be a byte
                    byte testValue = (byte)Item;
                }
            }
            catch { returnValue = false; }

            return returnValue;
        }
        /// <summary>
        ///   Get the UnsignedByte value.  Must have already validated the type.
        /// </summary>
        /// <returns>byte</returns>
        public byte GetUnsignedByte()
        {
            byte returnValue = 0;

            try
            {
                if (this.Item is string)
                {   // Validate it can be a byte
                    if (!(byte.TryParse((string)this.Item, out returnValue)))
                    {
                        returnValue = 0;
                    }
                }
                else
                {   // Validate it can be a byte
                    returnValue = (byte)Item;
                }
            }
            catch { returnValue = 0; }
            return returnValue;
        }

        /// <summary>
        ///   Set the UnsignedByte value.
        /// </summary>
        /// <param name="typedValue">byte</param>
        public void SetUnsignedByte(byte typedValue)
        {
            DataType = ValueDataType.TypeUnsignedByte;
            Item = typedValue;
        }

        /// <summary>
        ///   Set the UnsignedByte value.
        /// </summary>
        /// <param name="typedValue">String</param>
        public void SetUnsignedByte(string typedValue)
        {
            DataType = ValueDataType.TypeUnsignedByte;
            byte val = 0;

            try
            {
                if (byte.TryParse(typedValue, out val))
                {
                    Item = val;
                }
                else
                {
                    Item = (byte)0;
                }
            }
            catch { Item = (byte)0; }
        }
        #endregion

        #region UnsignedInt
        /// <summary>
        ///   Is UnsignedInt
        /// </summary>
        /// <returns>Bool</returns>
        public bool IsUnsignedInt()
        {
            bool returnValue = true;

            try
            {
                if (this.Item is string)
                {   // Validate it can be a Unsigned int
                    uint testValue = 0;

                    if (!(uint.TryParse((string)this.Item, out testValue)))
                    {
                        returnValue = false;
                    }
                }
                else
                {   // Validate it can be a Unsigned int
                    uint testValue = (uint)Item;
                }
            }
            catch { returnValue = false; }

            return returnValue;
        }
        /// <summary>
        ///   Get the UnsignedInt value.  Must have already validated the type.
        /// </summary>
        /// <returns>UInt</returns>
        public uint GetUnsignedInt()
        {
            uint returnValue = 0;

            try
            {
                if (this.Item is string)
                {   // Validate it can be a UInt
                    if (!(uint.TryParse((string)this.Item, out returnValue)))
                    {
                        returnValue = 0;
                    }
                }
                else
                {   // Validate it can be a UInt
                    returnValue = (uint)Item;
                }
            }
            catch { returnValue = 0; }
            return returnValue;
        }

        /// <summary>
        ///   Set the UnsignedInt value.
        /// </summary>
        /// <param name="typedValue">UInt</param>
        public void SetUnsignedInt(uint typedValue)
        {
            DataType = ValueDataType.TypeUnsignedInt;
            Item = typedValue;
        }

        /// <summary>
        ///   Set the UnsignedInt value.
        /// </summary>
        /// <param name="typedValue">String</param>
        public void SetUnsignedInt(string typedValue)
        {
            DataType = ValueDataType.TypeUnsignedInt;
            uint val = 0;

            try
            {
                if (uint.TryParse(typedValue, out val))
                {
                    Item = val;
                }
                else
                {
                    Item = (uint)0;
                }
            }
            catch { Item = (uint)0; }
        }
        #endregion

        #region UnsignedLong
        /// <summary>
        ///   Is UnsignedLong
        /// </summary>
        /// <returns>Bool</returns>
        public bool IsUnsignedLong()
        {
            bool returnValue = true;

            try
            {
                if (this.Item is string)
                {   // Validate it can be a Unsigned long
                    ulong testValue = 0;

                    if (!(ulong.TryParse((string)this.Item, out testValue)))
                    {
                        returnValue = false;
                    }
                }
                else
                {   // Validate it can be a Unsigned long
                    ulong testValue = (ulong)Item;
                }
            }
            catch { returnValue = false; }

            return returnValue;
        }
        /// <summary>
        ///   Get the UnsignedLong value.  Must have already validated the type.
        /// </summary>
        /// <returns>ulong</returns>
        public ulong GetUnsignedLong()
        {
            ulong returnValue = 0;

            try
            {
                if (this.Item is string)
                {   // Validate it can be a Unsigned long
                    if (!(ulong.TryParse((string)this.Item, out returnValue)))
                    {
                        returnValue = 0;
                    }
                }
                else
                {   // Validate it can be a Unsigned long
                    returnValue = (ulong)Item;
                }
            }
            catch { returnValue = 0; }
            return returnValue;
        }

        /// <summary>
        ///   Set the UnsignedLong value.
        /// </summary>
        /// <param name="typedValue">ulong</param>
        public void SetUnsignedLong(ulong typedValue)
        {
            DataType = ValueDataType.TypeUnsignedLong;
            Item = typedValue;
        }

        /// <summary>
        ///   Set the UnsignedLong value.
        /// </summary>
        /// <param name="typedValue">String</param>
        public void SetUnsignedLong(string typedValue)
        {
            DataType = ValueDataType.TypeUnsignedLong;
            ulong val = 0;

            try
            {
                if (ulong.TryParse(typedValue, out val))
                {
                    Item = val;
                }
                else
                {
                    Item = (ulong)0;
                }
            }
            catch { Item = (ulong)0; }
        }
        #endregion

        #region UnsignedShort
        /// <summary>
        ///   Is UnsignedShort
        /// </summary>
        /// <returns>Bool</returns>
        public bool IsUnsignedShort()
        {
            bool returnValue = true;

            try
            {
                if (this.Item is string)
                {   // Validate it can be a Unsigned Short
                    ushort testValue = 0;

                    if (!(ushort.TryParse((string)this.Item, out testValue)))
                    {
                        returnValue = false;
                    }
                }
                else
                {   // Validate it can be a Unsigned Short
                    ushort testValue = (ushort)Item;
                }
            }
            catch { returnValue = false; }

            return returnValue;
        }
        /// <summary>
        ///   Get the UnsignedShort value.  Must have already validated the type.
        /// </summary>
        /// <returns>UShort</returns>
        public ushort GetUnsignedShort()
        {
            ushort returnValue = 0;

            try
            {
                if (this.Item is string)
                {   // Validate it can be a Unsigned Short
                    if (!(ushort.TryParse((string)this.Item, out returnValue)))
                    {
                        returnValue = 0;
                    }
                }
                else
                {   // Validate it can be a Unsigned Short
                    returnValue = (ushort)Item;
                }
            }
            catch { returnValue = 0; }
            return returnValue;
        }

        /// <summary>
        ///   Set the UnsignedShort value.
        /// </summary>
        /// <param name="typedValue">UShort</param>
        public void SetUnsignedShort(ushort typedValue)
        {
            DataType = ValueDataType.TypeUnsignedShort;
            Item = typedValue;
        }

        /// <summary>
        ///   Set the UnsignedShort value.
        /// </summary>
        /// <param name="typedValue">String</param>
        public void SetUnsignedShort(string typedValue)
        {
            DataType = ValueDataType.TypeUnsignedShort;
            ushort val = 0;

            try
            {
                if (ushort.TryParse(typedValue, out val))
                {
                    Item = val;
                }
                else
                {
                    Item = (ushort)0;
                }
            }
            catch { Item = (ushort)0; }
        }
        #endregion

        #region ValueArray
        /// <summary>
        ///   Is ValueArray
        /// </summary>
        /// <returns>Bool</returns>
        public bool IsValueArray()
        {
            bool returnValue = true;

            try
            {
                ValueArray testValue = (ValueArray)Item;
            }
            catch { returnValue = false; }

            return returnValue;
        }

        /// <summary>
        ///   Get the ValueArray value.  Must have already validated the type.
        /// </summary>
        /// <returns>ValueArray</returns>
        public ValueArray GetValueArray()
        {
            ValueArray returnValue = null;

            try
            {
                returnValue = (ValueArray)Item;
            }
            catch { returnValue = null; }
            return returnValue;
        }

        /// <summary>
        ///   Set the ValueArray value.
        /// </summary>
        /// <param name="typedValue">ValueArray</param>
        public void SetValueArray(ValueArray typedValue)
        {
            DataType = ValueDataType.TypeValueArray;
            Item = typedValue;
        }
        #endregion

        #region Helpers
        /// <summary>
        ///   Parse string into a value
        /// </summary>
        /// <param name="data">String</param>
        /// <param name="desiredType">ValueDataType</param>
        /// <returns>Bool</returns>
        public bool Parse(string data, ValueDataType desiredType)
        {
            bool returnValue = true;

            switch (desiredType)
            {
                case ValueDataType.TypeAnyUri:
                    {
                        this.SetUri(data);
                        break;
                    }
                case ValueDataType.TypeBase64Binary:
                    {
                        this.SetByteArray(data);
                        break;
                    }
                case ValueDataType.TypeBoolean:
                    {
                        this.SetBoolean(data);
                        break;
                    }
                case ValueDataType.TypeByte:
                    {
                        this.SetByte(data);
                        break;
                    }
                case ValueDataType.TypeChar:
                    {
                        this.SetChar(data);
                        break;
                    }
                case ValueDataType.TypeDate:
                    {
                        this.SetDate(data);
                        break;
                    }
                case ValueDataType.TypeDateTime:
                    {
                        this.SetDateTime(data);
                        break;
                    }
                case ValueDataType.TypeDecimal:
                    {
                        this.SetDecimal(data);
                        break;
                    }
                case ValueDataType.TypeDouble:
                    {
                        this.SetDouble(data);
                        break;
                    }
                case ValueDataType.TypeDuration:
                    {
                        this.SetDuration(data);
                        break;
                    }
                case ValueDataType.TypeFloat:
                    {
                        this.SetFloat(data);
                        break;
                    }
                case ValueDataType.TypeGDay:
                    {
                        this.SetGDay(data);
                        break;
                    }
                case ValueDataType.TypeGMonth:
                    {
                        this.SetGMonth(data);
                        break;
                    }
                case ValueDataType.TypeGMonthDay:
                    {
                        this.SetGMonthDay(data);
                        break;
                    }
                case ValueDataType.TypeGuid:
                    {
                        this.SetGuid(data);
                        break;
                    }
                case ValueDataType.TypeGYear:
                    {
                        this.SetGYear(data);
                        break;
                    }
                case ValueDataType.TypeGYearMonth:
                    {
                        this.SetGYearMonth(data);
                        break;
                    }
                case ValueDataType.TypeHexBinary:
                    {
                        this.SetHexBinary(data);
                        break;
                    }
                case ValueDataType.TypeInt:
                    {
                        this.SetInt(data);
                        break;
                    }
                case ValueDataType.TypeInteger:
                    {
                        this.SetInteger(data);
                        break;
                    }
                case ValueDataType.TypeLanguage:
                    {
                        this.SetLanguage(data);
                        break;
                    }
                case ValueDataType.TypeLong:
                    {
                        this.SetLong(data);
                        break;
                    }
                case ValueDataType.TypeNegativeInteger:
                    {
                        this.SetNegativeInteger(data);
                        break;
                    }
                case ValueDataType.TypeNonNegativeInteger:
                    {
                        this.SetNonNegativeInteger(data);
                        break;
                    }
                case ValueDataType.TypeNonPositiveInteger:
                    {
                        this.SetNonPositiveInteger(data);
                        break;
                    }
                case ValueDataType.TypeNormalizedString:
                    {
                        this.SetNormalizedString(data);
                        break;
                    }
                case ValueDataType.TypePositiveInteger:
                    {
                        this.SetPositiveInteger(data);
                        break;
                    }
                case ValueDataType.TypeQName:
                    {
                        this.SetQName(data);
                        break;
                    }
                case ValueDataType.TypeShort:
                    {
                        this.SetShort(data);
                        break;
                    }
                case ValueDataType.TypeString:
                    {
                        this.SetString(data);
                        break;
                    }
                case ValueDataType.TypeTime:
                    {
                        this.SetTime(data);
                        break;
                    }
                case ValueDataType.TypeToken:
                    {
                        this.SetToken(data);
                        break;
                    }
                case ValueDataType.TypeUnsignedByte:
                    {
                        this.SetUnsignedByte(data);
                        break;
                    }
                case ValueDataType.TypeUnsignedInt:
                    {
                        this.SetUnsignedInt(data);
                        break;
                    }
                case ValueDataType.TypeUnsignedLong:
                    {
                        this.SetUnsignedLong(data);
                        break;
                    }
                case ValueDataType.TypeUnsignedShort:
                    {
                        this.SetUnsignedShort(data);
                        break;
                    }
                default:
                    {
                        returnValue = false;
                        break;
                    }
            }

            return returnValue;
        }

        /// <summary>
        ///   Return difference between two values.
        /// </summary>
        /// <param name="obj">object to compare</param>
        /// <returns>int</returns>
        public int CompareTo(object obj)
        {
            int result = 0;
            Value val = obj as Value;

            if (val != null)
            {
                switch (DataType)
                {
                    case ValueDataType.TypeAnyUri:
                        {
                            result = GetUri().ToString().CompareTo(val.GetUri().ToString());
                            break;
                        }
                    case ValueDataType.TypeBase64Binary:
                        {
                            result = GetByteArray().CompareTo(val.GetByteArray());
                            break;
                        }
                    case ValueDataType.TypeBoolean:
                        {
                            result = GetBoolean().CompareTo(val.GetBoolean());
                            break;
                        }
                    case ValueDataType.TypeByte:
                        {
                            result = GetByte().CompareTo(val.GetByte());
                            break;
                        }
                    case ValueDataType.TypeChar:
                        {
                            result = GetChar().CompareTo(val.GetChar());
                            break;
                        }
                    case ValueDataType.TypeDate:
                        {
                            result = GetDate().CompareTo(val.GetDate());
                            break;
                        }
                    case ValueDataType.TypeDateTime:
                        {
                            result = GetDateTime().CompareTo(val.GetDateTime());
                            break;
                        }
                    case ValueDataType.TypeDecimal:
                        {
                            result = GetDecimal().CompareTo(val.GetDecimal());
                            break;
                        }
                    case ValueDataType.TypeDouble:
                        {
                            result = GetDouble().CompareTo(val.GetDouble());
                            break;
                        }
                    case ValueDataType.TypeDuration:
                        {
                            result = GetDuration().CompareTo(val.GetDuration());
                            break;
                        }
                    case ValueDataType.TypeFloat:
                        {
                            result = GetFloat().CompareTo(val.GetFloat());
                            break;
                        }
                    case ValueDataType.TypeGDay:
                        {
                            result = GetGDay().CompareTo(val.GetGDay());
                            break;
                        }
                    case ValueDataType.TypeGMonth:
                        {
                            result = GetGMonth().CompareTo(val.GetGMonth());
                            break;
                        }
                    case ValueDataType.TypeGMonthDay:
                        {
                            result = GetGMonthDay().CompareTo(val.GetGMonthDay());
                            break;
                        }
                    case ValueDataType.TypeGuid:
                        {
                            result = GetGuid().CompareTo(val.GetGuid());
                            break;
                        }
                    case ValueDataType.TypeGYear:
                        {
                            result = GetGYear().CompareTo(val.GetGYear());
                            break;
                        }
                    case ValueDataType.TypeGYearMonth:
                        {
                            result = GetGYearMonth().CompareTo(val.GetGYearMonth());
                            break;
                        }
                    case ValueDataType.TypeHexBinary:
                        {
                            result = GetHexBinary().CompareTo(val.GetHexBinary());
                            break;
                        }
                    case ValueDataType.TypeInt:
                        {
                            result = GetInt().CompareTo(val.GetInt());
                            break;
                        }
                    case ValueDataType.TypeInteger:
                        {
                            result = GetInteger().CompareTo(val.GetInteger());
                            break;
                        }
                    case ValueDataType.TypeLanguage:
                        {
                            result = GetLanguage().CompareTo(val.GetLanguage());
                            break;
                        }
                    case ValueDataType.TypeLocalizedText:
                        {
                            result = GetLocalizedText().CompareTo(val.GetLocalizedText());
                            break;
                        }
                    case ValueDataType.TypeLong:
                        {
                            result = GetLong().CompareTo(val.GetLong());
                            break;
                        }
                    case ValueDataType.TypeNegativeInteger:
                        {
                            result = GetNegativeInteger().CompareTo(val.GetNegativeInteger());
                            break;
                        }
                    case ValueDataType.TypeNonNegativeInteger:
                        {
                            result = GetNonNegativeInteger().CompareTo(val.GetNonNegativeInteger());
                            break;
                        }
                    case ValueDataType.TypeNonPositiveInteger:
                        {
                            result = GetNonPositiveInteger().CompareTo(val.GetNonPositiveInteger());
                            break;
                        }
                    case ValueDataType.TypeNormalizedString:
                        {
                            result = GetNormalizedString().CompareTo(val.GetNormalizedString());
                            break;
                        }
                    case ValueDataType.TypePositiveInteger:
                        {
                            result = GetPositiveInteger().CompareTo(val.GetPositiveInteger());
                            break;
                        }
                    case ValueDataType.TypeQName:
                        {
                            result = GetQName().CompareTo(val.GetQName());
                            break;
                        }
                    case ValueDataType.TypeShort:
                        {
                            result = GetShort().CompareTo(val.GetShort());
                            break;
                        }
                    case ValueDataType.TypeString:
                        {
                            result = GetString().CompareTo(val.GetString());
                            break;
                        }
                    case ValueDataType.TypeTime:
                        {
                            result = GetTime().CompareTo(val.GetTime());
                            break;
                        }
                    case ValueDataType.TypeToken:
                        {
                            result = GetToken().CompareTo(val.GetToken());
                            break;
                        }
                    case ValueDataType.TypeUnsignedByte:
                        {
                            result = GetUnsignedByte().CompareTo(val.GetUnsignedByte());
                            break;
                        }
                    case ValueDataType.TypeUnsignedInt:
                        {
                            result = GetUnsignedInt().CompareTo(val.GetUnsignedInt());
                            break;
                        }
                    case ValueDataType.TypeUnsignedLong:
                        {
                            result = GetUnsignedLong().CompareTo(val.GetUnsignedLong());
                            break;
                        }
                    case ValueDataType.TypeUnsignedShort:
                        {
                            result = GetUnsignedShort().CompareTo(val.GetUnsignedShort());
                            break;
                        }
                    case ValueDataType.TypeValueArray:
                        {
                            result = GetValueArray().CompareTo(val.GetValueArray());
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
        #endregion
    }
}
