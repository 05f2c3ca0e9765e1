// Sample sequence script. The script host calls Init once, Run for each timestamp and Shutdown at
// the end; each returns true when it succeeded.
bool Init()
{
    Log.Information("Init {Sequence}", SequenceName);
    return true;
}

bool Run()
{
    Log.Information("Run {Sequence} for {Timestamp}", SequenceName, HistTimestamp);
    // RtsTool list shows the field SimStatus.
    Activity.SetFieldValue("SimStatus", "Ran for " + HistTimestamp.ToString("yyyy-MM-dd HH:mm:ss"));
    return true;
}

bool Shutdown()
{
    Log.Information("Shutdown {Sequence}", SequenceName);
    return true;
}
