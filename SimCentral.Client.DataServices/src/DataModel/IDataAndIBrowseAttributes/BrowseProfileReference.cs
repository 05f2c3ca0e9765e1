using System.ComponentModel.Composition;
using System.Linq;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.EntityModel;

namespace SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes
{
    /// <summary>
    /// Handles IBrowse object messages of type ProfileReference.
    /// </summary>
    [BrowseTypeAttributes("ProfileReference", typeof(IBrowseTypeAttributes<IFlowsheet>))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class BrowseProfileReference : IBrowseProfileReferenceAttributes, IBrowseTypeAttributes<IFlowsheet>
    {
        /// <summary>
        /// Add a new profile reference object to its parent tree.
        /// </summary>
        /// <param name="parent">The parent of the profile reference object.</param>
        /// <param name="entityParser">The notified profile message.</param>
        public void AddObject(IFlowsheet parent, EntityParser entityParser)
        {
            string profileReferenceName = entityParser.GetPropertyValue<string>("Name");
            // Profile reference keys are read as int, while owner keys are read as long.
            var profileReferenceObjectId = entityParser.GetPropertyValue<int>("ObjectKey");
            var profileReferenceRevision = entityParser.GetPropertyValue<int>("Revision");
            var ownerObjectKey = entityParser.GetPropertyValue<long>("OwnerObjectKey");
            // A reference whose owning profile is not in this flowsheet is dropped, not queued, so
            // it is lost if it arrives before its profile.
            IProfile profile = parent.Profiles.FirstOrDefault(t => t.ObjectId == ownerObjectKey);
            if (profile != null)
            {
                AddOrUpdateProfileReferenceToCanvas(profile, profileReferenceName, profileReferenceObjectId, profileReferenceRevision, entityParser);
            }
        }

        /// <summary>
        /// Add or update a profile reference to canvas.
        /// </summary>
        /// <param name="profile">The parent profile of graphical object.</param>
        /// <param name="name">The profile reference name.</param>
        /// <param name="objectId">The profile reference object id.</param>
        /// <param name="revision">The profile reference revision.</param>
        /// <param name="entityParser">The notified profile message.</param>
        public static void AddOrUpdateProfileReferenceToCanvas(IProfile profile, string name, int objectId, int revision, EntityParser entityParser)
        {
            // An existing canvas object is found by name, so a reference renamed under the same
            // key is added as a new object rather than updated.
            IGraphicalObject profileReferenceGraphicalObject = profile.GraphicalObjects.GetSimObject(name);
            if (profileReferenceGraphicalObject == null)
            {
                AddProfileReferenceToCanvas(profile, name, objectId, revision, entityParser);
            }
            else
            {
                BrowseItemAttributes.UpdateGraphicalObjects(entityParser, profileReferenceGraphicalObject);
            }
        }

        /// <summary>
        /// Add profile reference to canvas.
        /// </summary>
        /// <param name="profile">The parent profile of graphical object.</param>
        /// <param name="name">The profile reference name.</param>
        /// <param name="objectId">The profile reference object id.</param>
        /// <param name="revision">The profile reference revision.</param>
        /// <param name="entityParser">The notified profile message.</param>
        private static void AddProfileReferenceToCanvas(IProfile profile, string name, int objectId, int revision, EntityParser entityParser)
        {
            // The revision is stored in ItemId.
            ProfileReference profileReferenceSimObject = new ProfileReference(profile, name) { ObjectId = objectId, ItemId = revision };
            // Graphical properties are applied before the object is added, so it first appears on
            // the canvas fully configured.
            BrowseItemAttributes.UpdateGraphicalObjects(entityParser, profileReferenceSimObject);
            profile.GraphicalObjects.Add(profileReferenceSimObject);
        }

        /// <summary>
        /// Updates a profile reference object to its parent tree.
        /// </summary>
        /// <param name="parent">The parent of the profile reference object.</param>
        /// <param name="entityParser">The notified profile reference event message.</param>
        public void UpdateObject(IFlowsheet parent, EntityParser entityParser)
        {
            string profileReferenceName = entityParser.GetPropertyValue<string>("Name");
            var profileReferenceObjectId = entityParser.GetPropertyValue<int>("ObjectKey");
            var ownerObjectKey = entityParser.GetPropertyValue<long>("OwnerObjectKey");
            var profileReferenceRevision = entityParser.GetPropertyValue<int>("Revision");
            IProfile profile = parent.Profiles.FirstOrDefault(t => t.ObjectId == ownerObjectKey);
            if (profile != null)
            {
                AddOrUpdateProfileReferenceToCanvas(profile, profileReferenceName, profileReferenceObjectId, profileReferenceRevision, entityParser);
            }
        }

        /// <summary>
        /// Removes profile reference object from parent tree.
        /// </summary>
        /// <param name="parent">The parent of the profile reference object.</param>
        /// <param name="entityParser">The notified profile reference message.</param>
        public void RemoveObject(IFlowsheet parent, EntityParser entityParser)
        {
            var profileReferenceObjectId = entityParser.GetPropertyValue<int>("ObjectKey");
            var ownerObjectKey = entityParser.GetPropertyValue<long>("OwnerObjectKey");
            IProfile profile = parent.Profiles.FirstOrDefault(a => a.ObjectId == ownerObjectKey);
            // Removal looks the object up by key (widened to long), unlike add and update, which look
            // it up by name; a missing profile yields null and nothing is removed.
            IGraphicalObject graphicalObjectToBeDeleted = profile?.GraphicalObjects.GetSimObject(profileReferenceObjectId);

            if (graphicalObjectToBeDeleted != null)
            {
                profile.GraphicalObjects.Remove(graphicalObjectToBeDeleted);
                // This cleanup call is on the removed reference object; the owning profile stays
                // in the flowsheet.
                (graphicalObjectToBeDeleted as SimObject)?.OnCleanupCalled();
            }
        }
    }
}
