/*
 * Describes a port on a model: its connection count, whether it is a multi-port or a port element,
 * and its direction and orientation as strings, each setter raising a change notification through
 * SetProperty. Ports belong to their owning Model's PortInstances collection, and both
 * constructors assert that an owner model is present. A port can be built from its owner and name
 * or from a server ItemMsg, and clearing its children is its only preparation for deletion.
 */
using NextGenServices.Proxy.ISimSessionService.SimSessionService;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Client.DataServices.DataMarshaling;
using System.Text.Json;
using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.DataServices.DataModel.Instances
{
    using Ixvoto.Utilities;
    using SimCentral.Client.DataServices.Helpers;

    public class PortInstance : PortGraphicalObject, IPortInstance
    {
        private int connectionCount;
        private bool isMultiPort;
        private bool isPortElement;

        private string direction;
        private string orientation;

        public PortInstance(IModel owner, string name)
            : base(owner, name, "Model")
        {
            AssertInvariant();
        }

        /// <summary>
        /// Creates a PortInstance with the given data. The owner is the model that contains the port. The itemMsg
        /// should contain the data for the port instance.
        /// </summary>
        /// <param name="owner">The owner of this instance.</param>
        public PortInstance(IModel owner, ItemMsg item)
            : base(owner, "Model", item)
        {
            AssertInvariant();
        }

        public int ConnectionCount
        {
            get { return connectionCount; }
            set { SetProperty(ref connectionCount, value, nameof(ConnectionCount)); }
        }

        public bool IsMultiPort
        {
            get { return isMultiPort; }
            set { SetProperty(ref isMultiPort, value, nameof(IsMultiPort)); }
        }

        public bool IsPortElement
        {
            get { return isPortElement; }
            set { SetProperty(ref isPortElement, value, nameof(IsPortElement)); }
        }

        public string Direction
        {
            get { return direction; }
            set { SetProperty(ref direction, value, nameof(Direction)); }
        }

        public string Orientation
        {
            get { return orientation; }
            set { SetProperty(ref orientation, value, nameof(Orientation)); }
        }

        /// <summary>
        /// The cast only works when the owner is a concrete Model, which the assertion checks
        /// before the cast.
        /// </summary>
        public override ISimObjectCollection OwnerCollection
        {
            get
            {
                AssertUtilities.IsKindOf(Owner, typeof(Model));
                return ((Model)Owner).PortInstances;
            }
        }

        /// <summary>
        /// Deletion removes the port's children first; nothing else is torn down here.
        /// </summary>
        public override void PreDelete()
        {
            ClearChildren();
        }

        private void AssertInvariant()
        {
            // Classification may be unset yet; once set it must be PortInstance, and the value is
            // passed along as the assertion message.
            if (Classification != null)
            {
                AssertUtilities.IsTrue(Classification == "PortInstance", Classification);
            }

            // Unlike a connector, a port must have an owner: a null Owner fails this check.
            AssertUtilities.IsTrue(Owner is IModel);
        }
    }
}
