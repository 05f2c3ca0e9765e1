/*
 * Exercises TDMAccess and the remoting wrappers against one RemoteTDM server process, which the
 * class fixture shares across these tests. File access goes through the RemoteChannel settings:
 * tcp, loopback and the server's port. LMWrapper and CFGWrapper are remote objects reached by URL.
 * Server and tests share this machine, so a file written locally in the per-test folder is read
 * remotely, and the reverse.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Xml;
using LMLibrary;
using RemoteTDM;
using TDMAccess;
using TDMCtlLib;
using Xunit;

// RemoteChannel is a static of TDMAccess, so these jobs run one after another.
public class RemoteTDMJobsTests : IClassFixture<RemoteTDMServer>, IDisposable
{
    /// <summary>
    /// Started once for the whole class through IClassFixture and handed to each test instance.
    /// </summary>
    private readonly RemoteTDMServer server;
    /// <summary>
    /// xunit creates a new instance per test, so each test gets its own unique folder.
    /// </summary>
    private readonly string dir = Path.Combine(Path.GetTempPath(), "RemoteTDMTests-" + Guid.NewGuid().ToString("N"));

    /// <summary>
    /// xunit injects the shared fixture here.
    /// </summary>
    public RemoteTDMJobsTests(RemoteTDMServer server)
    {
        this.server = server;
        Directory.CreateDirectory(dir);
    }

    public void Dispose()
    {
        // The channel is shared process-wide, so its CHANNEL setting is cleared to keep one test's
        // remote mode out of the next.
        RemoteChannel.getInstance().CHANNEL = null;
        Directory.Delete(dir, true);
    }

    /// <summary>TDMAccess's file access in remote mode, pointed at the server.</summary>
    private TDMAccess.FileAccess RemoteFiles()
    {
        // The channel is configured before FileAccess is created, so the new object finds remote
        // mode already set.
        RemoteChannel channel = RemoteChannel.getInstance();
        channel.CHANNEL = "tcp";
        channel.SERVER = "127.0.0.1";
        channel.PORT = server.Port;
        return new TDMAccess.FileAccess();
    }

    private LMAccessWrapper LMWrapper()
    {
        // Activator.GetObject returns a .NET Remoting proxy for the well-known object at that URL;
        // nothing goes over the network until a method is called.
        return (LMAccessWrapper)Activator.GetObject(typeof(LMAccessWrapper), server.Url("LMWrapper"));
    }

    private CFGBelbeno CFGWrapper()
    {
        // The proxy's getInstance result is the CFGBelbeno the tests call.
        return ((CFGBelbeno)Activator.GetObject(typeof(CFGBelbeno), server.Url("CFGWrapper"))).getInstance();
    }

    [Fact]
    public void LibraryConfigurationIsWrittenAndReadOnTheServer()
    {
        string cfgFile = Path.Combine(dir, "UserCfg.xml");
        // The configuration XML is written to a path in the test folder through the server.
        CFGWrapper().serialize(cfgFile, "<ArrayOfLibCfg><LibCfg><Name>MYLIB</Name><Location>/libs/my.lb1</Location>"
            + "<Type>USER</Type><IsPrimary>false</IsPrimary></LibCfg></ArrayOfLibCfg>");

        string xml;
        // Reading back returns true and hands out the same XML, so name and location can be
        // checked.
        Assert.True(CFGWrapper().deserialize(cfgFile, out xml));
        XmlDocument doc = new XmlDocument();
        doc.LoadXml(xml);
        Assert.Equal("MYLIB", doc.SelectSingleNode("/ArrayOfLibCfg/LibCfg/Name").InnerText);
        Assert.Equal("/libs/my.lb1", doc.SelectSingleNode("/ArrayOfLibCfg/LibCfg/Location").InnerText);
    }

    [Fact]
    public void RemoteFolderIsListedAndAFileWrittenAndRead()
    {
        TDMAccess.FileAccess files = RemoteFiles();
        string file = Path.Combine(dir, "RGGlobalOptions.xml");
        files.setXmlData(file, "<Options><MaxIter>50</MaxIter></Options>");
        Directory.CreateDirectory(Path.Combine(dir, "Regress"));

        // The folder created locally shows up in the remote listing, so the server lists the same
        // directory.
        Assert.Equal(new[] { "RGGlobalOptions.xml" }, files.getInstance().getFiles(dir).Select(f => f.Name).ToArray());
        Assert.Equal(new[] { "Regress" }, files.getInstance().getDirectories(dir).Select(d => d.Name).ToArray());
        Assert.True(files.getInstance().FileExists(file));
        bool readOk, writeOk;
        // Both out flags must come back true for a file the server has just written.
        files.getAccessInfo(file, out readOk, out writeOk);
        Assert.Equal(new[] { true, true }, new[] { readOk, writeOk });
        XmlDocument doc = new XmlDocument();
        doc.LoadXml(files.getXmlData(file));
        Assert.Equal("50", doc.SelectSingleNode("/Options/MaxIter").InnerText);
    }

    [Fact]
    public void RemoteCopyCopiesTheFileAndAFailedCopyReachesTheClient()
    {
        TDMAccess.FileAccess files = RemoteFiles();
        string source = Path.Combine(dir, "user.lb1");
        File.WriteAllText(source, "library");

        // The copy is made through the server and then read locally.
        files.getInstance().fileCopyWACL(source, Path.Combine(dir, "copy.lb1"));
        Assert.Equal("library", File.ReadAllText(Path.Combine(dir, "copy.lb1")));
        // The destination folder does not exist. ThrowsAny accepts any IOException subtype, such
        // as DirectoryNotFoundException, that reaches the client.
        Assert.ThrowsAny<IOException>(() => files.getInstance().fileCopyWACL(source, Path.Combine(dir, "missing", "copy.lb1")));
    }

    [Fact]
    public void LibraryIsOpenedOverLMWrapperAndAComponentsDataRead()
    {
        // A library as TDM writes it: a PURECOMP bank with methane and its critical data.
        string path = Path.Combine(dir, "user.lb1");
        // createNewLib returns 0 for a library it created.
        Assert.Equal(0, LMDataAccess.createNewLib(path));
        LMDataAccess.tryOpenLibFile(path, "", 0, (int)LMDataAccess.OPENMODE.ReadWrite);
        LMDataAccess local = LMDataAccess._instance;
        local.AddBank("MYBANK", "PURECOMP");
        local.addUserComponent(path, "MYBANK", "PURECOMP", 0, "METHANE", "C1", 74828, "CH4");
        local.setPureCompData(path, "MYBANK", "PURECOMP", (int)PureComponentData.PureCompDataType.CRITICAL, "C1",
            new CriticalCompData { TC = 190.56, PC = 4599.0, VC = 0.0986, ZC = 0.286 });
        // The local handle is released before the wrapper opens the same path on the server.
        local.releaseLib();

        LMBelbeno lib = LMWrapper().creatWrapper(path, 0);
        Assert.Equal(new object[] { "MYBANK" }, lib.getDatabanks("PURECOMP").ToArray());
        // The component is listed under its alias C1, not under METHANE.
        Assert.Equal(new object[] { "C1" }, lib.getComponents("PURECOMP", "MYBANK", "PURECOMP", "PURECOMP").ToArray());
        ArrayList basic = lib.getBasicCompData("MYBANK", "C1", "PURECOMP");
        Assert.Equal(new object[] { "METHANE", "C1" }, new[] { basic[0], basic[1] });
        ArrayList data = lib.getComponentData("MYBANK", "C1", "PURECOMP");
        // Critical data comes back as a flat list indexed by CritPropIndex.
        Assert.Equal(190.56, (double)data[(int)CriticalCompData.CritPropIndex.TC]);
        Assert.Equal(4599.0, (double)data[(int)CriticalCompData.CritPropIndex.PC]);
        lib.closeFiles();
    }

    [Fact]
    public void AFileThatIsNotThereIsReportedToTheClient()
    {
        string missing = Path.Combine(dir, "missing.xml");
        TDMAccess.FileAccess files = RemoteFiles();
        Assert.False(files.getInstance().FileExists(missing));
        // A missing file reads as an empty string rather than an exception.
        Assert.Equal("", files.getXmlData(missing));

        string xml;
        Assert.False(CFGWrapper().deserialize(missing, out xml));
        Assert.Null(xml);

        // Opening a library that isn't there raises an LMException on the client, and its message
        // names the file.
        LMException error = Assert.Throws<LMException>(() => LMWrapper().creatWrapper(Path.Combine(dir, "missing.lb1"), 0));
        Assert.Contains("missing.lb1 does not exist", error.Message);
    }
}
