using System.ComponentModel.Composition;
using SimCentral.Server.FrontEnd.IBrowseImplementation.ObjectFactories;
using SimCentral.Server.Shared;

namespace SimCentral.Server.FrontEnd.Entities.VariableReference
{
    /// <summary>
    /// A flowsheet's variable reference (a variable dropped on its canvas), among the flowsheet's browse children, as
    /// the client's variable reference handler reads it: its item type, key, name, revision and graphics, its display
    /// unit, and the variable or parameter it refers to (ReferenceObject, ReferenceType).
    /// </summary>
    [Export("Entity", typeof(IEntitySerializer))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class VariableReferenceEntitySerializer : IEntitySerializer
    {
        public SimObject.ItemTypes RelatedType => SimObject.ItemTypes.VariableReference;

        public object GetJson(ISimObject simObject)
        {
            var reference = (SimulationBuilding.Engineering.Graphical.VariableReference)simObject;
            var referenceObject = HierarchyGraphicalAttributesObjectFactory.GetVariableReferenceObject(reference, out var referenceType);
            return new
            {
                ItemType = reference.ItemTypeString,
                ObjectKey = reference.ObjectId,
                reference.Name,
                reference.Revision,
                GraphicObject = reference.Trim(),
                reference.VarRefDisplayUnit,
                ReferenceObject = referenceObject,
                ReferenceType = referenceType
            };
        }
    }
}
