/*
 * Holds the scheduling state of one scheduled run: its sequence and run names, the scheduled and
 * next run times, the last actual next-run, start and end times, the last actual status and the
 * current run status. Every setter goes through the base class's Set helper. For JSON, RunStatus
 * is written as its enum name, while LastActualStatus, SequenceSettings and SequenceStateCommon
 * are skipped.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using RtsTaskCommon;
using Simcentralrts;
using SimCentral.Rts.Shared.Settings;

namespace SimCentral.Rts.ServerLib.RunInfo
{
  public class ScheduledRunInfo : PropertyChangedBase, IRunInfo
  {
    private string sequenceName;
    public string SequenceName
    {
      get { return sequenceName; }
      set
      {
        Set(ref sequenceName, value);
      }
    }

    private string runName;
    public string RunName
    {
      get { return runName; }
      set
      {
        Set(ref runName, value);
      }
    }

    private DateTime scheduledTime;
    public DateTime ScheduledTime
    {
      // Like every DateTime getter in this class, this passes the stored value through
      // ToUTCIfMinValue instead of returning it raw.
      get { return scheduledTime.ToUTCIfMinValue(); }
      set { Set(ref scheduledTime, value); }
    }

    private DateTime nextRunTime;
    public DateTime NextRunTime
    {
      get { return nextRunTime.ToUTCIfMinValue(); }
      set { Set(ref nextRunTime, value); }
    }

    private DateTime lastActualNextRunTime;
    public DateTime LastActualNextRunTime
    {
      get { return lastActualNextRunTime.ToUTCIfMinValue(); }
      set { Set(ref lastActualNextRunTime, value); }
    }

    private DateTime lastActualRunStartTime;
    public DateTime LastActualRunStartTime
    {
      get { return lastActualRunStartTime.ToUTCIfMinValue(); }
      set { Set(ref lastActualRunStartTime, value); }
    }

    private DateTime lastActualRunEndTime;
    public DateTime LastActualRunEndTime
    {
      get { return lastActualRunEndTime.ToUTCIfMinValue(); }
      set { Set(ref lastActualRunEndTime, value); }
    }

    private ScriptRunStatus lastActualStatus;
    /// <summary>
    /// Excluded from JSON, so serialized output carries RunStatus but not the last actual status.
    /// </summary>
    [JsonIgnore]
    public ScriptRunStatus LastActualStatus
    {
      get { return lastActualStatus; }
      set
      {
        Set(ref lastActualStatus, value);
      }
    }

    private ActiveScheduleRec.Types.SequenceRunStatus runStatus;
    [JsonConverter(typeof(StringEnumConverter))]
    public ActiveScheduleRec.Types.SequenceRunStatus RunStatus
    {
      get { return runStatus; }
      set
      {
        Set(ref runStatus, value);
      }
    }

    [JsonIgnore]
    public SequenceSettings SequenceSettings => SequenceStateCommon?.SequenceSettings;

    [JsonIgnore]
    public SequenceStateCommon SequenceStateCommon { get; set; }
  }
}
