/*
 * Holds the state of one backfill run: its sequence, script host, timestamp, status and last run
 * time. Every setter goes through the base class's Set helper. For JSON, Status is written as its
 * enum name, and the sequence settings and shared sequence state are left out.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using RtsTaskCommon;
using Simcentralrts;
using SimCentral.Rts.Shared.Settings;
using System;

namespace SimCentral.Rts.ServerLib.RunInfo
{
  public class BackfillRunInfo : PropertyChangedBase, IRunInfo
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

    private string scriptHostName;
    public string ScriptHostName
    {
      get { return scriptHostName; }
      set
      {
        Set(ref scriptHostName, value);
      }
    }

    private string timestamp;
    public string Timestamp
    {
      get { return timestamp; }
      set
      {
        Set(ref timestamp, value);
      }
    }

    private ScriptRunStatus status;
    [JsonConverter(typeof(StringEnumConverter))]
    public ScriptRunStatus Status
    {
      get { return status; }
      set
      {
        Set(ref status, value);
      }
    }

    private DateTime lastRunTimestamp;
    public DateTime LastRunTimestamp
    {
      // The stored value is passed through ToUTCIfMinValue on every read rather than returned
      // exactly as it was set.
      get { return lastRunTimestamp.ToUTCIfMinValue(); }
      set { Set(ref lastRunTimestamp, value); }
    }

    [JsonIgnore]
    public SequenceSettings SequenceSettings => SequenceStateCommon?.SequenceSettings;

    [JsonIgnore]
    public SequenceStateCommon SequenceStateCommon { get; set; }
  }
}
