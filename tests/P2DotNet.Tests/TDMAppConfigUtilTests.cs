/*
 * Reads the TDMAppConfigUtil instance and checks what it reports. Library and config folders are
 * given per PathInfo, feature options as on or off, and the product description. TDM_TEST_ROOT is
 * set first, and the expected user-library and system-config paths are built from it. The system
 * library path is checked against the folder of the P2DotNet assembly.
 */
using System;
using System.IO;
using System.Reflection;
using Xunit;

namespace P2DotNet.Tests
{
    public class TDMAppConfigUtilTests
    {
        // The settings come from this assembly's App.config (P2DotNet.Tests.dll.config), which xunit
        // hands to the test AppDomain as its configuration file.
        [Fact]
        public void GetInstance_ReadsFolderPathsOptionsAndDescriptionFromAppSettings()
        {
            string root = Path.Combine(Path.GetTempPath(), "tdm-config-test");
            // Set before GetInstance is called, so the settings read from the test configuration
            // resolve against this root.
            Environment.SetEnvironmentVariable("TDM_TEST_ROOT", root);
            // The folder of the assembly defining TDMAppConfigUtil, against which the relative
            // system-library path resolves.
            string binFolder = Path.GetDirectoryName(typeof(TDMAppConfigUtil).Assembly.Location);

            TDMAppConfigUtil config = TDMAppConfigUtil.GetInstance();

            string path;
            // "../SysLib" is taken from the folder holding P2DotNet.dll: SysLib beside that folder.
            Assert.True(config.GetLibfileFolderpath(TDMAppConfigUtil.PathInfo.SystemLibrary, out path));
            // GetFullPath collapses the "..", so the comparison is against a normalized path.
            Assert.Equal(Path.GetFullPath(Path.Combine(binFolder, "../SysLib")), path);
            Assert.True(config.GetLibfileFolderpath(TDMAppConfigUtil.PathInfo.UserLibrary, out path));
            Assert.Equal(Path.Combine(root, "UserLib"), path);
            Assert.True(config.GetLibconfigFolderpath(TDMAppConfigUtil.PathInfo.SystemLibrary, out path));
            Assert.Equal(Path.Combine(root, "SysCfg"), path);
            // The user library has no config folder here, so the call returns false and sets path
            // to null.
            Assert.False(config.GetLibconfigFolderpath(TDMAppConfigUtil.PathInfo.UserLibrary, out path));
            Assert.Null(path);

            Assert.False(config.IsOptionEnabled(TDMAppConfigUtil.FeatureOptionInfo.ShareUserLibrary));
            Assert.True(config.IsOptionEnabled(TDMAppConfigUtil.FeatureOptionInfo.EnableCopyPaste));
            Assert.True(config.IsOptionEnabled(TDMAppConfigUtil.FeatureOptionInfo.DefaultLibFileRegistration));
            Assert.False(config.IsOptionEnabled(TDMAppConfigUtil.FeatureOptionInfo.EnableDiagnosticLogFile));

            string product;
            Assert.True(config.GetDescDtls(TDMAppConfigUtil.DescInfo.ProductName, out product));
            Assert.Equal("TDM Test", product);
        }
    }
}
