namespace SimCentral.Client.DataServices.Helpers
{
    /// <summary>
    /// Keys and values of the item messages for connections that use a connection model.
    /// </summary>
    public static class ConnectionModelConstants
    {
        public const string Implementation = "Implementation";
        public const string Connector = "Connector";
        public const string UsingModelTypeName = "UsingModelTypeName";
        public const string NoTemplateValidation = "NoTemplateValidation";
        public const string None = "None";
    }
}
