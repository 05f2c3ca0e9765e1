using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Serialization;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Common.Collections;

namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V1a.Contracts
{
    /// <summary>
    /// The result of an ArchestrA call. A result is created successful and empty; adding an error
    /// message marks it failed. It is a class, so a response built around a result sees every
    /// message added to that result afterwards.
    /// </summary>
    [Serializable]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [XmlType(Namespace = "http://asb.contracts.data/20111111")]
    public partial class ArchestrAResult
    {
        private bool successField;

        private int resultCodeField;

        private string locationField;

        private StringCollection successMessagesField;

        private StringCollection informationMessagesField;

        private StringCollection errorMessagesField;

        [XmlElement(Order = 0)]
        public bool Success
        {
            get { return this.successField; }
            set { this.successField = value; }
        }

        [XmlElement(Order = 1)]
        public int ResultCode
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
        public StringCollection SuccessMessages
        {
            get { return this.successMessagesField; }
            set { this.successMessagesField = value; }
        }

        [XmlElement("InformationMessages", Order = 4)]
        public StringCollection InformationMessages
        {
            get { return this.informationMessagesField; }
            set { this.informationMessagesField = value; }
        }

        [XmlElement("ErrorMessages", Order = 5)]
        public StringCollection ErrorMessages
        {
            get { return this.errorMessagesField; }
            set { this.errorMessagesField = value; }
        }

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

        private static string Format(string message, object[] arguments)
        {
            return arguments != null && arguments.Length > 0 ? string.Format(CultureInfo.CurrentCulture, message, arguments) : message;
        }

        private static StringCollection Append(StringCollection target, IEnumerable<string> messages)
        {
            if (messages == null)
            {
                return target;
            }

            var result = new StringCollection();
            foreach (string message in (target ?? Enumerable.Empty<string>()).Concat(messages))
            {
                result.Add(message);
            }

            return result;
        }
    }
}
