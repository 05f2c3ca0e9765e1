namespace NewCode
{
    /// <summary>
    /// Fluid component sets.
    /// </summary>
    public static class FluidComponentSets
    {
        /// <summary>
        /// An array of array index types that are used to represent fluid stream components.
        /// </summary>
        public static readonly ArrayIndexType[] ArrayIndexTypes = { ArrayIndexType.Fluid, ArrayIndexType.FluidSolids, ArrayIndexType.FluidIons, ArrayIndexType.FluidHenry, ArrayIndexType.FluidSolvents };
    }
}
