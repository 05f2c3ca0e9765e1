namespace SimCentral.Client.DataServices.DataModel
{
  using System.Collections.Generic;

  using NextGenServices.Proxy.ISimSessionService.SimSessionService;
  using NextGenServices.Contract.ISimSessionService.Messages;

  using SimCentral.Client.DataServices.DataMarshaling;

  /// <summary>
  /// The graphical container info.
  /// </summary>
  public class GraphicalContainerInfo
  {
    /// <summary>
    /// Gets or sets the full name (including path).
    /// </summary>
    public string FullName { get; set; }

    /// <summary>
    /// Gets or sets the type.
    /// </summary>
    public string Type { get; set; }

    /// <summary>
    /// Gets or sets the GraphicalDoubles.
    /// </summary>
    public Dictionary<string, double> GraphicalDoubles { get; set; }

    /// <summary>
    /// Gets or sets the strings.
    /// </summary>
    public Dictionary<string, string> Strings { get; set; }

    /// <summary>
    /// Gets or sets the name.
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// Updates the Item with the strings and graphical doubles.
    /// </summary>
    public ItemMsg UpdateItemMessage(ItemMsg item)
    {
      // This copies Strings, so it throws if Strings is null. The copy keeps later edits to this
      // object from reaching the message.
      item.Strings = new Dictionary<string, string>(this.Strings);
      if (this.GraphicalDoubles != null)
      {
        // Doubles is replaced only when GraphicalDoubles is set. Otherwise the item keeps its
        // existing Doubles.
        item.Doubles = new Dictionary<string, double>(this.GraphicalDoubles.Count);
        // Keys are rewritten with the parent-canvas formatting as they are copied, so item.Doubles
        // keys can differ from the source keys.
        UowUtilities.AddWithKeyFormatting(
          this.GraphicalDoubles,
          item.Doubles,
          UowUtilities.GraphicObjectParentCanvasFormatting);
      }

      return item;
    }
  }
}
