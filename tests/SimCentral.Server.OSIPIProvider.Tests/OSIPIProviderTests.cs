/*
 * Tests the historian provider that reads and writes tag values through an AF database backed by
 * point files. HistorianFixture writes the database XML and the CSV files for each point into a
 * temporary store, and points OSISOFT_AF_STORE at it. It then picks the one IHistorianProvider
 * serving OsiPiAttributes, and xUnit shares that fixture across the class's tests. Each test
 * builds tags from full names, calls GetAverage, WriteTags or CheckTags, and reads the results
 * from the tags and the query result.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using Ixvoto.Utilities.DependencyContainer;
using Ixvoto.Utilities.Utilities;
using SimCentral.Server.HistorianProvider.Interfaces;
using Xunit;

namespace SimCentral.Server.OSIPIProvider.Tests
{
    /// <summary>
    /// An AF server AFSRV with the database Plant (element Area\Pump) over the PI server PISRV,
    /// and the server's MEF container with the OSI PI add-in loaded from Extensions.
    /// </summary>
    public sealed class HistorianFixture : IDisposable
    {
        public HistorianFixture()
        {
            Store = Path.Combine(Path.GetTempPath(), "afstore-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(Store, "AF", "AFSRV"));
            Directory.CreateDirectory(Path.Combine(Store, "PI", "PISRV"));
            // The Level attribute names a point that has no CSV file; the invalid-tag test relies
            // on this.
            File.WriteAllText(Path.Combine(Store, "AF", "AFSRV", "Plant.xml"),
                @"<Database><Element Name=""Area""><Element Name=""Pump"">
                    <Attribute Name=""Flow"" UOM=""m3/h"" PIPoint=""PISRV\PUMP.FLOW"" />
                    <Attribute Name=""Pressure"" UOM=""bar"" PIPoint=""PISRV\PUMP.P"" />
                    <Attribute Name=""Speed"" UOM=""rpm"" PIPoint=""PISRV\PUMP.SPEED"" />
                    <Attribute Name=""Level"" UOM=""m"" PIPoint=""PISRV\TANK.LEVEL"" />
                  </Element></Element></Database>");
            // Flow goes from 10 to 20 across the first hour. Pressure is 4 at first, then 8 from a
            // quarter hour on.
            File.WriteAllText(Path.Combine(Store, "PI", "PISRV", "PUMP.FLOW.csv"), "2024-01-01T00:00:00Z,10\n2024-01-01T01:00:00Z,20\n");
            File.WriteAllText(Path.Combine(Store, "PI", "PISRV", "PUMP.P.csv"), "2024-01-01T00:00:00Z,4\n2024-01-01T00:15:00Z,8\n2024-01-01T01:00:00Z,8\n");
            // An empty file for the write test to fill. Only that test touches Speed, since the
            // fixture is shared.
            File.WriteAllText(Path.Combine(Store, "PI", "PISRV", "PUMP.SPEED.csv"), "");
            Environment.SetEnvironmentVariable("OSISOFT_AF_STORE", Store);

            MefBootstrap.TryInitialize(new[] { typeof(IHistorianProvider).Assembly });
            var container = ((MefBootstrap)ServiceProvider.Instance).Container;
            // As the historian source does: every provider, keyed by the system it serves.
            Provider = container.GetExportedValues<IHistorianProvider>().Single(p => p.System == ExternalHistorianProviders.OsiPiAttributes);
        }

        public string Store { get; }

        public IHistorianProvider Provider { get; }

        public void Dispose()
        {
            MefBootstrap.DisposeContainer();
            Directory.Delete(Store, true);
        }
    }

    public class OSIPIProviderTests : IClassFixture<HistorianFixture>
    {
        private static readonly DateTime Start = new DateTime(2024, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        private readonly HistorianFixture fixture;

        public OSIPIProviderTests(HistorianFixture fixture)
        {
            this.fixture = fixture;
        }

        private static Dictionary<long, Tag> Tags(params string[] fullNames)
        {
            // Keys are the names' positions, so tags[0] is the first full name.
            return fullNames.Select((name, i) => (i, name)).ToDictionary(t => (long)t.i, t => new Tag { FullName = t.name });
        }

        [Fact]
        public void HistoryOfTwoTagsIsReadAsTheirTimeWeightedAverages()
        {
            var tags = Tags(@"Area\Pump|Flow", @"Area\Pump|Pressure");

            // The server and database are given in lower case here but in upper case elsewhere, so
            // the lookup must not depend on case.
            HistorianQueryResult result = fixture.Provider.GetAverage(@"afsrv\plant", "Area", tags, Start, TimeSpan.FromHours(1));

            Assert.Equal(HistorianQueryStatus.Success, result.Status);
            Assert.Equal(AFRootStatus.Success, result.AFRootStatus);
            Assert.True(tags[0].IsTagValid);
            // Time-weighted over the hour with values joined linearly: 10 rising to 20 averages
            // (10 + 20) / 2 = 15.
            Assert.Equal(15, tags[0].VQT.Value.Value, 9);
            Assert.Equal(Quality.Good, tags[0].VQT.Quality);
            Assert.Equal(@"PISRV\PUMP.FLOW", tags[0].PIPointName);
            Assert.Equal("m3/h", tags[0].UOM);
            // 4 rising to 8 over the first quarter hour, then 8.
            Assert.Equal(7.5, tags[1].VQT.Value.Value, 9);
            Assert.Equal("bar", tags[1].UOM);
        }

        [Fact]
        public void ValuesWrittenToATagAreReadBack()
        {
            var tags = Tags(@"Area\Pump|Speed");
            tags[0].VQT.Value = 1450;
            tags[0].VQT.Quality = Quality.GoodQuestionable;

            fixture.Provider.WriteTags(@"AFSRV\Plant", tags, Start);
            // Clears the value so that the read below can only get 1450 from the store.
            tags[0].VQT.Reset();
            fixture.Provider.GetAverage(@"AFSRV\Plant", null, tags, Start, TimeSpan.FromMinutes(10));

            Assert.Equal(1450, tags[0].VQT.Value);
            Assert.Equal("2024-01-01T00:00:00Z,1450,Questionable", File.ReadAllText(Path.Combine(fixture.Store, "PI", "PISRV", "PUMP.SPEED.csv")).Trim());
        }

        [Fact]
        public void UnknownServerAttributeOrPIPointLeavesTheTagsInvalid()
        {
            var tags = Tags(@"Area\Pump|Flow");
            // A server that isn't in the store fails the whole query, names the server in the
            // message, and leaves the tag invalid.
            HistorianQueryResult unknownServer = fixture.Provider.GetAverage(@"NOSUCH\Plant", "Area", tags, Start, TimeSpan.FromHours(1));

            Assert.Equal(HistorianQueryStatus.ServerError, unknownServer.Status);
            Assert.Equal(AFRootStatus.Error, unknownServer.AFRootStatus);
            Assert.Contains("NOSUCH", unknownServer.ErrorMessage);
            Assert.False(tags[0].IsTagValid);

            // An attribute that isn't there, and one whose PI point isn't there.
            tags = Tags(@"Area\Pump|Torque", @"Area\Pump|Level", @"Area\Pump|Flow");
            // The root Area\Tank is not in the database, so AFRootStatus is Error while the query
            // itself succeeds and each tag is still checked on its own.
            HistorianQueryResult result = fixture.Provider.CheckTags(@"AFSRV\Plant", "Area\\Tank", tags);

            Assert.Equal(HistorianQueryStatus.Success, result.Status);
            Assert.Equal(AFRootStatus.Error, result.AFRootStatus);
            // Torque has no attribute and Level's point has no file, so only Flow is valid.
            Assert.Equal(new[] { false, false, true }, tags.Values.Select(t => t.IsTagValid));
            Assert.Equal(TagDataType.Analog, tags[2].TagDataType);
            Assert.Equal("Pump|Flow", tags[2].Name);
        }
    }
}
