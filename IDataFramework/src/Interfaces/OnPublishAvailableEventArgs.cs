/*
 * Carries a collection of PublishItemValue entries as event data, returning the same collection
 * instance given to the constructor through a read-only property.
 */
using System;
using System.Collections.Generic;
using IDataFramework.Common;

namespace IDataFramework.Interfaces
{
    public class OnPublishAvailableEventArgs : EventArgs
    {
        private readonly ICollection<PublishItemValue> publishItemValues;

        public OnPublishAvailableEventArgs(ICollection<PublishItemValue> values)
        {
            this.publishItemValues = values;
        }

        public ICollection<PublishItemValue> PublishItemValues { get { return this.publishItemValues; } }
    }
}
