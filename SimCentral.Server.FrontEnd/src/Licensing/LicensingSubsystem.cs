using Ixvoto.Utilities;
using Ixvoto.Utilities.Env;
using Ixvoto.Utilities.Logging;
using CalnoRa;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using Microsoft.Win32.SafeHandles;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net.NetworkInformation;
using System.Text;

namespace SimCentral.Server.FrontEnd.Licensing
{
	/// <summary>
	/// Shared MEF part, so one instance holds the library handle, session id, cached INI path,
	/// security type and LaaS-only flag for every caller.
	/// </summary>
	[Export(typeof(ILicensingSubsystem))]
	[PartCreationPolicy(CreationPolicy.Shared)]
	public class LicensingSubsystem : ILicensingSubsystem
    {
        public const string LicensingSucceeded = "Licensing succeeded";
        public const string LicensingInitialized = "Licensing initialized";
        public const string LicensingAlreadyInitialized = "Licensing already initialized";
        public const string LicensingInitializationFailed = "Licensing initialization failed";
        public const string LicensingDllNotFound = "Licensing dll not found";
        public const string LicensingInformationNotFound = "Licensing information not found";
        public const string LicensingIgnored = "Licensing code ignored";
        public const string LicensingBypassed = "Licensing bypassed";
        public const string LicensingUnavailable = "License unavailable.\nPlease contact your Administrator.";
        public const string LicensingUnsupportedFeature = "License unavailable.\nPlease contact your Administrator. - License server system does not support this feature. (-18,147)";
        public const string LicenseExpired = "License unavailable.\nPlease contact your Administrator. - Feature has expired. (-10,147)";

        private const string LicensingSecurityHandshakeFailed = "Licensing security handshake failed";
        private const string LicensingFailed = "Licensing failed";

        //scintf.dll handle, from LoadLibrary
        private IntPtr secHandle;

        //The session ID we will use so it can be correlated in the log
        private Guid scLicSession;

        // Station license found in LicenseInfo.ini set by scLicenseInstallConfigurator
        internal string securityType;
        private string foundIniFile;

	    // Private member variables:
		private bool? checkLaasOnly = null;

		// Injected member variables:
	    private readonly IScIntfNativeMethods nativeMethods;
	    private readonly ISystemEnvironment sysEnv;
	    private readonly ISecurityUtilities secUtils;

	    [SuppressMessage("Microsoft.Design", "CA1044:PropertiesShouldNotBeWriteOnly", Justification = "This is an action to log an error message, and there is no logic that is required in the getter.")]
	    public Action<string> Logger { get; set; }

	    /// <summary>
	    /// Filled by ssi_Expsc on each expiry check and reused across calls, so concurrent
	    /// checkouts share this one buffer.
	    /// </summary>
	    internal StringBuilder rtnMsg = new StringBuilder(1024);

		[ImportingConstructor]
		public LicensingSubsystem(IScIntfNativeMethods nativeMethods, ISystemEnvironment sysEnv, ISecurityUtilities secUtils)
		{
			this.secHandle = IntPtr.Zero;
			this.scLicSession = Guid.Empty;
			this.securityType = string.Empty;

		    this.nativeMethods = nativeMethods;
		    this.sysEnv = sysEnv;
		    this.secUtils = secUtils;
		}

