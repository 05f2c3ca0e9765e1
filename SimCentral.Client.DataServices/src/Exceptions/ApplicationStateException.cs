/*
 * Error shown when the application reaches an invalid state. It is raised through the
 * TimerTickException base. Its user text puts the exception message into a resource template.
 */
using SimCentral.Client.DataServices.DataAccess;
using System;
using System.Globalization;

namespace SimCentral.Client.DataServices.Exceptions
{
    [Serializable]
    public class ApplicationStateException : TimerTickException
    {
        /// <summary>
        /// Static so a caller can show the same title without an instance; ErrorTitle returns this
        /// value.
        /// </summary>
        public static string Title
        {
            get
            {
                return DataServicesResources.ApplicationStateExceptionTitle;
            }
        }

        public ApplicationStateException(string msg) : base(msg)
        {
        }

        public override string ErrorTitle
        {
            get
            {
                return Title;
            }
        }

        public override string UserMessage
        {
            get
            {
                // The resource template gets Message as its first argument, formatted with the
                // current UI culture.
                return string.Format(CultureInfo.CurrentCulture, DataServicesResources.ApplicationStateExceptionMessage, this.Message);
            }
        }
    }
}
