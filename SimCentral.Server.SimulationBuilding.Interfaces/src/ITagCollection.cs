using System.Collections.Generic;
using System.IO;
using Ixvoto.Utilities.Utilities;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.Shared;

namespace SimCentral.Server.SimulationBuilding.Interfaces
{
    /// <summary>
    /// This interface handles the external tag collection in the simulation building module. 
    /// </summary>
    public interface ITagCollection : ISimObject
	{
		/// <summary>
		/// Gets the connected external historian provider.
		/// </summary>
		ExternalHistorianProviders Provider { get; }

        /// <summary>
        /// Gets the number of active tags being currently monitored in the tag collection.
        /// </summary>
        int ActiveTagCount { get; }

        /// <summary>
        /// Gets the total number of tags being currently monitored in the tag collection.
        /// </summary>
        int TotalTagCount { get; }

		/// <summary>
		/// Gets the current external simulation server.
		/// </summary>
		string Server { get; }
		
		/// <summary>
		/// Gets the AF root for Pi-AF connections.
		/// </summary>
		string AFRoot { get; }

		/// <summary>
		/// Gets a value indicating whether the AF Root is found.
		/// </summary>
		AFRootStatus AFRootStatus { get; }

        /// <summary>
        /// Gets or sets a value indicating whether all external tags being mapped are included in the tag collection.
        /// </summary>
        bool? AllTagMappingsIncluded { get; set; }

		/// <summary>
		/// Gets the connection status of the tag collection.
		/// </summary>
		HistorianQueryStatus Status { get; }

		/// <summary>
		/// Gets the error if connection of the tag collect goes wrong.
		/// </summary>
		string ErrorMessage { get; }

        /// <summary>
        /// Gets the starting timestamp for the external data playback/record settings.
        /// </summary>
        System.DateTime StartDateTime { get; }

		/// <summary>
		/// Gets the status of the tag collection check.
		/// </summary>
		TagMappingStatus TagCollectionCheckStatus { get; }

        /// <summary>
        /// Gets the timespan for the external data playback/record settings.
        /// </summary>
        System.TimeSpan Span { get; }

		/// <summary>
		/// Gets a value indicating the time settings should use current time or not.
		/// </summary>
		bool AlwaysUseCurrentDateTime { get; }
        
        /// <summary>
        /// Gets a copy of the tags from the searched results.
        /// </summary>
        IReadOnlyCollection<Tag> SearchedTags { get; }

        /// <summary>
        /// Gets the tag mappings dictionary for the tag collection.
        /// </summary>
        IReadOnlyDictionary<long, ITagMapping> TagMappings { get; }

        /// <summary>
        /// Gets the available external systems for the tag collection.
        /// </summary>
        /// <returns>A list of external systems available.</returns>
        IEnumerable<ExternalHistorianProviders> GetAvailableSystems();

        /// <summary>
        /// Checks the tag mapping names collection against the avaialble external connection.
        /// </summary>
        /// <returns>Useful for Common Calc server to know if filtering is working.</returns>
        HistorianQueryResult CheckTags();

        /// <summary>
        /// Returns the query outcome; matching tags come back through the out parameter.
        /// </summary>
        HistorianQueryResult SearchTags(string contains, out ICollection<Tag> tags);

        /// <summary>
        /// Creates an empty mapping and adds it; the overload below adds one made by the caller.
        /// </summary>
        ITagMapping AddTagMapping();

        void AddTagMapping(ITagMapping tagMapping);

        /// <summary>
        /// tagFullName is the full tag path.
        /// </summary>
        void AddTag(string tagFullName);

		void DeleteTagMapping(long tagMappingId);

        /// <summary>
        /// Recomputes AllTagMappingsIncluded from the flags on each mapping; null there stands for
        /// a mixed or unknown state.
        /// </summary>
        void UpdateAllTagMappingsIncluded();

        /// <summary>
        /// Sets the playback and record window from startDateTime for timeSpan.
        /// </summary>
        void SetTime(System.DateTime startDateTime, System.TimeSpan timeSpan);

        void UpdateTagCollectionCheckStatus();

		/// <summary>
		/// Average over the collection's time window for the named tag.
		/// </summary>
		VQTTag GetAverage(string tagName);

        HistorianQueryResult ReadTags();
        
        /// <summary>
        /// Screening fills the screened and last good values on each mapping; run it after ReadTags
        /// so it works on fresh data.
        /// </summary>
        void ScreenTags();

        void UpdateLastGoodTags();

        void SetTags();

        void GetTags();

        void WriteTags();

        /// <summary>
        /// Deletes the values the historian holds for the mapped tags from startDateTime on.
        /// </summary>
        void DeleteHistory(System.DateTime startDateTime);

        /// <summary>
        /// Updates tag collections based on flowsheet name changes.
        /// </summary>
        /// <param name="flowsheet">The flowsheet that is being updated.</param>
        void UpdateOnSimRename(IFlowsheet flowsheet);

        /// <summary>
        /// Updates tag collections based on model name changes.
        /// </summary>
        /// <param name="oldName">The old model name.</param>
        /// <param name="newName">The new model name.</param>
        void UpdateOnModelRename(string oldName, string newName);

