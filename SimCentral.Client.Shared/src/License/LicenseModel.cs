using System;
using System.ComponentModel.Composition;
using System.IO;

namespace SimCentral.Client.Shared.License
{
	/// <summary>
	/// Defines all of the required behaviors for a license model
	/// </summary>
	public interface ILicenseModel
	{
		/// <summary>
		/// Gets or sets the license server endpoint
		/// </summary>
		string LicenseServer { get; set; }

		/// <summary>
		/// Gets or sets the license security type
		/// </summary>
		string LicenseType { get; set; }

		string GetLicenseServerValue(string licenseType);
		bool IsMelnovoALSSetup();

		/// <summary>
		/// Whether the licence is configured on this machine: the INI file, its server, and for ALS
		/// the server list.
		/// </summary>
		bool IsConfigured();
	}

	/// <summary>
	/// A license model built around an INI file
	/// </summary>
	[Export(typeof(ILicenseModel))]
	[PartCreationPolicy(CreationPolicy.Shared)]
	public class LicenseModel : ILicenseModel
	{
		/// <summary>
		/// Environment variable that holds the server for every type except ALS.
		/// </summary>
		public const string IpassiLicenseFile = "IPASSI_LICENSE_FILE";

		private readonly IniFile iniFile;
		private const string IniSection = "wss_Security";
		private const string IniKey = "Type";

		private static string DefaultInitPath()
		{
			return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments), "ZaldeLin", "LicenseInfo.ini");
		}

		/// <summary>
		/// Gets or sets the license server endpoint
		/// </summary>
		public string LicenseServer
		{
			get
			{
				// The server is keyed by the current INI type, so changing LicenseType changes
				// which variable this reads.
				return GetLicenseServerValue(LicenseType);
			}
			set
			{
				SetLicenseServerValue(LicenseType, value);
			}
		}

		private static string GetLicenseServerEnvVariableName(string licenseType)
		{
			// Only the ALS tag (any case) uses MELNOVO_LICENSE_SERVER_LIST; LAAS shares that tag.
			// A null type throws here.
			return licenseType.Equals(LicenseConfigurationBaseViewModel.ALS, StringComparison.OrdinalIgnoreCase) ? "MELNOVO_LICENSE_SERVER_LIST" : IpassiLicenseFile;
		}

		private static void SetLicenseServerValue(string licenseType, string value)
		{
			string envVariableName = GetLicenseServerEnvVariableName(licenseType);
			// The user-level value is written first so it still takes effect when the
			// machine-level write is refused.
			Environment.SetEnvironmentVariable(envVariableName, value, EnvironmentVariableTarget.User);
			Environment.SetEnvironmentVariable("MELNOVO_CONNECT_AUTHORITY_URL", "https://signin.vendor.example", EnvironmentVariableTarget.User);

			try
			{
				// Machine-level writes need elevated rights; a SecurityException is swallowed so
				// user scope alone is kept.
				Environment.SetEnvironmentVariable(envVariableName, value, EnvironmentVariableTarget.Machine);
				Environment.SetEnvironmentVariable("MELNOVO_CONNECT_AUTHORITY_URL", "https://signin.vendor.example", EnvironmentVariableTarget.Machine);
			}
			catch (System.Security.SecurityException)
			{}
		}

		public string GetLicenseServerValue(string licenseType)
		{
			string envVariableName = GetLicenseServerEnvVariableName(licenseType);
			// User scope wins; machine scope is read only when the user value is null or empty.
			string value = Environment.GetEnvironmentVariable(envVariableName, EnvironmentVariableTarget.User);

			if (string.IsNullOrEmpty(value))
			{
				value = Environment.GetEnvironmentVariable(envVariableName, EnvironmentVariableTarget.Machine);
			}

			return value;
		}

		public bool IsMelnovoALSSetup()
		{
			// Types other than ALS need no server list and count as set up.
			bool isMelnovoALSSetup = true;

			if (LicenseType.Equals(LicenseConfigurationBaseViewModel.ALS, StringComparison.OrdinalIgnoreCase))
			{
				string value = Environment.GetEnvironmentVariable("MELNOVO_LICENSE_SERVER_LIST", EnvironmentVariableTarget.User);

				if (string.IsNullOrEmpty(value))
				{
					value = Environment.GetEnvironmentVariable("MELNOVO_LICENSE_SERVER_LIST", EnvironmentVariableTarget.Machine);
				}

				isMelnovoALSSetup = !string.IsNullOrEmpty(value);
			}

			return isMelnovoALSSetup;
		}

		public bool IsConfigured()
		{
			return iniFile.FileExists()
				&& !string.IsNullOrEmpty(LicenseServer)
				&& IsMelnovoALSSetup();
		}

		/// <summary>
		/// gets or sets the license security type
		/// </summary>
		public string LicenseType
		{
			get
			{
				return iniFile.IniReadValue(IniSection, IniKey);
			}
			set
			{
				iniFile.IniWriteValue(IniSection, IniKey, value);
			}
		}

		/// <summary>
		/// Creates and instance of a license model
		/// </summary>
		[ImportingConstructor]
		public LicenseModel() : this(DefaultInitPath()) { }

		/// <summary>
		/// Creates an instance of a license model.
		/// </summary>
		/// <param name="iniPath">path to the license ini file</param>
		public LicenseModel(string iniPath)
		{
			var directory = Path.GetDirectoryName(iniPath);

			// Path.GetDirectoryName returns null for a root path, which has no folder to create.
			if (directory == null)
			{
				throw new InvalidOperationException();
			}

			// The folder is created before the INI file so later writes have somewhere to go.
			if (!Directory.Exists(directory))
			{
				Directory.CreateDirectory(directory);
			}

			iniFile = new IniFile(iniPath);
		}
	}
}
