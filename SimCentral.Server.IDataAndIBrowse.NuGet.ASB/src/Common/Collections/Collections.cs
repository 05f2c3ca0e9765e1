/*
 * Typed collections of strings and unsigned 64-bit integers that raise change notifications when
 * items are added, removed or replaced.
 */
using System;

namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Common.Collections
{
    public class StringCollection : System.Collections.ObjectModel.ObservableCollection<string>
    {
    }

    public class UInt64Collection : System.Collections.ObjectModel.ObservableCollection<ulong>
    {
    }
}
