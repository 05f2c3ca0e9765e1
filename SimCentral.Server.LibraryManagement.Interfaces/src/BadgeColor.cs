/*
 * Colours a badge can take, numbered from zero in declaration order.
 */
namespace SimCentral.Server.LibraryManagement.Interfaces
{
    public enum BadgeColor
    {
        Blue,
        Green,
        Red,
        Transparent,
        Yellow
    }
}
