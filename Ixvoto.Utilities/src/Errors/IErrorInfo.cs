/*
 * Splits error and warning details into two interfaces, each adding its typed kind.
 */
namespace Ixvoto.Utilities.Errors
{
    public interface IErrorInfo<T> : IErrorWarningInfo<T>
    {
        T ErrorType { get; set; }
    }

    public interface IWarningInfo<T> : IErrorWarningInfo<T>
    {
        T WarningType { get; set; }
    }
}
