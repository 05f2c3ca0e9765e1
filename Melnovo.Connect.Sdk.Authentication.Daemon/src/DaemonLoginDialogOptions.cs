/*
 * Plain settable holder for login dialog settings. UserConnection sends it inside
 * UserOptionsRequest when Connect runs.
 */
using System;

namespace Melnovo.Connect.Sdk.Authentication.Daemon;

public class DaemonLoginDialogOptions
{
    public Uri? RedirectUri { get; set; }

    public object? Extra { get; set; }

    public string? LoginHint { get; set; }

    public bool ForceHints { get; set; }

    public string? AccountHint { get; set; }

    public string? SolutionHint { get; set; }

    public string? Connection { get; set; }

    public Uri? AdditionalLogoutUri { get; set; }
}
