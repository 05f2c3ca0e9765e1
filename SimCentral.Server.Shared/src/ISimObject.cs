/*
 * Declares what every node of the server's object tree offers: naming, ownership and the top
 * object, keys and ids, revision tracking, child lookup, and the hooks that deletion, renaming and
 * solving call. SimObject supplies the base behaviour. Its ids come from one counter shared by the
 * whole process. Its Try lookups return false when nothing matches, and its plain lookups throw
 * KeyNotFoundException.
 */
using System.Collections.Generic;

namespace SimCentral.Server.Shared
{
    /// <summary>
    /// An object of the model hierarchy (simulation, library, model, variable, ...), as the server
    /// reaches it; <see cref="SimObject"/> is its implementation.
    /// </summary>
    public interface ISimObject
    {
        string Name { get; set; }

        string Description { get; set; }

        SimObject.ItemTypes ItemType { get; }

        string ItemTypeString { get; }

        string ConditionName { get; set; }

        bool AllowDuplicates { get; }

        bool IsReplaceable { get; }

        bool SystemGenerated { get; }

        long ObjectId { get; }

        /// <summary>
        /// In SimObject this returns the same value as ObjectId.
        /// </summary>
        long ObjectKey { get; }

        NamespaceKey.KeyNamespace KeyNamespace { get; }

        bool IsTopObjectLibraryNameSpace { get; }

        bool IsLibraryNameSpace { get; }

        string OriginalFullName { get; }

        string OriginalSubmodelLastName { get; set; }

        string OriginalSubmodelFullName { get; }

        /// <summary>
        /// SourceObjectId, SourceNameKey and SourceRevision together record the item a copy came
        /// from, and SourceRevisionOutOfDate returns true when any of them no longer matches.
        /// SimObject starts SourceRevision at int.MaxValue until the copy constructor sets it.
        /// </summary>
        long SourceObjectId { get; set; }

        NameKey SourceNameKey { get; set; }

        int SourceRevision { get; set; }

        ISimObject Owner { get; }

        PrimaryKey PrimaryKey { get; }

        /// <summary>
        /// In SimObject, setting Revision also increments the owner's Revision, which cascades
        /// through each owner up to the top object.
        /// </summary>
        int Revision { get; set; }

        ISimObject TopObject { get; }

        KeyDictionary PrimaryKeyDictionary { get; }

        int SequenceId { get; set; }

        bool HasTemplateError { get; }

        ISimObject CopyItem(ISimObject parent, string newName);

        long GetNextObjectCount();

        void SetNeedsSolveAnalyze(bool solveRequired, bool analyzeRequired, bool validateFlowsheetEquationsRequired);

        void ClearReference();

        bool StopIntegrating();

        void AddDirtyChild(WorkInProgress work);

        void AddDirtySimObject(ISimObject item, WorkInProgress work);

        void Accept(ISimObjectBaseVisitor visitor);

        bool SourceRevisionOutOfDate(ISimObject simObject);

        void CheckVersionNumbers(int version);

        string GetName();

        string GetName(ISimObject o);

        bool IsAncestorOf(ISimObject value);

        ISimObject GetChildByHandle(long handle);

        ISimObject GetChildByName(string childName);

        bool TryGetChildBySubmodelName(string childName, out ISimObject child);

        bool TryGetChildrenByName(string childName, out List<ISimObject> children);

        bool TryGetChildByName(string childName, out ISimObject child);

        void PreDelete();

        void ProcessRename(ISimObject originator);

        long[] FindOwners();

        bool RemoveReference(string referenceName);

        bool HasItemTypeMismatch(string inputItemType);
    }
}
