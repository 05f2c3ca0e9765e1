/*
 * Exports under its own type a NonShared variant of the hierarchical comparer with graphical
 * comparison turned on, so canvas graphics are compared through the graphical comparer rather than
 * as dictionary text.
 */
using System.ComponentModel.Composition;
using SimCentral.Server.FrontEnd.Entities;

namespace SimCentral.Server.FrontEnd.IBrowseImplementation.ObjectFactories
{
    [Export(typeof(HierarchialAttributesComparerWithGraphicalAttributes))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class HierarchialAttributesComparerWithGraphicalAttributes : HierarchialAttributesComparer
    {
        [ImportingConstructor]
        public HierarchialAttributesComparerWithGraphicalAttributes(
            [ImportMany] IEntityDefinition[] registeredEntities)
            : base(registeredEntities, true)
        {
        }
    }
}
