/*
 * Shared base for thermo diagram unit-of-work providers. Subclasses supply the item type and build
 * add and change payloads. This class copies the supported canvas layout strings into change
 * payloads and applies double-valued graphical attributes to a diagram found by handle. Every
 * removal maps to the single generic delete payload.
 */
using SimCentral.Server.ApplicationServices.UoWProcessor;
using SimCentral.Server.ApplicationServices.UoWProcessor.Extensibility;
using static SimCentral.Server.Shared.SimObject;
using SimCentral.Server.SimulationBuilding.Interfaces;
using System.Linq;
using NextGenServices.Contract.ISimSessionService.Messages;


namespace SimCentral.Server.FrontEnd.Entities.ThermoDiagrams.UOW
{
    public abstract class ThermoDiagramUOWProvider : IUOWProvider, IUOWChangeGraphicalAttributes
    {
        public abstract string ItemType { get; }

        /// <summary>
        /// Only these four keys are copied into change payloads; any other string key on a dirty
        /// item is ignored here.
        /// </summary>
        private static readonly string[] SupportedStringAttributes =
        {
            "GD:ParentCanvas:Margin",
            "GD:ParentCanvas:Offset",
            "GD:ParentCanvas:VerticalAlignment",
            "GD:ParentCanvas:HorizontalAlignment"
        };

        /// <summary>
        /// Copies supported strings from the first dirty item into the payload, without their
        /// prefix. It returns false only when a "Rename" key is present, and true when Strings is
        /// null or empty.
        /// </summary>
        protected static bool ProcessStringsFromDirtyItems(UnitOfWorkMsg work, IChangeThermoDiagramData parsed)
        {            
            if (work.DirtyItems[0].Strings != null)
            {
                var strings = work.DirtyItems[0].Strings;
                if (strings.Count > 0)
                {
                    foreach (var keyValuePair in strings)
                    {
                        var name = keyValuePair.Key;
                        if ( SupportedStringAttributes.Contains(name))
                        {                            
                            // For example, "GD:ParentCanvas:Margin" = "4,4,0,0" is stored as
                            // "Margin" = "4,4,0,0".
                            name = name.Replace("GD:ParentCanvas:", "");                            
                            var value = keyValuePair.Value;
                            // Add throws if the payload already holds that name, so each payload
                            // can go through this method only once.
                            parsed.GraphicalStringProperties.Add(name, value);
                        }
                    }
                    // The rename check comes after copying, so supported strings are still added
                    // to a payload that the callers then drop.
                    if (strings.ContainsKey("Rename"))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        public abstract IBaseSimulationData ParseNewItem(UnitOfWorkMsg work);

        public abstract IBaseSimulationData ParseDirtyItem(UnitOfWorkMsg work);

        public void ChangeGraphicalAttributes(IFlowsheet flowsheet, ChangeGraphicalAttributeData changeGraphicalAttributeData)
        {
            
            // A handle that is not in the flowsheet's primary key dictionary is skipped without an
            // error.
            if (flowsheet.PrimaryKeyDictionary.ContainsHandle(changeGraphicalAttributeData.Handle))
            {
                // The cast assumes the handle belongs to a thermo diagram; any other child type
                // throws InvalidCastException.
                var item = (IInternalThermoDiagrams)flowsheet.GetChildByHandle(changeGraphicalAttributeData.Handle);
                var doubleParams = item.GetGraphicalDoubles();
                // Doubles are written only when they differ from the item's current graphical
                // doubles.
                if (UpdateUoWProcessor.IsChangedDoubles(changeGraphicalAttributeData.DoubleProperties, doubleParams))
                {
                    item.SetGraphicalDoubles(changeGraphicalAttributeData.DoubleProperties);
                }
            }
        }

        public IBaseSimulationData ParseRemovedItem(UnitOfWorkMsg work)
        {
            // Every removal, for any thermo diagram type, maps to the same shared
            // GenericDeletePayload instance.
            return GenericDeletePayload.Instance;
        }
    }
}