        /// <summary>
        /// This is the method that the application calls.  It does a few things:
        /// 1. Loads the dependent library scintf.dll
        /// 2. Acquires the entry points into the scintf.dll's functions
        /// 3. Generates random data using random number generator
        /// 4. Encrypts random data using encryption mechanism
        /// 5. Updates environment variables with site specific info
        /// </summary>
        public bool InitializeLicensing(LicStatusData status, Func<IEnumerable<string>> getAlternateLoadLibraries)
        {
            //Initialize only once
            if (this.secHandle != IntPtr.Zero)
            {
                status.LicenseUserMessage = LicensingAlreadyInitialized;
                return true;
            }

            // Locate the license type
            if (string.IsNullOrEmpty(this.securityType))
            {
                // GetSecurityType also resets securityType to empty before reading, so a failed
                // read leaves it empty and the next call retries.
                var securityTypeResult = GetSecurityType();
                if (!string.IsNullOrEmpty(securityTypeResult.err))
                {
                    return UnlicensedResult(status, securityTypeResult.err);
                }
            }

            // determine whether to use new or legacy encryption
            var newEncryption = DetermineEncryptionType(this.securityType);

		    // generate a random string for us to use in our licensing handshake
		    var randomString = this.secUtils.GenerateRandomText(0);

			// Verify license data validity
		    var iniFileResult = CheckIniFile();
            // CheckIniFile caches the found path, so this second lookup after GetSecurityType
            // returns the same file without touching the disk again.
            var iniFileName = iniFileResult.iniFileName;
		    if (!string.IsNullOrEmpty(iniFileResult.err))
		    {
				return UnlicensedResult(status, iniFileResult.err);
			}

		    // Encrypt the license server name
			var encryptedServerName = secUtils.EncryptText(randomString, iniFileName);

			// generate a random integer for us to use in our licensing handshake
            var randomInteger = sysEnv.NextRandomInteger();

		    // encrypt that integer to compare it to the licensing value
		    var locallyEncryptedInteger = this.secUtils.EncryptInteger(randomInteger);

            // One buffer carries both directions: the challenge going in and the library's reply
            // or error text coming back, which ValidSecurity then parses.
            var securityString = new StringBuilder(2048);
            SetSecurityStringForEncryption(newEncryption, securityString, randomInteger, randomString);

            // The default scintf.dll is tried first; the alternate paths are only walked when it
            // cannot be loaded.
            if (!LoadLicensingDll() && !TryAlternateLoadLibraries(getAlternateLoadLibraries))
            {
                return UnlicensedResult(status, LicensingDllNotFound);
            }

		    // check license
            string userMessage;
            // Must run after the library is loaded, since ssi_Intsc goes through the loaded
            // library; on failure InitDll has already unloaded it.
            if (!InitDll(securityString, iniFileName, out userMessage))
		    {
		        return UnlicensedResult(status, userMessage);
            }

            // compare license result
            if (!ValidSecurity(newEncryption, securityString, locallyEncryptedInteger, encryptedServerName, out userMessage))
            {
                return UnlicensedResult(status, userMessage);
            }

            // Runs only after the handshake passed, so the process variable is changed only for a
            // session that initialized.
            if (UpdateLicenseFileEnvironmentVariable(this.securityType))
            {
                this.WriteLine("License Security Type: {0}", this.securityType);
            }

            status.LicenseUserMessage = LicensingInitialized;
            return true;
        }

	    /// <summary>
	    /// Always returns false so callers can return its result directly as the failure value.
	    /// </summary>
	    private bool UnlicensedResult(LicStatusData status, string userMessage)
	    {
			status.ServerLicenseStatus = ServerLicensed.Unlicensed;
	        status.LicenseUserMessage = userMessage;

	        return false;
	    }

	    /// <summary>
        /// This method is a counter of InitializeLicensing.  The application does not call
        /// it explicitly.  It is called by this module when the module is
        /// unloaded.  It does a couple things:
        /// 1. Informs the licensing server that we're done with licensing
        /// 2. Unloads the licensing dll.
        /// </summary>
        public void UninitializeLicensing()
        {
            this.ExitAndFreeLibrary();
        }

