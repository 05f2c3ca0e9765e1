using Ixvoto.Utilities;
using Ixvoto.Utilities.Utilities;
using NewCode;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Graphical;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Interfaces;
using System;
using System.Diagnostics;
using System.Linq;

namespace SimCentral.Server.SimulationBuilding.Engineering.Groups
{
    /// <summary>
    /// Explicit Reference - reference object based on path
    /// </summary>
    [DebuggerDisplay("{Name} ElevatedReference {CachedReferenceName}")]
    public class ElevatedReference : SimObject, IElevatedReference
    {
        private readonly ReferenceOwner referenceOwner;//Not serialized, used at runtime

        #region Constructors

        public ElevatedReference(IModelInstance owner, string name, IParameterInstance groupableSimObject)
            : base(owner, name, ItemTypes.ElevatedReference)
        {
            owner.ThrowIfNullArgument(nameof(owner));
            name.ThrowIfNullArgument(nameof(name));
            groupableSimObject.ThrowIfNullArgument(nameof(groupableSimObject));

            // The reference name is built from the submodel owner's full name minus its first two
            // levels, joined with the item name.
            var namekeys = NameKey.DiscardFirstTwoLevels(groupableSimObject.Owner.OriginalFullName);

            var varParamName = string.Join(".", namekeys, groupableSimObject.Name);

            CacheReferencedObjectId(groupableSimObject.ObjectId, varParamName);

            // The revision tracker is created after the id and name are cached and before grouping
            // runs.
            referenceOwner = new ReferenceOwner(this, 0, 0);

            UpdateGroupProperties(groupableSimObject);
        }
        public ElevatedReference(IModelInstance owner, string name, ISimObject parent, in Variable variable)
            : base(owner, name, ItemTypes.ElevatedReference)
        {
            owner.ThrowIfNullArgument(nameof(owner));
            name.ThrowIfNullArgument(nameof(name));
            variable.ThrowIfNullArgument(nameof(variable));

            var namekeys = NameKey.DiscardFirstTwoLevels(parent.OriginalFullName);

            var varParamName = string.Join(".", namekeys, variable.Name);

            CacheReferencedObjectId(variable.ObjectId, varParamName);

            referenceOwner = new ReferenceOwner(this, 0, 0);

            // Grouping needs CachedReferenceName already set, because an array-element header is
            // derived from it.
            UpdateGroupProperties(parent, variable);
        }
        #endregion   

        #region Properties
        /// <summary>
        /// revision number of referenced object at last compilation
        /// </summary>
        public int LastReferenceObjectRevision { get { return referenceOwner.LastReferenceObjectRevision; } }

        /// <summary>
        /// Id of the referenced object
        /// </summary>
        public long ReferencedObjectId { get; set; }

        /// <summary>
        /// Gets or sets the name of the group.
        /// </summary>
        /// <value>
        /// The name of the group.
        /// </value>
        public string Group { get; set; }

        /// <summary>
        /// Gets or sets the group sequence identifier.
        /// </summary>
        /// <value>
        /// The group sequence identifier.
        /// </value>
        public int ModelGroupSequenceId { get; set; }

        /// <summary>
        /// Gets or sets the group description.
        /// </summary>
        /// <value>
        /// The group description.
        /// </value>
        public string ModelGroupDescription { get; set; }

        public bool GroupIsExpandedByDefault { get; set; }
        public bool IsNewGroupFromSubmodel { get; set; }

        /// <summary>
        /// Is used in case of a multi-form submodel is added. We reset the value of model 
        /// group on each save, each open/load, each compile and each new model modify event.
        /// </summary>
        public bool IsMarkedForClear { get; set; }

        public string ArraySubmodelGroupName { get; private set; }

        #endregion

        #region Methods
        public void CompareAndUpdateRevision(ISimObject simObject)
        {
            referenceOwner.CompareAndUpdateRevision(simObject);
        }
        #endregion

        #region Referenced Object Caching

        /// <summary>
        /// Gets or sets the full name of the cached object.Useful in case of connect/disconnect scenarios 
        /// </summary>
        /// <value>
        /// The name of the cached.
        /// </value>
        public string CachedReferenceName { get; set; }

        private void CacheReferencedObjectId(long objectId, string varParamName)
        {
            ReferencedObjectId = objectId;
            CachedReferenceName = varParamName;
        }

        /// <summary>
        /// Finds and caches the id of the referenced object.
        /// </summary>
        /// <param name="sim">The sim.</param>
        /// <param name="varParamName">Name of the variable parameter.</param>
        public void CacheReferencedObjectId(ISimulationInternal sim, string varParamName)
        {
            ReferenceHelper.CacheReferenceObjectId(sim, varParamName, this, false);
        }

