namespace System.Runtime.CompilerServices
{
    /// <summary>
    /// The other half of the polyfill: the field that its constructor sets.
    /// </summary>
    internal sealed partial class RefSafetyRulesAttribute
    {
        public readonly int Version;
    }
}
