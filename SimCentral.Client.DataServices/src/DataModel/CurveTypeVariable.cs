namespace SimCentral.Client.DataServices.DataModel
{
   using System;

   using Ixvoto.Utilities;

   using SimCentral.Client.DataServices.DataMarshaling;
   using SimCentral.Client.DataServices.DataModel.Abstract;
   using SimCentral.Client.DataServices.Interfaces;

   using NextGenServices.Proxy.ISimSessionService;
   using NextGenServices.Proxy.ISimSessionService.SimSessionService;
   using NextGenServices.Contract.ISimSessionService.Messages;

   using SimCentral.Client.IDataAndIBrowse.Wrapper.Runtime;

   /// <summary>
   /// Allows the user to specify a curve type variables - independent, dependent, or parametric.
   /// </summary>
   
   public class CurveTypeVariable : Variable, ICurveTypeVariable
   {
      /// <summary>
      /// Backing field for interpolationType.
      /// </summary>
      private InterpolationTypes interpolationType;

      /// <summary>
      /// Built once per type, so the MarshalKey attributes of this class are read a single time.
      /// </summary>
      private static readonly Marshaler Marshaler = new Marshaler(typeof(CurveTypeVariable));

      /// <summary>
      /// Backing field to common image flag.
      /// </summary>
      private bool commonImage;

      /// <summary>
      /// Backing field for Show Curve Set flag.
      /// </summary>
      private bool showCurveSet;

      /// <summary>
      /// Initializes a new instance of the <see cref="CurveTypeVariable"/> class.
      /// Used by the data server to create the object, specifying creation by inference type.
      /// </summary>
      /// <param name="owner">Assigns the curve variable to a curve type.</param>
      /// <param name="name">Sets the curve variable's name.</param>
      /// <param name="type">Determines the type of the curve variable, dependent, independant, or parametric.</param>

      public CurveTypeVariable(ICurveType owner, string name, CurveVariableType type)
         : base(owner, name, "CurveTypeVariable")
      {
         // The type is fixed here and decides which owner collection this variable belongs to.
         this.CurveVariableType = type; // depends upon constructor parameter
      }

      /// <summary>
      /// Initializes a new instance of the <see cref="CurveTypeVariable"/> class from a serialized item
      /// </summary>
      /// <param name="owner">Assigns the Curve Variable to a curve type.</param>
      /// <param name="item">Takes the item message from serialization and rebuilds the curve variable from it.</param>
      /// <param name="type">Determines the type of the curve variable, dependent, independant, or parametric.</param>

      public CurveTypeVariable(ICurveType owner, ItemMsg item, CurveVariableType type)
         : base(owner, "CurveTypeVariable", item)
      {
         this.CurveVariableType = type; // depends upon constructor parameter
      }

      /// <summary>
      /// Gets or sets the variable interpolation type.
      /// </summary>
      [MarshalKey("InterpolationType")] // key does not match property name
      public string InterpolationTypeString
      {
         get
         {
            return this.InterpolationType.ToString();
         }

         set
         {
            if (Enum.TryParse(value, out InterpolationTypes tempInterpolationType))
            {
               this.InterpolationType = tempInterpolationType;
            }
         }
      }

      /// <summary>
      /// Gets or sets the Common Image flag of the variable.
      /// </summary>
      [MarshalKey]
      public bool CommonImage
      {
         get
         {
            return this.commonImage;
         }

         set
         {
            this.SetProperty(ref this.commonImage, value);
         }
      }

      /// <summary>
      /// Gets or sets the Show Curve Set flag of the variable.
      /// </summary>
      [MarshalKey]
      public bool ShowCurveSet
      {
         get
         {
            return this.showCurveSet;
         }

         set
         {
            this.SetProperty(ref this.showCurveSet, value);
         }
      }

      /// <summary>
      /// Gets curve variable type
      /// </summary>
      /// <value>
      /// The curve variable type.
      /// </value>
      public CurveVariableType CurveVariableType { get; private set; }

      /// <summary>
      /// Gets or sets the variable interpolation type.
      /// </summary>
      public InterpolationTypes InterpolationType
      {
         get
         {
            return this.interpolationType;
         }

         set
         {
            this.SetProperty(ref this.interpolationType, value);
         }
      }

      /// <summary>
      /// Gets the collection owning the variable
      /// </summary>
      /// <value>Collection owning the variable.</value>
      public override ISimObjectCollection OwnerCollection
      {
         get
         {
            // This check runs before the cast. If the owner is not an ICurveType, the cast on the
            // next line would throw anyway.
            AssertUtilities.IsKindOf(this.Owner, typeof(ICurveType));

            var curveType = (ICurveType)this.Owner;
            switch (this.CurveVariableType)
            {
               case CurveVariableType.Dependent:
                  return curveType.DependentVariables;
               case CurveVariableType.Parametric:
                  return curveType.ParametricVariables;
               case CurveVariableType.Independent:
               // An unknown type falls back to the independent collection.
               default:
                  return curveType.IndependentVariables;
            }
         }
      }

      /// <summary>
      /// Processes updates from the server.
      /// </summary>
      /// <param name="itemMsg">Item message containing updated data.</param>

      public override void ProcessDirtyItemMsgStrings(ItemMsg itemMsg)
      {
         // Update base object.
         base.ProcessDirtyItemMsgStrings(itemMsg);

         // Update specialized class members.
         Marshaler.UnmarshalKeyedProperties(itemMsg.Strings, this);
      }

      /// <inheritdoc />
      public override void ProcessDirtyItemMsgBooleans(ItemMsg itemMsg)
      {
         // Update base object.
         base.ProcessDirtyItemMsgBooleans(itemMsg);

         // Update specialized class members.
         Marshaler.UnmarshalKeyedProperties(itemMsg.Bools, this);
      }
   }
}
