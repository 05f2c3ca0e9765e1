/*
 * Declares a disposable store for timer-tick exceptions and titled error messages, with try-get
 * retrieval, events raised on the UI side, and calls that move pending exceptions and messages
 * onto the UI thread.
 */
using System;

namespace SimCentral.Client.DataServices.DataAccess
{
    public interface ICommunicationExceptionCollection : IDisposable
    {
        void Add(TimerTickException exception);
        bool TryGetException(out TimerTickException exception);

        void MoveExceptionsToUiThread();

        void PropagateErrorMessageToBalloon(string message);

        void AddErrorMessage(string title, string message);

        bool TryGetErrorMessage(out Tuple<string, string> message);

        event Action<TimerTickException> ExceptionAddedToUi;

        event ErrorMessageReceivedEventHandler ErrorMessageReceived;

        void MoveAllErrorMessagesToUiThread();
    }

}
