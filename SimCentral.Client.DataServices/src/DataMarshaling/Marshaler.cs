namespace SimCentral.Client.DataServices.DataMarshaling
{
    using Ixvoto.Utilities;
    using Ixvoto.Utilities.Logging;
    using NextGenServices.Proxy.ISimSessionService.SimSessionService;
    using Newtonsoft.Json.Linq;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Reflection;
    using DataModel;
    using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.EntityModel;

    /// <summary>
    /// Marshaling utility methods.
    /// </summary>
    public class Marshaler
    {
        #region methods

        /// <summary>
        /// Initializes a new instance of the <see cref="Marshaler"/> class.
        /// </summary>
        /// <param name="type"> The type. </param>
        public Marshaler(Type type)
        {
            // parse the attributes for the given type, one for marshaling, the other for converting
            this.MarshalKeyPropertyInfoDictionary = Marshaler.GetMarshalKeyPropertyInfo(type);
            // Both lookups are built once per instance by reflection, so each instance serves only
            // the type passed in here.
            this.ConverterMethodInfoDictionary = Marshaler.GetConverterMethodInfo(type);
        }

        /// <summary>
        /// Converts a string into a DateTime.
        /// </summary>
        /// <param name="value"> The value. </param>
        /// <returns>
        /// The date time equivalent of the string.
        /// </returns>
        public static DateTime ConvertStringToDateTime(string value)
        {
            // Invariant culture makes parsing independent of the client locale; a null or
            // unparsable string throws here and the exception reaches the caller.
            return DateTime.Parse(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        ///     Converts a string to the specified generic enum type.
        /// </summary>
        /// <typeparam name="T">The enum type.</typeparam>
        /// <param name="value">The value.</param>
        /// <returns>The equivalent string in enum type.</returns>
        public static T ConvertStringToEnum<T>(string value)
            where T : struct
        {
            T convertedValue;
            // Matching is case-sensitive, so a value differing only in case fails the assertion.
            // If the assertion does not throw, the default enum value is returned.
            AssertUtilities.IsTrue(Enum.TryParse(value, false, out convertedValue), "This value is invalid for this enumeration type (value = " + value + ").");
            return convertedValue;
        }

        /// <summary>
        /// Unmarshals the specified key.
        /// </summary>
        /// <typeparam name="T"> converted value type </typeparam>
        /// <param name="key"> The key. </param>
        /// <param name="uowDictionary"> The unit of work dictionary. </param>
        /// <param name="value"> The value. </param>
        /// <returns>
        /// true if converted value valid
        /// </returns>
        public static bool Unmarshal<T>(string key, IReadOnlyDictionary<string, T> uowDictionary, out T value)
        {
            // Returns false and the default of T when the key is absent; the dictionary must not
            // be null.
            return uowDictionary.TryGetValue(key, out value);
        }

        /// <summary>
        /// Unmarshals as date time.
        /// </summary>
        /// <param name="key"> The key. </param>
        /// <param name="uowDictionary"> The unit of work dictionary. </param>
        /// <param name="value"> The value. </param>
        /// <returns> true if converted value valid </returns>
        public static bool UnmarshalAsDateTime(string key, IReadOnlyDictionary<string, string> uowDictionary, out DateTime value)
        {
            // The conversion runs only when the key exists, so a missing key returns false instead
            // of throwing from DateTime.Parse.
            return UnmarshalConvert(key, uowDictionary, out value, ConvertStringToDateTime);
        }

        /// <summary>
        /// Unmarshals as an enum.
        /// </summary>
        /// <typeparam name="T">The enum type.</typeparam>
        /// <param name="key">The key.</param>
        /// <param name="uowDictionary">The unit of work dictionary.</param>
        /// <param name="value">The value.</param>
        /// <returns>true if converted value valid</returns>
        public static bool UnmarshalAsEnum<T>(string key, IReadOnlyDictionary<string, string> uowDictionary, out T value)
            where T : struct
        {
            return UnmarshalConvert(key, uowDictionary, out value, ConvertStringToEnum<T>);
        }

        /// <summary>
        /// Unmarshals the and convert.
        /// </summary>
        /// <typeparam name="TIn">converted from type</typeparam>
        /// <typeparam name="TOut">converted to type</typeparam>
        /// <param name="key">The key.</param>
        /// <param name="uowDictionary">The unit of work dictionary.</param>
        /// <param name="convertedValue">Converted value.</param>
        /// <param name="convert">The convert.</param>
        /// <returns>true if converted value valid</returns>
        public static bool UnmarshalConvert<TIn, TOut>(
            string key,
            IReadOnlyDictionary<string, TIn> uowDictionary,
            out TOut convertedValue,
            ConvertValue<TIn, TOut> convert)
        {
            // The converter is never called for a missing key. A present key whose value fails
            // conversion throws instead of returning false.
            if (uowDictionary.TryGetValue(key, out var valueToConvert))
            {
                convertedValue = convert(valueToConvert);
                return true;
            }

            convertedValue = default;
            return false;
        }

        /// <summary>
        /// Unmarshals the and convert.
        /// </summary>
        /// <typeparam name="TIn"> The type of the t in. </typeparam>
        /// <typeparam name="TOut"> The type of the t out. </typeparam>
        /// <param name="key"> The key. </param>
        /// <param name="uowDictionary"> The unit of work dictionary. </param>
        /// <param name="convertedValue"> The converted value. </param>
        /// <param name="genericConverterMethodInfo"> The generic converter method information. </param>
        /// <returns>
        /// true if converted value valid
        /// </returns>
        public static bool UnmarshalConvert<TIn, TOut>(
            string key,
            IReadOnlyDictionary<string, TIn> uowDictionary,
            out TOut convertedValue,
            MethodBase genericConverterMethodInfo)
        {
            if (uowDictionary.TryGetValue(key, out var valueToConvert))
            {
                object[] parameters = { valueToConvert };
                // The converter must be static because the target is null. Any exception it raises
                // arrives wrapped in a TargetInvocationException.
                convertedValue = (TOut)genericConverterMethodInfo.Invoke(null, parameters);
                return true;
            }

            // The out parameter must be assigned on every path, so a missing key yields the
            // default of TOut.
            convertedValue = default;
            return false;
        }

        /// <summary>
        /// Unmarshals the keyed properties.
        /// </summary>
        /// <typeparam name="T"> value types of unit of work dictionary </typeparam>
        /// <param name="uowDictionary"> The unit of work dictionary. </param>
        /// <param name="domainModel">The domain model.</param>
        public void UnmarshalKeyedProperties<T>(IReadOnlyDictionary<string, T> uowDictionary, object domainModel)
        {
            // for all items in the UOW
            foreach (var key in uowDictionary.Keys)
            {
                // Failures are logged with the model type, key, value type and raw value and then
                // rethrown, so one bad key stops the rest of this dictionary.
                try
                {
                    // find the Marshal key that specifies the domain model member that goes with this UOW key
                    if (this.MarshalKeyPropertyInfoDictionary.TryGetValue(key, out var marshalKeyPropertyInfo))
                    {
                        // Keys with no MarshalKey property are skipped silently, so server values
                        // may carry attributes the model does not declare.
                        var propertyType = marshalKeyPropertyInfo.PropertyInfo.PropertyType;
                        var underlyingType = Nullable.GetUnderlyingType(propertyType);
                        // A nullable property counts as a direct match, so an int value sets an
                        // int? property without any converter.
                        if (propertyType == typeof(T) || underlyingType == typeof(T))
                        {
                            UnmarshalWithoutConversion(key, marshalKeyPropertyInfo, uowDictionary, domainModel);
                        }
                        else
                        {
                            // A type mismatch with no converter named on the attribute is skipped
                            // inside, leaving the property unchanged.
                            this.UnmarshalWithConversion(key, marshalKeyPropertyInfo, uowDictionary, domainModel);
                        }
                    }
                }
                catch (TargetInvocationException targetInvocationException)
                {
                    // The inner exception is logged because it holds the converter's or setter's
                    // own failure rather than the reflection wrapper.
                    LogUtilities.LogError(targetInvocationException.InnerException, string.Format(CultureInfo.InvariantCulture, "exception while trying to marshal {0}.{1} with value <{2}>{3}", domainModel?.GetType().FullName, key, typeof(T).Name, uowDictionary[key]));
                    throw;
                }
                catch (Exception exception)
                {
                    LogUtilities.LogError(exception, string.Format(CultureInfo.InvariantCulture, "exception while trying to marshal {0}.{1} with value <{2}>{3}", domainModel?.GetType().FullName, key, typeof(T).Name, uowDictionary[key]));
                    throw;
                }
            }
        }

        /// <summary>
        /// Unmarshals I data entity properties into the domain model via the entity model services.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="domainModel">The domain model.</param>
        public void UnmarshalIDataProperties(EntityParser entity, object domainModel)
        {
            // Tokens of the entity. Key is attribute name, values are typed			
            var jTokens = entity.GetChildren();

            // create our lookup dictionaries for marshaling IData
            var boolDictionary = new Dictionary<string, bool>(StringComparer.Ordinal);
            // Ordinal comparison keeps attribute names case-sensitive, matching the case-sensitive
            // MarshalKey lookup table.
            var stringDictionary = new Dictionary<string, string>(StringComparer.Ordinal);
            var intDictionary = new Dictionary<string, int>(StringComparer.Ordinal);
            var doubleDictionary = new Dictionary<string, double>(StringComparer.Ordinal);
            UpdateDictionaryFromEntity(jTokens, boolDictionary, stringDictionary, intDictionary, doubleDictionary);
            // The bool, string, int and double passes run in this order. A name can sit in only
            // one dictionary, so the order does not change which value a property gets.
            this.UnmarshalKeyedProperties(boolDictionary, domainModel);
            this.UnmarshalKeyedProperties(stringDictionary, domainModel);
            this.UnmarshalKeyedProperties(intDictionary, domainModel);
            this.UnmarshalKeyedProperties(doubleDictionary, domainModel);
        }

        /// <summary>
        /// Unmarshal dictionary from entity
        /// </summary>
        /// <param name="elements"></param>
        /// <param name="boolDictionary"></param>
        /// <param name="stringDictionary"></param>
        /// <param name="intDictionary"></param>
        /// <param name="doubleDictionary"></param>
        private static void UpdateDictionaryFromEntity(
            Newtonsoft.Json.Linq.JEnumerable<Newtonsoft.Json.Linq.JToken> elements,
            Dictionary<string, bool> boolDictionary,
            Dictionary<string, string> stringDictionary,
            Dictionary<string, int> intDictionary,
            Dictionary<string, double> doubleDictionary)
        {
            // Each child is cast to JProperty, so an entity whose children are not properties
            // throws an InvalidCastException here.
            foreach (Newtonsoft.Json.Linq.JProperty attribute in elements)
            {
                if (attribute.Value != null)
                {
                    // A JSON null is a JValue of type Null, not a C# null, so it falls to the
                    // default branch and is dropped without logging.
                    switch (attribute.Value.Type)
                    {
                        case Newtonsoft.Json.Linq.JTokenType.Boolean:
                            var boolValue = attribute.Value.Value<bool>();
                            boolDictionary.Add(attribute.Name, boolValue);
                            break;
                        case Newtonsoft.Json.Linq.JTokenType.String:
                            var stringVal = attribute.Value.Value<string>();
                            stringDictionary.Add(attribute.Name, stringVal);
                            break;
                        case Newtonsoft.Json.Linq.JTokenType.Integer:
                            // Value<int>() throws on integers outside the Int32 range, such as
                            // 3000000000.
                            var intValue = attribute.Value.Value<int>();
                            intDictionary.Add(attribute.Name, intValue);
                            break;
                        case Newtonsoft.Json.Linq.JTokenType.Float:
                            var doubleValue = attribute.Value.Value<double>();
                            doubleDictionary.Add(attribute.Name, doubleValue);
                            break;
                        // Arrays, objects, dates and other token types are ignored, so properties
                        // bound to them are never set from IData.
                        default:
                            // do nothing
                            break;
                    }
                }
                else
                {
                    // This message is logged and the attribute skipped rather than failing the
                    // whole entity.
                    LogUtilities.LogError("Null value for {0} cannot be processed", attribute.Name);
                }
            }
        }

        /// <summary>
        /// Unmarshal with conversion
        /// </summary>
        /// <typeparam name="T"> value types of unit of work dictionary </typeparam>
        /// <param name="key"> The key. </param>
        /// <param name="marshalKeyPropertyInfo"> The marshal key property information. </param>
        /// <param name="uowDictionary"> The unit of work dictionary. </param>
        /// <param name="domainModel"> The domain model. </param>
        private void UnmarshalWithConversion<T>(
            string key,
            MarshalKeyPropertyInfo marshalKeyPropertyInfo,
            IReadOnlyDictionary<string, T> uowDictionary,
            object domainModel)
        {
            // The caller iterates the dictionary keys, so this guard matters only for direct
            // callers.
            if (!uowDictionary.ContainsKey(key))
            {
                return;
            }

            var marshalKeyAttribute = marshalKeyPropertyInfo.MarshalKeyAttribute;
            // A property whose type differs and which names no converter is skipped silently
            // instead of raising an error.
            if (!marshalKeyAttribute.HaveConvertDelegate)
            {
                return;
            }

            var convertMethodDelegateName = marshalKeyAttribute.ConvertMethodDelegateName;
            // The indexer throws KeyNotFoundException when the named converter is missing, so it
            // fails before the null assertions that follow.
            var convertMethodInfo = this.ConverterMethodInfoDictionary[convertMethodDelegateName];
            AssertUtilities.IsNotNull(convertMethodInfo);

            var propertyInfo = marshalKeyPropertyInfo.PropertyInfo;
            AssertUtilities.IsNotNull(convertMethodInfo, "convert method '" + convertMethodDelegateName + "' for property '" + propertyInfo.Name + "' not found in type '" + domainModel.GetType() + "'");

            // The converter output is set through reflection, so its runtime type must be
            // assignable to the property type or SetValue throws.
            if (UnmarshalConvert(key, uowDictionary, out object convertedValue, convertMethodInfo))
            {
                propertyInfo.SetValue(domainModel, convertedValue);
            }
        }

        /// <summary>
        /// Unmarshals the without conversion.
        /// </summary>
        /// <typeparam name="T">value types of unit of work dictionary</typeparam>
        /// <param name="key">The key.</param>
        /// <param name="marshalKeyPropertyInfo">The marshal key property information.</param>
        /// <param name="uowDictionary">The unit of work dictionary.</param>
        /// <param name="domainModel">The domain model.</param>
        private static void UnmarshalWithoutConversion<T>(
            string key,
            MarshalKeyPropertyInfo marshalKeyPropertyInfo,
            IReadOnlyDictionary<string, T> uowDictionary,
            object domainModel)
        {
            if (Unmarshal(key, uowDictionary, out T value))
            {
                marshalKeyPropertyInfo.PropertyInfo.SetValue(domainModel, value);
            }
        }

        /// <summary>
        /// Finds the 'ConvertXXX' methods for the given type.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <returns>Dictionary of method info all Convert methods.</returns>
        private static Dictionary<string, MethodInfo> GetConverterMethodInfo(Type type)
        {
            // Only public static methods declared on the type itself are collected, so converters
            // inherited from a base class are not found.
            var allStaticPublicMethods = type.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.Static);
            var returnDictionary = new Dictionary<string, MethodInfo>();
            foreach (var methodInfo in allStaticPublicMethods)
            {
                // Any one-argument public static method is taken as a candidate converter, whether
                // or not a MarshalKey attribute refers to it.
                if (methodInfo.GetParameters().Length == 1)
                {
                    var key = methodInfo.Name;
                    try
                    {
                        // Overloads sharing a name make Add throw ArgumentException, which this
                        // catch wraps with the type and key.
                        returnDictionary.Add(key, methodInfo);
                    }
                    catch (ArgumentException argumentException)
                    {
                        throw new DoesNotExecuteException("type = " + type + ", key = " + key, argumentException);
                    }
                }
            }

            return returnDictionary;
        }

        /// <summary>
        /// Gets the marshal key attribute from property information.
        /// </summary>
        /// <returns>MarshalKeyAttribute.</returns>
        private static MarshalKeyAttribute GetMarshalKeyAttributeFromPropertyInfo(PropertyInfo propertyInfo)
        {
            var marshalKeyAttributes = propertyInfo.GetCustomAttributes(false).OfType<MarshalKeyAttribute>().ToArray();
            var count = marshalKeyAttributes.Length;
            // More than one MarshalKey attribute on a property fails the assertion, so each
            // property maps to one key at most.
            AssertUtilities.IsTrue(count <= 1, count, 1);
            return count == 1 ? marshalKeyAttributes[0] : null;
        }

        /// <summary>
        /// Gets the MarshalKey attribute information.
        /// </summary>
        /// <returns>Dictionary of MarshalKeys.</returns>
        private static IReadOnlyDictionary<string, MarshalKeyPropertyInfo> GetMarshalKeyPropertyInfo(PropertyInfo[] properties)
        {
            var returnDictionary = new Dictionary<string, MarshalKeyPropertyInfo>();

            // for all properties
            foreach (PropertyInfo propertyInfo in properties)
            {
                // get all the marshaling attributes
                var marshalKeyAttribute = GetMarshalKeyAttributeFromPropertyInfo(propertyInfo);
                if (marshalKeyAttribute != null)
                {
                    try
                    {
                        // With no explicit Key, the property name becomes the server key. Two
                        // properties resolving to the same key make Add throw ArgumentException.
                        returnDictionary.Add(marshalKeyAttribute.Key ?? propertyInfo.Name, new MarshalKeyPropertyInfo(propertyInfo, marshalKeyAttribute));
                    }
                    catch (KeyNotFoundException keyNotFoundException)
                    {
                        throw new DoesNotExecuteException("attribute.Key = " + marshalKeyAttribute.Key + ", property.Name = " + propertyInfo.Name, keyNotFoundException);
                    }
                }
            }

            return returnDictionary;
        }

        /// <summary>
        /// Gets the marshal key property information.
        /// </summary>
        /// <param name="type"> The type. </param>
        /// <returns>
        /// dictionary of MarshalKeyProperties
        /// </returns>
        private static IReadOnlyDictionary<string, MarshalKeyPropertyInfo> GetMarshalKeyPropertyInfo(Type type)
        {
            // Inherited properties are excluded, so each class in a hierarchy needs its own
            // Marshaler for its own declared properties.
            return GetMarshalKeyPropertyInfo(type.GetProperties(BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.Instance));
        }

        #endregion

        /// <summary>
        /// delegate for converter
        /// </summary>
        /// <typeparam name="TIn"> input type
        /// </typeparam>
        /// <typeparam name="TOut"> output type
        /// </typeparam>
        /// <param name="value"> The value. </param>
        /// <returns>
        /// converted value
        /// </returns>
        public delegate TOut ConvertValue<TIn, TOut>(TIn value);

        #region properties

        /// <summary>
        /// Gets the converter method information dictionary.
        /// </summary>
        /// <value>converter method information dictionary</value>
        public IReadOnlyDictionary<string, MethodInfo> ConverterMethodInfoDictionary { get; private set; }

        /// <summary>
        /// Gets the map marshal key property information dictionary.
        /// </summary>
        /// <value>marshal key property information dictionary</value>
        public IReadOnlyDictionary<string, MarshalKeyPropertyInfo> MarshalKeyPropertyInfoDictionary { get; private set; }

        #endregion
    }
}
