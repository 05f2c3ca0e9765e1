namespace SimCentral.Server.SimulationBuilding.Engineering.Trends
{
    using Shared;
    using Interfaces;
    using Engineering.Graphical;

    /// <summary>
    /// Reference object to Profile object
    /// Part of Flowsheet collection
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("{Name} ProfileReference")]
    public class ProfileReference : PlotReference
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ProfileReference" /> class.
        /// </summary>
        /// <param name="owner">The owner.</param>
        /// <param name="name">The name.</param>
        public ProfileReference(ISimObject owner, string name)
               : base(owner, name, ItemTypes.ProfileReference)
        {
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        internal ProfileReference(ISimObject owner, string name, ProfileReference source)
               : base(owner, name, source, ItemTypes.ProfileReference)
        {
        }

        public override ISimObject CopyItem(ISimObject parent, string newName)
        {
            return new ProfileReference(parent, newName, this);
        }

        /// <summary>
        /// Adds a ProfileReference object to the flow sheet.
        /// </summary>
        /// <param name="flowSheet">The flow sheet.</param>
        /// <param name="profileName">Name of the profile.</param>
        /// <param name="position"> Position of the reference needs to be added </param>
        /// <returns>New ProfileReference object.</returns>
        public static ProfileReference AddProfileReference(IFlowsheet flowSheet, string profileName, GraphicalProperties position)
        {
            var profile = GetProfile(flowSheet, profileName);

            // The name is made unique in the flowsheet's graphical scope, not among the profile's
            // children.
            var newName = ((IGraphicalContainer)flowSheet).UniqueName("ProfileReference");
            var profileReference = new ProfileReference(profile, newName);

            var cgo = profileReference.GetGraphicalObject("ParentCanvas") ?? profileReference.AddGraphicalObject("ParentCanvas");
            // The canvas object is reused if present and placed at the given position with a size
            // of 32 by 32.
            GraphicalObject.SetGraphicalObjectData(position, cgo, 32d, 32d);

            profile.ProfileReferenceList.Add(profileReference);
            // Both revisions are bumped so that the profile's list and the new reference are each
            // seen as changed.
            profile.Revision++;
            profileReference.Revision++;

            return profileReference;
        }

        private static Profile GetProfile(IFlowsheet flowSheet, string profileName)
        {
            Profile profile;
            if (profileName != null)
            {
                // The cast throws if FindProfile returns a non-Profile object; a null result is
                // not handled here and leads to a NullReferenceException in the caller.
                profile = (Profile)flowSheet.FindProfile(profileName);
            }
            else
            {
                // A null name creates a new profile with one item, which keeps the rule that every
                // profile holds at least one item.
                profile = Profile.AddProfile(flowSheet, null);
                profile.AddProfileItem();
            }

            return profile;
        }
    }
}
