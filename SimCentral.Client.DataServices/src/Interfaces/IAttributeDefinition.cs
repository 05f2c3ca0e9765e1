/*
 * A read-only description of one attribute: its name, tooltips, whether it can be edited, and a
 * fallback value.
 */
namespace SimCentral.Client.DataServices.Interfaces
{
    public interface IAttributeDefinition
    {

        string Attribute { get; }

        string AttributeTooltip { get; }

        string FallBackValue { get; }

        bool IsEditable { get; }

        string Name { get; }

        string Tooltip { get; }
    }
}
