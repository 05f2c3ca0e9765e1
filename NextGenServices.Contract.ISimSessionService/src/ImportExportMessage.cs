using System.IO;
using System.ServiceModel;

namespace NextGenServices.Contract.ISimSessionService.Messages
{
    /// <summary>
    ///     Defines the message contract for the Import/Export library/simulation
    ///     WCF methods.
    /// </summary>
    [MessageContract(WrapperName = "ImportExportMessage",
      WrapperNamespace = "http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.0.0/ImportExportMessage")]
    public class ImportExportMessage
    {
        /// <summary>
        ///     File details are the header of this message and defines the
        ///     contents of the file information.  MustUnderstand indicates
        ///     the client must read the file details which indicate how the
        ///     data stream needs to be handled.
        /// </summary>
        [MessageHeader(MustUnderstand = true)]
        public string FileDetails { get; set; }

        /// <summary>
        ///     Data stream is used when exporting the library to send the client
        ///     the library export information, or when importing the library
        ///     and sending this method call the file information.
        /// </summary>
        [MessageBodyMember(Order = 1)]
        public Stream DataStream { get; set; }
    }
}
