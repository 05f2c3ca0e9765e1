using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using SimCentral.Server.LibraryManagement.Managers;
using SimCentral.Server.SimulationBuilding.Interfaces;
using Ixvoto.Utilities;
using SimCentral.Server.LibraryManagement.Interfaces;

namespace SimCentral.Server.SimulationBuilding.Engineering.Model
{
   /// <summary>
   /// Holds a value that follows TheDefault until it is explicitly set. ValueChanged fires whenever
   /// the stored value is changed through the properties.
   /// </summary>
   public class SwitchableValue<T> : ISwitchableValue<T>
   {
      #region Events

      /// <summary>
      /// Raised when the effective value changes
      /// </summary>
      [SuppressMessage("Microsoft.Design", "CA1009:DeclareEventHandlersCorrectly", Justification = "IConnectionModel defines the FxEventHandler that all use, delegate changes must be done in the interface")]
      public event EventHandler ValueChanged;

      #endregion

      #region Data

      private T theValue;
      private T theDefault;
      private bool useTheValue;

      #endregion

      #region Properties

      /// <summary>
      /// The default value, used while the value is tracking the default.
      /// </summary>
      public T TheDefault
      {
         get => theDefault;
         set
         {
            theDefault = value;

            // While tracking, a default change is copied to the stored value and raises
            // ValueChanged.
            if (!useTheValue)
               ChangeTheValue(theDefault);
         }
      }

      /// <summary>
      /// Whether the explicitly set value is used instead of the default.
      /// </summary>
      public bool UseTheValue
      {
         get => useTheValue;
         set
         {
            if (useTheValue != value)
            {
               useTheValue = value;
               // Switching back to tracking resets the stored value to the default. Switching to
               // the explicit value keeps whatever is stored, which is the last tracked default.
               if (!useTheValue)
                  ChangeTheValue(theDefault);
            }
         }
      }
      #endregion
      #region Constructors

      /// <summary>
      /// Initialize a new instance of the <see cref="SwitchableValue{T}"/> class. 
      /// </summary>
      public SwitchableValue()
      {
      }

      /// <summary>
      /// Initialize a new instance of the <see cref="SwitchableValue{T}"/> class. 
      /// </summary>
      /// <param name="value"></param>
      public SwitchableValue(T value)
      {
         theValue = value;
         theDefault = value;
         useTheValue = false;
      }

      /// <summary>
      /// Initialize a new instance of the <see cref="SwitchableValue{T}"/> class. 
      /// </summary>
      /// <param name="theDefault"></param>
      /// <param name="theValue"></param>
      public SwitchableValue(T theDefault, T theValue)
      {
         // Starts with the explicit value in use.
         this.theValue = theValue;
         this.theDefault = theDefault;
         useTheValue = true;
      }

      /// <summary>
      /// Initialize a new instance of the <see cref="SwitchableValue{T}"/> class with a specific switchable value.
      /// </summary>
      public SwitchableValue(SwitchableValue<T> original)
      {
         // The fields and properties are copied directly, so no event is raised.
         theValue = original.theValue;
         theDefault = original.TheDefault;
         useTheValue = original.UseTheValue;
      }

      #endregion

      #region Public Functions

      /// <summary>
      /// The effective value: the default while tracking it, otherwise the explicitly set value
      /// </summary>
      /// <returns></returns>
      public T Value
      {
         get => !UseTheValue
            ? TheDefault
            : theValue;
         set
         {
            // Setting a value equal to the stored one does nothing and does not stop tracking,
            // even if the stored value equals the default.
            if (!Equals(theValue, value))
            {
               UseTheValue = true;
               ChangeTheValue(value);
            }
         }
      }

      /// <summary>
      /// Changes the value and informs observers
      /// </summary>
      /// <param name="newValue"></param>  
      /// <returns></returns>
      private void ChangeTheValue(T newValue)
      {
         theValue = newValue;

         ValueChanged?.Invoke(this, null);
      }

      /// <summary>
      ///  method to convert this  object into a string
      /// </summary>
      /// <returns></returns>
      public override string ToString()
      {
         return StringUtilities
            .FormatWith("Value = {0}       theValue = {1}   theDefault = {2}   UseTheValue = {3}",
               Value, theValue, TheDefault, UseTheValue);
      }
      /// <summary>
      /// Set the value of the SwitchableValue object from a message string.
      /// </summary>
      /// <param name="msg"></param>
      public void LoadFrom(string msg)
      {
         if (string.IsNullOrEmpty(msg))
            throw new ArgumentNullException(nameof(msg), "Argument to LoadFrom is null or an empty string");
         if (msg == "Track_Default")
         {
            UseTheValue = false;
            return;
         }
         if (msg == "Stop_Tracking_Default")
         {
            UseTheValue = true;
            return;
         }
         // Any other text is converted using the current culture, so the decimal separator follows
         // the machine locale.
         Value = (T)Convert.ChangeType(msg, typeof(T), CultureInfo.CurrentCulture);
      }

      /// <summary>
      /// Copies values from source object
      /// </summary>
      /// <param name="original"></param>
      public void CopyFromSource(ISwitchableValue<T> original)
      {
         // This takes the effective Value of the source, not its stored value, so a tracking
         // source passes its default. No event is raised.
         theValue = original.Value;
         theDefault = original.TheDefault;
         useTheValue = original.UseTheValue;
      }

      /// <summary>
      /// Copies values from library source object
      /// </summary>
      /// <param name="original"></param>
      public void CopyFromSource(ILmSwitchableValue<T> original)
      {
         theValue = original.TheInternalDataValue;
         theDefault = original.TheDefault;
         useTheValue = original.UseTheValue;
      }

      /// <summary>
      /// Resets the switchable value according to the supplied new value
      /// </summary>
      /// <param name="newValue"></param>
      public void Reset(T newValue)
      {
         // The order matters. Setting the default first makes the stored value equal newValue, so
         // the Value setter finds nothing to change, and UseTheValue=false leaves the value
         // tracking the default.
         TheDefault = newValue;
         Value = newValue;
         UseTheValue = false;
      }

      #endregion
   }
}
