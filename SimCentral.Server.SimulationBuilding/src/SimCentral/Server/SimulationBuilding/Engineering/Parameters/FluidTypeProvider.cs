/*
 * Resolves the dotted name held in InstanceValue to a fluid type, looking in the parent's top
 * model object or in a library. Results are optionally kept in a dictionary shared by all
 * instances. That dictionary exists only between StartUsingMapOfNameToFluidTypes and
 * EndUsingMapOfNameToFluidTypes; outside that span, every read of FluidType repeats the full
 * look-up.
 */
namespace SimCentral.Server.SimulationBuilding.Engineering.Parameters {
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using SimCentral.Server.LibraryManagement.Engineering;
    using SimCentral.Server.LibraryManagement.Engineering.Fluids;
    using SimCentral.Server.LibraryManagement.Interfaces;
    using SimCentral.Server.LibraryManagement.Managers;
    using SimCentral.Server.Shared;
    using SimCentral.Server.SimulationBuilding.Interfaces;

    //------------------------------------------------
    public class FluidTypeProvider : IFluidTypeProvider {
        /// <summary>
        /// Only its TopObject is used, to decide between model and library look-up and to search
        /// the model's key dictionary.
        /// </summary>
        private readonly ISimObject parent;
        /// <summary>
        /// Shared by all instances; null means caching is switched off.
        /// </summary>
        private static Dictionary<string, IFluidType> mapOfNameToFluidTypes;
        /// <summary>
        /// Guards the shared dictionary; it is created and cleared together with it.
        /// </summary>
        private static ReaderWriterLockSlim readerWriterLock;

        public FluidTypeProvider(ISimObject parent) {
            this.parent = parent;
        }

        public string InstanceValue { get; set; }

        public IFluidType FluidType {
            get {
                // Null or empty names return null without touching the cache.
                if (string.IsNullOrEmpty(this.InstanceValue)) {
                    return null;
                }

                // A plain look-up is executed
                if (mapOfNameToFluidTypes != null) {
                    IFluidType fluidTypeFromDictionary;

                    readerWriterLock.EnterReadLock();
                    bool foundFluidType;
                    try {
                        foundFluidType = mapOfNameToFluidTypes.TryGetValue(this.InstanceValue, out fluidTypeFromDictionary);
                    } finally {
                        readerWriterLock.ExitReadLock();
                    }

                    if (foundFluidType) {
                        return fluidTypeFromDictionary;
                    }
                }
                // A dictionary value was NOT found or there was NO dictionary to lookup (value could have been found)
                var splits = this.InstanceValue.Split(new[] { '.' });
                // A name without a dot returns null and is not cached.
                if (splits.Length < 2) {
                    // error
                    return null;
                }

                ISimObject foundSimObject = null;

                // A first part equal to the top object's name means a model look-up; any other
                // first part is treated as a library name.
                if (Equals(this.parent.TopObject.Name, splits[0])) {
                    // Locate the preselect fluid
                    NameKey keyToSelectedFluidType = new NameKey(NamespaceKey.KeyNamespace.Model, new string[] { splits[0], splits[1] });
                    if (this.parent.TopObject.PrimaryKeyDictionary.TryGetValueFromName(keyToSelectedFluidType, out foundSimObject)) {
                        // A third part such as in "Plant.Group.Water" selects a deeper object
                        // under the two-part match.
                        if (splits.Length > 2) {
                            keyToSelectedFluidType = new NameKey(NamespaceKey.KeyNamespace.Model, new string[] { splits[0], splits[1], splits[2] });
                            this.parent.TopObject.PrimaryKeyDictionary.TryGetValueFromName(keyToSelectedFluidType, out foundSimObject);
                        }
                    }
                } else {
                    var lookFluidTypeInLibraryLevel0 = new NameKey(NamespaceKey.KeyNamespace.Library, new string[] { splits[0], splits[1] });
                    // The library is fetched by the first name level; if none is returned,
                    // foundSimObject stays null.
                    Library libraryToMaterial = LibManager.FetchLibrary(lookFluidTypeInLibraryLevel0.OriginalLevels[0]);
                    libraryToMaterial?.PrimaryKeyDictionary.TryGetValueFromSubmodelName(lookFluidTypeInLibraryLevel0, out foundSimObject);
                }
                // Objects that are not a FluidType yield null.
                var fluidTypeFound = foundSimObject as FluidType;
                // Some kind of cache lookup was used and threfore the found value should be saved in the mapOfNameToFluidType
                if (mapOfNameToFluidTypes != null) {
                    readerWriterLock.EnterWriteLock();
                    try {
                        // Null results are stored as well, so later reads return null straight
                        // from the cache.
                        mapOfNameToFluidTypes[this.InstanceValue] = fluidTypeFound;
                    } finally {
                        readerWriterLock.ExitWriteLock();
                    }
                }

                return fluidTypeFound;

            }
        }

        /// <summary>
        /// Replaces any existing cache with an empty one and a new lock.
        /// </summary>
        public static void StartUsingMapOfNameToFluidTypes() {
            mapOfNameToFluidTypes = new Dictionary<string, IFluidType>();
            readerWriterLock = new ReaderWriterLockSlim();
        }

        public static void EndUsingMapOfNameToFluidTypes() {
            mapOfNameToFluidTypes = null;
            readerWriterLock = null;
        }
    }
    //------------------------------------------------
}
