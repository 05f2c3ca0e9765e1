using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Xml.Serialization;
using SimCentral.Client.IConfig.NuGet.ASB.SOAP.Common;
using SimCentral.Client.IConfig.NuGet.ASB.SOAP.Common.Constants;
using SimCentral.Client.IConfig.NuGet.ASB.SOAP.Common.Utilities;

namespace SimCentral.Client.IConfig.NuGet.ASB.Base.V1.Data
{
    /// <summary>
    /// Represents the result of an ArchestrA call.
    /// </summary>
    [XmlType(Namespace = "http://asb.contracts.data/20111111")]
    [Serializable]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.233")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public struct ArchestrAResult
    {
        private bool successField;

        private int resultCodeField;

        private uint specificErrorCodeField;

        private uint statusCodeField;

        private string locationField;

        private string[] successMessagesField;

        private string[] informationMessagesField;

        private string[] errorMessagesField;

        private NamedValue[] extensionsField;

        /// <summary>
        /// Indicates if the result indicates success.
        /// </summary>
        public bool Success
        {
            get
            {
                return this.successField;
            }
            set
            {
                this.successField = value;
            }
        }

        /// <summary>
        /// Indicates the error of the result.
        /// </summary>
        public int ResultCode
        {
            get
            {
                return this.resultCodeField;
            }
            set
            {
                this.resultCodeField = value;
            }
        }
        
        /// <summary>
        /// Indicates the error of the result.
        /// </summary>
        public int ErrorCode
        {
            get
            {
                return this.resultCodeField;
            }
            set
            {
                this.resultCodeField = value;
            }
        }

        /// <summary>
        /// Indicates a specific detailed error of the result.
        /// </summary>
        public uint SpecificErrorCode
        {
            get
            {
                return this.specificErrorCodeField;
            }
            set
            {
                this.specificErrorCodeField = value;
            }
        }

        /// <summary>
        /// Indicates the status of the result.
        /// </summary>
        public uint Status
        {
            get
            {
                return this.statusCodeField;
            }
            set
            {
                this.statusCodeField = value;
            }
        }

        /// <summary>
        /// Indicates the location the result.
        /// </summary>
        public string Location
        {
            get
            {
                return this.locationField;
            }
            set
            {
                this.locationField = value;
            }
        }

        /// <summary>
        /// Contains success messages for the callee.
        /// </summary>
        [XmlElement("SuccessMessages")]
        public string[] SuccessMessages
        {
            get
            {
                return this.successMessagesField;
            }
            set
            {
                this.successMessagesField = value;
            }
        }

        /// <summary>
        /// Contains informational messages for the callee.
        /// </summary>
        [XmlElement("InformationMessages")]
        public string[] InformationMessages
        {
            get
            {
                return this.informationMessagesField;
            }
            set
            {
                this.informationMessagesField = value;
            }
        }

        /// <summary>
        /// Contains error messages for the callee.
        /// </summary>
        [XmlElement("ErrorMessages")]
        public string[] ErrorMessages
        {
            get
            {
                return this.errorMessagesField;
            }
            set
            {
                this.errorMessagesField = value;
            }
        }

        /// <summary>
        /// Contains a collection of named values that can be used as response extensions.
        /// </summary>
        [XmlElement("Extensions")]
        public NamedValue[] Extensions
        {
            get
            {
                return this.extensionsField;
            }
            set
            {
                this.extensionsField = value;
            }
        }
    }

    /// <summary>
    /// Provides extension methods for the <see cref="ArchestrAResult"/>.
    /// </summary>
    public static class ArchestrAResultExtensions
    {
        #region Public Extension Methods

        /// <summary>
        /// Concatenates the specified result to this result.
        /// </summary>
        /// <param name="target">
        /// The target <see cref="ArchestrAResult"/>.
        /// </param>
        /// <param name="result">
        /// An <see cref="ArchestrAResult"/>.
        /// </param>
        public static void Concatenate(this ref ArchestrAResult target, ArchestrAResult result)
        {
            if (!result.Success)
            {
                target.Success = false;
            }

            if (result.ErrorMessages != null)
            {
                var errors = new List<string>();
                if (target.ErrorMessages != null)
                {
                    errors = target.ErrorMessages.ToList();
                }

                errors.AddRange(result.ErrorMessages);
                target.ErrorMessages = errors.ToArray();
            }

            if (result.InformationMessages != null)
            {
                var informationMessages = new List<string>();
                if (target.InformationMessages != null)
                {
                    informationMessages = target.InformationMessages.ToList();
                }

                informationMessages.AddRange(result.InformationMessages);
                target.InformationMessages = informationMessages.ToArray();
            }

            if (result.SuccessMessages != null)
            {
                var successMessages = new List<string>();
                if (target.SuccessMessages != null)
                {
                    successMessages = target.SuccessMessages.ToList();
                }

                successMessages.AddRange(result.SuccessMessages);
                target.SuccessMessages = successMessages.ToArray();
            }

            // Don't overwrite resultCode if one has already been set.
            if (target.ResultCode == 0)
            {
                target.ResultCode = result.ResultCode;
            }
        }

        private static string FormatMessage(string message, params object[] arguments)
        {
            string formattedMessage = message;
            if (arguments != null && arguments.Length > 0)
            {
                formattedMessage =
                    string.Format(CultureInfo.CurrentCulture, message, arguments);
            }
            return formattedMessage;
        }

