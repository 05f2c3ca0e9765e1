/*
 * Gives the Flowsheet its sim object members. Some members return fixed answers: no duplicates,
 * not replaceable, no template error, never stops integrating, removes no reference. Keys,
 * ancestry, owner lookup, version checks and solve flags go to SimObjectKernel with this flowsheet
 * as the object. Copying and setting OriginalSubmodelLastName throw, and dirty marking always
 * records the flowsheet itself.
 */
namespace NewCode
{
    using System;
    using System.Collections.Generic;
    using Ixvoto.Utilities;
    using SimCentral.Server.Shared;

    /// <summary>
    /// The sim object members of the Flowsheet that come from its place in the simulation (its owner
    /// chain), as SimObject gives them to the objects derived from it.
    /// </summary>
    public partial class Flowsheet
    {
        public string ConditionName { get; set; }

        public bool AllowDuplicates => false;

        public bool IsReplaceable => false;

        public long ObjectKey => this.ObjectId;

        public bool IsTopObjectLibraryNameSpace => SimObjectKernel.IsTopObjectLibraryNameSpace(this);

        public string OriginalSubmodelLastName
        {
            get => ((ISimObject)this).Name;
            // Setting always throws ArgumentException, and the message includes the rejected
            // value.
            set => throw new ArgumentException(StringUtilities.FormatWith("You may only set the OriginalSubmodelLastName of models {0}.", value));
        }

        public long SourceObjectId { get; set; }

        public NameKey SourceNameKey { get; set; }

        /// <summary>
        /// Starts at int.MaxValue until a source revision is assigned.
        /// </summary>
        public int SourceRevision { get; set; } = int.MaxValue;

        public PrimaryKey PrimaryKey => SimObjectKernel.PrimaryKey(this);

        public bool HasTemplateError => false;

        public ISimObject CopyItem(ISimObject parent, string newName)
        {
            // Always throws NotSupportedException, and the message names this flowsheet.
            throw new NotSupportedException(StringUtilities.FormatWith("{0} is copied with its model, through the flowsheet's copy and paste.", ((ISimObject)this).Name));
        }

        public long GetNextObjectCount() => SimObjectKernel.GetNextObjectCount(this);

        public void SetNeedsSolveAnalyze(bool solveRequired, bool analyzeRequired, bool validateFlowsheetEquationsRequired)
        {
            // The flowsheet has no owning model to pass flags up to, so it uses the top-object
            // variant.
            SimObjectKernel.SetNeedsSolveAnalyzeForTopObject(this, solveRequired, analyzeRequired, validateFlowsheetEquationsRequired);
        }

        public bool StopIntegrating() => false;

        public void AddDirtyChild(WorkInProgress work)
        {
            work.AddDirtySimObject(this);
        }

        /// <summary>
        /// The item argument is ignored. The flowsheet itself is recorded as dirty through
        /// AddDirtyChild.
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

        public string GetName() => ((ISimObject)this).Name;

        public bool IsAncestorOf(ISimObject value) => SimObjectKernel.IsAncestorOf(this, value);

        public bool TryGetChildrenByName(string childName, out List<ISimObject> children)
        {
            // A name lookup yields at most one child, so the list holds one item. When nothing
            // matches, children is null and the method returns false.
            children = ((ISimObject)this).TryGetChildByName(childName, out ISimObject child) ? new List<ISimObject> { child } : null;
            return children != null;
        }

        public void ProcessRename(ISimObject originator)
        {
        }

        public long[] FindOwners() => SimObjectKernel.FindOwners(this);

        public bool RemoveReference(string referenceName) => false;

        /// <summary>
        /// The `!=` comparison is ordinal and case-sensitive, so "model" counts as a mismatch
        /// against "Model".
        /// </summary>
        public bool HasItemTypeMismatch(string inputItemType) => inputItemType != ((ISimObject)this).ItemTypeString;

        /// <summary>
        /// A flowsheet reaches its owner through its simulation; nothing is held here to clear.
        /// </summary>
        public void ClearReference()
        {
        }
    }
}
