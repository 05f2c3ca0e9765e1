/*
 * Tests the SDK's JSON settings: camel-case property names, enums written as their names, null
 * values left out, and unknown enum strings either mapped to the enum's DefaultValue or rejected
 * when the enum has none.
 */
using System.ComponentModel;
using Melnovo.Connect.Sdk.Core;
using Newtonsoft.Json;
using Xunit;

namespace Melnovo.Connect.Sdk.Core.Tests
{
    public class ConnectJsonConvertTests
    {
        /// <summary>
        /// DefaultValue names the value that an unrecognised string falls back to.
        /// </summary>
        [DefaultValue(Unknown)]
        public enum JobState { Unknown, Running, Done }

        public enum Plain { First, Second }

        public class Job
        {
            public string JobName { get; set; }
            public string Owner { get; set; }
            public JobState State { get; set; }
            public JobState? LastState { get; set; }
            public Plain Kind { get; set; }
        }

        [Fact]
        public void SerializeAndDeserialize_UseCamelCaseStringEnumsAndLeaveOutNulls()
        {
            string json = ConnectJsonConvert.SerializeObject(new Job { JobName = "flash", State = JobState.Running, Kind = Plain.Second });

            // The null Owner and LastState are left out; property names are camel-cased while enum
            // names keep their own casing.
            Assert.Equal("{\"jobName\":\"flash\",\"state\":\"Running\",\"kind\":\"Second\"}", json);

            Job job = ConnectJsonConvert.DeserializeObject<Job>("{\"jobName\":\"flash\",\"state\":\"Paused\",\"kind\":\"Second\"}");
            Assert.Equal("flash", job.JobName);
            // "Paused" is not a JobState, so it becomes Unknown, the attribute's default.
            Assert.Equal(JobState.Unknown, job.State);
            Assert.Equal(Plain.Second, job.Kind);
        }

        [Fact]
        public void DeserializeObject_UnknownEnumString_NullableTakesDefaultAndEnumWithoutDefaultThrows()
        {
            Job job = ConnectJsonConvert.DeserializeObject<Job>("{\"lastState\":\"Paused\"}");
            // The nullable property also falls back to the default, not to null.
            Assert.Equal(JobState.Unknown, job.LastState);

            // Plain has no DefaultValue, so an unknown string throws.
            Assert.Throws<JsonSerializationException>(() => ConnectJsonConvert.DeserializeObject<Job>("{\"kind\":\"Third\"}"));
        }
    }
}
