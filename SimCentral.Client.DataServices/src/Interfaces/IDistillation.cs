/*
 * Read-only contract for distillation points: an optional percent distilled, plus error and
 * warning flags with their messages.
 */
using SimCentral.Client.DataServices.Helpers;

namespace SimCentral.Client.DataServices.Interfaces
{
    public interface IDistillation : ISimObject
    {
        double? PercentDistilled { get; }
        bool IsError { get; }
        string Error { get; }
        bool IsWarning { get; }
        string Warning { get; }
    }
}
