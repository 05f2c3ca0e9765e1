/*
 * Two-value export scope, Single or All.
 */
namespace SimCentral.Server.FrontEnd.Commands.Export
{
    public enum ExportType
    {
        Single,
        All
    }
}
