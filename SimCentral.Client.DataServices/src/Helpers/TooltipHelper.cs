namespace SimCentral.Client.DataServices.Helpers
{
  using System;
  using System.Threading.Tasks;

  using Ixvoto.Utilities.Utilities;

  using SimCentral.Client.DataServices.DataModel;
  using SimCentral.Client.DataServices.Interfaces;

  /// <summary>
  /// Provides the tooltip text for variable objects Specified/Calculated badge and unit of measure overridden in the application
  /// </summary>
  public static class TooltipHelper
  {
    private const string SpecificationChecked = "Specified";

    private const string SpecificationNotChecked = "Calculated";

    private const string SpecificationBlueChecked = "Specified by user for this mode";

    private const string SpecificationBlueNotChecked = "Calculated by user for this mode";

    private const string SpecificationRedChecked = "Consider making this variable calculated";

    private const string SpecificationRedNotChecked = "Consider making this variable specified";

    private const string SpecificationOrphanVariable = "Variable does not appear in an equation";

    private const string SpecificationIndeterministic = "Go to the variable elements for additional information";

    private const string SpecificationLockedAlways = "Locked";

    private const string SpecificationLockedAtleastOneSpecified = "At least one specified";

    private const string SpecificationLockedAtleastOneCalculated = "At least one calculated";

    /// <summary>
    /// Specifications the tooltip.
    /// </summary>
    /// <param name="serverSpecError">
    /// The server spec error.
    /// </param>
    /// <param name="serverFixed">
    /// The server fixed.
    /// </param>
    /// <param name="isSpecOverridden">
    /// The is spec overridden.
    /// </param>
    /// <param name="fixedInDeterministic">
    /// The fixed in deterministic.
    /// </param>
    /// <param name="isOrphanVariable">
    /// The Is Orphan Variable.
    /// </param>
    /// <param name="specificationFromTypeInCurrentMode">
    /// The specification From Type In Current Mode.
    /// </param>
    /// <param name="specificationLock">
    /// The specification Lock.
    /// </param>
    /// <returns>
    /// tooltip string.
    /// </returns>
    public static string GetSpecificationTooltip(bool serverSpecError, bool serverFixed, bool isSpecOverridden, bool fixedInDeterministic, bool isOrphanVariable, bool specificationFromTypeInCurrentMode = false, CommonConstants.SpecificationLockOptions specificationLock = CommonConstants.SpecificationLockOptions.None)
    {
      string tooltipString;
      // Precedence runs from lowest to highest: server error, then override, then normal. After
      // that, each later rule overwrites the text: indeterministic, orphan, lock-always,
      // lock-at-least-one.
      if (serverSpecError)
      { // spec error, ignore override
        tooltipString = serverFixed ? SpecificationRedChecked : SpecificationRedNotChecked;
      }
      else if (isSpecOverridden)
      {   // spec overridden and no server error.
        tooltipString = serverFixed ? SpecificationBlueChecked : SpecificationBlueNotChecked;
      }
      else
      {   // everything normal
        tooltipString = serverFixed ? SpecificationChecked : SpecificationNotChecked;
      }

      if (fixedInDeterministic)
      {
        tooltipString = SpecificationIndeterministic;
      }

      if (isOrphanVariable)
      {
        tooltipString = SpecificationOrphanVariable;
      }

      // Lock-always is ignored when the user has overridden the specification.
      if (specificationLock == CommonConstants.SpecificationLockOptions.Always && !isSpecOverridden)
      {
        tooltipString = SpecificationLockedAlways;
      }

      // The at-least-one lock text applies only when there is no server error and no override.
      // Because it comes last, it wins over the orphan and indeterministic texts.
      if (!serverSpecError && !isSpecOverridden && specificationLock ==
          CommonConstants.SpecificationLockOptions.AtleastOne)
      {
        tooltipString = specificationFromTypeInCurrentMode
          ? SpecificationLockedAtleastOneSpecified
          : SpecificationLockedAtleastOneCalculated;
      }

      return tooltipString;
    }

    /// <summary>
    /// Returns value of Description attribute to use for the Badge tooltip.
    /// </summary>
    /// <typeparam name="T">Type of badgeColor.</typeparam>
    /// <param name="badgeColor">badgeColor.</param>
    /// <returns>Description string for the tooltip.</returns>
    public static string BadgeToolTip<T>(this T badgeColor)
    {
      // This expects T to be an enum value. For other types GetField returns null, and this line
      // throws.
      var descriptionAttributes = badgeColor.GetType().GetField(badgeColor.ToString()).GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), false) as System.ComponentModel.DescriptionAttribute[];
      if (descriptionAttributes.Length != 0)
      {
        return descriptionAttributes[0].Description;
      }
      else
      {
        return badgeColor.ToString();
      }
    }

    /// <summary>
    /// Gets the specification set Name, Description and Details Message for the tooltip.
    /// </summary>
    /// <param name="flowsheet">Indicates the Flowsheet.</param>
    /// <param name="isSpecifiedOverriden">Indicates whether the specification badge is overridden.</param>
    /// <param name="specSet">Specification set id.</param>
    /// <returns>Tooltip message for the specification set.</returns>
    public static async Task<string> GetSpecSetInfo(IFlowsheet flowsheet, bool isSpecifiedOverriden, int specSet)
    {
      flowsheet.ThrowIfNullArgument(nameof(flowsheet));
      // Spec set ids of zero or below, or a badge that is not overridden, produce null rather than
      // text.
      if (isSpecifiedOverriden && specSet > 0)
      {
        // Get the specification set info for showing the specification details in the tooltip.
        var specSetDetails = flowsheet.GetSpecSetVariables(specSet);
        // The formatting continuation runs on the caller's synchronization context, which must
        // exist or FromCurrentSynchronizationContext throws. Result is safe to read because the
        // continuation runs after completion.
        return await specSetDetails.ContinueWith(_ => FormatSpecSetInfo(specSetDetails.Result), System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext()).ConfigureAwait(false);
      }

      return null;
    }

    /// <summary>
    /// Formats the specification set info.
    /// </summary>
    /// <param name="specSet">The specification set.</param>
    /// <returns>Formatted specification set info.</returns>
    private static string FormatSpecSetInfo(string specSet)
    {
      // An empty or null set name yields an empty string, so the caller can append the result
      // unconditionally.
      if (!string.IsNullOrEmpty(specSet))
      {
        return Environment.NewLine + "Specification Set: " + specSet;
      }

      return string.Empty;
    }
  }
}
