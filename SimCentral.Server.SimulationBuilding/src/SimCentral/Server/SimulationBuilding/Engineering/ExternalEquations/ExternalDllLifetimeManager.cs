using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Ixvoto.Utilities;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;
using SimSci.SimCentral.Interfaces;

namespace SimCentral.Server.LibraryManagement.Engineering.ExternalEquations
{
    /// <summary>
    /// Loads the external (plug-in) libraries that external equation sets and fluids name, keeps one
    /// root class per library and class, caches the equation set types per library, class and
    /// parameters, and counts the equation sets that use each type.
    /// </summary>
    public static class ExternalDllLifetimeManager
    {
        private static readonly object Locker = new object();
        private static readonly Dictionary<ExternalKey, IExternalClass> ExternalClasses = new Dictionary<ExternalKey, IExternalClass>();

        public static Dictionary<ExternalEqnSetTypeKey, IExternalEquationSetType> ExternalEquationSetTypes { get; } = new Dictionary<ExternalEqnSetTypeKey, IExternalEquationSetType>();

        public static Dictionary<ExternalEqnSetTypeKey, int> ExternalKeyReferenceCountMap { get; } = new Dictionary<ExternalEqnSetTypeKey, int>();

        public static event EventHandler<ExternalEquationSetTypeErrorArgs> ExternalEqnSetTypeErrored;

        /// <summary>
        /// The root class of the library: DllName is taken relative to the server's own folder, and
        /// the class's static InitializeClass(string dumpFile) creates it.
        /// </summary>
        public static IExternalClass GetExternalClass(IExternalDllInterface dllInterface)
        {
            var key = new ExternalKey(dllInterface.DllName, dllInterface.ClassName);
            lock (Locker)
            {
                if (!ExternalClasses.TryGetValue(key, out var externalClass))
                {
                    // A DllName such as Thermo\ThermoServer.dll names a subfolder with the platform's separator,
                    // so that the runtime finds the assembly's own files (its .config) beside it.
                    string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, dllInterface.DllName.Replace('\\', Path.DirectorySeparatorChar));
                    try
                    {
                        var type = Assembly.LoadFrom(path).GetType(dllInterface.ClassName, true);
                        var initialize = type.GetMethod("InitializeClass", BindingFlags.Public | BindingFlags.Static, null, new[] { typeof(string) }, null)
                                         ?? throw new MissingMethodException(dllInterface.ClassName, "InitializeClass");
                        externalClass = (IExternalClass)initialize.Invoke(null, new object[] { string.Empty });
                    }
                    catch (Exception e)
                    {
                        var raw = (e as TargetInvocationException)?.InnerException?.Message ?? e.Message;
                        throw new ZaldeLinDllLoadException("Could not load class '" + dllInterface.ClassName + "' from '" + path + "': " + raw, raw, e);
                    }

                    ExternalClasses.Add(key, externalClass);
                }

                return externalClass;
            }
        }

        /// <summary>
        /// Creates an equation set from the cached (or a new) equation set type of the library. The
        /// reference the caller held under previousKey is released, and one is taken under the key
        /// returned.
        /// </summary>
        public static (IExternalEquationSet, ExternalEqnSetTypeKey) CreateExternalEquationSetFromDll(IExternalDllInterface dllInterface, IExternalClass externalClass,
                                                                                                   ExternalEqnSetTypeKey previousKey, string configObjectName = null)
        {
            var parameters = dllInterface.ExternalParameters();
            var key = new ExternalEqnSetTypeKey(dllInterface.DllName, dllInterface.ClassName, parameters) { ConfiguredSimObjName = configObjectName };
            lock (Locker)
            {
                if (!ExternalEquationSetTypes.TryGetValue(key, out var equationSetType))
                {
                    var severity = externalClass.CreateEquationSetType(dllInterface.Config ?? string.Empty, parameters, out equationSetType);
                    if (equationSetType == null || severity >= Severity.Error)
                    {
                        externalClass.GetErrorInformation(out string message);
                        equationSetType?.Dispose();
                        throw new InvalidOperationException(message);
                    }

                    ExternalEquationSetTypes.Add(key, equationSetType);
                }

                if (equationSetType.CreateEquationSet(dllInterface.Name, out var equationSet) >= Severity.Error || equationSet == null)
                {
                    equationSetType.GetErrorInformation(out string message);
                    throw new InvalidOperationException(message);
                }

                ExternalKeyReferenceCountMap.TryGetValue(key, out int count);
                ExternalKeyReferenceCountMap[key] = count + 1;
                UpdateReferenceCountAndReleaseExternalEquationSetType(previousKey);
                return (equationSet, key);
            }
        }

        /// <summary>
        /// Drops one reference to the equation set type; the last one disposes it and takes it out
        /// of the cache.
        /// </summary>
        public static void UpdateReferenceCountAndReleaseExternalEquationSetType(ExternalEqnSetTypeKey key)
        {
            lock (Locker)
            {
                if (key == null || !ExternalKeyReferenceCountMap.TryGetValue(key, out int count))
                {
                    return;
                }

                if (count > 1)
                {
                    ExternalKeyReferenceCountMap[key] = count - 1;
                    return;
                }

                ExternalKeyReferenceCountMap.Remove(key);
                if (ExternalEquationSetTypes.TryGetValue(key, out var equationSetType))
                {
                    ExternalEquationSetTypes.Remove(key);
                    equationSetType.Dispose();
                }
            }
        }

        /// <summary>
        /// The name under which errors of the equation set types configured by the object are reported.
        /// </summary>
        public static string GetConfigObjectName(ISimObject configSimObject) => configSimObject?.Name ?? string.Empty;

        public static void RaiseExternalSetTypeError(IExternalDllInterface dllInterface, string configObjectName, Severity severity, string message)
        {
            var name = string.IsNullOrEmpty(configObjectName) ? dllInterface.Name : configObjectName;
            ExternalEqnSetTypeErrored?.Invoke(dllInterface, new ExternalEquationSetTypeErrorArgs(name, severity, message));
        }

        /// <summary>
        /// Forgets the equation set types built for a configuring object (a fluid), so that changed
        /// thermo data is read again; sets already created keep theirs.
        /// </summary>
        public static void ClearFluidTypeCache()
        {
            lock (Locker)
            {
                foreach (var key in ExternalEquationSetTypes.Keys.Where(k => !string.IsNullOrEmpty(k.ConfiguredSimObjName)).ToList())
                {
                    ExternalEquationSetTypes.Remove(key);
                }
            }
        }
    }
}
