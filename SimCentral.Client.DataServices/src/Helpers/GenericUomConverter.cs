namespace SimCentral.Client.DataServices.Helpers
{
  using System.ComponentModel.Composition;
  using SimCentral.Client.DataServices.DataAccess;
  using SimCentral.Client.DataServices.DataModel;
  using SimCentral.Client.DataServices.Interfaces;

  /// <summary>
  /// Handles Uom conversions for data that is not defined at the simulation level.
  /// </summary>
  [Export(typeof(IUomConverter))]
  [PartCreationPolicy(CreationPolicy.Shared)]
  public class GenericUomConverter : BaseUomConverter
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="GenericUomConverter"/> class.
    /// </summary>
    /// <param name="clientDataModel">
    /// The client data model.
    /// </param>
    [ImportingConstructor]
    public GenericUomConverter(IClientDataModel clientDataModel)
    {
      // Variable types must be loaded before construction for the per-basis scaling factors to be
      // registered. Otherwise Convert applies no scaling.
      InitializeVariableTypes(clientDataModel);
    }

    /// <summary>
    /// Any generic entity has no additional slates attached to contain Uom control.
    /// </summary>
    public override IUomSlate AttachedSlate => null;
  }
}
