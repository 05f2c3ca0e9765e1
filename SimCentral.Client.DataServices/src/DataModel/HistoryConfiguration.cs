/*
 * Holds the history recording settings of a simulation: time range, frequency, point count,
 * multiple and tooltip. Values arrive from entity data through a marshaler. Edits to the point
 * count or the multiple are sent back as a one-entity list keyed to the simulation and pushed to
 * the server. IDataErrorInfo reports one shared Error string, which is cleared as soon as it is
 * read for either of those two properties.
 */
using NextGenServices.Proxy.ISimSessionService.SimSessionService;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Client.DataServices.DataMarshaling;
using SimCentral.Client.DataServices.DataModel.Abstract;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.EntityModel;

namespace SimCentral.Client.DataServices.DataModel
{
   public class HistoryConfiguration : SimObject, 
                                       System.ComponentModel.IDataErrorInfo
   {
      /// <summary>
      /// The type is always "History", whatever the caller.
      /// </summary>
      public HistoryConfiguration(ISimObject owner, string name) : base(owner, name, "History") {}

      private static readonly Marshaler Marshaler = new Marshaler(typeof(HistoryConfiguration));
      private double toDuration;
      [MarshalKey]
      public double FromDuration
      {
         get => fromDuration;
         set => SetProperty(ref fromDuration, value);
      }
      
      [MarshalKey]
      public double ToDuration
      {
         get => toDuration;
         set
         {
            // A zero is ignored as well as an unchanged value, so a zero duration never replaces
            // the current one.
            if (toDuration != value && value != 0)
            {
               SetProperty(ref toDuration, value);
            }
         }
      }

      private double frequency;
      [MarshalKey]
      public double Frequency
      {
         get => frequency;
         set
         {
            // Same rule as ToDuration: a zero frequency is dropped.
            if (frequency != value && value != 0)
            {
               SetProperty(ref frequency, value);
            }
         }
      }

      private int numberOfPoints;
      [MarshalKey]
      public int NumberOfPoints
      {
         get => numberOfPoints;
         set => SetProperty(ref numberOfPoints, value);
      }

      private double fromDuration;
      
      private int multiple;
      [MarshalKey]
      public int Multiple
      {
         get => multiple;
         set
         {
            if (multiple != value)
            {
               multiple = value;
               OnPropertyChanged(nameof(Multiple));
            }
         }
      }

      private string toolTip;
      [MarshalKey]
      public string ToolTip
      {
         get => toolTip;
         set
         {
            if (toolTip != value)
            {
               SetProperty(ref toolTip, value);
            }
         }
      }

      /// <summary>
      /// Builds a new one-item collection holding the owner on every call and asserts that the
      /// owner is a simulation.
      /// </summary>
      public override ISimObjectCollection OwnerCollection
      {
         get
         {
            var collection = new SimObjectCollection<ISimObject>();
            collection.Add(Owner);
            Ixvoto.Utilities.AssertUtilities.IsKindOf(Owner, typeof(ISimulation));
            return collection;
         }
      }
      
      /// <summary>
      /// Boolean and double dirty-item messages are ignored; marshaled values are applied through
      /// ProcessEntity.
      /// </summary>
      public override void ProcessDirtyItemMsgBooleans(ItemMsg itemMsg) {}
      public override void ProcessDirtyItemMsgDoubles(ItemMsg itemMsg) { }

      public void ProcessEntity(EntityParser entity) => Marshaler.UnmarshalIDataProperties(entity, this);

      /// <summary>
      /// Only NumberOfPoints and Multiple are handled. Any other property name leaves entity null,
      /// which the assertion below checks before anything is sent.
      /// </summary>
      public void Update(string propertyNameField, string propertyValueField, string clientId)
      {
         Entity entity = null;

         switch (propertyNameField)
         {
            case nameof(NumberOfPoints):
               entity = GetUpdatedEntity(nameof(NumberOfPoints), propertyValueField, clientId);
               break;

            case nameof(Multiple):
               entity = GetUpdatedEntity(nameof(Multiple), propertyValueField, clientId);
               break;
         }

         Ixvoto.Utilities.AssertUtilities.IsNotNull(entity);
         SetEntityData(entity);
      }

      /// <summary>
      /// The handle is keyed by Sim.ObjectId with source id 1, while the Id property carries this
      /// configuration's ObjectId. The new value and the client id both travel as UW-typed strings.
      /// </summary>
      private Entity GetUpdatedEntity(string propertyNameField, string propertyValueField, string clientId)
      {
         var entity = new Entity
         {
            handleField = new SourceHandle
            {
                  sourceIdField = 1,
                  keyField = new Value
                  {
                     dataTypeField = ValueDataType.UI8,
                     itemField = Sim.ObjectId
                  }
            },
            propertiesField = new[]
            {
               new Property
               {
                  nameField = "Id",
                  valueField = new Value
                  {
                     dataTypeField = ValueDataType.UI8,
                     itemField = ObjectId
                  }
               },
               new Property
               {
                  nameField = propertyNameField,
                  valueField = new Value
                  {
                     dataTypeField = ValueDataType.UW,
                     itemField = propertyValueField
                  }
               },
               new Property
               {
                  nameField = "ClientID",
                  valueField = new Value
                  {
                     dataTypeField = ValueDataType.UW,
                     itemField = clientId
                  }
               }
            }
         };
         return entity;
      }

      private static void SetEntityData(Entity entity)
      {
         EntityList entityList = new EntityList
         {
            entitiesField = new[] { entity }
         };

         // Wraps the single entity as an entity-list payload with an empty result, an unknown
         // state and a remaining count equal to the list length, here one.
         EntityData entityData = new EntityData
         {
            dataFormatField = EntityDataFormat.EntityList,
            itemFieldEntityList = entityList,
            operationResultField = new ArchestrAResult(),
            stateField = OperationState.Unknown,
            numberRemainingField = entityList.entitiesField.Length
         };

         ServerFactory.ClientDataAccess.SetEntityDataOnServer(new[] { entityData });
      }

      /// <summary>
      /// Shared by both validated properties, so whichever one reads it first consumes it.
      /// </summary>
      public string Error { get; set; }
      public string this[string columnName]
      {
         get
         {
            // Reading the error for NumberOfPoints or Multiple returns it and clears it, so a
            // message appears once. Any other column reports no error.
            switch (columnName)
            {
               case nameof(NumberOfPoints):
                  var error = Error;
                  Error = null;
                  return error;

               case nameof(Multiple):
                  var error1 = Error;
                  Error = null;
                  return error1;
            }

            return null;
         }
      }
   }
}
