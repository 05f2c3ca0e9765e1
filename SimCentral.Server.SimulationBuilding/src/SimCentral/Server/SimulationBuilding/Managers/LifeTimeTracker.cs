using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;

namespace SimCentral.Server.SimulationBuilding.Managers
{
    /// <summary>
    /// Tracks objects by integer tag; each entry holds GC handles to a formatted message and a weak
    /// reference to the object, all reachable only through the handle stored in lttStore.
    /// </summary>
    public static class LifeTimeTracker
    {
        /// <summary>
        /// Incremented before use, so the first tag is 1; callers treat tags of zero or below as
        /// invalid.
        /// </summary>
        private static int scindex;
        /// <summary>
        /// GC handle to the tag dictionary; IntPtr.Zero means no store exists, and it is released
        /// once the last entry is removed.
        /// </summary>
        private static IntPtr lttStore;
        /// <summary>
        /// Mutable struct kept in a non-readonly field so Enter and Exit act on the same instance;
        /// copying it would break the lock.
        /// </summary>
        private static SpinLock storeSpinlock;

        /// <summary>
        /// Returns a positive tag to pass later to Destructed or GetMessage, or -1 when no store
        /// can be obtained.
        /// </summary>
        public static int Constructed(object obj)
        {
            // Critical section, make sure concurrent accesses of store (dictionary) is thread-safe. 
            var gotLock = false;

            try
            {
                // This call will block in spinlock until we have the lock
                storeSpinlock.Enter(ref gotLock);

                //  Get or build store for dictionary;
                var store = GetDictionary() ?? MakeDictionary();

                //  There really should be a store - must need a memory...
                if (store == null)
                {
                    // App should check if -1 is returned
                    return -1;
                }

                // Tags are unique per process run, not reused after Destructed; wrap-around after
                // int.MaxValue calls would yield non-positive tags.
                var tag = Interlocked.Increment(ref scindex);

                //  Create a string that remebers major vars of the object
                var messagep = FormatObject(obj);

                //  Create new StatRec to remember the string, and
                //  create a weak reference handle to the original object
                var statRec = new StatRec
                {
                    MsgP = ObjToIntPtr(messagep),
                    ObjP = ObjToIntPtr(obj, GCHandleType.WeakTrackResurrection)
                };

                //  Allocate a GCHandle to the StatRec and save it with the object's tiemstamp
                store.Add(tag, ObjToIntPtr(statRec));

                // The caller owns the entry until it calls Destructed or Clear; otherwise all
                // three handles stay allocated.
                return tag;
            }
            finally
            {
                // Exit only when Enter actually acquired, so an exception inside Enter does not
                // release a lock this thread never held.
                if (gotLock)
                {
                    storeSpinlock.Exit();
                }
            }
        }

        /// <summary>
        /// Publishes a new store only if none exists, so concurrent creators converge on one
        /// dictionary.
        /// </summary>
        private static Dictionary<int, IntPtr> MakeDictionary()
        {
            var store = new Dictionary<int, IntPtr>();
            var p = ObjToIntPtr(store);

            //  Let the store persist
            var wasp = Interlocked.CompareExchange(ref lttStore, p, IntPtr.Zero);
            // A non-zero result means another store was already published, so the handle just made
            // is freed and the published one is used.
            if (IntPtr.Zero != wasp)
            {
                // Someone beat us to it...  Throw out the bad new store
                // and get the one that's really there
                FreeGcFromIntPtr(p);
                store = GetDictionary();
            }
            return store;
        }

        /// <summary>
        /// Frees every handle for the tag and returns true; returns false for unknown, already
        /// removed or non-positive tags.
        /// </summary>
        public static bool Destructed(int cindex)
        {
            // Critical section, make sure concurrent accesses of store (dictionary) is thread-safe. 
            var gotLock = false;

            try
            {
                // This call will block in spinlock until we have the lock
                storeSpinlock.Enter(ref gotLock);

                // Checked inside the lock only to keep one exit path; tags from Constructed are
                // always positive.
                if (cindex <= 0)
                {
                    return false;
                }

                //  This should be the same store that contains this entry
                var store = GetDictionary();
                if (store == null)
                {
                    return false;
                }

                //  Make sure the tag exists in our store
                if (!store.TryGetValue(cindex, out var storptr))
                {
                    return false;
                }

                //  Double check the type of thing just to be safe
                if (!(ObjFromIntPtr(storptr) is StatRec statRec))
                {
                    return false;
                }

                //  Remove object from the store
                store.Remove(cindex);

                //  Free the memory we allocated in this app to store the message and weak reference
                FreeGcFromIntPtr(statRec.MsgP);
                // The weak handle is freed whether or not the object is still alive; the tracked
                // object itself is not affected.
                FreeGcFromIntPtr(statRec.ObjP);

                //  Free the memory of the ref stored in the dictionary
                FreeGcFromIntPtr(storptr);

                //  If this is the last one, free the memory of the store dictionary too.
                if (store.Count > 0)
                {
                    return true;
                }

                // With no entries left the store handle is dropped, and the next Constructed
                // builds a fresh dictionary.
                var p = Interlocked.Exchange(ref lttStore, IntPtr.Zero);
                FreeGcFromIntPtr(p);
                
                return true;
            }
            finally
            {
                if (gotLock)
                {
                    storeSpinlock.Exit();
                }
            }
        }

