/*
 * Gives string and NamedValue lists named ObservableCollection types that raise CollectionChanged
 * as items are added, removed or replaced.
 */
using System;
using SimCentral.Server.IConfig.NuGet.ASB.Base.V3.Data;

namespace SimCentral.Server.IConfig.NuGet.ASB.Common.Collections
{
    public class StringCollection : System.Collections.ObjectModel.ObservableCollection<string>
    {
    }

    public class NamedValueCollection : System.Collections.ObjectModel.ObservableCollection<NamedValue>
    {
    }
}
