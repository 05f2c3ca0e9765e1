/*
 * Implements the simulation-object side of an equation, mostly by passing the equation itself to
 * SimObjectKernel for identity, naming, key and owner-chain queries. The equation acts as a leaf:
 * child lookups by name find nothing, and renaming is a no-op. Name and sequence id can be read
 * through ISimObject but not set through it, and copying an equation on its own is refused. Dirty
 * tracking records the equation itself in the WorkInProgress it is given, and ClearReference
 * detaches it from its owner.
 */
namespace NewCode
{
    using System;
    using System.Collections.Generic;
    using Ixvoto.Utilities;
    using SimCentral.Server.Shared;

    /// <summary>
    /// The sim object members of the Equation that come from its place in the simulation (its owner
    /// chain), as SimObject gives them to the objects derived from it.
    /// </summary>
    public partial class Equation
    {
        public string Description { get; set; }

        public string ConditionName { get; set; }

        /// <summary>
        /// Fixed at false for every equation; no setter exists, so this cannot be switched per
        /// instance.
        /// </summary>
        public bool AllowDuplicates => false;

        public bool IsReplaceable => false;

        public long ObjectKey => this.ObjectId;

        public NamespaceKey.KeyNamespace KeyNamespace => SimObjectKernel.KeyNamespace(this);

        public bool IsTopObjectLibraryNameSpace => SimObjectKernel.IsTopObjectLibraryNameSpace(this);

        public bool IsLibraryNameSpace => false;

        public string OriginalFullName => SimObjectKernel.FullName(this);

        public string OriginalSubmodelLastName
        {
            get => ((ISimObject)this).Name;
            // Reading gives the equation's interface name, but any assignment throws, so callers
            // must not set this on an equation.
            set => throw new ArgumentException(StringUtilities.FormatWith("You may only set the OriginalSubmodelLastName of models {0}.", value));
        }

        public string OriginalSubmodelFullName => SimObjectKernel.SubmodelFullName(this);

        public long SourceObjectId { get; set; }

        public NameKey SourceNameKey { get; set; }

        /// <summary>
        /// Starts at int.MaxValue until a source revision is assigned.
        /// </summary>
        public int SourceRevision { get; set; } = int.MaxValue;

        public PrimaryKey PrimaryKey => SimObjectKernel.PrimaryKey(this);

        public ISimObject TopObject => SimObjectKernel.TopObject(this);

        public KeyDictionary PrimaryKeyDictionary => SimObjectKernel.PrimaryKeyDictionary(this);

        public ISimObject CopyItem(ISimObject parent, string newName)
        {
            // Always throws, so generic copy code must not call this for equations.
            throw new NotSupportedException(StringUtilities.FormatWith("{0} is copied with its model, through the flowsheet's copy and paste.", ((ISimObject)this).Name));
        }

        public long GetNextObjectCount() => SimObjectKernel.GetNextObjectCount(this);

        public void SetNeedsSolveAnalyze(bool solveRequired, bool analyzeRequired, bool validateFlowsheetEquationsRequired)
        {
            // The flags are applied to the top object of the owner chain rather than to this
            // equation.
            SimObjectKernel.SetNeedsSolveAnalyzeForTopObject(this, solveRequired, analyzeRequired, validateFlowsheetEquationsRequired);
        }

        public bool StopIntegrating() => false;

        public void AddDirtyChild(WorkInProgress work)
        {
            // The equation adds itself, not a child, because it has no children.
            work.AddDirtySimObject(this);
        }

        public void AddDirtySimObject(ISimObject item, WorkInProgress work)
        {
            // The item argument is ignored, so only this equation is marked dirty.
            this.AddDirtyChild(work);
        }

        public void Accept(ISimObjectBaseVisitor visitor)
        {
            visitor.VisitSimObject(this);
        }

        public bool SourceRevisionOutOfDate(ISimObject simObject) => SimObjectKernel.SourceRevisionOutOfDate(this, simObject);

        public void CheckVersionNumbers(int version)
        {
            SimObjectKernel.VersionMismatch(this, version);
        }

        public string GetName() => ((ISimObject)this).Name;

        /// <summary>
        /// The argument is ignored and this equation's own name is returned.
        /// </summary>
        public string GetName(ISimObject o) => ((ISimObject)this).Name;

        public bool IsAncestorOf(ISimObject value) => SimObjectKernel.IsAncestorOf(this, value);

        public ISimObject GetChildByHandle(long handle) => SimObjectKernel.GetChildByHandle(this, handle);

        public ISimObject GetChildByName(string childName)
        {
            // TryGetChildByName below always returns false, so this always throws the
            // ChildNotFound exception.
            return this.TryGetChildByName(childName, out ISimObject child) ? child : throw SimObjectKernel.ChildNotFound(this, childName);
        }

        public bool TryGetChildBySubmodelName(string childName, out ISimObject child) => this.TryGetChildByName(childName, out child);

        public bool TryGetChildrenByName(string childName, out List<ISimObject> children)
        {
            // Because no child is ever found here, the list stays null and the method returns
            // false.
            children = ((ISimObject)this).TryGetChildByName(childName, out ISimObject child) ? new List<ISimObject> { child } : null;
            return children != null;
        }

        /// <summary>
        /// An equation has no named children, so every lookup misses and child is set to null.
        /// </summary>
        public bool TryGetChildByName(string childName, out ISimObject child)
        {
            child = null;
            return false;
        }

        /// <summary>
        /// Renames need no handling here, since an equation's name comes from its type.
        /// </summary>
        public void ProcessRename(ISimObject originator)
        {
        }

        public long[] FindOwners() => SimObjectKernel.FindOwners(this);

        public bool RemoveReference(string referenceName) => false;

        /// <summary>
        /// Uses string inequality, which is ordinal and case-sensitive, so "Equation" and
        /// "equation" count as a mismatch.
        /// </summary>
        public bool HasItemTypeMismatch(string inputItemType) => inputItemType != ((ISimObject)this).ItemTypeString;

        /// <summary>An equation takes its name from its equation type.</summary>
        string ISimObject.Name
        {
            get => this.Name;
            // Assigning a name through ISimObject always throws; the getter returns the name taken
            // from the equation type.
            set => throw new NotSupportedException(StringUtilities.FormatWith("The equation {0} takes its name from its type; rename the type.", this.Name));
        }

        /// <summary>An equation takes its place in the list from its equation type.</summary>
        int ISimObject.SequenceId
        {
            get => this.SequenceId;
            // As with Name, the sequence can be read through the interface but any assignment
            // throws.
            set => throw new NotSupportedException(StringUtilities.FormatWith("The equation {0} takes its sequence from its type.", this.Name));
        }

        public void ClearReference()
        {
            // Clearing the owner detaches the equation, so later owner-chain lookups have no owner
            // to follow.
            this.owner = null;
        }
    }
}