        /// <summary>
        /// Frees every tracked entry and the store; tags issued before remain invalid afterwards,
        /// since scindex is not reset.
        /// </summary>
        public static void Clear()
        {
            // Critical section, make sure concurrent accesses of store (dictionary) is thread-safe. 
            var gotLock = false;

            try
            {
                // This call will block in spinlock until we have the lock
                storeSpinlock.Enter(ref gotLock);

                //  This should be the same store that contains this entry
                var store = GetDictionary();
                if (store == null)
                {
                    return;
                }

                //  for all the members of the store
                //  And: this one doesn't delete
                foreach (var kv in store)
                {
                    // The dictionary is not modified while iterating, which would throw; the whole
                    // store is dropped after the loop instead.
                    var ptr = kv.Value;

                    //  Double check the type of thing just to be safe
                    if (!(ObjFromIntPtr(ptr) is StatRec statRec))
                    {
                        continue;
                    }

                    //  Free the memory we allocated in this app to store the message and weak reference
                    FreeGcFromIntPtr(statRec.MsgP);
                    FreeGcFromIntPtr(statRec.ObjP);

                    //  Free the memory of the ref stored in the dictionary
                    FreeGcFromIntPtr(ptr);
                }

                // Exchange returns the old handle so it can be freed while lttStore is reset to
                // zero.
                var p = Interlocked.Exchange(ref lttStore, IntPtr.Zero);
                FreeGcFromIntPtr(p);
            }
            finally
            {
                if (gotLock)
                {
                    storeSpinlock.Exit();
                }
            }
        }

        /// <summary>
        /// A null object yields "///", since each null-conditional part becomes an empty string.
        /// </summary>
        internal static string FormatObject(object obj)
        {
            return obj?.ToString() + "/" + obj?.GetType().Name + "/" + obj?.GetHashCode().ToString() + "/";
        }

        /// <summary>
        /// Returns the message stored at construction, or an empty string for any missing or
        /// invalid tag.
        /// </summary>
        public static string GetMessage(int cindex)
        {
            // Critical section, make sure concurrent accesses of store (dictionary) is thread-safe. 
            var gotLock = false;

            try
            {
                // This call will block in spinlock until we have the lock
                storeSpinlock.Enter(ref gotLock);

                if (cindex <= 0)
                {
                    return string.Empty;
                }

                //  This should be the same store that contains this entry
                var store = GetDictionary();
                if (store == null)
                {
                    return string.Empty;
                }

                //  Make sure the tag exists in our store
                if (!store.TryGetValue(cindex, out var storptr))
                {
                    return string.Empty;
                }

                //  Double check the type of thing just to be safe
                if (!(ObjFromIntPtr(storptr) is StatRec statRec))
                {
                    return string.Empty;
                }
                
                return ObjFromIntPtr(statRec.MsgP) as string ?? string.Empty;
            }
            finally
            {
                if (gotLock)
                {
                    storeSpinlock.Exit();
                }
            }
        }

        /// <summary>
        /// Materialised with ToList while still holding the lock, so callers never enumerate the
        /// live dictionary.
        /// </summary>
        public static IEnumerable<string> GetList()
        {
            // Critical section, make sure concurrent accesses of store (dictionary) is thread-safe. 
            var gotLock = false;

            try
            {
                // This call will block in spinlock until we have the lock
                storeSpinlock.Enter(ref gotLock);

                //  This should be the same store that contains this entry
                var store = GetDictionary();
                if (store == null)
                {
                    return new List<string>();
                }

                // Entries whose message handle is missing give null strings in the list.
                return store
                    .Select(a => a.Value)
                    .Select(ObjFromIntPtr)
                    .OfType<StatRec>()
                    .Where(a => a != null)
                    .Select(a => ObjFromIntPtr(a.MsgP) as string)
                    .ToList();
            }
            finally
            {
                if (gotLock)
                {
                    storeSpinlock.Exit();
                }
            }
        }

        /// <summary>
        /// Callers must hold storeSpinlock; the read itself is not synchronised against Destructed
        /// or Clear.
        /// </summary>
        private static Dictionary<int, IntPtr> GetDictionary()
        {
            var p = lttStore;

            if (IntPtr.Zero == p)
            {
                return null;
            }

            return ObjFromIntPtr(p) as Dictionary<int, IntPtr>;
        }

        private static object ObjFromIntPtr(IntPtr ptr)
        {
            if (ptr == IntPtr.Zero)
            {
                return null;
            }

            var h = GCHandle.FromIntPtr(ptr);

            // A zero-handle GCHandle is never allocated, so freed handles resolve to null rather
            // than throwing.
            if (!h.IsAllocated)
            {
                return null;
            }

            return h.Target;
        }

        private static void FreeGcFromIntPtr(IntPtr ptr)
        {
            if (ptr == IntPtr.Zero)
            {
                return;
            }

            var h = GCHandle.FromIntPtr(ptr);

            if (h.IsAllocated)
            {
                h.Free();
            }
        }

        /// <summary>
        /// Normal handles keep the target alive until freed; the tracked object uses a weak handle
        /// so tracking does not prevent its collection.
        /// </summary>
        private static IntPtr ObjToIntPtr(object obj, GCHandleType handleType = GCHandleType.Normal)
        {
            return GCHandle.ToIntPtr(GCHandle.Alloc(obj, handleType));
        }

        private class StatRec
        {
            public volatile IntPtr MsgP;
            public volatile IntPtr ObjP;
        }
    }
}
