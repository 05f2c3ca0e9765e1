using System;
using System.ComponentModel.Composition;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Ixvoto.Utilities.Env;
using CalnoRa;

namespace SimCentral.Server.FrontEnd.Licensing
{
	// Note: this is an exported Shared instance.
	// This wraps the real implementation (counter-intuitively called: LicensingSubsystem).
	// While the actual component will get patched into the implementation, this will use
	// that implementation to provide detail licensing as needed.
    [Export(typeof(LicensingSubsystemFilterShared))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class LicensingSubsystemFilterShared : ILicensingSubsystem
    {
	    /// <summary>
	    /// Not assigned until SetImplementation; any call that reaches impl before that throws
	    /// NullReferenceException, including the Logger property.
	    /// </summary>
	    private ILicensingSubsystem impl;
	    private readonly LicenseSettingsShared licenseSettingsShared;
	    private readonly LicInfoShared licInfoShared;

        [ImportingConstructor]
        public LicensingSubsystemFilterShared(LicenseSettingsShared licenseSettingsShared, LicInfoShared licInfoShared)
        {
	        this.licenseSettingsShared = licenseSettingsShared;
	        this.licInfoShared = licInfoShared;
        }

		public void SetImplementation(ILicensingSubsystem impl)
		{
			this.impl = impl;
		}

		public string LicenseExpiryDate => this.impl.LicenseExpiryDate;

	    [SuppressMessage("Microsoft.Design", "CA1044:PropertiesShouldNotBeWriteOnly", Justification = "This is an action to log an error message, and there is no logic that is required in the getter.")]
	    public Action<string> Logger
	    {
		    get => this.impl.Logger;
		    set => this.impl.Logger = value;
	    }

	    public bool CheckinLicense(Lic.Id productId, LicStatusData data)
	    {
		    // The ignored-product check comes before the bypass check, so an ignored product stays
		    // Unlicensed even when licensing is bypassed.
		    if (this.HandleProductIdRedirect(productId, data, out var apiResult))
		    {
				return apiResult;
		    }

		    return this.impl.CheckinLicense(productId, data);
	    }

	    public bool CheckLicense(Lic.Id productId, LicStatusData data)
	    {
		    if (this.HandleProductIdRedirect(productId, data, out var apiResult))
		    {
				return apiResult;
		    }

		    return this.impl.CheckLicense(productId, data);
	    }

	    public bool CheckoutLicense(Lic.Id productId, LicStatusData data)
	    {
		    if (this.HandleProductIdRedirect(productId, data, out var apiResult))
		    {
				return apiResult;
		    }

		    return this.impl.CheckoutLicense(productId, data);
	    }

	    public (string securityType, string err) GetSecurityType()
	    {
		    if (this.licInfoShared.Bypass)
		    {
				// SecAls -> our best option is to try and mimick a licensed result (as much as possible)
				return ("SecAls", string.Empty);
		    }

		    return this.impl.GetSecurityType();
	    }

	    public bool InitializeLicensing(LicStatusData status, Func<IEnumerable<string>> getAlternateLoadLibraries)
	    {
		    // When bypassed, status is left untouched and true is returned.
		    return this.licInfoShared.Bypass || this.impl.InitializeLicensing(status, getAlternateLoadLibraries);
	    }

	    public bool IsLaaS()
	    {
		    // Bypass reports not LaaS without reading the INI file or environment.
		    return !this.licInfoShared.Bypass && this.impl.IsLaaS();
	    }

	    public void UninitializeLicensing()
	    {
		    if (this.licInfoShared.Bypass)
		    {
				return;
		    }

		    this.impl.UninitializeLicensing();
	    }

	    private bool HandleProductIdRedirect(Lic.Id productId, LicStatusData data, out bool apiResult)
	    {
		    apiResult = false;

			// Determines if we should skip license checking since the product ID is ignored
			if (this.licenseSettingsShared.IsLicenseCodeIgnored(productId))
		    {
				data.ServerLicenseStatus = LicensingSubsystem.ServerLicensed.Unlicensed;
				data.LicenseUserMessage = LicensingSubsystem.LicensingIgnored;
			    // Returns true so callers stop and report this failure without calling the real
			    // implementation.
			    apiResult = false;
			    return true;
		    }

		    // Determines if we wish to bypass license checking altogether
		    if (this.licInfoShared.Bypass)
		    {
				data.ServerLicenseStatus = LicensingSubsystem.ServerLicensed.Licensed;
				data.LicenseUserMessage = LicensingSubsystem.LicensingBypassed;
			    apiResult = true;
			    return true;
		    }

		    return false;
	    }
    }
}
