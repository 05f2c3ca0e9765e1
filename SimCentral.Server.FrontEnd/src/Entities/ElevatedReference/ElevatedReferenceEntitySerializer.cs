using System.ComponentModel.Composition;
using SimCentral.Server.FrontEnd.References;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.FrontEnd.Entities.ElevatedReference
{
    /// <summary>
    /// A model's elevated reference (a grouped variable or parameter of one of its submodels), among the model's
    /// browse children, as the client's elevated reference handler reads it: its item type, key, name, revision and
    /// sequence, its group properties, whether its variable is specified (Fixed, the grid's Fixed box), the referenced
    /// object's name, and the variable or parameter it refers to (ReferenceObject, ReferenceType).
    /// </summary>
    [Export("Entity", typeof(IEntitySerializer))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ElevatedReferenceEntitySerializer : IEntitySerializer
    {
        public SimObject.ItemTypes RelatedType => SimObject.ItemTypes.ElevatedReference;

        public object GetJson(ISimObject simObject)
        {
            var reference = (IElevatedReference)simObject;
            var referenceObject = reference.GetReferenceObject(reference.CachedReferenceName, out var referenceType);
            var simulation = (ISimulationInternal)reference.TopObject;
            var referenced = References.ReferenceObject.GetReferenceObject(reference, reference.CachedReferenceName, simulation);
            return new
            {
                ItemType = reference.ItemTypeString,
                ObjectKey = reference.ObjectId,
                reference.Name,
                reference.Revision,
                reference.SequenceId,
                reference.Group,
                reference.ModelGroupSequenceId,
                reference.ModelGroupDescription,
                reference.GroupIsExpandedByDefault,
                reference.ArraySubmodelGroupName,
                Fixed = referenced is IVariableInstance variable && variable.IsSpecifiedInMode(simulation.CurrentSimulationMode),
                ReferencedObjectPrimaryKey = reference.CachedReferenceName,
                ReferenceObject = referenceObject,
                ReferenceType = referenceType
            };
        }
    }
}
