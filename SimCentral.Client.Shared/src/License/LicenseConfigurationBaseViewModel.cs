/*
 * Holds the license form state: a securityType choice, shown as four boolean properties of which
 * only one is true, plus the server text in ConfigLicense. Initialize loads the server from the
 * ILicenseModel and maps the stored type tag back to a choice. Choosing an option reloads
 * ConfigLicense for that option's tag and raises change notices. Configure writes the tag and the
 * server back to the model. Reading SecurityType also sets LicenseTypeDisplayName as a side
 * effect.
 */
using Ixvoto.Utilities.NotificationObjects;
using SimCentral.Client.Shared.Resources;
using System;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Windows.Input;

namespace SimCentral.Client.Shared.License
{
	/// <summary>
	/// Business (logic) portion of the license configuration form
	/// </summary>
	public class LicenseConfigurationBaseViewModel : NotificationObject
	{
		/// <summary>
		/// None yields an empty tag, an empty display name and an empty description.
		/// </summary>
		public enum SecurityTypes
		{
			Tkn11_16,
			Fnp11_16,
			ALS,
			LAAS,
			None,
		}

		/// <summary>
		/// Fnp11_16 stays selected when the stored tag matches none of the known tags.
		/// </summary>
		internal SecurityTypes securityType = SecurityTypes.Fnp11_16;

		public const string TknTag11_16 = "tkn1116";
		public const string FnpTag11_16 = "fnp1116";
		public const string ALS = "SecAls";
		public const string LAASServer = "https://license.vendor.example";
		public const string Appname = "ZaldeLin SimCentral Server";

		private readonly ILicenseModel licenseModel;

		public string SecurityType
		{
			get
			{
				string type = string.Empty;
				// The display name is recomputed on every read of SecurityType, so it is current
				// only after SecurityType has been read.
				LicenseTypeDisplayName = string.Empty;
				switch (securityType)
				{
					case SecurityTypes.Tkn11_16:
						LicenseTypeDisplayName = Resource.TKN11_16Text;
						type = TknTag11_16;
						break;
					case SecurityTypes.Fnp11_16:
						type = FnpTag11_16;
						LicenseTypeDisplayName = Resource.FNP11_16Text;
						break;
					case SecurityTypes.ALS:
						LicenseTypeDisplayName = Resource.ALSText;
						type = ALS;
						break;
					// LAAS stores the same tag as ALS; UpdateSecurityType tells the two apart only
					// by the form of the stored server value.
					case SecurityTypes.LAAS:
						type = ALS;
						LicenseTypeDisplayName = Resource.LaaSText;
						break;
				}

				return type;
			}
		}

		public string LicenseTypeDisplayName { get; private set; }

		public string SecurityTypeInfo
		{
			get
			{
				string info = string.Empty;
				switch (securityType)
				{
					case SecurityTypes.Tkn11_16:
						info = Resource.Tkn11_16_Description;
						break;
					case SecurityTypes.Fnp11_16:
						info = Resource.Fnp11_16_Description;
						break;
					case SecurityTypes.ALS:
						info = Resource.ALS_Description;
						break;
					case SecurityTypes.LAAS:
						info = Resource.LAAS_Description;
						break;
				}

				return info;
			}
		}

		public bool Tkn11_16TagChecked
		{
			get
			{
				bool isChecked = securityType == SecurityTypes.Tkn11_16;
				return isChecked;
			}

			set
			{
				// Setting false does nothing; a choice changes only when another option is set to
				// true. Only SecurityTypeInfo, IsLicenseEditable and, through
				// UpdateLicenseServerValue, ConfigLicense raise change notices.
				if (value == true)
				{
					securityType = SecurityTypes.Tkn11_16;
					UpdateLicenseServerValue();
					OnPropertyChanged("SecurityTypeInfo");
					OnPropertyChanged("IsLicenseEditable");
				}
			}
		}

		/// <summary>
		/// For LAAS, Configure writes the fixed LAASServer value and ignores ConfigLicense, so the
		/// field is not editable.
		/// </summary>
		public bool IsLicenseEditable
		{
			get
			{
				return securityType != SecurityTypes.LAAS;
			}
		}

