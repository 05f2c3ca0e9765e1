/*
 * Decides whether a product feature may be used in the current simulation session. It tries the
 * cheapest answer first: the session's availability cache, then the base license already held,
 * then an upgrade to a higher base license. Only after those does it check out the feature's own
 * license. All checks enter through IsFeatureLicensedSpecifyThrottle, which can route the whole
 * check through the unavailability cache. Initialize must supply the per-session collaborators
 * before any check, because every step dereferences them. Results are written back into the
 * session cache's LicensesAvailable map, which later checks read first, and the held base id is
 * read from the shared LicInfoShared.
 */
#pragma warning disable 1591

namespace SimCentral.Server.FrontEnd.Licensing
{
    using System;
    using System.ComponentModel.Composition;
    using Ixvoto.Utilities;
    using Ixvoto.Utilities.Logging;
    using SimCentral.Server.Shared;
    using CalnoRa;

    [Export(typeof(LicFeature))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class LicFeature
    {
        /// <summary>
        /// The licensing subsystem is taken from the shared registration when this part is built,
        /// so every LicFeature uses the subsystem that registration held at that moment.
        /// </summary>
        [ImportingConstructor]

		#pragma warning disable 1591
        public LicFeature(LicInfoShared LicInfoShared, ILicInstanceRegistrationShared licInstanceRegistrationShared)
        {
            this.LicInfoShared = LicInfoShared;
            this.licensingSubsystem = licInstanceRegistrationShared.LicensingSubsystem;
        }
		#pragma warning restore 1591

        /// <summary>
        /// Per-session collaborators; they stay null until Initialize runs.
        /// </summary>
        private LicSimSessionCache     licSimSessionCache;
        private LicHeartbeat           licHeartbeat;
        private LicenseCheckOut        licenseCheckOut;
		private LicUnavailCache        licUnavailCache;
        private LicBase                licBase;

        private readonly LicInfoShared LicInfoShared;
        private readonly ILicensingSubsystem licensingSubsystem;

        /// <summary>
        /// Must run before IsFeatureLicensedSpecifyThrottle or DumpLicenseCache. It only stores
        /// references, so a null passed here shows up later as a NullReferenceException inside a
        /// check.
        /// </summary>
        public void Initialize(LicSimSessionCache licSimSessionCache,                
                               LicHeartbeat       licHeartbeat,
                               LicenseCheckOut    licenseCheckOut,                
                               LicUnavailCache    licUnavailCache,                                              
                               LicBase            licBase)
        {
            this.licSimSessionCache = licSimSessionCache;
            this.licHeartbeat       = licHeartbeat;
            this.licenseCheckOut    = licenseCheckOut;
            this.licUnavailCache    = licUnavailCache;
            this.licBase            = licBase;
        }

        /// <summary>
        /// Call from building methods to check if product is licensed
        /// </summary>
        /// <param name="isDevBuild"></param>
        /// <param name="noLicenseBypass"></param>
        /// <param name="prodId"></param>
        /// <param name="userMessage"></param>
        /// <param name="withThrottle"></param>
        /// <returns></returns>
        public bool IsFeatureLicensedSpecifyThrottle(bool isDevBuild                
            , bool noLicenseBypass            
            , Lic.Id prodId
            , out string userMessage        
            , bool withThrottle)
        {
            // Bypass flags are refreshed on every call, before either path, so the current build
            // and bypass settings apply to this check.
            this.licBase.UpdateBypass(isDevBuild, noLicenseBypass);            
                        
            if (!withThrottle)
            {
                return IsFeatureLicensedDirect(prodId, out userMessage);                
            }

            // The delegate reports success as an empty string and failure as the direct check's
            // message. The string UnavailCacheProcessing returns is read the same way below.
            var unavailResult = this.licUnavailCache.UnavailCacheProcessing(prodId, () =>
            {
                string message;
                if (!IsFeatureLicensedDirect(prodId, out message))
                {
                    return message;
                }
                
                return string.Empty;
            });
            
            // Null or empty means licensed. The direct check's own success text is not passed
            // through; a fixed message replaces it.
            if (string.IsNullOrEmpty(unavailResult))
            {
                userMessage = "Licensing succeeded";
                return true;
            }

            userMessage = unavailResult;
            return false;
        }

        /// <summary>
        /// The order matters: a cache hit costs nothing, and the base-license route avoids a
        /// checkout of prodId itself. The feature's own license is checked out only when both of
        /// those fail.
        /// </summary>
        private bool IsFeatureLicensedDirect(Lic.Id prodId, out string userMessage)
        {
            this.DumpLicenseCache();

            if (this.LicenseAlreadyInAvailableList(prodId, out userMessage))
            {
                return true;
            }

            if (this.CheckIfBaseLicenseHasEquivalentFunctionality(prodId, out userMessage))
            {
                return true;
            }

            return this.CheckoutActualLicense(prodId, out userMessage);
        }

        /// <summary>
        ///     Check license availability
        /// </summary>
        /// <param name="prodId"></param>
        /// <param name="userMessage"></param>
        /// <returns></returns>
        private bool LicenseAlreadyInAvailableList(Lic.Id prodId, out string userMessage)
        {
            var licensesAvailable = this.licSimSessionCache.LicensesAvailable;
            var result = false;
            
            // Only AvailableThroughBundle and LicenseCheckedOut count as a hit. LicenseUnavailable
            // and NotAvailable fall through, so an earlier failure is retried rather than
            // returned.
            var productInfo = licensesAvailable[prodId];
            if(productInfo == LicensesAvailableStatus.AvailableThroughBundle || productInfo == LicensesAvailableStatus.LicenseCheckedOut)
            {
                userMessage = "Licensing succeeded";

                // one of the sets of customers sometimes have their hb licenses invalidated, I think the dongle was disabled/enabled, this will
                // put the hb licenses back into sentinel properly for the current simsession, the local cache was correct but not the mem copy in slave
                if (productInfo == LicensesAvailableStatus.LicenseCheckedOut && this.LicInfoShared.LicenseBaseProductId != BaseLicense.Id.Unknown)
                {
                    this.licHeartbeat.CheckLicense(prodId);
                }
                return true;
            }

            // On a miss the message is left empty, so the next step can set its own.
            userMessage = string.Empty;
            return result;
        }
        /// <summary>
        ///     Check if currently checked out base license has equivalent functionality, e.g. BarracudaBase or 100Base is enough for Dynamic functionality
        /// </summary>
        /// <param name="prodId"></param>
        /// <param name="userMessage"></param>
        /// <returns></returns>
        private bool CheckIfBaseLicenseHasEquivalentFunctionality(Lic.Id prodId, out string userMessage)
        {
            // First case: the base already held covers the feature, e.g. Standard is held and
            // AssaySim is requested, so no license is taken out.
            if (DoesBaseLicenseSupportEquivalentFunctionalityOf(prodId, this.LicInfoShared.LicenseBaseProductId))
            {
                return this.BaseLicenseSelectedForEquivalency(prodId, out userMessage);
            }

            // Under LaaS no upgrade walk is attempted and this returns false with an administrator
            // message. IsFeatureLicensedDirect still goes on to CheckoutActualLicense, which
            // replaces that message.
            if (this.licensingSubsystem.IsLaaS())
            {
                userMessage = "License unavailable.\nPlease contact your Administrator.";
                return false;
            }

            // if currently have e.g. Express and needs dynamic op, check if there is 100Base, then checkin Express, checkout 100Base, then look for Dynamic, etc.
            var baseProductId = this.LicInfoShared.LicenseBaseProductId;
            // Walks the upgrade chain CloudPackage, Base, Standard. Example: holding CloudPackage
            // and asking for AssaySim, Base is skipped because it lacks AssaySim, and Standard is
            // tried. If Standard's checkout fails, the search resumes after Standard, gets Unknown
            // and exits with false.
            while (true)
            {
                var nextInOrder = this.GetNextBaseInUpgradeOrderSupportingFeature(prodId, baseProductId);
                if (nextInOrder == BaseLicense.Id.Unknown)
                {
                    break;
                }

                // Captured before the checkout so the check-in below releases the base that was
                // held when this pass began.
                var prevBaseProductId = this.LicInfoShared.LicenseBaseProductId;
                if (!this.licBase.CheckOutBaseTypeLicense(nextInOrder, out userMessage))
                {
                    baseProductId = nextInOrder;
                    continue;
                }

                LogUtilities.LogInfo("Checked out base license response: ", userMessage);

                // The old base is checked in only after the new one has been checked out, so a
                // base is held throughout. Failure to release the old one throws and aborts the
                // whole licensing check.
                var didCheckIn = this.licenseCheckOut.CheckInLicense(prevBaseProductId.ToLicenseId(), out userMessage);
                if (!didCheckIn)
                {
                    LogUtilities.LogError("Could not check-in: {0}", prevBaseProductId);
                    throw new InvalidOperationException(FormattableString.Invariant($"Could not check-in: {prevBaseProductId}"));
                }

                LogUtilities.LogInfo("Check-in previous base license: {0}: {1}, didCheckIn: ", prevBaseProductId, userMessage, didCheckIn);

                // BaseLicenseSelectedForEquivalency reads the base id from LicInfoShared, not from
                // nextInOrder.
                return this.BaseLicenseSelectedForEquivalency(prodId, out userMessage);
            }

            userMessage = string.Empty;
            return false;
        }

        /// <summary>
        /// Returns the first base above baseId in upgrade order that covers prodId, or Unknown when
        /// the chain runs out; baseId itself is not tested. Example: from CloudPackage for MsgIntp
        /// it returns Base.
        /// </summary>
        private BaseLicense.Id GetNextBaseInUpgradeOrderSupportingFeature(Lic.Id prodId, BaseLicense.Id baseId)
        {
            while (true)
            {
                var nextId = this.GetNextBaseIdInUpgradeOrder(baseId);
                if (nextId == BaseLicense.Id.Unknown)
                {
                    return nextId;
                }

                if (DoesBaseLicenseSupportEquivalentFunctionalityOf(prodId, nextId))
                {
                    return nextId;
                }

                baseId = nextId;
            }
        }

        /// <summary>
        /// Standard, Academic, EnterpriseBarracuda, Unknown and any other value have no successor,
        /// so the loops above always end on them.
        /// </summary>
        private BaseLicense.Id GetNextBaseIdInUpgradeOrder(BaseLicense.Id baseId)
        {
            return baseId switch
            {
                BaseLicense.Id.Base => BaseLicense.Id.Standard,
                BaseLicense.Id.CloudPackage => BaseLicense.Id.Base,
                _ => BaseLicense.Id.Unknown,
            };
        }

        /// <summary>
        /// Sends the heartbeat for the base license rather than for prodId, and records prodId as
        /// AvailableThroughBundle so the next check is a cache hit. It always reports success.
        /// </summary>
        private bool BaseLicenseSelectedForEquivalency(Lic.Id prodId, out string userMessage)
        {
            licHeartbeat.CheckLicense(this.LicInfoShared.LicenseBaseProductId.ToLicenseId());
            userMessage = FormattableString.Invariant($"Licensing succeeded.  Feature '{LicensingMetadata.DisplayNameOfLicense[prodId]}' is included in base functionality of license: '{LicensingMetadata.DisplayNameOfLicense[this.LicInfoShared.LicenseBaseProductId.ToLicenseId()]}'");    
			LogUtilities.LogInfo($"License included for '{{0}}' = {{1}}.  {{2}}", prodId, true, userMessage);
            SetForBundle(prodId);            
            return true;
        }

        private bool CheckoutActualLicense(Lic.Id prodId, out string userMessage)
        {

            // The checkout's own message is kept. On failure it is prefixed with a line naming the
            // feature's display name.
            var didCheckOut = this.licenseCheckOut.CheckOutLicense(prodId, out userMessage);                        
            
            if (!didCheckOut)
            {
                userMessage = FormattableString.Invariant($"The current operation requires a valid {LicensingMetadata.DisplayNameOfLicense[prodId]} license.\n{userMessage}");
            }

            LogUtilities.LogInfo($"License checked-out for '{{0}}' = {{1}}.  {{2}}", prodId, didCheckOut, userMessage);

            // The outcome is cached either way. A failure is recorded as LicenseUnavailable, which
            // LicenseAlreadyInAvailableList does not treat as a hit.
            SetForCheckout(prodId, didCheckOut);
           
            return didCheckOut;
        }

        /// <summary>
        /// Set license availability flag to indicate a bundled license
        /// </summary>
        /// <param name="prodId"></param>
        private void SetForBundle(Lic.Id prodId)
        {
            var licensesAvailable = this.licSimSessionCache.LicensesAvailable;
            
            // Only a NotAvailable entry is replaced, so a status set by an earlier check is kept.
            if (licensesAvailable[prodId] != LicensesAvailableStatus.NotAvailable)
            {
                return;
            }

            licensesAvailable[prodId] = LicensesAvailableStatus.AvailableThroughBundle;
        }

        /// <summary>
        /// Set license availability flag to indicate direct check out
        /// </summary>
        /// <param name="prodId"></param>
        /// <param name="didCheckOut"></param>
        private void SetForCheckout(Lic.Id prodId, bool didCheckOut)
        {
            var licensesAvailable = this.licSimSessionCache.LicensesAvailable;
            // Same rule as SetForBundle: an entry that already holds a status other than
            // NotAvailable is not overwritten here.
            if (licensesAvailable[prodId] != LicensesAvailableStatus.NotAvailable)
            {
                return;
            }

            licensesAvailable[prodId] = didCheckOut
                                            ? LicensesAvailableStatus.LicenseCheckedOut
                                            : LicensesAvailableStatus.LicenseUnavailable;
        }

        /// <summary>
        /// Check if the base license includes the functionality of the specified feature
        /// </summary>
        private static bool DoesBaseLicenseSupportEquivalentFunctionalityOf(Lic.Id prodId, BaseLicense.Id baseProductId)
        {
            // EnterpriseBarracuda covers every feature. Academic covers what Standard does except
            // MsgBase. Any base not listed, including Unknown, covers nothing.
            var explicitFeatureInclusion = baseProductId switch
            {
                BaseLicense.Id.EnterpriseBarracuda => true,
                BaseLicense.Id.CloudPackage =>
                    prodId switch
                    {
                        Lic.Id.MsgFail => true,
                        Lic.Id.MsgIdle => true,
                        Lic.Id.MsgBase => true,
                        _ => false,
                    },
                BaseLicense.Id.Base =>
                    prodId switch
                    {
                        Lic.Id.MsgBase => true,
                        Lic.Id.MsgFail => true,
                        Lic.Id.MsgIdle => true,
                        Lic.Id.MsgIntp => true,
                        _ => false,
                    },
                BaseLicense.Id.Standard =>
                    prodId switch
                    {
                        Lic.Id.MsgBase => true,
                        Lic.Id.MsgFail => true,
                        Lic.Id.MsgIdle => true,
                        Lic.Id.MsgIntp => true,
                        Lic.Id.AssaySim => true,
                        _ => false,
                    },
                BaseLicense.Id.Academic =>
                    prodId switch
                    {
                        Lic.Id.MsgFail => true,
                        Lic.Id.MsgIdle => true,
                        Lic.Id.MsgIntp => true,
                        Lic.Id.AssaySim => true,
                        _ => false,
                    },
                _ => false,
            };

            return explicitFeatureInclusion;
        }

        /// <summary>
        /// Cached dump
        /// </summary>
        public void DumpLicenseCache()
        {
            // The dump is skipped entirely unless licensing diagnostics are on, so the call made
            // on every direct check costs little otherwise.
            if (!LogUtilities.DiagLicensing.IsDiagnosticFlagsOn)
            {
                return;
            }

            LogUtilities.DiagLicensing.LogInfo("License cache:");
            foreach (var (productId, licStatus) in this.licSimSessionCache.LicensesAvailable)
            {
                // NotAvailable entries are left out, so the dump lists only products this session
                // has resolved.
                if (licStatus == LicensesAvailableStatus.NotAvailable)
                {
                    continue;
                }

                // TryGetValue keeps a product that has no display name from throwing; such a
                // product is logged with an empty name.
                var productName = LicensingMetadata.DisplayNameOfLicense.TryGetValue(productId, out var n) ? n : string.Empty;
                LogUtilities.DiagLicensing.LogInfo("Id: {0} - {1}, Availability: {2}", productId, (productName), licStatus);                
            }
        }
    }
}

#pragma warning restore 1591