        /// <summary>
        /// Code to request a license: (new versions of ipims/ipromat etc - what we should use)
        /// </summary>
        /// <param name="productId">SimSci.Server.LicensingConstants</param>
        public bool CheckoutLicense(Lic.Id productId, LicStatusData data)
        {
            // Cleared before the call so a failed checkout never reports the expiry of an earlier
            // seat.
            this.LicenseExpiryDate = string.Empty;

            var phrasebook = new StringBuilder(2048);
            var result = this.nativeMethods.ssi_Opnsc(phrasebook, (int)productId);

            // The native calls signal success with nonzero and failure with zero, leaving error
            // text in the buffer.
            if (result != 0)
            {
                data.ServerLicenseStatus = ServerLicensed.Licensed;
                data.LicenseUserMessage = LicensingSucceeded;

                // Purely informational, check the return value for software license information - only if seat was granted
                this.LicenseExpiryDate = this.CheckForSoftwareLicenseExpiryDate((int)productId);

                return true;
            }

            var err = phrasebook.ToString();
            data.ServerLicenseStatus = ServerLicensed.Unlicensed;
            // Example: an error text "X" gives "License unavailable.\nPlease contact your
            // Administrator. - X"; an empty buffer gives the base message alone.
            data.LicenseUserMessage = LicensingUnavailable + (string.IsNullOrEmpty(err) ? string.Empty : " - " + err);
            this.WriteLine("License Security Type: {0}", this.securityType);
            this.WriteLine("License response: {0}, {1}", LicensingFailed, phrasebook);

            return false;
        }

		public (string securityType, string err) GetSecurityType()
		{
			// Reset first so that every failure path below returns an empty security type.
			this.securityType = string.Empty;

			var fileInfo = this.CheckIniFile();
		    var iniFile = fileInfo.iniFileName;
		    if (!string.IsNullOrEmpty(fileInfo.err))
		    {
                return (this.securityType, fileInfo.err);
		    }

		    var securityTypeReturn = new StringBuilder(2048);
		    if (!this.ReadIni(securityTypeReturn, iniFile))
		    {
			    return (this.securityType, "Could not read INI file");
		    }

		    // Upper-cased so the exact-match list in DetermineEncryptionType sees e.g. "sftw" as
		    // "SFTW".
		    this.securityType = securityTypeReturn.ToString().ToUpperInvariant();

            return (this.securityType, string.Empty);
		}

		// Checks for MELNOVO_LICENSE_SERVER_LIST environment variable
		// This will indicate if the currently used license system was/is the Local License server or LaaS
	    public bool IsLaaS()
	    {
		    // May read the INI file lazily; throws InvalidOperationException rather than returning
		    // false when the type cannot be found.
		    if (string.IsNullOrEmpty(this.securityType))
		    {
			    var securityTypeResult = GetSecurityType();
			    if (!string.IsNullOrEmpty(securityTypeResult.err))
			    {
				    throw new InvalidOperationException(securityTypeResult.err);
			    }
		    }

		    if (string.IsNullOrEmpty(this.securityType))
		    {
				throw new InvalidOperationException("Security type not initialized");
		    }

		    if (!string.Equals(this.securityType, "SecAls", StringComparison.OrdinalIgnoreCase))
		    {
			    return false;
		    }

			// Check specifically to see if the MELNOVO_LICENSE_SERVER_LIST is explicitly set
		    var licenseServerList = sysEnv.GetEnvironmentVariable("MELNOVO_LICENSE_SERVER_LIST");
		    if (string.IsNullOrEmpty(licenseServerList))
		    {
				return false;
		    }

		    // A host name without a scheme is not an absolute URI, so a bare server list counts as
		    // a local server, not LaaS.
		    return Uri.IsWellFormedUriString(licenseServerList, UriKind.Absolute);
	    }

		// Checks if the SC_CHECK_LAAS_ONLY environment variable is set to 0 (zero)
		// This indicates if the license check is only for LaaS and we should limit any license check to these cases.
	    private bool CheckLaasOnly()
	    {
		    // The variable is read once and cached for the life of this shared instance; later
		    // changes to it are ignored.
		    if (this.checkLaasOnly.HasValue)
		    {
				return this.checkLaasOnly.Value;
		    }

		    var checkLaasOnly = sysEnv.GetEnvironmentVariable("SC_CHECK_LAAS_ONLY");
		    if (!string.IsNullOrEmpty(checkLaasOnly))
		    {
                LogUtilities.LogInfo("Detected SC_CHECK_LAAS_ONLY value: '{0}'", checkLaasOnly);
            }

		    // Any value other than "0", including unset, means LaaS-only checking is on.
		    this.checkLaasOnly = !string.Equals(checkLaasOnly, "0", StringComparison.OrdinalIgnoreCase);

		    return this.checkLaasOnly.Value;
	    }

