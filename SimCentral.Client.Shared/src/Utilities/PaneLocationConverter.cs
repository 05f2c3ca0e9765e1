/*
 * Converts PaneLocation values to and from their enum member names so they can be stored as text.
 * Only the four docked locations round-trip by name. Any other string, including null, reads back
 * as Floating, and any other enum value is written as "Floating".
 */
using System.Diagnostics.CodeAnalysis;

using Infragistics.Windows.DockManager;

namespace SimCentral.Client.Shared.Utilities;

public static class PaneLocationConverter
{
    public static PaneLocation GetPaneLocation(string location)
    {
        // Matching is exact and case-sensitive; for example "dockedleft" yields Floating.
        return location switch
        {
            nameof(PaneLocation.DockedLeft) => PaneLocation.DockedLeft,
            nameof(PaneLocation.DockedRight) => PaneLocation.DockedRight,
            nameof(PaneLocation.DockedTop) => PaneLocation.DockedTop,
            nameof(PaneLocation.DockedBottom) => PaneLocation.DockedBottom,
            _ => PaneLocation.Floating,
        };
    }

    public static string GetLocation(PaneLocation value)
    {
        var location = string.Empty;
        switch(value)
        {
            case PaneLocation.DockedLeft: location = nameof(PaneLocation.DockedLeft); break;
            case PaneLocation.DockedRight: location = nameof(PaneLocation.DockedRight); break;
            case PaneLocation.DockedTop: location = nameof(PaneLocation.DockedTop); break;
            case PaneLocation.DockedBottom: location = nameof(PaneLocation.DockedBottom); break;
            default: location = nameof(PaneLocation.Floating); break;
        }
        return location;
    }
}
