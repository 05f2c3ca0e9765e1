using System;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V3.Contracts;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Common.Collections;

namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V3.Common
{
    public interface IArchestrAServiceProxy
    {
    }
}
