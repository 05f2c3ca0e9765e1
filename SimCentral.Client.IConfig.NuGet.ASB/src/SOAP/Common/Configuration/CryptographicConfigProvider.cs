/*
 * Implements the CryptographicConfig repository, keyed by string, by passing every member through
 * reflection to a provider object named at run time. Construction loads the assembly, or falls
 * back to the executing one, and creates the type through its public parameterless constructor. It
 * then caches PropertyInfo and MethodInfo handles by member name and finally assigns the
 * Configuration string. After that, each call invokes a cached handle on the same instance and
 * casts the returned object to the expected type.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace SimCentral.Client.IConfig.NuGet.ASB.SOAP.Common.Configuration
{
    public class CryptographicConfigProvider : IRepository<CryptographicConfig, String>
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

        public CryptographicConfigProvider()
        {
            // The assembly path, type name and configuration string come from ApplicationSettings
            // here and from arguments in the second constructor; the steps that follow are the
            // same.
            string assemblyName = ApplicationSettings.CryptographicConfigRepositoryAssembly;
            string providerName = ApplicationSettings.CryptographicConfigRepositoryProvider;
            string configuration = ApplicationSettings.CryptographicConfigRepositoryConfiguration;
            
            // A null or empty path selects the assembly that contains this class, so the provider
            // type is looked up there.
            if (!String.IsNullOrEmpty(assemblyName))
            {
                FileInfo file = new FileInfo(assemblyName);
                _providerAssembly = Assembly.LoadFrom(file.FullName);
            }
            else
            {
                _providerAssembly = Assembly.GetExecutingAssembly();
            }

            // If GetType returns null, because the name is unknown or not namespace-qualified,
            // GetConstructor below throws a NullReferenceException.
            Type providerType = _providerAssembly.GetType(providerName);
            _constructor = providerType.GetConstructor(Type.EmptyTypes);
            _providerInstance = _constructor.Invoke(new object[] { });

            // Members are found by name alone. Overloads of a method name cause
            // AmbiguousMatchException, and a member that does not exist stays null until it is
            // used.
            _ConfigurationProperty = providerType.GetProperty("Configuration");
            _DefaultProperty = providerType.GetProperty("Default");
            _DefaultKeyProperty = providerType.GetProperty("DefaultKey");
            _AllProperty = providerType.GetProperty("All");
            _GetSpecificMethod = providerType.GetMethod("GetSpecific");
            _AddMethod = providerType.GetMethod("Add");
            _UpdateMethod = providerType.GetMethod("Update");
            _RemoveMethod = providerType.GetMethod("Remove");

            // Configuration is set after construction, so the provider's constructor cannot depend
            // on it.
            _ConfigurationProperty.SetValue(_providerInstance, configuration);
        }

        public CryptographicConfigProvider(string assemblyName, string providerName, string configuration)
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
            // A null argument array is accepted when invoking a parameterless constructor.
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

        public CryptographicConfig Default
        {
            get
            {
                return (CryptographicConfig)_DefaultProperty.GetValue(_providerInstance);
            }
        }

        public String DefaultKey
        {
            get
            {
                // A null DefaultKey passes through the string cast unchanged; a value that is not
                // a string throws InvalidCastException.
                return (string)_DefaultKeyProperty.GetValue(_providerInstance);
            }
        }

        public IQueryable<CryptographicConfig> All
        {
            get
            {
                    return (IQueryable<CryptographicConfig>)_AllProperty.GetValue(_providerInstance);
            }
        }

        public CryptographicConfig GetSpecific(String key)
        {
            object[] parameters = new object[] { key };

            // An exception raised by the provider reaches the caller wrapped in a
            // TargetInvocationException.
            return (CryptographicConfig)_GetSpecificMethod.Invoke(_providerInstance, parameters);
        }

        public bool Add(CryptographicConfig element)
        {
            object[] parameters = new object[] { element };

            // Add, Update and Remove on the provider must return bool, because the result is
            // unboxed directly.
            return (bool)_AddMethod.Invoke(_providerInstance, parameters);
        }

        public bool Update(CryptographicConfig element)
        {
            object[] parameters = new object[] { element };

            return (bool)_UpdateMethod.Invoke(_providerInstance, parameters);
        }

        public bool Remove(String key)
        {
            object[] parameters = new object[] { key };

            return (bool)_RemoveMethod.Invoke(_providerInstance, parameters);
        }
    }
}
