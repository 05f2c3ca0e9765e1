/*
 * Represents a named group inside a model type and keeps the group names stored on that model's
 * variables and parameters in step with it. Variables and parameters refer to a group only by its
 * name string. Renaming therefore goes through ProcessNameChange and deletion through PreDelete,
 * and each walks both of the owner's dictionaries and rewrites the matching names.
 */
using SimCentral.Server.LibraryManagement.Engineering.Models;
using SimCentral.Server.LibraryManagement.Engineering.Visitors;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;

namespace SimCentral.Server.LibraryManagement.Engineering.Groups
{
    public class Group : SimObject, IGroup, ISimObject
    {
        public Group(IModelType owner, string name)
        : base(owner, name, SimObject.ItemTypes.Group)
        {
        }

        /// <summary>
        /// Only the name is taken from sourceGroup; IsExpandedByDefault keeps its default.
        /// </summary>
        public Group(ILmModelBase owner, IGroup sourceGroup)
            : base(owner, sourceGroup.Name, SimObject.ItemTypes.Group)
        {
        }

        #region IGroup Members

        public bool IsExpandedByDefault { get; set; }

        #endregion

        /// <summary>
        /// The parent must be an IModelType or the cast throws; the copy carries over expansion
        /// state, description and sequence id under the new name.
        /// </summary>
        public override ISimObject CopyItem(ISimObject parent, string newName)
        {
            return new Group((IModelType)parent, newName)
                {
                    IsExpandedByDefault = IsExpandedByDefault,
                    Description = Description,
                    SequenceId = SequenceId
                };
        }

        public override void Accept(ISimObjectBaseVisitor visitor)
        {
            base.Accept(visitor);
            // The visitor must also implement ILmSimObjectVisitor; otherwise the as-cast yields
            // null and the call inside VisitGroup throws.
            this.VisitGroup(visitor as ILmSimObjectVisitor);
        }

        public override void PreDelete()
        {
            // Passing null as the new name clears the group from every variable and parameter that
            // used it.
            this.UpdateGroupNameInVariables(Name, null);
            this.UpdateGroupNameInParameters(Name, null);
        }

        public override void ProcessNameChange(string oldName)
        {
            this.UpdateGroupNameInVariables(oldName, Name);
            this.UpdateGroupNameInParameters(oldName, Name);
        }

        private void VisitGroup(ILmSimObjectVisitor visitor)
        {
            visitor.VisitGroup(this);
        }

        /// <summary>
        /// Matching ignores case and skips members with no group, so renaming Inputs to Feeds
        /// changes a parameter group of inputs to Feeds and raises its Revision by one.
        /// </summary>
        private void UpdateGroupNameInParameters(string oldName, string newName)
        {
            foreach (var p in ((IModelType)Owner).ParameterDictionary)
            {
                if (p.Group?.Equals(oldName, System.StringComparison.OrdinalIgnoreCase) == true)
                {
                    p.Group = newName;
                    p.Revision++;
                }
            }
        }

        private void UpdateGroupNameInVariables(string oldName, string newName)
        {
            foreach (var v in ((LmModelBase)Owner).VariableDictionary)
            {
                if(v.Group?.Equals(oldName, System.StringComparison.OrdinalIgnoreCase) == true)
                {
                    v.Group = newName;
                    v.Revision++;
                }
            }
        }
    }
}
