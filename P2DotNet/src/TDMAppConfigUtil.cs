using System;
using System.Reflection;
using System.IO;
using System.Collections;
using System.Linq;



using System.Configuration;



/// <summary>
/// This class is providing functionality to access local TDMAppSetting.config file.
/// </summary>
public class TDMAppConfigUtil
{
    /// <summary>
    /// Option information that can be fetched from AppConfig input file.
    /// </summary>
    public enum FeatureOptionInfo
    {
        ShareUserLibrary,            // Determines whether to share User Library 
        DefaultLibFileRegistration,  // Determines whether to perform default Lib file registration or not
        StandardLicensingCheck,      // Determines whether to perform standard licensing check or not
        DefaultDiagnosticLogFile,    // Determines whether to perform default diagnostic file storage or not
        EnableDiagnosticLogFile,      // Determines whether to enable support of diagnostic log file or not
        EnableCopyPaste,            // Determines whether to enable copy paste option or not
        ENTHALPYREFERENCE,          // Determines whether pure component enthalpy follows the mixture reference scheme
        RegCompLib,                 // Determines whether the RegCompLib.exe library registration utility is supported
        OPT_KIJ_TEMPDEPENDENT,      // Determines whether temperature-dependent binary parameters can be entered as a table
        ALLOW_TDM_XML_WRITE         // Determines whether TDM.xml is used where it is given, rather than a copy in the user config folder
    }

    /// <summary>
    /// Path information that can be fetched from AppConfig input file.
    /// </summary>
    public enum PathInfo
    {
        SystemLibrary,      // System Library
        UserLibrary,        // User Library
        CorporateLibrary,   // Corporate Library
        SharedLibrary       // Shared Library
    }

    /// <summary>
    /// Description that can be fetched from AppConfig input file.
    /// </summary>
    public enum DescInfo
    {
        ProductName     // Product name
    }

    // Member variable
    private Hashtable mapLibfileToFolderpath;
    private Hashtable mapLibconfigToFolderpath;
    private Hashtable mapFeatureoptionToAccess;
    private Hashtable mapDescInfo;

    // singleton instance of the TDMAppConfigUtil class
    static private TDMAppConfigUtil _instance;

    /// <summary>
    /// Get the instance of a class
    /// </summary>
    public static TDMAppConfigUtil GetInstance()
    {
        // The singleton check is unsynchronized, so two threads calling this at first use can each
        // build an instance; the settings are read once, at construction.
        if (_instance == null)
            _instance = new TDMAppConfigUtil();

        return _instance;
    }

    /// <summary>
    /// Get the Library file path based on Library type provided
    /// </summary>
    public bool GetLibfileFolderpath(PathInfo libType, out string folderPath)
    {
        // Absent keys mean the setting was missing from the application settings; callers get null
        // and false rather than an exception.
        bool found = mapLibfileToFolderpath.ContainsKey(libType);
        if (found)
            folderPath = mapLibfileToFolderpath[libType].ToString();
        else
            folderPath = null;

        return found;
    }

    /// <summary>
    /// Get the Library config path based on Library type provided
    /// </summary>
    public bool GetLibconfigFolderpath(PathInfo libType, out string folderPath)
    {
        bool found = mapLibconfigToFolderpath.ContainsKey(libType);
        if (found)
            folderPath = mapLibconfigToFolderpath[libType].ToString();
        else
            folderPath = null;

        return found;
    }

    /// <summary>
    /// check whether a option is Enabled or not
    /// </summary>
    public bool IsOptionEnabled(FeatureOptionInfo option)
    {
        // Every option is added by the constructor, so the lookup normally succeeds; a missing
        // entry still reads as disabled.
        bool found = mapFeatureoptionToAccess.ContainsKey(option);
        if (found)
            found = (bool)(mapFeatureoptionToAccess[option]);

        return found;
    }

