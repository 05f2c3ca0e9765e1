/*
 * Represents a group stored in the owning model's Groups collection. Values reach it by two
 * routes. Boolean dirty-item messages go through a marshaler built for this type. Entity data goes
 * through the same marshaler and then through a manual read of the description and sequence id.
 */
using Ixvoto.Utilities;
using Ixvoto.Utilities.NotificationObjects;
using NextGenServices.Proxy.ISimSessionService.SimSessionService;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Client.DataServices.DataMarshaling;
using SimCentral.Client.DataServices.DataModel.Abstract;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.EntityModel;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Runtime;

namespace SimCentral.Client.DataServices.DataModel
{
   public class Group : SimObject, IGroup
   {
      public Group(IModel owner, string name, string type) : base(owner, name, type) {}

      public Group(IModel owner, ItemMsg item) : base(owner, item.Name, "Group", item) 
      {}

      /// <summary>
      /// Owner is cast to Model, so a group whose owner is any other IModel type throws here.
      /// </summary>
      public override ISimObjectCollection OwnerCollection => ((Model)Owner).Groups;

      /// <summary>
      /// Built once for the Group type and shared by every instance.
      /// </summary>
      private static readonly Marshaler Marshaler = new Marshaler(typeof(Group));

      private bool isExpandedByDefault;
      [MarshalKey]
      public bool IsExpandedByDefault
      {
         get => isExpandedByDefault;
         set => SetProperty(ref isExpandedByDefault, value);
      }
      /// <summary>
      /// Only the message's boolean map is applied, through the keyed properties known to the
      /// marshaler.
      /// </summary>
      public override void ProcessDirtyItemMsgBooleans(ItemMsg itemMsg) => 
         Marshaler.UnmarshalKeyedProperties(itemMsg.Bools, this);

      /// <summary>
      /// Marshaled properties are applied first, then Description and SequenceId are read from the
      /// entity. A property missing from the entity leaves the current value unchanged.
      /// </summary>
      public void ProcessEntity(EntityParser entityParser)
      {
         Marshaler.UnmarshalIDataProperties(entityParser, this);
         ParseEntity(entityParser);
      }

      private void ParseEntity(EntityParser entityParser)
      {
         if (entityParser.TryGetPropertyValue("Description", out string value))
         {
            Description = value;
         }

         if (entityParser.TryGetPropertyValue("SequenceId", out int sequenceId))
         {
            SequenceId = sequenceId;
         }
      }
   }
}
