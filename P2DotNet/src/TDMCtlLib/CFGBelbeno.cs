/*
 * Declares a config entry with name, location, type and primary flag, plus deserialize, which
 * returns XML through an out string, and serialize, which takes a file name and XML.
 */
using System;

namespace TDMCtlLib
{
    /// <summary>
    /// Interface class for CFGCtl.
    /// </summary>
    public interface CFGBelbeno
    {
        CFGBelbeno getInstance();

        string Name { get; set; }

        string Location { get; set; }

        string Type { get; set; }

        bool IsPrimary { get; set; }

        bool deserialize(string libDesc, out string xmlStr);
        void serialize(string userCfgFile, string xmlStr);
    }
}
