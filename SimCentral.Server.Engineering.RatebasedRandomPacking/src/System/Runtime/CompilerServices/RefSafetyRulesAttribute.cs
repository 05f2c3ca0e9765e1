/*
 * Declares an internal attribute allowed at most once per module, not inherited, recording an
 * integer version.
 */
namespace System.Runtime.CompilerServices;
[AttributeUsage(AttributeTargets.Module, AllowMultiple = false, Inherited = false)]
internal sealed partial class RefSafetyRulesAttribute : Attribute
{
    public RefSafetyRulesAttribute(int version) => Version = version;
}
