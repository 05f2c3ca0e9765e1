using JetBrains.Annotations;
using SimCentral.Server.Shared;

namespace SimCentral.Server.LibraryManagement.Interfaces
{
    /// <summary>
    /// Holds a value and an indicator that tells us whether we use the value or just the default.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public interface ILmSwitchableValue<T>
    {
        /// <summary>
        /// Resets to newValue, which must not be null.
        /// </summary>
        void Reset([NotNull] T newValue);

        /// <summary>
        /// When false, the default is used in place of Value.
        /// </summary>
        bool UseTheValue { get; set; }

        /// <summary>
        /// All values held here must not be null.
        /// </summary>
        [NotNull]
        T TheDefault { get; set; }
        [NotNull]
        T Value { get; set; }

        [NotNull]
        T TheInternalDataValue { get; set; }

        [NotNull]
        T TheInternalDefaultValue { get; set; }

        /// <summary>
        /// Loads the state from a message string.
        /// </summary>
        void LoadFrom(string msg);
    }
}