		public bool Fnp11_16TagChecked
		{
			get
			{
				bool isChecked = securityType == SecurityTypes.Fnp11_16;
				return isChecked;
			}

			set
			{
				if (value == true)
				{
					securityType = SecurityTypes.Fnp11_16;
					UpdateLicenseServerValue();
					OnPropertyChanged("SecurityTypeInfo");
					OnPropertyChanged("IsLicenseEditable");
				}
			}
		}

		public bool ALSTagChecked
		{
			get
			{
				bool isChecked = securityType == SecurityTypes.ALS;
				return isChecked;
			}

			set
			{
				if (value == true)
				{
					securityType = SecurityTypes.ALS;
					UpdateLicenseServerValue();
					OnPropertyChanged("SecurityTypeInfo");
					OnPropertyChanged("IsLicenseEditable");
				}
			}
		}

		public bool LAASTagChecked
		{
			get
			{
				bool isChecked = securityType == SecurityTypes.LAAS;
				return isChecked;
			}

			set
			{
				if (value == true)
				{
					securityType = SecurityTypes.LAAS;
					UpdateLicenseServerValue();
					OnPropertyChanged("SecurityTypeInfo");
					OnPropertyChanged("IsLicenseEditable");
				}
			}
		}

		private string configLicense;
		public string ConfigLicense
		{
			get
			{
				return configLicense;
			}
			set
			{
				configLicense = value;
				OnPropertyChanged("ConfigLicense");
			}
		}

		/// <summary>
		/// Reads and writes go straight to the model, which keeps the value outside this view
		/// model.
		/// </summary>
		internal string LicenseServer
		{
			get { return licenseModel.LicenseServer; }
			set { licenseModel.LicenseServer = value; }
		}

		internal string LicenseType
		{
			get { return licenseModel.LicenseType; }
			set { licenseModel.LicenseType = value; }
		}

		public ICommand ConfigureCommand { get; set; }
		public ICommand CancelCommand { get; set; }

		public LicenseConfigurationBaseViewModel(ILicenseModel licenseModel)
		{
			this.licenseModel = licenseModel;
			this.Initialize();
		}

		public virtual void Configure()
		{
			try
			{
				// An empty tag, which only the None choice produces, falls back to the FNP tag.
				var type = string.IsNullOrEmpty(this.SecurityType) ? FnpTag11_16 : this.SecurityType;
				// The type is written before the server because the model chooses where to store
				// the server according to the current type.
				this.LicenseType = type;
				// The SecurityType getter returns the shared ALS tag for LAAS, so securityType
				// must be checked directly here.
				this.LicenseServer = securityType == SecurityTypes.LAAS ? LAASServer : this.ConfigLicense;
			}
			catch (System.Security.SecurityException ex)
			{
				Trace.WriteLine(ex);
				throw;
			}
		}

		public void Initialize()
		{
			// An unset server becomes "@" plus the machine name, for example "@HOST1".
			// UpdateSecurityType then reloads ConfigLicense when the stored tag is recognized.
			this.ConfigLicense = this.LicenseServer ?? "@" + Environment.MachineName;
			UpdateSecurityType(licenseModel.LicenseType);
		}

		private void UpdateLicenseServerValue()
		{
			// Loads the server stored for the newly chosen tag, falling back to "@" plus the
			// machine name.
			ConfigLicense = licenseModel.GetLicenseServerValue(SecurityType) ?? "@" + Environment.MachineName;
		}

		public void UpdateSecurityType(string iniValue)
		{
			string type = iniValue;

			if (string.Equals(type, TknTag11_16, StringComparison.OrdinalIgnoreCase))
			{
				this.Tkn11_16TagChecked = true;
			}
			else if (string.Equals(type, FnpTag11_16, StringComparison.OrdinalIgnoreCase))
			{
				this.Fnp11_16TagChecked = true;
			}
			else if (string.Equals(type, ALS, StringComparison.OrdinalIgnoreCase))
			{
				// Because ALS and LAAS share one tag, an absolute URI as the server selects LAAS,
				// while a value such as "@srv" selects ALS.
				if (Uri.IsWellFormedUriString(this.LicenseServer, System.UriKind.Absolute))
				{
					this.LAASTagChecked = true;
				}
				else
				{
					this.ALSTagChecked = true;
				}
			}
		}
	}
}
