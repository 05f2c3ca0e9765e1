using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Serialization;

namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V3.Contracts
{
    /// <summary>
    /// The result of an ArchestrA call. A result is created successful and empty; adding an error
    /// message marks it failed. It is a class, so a response built around a result sees every
    /// message added to that result afterwards.
    /// </summary>
    [Serializable]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [XmlType(Namespace = "urn:data.asb.iom:3")]
    public partial class ArchestrAResult
    {
        private bool successField;

        private ulong resultCodeField;

        private string locationField;

        private string[] successMessagesField;

        private string[] informationMessagesField;

        private string[] errorMessagesField;

        [XmlElement(Order = 0)]
        public bool Success
        {
            get { return this.successField; }
            set { this.successField = value; }
        }

        [XmlElement(Order = 1)]
        public ulong ResultCode
        {
            get { return this.resultCodeField; }
            set { this.resultCodeField = value; }
        }

        [XmlElement(Order = 2)]
        public string Location
        {
            get { return this.locationField; }
            set { this.locationField = value; }
        }

        [XmlElement("SuccessMessages", Order = 3)]
        public string[] SuccessMessages
        {
            get { return this.successMessagesField; }
            set { this.successMessagesField = value; }
        }

        [XmlElement("InformationMessages", Order = 4)]
        public string[] InformationMessages
        {
            get { return this.informationMessagesField; }
            set { this.informationMessagesField = value; }
        }

        [XmlElement("ErrorMessages", Order = 5)]
        public string[] ErrorMessages
        {
            get { return this.errorMessagesField; }
            set { this.errorMessagesField = value; }
        }

        /// <summary>
        /// Whether AddException records stack traces along with the exception messages.
        /// </summary>
        public static bool CollectStackTracesInResult { get; set; }

        /// <summary>
        /// Creates a successful result with no messages.
        /// </summary>
        /// <param name="location">The call location, or null.</param>
        public static ArchestrAResult Create(string location = null)
        {
            return new ArchestrAResult { Success = true, Location = location };
        }

        /// <summary>
        /// Appends the messages of the specified result to this one. A failed result makes this
        /// one failed, and its result code is taken only when this one has none yet.
        /// </summary>
        public void Concatenate(ArchestrAResult result)
        {
            if (result == null)
            {
                return;
            }

            if (!result.Success)
            {
                this.Success = false;
            }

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
            if (!string.IsNullOrEmpty(message))
            {
                this.ErrorMessages = Append(this.ErrorMessages, new[] { Format(message, arguments) });
            }
        }

        /// <summary>
        /// Adds the exception and its inner exceptions as error messages, with their stack traces
        /// when CollectStackTracesInResult is set.
        /// </summary>
        public void AddException(Exception exception)
        {
            for (; exception != null; exception = exception.InnerException)
            {
                if (CollectStackTracesInResult)
                {
                    this.AddErrorMessage("<Exception><Message>{0}</Message><Source>{1}</Source><StackTrace>{2}</StackTrace></Exception>", exception.Message, exception.Source, exception.StackTrace);
                }
                else
                {
                    this.AddErrorMessage(exception.Message);
                }
            }
        }

        private static string Format(string message, object[] arguments)
        {
            return arguments != null && arguments.Length > 0 ? string.Format(CultureInfo.CurrentCulture, message, arguments) : message;
        }

        private static string[] Append(string[] target, IEnumerable<string> messages)
        {
            if (messages == null)
            {
                return target;
            }

            return (target ?? new string[0]).Concat(messages).ToArray();
        }
    }
}
