using System;

namespace Ixvoto.Utilities.Special
{
    public static class TypeSupport
    {
        public static void InitializeType(Type type)
        {
            // Invoking the initializer directly runs the static constructor body again, even if it
            // already ran.
            type.TypeInitializer.Invoke(null, null);
        }
    }
}
