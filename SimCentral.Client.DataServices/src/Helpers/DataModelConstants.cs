namespace SimCentral.Client.DataServices.Helpers
{
    /// <summary>
    /// Keys of the item messages for copying and pasting values and references.
    /// </summary>
    public static class DataModelConstants
    {
        public const string Name = "Name";
        public const string ToReference = "ToReference";
        public const string CopyType = "CopyType";
        public const string GridType = "GridType";
        public const string MiniPI = "MiniPI";
        public const string ExtraFields = "ExtraFields";
        public const string PastedValuesCSV = "PastedValuesCSV";
        public const string Paste = "Paste";
        public const string PasteReference = "PasteReference";
    }
}
