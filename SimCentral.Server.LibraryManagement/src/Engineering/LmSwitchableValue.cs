using System;
using System.Globalization;
using Ixvoto.Utilities;
using SimCentral.Server.LibraryManagement.Interfaces;

namespace SimCentral.Server.LibraryManagement.Engineering
{
    /// <summary>
    /// A Library Management class used to create a value which can be switched between using a
    /// default and a value that is modified (typically via XML Model definition). This class is used
    /// for a wide range of basic types.
    /// </summary>
    /// <typeparam name="T">The type of value being supported by the generic.</typeparam>
    public class LmSwitchableValue<T> : ILmSwitchableValue<T>
    {
        /// <summary>
        /// Gets or sets the internal data value, as opposed to the special common one which
        /// represents the default and data state.
        /// </summary>
        /// <value>
        /// The internal data value.
        /// </value>
        public T TheInternalDataValue { get; set; }

        /// <summary>
        /// Gets / sets the the Default
        /// </summary>
        public T TheDefault
        {
            get
            {
                return TheInternalDefaultValue;
            }
            set
            {
                TheInternalDefaultValue = value;
                if (!useTheValue)
                {
                    ChangeTheValue(TheInternalDefaultValue);
                }
            }
        }

        /// <summary>
        /// Gets the internal default value, as opposed to the special common one which
        /// represents the default and data state.
        /// </summary>
        /// <value>
        /// The internal default value.
        /// </value>
        public T TheInternalDefaultValue { get; set; }

        /// <summary>
        /// Gets / sets whether the value is used instead of the default.
        /// </summary>
        public bool UseTheValue
        {
            get
            {
                return useTheValue;
            }
            set
            {
                if (useTheValue != value)
                {
                    useTheValue = value;
                    if (!useTheValue)
                    {
                        ChangeTheValue(TheInternalDefaultValue);
                    }
                }
            }
        }

        /// <summary>
        /// Changes only the value and raises the <see cref="ValueChanged"/> event.
        /// </summary>
        /// <param name="newValue">The new value.</param>
        private void ChangeTheValue(
            T newValue)
        {
            TheInternalDataValue = newValue;
            if (ValueChanged != null)
            {
                ValueChanged(this, null);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LmSwitchableValue{T}"/> class.
        /// </summary>
        public LmSwitchableValue()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LmSwitchableValue{T}"/> class.
        /// </summary>
        /// <param name="value">The theValue</param>
        public LmSwitchableValue(T value)
        {
            TheInternalDataValue = value;
            TheInternalDefaultValue = value;
            useTheValue = false;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LmSwitchableValue{T}"/> class.
        /// </summary>
        /// <param name="theDefault">The default value provided on creation.</param>
        /// <param name="theValue">The value to be used to create the data point.</param>
        public LmSwitchableValue(
            T theDefault,
            T theValue)
        {
            TheInternalDataValue = theValue;
            TheInternalDefaultValue = theDefault;
            useTheValue = true;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LmSwitchableValue{T}"/> class.
        /// </summary>
        /// <param name="original">The original that should be used to create the copy.</param>
        public LmSwitchableValue(
            LmSwitchableValue<T> original)
        {
            TheInternalDataValue = original.TheInternalDataValue;
            TheInternalDefaultValue = original.TheDefault;
            useTheValue = original.UseTheValue;
        }

        /// <summary>
        /// Occurs when the value changes.
        /// </summary>
        public event EventHandler ValueChanged;

        /// <summary>
        /// Gets the current T as defined by the value.
        /// </summary>
        public T Value
        {
            get => UseTheValue ? TheInternalDataValue : TheDefault;
            set
            {
                if (!Equals(TheInternalDataValue, value))
                {
                    useTheValue = !Equals(TheInternalDefaultValue, value);
                    ChangeTheValue(value);
                }
            }
        }

        public override string ToString()
        {
            return StringUtilities.FormatWith(
                "Value = {0}       theValue = {1}   theDefault = {2}   UseTheValue = {3}",
                new object[] { Value, TheInternalDataValue, TheDefault, UseTheValue });
        }

        public void LoadFrom(string msg)
        {
            if (string.IsNullOrEmpty(msg))
            {
                throw new ArgumentNullException("msg", "Argument to LoadFrom is null or an empty string");
            }

            if (msg == "Track_Default")
            {
                UseTheValue = false;
            }
            else if (msg == "Stop_Tracking_Default")
            {
                UseTheValue = true;
            }
            else
            {
                Value = (T)Convert.ChangeType(msg, typeof(T), CultureInfo.CurrentCulture);
            }
        }

        public void CopyFromSource(ILmSwitchableValue<T> original)
        {
            TheInternalDataValue = original.TheInternalDataValue;
            TheInternalDefaultValue = original.TheDefault;
            useTheValue = original.UseTheValue;
        }

        // Just a variable to contain the UseTheValue state.
        public bool useTheValue;

        public void Reset(T newValue)
        {
            TheDefault = newValue;
            Value = newValue;
            UseTheValue = false;
        }
    }
}
