/*
 * A lightweight IReference that tracks which object a variable or parameter name points to. The
 * constructor hands the name to ReferenceHelper.CacheReferenceObjectId, and ReferencedObjectId and
 * CachedReferenceName are the state it keeps. ClearCachedReferenceObjectId resets the id, and
 * Rename rewrites the cached name from an old and a new name. Every other member of the interface
 * throws NotImplementedException, so an instance can only be used through these members.
 */
#region Using Directives
using System;
using System.Collections.Generic;
using SimCentral.Server.SimulationBuilding.Engineering.Graphical;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Interfaces;
using Shared_NameKey = SimCentral.Server.Shared.NameKey;
using Shared_ISimObject = SimCentral.Server.Shared.ISimObject;
using Shared_KeyDictionary = SimCentral.Server.Shared.KeyDictionary;
using Shared_NamespaceKey = SimCentral.Server.Shared.NamespaceKey;
using Shared_SimObject = SimCentral.Server.Shared.SimObject;
using Shared_PrimaryKey = SimCentral.Server.Shared.PrimaryKey;
using Shared_WorkInProgress = SimCentral.Server.Shared.WorkInProgress;
#endregion

namespace SimCentral.Server.SimulationBuilding.Engineering.Utilities
{
    public class GenericReference : IReference
    {
        #region Constructors

        /// <summary>
        /// The reference is cached as soon as the object is built, with this instance passed to
        /// ReferenceHelper.
        /// </summary>
        public GenericReference(ISimulation simulation, string variableName)
        {
            this.CacheReferencedObjectId(simulation, variableName);
        }

        #endregion

        #region Properties

        public int LastReferenceObjectRevision
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        public long ReferencedObjectId { get; set; }

        public string CachedReferenceName { get; set; }

        public string Name
        {
            get
            {
                throw new NotImplementedException();
            }

            set
            {
                throw new NotImplementedException();
            }
        }

        public bool IsTopObjectLibraryNameSpace
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        public string ConditionName
        {
            get
            {
                throw new NotImplementedException();
            }

            set
            {
                throw new NotImplementedException();
            }
        }

        public int SequenceId
        {
            get
            {
                throw new NotImplementedException();
            }

            set
            {
                throw new NotImplementedException();
            }
        }

        public Shared_ISimObject Owner
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        public long OwnerObjectKey
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        public int Revision
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        public long ObjectId
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        public long ObjectKey
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        public Shared_PrimaryKey PrimaryKey
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        public Shared_ISimObject TopObject
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        public string OriginalSubmodelLastName
        {
            get
            {
                throw new NotImplementedException();
            }

            set
            {
                throw new NotImplementedException();
            }
        }

        public string OriginalFullName
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        public string OriginalSubmodelFullName
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        public Shared_SimObject.ItemTypes ItemType
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        public Shared_NamespaceKey.KeyNamespace KeyNamespace
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        public bool IsLibraryNameSpace
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        public Shared_KeyDictionary PrimaryKeyDictionary
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        public bool AllowDuplicates
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        public bool HasTemplateError
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        public Shared_NameKey SourceNameKey
        {
            get
            {
                throw new NotImplementedException();
            }

            set
            {
                throw new NotImplementedException();
            }
        }

        public string Description
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        public long SourceObjectId
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        public int SourceRevision
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        public string ItemTypeString
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        public bool IsReplaceable
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        public bool SystemGenerated
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        #endregion

        #region Methods

        public void Accept(Shared.ISimObjectBaseVisitor visitor)
        {
            throw new NotImplementedException();
        }

        public void AddDirtyChild(Shared_WorkInProgress work)
        {
            throw new NotImplementedException();
        }

        public void AddDirtySimObject(Shared_ISimObject item, Shared_WorkInProgress work)
        {
            throw new NotImplementedException();
        }

        public void CheckVersionNumbers(int version)
        {
            throw new NotImplementedException();
        }

        public void ClearReference()
        {
            throw new NotImplementedException();
        }

        public void CompareAndUpdateRevision(Shared_ISimObject simObject)
        {
            throw new NotImplementedException();
        }

        public Shared_ISimObject CopyItem(Shared_ISimObject parent, string newName)
        {
            throw new NotImplementedException();
        }

        public long[] FindOwners()
        {
            throw new NotImplementedException();
        }

        public Shared_ISimObject GetChildByHandle(long handle)
        {
            throw new NotImplementedException();
        }

        public Shared_ISimObject GetChildByName(string childName)
        {
            throw new NotImplementedException();
        }

        public string GetName()
        {
            throw new NotImplementedException();
        }

        public string GetName(Shared_ISimObject optionalOwner)
        {
            throw new NotImplementedException();
        }

        public long GetNextObjectCount()
        {
            throw new NotImplementedException();
        }

        public bool HasItemTypeMismatch(string inputItemType)
        {
            throw new NotImplementedException();
        }

        public bool IsAncestorOf(Shared_ISimObject value)
        {
            throw new NotImplementedException();
        }

        public void PreDelete()
        {
            throw new NotImplementedException();
        }

        public void ProcessRename(Shared_ISimObject originator)
        {
            throw new NotImplementedException();
        }

        public bool RemoveReference(string referenceName)
        {
            throw new NotImplementedException();
        }

        public void SetNeedsSolveAnalyze(bool solveRequired, bool analyzeRequired,
            bool validateFlowsheetEquationsRequired)
        {
            throw new NotImplementedException();
        }

        public bool SourceRevisionOutOfDate(Shared_ISimObject simObject)
        {
            throw new NotImplementedException();
        }

        public bool StopIntegrating()
        {
            throw new NotImplementedException();
        }

        public bool TryGetChildByName(string childName, out Shared_ISimObject child)
        {
            throw new NotImplementedException();
        }

        public bool TryGetChildBySubmodelName(string childName, out Shared_ISimObject child)
        {
            throw new NotImplementedException();
        }

        public bool TryGetChildrenByName(string childName, out List<Shared_ISimObject> children)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Passes the simulation, the name, this instance and a true flag to
        /// ReferenceHelper.CacheReferenceObjectId.
        /// </summary>
        public void CacheReferencedObjectId(ISimulationInternal sim, string varParamName)
        {
            ReferenceHelper.CacheReferenceObjectId(sim, varParamName, this, true);
        }

        /// <summary>
        /// Only the id is reset to 0; CachedReferenceName keeps its value.
        /// </summary>
        public void ClearCachedReferenceObjectId()
        {
            this.ReferencedObjectId = 0;
        }

        /// <summary>
        /// When ReferenceHelper reports no new name for the cached one, the cached name stays as it
        /// is; otherwise it is replaced by the name the helper returns.
        /// </summary>
        public void Rename(string oldName, string newName, bool isConnector)
        {
            if (!ReferenceHelper.GetNewNameAfterRename(this.CachedReferenceName, oldName, newName, isConnector,
                out var name))
            {
                return;
            }

            this.CachedReferenceName = name;
        }

        #endregion
    }
}