        /// <summary>
        /// Clear referenced object and cached name
        /// </summary>
        public void ClearCachedReferenceObjectId()
        {
            throw new NotImplementedException();
        }

        public override ISimObject CopyItem(ISimObject parent, string newName)
        {
            throw new NotImplementedException("CopyItem is not implemented for ElevatedReference");
        }

        public void UpdateOnModelRename(string oldName, string newName, bool isConnector)
        {
            // The cached name and revision change only when the helper reports that the rename
            // affects this reference.
            if (ReferenceHelper.GetNewNameAfterRename(CachedReferenceName, oldName, newName, isConnector, out var newReferenceName))
            {
                CachedReferenceName = newReferenceName;
                Revision++;
            }
        }

        public void UpdateOnSubModelVariableParameterRename(string oldName, string newName)
        {
            // oldName must contain a dot; the part before the last dot is kept and the last
            // segment is replaced, e.g. "A.B.x" renamed to "y" gives "A.B.y".
            var groupName = oldName.Substring(0, oldName.LastIndexOf('.'));

            var newreferenceName = "{0}.{1}".FormatWith(groupName, newName);

            // Compared case-insensitively, so a rename that only changes letter case leaves the
            // name and revision unchanged.
            if (!oldName.Equals(newreferenceName, StringComparison.OrdinalIgnoreCase))
            {
                CachedReferenceName = newreferenceName;
                Revision++;
            }
        }
        public void UpdateOnSimRename(IFlowsheet flowsheet)
        {
            // Bumping the revision alone marks this reference as changed after the simulation is
            // renamed.
            Revision++;
        }
        public void Rename(string oldName, string newName, bool isConnector)
        {
            throw new NotImplementedException();
        }

        public void UpdateGroupProperties(IGroupable groupableSimObject)
        {
            var ownerModelInstance = (IModelBase) Owner;

            var groupsFromParentModel = ownerModelInstance.GetGroupsFromModelType();

            // When the model type supplies no group collection, the group properties are left as
            // they are.
            if (groupsFromParentModel == null)
                return;
            
            var exist = false;

            // A group that the parent model type already defines takes its name, order,
            // description and expansion from the parent; otherwise the group is carried over from
            // the submodel.
            if (groupsFromParentModel.Count > 0)
            {
                var modelGroup = groupsFromParentModel.FirstOrDefault(a => a.Name.Equals(groupableSimObject.Group, StringComparison.OrdinalIgnoreCase));

                if (modelGroup != null)
                {
                    ApplyGroupProperties(modelGroup.Name, modelGroup.SequenceId, modelGroup.Description, modelGroup.IsExpandedByDefault);
                    ArraySubmodelGroupName = GetArraySubmodelGroupName(groupableSimObject.Owner);
                    exist = true;
                }
            }

            if (!exist)
            {
                RecalculateGroupProperties(groupableSimObject, ownerModelInstance, groupsFromParentModel);
            }
        }

        //We should recalculate the variable grouping information in the following scenarios:-
        //1. At Submodel edit and save at Group model.
        //2. At Sim (Group/Package) edit and save at the individual sim instances.
        //It is important to read the groups of the model type while recalculating the group name and properties.
        //Unlike other models we do not cache group information in a separate runtime field - why?
        //If we have to maintain group sequence we need a runtime caching. Otherwise we may throw an exception during compilation. Also we need to handle the reordering.
        private void RecalculateGroupProperties(IGroupable groupableSimObject, IModelBase ownerModelInstance, ILmReadOnlySimObjectDictionary<IGroup> groupsFromParentModel)
        {
            var elevatedRefs = ownerModelInstance.GetElevatedReferenceContainer();
            
            // Another elevated reference that already introduced the same submodel group
            // (case-insensitive) is reused, so every item of that group shares one sequence id and
            // description.
            var modelGroup = elevatedRefs.FirstOrDefault(a => !a.Equals(this) && a.IsNewGroupFromSubmodel && a.Group.Equals(groupableSimObject.Group, StringComparison.OrdinalIgnoreCase));

            if (modelGroup != null)
            {
                ApplyGroupProperties(modelGroup.Group, modelGroup.ModelGroupSequenceId, modelGroup.ModelGroupDescription, modelGroup.GroupIsExpandedByDefault);
            }
            else
            {
                // A new submodel group is ordered after both the parent's groups and every
                // existing elevated reference, e.g. 3 parent groups and a highest elevated
                // sequence of 5 gives 6; with no elevated references, 3 parent groups give 4.
                var maxSequenceInElevatedRefs = elevatedRefs.Count > 0 ? Math.Max(groupsFromParentModel.Count, elevatedRefs.Max(a => a.ModelGroupSequenceId)) : groupsFromParentModel.Count;

                var newGroupSeqId = maxSequenceInElevatedRefs + 1;
               
                ApplyGroupProperties(groupableSimObject.Group, newGroupSeqId, groupableSimObject.ModelGroupDescription, groupableSimObject.GroupIsExpandedByDefault);
            }

            ArraySubmodelGroupName = GetArraySubmodelGroupName(groupableSimObject.Owner);
            // Flagging this reference lets later references of the same group reuse its group
            // properties.
            IsNewGroupFromSubmodel = true;
        }
        public void UpdateGroupProperties(ISimObject parent, in Variable variable)
        {          
            var groupsFromParentModel = ((IModelBase) this.Owner).GetGroupsFromModelType();

            if (groupsFromParentModel == null)
                return;

            var exist = false;

            if (groupsFromParentModel.Count > 0)
            {
                var group = variable.Group;

                var modelGroup = groupsFromParentModel.FirstOrDefault(a => a.Name.Equals(group, StringComparison.OrdinalIgnoreCase));

                if (modelGroup != null)
                {
                    ApplyGroupProperties(modelGroup.Name, modelGroup.SequenceId, modelGroup.Description, modelGroup.IsExpandedByDefault);
                    ArraySubmodelGroupName = GetArraySubmodelGroupName(parent);
                    exist = true;
                }
            }

            if (!exist)
            {
                RecalculateGroupProperties(parent, groupsFromParentModel, variable.Group, variable.ModelGroupDescription,
                    variable.GroupIsExpandedByDefault, variable.Name);
            }
        }

