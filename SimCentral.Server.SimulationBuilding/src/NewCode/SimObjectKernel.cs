namespace NewCode
{
    using System.Collections.Generic;
    using Ixvoto.Utilities;
    using Ixvoto.Utilities.Logging;
    using SimCentral.Server.Shared;

    /// <summary>
    /// The sim object behaviour of the kernel objects (equations, submodels, tables, graphical
    /// containers, flowsheets, model kernels) that implement ISimObject over their own name, owner and
    /// object id instead of deriving from SimObject: each reads its place from its owner chain, as
    /// SimObject does.
    /// </summary>
    internal static class SimObjectKernel
    {
        private static readonly HashSet<SimObject.ItemTypes> NamedItemTypes = new HashSet<SimObject.ItemTypes>
        {
            SimObject.ItemTypes.Equation, SimObject.ItemTypes.Variable, SimObject.ItemTypes.Parameter, SimObject.ItemTypes.Library,
            SimObject.ItemTypes.Shape, SimObject.ItemTypes.Simulation, SimObject.ItemTypes.SimulationSlate, SimObject.ItemTypes.Scenario,
            SimObject.ItemTypes.ScenarioCommand, SimObject.ItemTypes.Slate, SimObject.ItemTypes.Snapshot, SimObject.ItemTypes.Trend,
        };

        /// <summary>The object at the top of the owner chain (the simulation), or the object itself.</summary>
        public static ISimObject TopObject(ISimObject self)
        {
            ISimObject top = self;
            while (top.Owner != null)
            {
                top = top.Owner;
            }

            return top;
        }

        public static bool IsTopObjectLibraryNameSpace(ISimObject self)
        {
            ISimObject top = TopObject(self);
            return top != self && top.IsLibraryNameSpace;
        }

        public static NamespaceKey.KeyNamespace KeyNamespace(ISimObject self)
        {
            return IsTopObjectLibraryNameSpace(self) ? NamespaceKey.KeyNamespace.Lib : NamespaceKey.KeyNamespace.Sim;
        }

        /// <summary>The dotted names from the top object down to this one.</summary>
        public static string FullName(ISimObject self)
        {
            return self.Owner == null ? self.Name : string.Join(".", self.Owner.OriginalFullName, self.Name);
        }

        /// <summary>The dotted submodel names from the top object down to this one.</summary>
        public static string SubmodelFullName(ISimObject self)
        {
            return self.Owner == null ? self.Name : string.Join(".", self.Owner.OriginalSubmodelFullName, self.Name);
        }

        public static PrimaryKey PrimaryKey(ISimObject self)
        {
            var names = new List<string>();
            for (ISimObject item = self; item != null; item = item.Owner)
            {
                names.Insert(0, item.Name);
            }

            return new PrimaryKey(KeyNamespace(self), names.ToArray());
        }

        /// <summary>The key dictionary of the top object the object belongs to (none when it stands alone).</summary>
        public static KeyDictionary PrimaryKeyDictionary(ISimObject self)
        {
            ISimObject top = TopObject(self);
            return top == self ? null : top.PrimaryKeyDictionary;
        }

        public static long GetNextObjectCount(ISimObject self)
        {
            ISimObject top = TopObject(self);
            if (top == self)
            {
                throw new System.InvalidOperationException(StringUtilities.FormatWith("'{0}' belongs to no simulation and hands out no object ids.", self.Name));
            }

            return top.GetNextObjectCount();
        }

        public static string ItemTypeString(SimObject.ItemTypes itemType)
        {
            return NamedItemTypes.Contains(itemType) ? SimObject.ItemTypeName(itemType) : null;
        }

        public static void SetNeedsSolveAnalyzeForTopObject(ISimObject self, bool solveRequired, bool analyzeRequired, bool validateFlowsheetEquationsRequired)
        {
            ISimObject top = TopObject(self);
            if (top != self)
            {
                top.SetNeedsSolveAnalyze(solveRequired, analyzeRequired, validateFlowsheetEquationsRequired);
            }
        }

        public static bool StopIntegratingTopObject(ISimObject self)
        {
            ISimObject top = TopObject(self);
            return top != self && top.StopIntegrating();
        }

        /// <summary>Whether the object is an owner (at any depth) of the other object.</summary>
        public static bool IsAncestorOf(ISimObject self, ISimObject other)
        {
            for (ISimObject parent = other?.Owner; parent != null; parent = parent.Owner)
            {
                if (parent == self)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>The object ids from the top object down to this one.</summary>
        public static long[] FindOwners(ISimObject self)
        {
            var ids = new Stack<long>();
            for (ISimObject item = self; item != null; item = item.Owner)
            {
                ids.Push(item.ObjectId);
            }

            return ids.ToArray();
        }

        public static ISimObject GetChildByHandle(ISimObject self, long handle)
        {
            KeyDictionary dictionary = PrimaryKeyDictionary(self);
            return dictionary != null && dictionary.TryGetValueFromHandle(handle, out ISimObject child) ? child : null;
        }

        public static T GetDescendent<T>(ISimObject self, string path) where T : class, ISimObject
        {
            KeyDictionary dictionary = PrimaryKeyDictionary(self);
            if (dictionary == null)
            {
                return null;
            }

            dictionary.TryGetValueFromName(new PrimaryKey(self.PrimaryKey, path), out ISimObject value);
            return value as T;
        }

        public static bool SourceRevisionOutOfDate(ISimObject self, ISimObject source)
        {
            return source == null || self.SourceObjectId != source.ObjectId || self.SourceRevision != source.Revision || !Equals(self.SourceNameKey, source.PrimaryKey);
        }

        /// <summary>The message for a unit of work whose version is not the object's revision, or null.</summary>
        public static string VersionMismatch(ISimObject self, int version)
        {
            if (version == self.Revision)
            {
                return null;
            }

            string output = StringUtilities.FormatWith("Item version mismatch: Message is {0} and server version is {1}", version, self.Revision);
            LogUtilities.WriteLine(output);
            return output;
        }

        public static System.Collections.Generic.KeyNotFoundException ChildNotFound(ISimObject self, string childName)
        {
            return new KeyNotFoundException(StringUtilities.FormatWith("The SimObject: '{0}' was not found in the SimObject '{1}'", childName, self.PrimaryKey.FullName));
        }
    }
}
