/*
 * Unit tests for a set of utility helpers: invariant string formatting, a file-system wrapper with
 * relative paths, an error collection and its JSON report, safe type conversion, an in-process
 * message bus, a task factory that tracks running tasks, and named null-argument checks. Each test
 * builds its own objects. The file test is the only one that touches disk, in a GUID-named temp
 * folder that it deletes in finally.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Ixvoto.Utilities.Env;
using Ixvoto.Utilities.Errors;
using Ixvoto.Utilities.Messaging;
using Ixvoto.Utilities.Tasks;
using Ixvoto.Utilities.IData;
using Ixvoto.Utilities.ThermoData;
using Ixvoto.Utilities.Tracked;
using Ixvoto.Utilities.Utilities;
using Xunit;

namespace Ixvoto.Utilities.Tests
{
    public class UtilitiesTests
    {
        [Fact]
        public void FormatWithFormatsInvariantly()
        {
            // The expected "1.5" holds under every current culture only if FormatWith formats
            // invariantly; a culture with a comma decimal separator would otherwise give "1,5".
            Assert.Equal("x = 1.5, n = 3", "x = {0}, n = {1}".FormatWith(1.5, 3));
        }

        [Fact]
        public void SystemEnvironmentMovesFilesAndReplacesAnExistingDestination()
        {
            // A GUID-named folder keeps parallel or repeated runs from sharing files.
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            try
            {
                var environment = new SystemEnvironment();
                var source = Path.Combine(folder, "a.txt");
                var destination = Path.Combine(folder, "b.txt");
                environment.FileWriteAllText(source, "first");
                environment.FileMove(source, destination);
                environment.FileWriteAllText(source, "second");
                // The second move targets a file that already exists, so FileMove must overwrite
                // it rather than fail; reading back "second" proves the contents were replaced.
                environment.FileMove(source, destination);

                Assert.False(environment.FileExists(source));
                Assert.Equal("second", environment.FileReadAllText(destination));
                // From folder\sub to folder\b.txt is one level up, so the relative path is
                // "..\b.txt" with a backslash separator; the sub folder never has to exist.
                Assert.Equal("..\\b.txt", PathNetCore.GetRelativePath(Path.Combine(folder, "sub"), destination));
            }
            finally
            {
                // Recursive delete removes the folder together with the files still in it.
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void ErrorCollectionKeepsOneErrorPerTypeAndReportsItAsJson()
        {
            var errors = new ModelErrorCollection();
            errors.Add(ModelErrorType.NoError, "first");
            // A second error of the same type replaces the first instead of being added beside it,
            // so the collection stays at one entry and the JSON carries "second".
            errors.Add(ModelErrorType.NoError, "second");

            Assert.Single(errors);
            // The report names the enum value as a string and writes ErrorType before Tooltip.
            Assert.Equal("[{\"ErrorType\":\"NoError\",\"Tooltip\":\"second\"}]", VariantStrategyUtilities.GetErrorDetails(errors));
        }

        [Fact]
        public void MostSevereErrorReportsAnErrorOutsideTheRankedTypes()
        {
            var errors = new ModelErrorCollection();
            errors.Add(ModelErrorType.CustomError, "custom");

            // CustomError is reported as the most severe when it is the only entry, even though it
            // lies outside the ranked types.
            Assert.Equal(ModelErrorType.CustomError, errors.MostSevereError.ErrorType);
            Assert.Equal("custom", errors.MostSevereError.Tooltip);
        }

        [Fact]
        public void SafeConversionsGiveTheDefaultForValuesThatDoNotConvert()
        {
            Assert.Equal(7, CommonUtilities.SafeConvertType<int>(null, 7));
            // 99999999999 exceeds int.MaxValue (2147483647), so the conversion overflows and the
            // default 7 comes back instead of an exception.
            Assert.Equal(7, CommonUtilities.SafeConvertType<int>("99999999999", 7));
            // A DateTime has no conversion to int, so the check returns false instead of throwing.
            Assert.False(DataTypeUtilities.IsValidValueToType<int>(new DateTime(2020, 1, 1)));
        }

        [Fact]
        public void MessageBusHandlerMayUnsubscribeItselfWhileAMessageIsPublished()
        {
            var bus = new MessageBus();
            var calls = new List<string>();
            Action<string> once = null;
            // The delegate is declared first and assigned afterwards so that the lambda can refer
            // to itself when it unsubscribes.
            once = m => { calls.Add("once " + m); bus.Unsubscribe(once); };
            bus.Subscribe(once);
            bus.Subscribe<string>(m => calls.Add("always " + m));

            // Publishing "a" calls the handlers in subscription order, once and then always; once
            // removes itself in the middle of the publish without breaking the loop over handlers.
            bus.Publish("a");
            // Subscribing again puts once after always, so for "b" the expected order is always,
            // then once.
            bus.Subscribe(once);
            // The message is passed as object yet still reaches the string handlers, so dispatch
            // follows the message's runtime type.
            bus.Publish((object)"b");

            Assert.Equal(new[] { "once a", "always a", "always b", "once b" }, calls);
        }

        [Fact]
        public void TrackedTaskFactoryIsBusyWhileTasksRunAndIdleAfterwards()
        {
            var factory = new TrackedTaskFactory();
            var events = new List<string>();
            factory.OnBusy += (s, e) => events.Add("busy");
            factory.OnIdle += (s, e) => events.Add("idle");

            // WaitMax caps the wait at 5000 ms, so a task that hangs fails the test instead of
            // blocking it.
            var result = factory.Run(() => 42).WaitMax(5000).Result;

            Assert.Equal(42, result);
            Assert.True(factory.PendingTasksCompleted);
            // A single task raises exactly one busy and one idle event, the idle one when the
            // count of running tasks is back at zero.
            Assert.Equal(new[] { "busy", "idle" }, events);
            Assert.Equal(0, factory.Count);
        }

        [Fact]
        public void SequentialTrackedTaskFactoryIsIdleAfterAFailingTask()
        {
            var factory = new TrackedTaskFactory { ParallelChoice = ParallelChoice.ForceSequential };

            // The first task throws; with forced sequential running, the next task must still run
            // and the count must still drop to zero.
            var failing = factory.Run(() => { throw new InvalidOperationException(); });
            var result = factory.Run(() => 42).WaitMax(5000).Result;

            // By the time the second task has finished, the first has already run, so its faulted
            // state is settled.
            Assert.True(failing.IsFaulted);
            Assert.Equal(42, result);
            Assert.Equal(0, factory.Count);
        }

        [Fact]
        public void NullArgumentIsRejectedWithItsName()
        {
            var e = Assert.Throws<ArgumentNullException>(() => new FluidTypeBinaryParameterInfo(null, new Dictionary<string, FluidTypeBipParameterData>()));
            // ParamName has to match the constructor's parameter name, so renaming that parameter
            // breaks this test.
            Assert.Equal("bipParameterHeaders", e.ParamName);
        }
    }
}
