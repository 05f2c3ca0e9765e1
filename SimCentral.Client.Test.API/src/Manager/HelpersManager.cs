/*
 * Exposes two helper operations, resolving a special folder path and reading the product version,
 * as exported methods of the "Helpers" manager. Each method reads named members off a dynamic
 * input object and casts them. It then runs the real work inside Waiter.ExecuteTask with the
 * caller's timeout and returns the awaited value as object. GetFolderFullPath first turns the
 * folderId text into a FolderId and then dispatches on it. The class keeps no state between calls.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Concurrent;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Reflection;
using Ixvoto.Utilities;
using Newtonsoft.Json;


namespace SimCentral.Client.Test.API.Manager
{
    [ExportManager("Helpers", "")]
    public class HelpersManager : IHelper
    {
        /// <summary>
        /// Marks this parameterless constructor as the one MEF uses when composing the exported
        /// manager.
        /// </summary>
        [ImportingConstructor]
        internal HelpersManager() { }

        /// <summary>
        /// The names here are what the folderId string is parsed against. A new member also needs
        /// its own switch case in GetFolderFullPath, or it falls to the default branch and throws.
        /// </summary>
        public enum FolderId
        {
            ThpServerUserLibFolder
        }

        #region GetFolderFullPath
        [ExportMethod("Return the full file path for a special folder. " +
            "Currently, this method supports only the <b>userlib</b> folder defined in the THPServer.dll.config file in " +
            "the MELNOVO Process Simulation installation. Essentially, this method provides the location where thermodynamic " +
            "data, such as .lb1 and .lb2 files, is stored.")]
        [MethodParameter("folderId: string", "Indicate which folder the call wants. Currently, this parameter " +
            "supports only a value of \"ThpServerUserLibFolder\".")]
        [MethodParameter("folderInfo: string", "Any additional information needed to locate the folder. This should be the " +
            "full file path of the THPServer.dll.config file.")]
        [MethodParameter("timeOut: number", " The timeout for the operation to complete.")]
        [MethodReturn("string", "The full file path of the folder.")]
        [MethodExample(@"
[[[examplefile]]]
<code lang=""python"">
    #Example 1
    import os
    userProfile = os.environ.get(""localappdata"")
    configPath = userProfile + ""\\ZaldeLin\\SimCentral\\Server\\THPServer.dll.config""
    thDataFolder = hm.GetFolderFullPath(""ThpServerUserLibFolder"", configPath).Result
    print(thDataFolder)


    #Example 2
    import os
    userProfile = os.environ.get(""localappdata"")
    configPath = userProfile + ""\\ZaldeLin\\SimCentral\\Server\\THPServer.dll.config""
    thDataFolder = hm.GetFolderFullPath(""ThpServerUserLibFolder"", configPath, 50000).Result
    print(thDataFolder)
</code>
<code lang=""cs"">
    //Example 1
    using System;
    var userProfile = Environment.GetEnvironmentVariable(""localappdata"");
    var configPath = userProfile + ""\\ZaldeLin\\SimCentral\\Server\\THPServer.dll.config"";
    var thDataFolder = await hm.GetFolderFullPath(""ThpServerUserLibFolder"", configPath);
    Console.WriteLine(thDataFolder);


    //Example 2
    using System;
    var userProfile = Environment.GetEnvironmentVariable(""localappdata"");
    var configPath = userProfile + ""\\ZaldeLin\\SimCentral\\Server\\THPServer.dll.config"";
    var thDataFolder = await hm.GetFolderFullPath(""ThpServerUserLibFolder"", configPath, 50000);
    Console.WriteLine(thDataFolder);
</code>
<para>
    Example 1 gets the full file path of the <b>userlib</b> folder defined in the THPServer.dll.config file.
</para>
<para>
    Example 2 also gets the full file path of the <b>userlib</b> folder defined in the THPServer.dll.config file. It also sets the timeout
    for getting the full file path of the folder to 50 seconds instead of using the default timeout.
</para>
        ")]
        public async Task<object> GetFolderFullPath(dynamic input)
        {
            // Members are bound at runtime, so a missing or wrongly typed folderId, folderInfo or
            // timeOut fails on these casts before anything else runs.
            var folderIdStr = (string) input.folderId;
            var folderInfo = (string) input.folderInfo;
            var timeOut = (int)input.timeOut;
            FolderId folderId;
            // The parse ignores case, so "thpserveruserlibfolder" is accepted. Numeric text also
            // parses: "0" maps to ThpServerUserLibFolder, while "7" yields an undefined value that
            // reaches the switch default.
            if (Enum.TryParse(folderIdStr, true, out folderId) == false)
            {
                // Text that is neither a member name nor a number stops here, before any task is
                // scheduled.
                throw new ApplicationException();
            }

            // The switch runs inside the lambda, so both the folder lookup and the out-of-range
            // error happen under the same timeout. The message string is handed to the waiter
            // along with it.
            object result = await Waiter.ExecuteTask(() =>
            {
                switch (folderId)
                {
                    case FolderId.ThpServerUserLibFolder:
                        // folderInfo is passed through unchanged and, per the parameter docs,
                        // should be the full path of THPServer.dll.config.
                        return ThpServerHelper.GetThpServerUserLibFolder(folderInfo);
                    default:
                        // Only undefined numeric values get here, for example "7", because unknown
                        // names already failed the parse.
                        throw new ArgumentOutOfRangeException("folderId",
                            folderIdStr, "Invalid {0} value".FormatWith(nameof(FolderId)));
                    
                }
            }, timeOut, "Is anything wrong with the server ?");

            return result;
        }
        #endregion

        #region GetInternalProductVersion
        [ExportMethod("Return the internal MELNOVO Process Simulation product version.")]
        [MethodParameter("timeOut: number", " The timeout for the operation to complete.")]
        [MethodReturn("string", "The product version.")]
        [MethodExample(@"
[[[examplefile]]]
<code lang=""python"">
    #Example 1
    prodVersion = hm.GetInternalProductVersion().Result
    print(prodVersion)
    

    #Example 2
    prodVersion = hm.GetInteranlProductVersion(5000).Result
    print(prodVersion)
</code>
<code lang=""cs"">
    //Example 1
    var prodVersion = await hm.GetInternalProductVersion();
    Console.WriteLine(prodVersion);
    

    //Example 2
    var prodVersion = await hm.GetInternalProductVersion(5000);
    Console.WriteLine(prodVersion);
</code>
<para>
    Example 1 gets the internal product version and prints the result.
</para>
<para>
    Example 2 gets the internal product version and prints the result. It also sets the timeout for getting the product version to 
    5 seconds instead of using the default timeout.
</para>
        ")]
        public async Task<object> GetInternalProductVersion(dynamic input)
        {
            // timeOut is the only input member this method reads.
            var timeOut = (int) input.timeOut;
            object result = await Waiter.ExecuteTask(() =>
            {
                // The version comes from the file that holds the executing assembly, which is this
                // helper's own assembly, not the calling script's. ProductVersion is the product
                // version string from that file's version resource.
                return FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).ProductVersion;
            }, timeOut, null);

            return result;
        }
        #endregion
    }
}
