using System.Collections.Generic;
using System.ComponentModel.Composition;
using SimCentral.Server.FrontEnd.References;
using SimCentral.Server.SimulationBuilding.Engineering;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.Shared;
using static SimCentral.Server.Shared.SimObject;

namespace SimCentral.Server.FrontEnd.Entities.OptimizationSet
{
    /// <summary>
    /// Exported twice: as the entity definition and, under the "Entity" name, as its serializer, so
    /// one shared instance serves both roles.
    /// </summary>
    [Export(typeof(IEntityDefinition))]
    [Export("Entity", typeof(IEntitySerializer))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class OptimizationSetVariableDataEntityDefinition : IEntityDefinition, IEntitySerializer
    {
        /// <summary>
        /// Gets the unique name of the entity.
        /// </summary>
        /// <value>
        /// The name of the entity.
        /// </value>
        public string Name
        {
            // This name must match the RelatedType used by the entity actions, or the two parts no
            // longer pair up.
            get { return "OptimizationVariableData"; }
        }

        /// <summary>
        /// Get the list of string properties for the optimization variable data item
        /// </summary>
        /// <returns>Returns the list of string properties for the optimization variable data item</returns>
        public IReadOnlyCollection<string> GetStringAndEnumProperties()
        {
            // LowerBound and UpperBound are listed as string properties, not doubles, so bounds
            // are passed as text.
            return new List<string> { "VariablePrimaryKey", "LowerBound", "UpperBound" };
        }

        /// <summary>
        /// Get the list of Int properties for the optimization variable data item
        /// </summary>
        /// <returns>Returns the list of Int properties for the optimization variable data item</returns>
        public IReadOnlyCollection<string> GetIntProperties()
        {
            // SequenceId is the only int property; the null returns below mean no properties of
            // those kinds.
            return new List<string> { "SequenceId" };
        }

        /// <summary>
        /// Get the list of Bool properties for the optimization variable data item
        /// </summary>
        /// <returns>Returns the list of bool properties for the optimization variable data item</returns>
        public IReadOnlyCollection<string> GetBoolProperties()
        {
            // Return a list of bool properties for this object
            return new List<string> { "IsActive" };
        }

        /// <summary>
        /// Get the list of array object properties for the optimization variable data item
        /// </summary>
        /// <returns>Returns the list of array object properties for the optimization variable data item</returns>
        public IReadOnlyCollection<string> GetArrayObjectProperties()
        {
            // for Validation return null.
            return null;
        }

        /// <summary>
        /// Get the list of object properties for the optimization variable data item
        /// </summary>
        /// <returns>Returns the list of object properties for the optimization variable data item</returns>
        public IReadOnlyCollection<string> GetObjectProperties()
        {
            // for Validation return null.
            return null;
        }

        /// <summary>
        /// Get the list of double properties for the optimization variable data item
        /// </summary>
        /// <returns>Returns the list of double properties for the optimization variable data item</returns>
        public IReadOnlyCollection<string> GetDoubleProperties()
        {
            // for Validation return null.
            return null;
        }

        /// <summary>
        /// Get the list of long properties for the optimization variable data item
        /// </summary>
        /// <returns>Returns the list of long properties for the optimization variable data item</returns>
        public IReadOnlyCollection<string> GetLongProperties()
        {
            // for Validation return null.
            return null;
        }

        /// <summary>
        /// Get the list of Dictionary properties for the optimization variable data item
        /// </summary>
        /// <returns>Returns the list of Dictionary properties for the optimization variable data item</returns>
        public IReadOnlyCollection<string> GetDictionaryProperties()
        {
            // for Validation return null.
            return null;
        }

        /// <summary>
        /// Gets the item type that this definition provides.
        /// </summary>
        /// <value>
        /// The item type that this definition provides.  See <see cref="ItemTypes"/>.
        /// </value>
        public ItemTypes RelatedType
        {
            get { return ItemTypes.OptimizationVariableData; }
        }

        /// <summary>
        /// Gets the converted value to be serialized to the client.
        /// </summary>
        /// <returns>Attribute data for a given optimization variable data item.</returns>
        public object GetJson(ISimObject simObject)
        {
            // Any other object serializes as an empty JSON object instead of failing, so a
            // mismatched item still yields valid output.
            var optimizerVariableData = simObject as IOptimizationVariableData;
            if (optimizerVariableData == null)
            {
                return new { };
            }

            // This is a domain client type and the variable type is required in JSON, so make the type explicit.
            string variableType;
            // The reference is resolved from the cached reference name, so it reflects that cache,
            // not a fresh lookup.
            var referenceObject = GetReferenceObject(optimizerVariableData, out variableType);

            // Construct the optimization variable data object 
            return new
            {
                Type = optimizerVariableData.ItemTypeString,
                optimizerVariableData.Name,
                ObjectKey = optimizerVariableData.ObjectId,
                Handle = optimizerVariableData.HandleKey().Handle,
                optimizerVariableData.SequenceId,
                VariablePrimaryKey = optimizerVariableData.CachedReferenceName,
                optimizerVariableData.IsActive,
                optimizerVariableData.LowerBound,
                optimizerVariableData.UpperBound,
                ReferenceObject = referenceObject,
                ReferenceObjectType = variableType
            };
        }

        /// <summary>
        /// Gets the <see cref="GraphicalObjectDefinition"/> for this entity.
        /// </summary>
        /// <value>
        /// <para>The <see cref="GraphicalObjectDefinition"/> for this entity.</para>
        /// <para><see cref="GraphicalObjectDefinition.None"/> if the entity doesn't have <see cref="GraphicalObjectDefinition"/>.</para>
        /// </value>
        public GraphicalObjectDefinition GraphicalObjectDefinition
        {
            // Variables have no drawing on the canvas.
            get { return GraphicalObjectDefinition.None; }
        }

        /// <summary>
        /// Gets the reference object and the variable type.
        /// </summary>
        /// <param name="optimizerVariableData">The optimization variable object.</param>
        /// <param name="variableType">Value of the variable type.</param>
        /// <returns>The converted json reference object.</returns>
        private static object GetReferenceObject(IOptimizationVariableData optimizerVariableData, out string variableType)
        {
            // Also reports the type of the referenced object through variableType, which the
            // client needs to read the reference.
            return ReferenceObject.GetReferenceObject(optimizerVariableData, optimizerVariableData.CachedReferenceName, out variableType);
        }
    }
}
