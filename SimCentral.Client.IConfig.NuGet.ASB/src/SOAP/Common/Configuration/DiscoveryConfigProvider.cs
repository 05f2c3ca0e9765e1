/*
 * Serves DiscoveryConfig records, keyed by string, by handing each repository call to a provider
 * object that is reached only through reflection. The constructors get an assembly from a file
 * path or use the executing one, and create the named type with its public parameterless
 * constructor. They then cache its members by name and assign its Configuration string. Every
 * later property and method invokes the matching cached member on that single instance and casts
 * the result, so the provider's signatures must match those expected here.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace SimCentral.Client.IConfig.NuGet.ASB.SOAP.Common.Configuration
{
    public class DiscoveryConfigProvider : IRepository<DiscoveryConfig, String>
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

        public DiscoveryConfigProvider()
        {
            // These three ApplicationSettings values have the same roles as the arguments of the
            // other constructor.
            string assemblyName = ApplicationSettings.DiscoveryConfigRepositoryAssembly;
            string providerName = ApplicationSettings.DiscoveryConfigRepositoryProvider;
            string configuration = ApplicationSettings.DiscoveryConfigRepositoryConfiguration;
            
            if (!String.IsNullOrEmpty(assemblyName))
            {
                // FileInfo makes a relative path absolute against the current directory before the
                // assembly is loaded.
                FileInfo file = new FileInfo(assemblyName);
                _providerAssembly = Assembly.LoadFrom(file.FullName);
            }
            else
            {
                _providerAssembly = Assembly.GetExecutingAssembly();
            }

            // providerName must be the full, namespace-qualified type name. If GetType finds
            // nothing it returns null, and the following line throws.
            Type providerType = _providerAssembly.GetType(providerName);
            _constructor = providerType.GetConstructor(Type.EmptyTypes);
            _providerInstance = _constructor.Invoke(new object[] { });

            // If the provider overloads methods with these names, GetMethod throws
            // AmbiguousMatchException. A member that does not exist leaves its handle null and
            // fails only when it is first called.
            _ConfigurationProperty = providerType.GetProperty("Configuration");
            _DefaultProperty = providerType.GetProperty("Default");
            _DefaultKeyProperty = providerType.GetProperty("DefaultKey");
            _AllProperty = providerType.GetProperty("All");
            _GetSpecificMethod = providerType.GetMethod("GetSpecific");
            _AddMethod = providerType.GetMethod("Add");
            _UpdateMethod = providerType.GetMethod("Update");
            _RemoveMethod = providerType.GetMethod("Remove");

            // The provider receives its configuration only after its constructor has run.
            _ConfigurationProperty.SetValue(_providerInstance, configuration);
        }

        public DiscoveryConfigProvider(string assemblyName, string providerName, string configuration)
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

        /// <summary>
        /// Both accessors go straight to the provider, so setting this reconfigures the shared
        /// instance for all later calls.
        /// </summary>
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

        public DiscoveryConfig Default
        {
            get
            {
                return (DiscoveryConfig)_DefaultProperty.GetValue(_providerInstance);
            }
        }

        public String DefaultKey
        {
            get
            {
                return (string)_DefaultKeyProperty.GetValue(_providerInstance);
            }
        }

        public IQueryable<DiscoveryConfig> All
        {
            get
            {
                    return (IQueryable<DiscoveryConfig>)_AllProperty.GetValue(_providerInstance);
            }
        }

        public DiscoveryConfig GetSpecific(String key)
        {
            object[] parameters = new object[] { key };

            // A failure inside the provider arrives as a TargetInvocationException, with the
            // original exception in InnerException.
            return (DiscoveryConfig)_GetSpecificMethod.Invoke(_providerInstance, parameters);
        }

        public bool Add(DiscoveryConfig element)
        {
            object[] parameters = new object[] { element };

            return (bool)_AddMethod.Invoke(_providerInstance, parameters);
        }

        public bool Update(DiscoveryConfig element)
        {
            object[] parameters = new object[] { element };

            // The provider's Update must return bool; a void method yields null, which cannot be
            // unboxed.
            return (bool)_UpdateMethod.Invoke(_providerInstance, parameters);
        }

        public bool Remove(String key)
        {
            object[] parameters = new object[] { key };

            // The key travels boxed in a one-element argument array, matching a Remove that takes
            // a single parameter.
            return (bool)_RemoveMethod.Invoke(_providerInstance, parameters);
        }
    }
}
