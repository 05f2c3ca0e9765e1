/*
 * Adds commands and feedback to the license form. ConfigureCommand runs the base Configure and
 * reports success or failure through ConfigureMessage. CancelCommand calls CloseAction, which must
 * be set before Cancel runs.
 */
using Ixvoto.Utilities.Logging;
using Ixvoto.Utilities.Resources;
using Syncfusion.Windows.Shared;
using System;
using System.ComponentModel.Composition;

namespace SimCentral.Client.Shared.License
{
	/// <summary>
	/// Business (logic) portion of the license configuration form
	/// </summary>
	[Export]
	public class LicenseConfigurationViewModel : LicenseConfigurationBaseViewModel
	{
		private string configureMessage = string.Empty;
		public string ConfigureMessage
		{
			get
			{
				return configureMessage;
			}
			set
			{
				// Setting an equal value raises no change notice.
				if (configureMessage == value)
				{
					return;
				}

				configureMessage = value;
				OnPropertyChanged("ConfigureMessage");
			}
		}

		[ImportingConstructor]
		public LicenseConfigurationViewModel(ILicenseModel model)
			:
			base(model)
		{
			// Both commands can always execute.
			ConfigureCommand = new DelegateCommand(ConfigureLicense, o => true);
			CancelCommand = new DelegateCommand(Cancel, o => true);
		}

		private void ConfigureLicense(object parameter)
		{
			try
			{
				// An exception from Configure, including a rethrown SecurityException, is logged
				// and becomes a failure message; UnauthorizedAccessException gets its own message.
				Configure();
				ConfigureMessage = StringResources.LicenseConfiguredMessage;
			}
			catch (UnauthorizedAccessException ex)
			{
				LogUtilities.LogError(ex, @"License Configuration failed, not authorized to update license data.");
				ConfigureMessage = StringResources.LicenseConfigurationUnauthorizedAccess;
			}
			catch (Exception ex)
			{
				LogUtilities.LogError(ex, @"General error while attempting to configure license.");
				ConfigureMessage = StringResources.LicenseConfigureFailureMessage;
			}
		}

		private void Cancel(object parameter)
		{			CloseAction();
		}

		#region Supported Actions
		public Action CloseAction { get; set; }
		#endregion Supported Actions
	}
}
