/*
 * Represents a connector model that links a from-port to a to-port, held as a name and an id for
 * each end; every setter goes through SetProperty so changes raise notifications. It builds server
 * messages for the connector: a graphics-only update keyed for the parent canvas, one built from a
 * GraphicalContainerInfo that can also be wrapped in a unit of work and sent, and a delete message
 * tagged as a connector. Both constructors check that any Implementation is Connector and that any
 * owner is a model.
 */
using System;
using System.Collections.Generic;
using NextGenServices.Proxy.ISimSessionService.SimSessionService;
using NextGenServices.Contract.ISimSessionService.Messages;
using System.Threading.Tasks;
using SimCentral.Client.DataServices.Helpers;
using SimCentral.Client.DataServices.DataMarshaling;
using System.Text.Json;
using System.Text.Json.Nodes;
using Ixvoto.Utilities.Utilities;
using Ixvoto.Utilities;
using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.DataServices.DataModel.Instances
{
    public class ConnectorInstance : Model, IConnectorInstance
    {
        private string fromPort;
        private long fromPortId;
        private string toPort;
        private long toPortId;

        /// <summary>
        /// Runs the invariant check after the base Model constructor has set owner, name and type.
        /// </summary>
        public ConnectorInstance(IModel owner, string name, string type)
        : base(owner, name, type)
        {
            AssertInvariant();
        }

        /// <summary>
        /// Chains to the three-argument constructor with type Model, so the invariant check runs
        /// twice on this path.
        /// </summary>
        public ConnectorInstance(IModel owner, string name)
        : this(owner, name, "Model")
        {
            AssertInvariant();
        }

        public string FromPort
        {
            get => fromPort;
            set => SetProperty(ref fromPort, value, nameof(FromPort));
        }

        public long FromPortId
        {
            get => fromPortId;
            set => SetProperty(ref fromPortId, value, nameof(FromPortId));
        }

        public string ToPort
        {
            get => toPort;
            set => SetProperty(ref toPort, value, nameof(ToPort));
        }

        public long ToPortId
        {
            get => toPortId;
            set => SetProperty(ref toPortId, value, nameof(ToPortId));
        }

        /// <summary>
        /// A connector with no owner is always editable; otherwise it follows its owner.
        /// </summary>
        public override bool Editable => Owner == null || Owner.Editable;

        /// <summary>
        /// Graphic updates go to the object registered under ParentCanvas; a missing one throws
        /// instead of being skipped.
        /// </summary>
        public override Task UpdateGraphicalObject(IReadOnlyDictionary<string, string> stringData, IReadOnlyDictionary<string, int> intData, IReadOnlyDictionary<string, double> doubleData)
        {
            var graphicalObject = GetGraphicalObject("ParentCanvas");
            graphicalObject.ThrowIfNullArgument(nameof(graphicalObject));
            return graphicalObject.UpdateGraphicalObject(stringData, intData, doubleData);
        }

        /// <summary>
        /// Builds a message with a fresh Strings dictionary, copying the graphic strings with their
        /// keys reformatted for the parent canvas object.
        /// </summary>
        public ItemMsg GenerateItemMsgForConnectorPropertiesChange(IReadOnlyDictionary<string, string> graphicStrings)
        {
            ItemMsg itemMsg = UowUtilities.CreateItemMsg(this);
            itemMsg.Strings = new Dictionary<string, string>();

            UowUtilities.AddWithKeyFormatting(graphicStrings, itemMsg.Strings, UowUtilities.GraphicObjectParentCanvasFormatting);
            return itemMsg;
        }

        /// <summary>
        /// Generates the <see cref="ItemMsg"/> for a graphical connector based on the passed in <paramref name="connectorInfo"/>
        /// </summary>
        public ItemMsg GenerateItemMsgForConnectorPropertiesChange(GraphicalContainerInfo connectorInfo)
        {
            return connectorInfo.UpdateItemMessage(UowUtilities.CreateItemMsg(this));
        }

        /// <summary>
        /// Returns false without contacting the server when no unit of work can be created;
        /// otherwise sends a single dirty item and returns the server's result.
        /// </summary>
        public async Task<bool> GenerateItemMsgForConnectorPropertiesChangeAndSendToServer(GraphicalContainerInfo connectorInfo)
        {
            connectorInfo.ThrowIfNullArgument(nameof(connectorInfo));
            UnitOfWorkMsg uowMsg = this.CreateUowMsg();
            bool result = false;
            if (uowMsg != null)
            {
                uowMsg.DirtyItems = new ItemMsg[] { GenerateItemMsgForConnectorPropertiesChange(connectorInfo) };
                // ConfigureAwait(false) lets the rest of the method resume off the caller's
                // synchronization context.
                result = await this.RequestServerUpdate(uowMsg).ConfigureAwait(false);
            }
            return result;
        }

        protected override ItemMsg GenerateItemMsgForDelete()
        {
            // Relies on the base delete message already having a Strings dictionary to add to.
            ItemMsg itemMsg = base.GenerateItemMsgForDelete();
            itemMsg.Strings.Add("Implementation", "Connector");
            return itemMsg;
        }

        private void AssertInvariant()
        {
            // Implementation may still be unset during construction; it is checked only once it
            // has a value.
            if (Implementation != null)
            {
                AssertUtilities.AreEqual("Connector", Implementation);
            }

            if (Owner != null)
            {
                AssertUtilities.IsTrue(Owner is IModel);
            }
        }
    }
}
