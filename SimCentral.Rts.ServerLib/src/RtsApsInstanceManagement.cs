using SimCentral.Instance.Management;
using SimCentral.Rts.Shared.Settings;
using SimCentral.Rts.Shared.Status;
using System;
using System.IO;
using System.Linq;
using Serilog;
using Simcentralrts;
using System.Composition;
using SimCentral.Rts.ServerLib.RunInfo;
using System.Collections.Generic;
using SimCentral.Rts.Shared.Logging;
using Google.Protobuf.WellKnownTypes;
using System.Collections;

namespace SimCentral.Rts.ServerLib
{
    /// <summary>
    /// The APS instance manager ensures the well being of APS instances ( create, delete etc )
    /// </summary>
    [Export(typeof(IRtsApsInstanceManagement)), Shared]
    public class RtsApsInstanceManagement : ApsInstanceManagement, IRtsApsInstanceManagement
    {
        readonly private InternalSettingsService internalSettingsService;
        readonly private ISystemStatus systemstatus;
        readonly private RtsSettingsService rtsSettingsService;
        readonly private ISequenceSettingsService sequenceSettingsService;
        readonly private LoggerUtilities loggerUtilities;

        private ILogger Log => loggerUtilities.LoggerSession.Log;
        private InternalSettings Internal => internalSettingsService.InternalSettings;

        /// <summary>
        /// Initializes a new instance of the <see cref="RtsApsInstanceManagement"/> class.
        /// </summary>
        [ImportingConstructor]
        public RtsApsInstanceManagement(InternalSettingsService internalSettingsService, IPathUtility pathUtility,
            ISystemStatus systemStatus, RtsSettingsService rtsSettingsService, ISequenceSettingsService sequenceSettingsService,
            LoggerUtilities loggerUtilities)
            : base(pathUtility)
        {
            this.internalSettingsService = internalSettingsService;
            this.systemstatus = systemStatus;
            this.rtsSettingsService = rtsSettingsService;
            this.sequenceSettingsService = sequenceSettingsService;
            this.loggerUtilities = loggerUtilities;
        }

        /// <summary>
        /// Main run method.
        /// </summary>
        public void Initialize()
        {
            this.ValidateApsInstances();
        }


        /// <summary>
        /// Validate the APS instances that exist in settings with what is in the APS instance directory
        /// </summary>
        public void ValidateApsInstances()
        {
            // Should not validate APS server all the time if simcentral is not install
            if (pathUtility.IsSimCentralPresent)
            {
                //lets disable reload becasue validate instance can update and change the file
                try
                {
                    // Reload stays off while validation rewrites the settings file, so a reload
                    // cannot swap RtsSettings out between the checks and the writes. The finally
                    // block turns it back on and reloads even if validation throws, so the service
                    // always ends up reading what was written.
                    rtsSettingsService.RtsSettingsReloadDisabled = true;
                    ValidateApsInstancesActual();
                }
                finally
                {
                    rtsSettingsService.RtsSettingsReloadDisabled = false;
                    rtsSettingsService.ReloadRtsSettings();
                }
            }
            else
            {
                Log.Information("SimCentral not installed");
            }
        }

        /// <summary>
        /// Validate the APS instances that exist in settings with what is in the APS instance directory
        /// </summary>
        private void ValidateApsInstancesActual()
        {
            // base.GetInstances lists the instance folders on disk, while the unqualified
            // GetInstances below returns the keys of script_hosts in the settings. Both sides are
            // compared ignoring case, so a folder and a settings key that differ only in case
            // count as the same instance.
            var fromFolder = base.GetInstances().ToList();
            var fromSettings = GetInstances().ToList();

            //Are there any new instances defined in the instances directory
            foreach (var instanceName in fromFolder.Except(fromSettings, StringComparer.OrdinalIgnoreCase))
            {
                Log.Warning("Adding discovered APS instance '{0}'", instanceName);
                // Each discovered instance is written to the file straight away, one write per
                // instance. If the 'default' entry is missing, UpdateSettings throws, and the
                // finally block above still re-enables reload.
                UpdateSettings(instanceName);
            }

            //Are there any extra instances defined in the settings
            foreach (var instanceName in fromSettings.Except(fromFolder, StringComparer.OrdinalIgnoreCase))
            {
                Log.Warning("Folder Not Found: Removing APS instance '{0}'", instanceName);
                RemoveFromSettings(instanceName);
            }
        }

