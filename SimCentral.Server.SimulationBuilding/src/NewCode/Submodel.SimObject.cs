/*
 * Gives the submodel its sim object members, mostly by passing itself to SimObjectKernel helpers
 * for names, keys, owners, child lookup and solve flags. Setting the name or the original last
 * name through ISimObject goes to the Rename extension, which writes the type's name. Setting the
 * source id, name key or revision throws, since these follow the model type. Other members return
 * fixed answers: no duplicates, not replaceable, no template error, no reference to remove, and
 * empty pre-delete and rename hooks.
 */
namespace NewCode
{
    using System;
    using System.Collections.Generic;
    using Ixvoto.Utilities;
    using SimCentral.Server.Shared;

    /// <summary>
    /// The sim object members of the Submodel that come from its place in the simulation (its owner
    /// chain), as SimObject gives them to the objects derived from it.
    /// </summary>
    public partial class Submodel
    {
        public string ConditionName { get; set; }

        public bool AllowDuplicates => false;

        public bool IsReplaceable => false;

        /// <summary>
        /// The key is the object id itself.
        /// </summary>
        public long ObjectKey => this.ObjectId;

        public NamespaceKey.KeyNamespace KeyNamespace => SimObjectKernel.KeyNamespace(this);

        public bool IsTopObjectLibraryNameSpace => SimObjectKernel.IsTopObjectLibraryNameSpace(this);

        public string OriginalFullName => SimObjectKernel.FullName(this);

        string ISimObject.OriginalSubmodelLastName
        {
            get => this.OriginalSubmodelLastName;
            // The same Rename path as the Name setter, so both end up writing the type's name.
            set => this.Rename(value);
        }

        public string OriginalSubmodelFullName => SimObjectKernel.SubmodelFullName(this);

        long ISimObject.SourceObjectId
        {
            get => this.SourceObjectId;
            set => throw new NotSupportedException("A submodel's source is its model type.");
        }

        NameKey ISimObject.SourceNameKey
        {
            get => this.SourceNameKey;
            set => throw new NotSupportedException("A submodel's source is its model type.");
        }

        int ISimObject.SourceRevision
        {
            get => this.SourceRevision;
            set => throw new NotSupportedException("A submodel's source is its model type.");
        }

        public PrimaryKey PrimaryKey => SimObjectKernel.PrimaryKey(this);

        public bool HasTemplateError => false;

        public ISimObject CopyItem(ISimObject parent, string newName)
        {
            throw new NotSupportedException(StringUtilities.FormatWith("{0} is copied with its model, through the flowsheet's copy and paste.", ((ISimObject)this).Name));
        }

        public long GetNextObjectCount() => SimObjectKernel.GetNextObjectCount(this);

        public void SetNeedsSolveAnalyze(bool solveRequired, bool analyzeRequired, bool validateFlowsheetEquationsRequired)
        {
            // The solve and analyze flags are set on the top object rather than on the submodel.
            SimObjectKernel.SetNeedsSolveAnalyzeForTopObject(this, solveRequired, analyzeRequired, validateFlowsheetEquationsRequired);
        }

        public bool StopIntegrating() => false;

        /// <summary>
        /// The submodel registers itself, not a child, with the work in progress.
        /// </summary>
        public void AddDirtyChild(WorkInProgress work)
        {
            work.AddDirtySimObject(this);
        }

        /// <summary>
        /// The item argument is ignored; the submodel is marked dirty in its place.
        /// </summary>
        public void AddDirtySimObject(ISimObject item, WorkInProgress work)
        {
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

        public bool IsAncestorOf(ISimObject value) => SimObjectKernel.IsAncestorOf(this, value);

        public ISimObject GetChildByHandle(long handle) => SimObjectKernel.GetChildByHandle(this, handle);

        public ISimObject GetChildByName(string childName)
        {
            // When the lookup fails, the exception built by SimObjectKernel.ChildNotFound is
            // thrown.
            return this.TryGetChildByName(childName, out ISimObject child) ? child : throw SimObjectKernel.ChildNotFound(this, childName);
        }

        public bool TryGetChildrenByName(string childName, out List<ISimObject> children)
        {
            // At most one child is returned; on a miss the list is null and the method returns
            // false.
            children = ((ISimObject)this).TryGetChildByName(childName, out ISimObject child) ? new List<ISimObject> { child } : null;
            return children != null;
        }

        public void PreDelete()
        {
        }

        public void ProcessRename(ISimObject originator)
        {
        }

        public long[] FindOwners() => SimObjectKernel.FindOwners(this);

        public bool RemoveReference(string referenceName) => false;

        /// <summary>
        /// Uses an exact, case-sensitive string comparison against the submodel's item type string.
        /// </summary>
        public bool HasItemTypeMismatch(string inputItemType) => inputItemType != ((ISimObject)this).ItemTypeString;

        /// <summary>A submodel is renamed through its type (SubmodelSvc.Rename).</summary>
        string ISimObject.Name
        {
            get => this.Name;
            set => this.Rename(value);
        }

        /// <summary>
        /// A submodel's owner is fixed at construction; nothing is held here to clear.
        /// </summary>
        public void ClearReference()
        {
        }
    }
}
