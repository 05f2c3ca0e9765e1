/*
 * Reply that carries the user's identity as bytes so it can be serialized. The ClaimsPrincipal
 * constructor writes the principal into BinaryData with ClaimsPrincipal.WriteTo. The
 * ClaimsPrincipal getter builds a new principal from those bytes on every read. That property is
 * marked JsonIgnore, so only BinaryData crosses the JSON boundary.
 */
using System;
using System.IO;
using System.Security.Claims;

using Newtonsoft.Json;

namespace Melnovo.Connect.Sdk.Authentication.Daemon.Messages
{
    public class UserResponse : BaseResponse
    {
        public UserResponse()
        {
        }

        public UserResponse(ClaimsPrincipal claimsPrincipal)
        {
            if (claimsPrincipal == null)
            {
                throw new ArgumentNullException(nameof(claimsPrincipal));
            }

            using (var memoryStream = new MemoryStream())
            {
                using (var binaryWriter = new BinaryWriter(memoryStream))
                {
                    claimsPrincipal.WriteTo(binaryWriter);
                }

                // ToArray runs after the writer has been disposed, so its buffered bytes are
                // already flushed into the stream.
                BinaryData = memoryStream.ToArray();
            }
        }

        public byte[]? BinaryData { get; set; }

        [JsonIgnore]
        public ClaimsPrincipal ClaimsPrincipal
        {
            get
            {
                // A null BinaryData makes the MemoryStream constructor throw
                // ArgumentNullException.
                using (var memoryStream = new MemoryStream(BinaryData!))
                {
                    using (var binaryReader = new BinaryReader(memoryStream))
                    {
                        return new ClaimsPrincipal(binaryReader);
                    }
                }
            }
        }
    }
}