		// Checks if we are wanting to enforce licensing only on the LaaS system
	    private bool ShouldCheck()
	    {
		    if (!CheckLaasOnly())
		    {
				return true;
		    }

		    return IsLaaS();
	    }

		/// <summary>
		/// Code to verify license: (old: ipies version: not what we should use)
		/// </summary>
		/// <param name="productId">SimSci.Server.LicensingConstants</param>
		public bool CheckLicense(Lic.Id productId, LicStatusData data)
        {
			// Exit if we are only wanting to check LaaS licenses
		    if (!this.ShouldCheck())
		    {
				// When LaaS-only checking is on and the server is not LaaS, the check reports
				// success without asking the license library.
				data.ServerLicenseStatus = ServerLicensed.Licensed;
				data.LicenseUserMessage = LicensingSucceeded;
				return true;
			}

            var phrasebook = new StringBuilder(2048);
            var result = this.nativeMethods.ssi_Chksc(phrasebook, (int)productId);
            if (result != 0)
            {
                data.ServerLicenseStatus = ServerLicensed.Licensed;
                data.LicenseUserMessage = LicensingSucceeded;
                this.WriteLine("CheckLicense - Succeeded: {0}", result);
                return true;
            }

            var err = phrasebook.ToString();
            data.ServerLicenseStatus = ServerLicensed.Unlicensed;
            data.LicenseUserMessage = LicensingUnavailable + (string.IsNullOrEmpty(err) ? string.Empty : " - " + err);
            this.WriteLine("CheckLicense - License Security Type: {0}", this.securityType);
            this.WriteLine("CheckLicense - License response: {0}, {1}", LicensingFailed, phrasebook);

            return false;
        }

        /// <summary>
        /// Code to release a license:
        /// </summary>
        /// <param name="productId">SimSci.Server.LicensingConstants</param>
        public bool CheckinLicense(Lic.Id productId, LicStatusData data)
        {
            data.LicenseUserMessage = string.Empty;
            data.ServerLicenseStatus = ServerLicensed.Unlicensed;

            // Without a loaded library there is nothing to release, so this reports false with an
            // Unlicensed status.
            if (this.secHandle == IntPtr.Zero)
            {
                return false;
            }

			var result = CheckinLicenseSeat(productId);
            this.WriteLine("Releasing license");
            return result;
        }

        public string LicenseExpiryDate { get; private set; }

        internal string CheckForSoftwareLicenseExpiryDate(int licenseType)
        {
            long days = 0;
            var product = new StringBuilder(1024);
            var version = new StringBuilder(1024);
            var type = new StringBuilder(1024);
            var vendor = new StringBuilder(1024);

            // Purely informational, check the return value for software license information
            // Use checkd date provided by generic tk_Expsc method in scintf.dll
            var result = this.nativeMethods.ssi_Expsc(this.rtnMsg, licenseType, ref days, product, version, vendor, type);
            // The returned text is parsed as an invariant-culture date but shown in the current
            // culture's short form; an unparsable reply yields an empty string.
            if (result && DateTime.TryParse(this.rtnMsg.ToString(), CultureInfo.InvariantCulture, DateTimeStyles.None, out var expiryDate))
            {
                return expiryDate.ToShortDateString();
            }

            return string.Empty;
        }