        private void RecalculateGroupProperties(ISimObject groupableSimObjectOwner, ILmReadOnlySimObjectDictionary<IGroup> groupsFromParentModel, string group, string modelGroupDescription, bool groupIsExpandedByDefault, string name)
        {
            var elevatedRefs = ((IModelBase)this.Owner).GetElevatedReferenceContainer();

            var modelGroup = elevatedRefs.FirstOrDefault(a => !a.Equals(this) && a.IsNewGroupFromSubmodel && a.Group.Equals(group, StringComparison.OrdinalIgnoreCase));

            if (modelGroup != null)
            {
                ApplyGroupProperties(modelGroup.Group, modelGroup.ModelGroupSequenceId, modelGroup.ModelGroupDescription, modelGroup.GroupIsExpandedByDefault);
            }
            else
            {
                // Same ordering rule as the other overload: one more than the larger of the parent
                // group count and the highest elevated sequence id.
                var maxSequenceInElevatedRefs = elevatedRefs.Count > 0 ? Math.Max(groupsFromParentModel.Count, elevatedRefs.Max(a => a.ModelGroupSequenceId)) : groupsFromParentModel.Count;

                var newGroupSeqId = maxSequenceInElevatedRefs + 1;
                
                ApplyGroupProperties(group, newGroupSeqId, modelGroupDescription, groupIsExpandedByDefault);
            }

            ArraySubmodelGroupName = GetArraySubmodelGroupName(groupableSimObjectOwner);
            IsNewGroupFromSubmodel = true;
        }

        private void ApplyGroupProperties(string group, int groupSequenceId, string groupDescription, bool IsExpandedByDefault)
        {
            this.Group = group;
            this.ModelGroupSequenceId = groupSequenceId;
            this.ModelGroupDescription = groupDescription;
            GroupIsExpandedByDefault = IsExpandedByDefault;
        }

        private string GetArraySubmodelGroupName(ISimObject ownerModel)
        {
            // An owner that is not a ModelKernel makes this cast throw rather than yield null.
            var kernel = (ModelKernel)ownerModel;

            // A header name is produced only when the owner, or a model above it, is an array
            // element; otherwise the result is null.
            if (kernel != null && kernel.IsSelfOrAnyOwnerModelAnArrayElement())
                return GetarraySubmodelGroupHeaderName(CachedReferenceName);

            return null;
        }

        private static string GetarraySubmodelGroupHeaderName(string varFullNameWithTopModel)
        {
            //Expecting SimName.Model(arrayIndex).ArrayName[n].SimObject
            //Remove first element of the variable full name as we do not want to display the simulation name

            int group1, group2;

            var subVarEntry = varFullNameWithTopModel;

            // Everything up to and including the first dot is dropped, so the simulation name is
            // not displayed.
            var exceptSimName = varFullNameWithTopModel.IndexOf('.') + 1;

            var varEntry = subVarEntry.Substring(exceptSimName, subVarEntry.Length - exceptSimName);

            // The text between the first '[' and the first ']' is removed, e.g. "M.Arr[2].x"
            // becomes "M.Arr[].x"; without brackets the first character is removed.
            group1 = varEntry.IndexOf('[') + 1;

            group2 = varEntry.IndexOf(']') - group1;

            return varEntry.Remove(group1, group2);
        }
        #endregion  
    }
}
