using System;
using System.Collections.Generic;

namespace Ixvoto.Utilities.DependencyContainer
{
    /// <summary>
    /// Dictionary of objects to be used as DataExtensions
    /// </summary>
    public class DataExtension : IDataExtension
    {
        private Dictionary<Type, object> dataExtensions;
        private Dictionary<string, object> namedDataExtensions;


        /// <summary>
        /// Dictionary of the extensions referenced by type
        /// </summary>
        public IReadOnlyDictionary<Type, object> DataExtensions => dataExtensions;

        /// <summary>
        /// Dictionary of the extensions referenced by name type
        /// </summary>
        public IReadOnlyDictionary<string, object> NamedDataExtensions => namedDataExtensions;

        /// <summary>
        /// Add a new DataExtension to the collection, obsolete is replaced with the new one
        /// </summary>
        public void AddExtension<T>(T dataExtension) where T : class
        {
            InitializeDataExtensionDictionary();
            
            if (dataExtension == null)
            {
                dataExtensions.Remove(typeof(T));
                namedDataExtensions.Remove(typeof(T).Name);
                return;
            }

            dataExtensions[typeof(T)] = dataExtension;
            namedDataExtensions[typeof(T).Name] = dataExtension;
        }

        private void InitializeDataExtensionDictionary()
        {
            if (dataExtensions != null)
                return;

            dataExtensions = new Dictionary<Type, object>();
            namedDataExtensions = new Dictionary<string, object>();
        }

        /// <summary>
        /// Retreive the extension that matches <typeparamref name="T"/> or Null if it doesn't exists
        /// </summary>
        public T GetExtension<T>() where T : class
        {
            if (dataExtensions == null)
                return null;

            object element;
            dataExtensions.TryGetValue(typeof(T), out element);
            return (T)element;
        }
    }
}
