namespace SimCentral.Server.LibraryManagement.Engineering.Utilities
{
    using System;
    using System.Globalization;
    using Ixvoto.Utilities;
    using Ixvoto.Utilities.Utilities;
    using SimCentral.Server.LibraryManagement.Engineering.Models;
    using SimCentral.Server.LibraryManagement.Managers;
    using SimCentral.Server.Shared;
    using static SimCentral.Server.Shared.NamespaceKey;

    /// <summary>
    /// The handle key for SimObjects that belong to libraries
    /// </summary>
    /// <remarks>
    /// HandleKeys are used to generate a Globally Unique ID for objects
    /// in a collection.
    /// </remarks>
    public class HandleKey : NamespaceKey
    {
        /// <summary>
        /// Key of the SimObject
        /// </summary>
        /// <remarks>
        /// This key is not unique within a browsable collection only
        /// within a library.
        /// </remarks>
        private readonly long key;

        /// <summary>
        /// The top key of the library
        /// </summary>
        private readonly long topObjectKey;

        /// <summary>
        /// The sim object that this key represents.
        /// </summary>
        /// <remarks>
        /// Note that we do not own an ISimObject, can't keep
        /// the SimObject in memory, we must be able to get it back. Good
        /// thing we know what library it belongs to and what it's key is so
        /// we could get it back from the library, even if it's been thrown out.
        /// </remarks>
        private WeakReference<ISimObject> wrSimObject;

