using System;
using System.Collections.Generic;
using System.Linq;

using Ixvoto.Utilities.Errors;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts;


namespace SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.EntityModel
{
    /// <summary>
    /// This class provide EntityInfo json parsing functionalities
    /// </summary>
    public class EntityParser
    {
        private JObject simObject;

        /// <summary>
        /// Raised when an EntityInfo has been parsed
        /// </summary>
        public static event EventHandler Parsed;

        /// <summary>
        /// Parse out the JSON data of the entity
        /// </summary>
        /// <param name="entity">The EntityInfo whose first value holds the json</param>
        public void Parse(EntityInfo entity)
        {
            // The JSON is read from the first value only, so an empty ValueCollection throws here.
            string jsonData = entity.ValueCollection[0].GetString();
            // A null or empty payload leaves the earlier parsed object in place and raises no
            // Parsed event.
            if (string.IsNullOrEmpty(jsonData))
            {
                return;
            }

            this.simObject = JObject.Parse(jsonData);
            // The server's simulation entities carry their item type as "ItemTypeString" (the
            // property of the object they are made from); the handlers read it as "ItemType".
            if (this.simObject["ItemType"] == null && this.simObject["ItemTypeString"] != null)
            {
                this.simObject["ItemType"] = this.simObject["ItemTypeString"];
            }

            // The simulation's own entity names its type "type".
            if (this.simObject["ItemType"] == null && this.simObject["type"] != null)
            {
                this.simObject["ItemType"] = this.simObject["type"];
            }

            // Likewise their object's id as "SimObjectKey"; the handlers read it as "ObjectKey".
            if (this.simObject["ObjectKey"] == null && this.simObject["SimObjectKey"] != null)
            {
                this.simObject["ObjectKey"] = this.simObject["SimObjectKey"];
            }

            // And a port among a model's children by "IsPort"; the handlers read it as "IsPortInstance".
            if (this.simObject["IsPortInstance"] == null && this.simObject["IsPort"] != null)
            {
                this.simObject["IsPortInstance"] = this.simObject["IsPort"];
            }

            // Parsed is static, so every subscriber hears about every parser instance, and sender
            // tells them apart.
            Parsed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Parse the specified json string
        /// </summary>
        /// <param name="jSonDataString">A json string</param>
        public void Parse(string jSonDataString)
        {
            this.simObject = JObject.Parse(jSonDataString);
        }

        /// <summary>
        /// Parse the specified JObject
        /// </summary>
        /// <param name="jSonData">The json object</param>
        public void Parse(JObject jSonData)
        {
            this.simObject = jSonData;
        }

        /// <summary>
        /// Gets the value of the property with the specified key
        /// </summary>
        /// <param name="key">The property key</param>
        /// <returns>The converted value, or the default value if the key is missing</returns>
        public T GetPropertyValue<T>(string key)
        {
            JToken token;
            // Lookup ignores case, so "name" finds "Name".
            if (this.simObject.TryGetValue(key, StringComparison.OrdinalIgnoreCase, out token))
            {
                // A value that cannot be converted to T throws here, unlike in
                // TryGetPropertyValue.
                return token.ToObject<T>();
            }
            else
            {
                return default(T);
            }
        }

        public T GetRawPropertyValue<T>(string key) where T : JToken
        {
            JToken token;
            if (this.simObject.TryGetValue(key, StringComparison.OrdinalIgnoreCase, out token))
            {
                // A token of a different JToken type comes back as null rather than throwing.
                return token as T;
            }
            return default(T);
        }

        public bool TryGetPropertyValue<T>(string key, out T value)
        {
            JToken token;
            if (this.simObject.TryGetValue(key, StringComparison.OrdinalIgnoreCase, out token))
            {
                try
                {
                    // Conversion failures are caught and reported as false with the default value.
                    value = token.ToObject<T>();
                    return true;
                }
                catch
                {
                    value = default(T);
                    return false;
                }
            }
            else
            {
                value = default(T);
                return false;
            }
        }
        public bool TryGetRawPropertyValue<T>(string key, out T value) where T : JToken
        {
            JToken token;

            if (this.simObject.TryGetValue(key, StringComparison.OrdinalIgnoreCase, out token))
            {
                value = token as T; ;
                // Reports false when the key exists but its token is not a T.
                return value != null;
            }
            else
            {
                value = default(T);
                return false;
            }
        }

        public bool IsPropertyExist(string key)
        {
            // Unlike the getters, this match is case-sensitive.
            return this.simObject.ContainsKey(key);
        }

        /// <summary>
        /// Gets the JSon element as a specified type
        /// </summary>
        /// <typeparam name="T">The specified type</typeparam>
        /// <param name="key">The element key that stores the specified data</param>
        /// <returns>The json element</returns>
        public T GetElement<T>(string key) where T : JToken
        {
            // Case-sensitive, and returns null for a missing key or for a token of the wrong type.
            return this.simObject[key] as T;
        }

        /// <summary>
        /// Extract the Error type from the json
        /// Assume there is an "Errors" array in the json whose items are in the follow format
        /// {
        ///     "Type": 1,
        ///     "ToolTip": "tips"
        /// }
        /// </summary>
        /// <typeparam name="T">The Error system type to extract</typeparam>
        /// <returns>Return a collection of ErrorInfo</returns>
        public ICollection<ErrorInfo<T>> GetErrors<T>()
        {
            var errorList = new List<ErrorInfo<T>>();
            JToken errors;
            // "Errors" is matched exactly, and when it is missing an empty list is returned.
            this.simObject.TryGetValue("Errors", StringComparison.Ordinal, out errors);
            if (errors != null)
            {
                // Every item must have both a "Type" and a "ToolTip" field; a missing one makes
                // the indexer null and the call throws.
                errorList.AddRange(errors.Select(error => new ErrorInfo<T>(error["Type"].Value<T>(), error["ToolTip"].Value<string>())));
            }
            return errorList;
        }

        /// <summary>
        /// Extract a collections of error info from the jsonString
        /// </summary>
        /// <typeparam name="T">The error type of the errorinfo</typeparam>
        /// <param name="jsonString">The string to parse</param>
        /// <returns>Return the IErrorInfo collection</returns>
        public static IErrorInfo<T>[] GetErrorList<T>(string jsonString)
        {
            // The JSON must be an array of error objects; the text "null" yields null.
            var errorCollection = (ErrorInfo<T>[])JsonConvert.DeserializeObject(jsonString, typeof(ErrorInfo<T>[]));
            return errorCollection;
        }

        /// <summary>
        /// Extract a collections of error info from the jsonString
        /// </summary>
        /// <typeparam name="T">The error type of the errorinfo</typeparam>
        /// <param name="jsonString">The string to parse</param>
        /// <returns>Return the IErrorInfo collection</returns>
        public static IErrorInfo<T> GetErrorInfo<T>(string jsonString)
        {
            var errorCollection = (ErrorInfo<T>)JsonConvert.DeserializeObject(jsonString, typeof(ErrorInfo<T>));
            return errorCollection;
        }

        /// <summary>
        /// Returns the json text, or an empty string if nothing was parsed
        /// </summary>
        public override string ToString()
        {
            string s = string.Empty;
            if (this.simObject != null)
            {
                s = this.simObject.ToString();
            }
            return s;
        }

        /// <summary>
        /// Populates the target object with the parsed json values
        /// </summary>
        /// <param name="target">The object to populate</param>
        public void Populate(object target)
        {
            // Throws when nothing has been parsed yet, because simObject is still null.
            using (var reader = this.simObject.CreateReader())
            {
                JsonSerializer serializer = JsonSerializer.CreateDefault();
                serializer.Populate(reader, target);
            }
        }

        /// <summary>
        /// Gets the child tokens of the parsed json
        /// </summary>
        public JEnumerable<JToken> GetChildren()
        {
            return this.simObject.Children();
        }

        /// <summary>
        /// Creates a parser holding a deep copy of the parsed json
        /// </summary>
        public EntityParser Clone()
        {
            return new EntityParser
            {
                simObject = (JObject)this.simObject?.DeepClone()
            };
        }

        /// <summary>
        /// Parses JSON text handed over as an object (a runtime value read as text).
        /// </summary>
        public void Parse(object jSonData)
        {
            switch (jSonData)
            {
                case EntityInfo entity:
                    this.Parse(entity);
                    break;
                case JObject json:
                    this.Parse(json);
                    break;
                default:
                    this.Parse(jSonData?.ToString());
                    break;
            }
        }
    }


}