    /// <summary>
    /// Get the description data based on description key provided
    /// </summary>
    public bool GetDescDtls(DescInfo descInfoKey, out string descData)
    {
        bool found = mapDescInfo.ContainsKey(descInfoKey);
        if (found)
            descData = mapDescInfo[descInfoKey].ToString();
        else
            descData = null;

        return found;
    }

    /// <summary>
    /// constructor of the class
    /// </summary>
    private TDMAppConfigUtil()
    {
        // All four maps are filled here once and never changed afterwards, so later edits to the
        // settings are not seen by this instance.
        mapLibfileToFolderpath = new Hashtable();
        mapLibconfigToFolderpath = new Hashtable();
        mapFeatureoptionToAccess = new Hashtable();
        mapDescInfo = new Hashtable();

        object pathVal;
        PathInfo[] eValues = (PathInfo[])Enum.GetValues(typeof(PathInfo));
        foreach (PathInfo eName in eValues)
        {
            // Only keys present in the settings are added, so a path kind with no key makes the
            // getter return false.
            if (GetLibfileFolderpathInfo(eName, out pathVal))
            {
                mapLibfileToFolderpath.Add(eName, pathVal);
            }

            if (GetLibconfigFolderpathInfo(eName, out pathVal))
            {
                mapLibconfigToFolderpath.Add(eName, pathVal);
            }
        }

        // Every option gets an entry, either the configured value or its default, so the map
        // always holds all enum values.
        FeatureOptionInfo[] eOptions = (FeatureOptionInfo[])Enum.GetValues(typeof(FeatureOptionInfo));
        foreach (FeatureOptionInfo eOptionName in eOptions)
        {
            mapFeatureoptionToAccess.Add(eOptionName, IsFeatureOptionEnabled(eOptionName));
        }

        DescInfo[] eDescInfos = (DescInfo[])Enum.GetValues(typeof(DescInfo));
        foreach (DescInfo eDes in eDescInfos)
        {
            if (GetDescInfo(eDes, out pathVal))
                mapDescInfo.Add(eDes, pathVal);
        }

    }

    /// <summary>
    /// Get the path based on Library type provided
    /// </summary>
    private bool GetLibfileFolderpathInfo(PathInfo folderPath, out object pathVal)
    {
        // These placeholders only satisfy definite assignment; on success both are overwritten.
        pathVal = "N/A";
        string strPathKey = "N/A";
        switch (folderPath)
        {
            case PathInfo.SystemLibrary:
                strPathKey = "systemLibFolderPath";
                break;

            case PathInfo.UserLibrary:
                strPathKey = "userLibFolderPath";
                break;

            case PathInfo.CorporateLibrary:
                // CorporateLibrary and SharedLibrary both read the system library key, so they
                // resolve to the same folder as SystemLibrary.
                strPathKey = "systemLibFolderPath";
                break;

            default:
                strPathKey = "systemLibFolderPath";
                break;
        }


        if (TryFetchData(strPathKey, ref pathVal))
        {
            // Relative to execution folder..
            if (pathVal.ToString().StartsWith(".."))
            {
                // A value starting with ".." is resolved against the folder holding
                // this assembly, e.g. bin at C:\App\bin and "..\Lib" gives C:\App\bin\..\Lib, which
                // GetFullPath then reduces to C:\App\Lib.
                string binFolder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                pathVal = Path.Combine(binFolder, pathVal.ToString());
            }
            // End of Relative to execution folder..

            pathVal = Path.GetFullPath(Environment.ExpandEnvironmentVariables(pathVal.ToString()));
            return true;
        }

        return false;

    }

