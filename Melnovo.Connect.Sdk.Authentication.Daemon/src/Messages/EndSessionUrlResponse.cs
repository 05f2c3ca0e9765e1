/*
 * Reply whose Url is returned by GetEndSessionUrlAsync, even when null.
 */
using System;

namespace Melnovo.Connect.Sdk.Authentication.Daemon.Messages
{
    public class EndSessionUrlResponse : BaseResponse
    {
        public Uri? Url { get; set; }
    }
}
