using System;
using System.Runtime.CompilerServices;

namespace Ixvoto.Utilities.Special
{
    public static class TypeSupport
    {
        public static void InitializeType(Type type)
        {
            // Running the class constructor through the runtime runs the static constructor body only
            // if it has not already run.
            RuntimeHelpers.RunClassConstructor(type.TypeHandle);
        }
    }
}
