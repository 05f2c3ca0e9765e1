namespace NewCode
{
    using System;
    using System.Collections.Generic;
    using SimCentral.Server.LibraryManagement.Interfaces;

    /// <summary>
    /// Kind of index used to access the elements of a Port array, Solid Fluid Properties
    /// and other enumerations that can be accessed sequentially by index.
    /// default = 0 (Undefined)
    /// none = 1 (not array)
    /// other cases start at 2.
    /// </summary>
    public enum ArrayIndexType
    {
        /// <summary>
        /// Undefined array type.
        /// </summary>
        Undefined,

        /// <summary>
        /// The structure does not contain an array, and we don't need the array index type.
        /// </summary>
        None,

        /// <summary>
        /// The structure holds an Integer array.
        /// </summary>
        Integer,

        /// <summary>
        /// The structure holds a fluid array.
        /// </summary>
        Fluid,

        /// <summary>
        /// The structure holds a port array.
        /// </summary>
        Port,

        /// <summary>
        /// The structure holds the fluid solids.
        /// </summary>
        FluidSolids,

        /// <summary>
        /// The structure holds the fluid Henry's law.
        /// </summary>
        FluidHenry,

        /// <summary>
        /// The structure holds the fluid ions.
        /// </summary>
        FluidIons,

        /// <summary>
        /// The structure holds the fluid Solvent.
        /// </summary>
        FluidSolvents,

        // Further compositional kinds the parameters and variables test for.
        Component,
        StreamComponent,
        StreamState,
        StateComponent,
        FluidComponent,
        FluidFluid,
        FluidFluidComponent,
        FluidPress,
    }

    /// <summary>
    /// Holds the elements of an array together with the information on how it is indexed.
    /// </summary>
    /// <typeparam name="T">The type of element in the array.</typeparam>
    [Serializable]
    public struct ArraySupport<T>
    {
        /// <summary>
        /// The index into the array.
        /// </summary>
        public ArrayIndexInfo IndexInfo;

        /// <summary>
        /// Type of the array index.
        /// </summary>
        public ArrayIndexType IndexType;

        /// <summary>
        /// The element class instantiations.
        /// </summary>
        public T[] Element;
    }

    /// <summary>
    /// Information about the index of an array.
    /// </summary>
    [Serializable]
    public struct ArrayIndexInfo
    {
        /// <summary>
        /// Integer index information.
        /// </summary>
        public int E1;

        /// <summary>
        /// Fluid interface.
        /// </summary>
        public IFluidType E2;

        /// <summary>
        /// Name reference for Element[].
        /// </summary>
        public List<string> E3;
    }
}
