/*
 * Describes a named common item, identified within its data source by a handle, whose RuntimeValue
 * can be pushed by Update, fetched by Read, or changed through Write.
 */
using System;

using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Contracts;

namespace IDataFramework.Interfaces
{
    public interface IDataCommonItemV2
    {
        event EventHandler<OnWriteEventArgsV2> OnWriteEvent;

        string Name { get; }
        ulong DataSourceHandle { get; }
        RuntimeValue Value { get; set; }

        void Update(RuntimeValue value);

        RuntimeValue Read();

        /// <summary>
        /// Takes a WriteValue rather than a RuntimeValue, the same type IDataSourceV2.Set receives.
        /// </summary>
        void Write(WriteValue valueWritten);
    }
}
