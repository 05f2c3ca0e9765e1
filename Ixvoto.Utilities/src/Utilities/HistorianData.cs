using System;

namespace Ixvoto.Utilities.Utilities
{
    /// <summary>The historian systems a tag collection can read from.</summary>
    public enum ExternalHistorianProviders
    {
        None,
        NoProvider = None,
        OsiPi,
        OSIsoftPi,
        OsiPiAttributes,
        OSIPIAFAttributes = OsiPiAttributes,
        Aspen,
        Sim,

        // The client's names for these systems.
        NotAssigned = None,
        OSIPI = OsiPi,
        PIAsset = OsiPiAttributes,
        PIAFSDK = OsiPiAttributes,
        Aspen_Infoplus21 = Aspen
    }

    /// <summary>The quality of a historian value.</summary>
    public enum Quality
    {
        NotSet,
        Good,
        GoodQuestionable,
        Certain,
        Uncertain,
        Replaced,
        Bad,

        /// <summary>The client's name for a quality not set.</summary>
        Unknown = NotSet,

        /// <summary>The client's name for a good but questionable quality.</summary>
        Questionable = GoodQuestionable,
    }

    /// <summary>The kind of a historian tag's values.</summary>
    public enum TagDataType
    {
        None,
        Unknown,
        Analog,
        Boolean,
        StringType,
        Unsupported,
    }

    /// <summary>The outcome of a query to a historian.</summary>
    public enum HistorianQueryStatus
    {
        None,
        NotSet = None,
        Success,
        SuccessfulInOnePart,
        TagCheckPending,
        Failed,
        ServerError,
        UnsupportedError,

        /// <summary>A search that succeeded and found no tag (the client's state).</summary>
        No_Tags_Found,

        /// <summary>The client's name for no query made yet.</summary>
        NotStarted = None,
    }

    /// <summary>Whether a tag collection's asset framework root was found.</summary>
    public enum AFRootStatus
    {
        NotChecked,
        Success,
        Error,

        /// <summary>The client's name for an AF root not checked (no tag collection to check it for).</summary>
        Disabled = NotChecked,
    }

    /// <summary>The state of a tag mapping (a variable mapped to a historian tag) after a check.</summary>
    public enum TagMappingStatus
    {
        NotChecked,
        OK,
        Warning,
        Excluded,
        NotFound,
        TagNotFound,
        TagDataTypeNotReal,
        TagStatusUndefined,
        TagStatusCheckCannotComplete,
        OnlyConnectedToTheTagMapping,
        VariableFoundInMapping,
        ExcessData,
        ExtrapolatedData,
        ServiceError,
        FatalError,

        /// <summary>The mapping waits for the tags' check (the client's state).</summary>
        TagCheckPending,

        /// <summary>The client's other name for <see cref="TagCheckPending"/>.</summary>
        Check_Pending = TagCheckPending,
    }

    /// <summary>A historian value: value, quality and time stamp.</summary>
    public class VQTTag
    {
        public string Name { get; set; }

        public double? Value { get; set; }

        public Quality Quality { get; set; }

        public DateTime TimeStamp { get; set; }

        /// <summary>Forgets the value: no value, quality not set, no time.</summary>
        public void Reset()
        {
            Value = null;
            Quality = Quality.NotSet;
            TimeStamp = default(DateTime);
        }
    }

    /// <summary>A historian tag: its names, unit, kind, and its last value.</summary>
    public class Tag : ITag
    {
        public string Name { get; set; }

        public string FullName { get; set; }

        public string PIPointName { get; set; }

        public string PIPointUOM { get; set; }

        public string UOM { get; set; }

        public bool IsTagValid { get; set; }

        public TagDataType TagDataType { get; set; }

        public VQTTag VQT { get; } = new VQTTag();
    }

    /// <summary>The result of a query to a historian.</summary>
    public class HistorianQueryResult
    {
        public HistorianQueryStatus Status { get; set; }

        public AFRootStatus AFRootStatus { get; set; }

        public string ErrorMessage { get; set; }
    }
    /// <summary>A tag mapping's action on a bad-quality value; a tag mapping's TagIfBadQuality
    /// text with its spaces as underscores.</summary>
    public enum TagIFQualityBadOptions
    {
        Use_Last_Good_Value,
        Do_Nothing,
        Report_Error,
        Stop_Simulation,
    }
}
