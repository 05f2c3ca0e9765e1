namespace SimCentral.Client.DataServices.Helpers
{
  using System;
  using System.Linq;

  using Ixvoto.Utilities;

  using NextGenServices.Proxy.ISimSessionService.SimSessionService;
  using NextGenServices.Contract.ISimSessionService.Messages;

  using SimCentral.Client.DataServices.DataMarshaling;
  using SimCentral.Client.DataServices.DataModel;
  using SimCentral.Client.DataServices.Interfaces;

  /// <summary>
  /// Provides the Helper methods for the Fluid Type method data item
  /// </summary>
  public static class FluidTypeMethodDataHelper
  {
    /// <summary>
    /// Populates the empty Binary interaction pair overview for the data and sends the event in the FluidTypeData
    /// </summary>
    /// <param name="fluidType">
    /// The Fluid Type.
    /// </param>
    public static void PopulateEmptyBinaryInteractionPairOverview(IFluidType fluidType)
    {
      // When the fluid type has no components or no method names, this empty string is what gets
      // sent, clearing the stored method data.
      string methodDataSectionJsonData = string.Empty;
      if (fluidType.FluidComponents.Count > 0 && !string.IsNullOrEmpty(fluidType.MethodDataSectionMethods))
      {
        // Method names are split on commas with no trimming, so "a, b" yields a key " b" with a
        // leading space. A repeated name makes ToDictionary throw.
        string[] methodNames = fluidType.MethodDataSectionMethods.Split(',');
        var fluidTypeComponentsCount = fluidType.FluidComponents.Count;
        // Each method gets its own square n-by-n overview grid, where n is the component count, so
        // 3 components give a 3x3 array per method. Every cell starts as the default value.
        var fluidTypeMethodData = new FluidTypeMethodData(
          methodNames.ToDictionary(a => a, _ =>
            new BinaryInteractionOverview[fluidTypeComponentsCount, fluidTypeComponentsCount]));

        // The grid is serialized to JSON here so it can travel as a plain string value in the unit
        // of work.
        methodDataSectionJsonData = new JsonUtil().GetJsonString(fluidTypeMethodData);
      }

      UpdateFluidTypeWithUoW(fluidType, methodDataSectionJsonData);
    }

    /// <summary>
    /// The update Fluid Type with Unit of work.
    /// </summary>
    /// <param name="fluidType">
    /// The fluid type.
    /// </param>
    /// <param name="jsonData">
    /// The json data for MethodDataItem.
    /// </param>
    private static void UpdateFluidTypeWithUoW(IFluidType fluidType, string jsonData)
    {
      // The change is sent as one dirty item keyed by the fluid type's EOType and Name, carrying
      // only the method data JSON string.
      UnitOfWorkMsg work = SimObject.CreateUowMsg(fluidType);
      var methodDataKeyValues = new ItemMsg
      {
        ItemType = fluidType.EOType,
        Name = fluidType.Name,
        Strings = new System.Collections.Generic.Dictionary<string, string>
        {
          { "FluidTypeMethodDataJson", jsonData },
        },
      };
      work.DirtyItems = new[] { methodDataKeyValues };
      fluidType.ProcessUnitOfWork(work);
    }

    /// <summary>
    /// The get overridden icon.
    /// </summary>
    /// <param name="methodName">
    /// The method name.
    /// </param>
    /// <param name="overviewData">
    /// The overview data.
    /// </param>
    /// <param name="indexi">
    /// The index i.
    /// </param>
    /// <param name="indexj">
    /// The index j.
    /// </param>
    /// <returns>
    /// The <see cref="BinaryInteractionOverview"/>.
    /// </returns>
    public static BinaryInteractionOverview GetOverriddenIcon(string methodName, BinaryInteractionOverview[,] overviewData, int indexi, int indexj)
    {
      // Method names not listed below fall through and return InvalidData.
      var data = BinaryInteractionOverview.InvalidData;
      switch (methodName.ToLowerInvariant())
      {
        case "psrk":
        case "nrtl":
        case "srkm":
        case "hocv":
        case "srkh":
        case "uniquac":
        case "viscqmr":
        case "wilson":
        case "srk":
        case "prm":
        case "pr":
        case "vlqmr":
          // These methods read the grid transposed, as [j, i], while henry reads [i, j]. Swapping
          // the indices changes which component pair's icon is shown.
          data = overviewData[indexj, indexi];
          break;
        case "henry":
          data = overviewData[indexi, indexj];
          break;
      }

      return data;
    }

    /// <summary>
    /// Used to get ObjectType only string without namespace and assemblyname.
    /// </summary>
    /// <param name="simObjectTypeStr">simObjectTypeStr.</param>
    /// <returns>ObjectType only string.</returns>
    public static string GetSimObjectTypeStr(string simObjectTypeStr)
    {
      if (!string.IsNullOrEmpty(simObjectTypeStr))
      {
        // Only the second and third dot-separated segments are kept. "A.B.C.D" becomes "B.C".
        // Input with two or fewer segments, or null or empty input, is returned unchanged.
        string[] typeStr = simObjectTypeStr.Split('.');
        if (typeStr.Length > 2)
        {
          return typeStr[1] + "." + typeStr[2];
        }
      }

      return simObjectTypeStr;
    }
  }
}
