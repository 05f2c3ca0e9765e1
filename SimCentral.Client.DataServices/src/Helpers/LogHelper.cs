namespace SimCentral.Client.DataServices.Helpers
{
  using System.Collections.Generic;
  using System.Linq;

  using Ixvoto.Utilities.Logging;

  using NextGenServices.Proxy.ISimSessionService.SimSessionService;
  using NextGenServices.Contract.ISimSessionService.Messages;

  using SimCentral.Client.DataServices.DataMarshaling;

  /// <summary>
  /// Provides the Log4Net log helper methods
  /// </summary>
  public static class LogHelper
  {
    /// <summary>
    /// Writes the unit of work message to the Log
    /// </summary>
    /// <param name="message">
    /// The message.
    /// </param>
    public static void LogDebug(this UnitOfWorkMsg message)
    {
      LogDebug(message, "Received UnitOfWork message:");
    }

    /// <summary>
    /// Writes the unit of work message  to the Log
    /// </summary>
    /// <param name="unitOfWork">
    /// The unit of work.
    /// </param>
    /// <param name="message">
    /// The message.
    /// </param>
    public static void LogDebug(this UnitOfWorkMsg unitOfWork, string message)
    {
      // Sections are logged in clean, dirty, new, removed order. Null or empty sections are
      // skipped.
      LogUtilities.LogDebug("{0} {1} - {2}", message, unitOfWork.ItemType, unitOfWork.NameKey);

      LogItems(unitOfWork.CleanItems, "Clean Items");
      LogItems(unitOfWork.DirtyItems, "Dirty Items");
      LogItems(unitOfWork.NewItems, "New items");
      LogItems(unitOfWork.RemovedItems, "Removed Items");
    }

    /// <summary>
    /// Writes the unit of work message item to the Log
    /// </summary>
    /// <param name="items">
    /// The items.
    /// </param>
    /// <param name="name">
    /// The name.
    /// </param>
    private static void LogItems(IEnumerable<ItemMsg> items, string name)
    {
      if (items != null && items.Any())
      {
        LogUtilities.WriteLine("\t" + name);
        foreach (var item in items)
        {
          LogUtilities.WriteLine("\t\t{0} - {1}", item.ItemType, item.Name);
          LogUtilities.WriteLine("\t\t\t ErrorString: " + item.ErrorString);
          LogStrings(item.Strings);
        }
      }
    }

    /// <summary>
    /// Writes the unit of work message strings to the Log
    /// </summary>
    /// <param name="strings">
    /// The strings.
    /// </param>
    private static void LogStrings(IDictionary<string, string> strings)
    {
      if (strings != null)
      {
        // Keys are sorted so the log output is deterministic regardless of dictionary order.
        foreach (var key in strings.Keys.OrderBy(key => key))
        {
          LogUtilities.WriteLine("\t\t\t{0} - {1}", key, strings[key]);
        }
      }
    }
  }
}
