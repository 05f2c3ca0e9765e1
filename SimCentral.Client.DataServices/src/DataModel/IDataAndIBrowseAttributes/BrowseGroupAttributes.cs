/*
 * Keeps a model's Groups collection in step with incoming browse entities. Add and update share
 * one routine: it finds a group by its ObjectKey, creates the group if none matches, or renames it
 * only when the entity's name is non-empty, then has the group process the entity. Remove finds
 * the group by the same key and returns quietly when there is no match. Each add, update or actual
 * removal ends by raising a "Group" property change on every variable and parameter of the model.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.EntityModel;

namespace SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes
{
    /// <summary>
    /// Group browse attributes include methods for creation and modification.
    /// </summary>
    [BrowseTypeAttributes("Group", typeof (IBrowseTypeAttributes<IModel>))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class BrowseGroupAttributes : IBrowseGroupAttributes, IBrowseTypeAttributes<IModel>
    {
        /// <summary>
        /// Method to add a new Group 
        /// </summary>
        /// <param name="parentModel"></param>
        /// <param name="entityParser"></param>
        public void AddObject(IModel parentModel, EntityParser entityParser)
        {
            // Add goes through the update path, so adding an ObjectKey that already exists updates
            // that group instead of adding a duplicate.
            AddOrUpdateGroup(parentModel, entityParser);
        }

        /// <summary>
        /// Method to update an existing Group or create new one it is missing
        /// </summary>
        /// <param name="parentModel"></param>
        /// <param name="entityParser"></param>
        public void UpdateObject(IModel parentModel, EntityParser entityParser)
        {
            AddOrUpdateGroup(parentModel, entityParser);
        }

        /// <summary>
        /// Method to remove an existing Group
        /// </summary>
        /// <param name="parentModel"></param>
        /// <param name="entityParser"></param>
        public void RemoveObject(IModel parentModel, EntityParser entityParser)
        {
            var objectKey = entityParser.GetPropertyValue<long>("ObjectKey");
            var group = parentModel.Groups.FirstOrDefault(m => m.ObjectId.Equals(objectKey));
            // An unknown key is ignored, so removing the same key twice changes nothing and raises
            // no notification.
            if (group == null)
            {
                return;
            }
            parentModel.Groups.Remove(group);
            RaiseGroupPropertyChanged(parentModel);
        }

        private static void AddOrUpdateGroup(IModel parentModel, EntityParser entityParser)
        {
            var objectKey = entityParser.GetPropertyValue<long>("ObjectKey");
            var name = entityParser.GetPropertyValue<string>("Name");
            var group = parentModel.Groups.FirstOrDefault(m => m.ObjectId.Equals(objectKey));
            if (group == null)
            {
                // A new group takes the entity's name as given, even when that name is empty.
                group = new Group(parentModel, name, "Group") { ObjectId = objectKey };
                parentModel.Groups.Add(group);
            }
            else if (!string.IsNullOrEmpty(name))
            {
                group.Name = name;
            }
            // This runs for new and existing groups alike, after ObjectId and Name are settled.
            group.ProcessEntity(entityParser);
            RaiseGroupPropertyChanged(parentModel);
        }

        private static void RaiseGroupPropertyChanged(IModel parentModel)
        {
            foreach (var variable in parentModel.Variables)
            {
                variable.OnPropertyChanged("Group");
            }
            foreach (var parameter in parentModel.Parameters)
            {
                parameter.OnPropertyChanged("Group");
            }
        }
    }
}
