/*
 * An observable list of strings, carrying import file paths and desired property names.
 */
using SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data;
using System;

namespace SimCentral.Client.IConfig.NuGet.ASB.Common.Collections
{
    public class StringCollection : System.Collections.ObjectModel.ObservableCollection<string>
    {
    }
}