    /// <summary>
    /// Get the Library config file path based on Library type provided
    /// </summary>
    private bool GetLibconfigFolderpathInfo(PathInfo folderPath, out object pathVal)
    {
        pathVal = "N/A";
        string strPathKey = "N/A";
        switch (folderPath)
        {
            case PathInfo.SystemLibrary:
                strPathKey = "systemConfigFilesFolderPath";
                break;

            case PathInfo.UserLibrary:
                strPathKey = "userConfigFilesFolderPath";
                break;

            case PathInfo.CorporateLibrary:
                strPathKey = "corporateConfigFilesFolderPath";
                break;

            default:
                // SharedLibrary falls through to the system config folder key.
                strPathKey = "systemConfigFilesFolderPath";
                break;
        }


        if (TryFetchData(strPathKey, ref pathVal))
        {
            // Config folder values get no ".." handling here, so a relative value resolves against
            // the current working directory instead.
            pathVal = Path.GetFullPath(Environment.ExpandEnvironmentVariables(pathVal.ToString()));
            return true;
        }

        return false;

    }

    /// <summary>
    /// check whether option is enabled or not
    /// </summary>
    private bool IsFeatureOptionEnabled(FeatureOptionInfo featureOption)
    {
        // Any value other than "false" in any letter case counts as enabled, so "no" or "0" still
        // turn an option on.
        object objOpt = true;
        string strOptionKey = "";
        // default value
        bool defOption = true;

        switch (featureOption)
        {
            case FeatureOptionInfo.ShareUserLibrary:
                strOptionKey = "shareUserLibrary";
                break;

            case FeatureOptionInfo.DefaultLibFileRegistration:
                strOptionKey = "defaultLibFileRegistration";
                break;

            case FeatureOptionInfo.StandardLicensingCheck:
                // These options default to off when the key is missing; the rest default to on.
                strOptionKey = "enableStdLicenseCheck";
                // default value changes
                defOption = false;
                break;

            case FeatureOptionInfo.DefaultDiagnosticLogFile:
                strOptionKey = "defaultDiagnosticLogFile";
                break;

            case FeatureOptionInfo.EnableDiagnosticLogFile:
                strOptionKey = "enableDiagnosticLogFile";
                // default value changes
                defOption = false;
                break;

            case FeatureOptionInfo.EnableCopyPaste:
                strOptionKey = "enableCopyPaste";
                // default value changes
                defOption = false;
                break;

            case FeatureOptionInfo.ENTHALPYREFERENCE:
                strOptionKey = "enableEnthalpyReference";
                break;

            case FeatureOptionInfo.RegCompLib:
                strOptionKey = "enableRegCompLib";
                break;

            case FeatureOptionInfo.OPT_KIJ_TEMPDEPENDENT:
                strOptionKey = "enableKijTempDependent";
                break;

            case FeatureOptionInfo.ALLOW_TDM_XML_WRITE:
                strOptionKey = "allowTdmXmlWrite";
                break;
        }


        if (TryFetchData(strOptionKey, ref objOpt))
        {
            // if value is present in AppConfig file
            if (objOpt.ToString().ToUpper().Equals("FALSE"))
                return false;
            else
                return true;
        }
        else
            // if value is not present in AppConfig file return default value
            return defOption;

    }

    /// <summary>
    /// Get the description value for the description key provided
    /// </summary>
    private bool GetDescInfo(DescInfo descInfo, out object retVal)
    {
        retVal = "N/A";
        string keyVal = "N/A";
        switch (descInfo)
        {
            case DescInfo.ProductName:
                keyVal = "productName";
                break;
        }


        if (TryFetchData(keyVal, ref retVal))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// This method will check for the existence of a key and return FALSE
    /// or TRUE accordingly. If key exists the value will be available in keyValue variable
    /// </summary>
    /// <param name="keyName">The name of the key to be read from config file</param>
    /// <param name="keyValue">Optional. If specified will give you the value for key specified</param>
    /// <returns>true if key available</returns>
    private bool TryFetchData(string keyName, ref object keyValue)
    {
        // Appsettings may not be present if config file is not registered
        string strValue = ConfigurationManager.AppSettings[keyName];

        // A missing key yields null from AppSettings, while an empty value is still returned as
        // found.
        if (strValue != null)
        {
            keyValue = strValue;
            return true;
        }

        return false;
    }


}