	    private bool TryAlternateLoadLibraries(Func<IEnumerable<string>> getAlternateLoadLibraries)
	    {
		    if (getAlternateLoadLibraries == null)
		    {
			    return false;
		    }

		    foreach (var secLibPath in getAlternateLoadLibraries())
		    {
			    // Cleared each iteration so a failed load leaves no stale session id.
			    this.scLicSession = Guid.Empty;
			    this.secHandle = this.nativeMethods.LoadLibrary(secLibPath);
			    if (this.secHandle != IntPtr.Zero)
			    {
                    this.scLicSession = Guid.NewGuid();
                    LogUtilities.LogInfo("Using Dll: {0} - scLicSession: {1}", secLibPath, this.scLicSession);
                    return true;
				}
		    }

		    return false;
	    }

	    private (string iniFileName, string err) CheckIniFile()
	    {
		    // Only a found path is cached; a miss is looked up again on the next call.
		    if (this.foundIniFile != null)
		    {
			    return (this.foundIniFile, string.Empty);
            }

            // location of the license file, first we search in the execution directory
		    var iniFileName = Path.Combine(sysEnv.GetCurrentDirectory(), "LicenseInfo.ini");
		    if (!sysEnv.FileExists(iniFileName))
		    {
			    this.WriteLine("Ini file doesn't exist: {0}", iniFileName);

				// if it's not there, look in the ProgramData directory
			    iniFileName = Path.Combine(sysEnv.GetSpecialFolderPath(Environment.SpecialFolder.CommonDocuments), "SimSci", "LicenseInfo.ini");
			    this.WriteLine("Trying: {0}", iniFileName);
				if (!sysEnv.FileExists(iniFileName))
			    {
					this.WriteLine("Also doesn't exist: {0}", iniFileName);
					return (null, "Ini file doesn't exist");
				}
			}

		    this.WriteLine("Using ini file at: {0}", iniFileName);
		    this.foundIniFile = iniFileName;
		    return (iniFileName, string.Empty);
	    }

	    private bool ReadIni(StringBuilder securityTypeReturn, string iniFileName)
	    {
		    const string AppName = "Wss_Security";
		    const string KeyName = "Type";

		    // GetPrivateProfileString returns the number of characters copied, so a missing or
		    // empty Type key counts as a read failure.
		    return this.nativeMethods.GetPrivateProfileString(AppName, KeyName, string.Empty, securityTypeReturn, securityTypeReturn.Capacity, iniFileName) != 0;
	    }

	    private bool LoadLicensingDll()
	    {
		    // to LoadLibrary we need only the file name of the DLL!
			this.scLicSession = Guid.Empty;

			// An existing handle is kept, but a fresh session id is still issued below.
			if (this.secHandle == IntPtr.Zero)
		    {
				this.secHandle = this.nativeMethods.LoadLibrary("scintf.dll");
		    }

			// Only called the first time.
		    if (this.secHandle != IntPtr.Zero)
		    {
                this.scLicSession = Guid.NewGuid();
                LogUtilities.LogInfo("LoadLicensingDll - scLicSession: {0}", this.scLicSession);
                return true;
		    }

		    return false;
	    }

		// Returns true on success, and userMessage is null
	    private bool InitDll(StringBuilder securityString, string iniFileName, out string userMessage)
	    {
		    userMessage = null;

			//create connection to license server
		    if (this.nativeMethods.ssi_Intsc(securityString, iniFileName, 3000) == 0)
			{
				this.ExitAndFreeLibrary();
				userMessage = "Licensing initialization failed - License unavailable.\nPlease contact your Administrator.";
			    // On failure the library writes its error into the same buffer that held the
			    // challenge.
			    if (!string.IsNullOrWhiteSpace(securityString.ToString()))
			    {
				    userMessage += " - " + securityString;
			    }
			    return false;
			}

		    return true;
	    }

