namespace SimCentral.Client.DataServices.Helpers
{
  using System;
  using System.Collections.Generic;
  using System.Globalization;
  using System.Text;
  using NextGenServices.Proxy.ISimSessionService.SimSessionService;
  using NextGenServices.Contract.ISimSessionService.Messages;

  /// <summary>
  /// Provides helper methods for the UnitOfWorkMsg
  /// </summary>
  public static class UnitOfWorkMsgHelper
  {
    /// <summary>
    /// Returns the contents of the UnitOfWorkMsg in string format
    /// </summary>
    /// <param name="msg">
    /// The msg.
    /// </param>
    /// <returns>
    /// The <see cref="string"/>.
    /// </returns>
    public static string GetUnitOfWorkMsgInString(UnitOfWorkMsg msg)
    {
      StringBuilder sb = new StringBuilder();

      // The output order is fixed: header, then removed, new, dirty and clean sections.
      RecordWorkInformation(msg, sb);

      RecordWorkItemsforLog("RemovedItems:", msg.RemovedItems, sb);
      RecordWorkItemsforLog("NewItems:", msg.NewItems, sb);
      RecordWorkItemsforLog("DirtyItems:", msg.DirtyItems, sb);
      RecordWorkItemsforLog("CleanItems:", msg.CleanItems, sb);

      return sb.ToString();
    }

    /// <summary>
    /// Handles the work time information recording
    /// </summary>
    /// <param name="msg">
    /// The msg.
    /// </param>
    /// <param name="sb">
    /// The string builder object to write to
    /// </param>
    private static void RecordWorkInformation(UnitOfWorkMsg msg, StringBuilder sb)
    {
      sb.AppendLine("UnitOfWorkMsg:");

      sb.Append("PrimaryKey: ");
      // A null Namespace is written as ":".
      sb.Append(msg.Namespace ?? ":");
      sb.Append((msg.NameKey ?? String.Empty));
      sb.AppendLine("; ");

      if (msg.ItemType != null)
      {
        // The item type is written only when present, and it stays on the same line as nothing
        // else follows it.
        sb.AppendFormat(CultureInfo.InvariantCulture, "ItemType: {0}; ", msg.ItemType);
      }
    }

    /// <summary>
    /// Records the work item info for Log4Net reporting
    /// </summary>
    /// <param name="itemName">
    /// The item name.
    /// </param>
    /// <param name="workItems">
    /// The work items.
    /// </param>
    /// <param name="action">
    /// The action.
    /// </param>
    private static void RecordWorkItemsforLog(string itemName, ItemMsg[] workItems, StringBuilder action)
    {
      if (workItems != null)
      {
        action.AppendLine(itemName);

        foreach (ItemMsg item in workItems)
        {
          // Only key/value pairs are written, with no item name or type, so entries from different
          // items run together. The order is bools, doubles, ints, strings.
          CollectInfo(action, item.Bools);

          CollectInfo(action, item.Doubles);

          CollectInfo(action, item.Ints);

          CollectInfo(action, item.Strings);
        }
      }
    }

    /// <summary>
    /// Writes the info to the string builder output for the Log 4Net
    /// </summary>
    /// <typeparam name="P">
    /// Type in the dictionary.
    /// </typeparam>
    /// <typeparam name="Q">
    /// Type in the dictionary.
    /// </typeparam>
    /// <param name="action">
    /// The action.
    /// </param>
    /// <param name="dictionaryItems">
    /// The dictionary items.
    /// </param>
    private static void CollectInfo<P, Q>(StringBuilder action, Dictionary<P, Q> dictionaryItems)
    {
      if (dictionaryItems != null)
      {
        foreach (KeyValuePair<P, Q> keyvalueitem in dictionaryItems)
        {
          // A literal "\n" is used rather than AppendLine, so line endings differ from the header
          // lines.
          action.AppendFormat(CultureInfo.InvariantCulture, "Key:{0} Value:{1}\n", keyvalueitem.Key, keyvalueitem.Value);
        }
      }
    }
  }
}
