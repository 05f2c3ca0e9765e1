/*
 * Contract for named settings: GetSetting takes a caller-supplied default of the requested type,
 * and SetSetting accepts any object.
 */
using System.ServiceModel;

namespace SimCentral.Server.IConfig.NuGet.ASB.SOAP.Common.Serialization
{
    public interface IAsbInterfaceSettings
    {
        T GetSetting<T>(string settingName, T defaultSetting);

        void SetSetting(string settingName, object setting);
    }
}