        /// <summary>
        /// Initializes a new instance of the <see cref="HandleKey" /> class.
        /// </summary>
        /// <param name="space">The key namespace.</param>
        /// <param name="simObject">The SimObject to get a handle for.</param>
        public HandleKey(KeyNamespace space, ISimObject simObject)
            : base(space)
        {
            // The handle is built from the object's own id and its top object's id. Those two ids
            // together define equality.
            this.key = simObject.ObjectId;
            this.topObjectKey = simObject.TopObject.ObjectId;
            // The weak reference lets the object be collected while the key still holds enough to
            // find it again.
            this.wrSimObject = new WeakReference<ISimObject>(simObject, true);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HandleKey" /> class.
        /// </summary>
        /// <param name="space">The keyspace we're managing.</param>
        /// <param name="topKey">The top key of the library withen which the object is managed.</param>
        /// <param name="key">The handle key to the object referenced</param>
        public HandleKey(string space, long topKey, long key)
            : base(space)
        {
            // A key built from raw ids has no weak reference, so the first SimObject read has to
            // look the object up.
            this.topObjectKey = topKey;
            this.key = key;
        }

        /// <summary>
        /// Gets the library.
        /// </summary>
        /// <value>
        /// The library.
        /// </value>
        public Library Library
        {
            get
            {
                Library lib = null;
                // A key outside the library namespace has no library and gives null.
                if (this.InLibraryNamespace)
                {
                    lib = LibManager.FindLibrary(this.topObjectKey);
                }

                return lib;
            }
        }

        /// <summary>
        /// Gets or sets the SimObject referenced by this HandleKey.
        /// </summary>
        /// <value>
        /// The Simulation Object used by this key.
        /// </value>
        /// <remarks>
        /// Please note the that users of the Handle don't take ownership of the HandleKey,
        /// they are given a reference to it, so the HandleKey must handle life cycle,
        /// not the users of the key.
        /// </remarks>
        public ISimObject SimObject
        {
            get
            {
                ISimObject simObject;
                if (this.wrSimObject == null)
                {
                    // The simobject is dead (missing) we must have been de-serialized,
                    // reconstitute it!
                    simObject = FindSimObject(this.keyNamespace, this.topObjectKey, this.key);
                    if (simObject == null)
                    {
                        return null;
                    }

                    simObject.WriteToWeakReference(ref this.wrSimObject);
                }
                else
                {
                    // The SimObject is still in the library! Yeah!!!
                    // At this point, we're still the best key to use. However,
                    // the SimObject could still have moved within the library. If so, return null;
                    simObject = this.wrSimObject.ReadFromWeakReference();
                    if (simObject != null)
                    {
                        // There are circumstances during remote and web service conversation
                        // scenarios that the object is found using FindSimObject (prior steps)
                        // but later, the key is no longer the unique key for this object
                        // e.g. 1. toggle on/off
                        //      2. move/reposition
                        // Use a "reality-check" before returning the actual object.
                        if (!simObject.PrimaryKeyDictionary.ContainsHandle(this.key))
                        {
                            return null;
                        }

                        return simObject;
                    }

                    // The SimObject died...this needs a new handle key.
                    this.wrSimObject = null;
                    return null;
                }

                return simObject;
            }

            set
            {
                if (value != null)
                {
                    // This can't point to something else
                    if (this.key != value.ObjectId)
                    {
                        throw new ArgumentException("Can't assign a different sim object to this handle key");
                    }
                }

                // A null value reaches this call unchecked.
                value.WriteToWeakReference(ref this.wrSimObject);
            }
        }

        /// <summary>
        /// Gets the name key.
        /// </summary>
        /// <value>
        /// The name key.
        /// </value>
        public NameKey NameKey
        {
            get
            {
                if (this.SimObject != null)
                {
                    return this.SimObject.PrimaryKey;
                }

                return null;
            }
        }

        /// <summary>
        /// Gets handle key of the SimObject being pointed to.
        /// </summary>
        /// <value>
        /// The handle of the object.
        /// </value>
        public long Handle
        {
            get { return this.key; }
        }

        /// <summary>
        /// Gets the top handle.
        /// </summary>
        /// <value>
        /// The top handle.
        /// </value>
        public long TopHandle
        {
            get { return this.topObjectKey; }
        }

        /// <summary>
        /// Finds the sim object.
        /// </summary>
        /// <param name="ns">The ns.</param>
        /// <param name="key1">The key1.</param>
        /// <param name="key2">The key2.</param>
        /// <returns>The SimObject with <paramref name="key2"/> key within the library SimObject with <paramref name="key1"/> key
        /// or <c>null</c> if it is not found.</returns>
        private static ISimObject FindSimObject(KeyNamespace ns, long key1, long key2)
        {
            ISimObject simObject = null;
            switch (ns)
            {
                case KeyNamespace.Model:
                    simObject = GetSimulationObject(key1, key2);
                    break;
                case KeyNamespace.Library:
                    simObject = GetLibraryObject(key1, key2);
                    break;
                default:
                    // Namespaces other than Model and Library throw instead of returning null.
                    throw new NotImplementedException(
                        StringUtilities.FormatWith(
                        "Need to figure out how to get a SimObject from a handle {0}{1}:{2}", ns, key1, key2));
            }

            return simObject;
        }

        /// <summary>
        /// Gets the simulation object of a model namespace
        /// </summary>
        /// <param name="key1">The library handle we're looking for.</param>
        /// <param name="key2">The object handle within the library.</param>
        /// <returns>
        /// The SimObject requested or <c>null</c> if it does not exist
        /// </returns>
        private static ISimObject GetSimulationObject(long key1, long key2)
        {
            return null;
        }

        /// <summary>
        /// Gets the library object.
        /// </summary>
        /// <param name="key1">The key of the library.</param>
        /// <param name="key2">The handle of the object within the library.</param>
        /// <returns>The object within the library or null if it no longer exists in the library.</returns>
        private static ISimObject GetLibraryObject(long key1, long key2)
        {
            Library lib = LibManager.FindLibrary(key1);
            if (lib == null)
            {
                return null;
            }

            ISimObject so;
            if (!lib.PrimaryKeyDictionary.TryGetValueFromHandle(key2, out so))
            {
                return null;
            }

            return so;
        }

        /// <summary>
        /// Determines whether <paramref name="parent"/> is a parent of this object's handle.
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <returns>
        ///   <c>true</c> if [is parent] [the specified parent]; otherwise, <c>false</c>.
        /// </returns>
        public bool IsParent(HandleKey parent)
        {
            ISimObject simObject = this.SimObject;
            if (simObject == null || simObject.KeyNamespace != KeyNamespace.Model)
            {
                return false;
            }

            // This walks up to the top owner. Only keys in the Model namespace are considered, and
            // only the topmost owner counts as a parent.
            while (simObject.Owner != null)
            {
                // find the model that owns this object
                simObject = simObject.Owner;
            }

            // The top model is a parent
            if (parent.key == simObject.ObjectId)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// This is a debug string representation.
        /// </summary>
        /// <returns>The key as a hexadecimal string.</returns>
        public override string ToString()
        {
            // Hex with at least four digits, for example 255 gives "0x00FF".
            return "0x" + this.key.ToString("X4", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Determines whether the specified <see cref="System.Object" />, is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="System.Object" /> to compare with this instance.</param>
        /// <returns>
        ///   <c>true</c> if the specified <see cref="System.Object" /> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object obj)
        {
            HandleKey that = obj as HandleKey;
            if (that == null)
            {
                return false;
            }

            return this.Equals(that);
        }

        /// <summary>
        /// Determines whether the specified <see cref="HandleKey" />, is equal to this instance.
        /// </summary>
        /// <param name="that">The <see cref="HandleKey" /> to compare with this instance.</param>
        /// <returns>
        ///   <c>true</c> if the specified <see cref="HandleKey" /> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public bool Equals(HandleKey that)
        {
            if (that == null)
            {
                return false;
            }

            // Equality compares the object and top ids only, and ignores the namespace.
            return (this.key == that.key && this.TopHandle == that.TopHandle);
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>
        /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table.
        /// </returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2218:OverrideGetHashCodeOnOverridingEquals", Justification = "The HandleKey is the key to the base object. You want to be able to look up a base object with many different keys.")]
        public override int GetHashCode()
        {
            // The hash truncates the object id to 32 bits. Keys that are equal share a hash
            // because they share the key.
            return (int)this.key;
        }
    }
}
