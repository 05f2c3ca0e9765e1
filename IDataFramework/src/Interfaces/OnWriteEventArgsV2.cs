/*
 * Wraps a single WriteValue as event data, set once in the constructor and exposed through the
 * read-only Value property.
 */
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Contracts;
using System;
using IDataFramework.Common;


namespace IDataFramework.Interfaces
{
    public class OnWriteEventArgsV2 : EventArgs
    {
        private readonly WriteValue writeValue;
        public OnWriteEventArgsV2(WriteValue value)
        {
            this.writeValue = value;
        }

        public WriteValue Value { get { return this.writeValue; } }
    }
}
