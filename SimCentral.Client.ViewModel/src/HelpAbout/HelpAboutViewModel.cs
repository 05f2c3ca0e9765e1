using System;
using System.ComponentModel.Composition;
using System.Globalization;
using Ixvoto.Utilities;
using Ixvoto.Utilities.ViewModel;
using SimCentral.Client.Shared.License;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.Shared.Helpers;

namespace SimCentral.Client.ViewModel.HelpAbout
{
    /// <summary>
    /// An export class that provides view model for the License Information Window
    /// </summary>
    [Export]
    public class HelpAboutViewModel : IxvotoViewModelBase
    {
        #region Private methods and fields

        /// <summary>
        /// The view model for license configuration
        /// </summary>
        private readonly LicenseConfigurationBaseViewModel licenseConfigViewModel = null;

        #endregion

        #region Ctors

        /// <summary>
        /// Initializes a new instance of the HelpAboutViewModel class
        /// </summary>
        [ImportingConstructor]
        public HelpAboutViewModel(LicenseConfigurationViewModel licenseConfigViewModel)
        {
            this.licenseConfigViewModel = licenseConfigViewModel;
        }
        #endregion

        #region properties

        /// <summary>
        /// Gets version of the SimCentral Thermo
        /// </summary>
        public string ThermoVersion
        {
            get
            {
                return ServerFactory.ClientDataAccess.ThermoVersion;
            }
        }

        /// <summary>
        /// Gets the label containing the type of license used. This will change the text as to reflect the type of license used
        /// </summary>
        public string LicenseExpiresInLabel
        { 
            get
            {
                // Falls back to the plain label when the licence type name is null or empty, so
                // the label never starts with a space.
                if (!string.IsNullOrEmpty(licenseConfigViewModel.LicenseTypeDisplayName))
                {
                    return licenseConfigViewModel.LicenseTypeDisplayName + " License Expires in: ";
                }
                return "License Expires in: ";
            }
        }

        /// <summary>
        /// Gets the time when the license will expire in days
        /// </summary>
        public string LicenseExpiresIn
        {
            get
            {
                // The server reports days as text. An empty value or one that is not an integer
                // shows nothing rather than an error.
                string timeInDays = ServerFactory.ClientDataAccess.LicenseExpiresIn;
                if (string.IsNullOrEmpty(timeInDays))
                {
                    return string.Empty;
                }
                if (int.TryParse(timeInDays, out int value))
                {
                    // Formats through the StringResources template using the current UI culture,
                    // for example 30 becomes the localized "30 days" text.
                    return string.Format(CultureInfo.CurrentCulture, StringResources.LicenseExpiresInDaysText, value);
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Gets version of SimCentral
        /// </summary>
        public string SimCentralVersion
        {
            get
            {
                string simCentralVersion = VersionUtilities.ProductVersion;

                // Appends the channel in parentheses only when one is set. For example, "1.0"
                // becomes "1.0 (beta)".
                if (VersionUtilities.GetChannelLabel() is var channel 
                    && !string.IsNullOrEmpty(channel))
                {
                    simCentralVersion += $" ({channel})";
                }

                if (VersionUtilities.GetCommitID() is var commitId &&
                    !string.IsNullOrEmpty(commitId))
                {
                    // The commit ID is shortened to at most 10 characters. Math.Min stops
                    // Substring from throwing when the ID is shorter.
                    simCentralVersion += $" [{commitId.Substring(0, Math.Min(10, commitId.Length))}]";
                }

                return simCentralVersion;
            }
        }

        /// <summary>
        /// Gets the copyright for the SimCentral Thermo
        /// </summary>
        public string Copyright
        {
            get
            {
                // This throws a NullReferenceException if the executing assembly has no
                // AssemblyCopyrightAttribute.
                return ((System.Reflection.AssemblyCopyrightAttribute)System.Attribute.GetCustomAttribute(
                    System.Reflection.Assembly.GetExecutingAssembly(),
                    typeof(System.Reflection.AssemblyCopyrightAttribute),
                    false)).Copyright;
            }
        }

        #endregion
    }
}
