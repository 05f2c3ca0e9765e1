using System;
using System.Diagnostics.CodeAnalysis;
using Ixvoto.Utilities;
using SimCentral.Server.LibraryManagement.Managers;
using SimCentral.Server.Shared;
using LIC = CalnoRa.Lic;

using static SimCentral.Server.Shared.LicensingMetadata;

namespace SimCentral.Server.SimulationBuilding.Engineering.Models;

/// <summary>
/// Provides methods to determine if a model is licensed for use .
/// </summary>
public class ModelLicenseManager
{
    /// <summary>
    /// Determines whether [model is licensed for use] [the specified session identifier].
    /// </summary>
    /// <param name="modelTypePrimaryKey">The key to the model</param>
    /// <param name="sessionId">The session identifier.</param>
    /// <param name="serverManagers">The server managers.</param>
    /// <returns>
    /// The result of the license check
    /// </returns>
    /// <exception cref="InvalidOperationException">If the session does not exist.</exception>
    public static CheckLicenseResult CheckLicense(NameKey modelTypePrimaryKey, int sessionId, IServerManagers serverManagers)
    {
        // A negative session id or a null key is answered as licensed, before any session lookup,
        // so no exception is thrown for them.
        if (sessionId < 0 || modelTypePrimaryKey == null)
        {
            return new CheckLicenseResult(string.Empty, false, true);
        }

        var session = serverManagers.GetSimSession(sessionId);
        if (session == null)
        {
            throw new InvalidOperationException(StringUtilities.FormatWith("Invalid sessionId: {0}", sessionId));
        }

        // Only library-namespace keys are checked against the library manager; every other
        // namespace is treated as licensed.
        var libraryInBreach = modelTypePrimaryKey.NamespaceEnum == NamespaceKey.KeyNamespace.Library
            ? LibManager.LibraryInBreach(modelTypePrimaryKey.FirstName, session, out _)
            : LIC.Id.eInvalid;

        // eInvalid means no license is in breach, so the model is reported as licensed and not
        // deleted.
        if (libraryInBreach == LIC.Id.eInvalid)
        {
            return new CheckLicenseResult(string.Empty, false, true);
        }

        // A breached license whose display name is unknown still reports unlicensed, with an empty
        // license name.
        return new CheckLicenseResult(DisplayNameOfLicense.TryGetValue(libraryInBreach, out var localizedName) ? localizedName : string.Empty, true, false);
    }

    /// <summary>
    /// Encapsulates the result of a license check
    /// </summary>
    /// <param name="RequiredLicenseName">The localized name of the license name required</param>
    /// <param name="ModelTypeDeleted">If the model or library no longer exists</param>
    /// <param name="IsLibraryLicensed">True if the user is licensed for this model</param>
    [SuppressMessage("ReSharper", "InconsistentNaming", Justification = "Name the same as those used by client")]
    public sealed record CheckLicenseResult(string RequiredLicenseName, bool ModelTypeDeleted, bool IsLibraryLicensed);
}