        /// <summary>
        /// Gets the names of the APS instances configured in the settings
        /// </summary>
        /// <returns></returns>

        public IEnumerable<string> GetInstances()
        {
            return rtsSettingsService.RtsSettings.script_hosts.Keys;
        }

        /// <summary>
        /// Creates a new APS instance
        /// </summary>
        /// <param name="instanceName">Name of the instance to create</param>
        public override void CreateInstance(string instanceName)
        {
            base.CreateInstance(instanceName);

            // The folder is created before this check. When the name is already a script_hosts
            // key, the settings are left as they are and nothing is written.
            if (rtsSettingsService.RtsSettings.script_hosts.ContainsKey(instanceName))
            {
                return;
            }

            // A new APS instance was created, update Settings
            UpdateSettings(instanceName);
        }

        /// <summary>
        /// Updates the settings with a new APS instance
        /// </summary>
        /// <param name="instanceName"></param>
        private void UpdateSettings(string instanceName)
        {
            //Get settings from default and add it for the HostInstance
            if (rtsSettingsService.RtsSettings.script_hosts.TryGetValue("default", out var defaultSettings) == false)
            {
                throw new System.Configuration.SettingsPropertyNotFoundException($"'default' script_host is missing from {rtsSettingsService.RtsSettings.RtsSettingsPath}");
            }

            // The new key gets the same defaultSettings reference that 'default' holds, not a
            // copy. Dictionary.Add throws if the key is already present, so callers check the key
            // first.
            rtsSettingsService.RtsSettings.script_hosts.Add(instanceName, defaultSettings);
            rtsSettingsService.Write(rtsSettingsService.RtsSettings, rtsSettingsService.RtsSettings.RtsSettingsPath);
        }

        /// <summary>
        /// Deletes an APS instance
        /// </summary>
        /// <param name="instanceName">Name of the instance to delete</param>
        /// <param name="moveToBackupLocation">if set to <c>true</c> then move the configuration to a backup location</param>
        public override void DeleteInstance(string instanceName, bool moveToBackupLocation = true)
        {
            // The order of the checks matters, because nothing is removed from disk or settings
            // until every one of them passes. The checks are: the name must be configured, no
            // sequence may use it, and its server must not be up. The base call always passes
            // true, whatever the caller gives for moveToBackupLocation.
            ValidateInstanceName(instanceName);

            if (!rtsSettingsService.RtsSettings.script_hosts.ContainsKey(instanceName))
            {
                throw new ArgumentException($"APS instance '{instanceName}' cannot be deleted as it is not configured.");
            }

            // This reads the settings of every sequence. An unreadable sequence makes
            // ScriptHostInUse throw, so deletion is refused rather than risking the removal of a
            // host that is still in use.
            IList<string> nameList = ScriptHostInUse(instanceName);

            if (nameList.Count > 0)
            {
                var resultString = string.Join(", ", nameList);
                throw new ArgumentException($"APS instance '{instanceName}' cannot be deleted as it is configured as script host " +
                    $"for the following sequences: {resultString} ");
            }

            if (IsApsServerRunning(instanceName))
            {
                throw new ArgumentException($"APS instance '{instanceName}' cannot be deleted as the associated server is still running.");
            }

            base.DeleteInstance(instanceName, true);
            // The settings entry is removed only after the base delete returns. If the base delete
            // throws, the instance stays configured.
            RemoveFromSettings(instanceName);
        }

        /// <summary>
        /// Removes an APS instance from the settings
        /// </summary>
        /// <param name="instanceName"></param>
        private void RemoveFromSettings(string instanceName)
        {
            rtsSettingsService.RtsSettings.script_hosts.Remove(instanceName);
            rtsSettingsService.Write(rtsSettingsService.RtsSettings, rtsSettingsService.RtsSettings.RtsSettingsPath);
        }