        /// <summary>
        /// Writes the tag mappings as a file stream for export; the caller disposes it.
        /// </summary>
        Stream GenerateTagMappingFile();
        /// <summary>
        /// Puts the time window back to the one the reverted snapshot held.
        /// </summary>
        void UpdateOnRevertSnapshot(System.DateTime dateTime, System.TimeSpan timeSpan);
    }

    /// <summary>
    /// This interface handles the external tag collection in the simulation building module. 
    /// </summary>
    public interface ITagMapping : IReference ,ISimObject
	{
        /// <summary>
        /// Gets or sets the status of the tag mapping.
        /// </summary>
        TagMappingStatus Status { get; set; }

        /// <summary>
        /// Gets or sets the tag mapping error message. This is used to report the error when tag mapping status is failure.
        /// </summary>
        string ErrorMessage { get; set; }

        /// <summary>
        /// Gets a value indicating whether the tag in the tag mappings is included in the tag collection.
        /// </summary>
        bool IsIncluded { get; }

        /// <summary>
        /// Gets or sets the tag properties.
        /// </summary>
		Tag Tag { get; set; }

		/// <summary>
		/// Gets or sets the variable for the tag mapping.
		/// </summary>
		IReference VariableReference { get; set; }

		/// <summary>
		/// Gets or sets the variable display unit for the tag mapping.
		/// </summary>
		string VarUOM { get; set; }

        /// <summary>
        /// Gets or sets the screened value from external tag value.
        /// </summary>
        double? TagScreenedValue { get; set; }

        /// <summary>
        /// Gets or sets the last good value from external tag value.
        /// </summary>
        double? TagLastGoodValue { get; set; }

        /// <summary>
        /// Gets or sets the IfBadQuality value from external tag value.
        /// </summary>
        string TagIfBadQuality { get; set; }

        /// <summary>
        /// Gets or sets the maximum value from external tag value.
        /// </summary>
        double? TagMaximumValue { get; set; }

        /// <summary>
        /// Gets or sets the minimum value from external tag value.
        /// </summary>
        double? TagMinimumValue { get; set; }

        /// <summary>
        /// Gets or sets the max out of range value from external tag value.
        /// </summary>
        string TagMaxOutOfRange { get; set; }

        /// <summary>
        /// Gets or sets the min out of range value from external tag value.
        /// </summary>
        string TagMinOutOfRange { get; set; }

        /// <summary>
        /// Checks the mapping to see mapping correctness.
        /// </summary>
        /// <param name="requerried">True if the mapping will be requeried, otherwise false.</param>
        void CheckMapping(bool requerried);

        /// <summary>
        /// Updates the external tag being mapped to.
        /// </summary>
        /// <param name="tagFullName">The tag name full path.</param>
		void UpdateTag(string tagFullName);

        /// <summary>
        /// Updates the tag quality.
        /// </summary>
        /// <param name="quality">Collection of tag values.</param>
		void UpdateTag(Quality quality);

        /// <summary>
        /// Updates the tag value.
        /// </summary>
        /// <param name="tagValue">Actual tag value.</param>
        void UpdateTag(double? tagValue);

		/// <summary>
		/// Updates if the tag mapping will be included in the tag collection for data playback/record.
		/// </summary>
		/// <param name="isIncluded">True if tag mapping is included, otherwise false.</param>
		void UpdateIsIncluded(bool isIncluded);

        /// <summary>
        /// Setters taking one value each, so single fields can be changed apart from the property
        /// set path.
        /// </summary>
        void UpdateTagIfBadQuality(string tagvalue);

        void UpdateTagScreenedValue(double? tagvalue);

        void UpdateTagLastGoodValue(double? tagvalue);

        void UpdateTagMaximumValue(double? tagMaximumValue);

        void UpdateTagMinimumValue(double? tagMinimumValue);

        void UpdateTagMinOutOfRange(string tagMinOutOfRange);

        void UpdateTagMaxOutOfRange(string tagMaxOutOfRange);

        /// <summary>
        /// Points the mapping at another variable by its reference.
        /// </summary>
        void UpdateVariable(IReference newVariablePrimaryKey);

        void UpdateUOM(string varUOM);

		/// <summary>
		/// Used when a snapshot is restored, to set the value and quality recorded then.
		/// </summary>
		void SnapshotUpdateTag(double? value, Quality quality);

        void SnapshotUpdate(double? screenedValue, double? lastGoodValue, double? minValue, double? maxValue);

        void CheckVariableParameter();

        void ScreenTags();

        void UpdateLastGoodTags();

        void SetTags();

        void GetTags();

        /// <summary>
        /// Returns the mapped variable or parameter; index receives the array element name when one
        /// is mapped.
        /// </summary>
        IValueContainerInstance GetVariableParam(out string index);

        /// <summary>The mapped tag's name, full name, PI point name and units, quality and value;
        /// empty (or NaN, Uncertain) while no tag is mapped.</summary>
        string TagName { get; }
        string TagFullName { get; }
        string PIPointName { get; }
        string PIPointUOM { get; }
        string UOM { get; }
        Quality Quality { get; }
        double TagValue { get; }

        /// <summary>The mapped variable's primary key; empty while no variable is mapped.</summary>
        string VariablePrimaryKey { get; }

        /// <summary>TagIfBadQuality as its option.</summary>
        TagIFQualityBadOptions TagIfBadQualitySetting { get; }
    }
}
