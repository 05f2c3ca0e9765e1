namespace SimCentral.Client.DataServices.Helpers
{
    /// <summary>
    /// The display name of a unit of a variable type, called on the type's name.
    /// </summary>
    public static class UomDisplayNames
    {
        public static string GetUOMDisplayName(this string varType, string unit) => BaseUomConverter.GetUOMDisplayName(varType, unit);
    }
}
