/*
 * Represents a flowsheet shape. Its owner collection is the owner's shape collection, and it can
 * push string and double changes to the server. UpdateShape calls GenerateUowToUpdateShape to wrap
 * the shape in a one-item unit-of-work message addressed by its owner, then passes it to
 * ServerFactory.ClientDataAccess. Both that access object and the LocalClientId from
 * ServerFactory.ClientDataModel are created lazily on their first use.
 */
using System.Collections.Generic;
using NextGenServices.Proxy.ISimSessionService;
using SimCentral.Client.DataServices.DataMarshaling;
using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.DataServices.DataModel
{
    public class Shape : GraphicalObject, ISimShape
    {
        #region Constructors

        public Shape(ISimObject owner, string name)
           : base(owner, name, "Shape")
        {

        }

        public Shape(ISimObject owner, Messages.ItemMsg item)
          : base(owner, item, "Shape")
        {

        }

        #endregion

        /// <summary>
        /// Property override that returns ShapeCollection from the parent Flowsheet instance.
        /// </summary>
        public override ISimObjectCollection OwnerCollection
        {
            // The explicit cast throws InvalidCastException if the owner does not implement
            // IFlowsheet.
            get { return ((IFlowsheet)Owner).GetShapes(); }
        }

        /// <summary>
        /// Should only be used to patch the back hull
        /// </summary>
        /// <returns></returns>
        public Messages.UnitOfWorkMsg GenerateUowToUpdateShape(Dictionary<string, string> strings, Dictionary<string, double> doubles)
        {
            // The caller's dictionaries are copied, so later changes to them do not affect the
            // message; ObjectRevision comes from ItemId.
            var itemMsg = new Messages.ItemMsg
            {
                ObjectId = ObjectId,
                Name = Name,
                ItemType = EOType,
                ObjectRevision = this.ItemId,
                Strings = strings != null ? new Dictionary<string, string>(strings) : null,
                Doubles = doubles != null ? new Dictionary<string, double>(doubles) : null
            };

            // In both branches Strings is rebuilt so that it always holds "LocalClientId". If the
            // caller's strings already contain that key, Dictionary.Add throws ArgumentException.
            if (strings != null)
            {
                itemMsg.Strings = new Dictionary<string, string>(strings);
                itemMsg.Strings.Add("LocalClientId", ServerFactory.ClientDataModel.LocalClientId);
            }
            else
            {
                itemMsg.Strings = new Dictionary<string, string>();
                itemMsg.Strings.Add("LocalClientId", ServerFactory.ClientDataModel.LocalClientId);
            }


            // The message takes its namespace, ids, original key, type and message id from the
            // owner, not from the shape, and carries the shape as its only dirty item.
            var msg = new Messages.UnitOfWorkMsg
            {
                Namespace = this.Owner.PrimaryKeyInfo.Namespace,
                TopObjectId = this.Owner.TopObjectId,
                ObjectId = this.Owner.ObjectId,
                NameKey = this.Owner.PrimaryKeyInfo.OriginalKey,
                ItemType = this.Owner.EOType,
                MessageId = this.Owner.UnitOfWorkId,
                DirtyItems = new Messages.ItemMsg[]
                {
                    itemMsg
                }
            };

            return msg;
        }

        /// <summary>
        /// Sends the UOW message to IRL to update back hull
        /// </summary>
        public virtual bool UpdateShape(Dictionary<string, string> strings, Dictionary<string, double> doubles)
        {
            bool result = false;

            var unitOfWorkMsg = GenerateUowToUpdateShape(strings, doubles);

            if (unitOfWorkMsg != null)
            {
                ServerFactory.ClientDataAccess.UpdateUnitOfWork(unitOfWorkMsg);
                // True only means the message was handed to UpdateUnitOfWork; no outcome from that
                // call is read here.
                result = true;
            }

            return result;
        }

        /// <summary>
        /// ToString implementation.
        /// </summary>
        /// <returns>Returns an empty string.</returns>
        public override string ToString()
        {
            // Returns an empty string rather than the name, so any display that relies on ToString
            // shows nothing.
            return string.Empty;
        }
    }
}
