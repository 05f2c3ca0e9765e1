/*
 * Contract for a sim object whose value can follow a global. It reports global and tracking state,
 * shape and specification, reads values whole or per array element, and copies values to or from
 * another trackable.
 */
namespace SimCentral.Server.SimulationBuilding.Interfaces
{
    using NextGenServices.Contract.ISimSessionService.Messages;
    using SimCentral.Server.Shared;

    /// <summary>
    /// This interface describes a trackable object.
    /// </summary>
    public interface ITrackable : ISimObject
    {
        IGlobalsContainer GetGlobalContainer();

        bool IsGlobal { get; }

        /// <summary>
        /// The attribute marks this as obsolete and directs callers to IsGlobal and
        /// IsTrackingGlobalOff instead.
        /// </summary>
        [System.Obsolete("IsTrackingGlobal is deprecated in perf. in perf, use IsGlobal and IsTrackingGlobalOff")]
        bool IsTrackingGlobal { get; set; }

        bool IsTrackingGlobalOff { get; set; }

        bool IsScalar { get; }

        bool IsCompositional { get; }

        bool Specified { get; }

        bool IsSetByUser { get; set; }

        bool CheckDimensionsForVectors(ITrackable vector);

        object GetValue(string arrayIndex);

        /// <summary>
        /// This is a bool-plus-out lookup by component name, whereas GetValue takes an array index
        /// string.
        /// </summary>
        bool TryGetArrayElementValue(string componentName, out object value);

        bool GetElementIsSetByUser(string componentName);

        void UpdateValueLocally(ITrackable trackable, bool isSetByUser, string arrayIndexName);

        void UpdateValueLocally(ITrackable trackable, bool isSetByUser);

        void CopyValue(ITrackable target);

        void UpdateBadgeColor();

        void UpdateIsTrackingGlobalOverridden();
    }
}
