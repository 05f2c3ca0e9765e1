/*
 * Reply base; Success is true exactly when ErrorMessage is null or empty.
 */
namespace Melnovo.Connect.Sdk.Authentication.Daemon.Messages
{
    public class BaseResponse
    {
        public bool Success => string.IsNullOrEmpty(ErrorMessage);

        public string? ErrorMessage { get; set; }
    }
}