        private IList<string> ScriptHostInUse(string instancename)
        {
            List<string> nameList = new List<string>();
            foreach (string sqname in ListSequenceNames())
            {
                (SequenceSettings seqsettings, string error) = sequenceSettingsService.TryGetSequenceSettings(sqname);
                // A sequence is added when its script_host matches the name, ignoring case. When
                // the settings are null, the error is checked next. Settings that load but point
                // to another host are skipped, even if an error string came back with them.
                if (seqsettings != null && instancename.Equals(seqsettings.script_host, StringComparison.OrdinalIgnoreCase))
                    nameList.Add(sqname);
                else if (error != null)
                {
                    throw new System.Configuration.ConfigurationErrorsException("Error reading sequence settings for '" + sqname + "' " + error);
                }

            }
            return nameList;

        }

        /// <summary>
        /// Lists the full names of all sequences.
        /// </summary>
        /// <returns>IEnumerable sequence names</returns>
        private IEnumerable<string> ListSequenceNames()
        {
            // A fresh, empty SequenceRunState is passed, so only the sequence names matter here,
            // not their schedule or backfill data.
            var sequencenames = GetSequences(new SequenceRunState()).Select(seq => seq.SequenceName);
            return sequencenames;
        }

        private bool IsApsServerRunning(string instanceName)
        {
            var scriptHostStatus = systemstatus.GetScriptHostStatusList();

            // The instance counts as running only when some status record has the same host name,
            // ignoring case, and its APS status is Running. Any other status lets the delete go ahead.
            bool serverExists = scriptHostStatus.Any(shs => shs.ApsStatus == ScriptHostStatusRec.Types.ApsProcessStatus.Running && shs.HostName.Equals(instanceName, StringComparison.OrdinalIgnoreCase));

            return serverExists;
        }

        /// <summary>
        /// Gets the sequences.
        /// </summary>
        /// <param name="rootDirectory">The root directory to start with</param>
        /// <returns></returns>
        public IEnumerable<SequenceInfoInternal> GetSequences(SequenceRunState sequenceRunState, string rootDirectory = null)
        {
            // This is an iterator, so nothing runs until the result is enumerated. A missing
            // default sequences folder is logged and gives an empty result. A rootDirectory that
            // the caller supplies is not checked this way, so Directory.GetDirectories throws if
            // it is missing.
            var sequencesFolder = rootDirectory ?? rtsSettingsService.GetSequencesFullPath();

            if (rootDirectory == null && !Directory.Exists(sequencesFolder))
            {
                Log.Error("sequencesFolder does not exist: {0}", sequencesFolder);
                yield break;
            }

            IEnumerable<string> allDirectories = Directory.GetDirectories(sequencesFolder, "*", SearchOption.AllDirectories);
            if (rootDirectory != null)
            {
                // GetDirectories returns only the subdirectories, so a caller-given root is added
                // so that a settings file sitting directly in it is also found.
                allDirectories = allDirectories.Concat(new[] { rootDirectory });
            }

            // Only directories that hold the sequence settings file are treated as sequences. This
            // test runs lazily, directory by directory, as the loop goes.
            var sequenceDirs = allDirectories.Where(_ => File.Exists(Path.Combine(_, Internal.sequence_settings_name)));

            foreach (var seqDir in sequenceDirs)
            {
                var fullSequenceName = rtsSettingsService.GetSequenceFullNameFromDirPath(seqDir);

                var activeBackfills = new List<ActiveBackfillRec>();
                if (sequenceRunState.BackgroundRuns.TryGetValue(fullSequenceName, out var backfillRunInfo))
                {
                    var activebackfillrec = new ActiveBackfillRec()
                    {
                        Status = backfillRunInfo.Status,
                        Timestamp = backfillRunInfo.Timestamp,
                        LastRunEndtime = Timestamp.FromDateTimeOffset(new DateTimeOffset(backfillRunInfo.LastRunTimestamp))


                    };
                    activeBackfills.Add(activebackfillrec);
                }

                var activeSchedules = new List<ActiveScheduleRec>();
                (SequenceSettings seqsettings, string error) seqSettingsError = ValueTuple.Create((SequenceSettings)null, string.Empty);

                try
                {
                    seqSettingsError = sequenceSettingsService.TryGetSequenceSettingsByPath(Path.Combine(seqDir, Internal.sequence_settings_name));
                }
                catch (ArgumentNullException ex)
                {
                    Log.Error("{Msg}", ex.Message);
                }

                SequenceSettings seqsettings = seqSettingsError.seqsettings;
                string seterror = seqSettingsError.error;

                if (seqsettings == null)
                {
                    // A sequence whose settings fail to load is still yielded, with its error set,
                    // but no schedule is ever attached to it. A backfill, if there is one, is
                    // still attached.
                    Log.Warning("skipping: {0} because {1}", fullSequenceName, seterror);
                }
                else if (sequenceRunState.ScheduledRuns.TryGetValue(fullSequenceName, out var scheduledRunInfo))
                {
                    var scheduledrunrec = new ActiveScheduleRec()
                    {
                        ScheduleName = scheduledRunInfo.RunName,
                        RunStatus = scheduledRunInfo.RunStatus,
                        NextRun = Timestamp.FromDateTimeOffset(scheduledRunInfo.NextRunTime),
                        LastActualRunStarttime = Timestamp.FromDateTimeOffset(scheduledRunInfo.LastActualRunStartTime),
                        LastActualRunEndtime = Timestamp.FromDateTimeOffset(scheduledRunInfo.LastActualRunEndTime),
                        LastActualTimestamp = Timestamp.FromDateTimeOffset(scheduledRunInfo.LastActualNextRunTime),
                        LastActualStatus = scheduledRunInfo.LastActualStatus
                    };
                    activeSchedules.Add(scheduledrunrec);
                }


                var seqinfointernal = new SequenceInfoInternal()
                {
                    SequenceName = fullSequenceName,
                    InstanceName = InternalSettingsService.GetNameOrDefault(seqsettings?.script_host),
                    ActiveBackfills = activeBackfills,
                    ActiveSchedules = activeSchedules,
                    SequenceSettingsFilepath = seqsettings?.SequenceSettingsFilepath,
                    DefaultSchedule = seqsettings?.GetDefaultSchedule() ?? string.Empty,
                    DefaultRange = seqsettings?.GetDefaultRange() ?? string.Empty,
                    Error = seterror ?? string.Empty
                };
                yield return seqinfointernal;
            }

        }

