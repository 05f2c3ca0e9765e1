using System;
using System.Collections.Generic;
using Ixvoto.Utilities.IData;
using SimCentral.Server.Shared;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Contracts;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.FrontEnd.IDataImplementation
{
  /// <summary>
  /// The item description object for IData server
  /// </summary>
  /// <seealso cref="System.Object" />
  public class ItemDescriptionV2
  {
    /// <summary>
    /// Gets or sets the data source handle.
    /// </summary>
    /// <value>
    /// The data source handle.
    /// </value>
    [System.CLSCompliant(false)]
    public ulong DataSourceHandle { get; set; }

    /// <summary>
    /// Gets or sets the ids.
    /// </summary>
    /// <value>
    /// The ids.
    /// </value>
    public ICollection<ulong> Ids { get; set; }

    /// <summary>
    /// Gets or sets the full name of the FlowsheetSimObjectModelObject.
    /// </summary>
    /// <value>
    /// The full name of the FlowsheetSimObjectModelObject.
    /// </value>
    public string ObjectFullName { get; set; }

    /// <summary>
    /// Gets or sets the name of the FlowsheetSimObjectModelObject.
    /// </summary>
    /// <value>
    /// The name of the FlowsheetSimObjectModelObject.
    /// </value>
    public string ObjectName { get; set; }

    /// <summary>
    /// Gets or sets the name of the array element.
    /// </summary>
    /// <value>
    /// The name of the array element.
    /// </value>
    public string ArrayElementName { get; set; }

    /// <summary>
    /// Gets or sets the type of the FlowsheetSimObjectModelObject.
    /// </summary>
    /// <value>
    /// The type of the FlowsheetSimObjectModelObject.
    /// </value>
    public string ObjectType { get; set; }

    /// <summary>
    /// Gets or sets the few parts of the item description.
    /// </summary>
    /// <value>The time value.</value>
    public double TimeValue { get; set; }

    /// <summary>
    /// Gets or sets the few parts of the item description.
    /// </summary>
    /// <value>The property.</value>
    public SupportedKeywords Property { get; set; }

    /// <summary>
    /// Gets or sets the few parts of the item description.
    /// </summary>
    /// <value>The unit qualifier.</value>
    public string UnitQualifier { get; set; }

    /// <summary>
    /// Gets or sets the few parts of the item description.
    /// </summary>
    /// <value>The object identifier.</value>
    public long ObjectId { get; set; }

    /// <summary>
    /// Gets or sets the object reference
    /// </summary>
    /// <value>The object reference.</value>
    public ISimObject ObjectReference { get; set; }

    /// <summary>
    /// Gets or sets the name of the strategy.
    /// </summary>
    /// <value>The name of the strategy.</value>
    public string StrategyName { get; set; }

    /// <summary>
    /// Gets or sets the strategy parameter.
    /// </summary>
    /// <value>The strategy parameter.</value>
    [System.CLSCompliant(false)]
    public Variant StrategyParameter { get; set; }

    /// <summary>
    /// Gets or sets the time variable reference.
    /// </summary>
    /// <value>The time variable reference.</value>
    public IVariableInstance TimeVariableReference { get; set; }

    /// <summary>
    /// Gets or sets the last object value
    /// </summary>
    /// <value>The last object value.</value>
    public object LastObjectValue { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is stale.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance is stale; otherwise, <c>false</c>.
    /// </value>
    public bool IsStale { get; set; }

    /// <summary>
    /// Gets or sets the full key name of the FlowsheetSimObjectModelObject.
    /// </summary>
    /// <value>
    /// The full key name of the FlowsheetSimObjectModelObject.
    /// </value>
    public NameKey ObjectFullKeyName { get; set; }
  }
}
