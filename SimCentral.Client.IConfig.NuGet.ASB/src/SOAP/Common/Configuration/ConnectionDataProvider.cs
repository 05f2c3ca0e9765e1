/*
 * Implements the ConnectionData repository by passing every call, through reflection, to a
 * provider object whose type is chosen at run time. A constructor loads an assembly and creates
 * the named type with its public parameterless constructor. It then looks up that type's members
 * by name once, caches them, and sets the provider's Configuration string. Each later member
 * invokes the cached handle on that one instance and casts the boxed result back. Members are
 * matched by name only, so the loaded type does not have to implement IRepository itself.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace SimCentral.Client.IConfig.NuGet.ASB.SOAP.Common.Configuration
{
    public class ConnectionDataProvider : IRepository<ConnectionData, Guid>
    {
        private Assembly _providerAssembly;
        private ConstructorInfo _constructor;
        private object _providerInstance;

        private PropertyInfo _ConfigurationProperty;
        private PropertyInfo _DefaultProperty;
        private PropertyInfo _DefaultKeyProperty;
        private PropertyInfo _AllProperty;
        private MethodInfo _GetSpecificMethod;
        private MethodInfo _AddMethod;
        private MethodInfo _UpdateMethod;
        private MethodInfo _RemoveMethod;

        public ConnectionDataProvider()
        {
            // These ApplicationSettings values have the same roles as the three arguments of the
            // other constructor, and the steps that follow are the same.
            string assemblyName = ApplicationSettings.ConnectionDataRepositoryAssembly;
            string providerName = ApplicationSettings.ConnectionDataRepositoryProvider;
            string configuration = ApplicationSettings.ConnectionDataRepositoryConfiguration;
            
            if (!String.IsNullOrEmpty(assemblyName))
            {
                FileInfo file = new FileInfo(assemblyName);
                _providerAssembly = Assembly.LoadFrom(file.FullName);
            }
            else
            {
                _providerAssembly = Assembly.GetExecutingAssembly();
            }

            // GetType needs the namespace-qualified type name. If no such type exists it returns
            // null, and the next line throws a NullReferenceException.
            Type providerType = _providerAssembly.GetType(providerName);
            _constructor = providerType.GetConstructor(Type.EmptyTypes);
            _providerInstance = _constructor.Invoke(new object[] { });

            // Members are found by exact name only. GetMethod throws AmbiguousMatchException if
            // the provider overloads any of these method names, and a member that does not exist
            // leaves its field null until it is first used.
            _ConfigurationProperty = providerType.GetProperty("Configuration");
            _DefaultProperty = providerType.GetProperty("Default");
            _DefaultKeyProperty = providerType.GetProperty("DefaultKey");
            _AllProperty = providerType.GetProperty("All");
            _GetSpecificMethod = providerType.GetMethod("GetSpecific");
            _AddMethod = providerType.GetMethod("Add");
            _UpdateMethod = providerType.GetMethod("Update");
            _RemoveMethod = providerType.GetMethod("Remove");

            // Configuration is set only after the instance exists, so the provider's own
            // constructor runs without it.
            _ConfigurationProperty.SetValue(_providerInstance, configuration);
        }

        public ConnectionDataProvider(string assemblyName, string providerName, string configuration)
        {
            if (!String.IsNullOrEmpty(assemblyName))
            {
                FileInfo file = new FileInfo(assemblyName);
                _providerAssembly = Assembly.LoadFrom(file.FullName);
            }
            else
            {
                _providerAssembly = Assembly.GetExecutingAssembly();
            }

            Type providerType = _providerAssembly.GetType(providerName);
            _constructor = providerType.GetConstructor(Type.EmptyTypes);
            _providerInstance = _constructor.Invoke(null);

            _ConfigurationProperty = providerType.GetProperty("Configuration");
            _DefaultProperty = providerType.GetProperty("Default");
            _DefaultKeyProperty = providerType.GetProperty("DefaultKey");
            _AllProperty = providerType.GetProperty("All");
            _GetSpecificMethod = providerType.GetMethod("GetSpecific");
            _AddMethod = providerType.GetMethod("Add");
            _UpdateMethod = providerType.GetMethod("Update");
            _RemoveMethod = providerType.GetMethod("Remove");
        
            _ConfigurationProperty.SetValue(_providerInstance, configuration);
        }

        public string Configuration
        {
            get
            {
                return (string)_ConfigurationProperty.GetValue(_providerInstance);
            }
            set
            {
                _ConfigurationProperty.SetValue(_providerInstance, value);
            }
        }

        public ConnectionData Default
        {
            get
            {
                return (ConnectionData)_DefaultProperty.GetValue(_providerInstance);
            }
        }

        public Guid DefaultKey
        {
            get
            {
                // Unboxing with (Guid) requires the provider's DefaultKey to return exactly a
                // Guid; any other type throws InvalidCastException.
                return (Guid)_DefaultKeyProperty.GetValue(_providerInstance);
            }
        }

        public IQueryable<ConnectionData> All
        {
            get
            {
                    return (IQueryable<ConnectionData>)_AllProperty.GetValue(_providerInstance);
            }
        }

        public ConnectionData GetSpecific(Guid key)
        {
            object[] parameters = new object[] { key };

            // An exception thrown inside the provider reaches the caller wrapped in a
            // TargetInvocationException, not as the provider's own exception type.
            return (ConnectionData)_GetSpecificMethod.Invoke(_providerInstance, parameters);
        }

        public bool Add(ConnectionData element)
        {
            object[] parameters = new object[] { element };

            // The result is unboxed to bool, so the provider's Add must return bool; a void method
            // returns null, which fails the unboxing.
            return (bool)_AddMethod.Invoke(_providerInstance, parameters);
        }

        public bool Update(ConnectionData element)
        {
            object[] parameters = new object[] { element };

            return (bool)_UpdateMethod.Invoke(_providerInstance, parameters);
        }

        public bool Remove(Guid key)
        {
            object[] parameters = new object[] { key };

            return (bool)_RemoveMethod.Invoke(_providerInstance, parameters);
        }
    }
}
