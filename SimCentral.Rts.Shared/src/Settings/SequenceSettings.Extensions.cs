using System;
using System.Linq;

namespace SimCentral.Rts.Shared.Settings;

public partial record SequenceSettings
{
    /// <summary>
    /// Retrieves the name of the scheduled run marked as the default run.
    /// <para />
    /// Preferred implementation:
    /// <para />
    /// * If a node is marked as the default node, that name is returned.
    /// <para />
    /// If no node is marked as the default node:
    /// <para />
    /// * If a node is named "default", that name is returned.
    /// * The first encountered node name is returned.
    /// </summary>
    /// <returns>Null if no scheduled runs are defined; otherwise, the name of the default scheduled run definition.</returns>
    public string? GetDefaultSchedule()
    {
        // Each step yields a null key when nothing matches, because FirstOrDefault returns an
        // empty pair, so the next rule applies: first the entry marked default, then one named
        // "default" in any case, then the first entry.
        var defaultConfigContent = scheduled_runs.FirstOrDefault(e => e.Value.is_default).Key
            ?? scheduled_runs.FirstOrDefault(e => e.Key.Equals("default", StringComparison.OrdinalIgnoreCase)).Key
            ?? scheduled_runs.FirstOrDefault().Key;
        return defaultConfigContent;
    }

    /// <summary>
    /// Retrieves the name of the range node marked as the default.  If no range node is marked as
    /// the default, then the first node in <see cref="timestamps"/> is returned.  If
    /// <see cref="timestamps"/> is null, then null is returned.
    /// </summary>
    /// <returns>Null if <see cref="timestamps"/> is undefined; otherwise, the name value of the first found "is_default" node, or
    /// the first child node of <see cref="timestamps"/>.</returns>
    public string? GetDefaultRange()
    {
        var defaultRange = GetDefaultRangeInternal();
        return defaultRange ?? timestamps?.FirstOrDefault().Key;
    }

    /// <summary>
    /// Finds the first node in <see cref="timestamps"/> where "is_default" is "true".
    /// </summary>
    /// <returns>Null if no nodes found or the name of the first node where "is_default" is "true".</returns>
    private string? GetDefaultRangeInternal() => timestamps?.FirstOrDefault(e => (e.Value?.TryGetValue(TimestampKey.is_default.ToString(), out var is_default_string) ?? false) && bool.TryParse(is_default_string, out var is_default) && is_default).Key
        ?? timestamps?.FirstOrDefault(e => e.Key.Equals("default", StringComparison.OrdinalIgnoreCase)).Key;

    /// <summary>
    /// Checks to see if there is a default range node within <see cref="timestamps"/>.
    /// </summary>
    /// <returns>True if there is a default range node; otherwise false.</returns>
    public bool HasDefaultRange => GetDefaultRangeInternal() is not null;

    /// <summary>
    /// Sets the default schedule to the node by the provided name.
    /// </summary>
    /// <param name="scheduleName">Node to mark as the default scheduled node.</param>
    public void SetDefaultSchedule(string scheduleName)
    {
        // The current default may only be the "default"-named or first entry and not actually
        // marked, but clearing it is harmless.
        var currentDefaultSchedule = GetDefaultSchedule();
        if (currentDefaultSchedule is not null)
            scheduled_runs![currentDefaultSchedule].is_default = false;
        // This runs after the clear so that passing the current default's own name leaves it
        // marked true.
        scheduled_runs![scheduleName].is_default = true;
    }

    /// <summary>
    /// Sets the default range to the node by the provided name.
    /// </summary>
    /// <param name="rangeName">Node to mark as the default range node.</param>
    public void SetDefaultRange(string rangeName)
    {
        // Clearing a fallback range writes an explicit "False" is_default value into it.
        var currentDefaultRange = GetDefaultRange();
        if (currentDefaultRange is not null)
            timestamps![currentDefaultRange][TimestampKey.is_default.ToString()] = bool.FalseString;
        // This runs last so that re-marking the current default leaves it "True".
        timestamps![rangeName][TimestampKey.is_default.ToString()] = bool.TrueString;
    }
}