		private bool ValidSecurity(bool newEncryption, StringBuilder securityString, int locallyEncryptedInteger, string locallyEncryptedString, out string userMessage)
		{
		    userMessage = null;

			var encryptedServerName = string.Empty;
			var encryptedInteger = 0;

			//parse result differently depending on licensing type
			if (newEncryption)
			{
				//result is encrypted integer + ' ' + encrypted random string, parse
				var result = securityString.ToString();
				var stringSeparator = result.IndexOf(' ');
				// A reply with no space, or one starting with a space, leaves the defaults 0 and
				// empty, which fail the comparison unless the local values happen to match them.
				if (stringSeparator > 0)
				{
					// Convert.ToInt32 throws FormatException on a non-numeric prefix instead of
					// failing the handshake.
					encryptedInteger = Convert.ToInt32(result.Substring(0, stringSeparator), CultureInfo.InvariantCulture);
					encryptedServerName = result.Substring(stringSeparator + 1, result.Length - (stringSeparator + 1));
				}
			}
			else
			{
				//for the legacy licensing we expect a random string compared before encryption.
				//this legacy method exists to support the procwebapp server's old ASP.NET deployment
				encryptedInteger = locallyEncryptedInteger;
				// Legacy mode checks only the string; the integer is set equal to the local one so
				// that half of the comparison always matches.
				encryptedServerName = securityString.ToString();
			}

			if (locallyEncryptedInteger == encryptedInteger &&
                string.Equals(locallyEncryptedString, encryptedServerName, StringComparison.OrdinalIgnoreCase))
			{
				//The server name matches the license.
				return true;
			}

			//The license does not match, free the library
			this.ExitAndFreeLibrary();
		    userMessage = "Licensing security handshake failed - License unavailable.\nPlease contact your Administrator.";

		    return false;
	    }

        // Forces update of the license file environment variables AIM Issue #: 536865
		// Returns true if the environment variable changed
	    private bool UpdateLicenseFileEnvironmentVariable(string secType)
	    {
            var licenseFileEnv = "IPASSI_LICENSE_FILE";
	        if (secType.Equals("SecAls", StringComparison.OrdinalIgnoreCase))
	        {
	            licenseFileEnv = "MELNOVO_LICENSE_SERVER_LIST";
	        }

			// The user-level value takes precedence over the machine-level one; only the process
			// environment is ever written.
			var site_licenseFile = sysEnv.GetEnvironmentVariable(licenseFileEnv, EnvironmentVariableTarget.User);
		    if (string.IsNullOrEmpty(site_licenseFile))
		    {
				site_licenseFile = sysEnv.GetEnvironmentVariable(licenseFileEnv, EnvironmentVariableTarget.Machine);
		    }

		    if (string.IsNullOrEmpty(site_licenseFile))
		    {
				// Nothing site specific here... move on.
				return false;
		    }

            var process_licenseFile = sysEnv.GetEnvironmentVariable(licenseFileEnv, EnvironmentVariableTarget.Process);
			if (string.Equals(process_licenseFile, site_licenseFile, StringComparison.OrdinalIgnoreCase))
            {
                // Environments match OK.
                return false;
            }

		    WriteLine("License server changed from '{0}' to '{1}", process_licenseFile, site_licenseFile);
			sysEnv.SetEnvironmentVariable(licenseFileEnv, site_licenseFile, EnvironmentVariableTarget.Process);
		    return true;
	    }

		private static bool DetermineEncryptionType(string securityType)
	    {
			// determine whether to use new or legacy encryption
			if (securityType == "SFTW" || securityType == "TOKEN" || securityType == "FLXNET" || securityType == "TKNNET")
			{
				return false;
			}

			return true;
		}

		private static void SetSecurityStringForEncryption(bool newEncryption, StringBuilder securityString, int randomInteger, string randomString)
		{
			if (newEncryption)
			{
				// Example: 42 and "abc" give "42 abc", the form ValidSecurity splits at the first
				// space.
				securityString.Append(randomInteger);
				securityString.Append(' ');
				securityString.Append(randomString);
			}
			else
			{
				securityString.Append(randomString);
			}
        }

