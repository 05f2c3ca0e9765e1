using System;
using System.Globalization;
using System.Xml.Serialization;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Common.Collections;

namespace SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts
{
    /// <summary>
    /// The result of an ArchestrA call. A result is created successful and empty; adding an error
    /// message marks it failed; Concatenate gathers the messages of another result into this one.
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "http://asb.contracts.data/20111111")]
    public partial class ArchestrAResult
    {
        [XmlElement(Order = 0)]
        public bool Success { get; set; }

        [XmlElement(Order = 1)]
        public int ResultCode { get; set; }

        [XmlElement(Order = 2)]
        public uint SpecificErrorCode { get; set; }

        [XmlElement(Order = 3)]
        public uint Status { get; set; }

        [XmlElement(Order = 4)]
        public string Location { get; set; }

        [XmlElement("SuccessMessages", Order = 5)]
        public StringCollection SuccessMessages { get; set; }

        [XmlElement("InformationMessages", Order = 6)]
        public StringCollection InformationMessages { get; set; }

        [XmlElement("ErrorMessages", Order = 7)]
        public StringCollection ErrorMessages { get; set; }

        [XmlElement("Extensions", Order = 8)]
        public NamedValueCollection Extensions { get; set; }

        /// <summary>
        /// Creates a successful result with no messages.
        /// </summary>
        public static ArchestrAResult Create(string location = null)
        {
            return new ArchestrAResult { Success = true, Location = location };
        }

        /// <summary>
        /// Appends the messages of the result to this one; a failed result makes this one failed,
        /// and its result code is taken when this one has none yet.
        /// </summary>
        public void Concatenate(ArchestrAResult result)
        {
            if (result == null)
            {
                return;
            }

            this.Success &= result.Success;
            this.ErrorMessages = Append(this.ErrorMessages, result.ErrorMessages);
            this.InformationMessages = Append(this.InformationMessages, result.InformationMessages);
            this.SuccessMessages = Append(this.SuccessMessages, result.SuccessMessages);
            if (this.ResultCode == 0)
            {
                this.ResultCode = result.ResultCode;
            }
        }

        public void AddErrorMessage(string message, params object[] arguments)
        {
            this.Success = false;
            this.ErrorMessages = Append(this.ErrorMessages, Format(message, arguments));
        }

        /// <summary>
        /// Adds the message of the exception and of each inner exception as error messages.
        /// </summary>
        public void AddException(Exception exception)
        {
            for (; exception != null; exception = exception.InnerException)
            {
                this.AddErrorMessage(exception.Message);
            }
        }

        internal static string[] Format(string message, object[] arguments)
        {
            if (string.IsNullOrEmpty(message))
            {
                return null;
            }

            return new[] { arguments != null && arguments.Length > 0 ? string.Format(CultureInfo.CurrentCulture, message, arguments) : message };
        }

        internal static StringCollection Append(StringCollection target, System.Collections.Generic.IEnumerable<string> messages)
        {
            if (messages == null)
            {
                return target;
            }

            target = target ?? new StringCollection();
            foreach (string message in messages)
            {
                target.Add(message);
            }

            return target;
        }
    }
}
