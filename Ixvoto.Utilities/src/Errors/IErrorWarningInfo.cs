/*
 * Tooltip text and an optional hash, shared by error and warning details.
 */
namespace Ixvoto.Utilities.Errors
{
    public interface IErrorWarningInfo<T>
    {
        string Tooltip { get; set; }

        int? TooltipHashCode { get; set; }
    }
}
