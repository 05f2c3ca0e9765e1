/*
 * Classifies an entity as non-graphical, graphical object or graphical container.
 */
namespace SimCentral.Server.FrontEnd.Entities
{
    public enum GraphicalObjectDefinition
    {
        None,
        GraphicalObject,
        GraphicalContainer
    }
}
