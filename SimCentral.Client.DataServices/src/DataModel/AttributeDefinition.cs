/*
 * Immutable record of a column's name, tooltip and editability, with an optional attribute, its
 * own tooltip and a fallback value.
 */
using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.DataServices.DataModel
{
    public class AttributeDefinition : IAttributeDefinition
    {
        /// <summary>
        /// attribute, fallBackValue and attributeTooltip may be left out and then stay null; the
        /// properties have getters only, so nothing changes after construction.
        /// </summary>
        public AttributeDefinition(string columnName, string tooltip, bool isEditable, string attribute = null, string fallBackValue = null, string attributeTooltip = null)
        {
            Name = columnName;
            IsEditable = isEditable;
            Attribute = attribute;
            AttributeTooltip = attributeTooltip;
            Tooltip = tooltip;
            FallBackValue = fallBackValue;
        }
        public string Name { get; }
        public bool IsEditable { get; }
        public string Tooltip { get; }
        public string Attribute { get; }
        public string FallBackValue { get; }
        public string AttributeTooltip { get; }
    }
}