        private bool IsLaasServerReachable(string hostName)
        {
            try
            {
                if (!NetworkInterface.GetIsNetworkAvailable())
                    return false;

                using (var ping = new Ping())
                {
                    // Ping.Send with no timeout argument waits up to its default of five seconds,
                    // so LicenseExit can be delayed twice that.
                    var pingEvent = ping.Send(hostName);
                    if (pingEvent.Status != IPStatus.Success)
                        return false;
                }
            }
            catch (PingException)
            {
                return false;
            }
            catch (Exception ex)
            {
                LogUtilities.LogError(ex);
                return false;
            }

            return true;
        }

        private string GetLaasHostName()
        {
            string hostName = null;

            try
            {
                // IsLaaS can throw when the security type cannot be read; this is caught and
                // logged, so the result is null rather than an exception.
                if (IsLaaS())
                {
                    var laasServerUri = sysEnv.GetEnvironmentVariable("MELNOVO_LICENSE_SERVER_LIST");
                    if (!string.IsNullOrEmpty(laasServerUri))
                    {
                        var uri = new Uri(laasServerUri);

                        hostName = uri.Host;
                    }
                }
            }
            catch (Exception ex)
            {
                LogUtilities.LogError(ex);
            }

            return hostName;
        }

        private void LicenseExit()
        {
            // Reachability is logged before and after ssi_Extsc so the log shows whether the LaaS
            // host was reachable around the release.
            var laasHostName = GetLaasHostName();
            if (!string.IsNullOrEmpty(laasHostName))
            {
                var success = IsLaasServerReachable(laasHostName);

                LogUtilities.LogInfo($"LaaS - Before closing Licensing - Can connect to LaaS: {success} for host: {laasHostName}");
            }

            var rtnMsg = new StringBuilder(2048);
            if (nativeMethods.ssi_Extsc(rtnMsg) == 0)
            {
                LogUtilities.LogInfo("License Extsc call failed: {0}", rtnMsg);
            }
            else
            {
                WriteLine("License Extsc call succeeded");
            }

            if (!string.IsNullOrEmpty(laasHostName))
            {
                var success = IsLaasServerReachable(laasHostName);

                LogUtilities.LogInfo($"LaaS - After closing Licensing - Can connect to LaaS: {success} for host: {laasHostName}");
            }
        }

        private void ExitAndFreeLibrary()
        {
            // Call release method to release resources
            if (this.secHandle != IntPtr.Zero)
            {
                // Release must precede FreeLibrary; afterwards the handle and session are cleared
                // so repeated calls do nothing.
                this.LicenseExit();

                //free the security dll
                this.nativeMethods.FreeLibrary(this.secHandle);
                LogUtilities.LogInfo("License Library unloaded - scLicSession: {0}", this.scLicSession);
                this.secHandle = IntPtr.Zero;
                this.scLicSession = Guid.Empty;
            }
        }

		// Checks in the license agreement
	    private bool CheckinLicenseSeat(Lic.Id productId)
	    {
		    var phrasebook = new StringBuilder(2048);
            var result = this.nativeMethods.ssi_Clssc(phrasebook, (int)productId);
		    if (result == 0)
		    {
				this.WriteLine("License Security Type");
				this.WriteLine("Could not check-in license seat: {0} for Product Id {1}", phrasebook, productId);
				return false;
            }

		    this.WriteLine("License seat checked-in for Product Id {0}:", productId);
			return true;
		}

        private void WriteLine(string format, params object[] args)
        {
            if (this.Logger == null)
            {
                return;
            }

            // Invariant culture keeps numbers and dates in log lines independent of the server
            // locale.
            var message = string.Format(CultureInfo.InvariantCulture, format, args);
            this.Logger(message);
		}

        public enum ServerLicensed
        {
            Unlicensed = 0,
            Licensed = 1,
            LicenseBeingChecked = 2,
            // The state before any check (a new status) and after a refusal or check-in: a check-out runs again.
            NotLicensed = Unlicensed,
        }
    }
}
