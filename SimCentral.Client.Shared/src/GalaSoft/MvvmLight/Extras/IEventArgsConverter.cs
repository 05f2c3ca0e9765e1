/*
 * Converts an event-args value, with an optional parameter, into another object.
 */
namespace GalaSoft.MvvmLight.Extras
{
    public interface IEventArgsConverter
    {
        object Convert(object value, object parameter);
    }
}
