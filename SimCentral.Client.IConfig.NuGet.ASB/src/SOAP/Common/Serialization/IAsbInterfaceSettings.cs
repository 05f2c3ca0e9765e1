namespace SimCentral.Client.IConfig.NuGet.ASB.SOAP.Common.Serialization
{
    /// <summary>
    /// Named settings of an ASB interface, read with a default for a missing or unconvertible value.
    /// </summary>
    public interface IAsbInterfaceSettings
    {
        T GetSetting<T>(string settingName, T defaultSetting);

        void SetSetting(string settingName, object setting);
    }
}
