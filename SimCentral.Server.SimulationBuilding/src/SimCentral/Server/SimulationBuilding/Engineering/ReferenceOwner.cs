/*
 * Tracks the revision (and optionally the object id) of the object that an IReference points at.
 * It bumps the owning reference's Revision whenever the referenced object changes, disappears or
 * is swapped for another object. Callers pass the current target to CompareAndUpdateRevision.
 */
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.SimulationBuilding.Engineering
{
    public class ReferenceOwner
    {
        private readonly IReference referenceOwner;
        private long objectIdOfReferenceObject;

        public ReferenceOwner(IReference referenceOwner, long objectIdOfReferenceObject = 0, int initialReferenceObjectRevision = 0)
        {
            this.referenceOwner = referenceOwner;
            this.LastReferenceObjectRevision = initialReferenceObjectRevision;
            this.objectIdOfReferenceObject = objectIdOfReferenceObject;
        }

        public int LastReferenceObjectRevision { get; private set; }

        public void CompareAndUpdateRevision(ISimObject simObject)
        {
            if (simObject == null)
            {
                // A missing target counts as revision 0. The owner is bumped only on the first
                // transition to null; later null calls do nothing while the stored revision stays
                // 0.
                if (this.LastReferenceObjectRevision != 0)
                {
                    this.LastReferenceObjectRevision = 0;
                    this.referenceOwner.Revision++;
                }
            }
            else
            {
                if (this.LastReferenceObjectRevision != simObject.Revision)
                {
                    this.LastReferenceObjectRevision = simObject.Revision;
                    // Id tracking is active only when a positive id was given at construction.
                    // With the default 0 the id is never stored, and swapping targets is noticed
                    // only through a revision difference.
                    if (objectIdOfReferenceObject > 0)
                    {
                        objectIdOfReferenceObject = simObject.ObjectId;
                    }
                    this.referenceOwner.Revision++;
                }
                else if (objectIdOfReferenceObject > 0 && simObject.ObjectId != objectIdOfReferenceObject)
                {
                    objectIdOfReferenceObject = simObject.ObjectId;
                    this.referenceOwner.Revision++;
                }
            }
        }
    }
}