        /// <summary>
        /// Adds the specified success message to the result.
        /// </summary>
        /// <param name="target">
        /// The target result.
        /// </param>
        /// <param name="message">
        /// The success message.
        /// </param>
        /// <param name="arguments">
        /// Any format arguments.
        /// </param>
        public static void AddSuccessMessage(this ref ArchestrAResult target, string message, params object[] arguments)
        {
            AddSuccessMessage(ref target, FormatMessage(message, arguments));
        }

        /// <summary>
        /// Adds the specified success message to the result.
        /// </summary>
        /// <param name="target">
        /// The target result.
        /// </param>
        /// <param name="message">
        /// The success message.
        /// </param>
        public static void AddSuccessMessage(this ref ArchestrAResult target, string message)
        {
            if (!string.IsNullOrEmpty(message))
            {
                var messages = new List<string>();
                if (target.SuccessMessages != null)
                {
                    messages = target.SuccessMessages.ToList();
                }

                messages.Add(message);
                target.SuccessMessages = messages.ToArray();
            }
        }

        /// <summary>
        /// Adds the specified information message to the result.
        /// </summary>
        /// <param name="target">
        /// The target result.
        /// </param>
        /// <param name="message">
        /// The information message.
        /// </param>
        /// <param name="arguments">
        /// Any format arguments.
        /// </param>
        public static void AddInformationMessage(this ref ArchestrAResult target, string message, params object[] arguments)
        {
            AddInformationMessage(ref target, FormatMessage(message, arguments));
        }

        /// <summary>
        /// Adds the specified information message to the result.
        /// </summary>
        /// <param name="target">
        /// The target result.
        /// </param>
        /// <param name="message">
        /// The information message.
        /// </param>
        public static void AddInformationMessage(this ref ArchestrAResult target, string message)
        {
            if (!string.IsNullOrEmpty(message))
            {
                var messages = new List<string>();
                if (target.InformationMessages != null)
                {
                    messages = target.InformationMessages.ToList();
                }

                messages.Add(message);
                target.InformationMessages = messages.ToArray();
            }
        }

        /// <summary>
        /// Adds the specified error message to the result.
        /// </summary>
        /// <param name="target">
        /// The target result.
        /// </param>
        /// <param name="message">
        /// The error message.
        /// </param>
        /// <param name="arguments">
        /// Any format arguments.
        /// </param>
        public static void AddErrorMessage(this ref ArchestrAResult target, string message, params object[] arguments)
        {
            AddErrorMessage(ref target, FormatMessage(message, arguments));
        }

        /// <summary>
        /// Adds the specified error message to the result.
        /// </summary>
        /// <param name="target">
        /// The target result.
        /// </param>
        /// <param name="message">
        /// The error message.
        /// </param>
        public static void AddErrorMessage(this ref ArchestrAResult target, string message)
        {
            if (!string.IsNullOrEmpty(message))
            {
                var messages = new List<string>();
                if (target.ErrorMessages != null)
                {
                    messages = target.ErrorMessages.ToList();
                }

                messages.Add(message);
                target.ErrorMessages = messages.ToArray();
            }
        }

        /// <summary>
        /// Adds the specified error messages to the result.
        /// </summary>
        /// <param name="target">
        /// The target result.
        /// </param>
        /// <param name="messages">
        /// A collection of error messages.
        /// </param>
        public static void AddErrorMessage(this ref ArchestrAResult target, IEnumerable<string> messages)
        {
            if (messages != null)
            {
                var errors = new List<string>();
                if (target.ErrorMessages != null)
                {
                    errors = target.ErrorMessages.ToList();
                }

                errors.AddRange(messages);
                target.ErrorMessages = errors.ToArray();
            }
        }

        /// <summary>
        /// Adds the specified exception to the result.
        /// </summary>
        /// <param name="target">
        /// The target result.
        /// </param>
        /// <param name="exception">
        /// The exception.
        /// </param>
        /// <param name="message">
        /// The error message for the exception.
        /// </param>
        /// <param name="arguments">
        /// Any format arguments.
        /// </param>
        public static void AddException(
            this ref ArchestrAResult target,
            Exception exception,
            string message,
            params object[] arguments)
        {
            AddException(ref target, exception, FormatMessage(message, arguments));
        }

        /// <summary>
        /// Adds the specified exception to the result.
        /// </summary>
        /// <param name="target">
        /// The target result.
        /// </param>
        /// <param name="exception">
        /// The exception.
        /// </param>
        /// <param name="message">
        /// The error message for the exception.
        /// </param>
        public static void AddException(
            this ref ArchestrAResult target,
            Exception exception,
            string message)
        {
            AddErrorMessage(ref target, message);
            AddException(ref target, exception);
        }

        /// <summary>
        /// Adds the specified exception to the result.
        /// </summary>
        /// <param name="target">
        /// The target result.
        /// </param>
        /// <param name="exception">
        /// The exception.
        /// </param>
        public static void AddException(this ref ArchestrAResult target, Exception exception)
        {
            if (exception != null)
            {
                if (ApplicationSettings.CollectStackTracesInResult)
                {
                    AddErrorMessage(
                        ref target,
                        "<Exception><Message>{0}</Message><Source>{1}</Source><StackTrace>{2}</StackTrace></Exception>",
                        exception.Message,
                        exception.Source,
                        exception.StackTrace);
                }
                else
                {
                    AddErrorMessage(ref target, exception.Message);
                }

                AddException(ref target, exception.InnerException);
            }
        }
        #endregion
    }
}
