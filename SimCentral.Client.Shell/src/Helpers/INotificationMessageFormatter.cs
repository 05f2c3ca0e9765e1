using Ixvoto.Utilities.Messaging;

namespace SimCentral.Client.Shell.Helpers
{
    /// <summary>
    /// Formats the notifications it accepts before <c>NotificationMessageHandler</c> shows them.
    /// </summary>
    public interface INotificationMessageFormatter
    {
        bool CanFormat(NotificationMessage notificationMessage);

        (string caption, string formattedMessage) FormatMessage(NotificationMessage notificationMessage);
    }
}
