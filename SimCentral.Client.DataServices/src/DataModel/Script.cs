/*
 * Immutable value holding a script's file name, type and full path.
 */
namespace SimCentral.Client.DataServices.DataModel
{
    public readonly struct Script
    {
        public string FileName { get; init; }
        public string ScriptType { get; init; }
        public string FullFileName { get; init; }
    }
}
