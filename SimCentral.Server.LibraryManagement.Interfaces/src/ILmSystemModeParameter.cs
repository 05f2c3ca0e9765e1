/*
 * Contract for objects that create and expose a non-null current mode parameter.
 */
using JetBrains.Annotations;

namespace SimCentral.Server.LibraryManagement.Interfaces
{
    public interface ILmSystemModeParameter
    {
        void CreateModeParameter();

        [NotNull]
        IParameter CurrentModeParameter { get; }
    }
}
