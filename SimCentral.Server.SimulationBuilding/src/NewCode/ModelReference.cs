/*
 * Records, for one submodel, the ObjectIds of the submodels connected to it as sources and as
 * targets. Each set is created on its first add, so both stay null until a connection is recorded.
 */
using System.Collections.Generic;

namespace NewCode
{
    public class ModelReference : IModelReference
    {
        /// <summary>
        /// Readers must allow for null here, because the set exists only after the first
        /// AddSourceModelConnections call.
        /// </summary>
        public HashSet<long> SourceModelConnections { get; private set; }
        public HashSet<long> TargetModelConnections { get; private set; }

        public void AddSourceModelConnections(Submodel sourceModel)
        {
            if (SourceModelConnections == null)
            {
                SourceModelConnections = new HashSet<long>(1);
            }
            // Adding an ObjectId that is already present leaves the set unchanged.
            SourceModelConnections.Add(sourceModel.ObjectId);
        }

        public void RemoveSourceModelConnections(Submodel sourceModel)
        {
            // Removing before any add, or removing an absent id, does nothing.
            SourceModelConnections?.Remove(sourceModel.ObjectId);
        }

        public void AddTargetModelConnections(Submodel targetModel)
        {
            if (TargetModelConnections == null)
            {
                TargetModelConnections = new HashSet<long>(1);
            }
            TargetModelConnections.Add(targetModel.ObjectId);
        }

        public void RemoveTargetModelConnections(Submodel targetModel)
        {
            TargetModelConnections?.Remove(targetModel.ObjectId);
        }

    }

}