        /// <summary>
        /// Find the sequence by seqName from RTS settings
        /// </summary>
        /// <param name="seqName">name of the sequence to match</param>
        /// <returns>if found return a SequenceInfoInternal if not return null</returns>
        public SequenceInfoInternal LocateSequenceByName(string seqName)
        {
            // The given name is first tried as a full sequence name. If no settings file is found
            // that way, it is matched against the short name of each sequence.
            var matchedSeqByFullName = TryGetSequenceByName(seqName);
            if (matchedSeqByFullName != null)
            {
                return matchedSeqByFullName;
            }

            //Find the sequence that has the _seqName_
            var match = (from fullSequenceName in ListSequenceNames()
                         let pair = rtsSettingsService.SplitSequenceFullName(fullSequenceName)
                         let sequenceOnlyName = pair.Item2
                         let matched = sequenceOnlyName.Equals(seqName, StringComparison.OrdinalIgnoreCase)
                         where matched == true
                         select new { fullSequenceName, sequenceOnlyName }).FirstOrDefault();

            // get the fullname
            var fullName = match?.fullSequenceName;

            //Get settings again with the correct full name
            return fullName != null ? TryGetSequenceByName(fullName) : null;
        }
        private SequenceInfoInternal TryGetSequenceByName(string seqName)
        {
            string seqDir = rtsSettingsService.GetSequenceFullDirPath(seqName);
            string settingsPath = Path.Combine(seqDir, Internal.sequence_settings_name);

            // This is only a file check. SequenceName and SequenceSettingsFilepath are set, and
            // schedules, backfills, the instance name and any error are left at their defaults.
            if (File.Exists(settingsPath) == false)
            {
                return null;
            }

            var seqinfointernal = new SequenceInfoInternal
            {
                SequenceName = seqName,
                SequenceSettingsFilepath = settingsPath
            };
            return seqinfointernal;
        }
    }
}
